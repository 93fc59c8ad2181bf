<%@ Page Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:Grid id="gFeeTransactions" runat="server" Bind="CodeEnforcement.Application.FeePayments" PrimaryColumn="PaymentKey">
  <wx:GridColumn id="gcPaymentDate" runat="server" Bind="PaymentDateTime" />
  <wx:GridColumn id="gcDescription" runat="server" Bind="Description" />
  <wx:GridColumn id="gcPaymentStatus" runat="server" Bind="PaymentStatus" />
  <wx:GridColumn id="gcAmount" runat="server" Bind="Amount" />
</wx:Grid>
