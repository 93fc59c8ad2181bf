<%@ Page Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseInformationViewerEventLogGridUpdate" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebLogType" runat="server" Bind="EventLog.EventType.Code" Required="true" MaxLength="10" />
<wx:EditBox id="ebLogFromDate" runat="server" Bind="EventLog.EventDateTime" DataType="Date" />
<wx:HTMLComments id="HTMLComments1" runat="server" Bind="EventLog.Comments" MinLength="5" MaxLength="200" />
