<%@ Page Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseChangeSiteProperty" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:DropDownBox id="ddbSiteType" runat="server">
  <wx:DropDownItem id="ddiAddress" runat="server" Value="address" Text="Address" />
  <wx:DropDownItem id="ddiParcel" runat="server" Value="parcel" Text="Parcel" />
  <wx:DropDownItem id="ddiProperty" runat="server" Value="property" Text="Property" />
</wx:DropDownBox>
<wx:UserControlContainer id="ctlInfo" runat="server" />
<wx:Grid id="grAssocProp" runat="server" Bind="Case.AssociatedProperties" PrimaryColumn="AssociatedPropertyKey" DeleteRule="OnAssocPropDelete" AddRule="OnAssocPropAdd" EditRule="OnAssocPropChange">
  <wx:GridColumn id="gcAssocType" runat="server" Bind="Type" />
  <wx:GridColumn id="gcAssocAddress" runat="server" Bind="Address.StreetName" />
  <wx:GridColumn id="gcAssocParcel" runat="server" Bind="Parcel.ParcelID" />
  <wx:GridColumn id="gcAssocProperty" runat="server" Bind="Property.PropertyID" />
</wx:Grid>
<wx:Grid id="grLinkSite" runat="server" Bind="Case.LinkedSites" PrimaryColumn="AssociatedPropertyKey">
  <wx:GridColumn id="gcLinkType" runat="server" Bind="Type" />
  <wx:GridColumn id="gcLinkAddress" runat="server" Bind="Address.StreetName" />
  <wx:GridColumn id="gcLinkParcel" runat="server" Bind="Parcel.ParcelID" />
  <wx:GridColumn id="gcLinkProperty" runat="server" Bind="Property.PropertyID" />
</wx:Grid>
