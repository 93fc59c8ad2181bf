<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Grid id="gConditions" runat="server" Bind="Case.Conditions" PrimaryColumn="CaseConditionKey" DeleteRule="OnConditionDelete" AddRule="OnConditionAdd" EditRule="OnConditionChange">
  <wx:GridColumn id="CaseConditionKey" runat="server" Bind="CaseConditionKey" HideAlways="true" />
  <wx:GridColumn id="gcConditionType" runat="server" Bind="ConditionType.Code" />
  <wx:GridColumn id="gcApproval" runat="server" Bind="ApprovalCode.Code" />
  <wx:GridColumn id="gcComments" runat="server" Bind="Comments" />
  <wx:GridColumn id="gcApprovedDate" runat="server" Bind="ApprovedDateTime" />
  <wx:GridColumn id="gcApprovedBy" runat="server" Bind="ApprovedBy.EmployeeID" />
  <wx:GridColumn id="gcAppliedBy" runat="server" Bind="AppliedBy.EmployeeID" />
  <wx:GridColumn id="gcAppliedDate" runat="server" Bind="AppliedDateTime" />
  <wx:GridColumn id="gcSupervisorRequired" runat="server" Bind="IsSupervisorRequired" />
  <wx:GridColumn id="gcAssignedTo" runat="server" Bind="AssignedTo.EmployeeID" />
  <wx:GridColumn id="gcConditionTypeKey" runat="server" Bind="ConditionType.CaseConditionTypeKey" HideAlways="true" />
</wx:Grid>
<wx:Grid id="gInspections" runat="server" Bind="Case.Inspections">
  <wx:GridColumn id="gcDescription" runat="server" Bind="Description" />
</wx:Grid>
<wx:EditBox id="ebLocation" runat="server" Bind="Case.Location" ReadOnly="true" />
<wx:EditBox id="ebState" runat="server" Bind="Case.CaseInfoStatus.Code" ReadOnly="true" />
<wx:EditBox id="ebProcessStatus" runat="server" Bind="Case.ProcessState.Code" ReadOnly="true" />
<wx:EditBox id="ebProcessStatusDesc" runat="server" Bind="Case.ProcessState.Description" ReadOnly="true" />
<wx:EditBox id="ebAPExpires" runat="server" Bind="Case.ExpireDateTime" ReadOnly="true" />
<wx:GroupBox id="gbContacts" runat="server">
  <wx:Grid id="gContacts" runat="server" Bind="Case.CaseContacts" PrimaryColumn="CaseContactKey">
    <wx:GridColumn id="CaseContactKey" runat="server" Bind="CaseContactKey" HideAlways="true" />
    <wx:GridColumn id="gcContactCapacity" runat="server" Bind="ContactType" />
    <wx:GridColumn id="gcContactCoName" runat="server" Bind="Contact.LastName" />
    <wx:GridColumn id="gcPrimaryContact" runat="server" Bind="IsPrimaryContact" />
    <wx:GridColumn id="gcContactEffective" runat="server" Bind="EffectiveDate" />
    <wx:GridColumn id="gcContactExpire" runat="server" Bind="ExpireDate" />
    <wx:GridColumn id="gcContactComments" runat="server" Bind="Comments" />
  </wx:Grid>
</wx:GroupBox>
<wx:GroupBox id="gbLog" runat="server">
  <wx:Grid id="gEventLog" runat="server" Bind="Case.EventLogs" PrimaryColumn="CaseEventLogKey">
    <wx:GridColumn id="gcApplicationLogKey" runat="server" Bind="CaseEventLogKey" HideAlways="true" />
    <wx:GridColumn id="gcLogType" runat="server" Bind="EventType.Code" />
    <wx:GridColumn id="gcLogDate" runat="server" Bind="EventDateTime" />
    <wx:GridColumn id="gcLogComments" runat="server" Bind="Comments" />
  </wx:Grid>
</wx:GroupBox>
<wx:Grid id="gStatus" runat="server" Bind="Case.StatusLogs" PrimaryColumn="StatusLogKey">
  <wx:GridColumn id="gcStatusLogKey" runat="server" Bind="StatusLogKey" HideAlways="true" />
  <wx:GridColumn id="gcStatusCode" runat="server" Bind="Status.Code" />
  <wx:GridColumn id="gcStatusMilestone" runat="server" Bind="ProcessState.Code" />
  <wx:GridColumn id="gcStatusDate" runat="server" Bind="ChangeDateTime" />
  <wx:GridColumn id="gcStatusComments" runat="server" Bind="Comments" />
</wx:Grid>
