<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:DropDownBox id="ddbSiteType" runat="server">
  <wx:DropDownItem id="ddiAddress" runat="server" Value="address" Text="Address" />
  <wx:DropDownItem id="ddiParcel" runat="server" Value="parcel" Text="Parcel" />
  <wx:DropDownItem id="ddiProperty" runat="server" Value="property" Text="Property" />
</wx:DropDownBox>
<wx:UserControlContainer id="ctlInfo" runat="server" />
<wx:MapDrawer id="mdAddressGIS" runat="server" />
<wx:Grid id="grLinkSite" runat="server" Bind="Case.LinkedSites">
  <wx:GridColumn id="gcLinkType" runat="server" Bind="Case.LinkedSites.Type" />
  <wx:GridColumn id="gcLinkAddress" runat="server" Bind="Case.LinkedSites.Address.StreetName" />
  <wx:GridColumn id="gcLinkParcel" runat="server" Bind="Case.LinkedSites.Parcel.ParcelID" />
</wx:Grid>
<wx:Grid id="grAssocProp" runat="server" Bind="Case.AssociatedProperties" DeleteRule="OnAssocPropDelete" AddRule="OnAssocPropAdd" EditRule="OnAssocPropChange">
  <wx:GridColumn id="gcAssocType" runat="server" Bind="Case.AssociatedProperties.Type" />
  <wx:GridColumn id="gcAssocAddress" runat="server" Bind="Case.AssociatedProperties.Address.StreetName" />
  <wx:GridColumn id="gcAssocParcel" runat="server" Bind="Case.AssociatedProperties.Parcel.ParcelID" />
  <wx:GridColumn id="gcAssocProperty" runat="server" Bind="Case.AssociatedProperties.Property.PropertyID" />
</wx:Grid>
