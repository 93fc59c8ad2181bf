<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Grid id="grAssocProp" runat="server" Bind="Case.AssociatedProperties" PrimaryColumn="AssociatedPropertyKey" DeleteRule="OnAssocPropDelete">
  <wx:GridColumn id="gcType" runat="server" Bind="Type" />
  <wx:GridColumn id="gcAddress" runat="server" Bind="Address.AddressKey" />
  <wx:GridColumn id="gcParcel" runat="server" Bind="Parcel.ParcelKey" />
</wx:Grid>
