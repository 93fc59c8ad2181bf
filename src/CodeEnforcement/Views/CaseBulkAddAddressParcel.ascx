<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Grid id="grAddressProperties" runat="server" Bind="NewSiteProperties" PrimaryColumn="AssociatedPropertyKey" DeleteRule="OnSitePropDelete">
  <wx:GridColumn id="gcType" runat="server" Bind="Type" />
  <wx:GridColumn id="gcAddress" runat="server" Bind="Address.StreetName" />
  <wx:GridColumn id="gcParcel" runat="server" Bind="Parcel.ParcelID" />
  <wx:GridColumn id="gcProperty" runat="server" Bind="Property.PropertyID" />
</wx:Grid>
