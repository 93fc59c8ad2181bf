<%@ Page Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseChangeAPInfo" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebCaseNumber" runat="server" Bind="Case.CaseNumber" ReadOnly="true" />
<wx:EditBox id="EBCaseGroup" runat="server" Bind="Case.CaseGroup.Code" />
<wx:EditBox id="EBPriority" runat="server" Bind="Case.Priority.Code" />
<wx:EditBox id="EBResolutionCode" runat="server" Bind="Case.ResolutionCode.Code" />
<wx:EditBox id="EBSource" runat="server" Bind="Case.Source.Code" />
<wx:EditBox id="EBCaseName" runat="server" Bind="Case.CaseName" />
<wx:EditBox id="EBExpireDateTime" runat="server" Bind="Case.ExpireDateTime" DataType="Date" />
<wx:CheckBox id="CBIsBuildingApplicationAffected" runat="server" Bind="Case.IsBuildingApplicationAffected" />
<wx:CheckBox id="CBIsPlanningApplicationAffected" runat="server" Bind="Case.IsPlanningApplicationAffected" />
<wx:CheckBox id="CBIsProjectApplicationAffected" runat="server" Bind="Case.IsProjectApplicationAffected" />
<wx:CheckBox id="CBIsUseApplicationAffected" runat="server" Bind="Case.IsUseApplicationAffected" />
<wx:CheckBox id="CBIsLicenseAffected" runat="server" Bind="Case.IsLicenseAffected" />
<wx:CheckBox id="CBIsCaseAffected" runat="server" Bind="Case.IsCaseAffected" />
<wx:HTMLComments id="hcComments" runat="server" Bind="Case.Comments" />
