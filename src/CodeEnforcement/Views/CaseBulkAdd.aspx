<%@ Page Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseBulkAdd" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:DropDownBox id="ddbSite" runat="server">
  <wx:DropDownItem id="ddiNone" runat="server" Value="None" Text="None" />
  <wx:DropDownItem id="ddiEnterPrimarySites" runat="server" Value="EnterPrimarySites" Text="Enter primary sites" />
  <wx:DropDownItem id="ddiCopyPrimarySite" runat="server" Value="CopyPrimarySite" Text="Copy primary site" />
</wx:DropDownBox>
<wx:EditBox id="ebNumberToCreate" runat="server" DataType="Number" />
<wx:EditBox id="APTypeEditBox" runat="server" Bind="CaseTypeComponent.CaseType" />
<wx:EditBox id="ebApGroupName" runat="server" />
<wx:EditBox id="ebCapacity" runat="server" Enabled="false" />
<wx:CheckBox id="cbCreateAsGroup" runat="server" />
<wx:CheckBox id="cbCreateLink" runat="server" />
<wx:CheckBox id="cbContacts" runat="server" />
<wx:CheckBox id="cbDetails" runat="server" />
<wx:CheckBox id="cbApData" runat="server" />
<wx:CheckBox id="cbAttachments" runat="server" />
<wx:CheckBox id="cbCodeViolations" runat="server" />
<wx:CheckBox id="cbParentChild" runat="server" />
<wx:CheckBox id="cbAssociated" runat="server" />
<wx:CheckBox id="cbBldgPermits" runat="server" />
<wx:CheckBox id="cbPlanning" runat="server" />
<wx:CheckBox id="cbProject" runat="server" />
<wx:CheckBox id="cbUsePermits" runat="server" />
<wx:CheckBox id="cbLicense" runat="server" />
<wx:CheckBox id="cbTradeLicense" runat="server" />
<wx:CheckBox id="cbServRequests" runat="server" />
<wx:UserControlContainer id="uccAddressParcel" runat="server" />
