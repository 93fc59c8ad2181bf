<%@ Page Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CodeEnforcementPrimaryCheck" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:NavigationBar id="NavigationBar1" runat="server" />
<wx:GroupBox id="GroupBox1" runat="server">
  <wx:Label id="Label1" runat="server" Text="The case has a primary contact already. Make this contact the primary contact instead?" />
  <wx:Button id="button1" runat="server" Rule="OnPrimaryCheckYesClick" />
  <wx:Button id="button2" runat="server" Rule="OnPrimaryCheckNoClick" />
</wx:GroupBox>
