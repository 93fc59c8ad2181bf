<%@ Control Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseConditionGrid" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Grid id="gConditions" runat="server" Bind="Case.Conditions" PrimaryColumn="CaseConditionKey" DeleteRule="OnConditionDelete">
  <wx:GridColumn id="CaseConditionKey" runat="server" Bind="CaseConditionKey" HideAlways="true" />
  <wx:GridColumn id="gcConditionType" runat="server" Bind="ConditionType.Code" />
  <wx:GridColumn id="gcComments" runat="server" Bind="Comments" />
</wx:Grid>
