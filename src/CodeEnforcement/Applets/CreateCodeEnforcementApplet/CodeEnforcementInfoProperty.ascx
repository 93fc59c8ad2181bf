<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="hebPropertyID" runat="server" Bind="Case.Property.PropertyID" ValidateRecord="true" />
