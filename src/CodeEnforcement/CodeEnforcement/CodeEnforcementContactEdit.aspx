<%@ Page Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CodeEnforcementContactEdit" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:DropDownBox id="ddbContactType" runat="server" Bind="CaseContact.ContactType">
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
<wx:CheckBox id="PrimaryApplCheckBox" runat="server" Bind="CaseContact.IsPrimaryContact" />
<wx:CheckBox id="cbRespAccountHolder" runat="server" Bind="CaseContact.IsRespAccountHolder" Visible="false" />
<wx:EditBox id="ebCapacityType" runat="server" Bind="CaseContact.Capacity.Code" />
<wx:EditBox id="ebEffectiveDate" runat="server" Bind="CaseContact.EffectiveDate" DataType="Date" />
<wx:EditBox id="ebExpireDate" runat="server" Bind="CaseContact.ExpireDate" DataType="Date" />
<wx:HTMLComments id="PropOwnerEditComments" runat="server" Bind="CaseContact.Comments" />
<wx:Button id="button1" runat="server" Rule="OnCaseContactEditSave" />
<wx:Button id="button2" runat="server" Rule="OnContactModalOK" />
<wx:Button id="button3" runat="server" Rule="OnContactModalFinish" />
<wx:Button id="button4" runat="server" Rule="OnContactModalClose" />
