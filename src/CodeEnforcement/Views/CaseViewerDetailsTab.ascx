<%@ Control Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseViewerDetailsTab" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebValue" runat="server" Bind="CaseDetail.Value" />
<wx:UserControlContainer id="UserControlUcc" runat="server" />
