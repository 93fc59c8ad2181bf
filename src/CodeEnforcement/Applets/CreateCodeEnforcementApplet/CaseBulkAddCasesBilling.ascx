<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Grid id="gdApplication" runat="server" Bind="LinkedApplications" PrimaryColumn="gcApProdKey">
  <wx:GridColumn id="gcApProdKey" runat="server" Bind="Application2.ApplicationKey" />
  <wx:GridColumn id="gcFamilyEnum" runat="server" Bind="Application2.CDRProductFamily" DataType="Number" />
</wx:Grid>
