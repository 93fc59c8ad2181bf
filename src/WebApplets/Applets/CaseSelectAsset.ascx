<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:AssetControl id="AssetControl1" runat="server" />
<wx:Label id="lbAssetDisable" runat="server" />
