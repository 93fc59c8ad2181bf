<%@ Page Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Grid id="gApplicationGroups" runat="server" Bind="Case.Application.GroupLinks">
  <wx:GridColumn id="gcGroupKey" runat="server" Bind="ApplicationGroup.ApplicationGroupKey" HideAlways="true" />
  <wx:GridColumn id="gcGroupName" runat="server" Bind="ApplicationGroup.ApplicationGroupName" />
</wx:Grid>
