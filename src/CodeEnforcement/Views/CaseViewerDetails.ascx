<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Grid id="gridCaseDetails" runat="server" Bind="Case.Details" PrimaryColumn="CaseDetailKey">
  <wx:GridColumn id="gcDescription" runat="server" Bind="CaseDetailType.Description" ZoomDelegate="AfterDetailZoom" />
</wx:Grid>
