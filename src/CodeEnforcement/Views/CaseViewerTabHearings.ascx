<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Label id="lbCreateHearing" runat="server" />
<wx:Grid id="gHearings" runat="server" Bind="Case.Hearings">
  <wx:GridColumn id="gcDescription" runat="server" Bind="Description" ZoomDelegate="OnZoomHearing" />
</wx:Grid>
