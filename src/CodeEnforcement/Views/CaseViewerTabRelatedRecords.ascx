<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Grid id="grServiceRequest" runat="server" Bind="ServiceRequest" DeleteRule="RemoveAssociatedServiceRequest">
  <wx:GridColumn id="gcComments" runat="server" Bind="Comments" />
</wx:Grid>
<wx:Grid id="gdLinkedIncidents" runat="server" Bind="Incident" DeleteRule="RemoveLinkedIncident">
  <wx:GridColumn id="gcLocation" runat="server" Bind="Location" />
</wx:Grid>
