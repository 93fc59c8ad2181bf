<%@ Control Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CodeEnforcementInfoViewerTabStatus" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:GroupBox id="gbStatus" runat="server">
  <wx:EditBox id="ebCaseNumber" runat="server" Bind="Case.CaseNumber" ReadOnly="true" />
  <wx:EditBox id="ebCaseType" runat="server" Bind="Case.CaseType.CaseType" ReadOnly="true" />
  <wx:EditBox id="ebCaseStatus" runat="server" Bind="Case.CaseInfoStatus.Code" ReadOnly="true" />
  <wx:EditBox id="ebMilestone" runat="server" Bind="Case.ProcessState.Code" ReadOnly="true" />
  <wx:EditBox id="ebLocation" runat="server" Bind="Case.Location" ReadOnly="true" />
</wx:GroupBox>
<wx:GroupBox id="gbContacts" runat="server">
  <wx:Grid id="gContacts" runat="server" Bind="Case.CaseContacts">
    <wx:GridColumn id="gcContactCapacity" runat="server" Bind="Case.CaseContacts.ContactType" />
    <wx:GridColumn id="gcContactCoName" runat="server" Bind="Case.CaseContacts.Contact.LastName" />
    <wx:GridColumn id="gcPrimaryContact" runat="server" Bind="Case.CaseContacts.IsPrimaryContact" />
  </wx:Grid>
</wx:GroupBox>
