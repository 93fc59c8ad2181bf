<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebParcelID" runat="server" Bind="Case.Parcel.ParcelID" ValidateRecord="true" />
