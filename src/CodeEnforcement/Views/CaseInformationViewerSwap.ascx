<%@ Control Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseInformationViewerSwap" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:UserControlContainer id="uccHeader" runat="server" />
<wx:UserControlContainer id="uccTabPages" runat="server" />
<wx:EditBox id="ebPrimaryAppl" runat="server" Bind="PrimaryContact.FirstName" ReadOnly="true" />
<wx:EditBox id="ebPrimaryApplLastName" runat="server" Bind="PrimaryContact.LastName" ReadOnly="true" />
