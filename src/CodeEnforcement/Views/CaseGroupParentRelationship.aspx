<%@ Page Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseGroupParentRelationship" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebAppNo" runat="server" Bind="ParentChildRelationship.ParentCase.CaseNumber" Required="true" />
<wx:HTMLComments id="HTMLComments1" runat="server" Bind="ParentChildRelationship.Comments" />
