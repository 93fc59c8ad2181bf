<%@ Page Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:GroupBox id="gbCaseType" runat="server">
  <wx:EditBox id="EBCaseType" runat="server" Bind="Case.CaseType.CaseType" Required="true" ValidateRecord="true" />
  <wx:Button id="btnStartInfo" runat="server" Rule="OpenStartInstructions" Enabled="false" />
</wx:GroupBox>
<wx:TabPane id="tpApplInfo" runat="server">
  <wx:TabPage id="tpgSites" runat="server" Title="Sites" Method="Rule_swpSites" SelectRule="OnSelectSitesTab" LeaveRule="OnValidateTabPage" />
  <wx:TabPage id="tpgContacts" runat="server" Title="Contacts" Method="Rule_swpContacts" SelectRule="OnSelectContactsTab" />
  <wx:TabPage id="tpgCaseInformation" runat="server" Title="Case Information" Method="Rule_swpCaseInformation" SelectRule="OnSelectCaseInformationTab" />
  <wx:TabPage id="tpgDetails" runat="server" Title="Details" Method="Rule_swpDetails" SelectRule="OnSelectWorkbenchTab" />
</wx:TabPane>
<wx:Button id="btnSave" runat="server" Rule="OnSaveClick" Enabled="false" />
