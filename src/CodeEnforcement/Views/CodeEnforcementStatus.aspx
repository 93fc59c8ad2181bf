<%@ Page Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CodeEnforcementStatus" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:TextButton id="tbBeginMsg" runat="server" />
<wx:TextButton id="tbZoomMsg" runat="server" />
<wx:TextButton id="tbEndMsg" runat="server" />
<wx:EditBox id="ebProcessState" runat="server" Bind="Case.ProcessState.Code" ReadOnly="true" />
<wx:HTMLComments id="hcComments" runat="server" Bind="Case.ProcessState.Comments" ReadOnly="true" />
<wx:Button id="btCheckStatus" runat="server" />
