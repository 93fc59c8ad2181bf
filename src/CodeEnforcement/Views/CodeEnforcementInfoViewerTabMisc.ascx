<%@ Control Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CodeEnforcementInfoViewerTabMisc" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:GroupBox id="gbEmployee" runat="server">
  <wx:Grid id="gEmployees" runat="server" />
</wx:GroupBox>
<wx:GroupBox id="gbLog" runat="server">
  <wx:Grid id="gEventLog" runat="server" Bind="Case.EventLogs" PrimaryColumn="CaseEventLogKey">
    <wx:GridColumn id="gcApplicationLogKey" runat="server" Bind="CaseEventLogKey" HideAlways="true" />
    <wx:GridColumn id="gcLogType" runat="server" Bind="EventType.Code" />
    <wx:GridColumn id="gcLogDate" runat="server" Bind="EventDateTime" />
    <wx:GridColumn id="gcLogComments" runat="server" Bind="Comments" />
  </wx:Grid>
</wx:GroupBox>
