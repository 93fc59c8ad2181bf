<%@ Page Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CodeEnforcementDeleteConfirm" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:TextButton id="tbCaseDeleteConfirm" runat="server" />
<wx:Button id="btnOK" runat="server" Rule="OnDeleteConfirmOK" />
<wx:Button id="btnCancel" runat="server" Rule="OnDeleteConfirmCancel" />
