<%@ Control Language="c#" AutoEventWireup="false" Inherits="Welririx.CDR.CodeEnforcement.CodeEnforcementInfoViewerTabFees" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:GroupBox id="gbFeeBalances" runat="server">
  <wx:EditBox id="ebUnpaidFees" runat="server" Bind="Case.Application.TotalUnpaidFees" DataType="Money" ReadOnly="true" />
  <wx:EditBox id="ebPaidFees" runat="server" Bind="Case.Application.TotalPaidFees" DataType="Money" ReadOnly="true" />
  <wx:EditBox id="ebOverPayments" runat="server" Bind="Case.Application.TotalOverPayments" DataType="Money" ReadOnly="true" />
</wx:GroupBox>
<wx:Grid id="gFees" runat="server" Bind="Case.Application.Fees" PrimaryColumn="FeeKey">
  <wx:GridColumn id="gcFeeDescription" runat="server" Bind="Description" />
  <wx:GridColumn id="gcFeeAmount" runat="server" Bind="Amount" />
</wx:Grid>
<wx:Grid id="gFeeTransactions" runat="server" Bind="Case.Application.FeePayments" PrimaryColumn="PaymentKey">
  <wx:GridColumn id="gcTransactionDate" runat="server" Bind="PaymentDateTime" />
  <wx:GridColumn id="gcTransactionDescription" runat="server" Bind="Description" />
  <wx:GridColumn id="gcTransactionStatus" runat="server" Bind="PaymentStatus" />
  <wx:GridColumn id="gcTransactionAmount" runat="server" Bind="Amount" />
</wx:Grid>
<wx:Grid id="gFeePayments" runat="server" Bind="Case.Application.FeePayments" PrimaryColumn="PaymentKey">
  <wx:GridColumn id="gcAmount" runat="server" Bind="Amount" />
  <wx:GridColumn id="gcPaymentStatus" runat="server" Bind="PaymentStatus" />
  <wx:GridColumn id="gcDescription" runat="server" Bind="Description" />
</wx:Grid>
