<%@ Page Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CodeEnforcementAfterSave" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Button id="btnStartInfo" runat="server" Rule="OpenStartInstructions" />
<wx:Button id="Button1" runat="server" Rule="OnAfterSaveClose" />
