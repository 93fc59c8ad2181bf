<%@ Control Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseViewerTabStatus" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:GroupBox id="gbProcStatus" runat="server">
  <wx:EditBox id="ebState" runat="server" Bind="Case.CaseInfoStatus.Code" ReadOnly="true" />
  <wx:EditBox id="ebProcessStatus" runat="server" Bind="Case.ProcessState.Code" ReadOnly="true" />
  <wx:HTMLComments id="hcComments" runat="server" Bind="Case.Comments" ReadOnly="true" />
</wx:GroupBox>
<wx:Grid id="gEventLog" runat="server" Bind="Case.EventLogs" PrimaryColumn="CaseEventLogKey">
  <wx:GridColumn id="gcApplicationLogKey" runat="server" Bind="CaseEventLogKey" HideAlways="true" />
  <wx:GridColumn id="gcLogType" runat="server" Bind="EventType.Code" />
  <wx:GridColumn id="gcLogDate" runat="server" Bind="EventDateTime" />
  <wx:GridColumn id="gcLogComments" runat="server" Bind="Comments" />
</wx:Grid>
<wx:Grid id="gStatus" runat="server" Bind="Case.StatusLogs" PrimaryColumn="StatusLogKey">
  <wx:GridColumn id="gcStatusLogKey" runat="server" Bind="StatusLogKey" HideAlways="true" />
  <wx:GridColumn id="gcStatusCode" runat="server" Bind="Status.Code" />
  <wx:GridColumn id="gcStatusMilestone" runat="server" Bind="ProcessState.Code" />
  <wx:GridColumn id="gcStatusDate" runat="server" Bind="ChangeDateTime" />
  <wx:GridColumn id="gcStatusComments" runat="server" Bind="Comments" />
</wx:Grid>
