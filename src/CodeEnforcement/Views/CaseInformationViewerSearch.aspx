<%@ Page Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseInformationViewerSearch" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:MenuCommand id="mcSupervisorOverride" runat="server" Rule="OnSupervisorOverride" />
<wx:MenuCommand id="mcChangeContacts" runat="server" Rule="OnChangeContacts" />
<wx:EditBox id="EBCaseNumber" runat="server" Bind="SearchCase.CaseNumber" />
<wx:EditBox id="EBCaseName" runat="server" Bind="SearchCase.CaseName" />
<wx:UserControlContainer id="uccAddressSearch" runat="server" AppletMoniker="Welririx.Property.AddressSearchApplet" />
