<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Label id="lbApprove" runat="server" />
<wx:Grid id="gConditions" runat="server" Bind="Case.Conditions" PrimaryColumn="CaseConditionKey" />
