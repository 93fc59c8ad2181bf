<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:UserControlContainer id="uccCodeViolationsGrid" runat="server">
  <wx:Grid id="gCodeViolations" runat="server" Bind="Case.CodeViolations" PrimaryColumn="ViolatedCodeKey">
    <wx:GridColumn id="gcViolationCode" runat="server" Bind="ViolationCode" />
    <wx:GridColumn id="gcViolationDescription" runat="server" Bind="Description" />
    <wx:GridColumn id="gcViolationStatus" runat="server" Bind="ViolationStatus.Code" />
  </wx:Grid>
</wx:UserControlContainer>
