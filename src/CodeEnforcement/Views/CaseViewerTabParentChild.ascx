<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Grid id="grParents" runat="server" Bind="Case.ParentRelationships" PrimaryColumn="ParentChildRelationshipsKey" />
<wx:Grid id="grChildren" runat="server" Bind="Case.ChildRelationships" PrimaryColumn="ParentChildRelationshipsKey" />
