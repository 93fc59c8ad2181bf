<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="EBCaseGroup" runat="server" Bind="Case.CaseGroup.Code" />
<wx:EditBox id="EBPriority" runat="server" Bind="Case.Priority.Code" />
<wx:EditBox id="EBResolutionCode" runat="server" Bind="Case.ResolutionCode.Code" />
<wx:EditBox id="EBSource" runat="server" Bind="Case.Source.Code" />
<wx:EditBox id="EBCaseName" runat="server" Bind="Case.CaseName" />
<wx:EditBox id="EBExpireDateTime" runat="server" Bind="Case.ExpireDateTime" DataType="Date" />
<wx:EditBox id="ebServiceRequest" runat="server" />
<wx:GroupBox id="GBCaseDescription" runat="server">
  <wx:HTMLComments id="hcComments" runat="server" Bind="Case.Comments" />
</wx:GroupBox>
