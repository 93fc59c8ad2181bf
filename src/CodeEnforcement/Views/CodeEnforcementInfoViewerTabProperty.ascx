<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebParcel" runat="server" Bind="Case.Parcel.ParcelID" ReadOnly="true" />
<wx:EditBox id="ebProperty" runat="server" Bind="Case.Property.PropertyID" ReadOnly="true" />
<wx:EditBox id="ebLocation" runat="server" Bind="Case.Location" ReadOnly="true" />
<wx:EditBox id="ebState" runat="server" Bind="Case.CaseInfoStatus.Code" ReadOnly="true" />
<wx:EditBox id="ebProcessStatus" runat="server" Bind="Case.ProcessState.Code" ReadOnly="true" />
<wx:EditBox id="ebProcessStatusDesc" runat="server" Bind="Case.ProcessState.Description" ReadOnly="true" />
<wx:Grid id="grAssocProp" runat="server" Bind="Case.AssociatedProperties" PrimaryColumn="AssociatedPropertyKey" DeleteRule="OnAssocPropDelete">
  <wx:GridColumn id="gcType" runat="server" Bind="Type" />
  <wx:GridColumn id="gcAddress" runat="server" Bind="Address.AddressKey" />
  <wx:GridColumn id="gcParcel" runat="server" Bind="Parcel.ParcelKey" />
  <wx:GridColumn id="gcProperty" runat="server" Bind="Property.PropertyKey" />
</wx:Grid>
