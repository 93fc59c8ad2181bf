<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebCaseName" runat="server" Bind="Case.CaseName" />
<wx:EditBox id="ebState" runat="server" Bind="Case.CaseInfoStatus.Code" />
<wx:EditBox id="ebProcessStatus" runat="server" Bind="Case.ProcessState.Code" />
<wx:EditBox id="ebLocation" runat="server" Bind="Case.Location" />
