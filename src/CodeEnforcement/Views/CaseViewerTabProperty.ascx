<%@ Control Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseViewerTabProperty" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Grid id="grAssocProp" runat="server" DeleteRule="OnAssocPropDelete" Bind="Case.AssociatedProperties" PrimaryColumn="AssociatedPropertyKey" />
<wx:Grid id="grLinkedSites" runat="server" Bind="Case.LinkedSites" PrimaryColumn="AssociatedPropertyKey" />
