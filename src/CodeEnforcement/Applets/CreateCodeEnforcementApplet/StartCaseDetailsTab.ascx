<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Grid id="gdDetails" runat="server" Bind="Case.Details">
  <wx:GridColumn id="gcDetailType" runat="server" Bind="Case.Details.CaseDetailType.Description" />
  <wx:GridColumn id="gcDetailValue" runat="server" Bind="Case.Details.Value" />
</wx:Grid>
<wx:UserControlContainer id="uccDetailSwap" runat="server" />
