<%@ Page Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseCondition" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebConditionType" runat="server" Bind="Condition.ConditionType.Code" Required="true" ValidateRecord="true" />
<wx:EditBox id="ebApproval" runat="server" Bind="Condition.ApprovalCode.Code" />
<wx:EditBox id="ebAssignedTo" runat="server" Bind="Condition.AssignedTo.EmployeeID" />
<wx:HTMLComments id="HTMLComments2" runat="server" Bind="Condition.Comments" />
