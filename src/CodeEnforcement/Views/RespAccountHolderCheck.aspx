<%@ Page Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Label id="RespAccountHolderLabel" runat="server" />
<wx:Button id="btnYes" runat="server" Rule="OnRespAccountCheckYesClick" />
<wx:Button id="btnNo" runat="server" Rule="OnRespAccountCheckNoClick" />
