<%@ Control Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseViewerTabProperty" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Grid id="grAssocProp" runat="server" DeleteRule="OnAssocPropDelete" AddRule="OnAssocPropAdd" EditRule="OnAssocPropChange" Bind="Case.AssociatedProperties" PrimaryColumn="AssociatedPropertyKey">
  <wx:GridColumn id="gcAssocType" runat="server" Bind="Type" />
  <wx:GridColumn id="gcAssocAddress" runat="server" Bind="Address.StreetName" />
  <wx:GridColumn id="gcAssocParcel" runat="server" Bind="Parcel.ParcelID" />
  <wx:GridColumn id="gcAssocProperty" runat="server" Bind="Property.PropertyID" />
</wx:Grid>
<wx:Grid id="grLinkedSites" runat="server" Bind="Case.LinkedSites" PrimaryColumn="AssociatedPropertyKey">
  <wx:GridColumn id="gcLinkedType" runat="server" Bind="Type" />
  <wx:GridColumn id="gcLinkedAddress" runat="server" Bind="Address.StreetName" />
  <wx:GridColumn id="gcLinkedParcel" runat="server" Bind="Parcel.ParcelID" />
  <wx:GridColumn id="gcLinkedProperty" runat="server" Bind="Property.PropertyID" />
</wx:Grid>
<wx:EditBox id="ebParcel" runat="server" Bind="Case.Parcel.ParcelID" ReadOnly="true" />
<wx:EditBox id="ebProperty" runat="server" Bind="Case.Property.PropertyID" ReadOnly="true" />
<wx:EditBox id="ebLocation" runat="server" Bind="Case.Location" ReadOnly="true" />
<wx:EditBox id="ebState" runat="server" Bind="Case.CaseInfoStatus.Code" ReadOnly="true" />
<wx:EditBox id="ebProcessStatus" runat="server" Bind="Case.ProcessState.Code" ReadOnly="true" />
<wx:EditBox id="ebProcessStatusDesc" runat="server" Bind="Case.ProcessState.Description" ReadOnly="true" />
<wx:EditBox id="ebAPExpires" runat="server" Bind="Case.ExpireDateTime" ReadOnly="true" />
<wx:Grid id="gReviews" runat="server" Bind="Case.Reviews">
  <wx:GridColumn id="gcReviewKey" runat="server" Bind="ReviewKey" HideAlways="true" />
  <wx:GridColumn id="gcReviewDescription" runat="server" Bind="Description" />
  <wx:GridColumn id="gcReviewStatus" runat="server" Bind="Status.Code" />
</wx:Grid>
<wx:Grid id="gInspections" runat="server" Bind="Case.Inspections">
  <wx:GridColumn id="gcCaseInspectionKey" runat="server" Bind="CaseInspectionKey" HideAlways="true" />
  <wx:GridColumn id="gcInspectionDescription" runat="server" Bind="Description" />
  <wx:GridColumn id="gcInspectionStatus" runat="server" Bind="Status.Code" />
</wx:Grid>
<wx:Grid id="gEventLog" runat="server" Bind="Case.EventLogs" PrimaryColumn="CaseEventLogKey">
  <wx:GridColumn id="gcApplicationLogKey" runat="server" Bind="CaseEventLogKey" HideAlways="true" />
  <wx:GridColumn id="gcLogType" runat="server" Bind="EventType.Code" />
  <wx:GridColumn id="gcLogDate" runat="server" Bind="EventDateTime" />
  <wx:GridColumn id="gcLogComments" runat="server" Bind="Comments" />
</wx:Grid>
<wx:Grid id="gContacts" runat="server" Bind="Case.CaseContacts" PrimaryColumn="CaseContactKey">
  <wx:GridColumn id="CaseContactKey" runat="server" Bind="CaseContactKey" HideAlways="true" />
  <wx:GridColumn id="gcContactCapacity" runat="server" Bind="ContactType" />
  <wx:GridColumn id="gcContactCoName" runat="server" Bind="Contact.LastName" />
  <wx:GridColumn id="gcPrimaryContact" runat="server" Bind="IsPrimaryContact" />
  <wx:GridColumn id="gcContactEffective" runat="server" Bind="EffectiveDate" />
  <wx:GridColumn id="gcContactExpire" runat="server" Bind="ExpireDate" />
  <wx:GridColumn id="gcContactComments" runat="server" Bind="Comments" />
</wx:Grid>
<wx:Grid id="gConditions" runat="server" DeleteRule="OnConditionDelete" Bind="Case.Conditions" PrimaryColumn="CaseConditionKey">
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
  <wx:GridColumn id="gcConditionTypeKey" runat="server" Bind="ConditionType.ConditionTypeKey" HideAlways="true" />
</wx:Grid>
<wx:Grid id="gStatus" runat="server" Bind="Case.StatusLogs" PrimaryColumn="StatusLogKey">
  <wx:GridColumn id="gcStatusLogKey" runat="server" Bind="StatusLogKey" HideAlways="true" />
  <wx:GridColumn id="gcStatusCode" runat="server" Bind="Status.Code" />
  <wx:GridColumn id="gcStatusMilestone" runat="server" Bind="ProcessState.Code" />
  <wx:GridColumn id="gcStatusDate" runat="server" Bind="ChangeDateTime" />
  <wx:GridColumn id="gcStatusComments" runat="server" Bind="Comments" />
</wx:Grid>
