<%@ Control Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseFilterCodePopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebFilterCode" runat="server" Bind="FilterCode.Code" />
<wx:Grid id="gdSearch" runat="server">
  <wx:GridColumn id="gcCode" runat="server" Bind="FilterCode.Code" />
  <wx:GridColumn id="gcDescription" runat="server" Bind="FilterCode.Description" />
</wx:Grid>
