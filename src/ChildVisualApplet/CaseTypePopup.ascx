<%@ Control Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseTypePopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebApplType" runat="server" Bind="CaseType.CaseType" />
<wx:EditBox id="ebDescript" runat="server" Bind="CaseType.Description" />
<wx:CheckBox id="ckEffectiveOnly" runat="server" Text="True" />
<wx:Grid id="gdSearch" runat="server" PrimaryColumn="CaseType.CaseType">
  <wx:GridColumn id="gcCaseTypeKey" runat="server" Bind="CaseType.CaseTypeKey" HideAlways="true" />
  <wx:GridColumn id="gcCaseType" runat="server" Bind="CaseType.CaseType" />
  <wx:GridColumn id="gcDescription" runat="server" Bind="CaseType.Description" />
</wx:Grid>
