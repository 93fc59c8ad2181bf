<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebCaseType" runat="server" />
<wx:EditBox id="ebCaseGroup" runat="server" />
<wx:EditBox id="ebPriority" runat="server" />
<wx:EditBox id="ebNumOfRec" runat="server" DataType="Number" />
