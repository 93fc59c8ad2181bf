<%@ Control Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseConditionTypePopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebConditionType" runat="server" Bind="ConditionType.Code" />
<wx:EditBox id="ebDesc" runat="server" Bind="ConditionType.Description" />
<wx:CheckBox id="cbEffectiveOnly" runat="server" Text="True" />
<wx:Grid id="gdSearch" runat="server">
  <wx:GridColumn id="gcConditionTypeKey" runat="server" Bind="ConditionType.ConditionTypeKey" HideAlways="true" />
  <wx:GridColumn id="gcCaseConditionTypeKey" runat="server" Bind="ConditionType.CaseConditionTypeKey" HideAlways="true" />
  <wx:GridColumn id="gcConditionType" runat="server" Bind="ConditionType.Code" />
  <wx:GridColumn id="gcDescription" runat="server" Bind="ConditionType.Description" />
</wx:Grid>
