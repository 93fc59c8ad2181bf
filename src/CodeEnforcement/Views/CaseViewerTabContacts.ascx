<%@ Control Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseViewerTabContacts" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:GroupBox id="gbContacts" runat="server">
  <wx:Grid id="gContacts" runat="server" Bind="Case.CaseContacts" PrimaryColumn="CaseContactKey">
    <wx:GridColumn id="CaseContactKey" runat="server" Bind="CaseContactKey" HideAlways="true" />
    <wx:GridColumn id="gcContactCapacity" runat="server" Bind="ContactType" />
    <wx:GridColumn id="gcContactCoName" runat="server" Bind="Contact.LastName" />
    <wx:GridColumn id="gcPrimaryContact" runat="server" Bind="IsPrimaryContact" />
    <wx:GridColumn id="gcRespAccountHolder" runat="server" Bind="IsRespAccountHolder" />
    <wx:GridColumn id="gcContactEffective" runat="server" Bind="EffectiveDate" />
    <wx:GridColumn id="gcContactExpire" runat="server" Bind="ExpireDate" />
    <wx:GridColumn id="gcContactComments" runat="server" Bind="Comments" />
  </wx:Grid>
</wx:GroupBox>
