<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebCaseName" runat="server" Bind="Case.CaseName" />
<wx:EditBox id="ebCaseGroup" runat="server" Bind="Case.CaseGroup.Code" />
<wx:EditBox id="ebPriority" runat="server" Bind="Case.Priority.Code" />
<wx:EditBox id="ebPriorityDesc" runat="server" Bind="Case.Priority.Description" />
<wx:EditBox id="ebSource" runat="server" Bind="Case.Source.Code" />
<wx:EditBox id="ebResolutionCode" runat="server" Bind="Case.ResolutionCode.Code" />
<wx:EditBox id="ebAPExpires" runat="server" Bind="Case.ExpireDateTime" />
<wx:HTMLComments id="htmlcWorkDesc" runat="server" Bind="Case.Comments" />
<wx:EditBox id="ebState" runat="server" Bind="Case.CaseInfoStatus.Code" />
<wx:EditBox id="ebProcessStatus" runat="server" Bind="Case.ProcessState.Code" />
<wx:EditBox id="ebProcessStatusDesc" runat="server" Bind="Case.ProcessState.Description" />
<wx:EditBox id="ebLocation" runat="server" Bind="Case.Location" />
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
<wx:GroupBox id="gbConditions" runat="server">
  <wx:Grid id="gConditions" runat="server" Bind="Case.Conditions" PrimaryColumn="CaseConditionKey">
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
</wx:GroupBox>
<wx:GroupBox id="gbInspections" runat="server">
  <wx:Grid id="gInspections" runat="server" Bind="Case.Inspections">
    <wx:GridColumn id="gcDescription" runat="server" Bind="Description" />
  </wx:Grid>
</wx:GroupBox>
<wx:GroupBox id="gbPlanReviews" runat="server">
  <wx:Grid id="gPlanReviews" runat="server" Bind="Case.Reviews">
    <wx:GridColumn id="gcReviewDescription" runat="server" Bind="Description" />
  </wx:Grid>
</wx:GroupBox>
<wx:GroupBox id="gbEmployee" runat="server">
  <wx:Grid id="gEmployees" runat="server" />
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
