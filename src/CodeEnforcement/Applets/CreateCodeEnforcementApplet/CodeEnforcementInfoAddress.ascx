<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:AddressControl id="uccAddress" runat="server" AppletMoniker="Welririx.Property.AddressFullApplet" Bind="Case.Address.AddressKey" />
