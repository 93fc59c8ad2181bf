<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebStatusCode" runat="server" Bind="StatusCodeLink.StatusCode.Code" />
<wx:EditBox id="ebApplType" runat="server" Bind="StatusCodeLink.CaseTypeKey.CaseType" />
<wx:Grid id="gdSearch" runat="server">
  <wx:GridColumn id="gcStatusCodeLinkKey" runat="server" Bind="StatusCodeLink.StatusCodeLinkKey" HideAlways="true" />
  <wx:GridColumn id="gcStatusCode" runat="server" Bind="StatusCodeLink.StatusCode.Code" />
  <wx:GridColumn id="gcDescription" runat="server" Bind="StatusCodeLink.StatusCode.Description" />
  <wx:GridColumn id="gcCaseType" runat="server" Bind="StatusCodeLink.CaseTypeKey.CaseType" />
</wx:Grid>
