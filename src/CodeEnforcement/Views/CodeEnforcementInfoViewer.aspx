<%@ Page Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CodeEnforcementInfoViewer" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:MenuCommand id="mcChangeContacts" runat="server" Rule="OnChangeContacts" />
<wx:EditBox id="ebCaseNo" runat="server" Bind="Case.CaseNumber" />
<wx:EditBox id="ebCaseType" runat="server" Bind="Case.CaseType.CaseType" />
<wx:EditBox id="ebCaseTypeDesc" runat="server" Bind="Case.CaseType.Description" />
<wx:TabPane id="tpCaseInfo" runat="server">
  <wx:TabPage id="tpgApplViewer1" runat="server" Title="Case Information" Method="Rule_swpCaseDescription" Moniker="Welririx.CDR.CodeEnforcement.CodeEnforcementInfoViewerApplet" />
  <wx:TabPage id="tabPage1" runat="server" Title="Case Details" Method="Rule_swpCaseDetails" Moniker="Welririx.CDR.CodeEnforcement.CodeEnforcementInfoViewerApplet" />
  <wx:TabPage id="tpgApplViewer2" runat="server" Title="Sites" Method="Rule_swpProperty" Moniker="Welririx.CDR.CodeEnforcement.CodeEnforcementInfoViewerApplet" />
  <wx:TabPage id="tpgApplViewer3" runat="server" Title="Contacts" Method="Rule_swpContacts" Moniker="Welririx.CDR.CodeEnforcement.CodeEnforcementInfoViewerApplet" />
  <wx:TabPage id="tpgFees" runat="server" Title="Fees" Method="Rule_swpFees" Moniker="Welririx.CDR.CodeEnforcement.CodeEnforcementInfoViewerApplet" />
  <wx:TabPage id="tpgApplViewer4" runat="server" Title="Status" Method="Rule_swpStatus" Moniker="Welririx.CDR.CodeEnforcement.CodeEnforcementInfoViewerApplet" />
  <wx:TabPage id="tpgApplViewer5" runat="server" Title="Activities" Method="Rule_swpActivities" Moniker="Welririx.CDR.CodeEnforcement.CodeEnforcementInfoViewerApplet" />
  <wx:TabPage id="tpgApplViewer6" runat="server" Title="Supplementary" Method="Rule_swpSupplementary" Moniker="Welririx.CDR.CodeEnforcement.CodeEnforcementInfoViewerApplet" />
  <wx:TabPage id="tpgApplViewer7" runat="server" Title="Attachments" Method="Rule_swpAttachments" Moniker="Welririx.CDR.CodeEnforcement.CodeEnforcementInfoViewerApplet" />
  <wx:TabPage id="tpgApplViewer8" runat="server" Title="Assoc Service Requests" Method="Rule_swpLinkSR" Moniker="Welririx.CDR.CodeEnforcement.CodeEnforcementInfoViewerApplet" />
  <wx:TabPage id="tpgApplViewer9" runat="server" Title="Code Violations" Method="Rule_swpCodeViolations" Moniker="Welririx.CDR.CodeEnforcement.CodeEnforcementInfoViewerApplet" />
  <wx:TabPage id="tpgApplViewer10" runat="server" Title="Related Records" Method="Rule_swpParentChild" Moniker="Welririx.CDR.CodeEnforcement.CodeEnforcementInfoViewerApplet" />
</wx:TabPane>
