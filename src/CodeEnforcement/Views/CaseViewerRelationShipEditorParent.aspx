<%@ Page Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="EBCaseNumber" runat="server" Bind="ParentChildRelationship.ParentCase.CaseNumber" Required="true" />
<wx:HTMLComments id="ebComments" runat="server" Bind="ParentChildRelationship.Comments" />
