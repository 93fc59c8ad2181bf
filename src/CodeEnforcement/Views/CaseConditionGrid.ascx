<%@ Control Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseConditionGrid" %>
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
