<%@ Page Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebMilestoneFrom" runat="server" Bind="SupervisorApproval.MilestoneFrom.Code" ReadOnly="true" />
<wx:EditBox id="ebMilestoneFromDesc" runat="server" Bind="SupervisorApproval.MilestoneFrom.Description" ReadOnly="true" />
<wx:EditBox id="ebMilestoneTo" runat="server" Bind="SupervisorApproval.MilestoneTo.Code" ReadOnly="true" />
<wx:EditBox id="ebMilestoneToDesc" runat="server" Bind="SupervisorApproval.MilestoneTo.Description" ReadOnly="true" />
<wx:EditBox id="ebUserName" runat="server" Bind="SupervisorApproval.Supervisor.UserName" />
<wx:EditBox id="ebPassword" runat="server" />
