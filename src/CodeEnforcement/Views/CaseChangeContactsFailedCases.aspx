<%@ Page Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Grid id="gApplicants" runat="server" Bind="FailedCases">
  <wx:GridColumn id="gcCaseNumber" runat="server" Bind="CaseNumber" />
</wx:Grid>
