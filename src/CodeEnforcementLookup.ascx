<%@ Control Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CodeEnforcementLookup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:MenuCommand id="mcChangeContacts" runat="server" Rule="OnChangeContacts" />
<wx:GroupBox id="GBSearchCriteria" runat="server">
  <wx:EditBox id="EBCaseNumber" runat="server" Bind="Case.CaseNumber" />
  <wx:EditBox id="EBCaseType" runat="server" Bind="Case.CaseType.CaseType" />
  <wx:EditBox id="EBCaseGroup" runat="server" Bind="Case.CaseGroup.Code" />
  <wx:EditBox id="EBAPName" runat="server" Bind="Case.CaseName" />
  <wx:EditBox id="EBPriority" runat="server" Bind="Case.Priority.Code" />
  <wx:EditBox id="EBResolutionCode" runat="server" Bind="Case.ResolutionCode.Code" />
  <wx:EditBox id="EBSource" runat="server" Bind="Case.Source.Code" />
  <wx:SearchRange id="srExpireDate" runat="server" Bind="Case.ExpireDateTime" />
  <wx:GroupBox id="gbMilestoneStatus" runat="server">
    <wx:EditBox id="ebCaseStatus" runat="server" Bind="Case.CaseInfoStatus.Code" />
    <wx:DropDownBox id="ddbApplStatus" runat="server" Bind="Case.CaseInfoStatus.Code" />
    <wx:EditBox id="ebProcessStatus" runat="server" Bind="Case.ProcessState.Code" />
  </wx:GroupBox>
  <wx:GroupBox id="gbAppEmp" runat="server">
    <wx:EditBox id="ebFirstName" runat="server" Bind="Case.CaseContacts.Contact.FirstName" />
    <wx:EditBox id="ebLastName" runat="server" Bind="Case.CaseContacts.Contact.LastName" />
    <wx:EditBox id="ebCapacityType" runat="server" Bind="Case.CaseContacts.Capacity.Code" />
    <wx:DropDownBox id="ddbContactType" runat="server">
      <wx:DropDownItem id="ddiNone" runat="server" Value="0" Text="None" />
      <wx:DropDownItem id="ddiOwner" runat="server" Value="Owner" Text="Owner" />
      <wx:DropDownItem id="ddiTenant" runat="server" Value="Tenant" Text="Tenant" />
      <wx:DropDownItem id="ddiDeveloper" runat="server" Value="Developer" Text="Developer" />
    </wx:DropDownBox>
    <wx:CheckBox id="cbPrimaryOnly" runat="server" />
  </wx:GroupBox>
  <wx:DropDownBox id="ddbLocationType" runat="server" Text="Y">
    <wx:DropDownItem id="ddiLinkedToo" runat="server" Value="Y" Text="Y" />
    <wx:DropDownItem id="ddiNotLinked" runat="server" Value="N" Text="N" />
  </wx:DropDownBox>
  <wx:EditBox id="ebParcelId" runat="server" />
  <wx:EditBox id="ebProperty" runat="server" />
  <wx:EditBox id="ebGroupName" runat="server" Bind="Case.Application.GroupLinks.ApplicationGroup.ApplicationGroupName" />
  <wx:GroupBox id="gbRelatedRecords" runat="server">
    <wx:EditBox id="ebSerivceRequest" runat="server" />
  </wx:GroupBox>
  <wx:UserControlContainer id="UserControlContainer2" runat="server" AppletMoniker="Welririx.Property.AddressSearchApplet" />
  <wx:AssetControl id="assetControl" runat="server" />
</wx:GroupBox>
<wx:NavigationBar id="nbSearchCaseAppl" runat="server">
  <wx:Button id="btnSelect" runat="server" />
</wx:NavigationBar>
<wx:Grid id="GDSearch" runat="server">
  <wx:GridColumn id="gridColumn1" runat="server" Bind="Case.CaseKey" HideAlways="true" />
  <wx:GridColumn id="gridColumn2" runat="server" Bind="Case.CaseNumber" Zoom="Welririx.CDR.CodeEnforcement.CaseViewerApplet" />
  <wx:GridColumn id="gridColumn3" runat="server" Bind="Case.CaseType.CaseType" />
  <wx:GridColumn id="gridColumn4" runat="server" Bind="Case.CaseType.CaseTypeKey" HideAlways="true" />
  <wx:GridColumn id="gridColumn5" runat="server" Bind="Case.CaseInfoStatus.Code" />
  <wx:GridColumn id="gridColumn6" runat="server" Bind="Case.ProcessState.Code" />
  <wx:GridColumn id="gridColumn7" runat="server" Bind="Case.CaseName" />
  <wx:GridColumn id="gridColumn8" runat="server" Bind="Case.Priority.Code" />
  <wx:GridColumn id="gridColumn9" runat="server" Bind="Case.CaseGroup.Code" />
  <wx:GridColumn id="gridColumn10" runat="server" Bind="Case.ExpireDateTime" />
</wx:Grid>
