<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Label id="labelConfirmPaymentLink" runat="server" />
<wx:Grid id="gFeePayments" runat="server" Bind="Case.Application.FeePayments">
  <wx:GridColumn id="gcAmount" runat="server" Bind="Amount" />
  <wx:GridColumn id="gcPaymentStatus" runat="server" Bind="PaymentStatus" />
  <wx:GridColumn id="gcDescription" runat="server" Bind="Description" />
</wx:Grid>
