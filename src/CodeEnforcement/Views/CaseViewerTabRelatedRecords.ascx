<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Grid id="grServiceRequest" runat="server" Bind="ServiceRequest" DeleteRule="RemoveAssociatedServiceRequest" AddRule="AddAssociatedServiceRequest">
  <wx:GridColumn id="gcServiceRequestNumber" runat="server" Bind="ServiceRequestNumber" ZoomDelegate="OnZoomSRChild" />
  <wx:GridColumn id="gcComments" runat="server" Bind="Comments" />
</wx:Grid>
<wx:Grid id="gdLinkedIncidents" runat="server" Bind="Incident" DeleteRule="RemoveLinkedIncident" AddRule="OnLinkIncident">
  <wx:GridColumn id="gcLocation" runat="server" Bind="Location" />
</wx:Grid>
<wx:Grid id="grParents" runat="server" Bind="Case.ParentRelationships" PrimaryColumn="ParentChildRelationshipsKey" AddRule="OnParentAdd" EditRule="OnParentUpdate">
  <wx:GridColumn id="gcParentCase" runat="server" Bind="ParentCase.CaseNumber" />
</wx:Grid>
<wx:Grid id="grChildren" runat="server" Bind="Case.ChildRelationships" PrimaryColumn="ParentChildRelationshipsKey" AddRule="OnChildAdd" EditRule="OnChildUpdate">
  <wx:GridColumn id="gcChildCase" runat="server" Bind="ChildCase.CaseNumber" />
</wx:Grid>
<wx:Grid id="gCaseGroups" runat="server" Bind="Case.Application.GroupLinks" PrimaryColumn="ApplicationGroupLinkKey">
  <wx:GridColumn id="gcGroupName" runat="server" Bind="ApplicationGroup.ApplicationGroupName" />
</wx:Grid>
