<%@ Page Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseConditionSupervisor" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebUserName" runat="server" Bind="SupervisorApproval.Supervisor.UserName" />
<wx:EditBox id="ebPassword" runat="server" />
<wx:Button id="btnOK" runat="server" Rule="OnConditionSuperSave" />
