<%@ Page Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebProcessStatus" runat="server" Bind="Case.ProcessState.Code" />
<wx:EditBox id="ebCaseStatus" runat="server" Bind="Case.CaseInfoStatus.Code" />
<wx:HTMLComments id="HTMLStatusLogComments" runat="server" Bind="StatusLog.Comments" />
