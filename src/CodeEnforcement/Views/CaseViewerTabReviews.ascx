<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Label id="lbRecordReviewResults" runat="server" />
<wx:Grid id="gReviews" runat="server" Bind="Case.Reviews">
  <wx:GridColumn id="gcReviewKey" runat="server" Bind="ReviewKey" HideAlways="true" />
  <wx:GridColumn id="gcDescription" runat="server" Bind="Description" ZoomDelegate="OnZoomReview" />
  <wx:GridColumn id="gcStatus" runat="server" Bind="Status.Code" />
</wx:Grid>
