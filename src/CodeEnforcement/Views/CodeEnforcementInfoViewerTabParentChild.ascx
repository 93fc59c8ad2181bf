<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Grid id="grParents" runat="server" Bind="Case.ParentRelationships" PrimaryColumn="ParentChildRelationshipsKey" AddRule="OnParentAdd" EditRule="OnParentUpdate">
  <wx:GridColumn id="gcParentCase" runat="server" Bind="ParentCase.CaseNumber" />
</wx:Grid>
<wx:Grid id="grChildren" runat="server" Bind="Case.ChildRelationships" PrimaryColumn="ParentChildRelationshipsKey" AddRule="OnChildAdd" EditRule="OnChildUpdate">
  <wx:GridColumn id="gcChildCase" runat="server" Bind="ChildCase.CaseNumber" />
</wx:Grid>
