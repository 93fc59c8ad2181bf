<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Grid id="gdServiceRequest" runat="server" Bind="ServiceRequest" DeleteRule="RemoveAssociatedServiceRequest" AddRule="AddAssociatedServiceRequest">
  <wx:GridColumn id="gcComments" runat="server" Bind="Comments" />
</wx:Grid>
