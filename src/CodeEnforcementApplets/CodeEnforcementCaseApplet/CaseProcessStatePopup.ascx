<%@ Control Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseProcessStatePopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebProcessState" runat="server" Bind="CaseProcessState.Code" />
<wx:Grid id="gdSearch" runat="server" PrimaryColumn="CaseProcessState.Code">
  <wx:GridColumn id="gcProcessStateKey" runat="server" Bind="CaseProcessState.ProcessStateKey" HideAlways="true" />
  <wx:GridColumn id="gcProcessState" runat="server" Bind="CaseProcessState.Code" />
  <wx:GridColumn id="gcDescription" runat="server" Bind="CaseProcessState.Description" />
  <wx:GridColumn id="gcApplicationType" runat="server" Bind="CaseProcessState.CaseType.CaseType" />
</wx:Grid>
