<%@ Page Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseDetailLogViewer" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebDescription" runat="server" Bind="Detail.CaseDetailType.Description" ReadOnly="true" />
<wx:Grid id="gDetailsLog" runat="server" Bind="DetailLog">
  <wx:GridColumn id="gcOldValue" runat="server" Bind="OldValue" />
  <wx:GridColumn id="gcNewValue" runat="server" Bind="NewValue" />
</wx:Grid>
