<%@ Page Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebCaseNumber" runat="server" Bind="Case.CaseNumber" ReadOnly="true" />
<wx:Grid id="gContacts" runat="server" Bind="Case.CaseContacts" PrimaryColumn="CaseContactKey" DeleteRule="OnDeleteContact" AddRule="OnAddContact" EditRule="OnUpdateContact">
  <wx:GridColumn id="gcContactType" runat="server" Bind="ContactType" />
  <wx:GridColumn id="gcLastName" runat="server" Bind="Contact.LastName" />
  <wx:GridColumn id="gcPrimaryContact" runat="server" Bind="IsPrimaryContact" />
</wx:Grid>
