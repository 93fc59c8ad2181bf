<%@ Control Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseViewerTabEmployees" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:GroupBox id="gbEmployee" runat="server">
  <wx:Grid id="gEmployees" runat="server" />
</wx:GroupBox>
