<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Grid id="gdApplication" runat="server">
  <wx:GridColumn id="gcApProdKey" runat="server" />
  <wx:GridColumn id="gcFamilyEnum" runat="server" />
</wx:Grid>
