<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebCaseName" runat="server" Bind="Case.CaseName" />
<wx:EditBox id="ebCaseGroup" runat="server" Bind="Case.CaseGroup.Code" />
<wx:EditBox id="ebPriority" runat="server" Bind="Case.Priority.Code" />
<wx:EditBox id="ebSource" runat="server" Bind="Case.Source.Code" />
<wx:EditBox id="ebResolutionCode" runat="server" Bind="Case.ResolutionCode.Code" />
<wx:EditBox id="EBExpireDateTime" runat="server" Bind="Case.ExpireDateTime" />
<wx:HTMLComments id="ebComments" runat="server" Bind="Case.Comments" />
<wx:Grid id="grParents" runat="server" Bind="Case.ParentRelationships" PrimaryColumn="ParentChildRelationshipsKey" AddRule="OnParentAdd" EditRule="OnParentUpdate">
  <wx:GridColumn id="gcParentCase" runat="server" Bind="ParentCase.CaseNumber" />
</wx:Grid>
<wx:Grid id="grChildren" runat="server" Bind="Case.ChildRelationships" PrimaryColumn="ParentChildRelationshipsKey" AddRule="OnChildAdd" EditRule="OnChildUpdate">
  <wx:GridColumn id="gcChildCase" runat="server" Bind="ChildCase.CaseNumber" />
</wx:Grid>
