<%@ Page Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CodeEnforcementContactEdit" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:DropDownBox id="ddbContactType" runat="server" Bind="CaseContact.ContactType" />
<wx:UserControlContainer id="uccContactSwap" runat="server" />
<wx:CheckBox id="PrimaryApplCheckBox" runat="server" Bind="CaseContact.IsPrimaryContact" />
<wx:CheckBox id="cbRespAccountHolder" runat="server" Bind="CaseContact.IsRespAccountHolder" Visible="false" />
<wx:EditBox id="ebCapacityType" runat="server" Bind="CaseContact.Capacity.Code" />
<wx:EditBox id="ebEffectiveDate" runat="server" Bind="CaseContact.EffectiveDate" DataType="Date" />
<wx:EditBox id="ebExpireDate" runat="server" Bind="CaseContact.ExpireDate" DataType="Date" />
<wx:HTMLComments id="PropOwnerEditComments" runat="server" Bind="CaseContact.Comments" />
