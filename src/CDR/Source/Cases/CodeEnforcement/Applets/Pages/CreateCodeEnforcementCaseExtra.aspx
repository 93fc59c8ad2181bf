<%@ Page Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CreateCodeEnforcementCaseExtra" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Grid id="gdCodeEnfocementCaseTypeSearchGrid" runat="server" PrimaryColumn="APCASEDEFNKEY">
  <wx:GridColumn id="APCASEDEFNKEY" runat="server" />
  <wx:GridColumn id="APDESC" runat="server" />
  <wx:GridColumn id="gcMatch" runat="server" />
  <wx:GridColumn id="gcMatchHidden" runat="server" HideAlways="true" />
</wx:Grid>
<wx:EditBox id="EBCaseType" runat="server" Bind="Case.CaseType.CaseType" />
<wx:EditBox id="ebServiceRequest" runat="server" />
