<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:DropDownBox id="ddbContactType" runat="server" Bind="PrimaryContact.ContactType">
  <wx:DropDownItem id="ddiPrimary" runat="server" Value="PRIMARY" Text="Primary" />
  <wx:DropDownItem id="ddiApplicant" runat="server" Value="Applicant" Text="Applicant" />
  <wx:DropDownItem id="ddiOwner" runat="server" Value="Owner" Text="Owner" />
  <wx:DropDownItem id="ddiLicensed" runat="server" Value="Licensed" Text="Licensed" />
  <wx:DropDownItem id="ddiContractor" runat="server" Value="Contractor" Text="Contractor" />
  <wx:DropDownItem id="ddiDeveloper" runat="server" Value="Developer" Text="Developer" />
  <wx:DropDownItem id="ddiComplainant" runat="server" Value="Complainant" Text="Complainant" />
  <wx:DropDownItem id="ddiTenant" runat="server" Value="Tenant" Text="Tenant" />
  <wx:DropDownItem id="ddiOther" runat="server" Value="Other" Text="Other" />
</wx:DropDownBox>
<wx:UserControlContainer id="uccContactSwap" runat="server" />
<wx:CheckBox id="cbRespAccountHolder" runat="server" />
<wx:Grid id="gContactGrid" runat="server" Bind="Case.CaseContacts" DeleteRule="OnContactRowDelete">
  <wx:GridColumn id="ColContact" runat="server" Bind="Case.CaseContacts.Contact.LastName" />
  <wx:GridColumn id="ColCapacity" runat="server" Bind="Case.CaseContacts.ContactType" />
  <wx:GridColumn id="ColPrimary" runat="server" Bind="Case.CaseContacts.IsPrimaryContact" />
  <wx:GridColumn id="ColRespAccountHolder" runat="server" Bind="Case.CaseContacts.IsRespAccountHolder" />
</wx:Grid>
