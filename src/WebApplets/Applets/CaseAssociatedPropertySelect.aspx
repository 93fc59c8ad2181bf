<%@ Page Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:GroupBox id="GroupBox1" runat="server">
  <wx:DropDownBox id="ddbSiteType" runat="server" Text="address">
    <wx:DropDownItem id="ddiAddress" runat="server" Value="address" Text="Address" />
    <wx:DropDownItem id="ddiParcel" runat="server" Value="parcel" Text="Parcel" />
    <wx:DropDownItem id="ddiProperty" runat="server" Value="property" Text="Property" />
  </wx:DropDownBox>
  <wx:UserControlContainer id="ctlInfo" runat="server" />
  <wx:EditBox id="ebRelationship" runat="server" Bind="AssociatedProperty.SiteRelationship.Code" />
  <wx:EditBox id="ebStatus" runat="server" Bind="AssociatedProperty.SiteStatus.Code" />
  <wx:EditBox id="ebStart" runat="server" Bind="AssociatedProperty.StartDateTime" />
  <wx:EditBox id="ebEnd" runat="server" Bind="AssociatedProperty.EndDateTime" />
  <wx:Label id="labelComments" runat="server" />
  <wx:HTMLComments id="htmlComments" runat="server" Bind="AssociatedProperty.Comments" />
</wx:GroupBox>
<wx:Button id="btnSave" runat="server" />
