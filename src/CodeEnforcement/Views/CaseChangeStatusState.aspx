<%@ Page Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.ChangeStateStatus" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebApNumber" runat="server" Bind="Case.CaseNumber" ReadOnly="true" />
<wx:EditBox id="ebProcessStatus" runat="server" Bind="Case.ProcessState.Code" />
<wx:EditBox id="ebCaseStatus" runat="server" Bind="Case.CaseInfoStatus.Code" />
<wx:DropDownBox id="ddbCaseStatus" runat="server" Bind="Case.CaseInfoStatus.Code" />
<wx:HTMLComments id="HTMLStatusLogComments" runat="server" Bind="StatusLog.Comments" />
