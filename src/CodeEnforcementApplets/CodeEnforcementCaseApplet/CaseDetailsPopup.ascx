<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebDescription" runat="server" Bind="CaseDetailType.Description" />
<wx:Grid id="gdSearch" runat="server">
  <wx:GridColumn id="gcDescription" runat="server" Bind="CaseDetailType.Description" />
  <wx:GridColumn id="gcCaseType" runat="server" Bind="CaseDetailType.CaseType" HideAlways="true" />
</wx:Grid>
