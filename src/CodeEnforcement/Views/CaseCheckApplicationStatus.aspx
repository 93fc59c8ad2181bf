<%@ Page Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CaseCheckApplicationStatus" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebAPNo" runat="server" Bind="Case.CaseNumber" ReadOnly="true" />
<wx:EditBox id="ebApplicationType" runat="server" Bind="Case.CaseType.CaseType" ReadOnly="true" />
<wx:EditBox id="ebApplTypeDesc" runat="server" Bind="Case.CaseType.Description" ReadOnly="true" />
<wx:EditBox id="ebStatus" runat="server" Bind="Case.CaseInfoStatus.Code" ReadOnly="true" />
<wx:EditBox id="ebProcessState" runat="server" Bind="Case.ProcessState.Code" ReadOnly="true" />
<wx:HTMLComments id="hcComments" runat="server" Bind="Case.ProcessState.Comments" ReadOnly="true" />
<wx:CheckBox id="cbShowAll" runat="server" />
<wx:UserControlContainer id="uccStatusGrids" runat="server" />
