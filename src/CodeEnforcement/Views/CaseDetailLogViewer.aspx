<%@ Page Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseDetailLogViewer" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebDescription" runat="server" Bind="Detail.CaseDetailType.Description" ReadOnly="true" />
<wx:Grid id="gDetailsLog" runat="server" Bind="DetailLog">
  <wx:GridColumn id="gridColumn1" runat="server" Bind="OldValue" />
  <wx:GridColumn id="gridColumn2" runat="server" Bind="NewValue" />
  <wx:GridColumn id="gridColumn3" runat="server" Bind="ChangedBy" />
</wx:Grid>
