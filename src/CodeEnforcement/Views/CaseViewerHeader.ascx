<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebCaseNumber" runat="server" Bind="Case.CaseNumber" />
<wx:EditBox id="ebCaseType" runat="server" Bind="Case.CaseType.Description" />
<wx:EditBox id="ebCaseName" runat="server" Bind="Case.CaseName" />
<wx:Label id="labelCaseStat1" runat="server" />
<wx:Label id="labelCaseStat2" runat="server" />
<wx:Label id="labelCaseStat3" runat="server" />
<wx:Label id="labelBillingAccountNumber" runat="server" />
<wx:EditBox id="ebPrimaryContact" runat="server" Bind="PrimaryContact.LastName" />
<wx:UserControlContainer id="uccPrimarySiteBrowser" runat="server" />
