<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Label id="lbRecordInspectionResults" runat="server" />
<wx:Grid id="gInspections" runat="server" Bind="Case.Inspections">
  <wx:GridColumn id="gcCaseInspectionKey" runat="server" Bind="CaseInspectionKey" HideAlways="true" />
  <wx:GridColumn id="gcDescription" runat="server" Bind="Description" ZoomDelegate="OnZoomInspection" />
  <wx:GridColumn id="gcStatus" runat="server" Bind="Status.Code" />
</wx:Grid>
