<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:DropDownBox id="ddbContactType" runat="server" Bind="PrimaryContact.ContactType" />
<wx:UserControlContainer id="uccContactSwap" runat="server" />
<wx:CheckBox id="cbRespAccountHolder" runat="server" />
<wx:Grid id="gContactGrid" runat="server" Bind="Case.CaseContacts" DeleteRule="OnContactRowDelete">
  <wx:GridColumn id="ColContact" runat="server" Bind="Case.CaseContacts.Contact.LastName" />
  <wx:GridColumn id="ColCapacity" runat="server" Bind="Case.CaseContacts.ContactType" />
  <wx:GridColumn id="ColPrimary" runat="server" Bind="Case.CaseContacts.IsPrimaryContact" />
  <wx:GridColumn id="ColRespAccountHolder" runat="server" Bind="Case.CaseContacts.IsRespAccountHolder" />
</wx:Grid>
