<%@ Control Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CodeEnforcementPopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:GroupBox id="gbSearchCriteria" runat="server">
  <wx:EditBox id="ebCaseNumber" runat="server" Bind="Case.CaseNumber" />
  <wx:EditBox id="ebCaseType" runat="server" Bind="Case.CaseType.CaseType" />
  <wx:EditBox id="EBCaseGroup" runat="server" Bind="Case.CaseGroup.Code" />
  <wx:EditBox id="EBSource" runat="server" Bind="Case.Source.Code" />
  <wx:EditBox id="ebPriority" runat="server" Bind="Case.Priority.Code" />
  <wx:EditBox id="ebProcessState" runat="server" Bind="Case.ProcessState.Code" />
  <wx:EditBox id="ebAPName" runat="server" Bind="Case.CaseName" />
  <wx:DropDownBox id="SearchCombo_DDBCaseStatus" runat="server" Bind="Case.CaseInfoStatus.Code" />
  <wx:DropDownBox id="DDBCaseStatus" runat="server" Bind="Case.CaseInfoStatus.Code" />
  <wx:EditBox id="ebCaseStatus" runat="server" Bind="Case.CaseInfoStatus.Code" />
  <wx:DropDownBox id="ddbContactType" runat="server">
    <wx:DropDownItem id="ddiApplicant" runat="server" Value="Applicant" Text="Applicant" />
    <wx:DropDownItem id="ddiComplainant" runat="server" Value="Complainant" Text="Complainant" />
    <wx:DropDownItem id="ddiOwner" runat="server" Value="Owner" Text="Owner" />
  </wx:DropDownBox>
  <wx:EditBox id="ebFirstName" runat="server" Bind="Case.CaseContacts.Contact.FirstName" />
  <wx:EditBox id="ebLastName" runat="server" Bind="Case.CaseContacts.Contact.LastName" />
  <wx:EditBox id="ebCapacityType" runat="server" Bind="Case.CaseContacts.Capacity.Code" />
  <wx:DropDownBox id="ddbLocationType" runat="server" Text="Y">
    <wx:DropDownItem id="ddiLinkedToo" runat="server" Value="Y" Text="Y" />
    <wx:DropDownItem id="ddiNotLinked" runat="server" Value="N" Text="N" />
  </wx:DropDownBox>
  <wx:EditBox id="ebParcel" runat="server" />
  <wx:EditBox id="ebProperty" runat="server" />
  <wx:EditBox id="ebGroupName" runat="server" Bind="Case.Application.GroupLinks.ApplicationGroup.ApplicationGroupName" />
  <wx:UserControlContainer id="uccAddress" runat="server" AppletMoniker="Welririx.Property.AddressSearchApplet" />
  <wx:AssetControl id="assetControl" runat="server" />
</wx:GroupBox>
<wx:Grid id="gdSearch" runat="server" PrimaryColumn="Case.CaseNumber">
  <wx:GridColumn id="gcCaseKey" runat="server" Bind="Case.CaseKey" HideAlways="true" />
  <wx:GridColumn id="gcCaseNumber" runat="server" Bind="Case.CaseNumber" />
  <wx:GridColumn id="gcCaseType" runat="server" Bind="Case.CaseType.CaseType" />
  <wx:GridColumn id="gcStatus" runat="server" Bind="Case.CaseInfoStatus.Code" />
  <wx:GridColumn id="gcExpire" runat="server" Bind="Case.ExpireDateTime" />
</wx:Grid>
