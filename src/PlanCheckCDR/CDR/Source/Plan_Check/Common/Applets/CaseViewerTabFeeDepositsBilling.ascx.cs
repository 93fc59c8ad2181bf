// This class is the code behind file for CaseViewerTabFeeDepositsBilling.ascx.  It defines handlers for the server-side events defined within the .ascx.

namespace Welririx.CDR.CodeEnforcement
{
   using System;
	using Welririx.Core;
	using Welririx.UI.Web.Controls;

	/// <summary>
   /// CaseViewerTabFeeDepositsBilling provides all the controls that will be used in CaseViewer to provide the user with an all inclusive
   /// view of all fee billing stuff, including deposits and per case status.
	/// </summary>
	public class CaseViewerTabFeeDepositsBilling : System.Web.UI.UserControl
	{
		/// <summary>
		/// ASP.NET sets each field from the .ascx control whose ID equals the field name. A missing
		/// or renamed control leaves the field null, and code that dereferences it then throws.
		/// </summary>
		protected GroupBox gbFeeBalances;
		protected EditBox ebUnpaidFees;
		protected EditBox ebPaidFees;
		protected EditBox ebOverPayments;
		protected EditBox ebPaidDeposits;
		protected EditBox ebDepositBalance;
		protected EditBox ebTotalPaidAtCost;
		protected TextTemplate ttActFeesPayFeesLink;
		protected Label labelActFeesPayFeesLink;
		protected TextTemplate ttActFeesCreateFeeLink;
		protected Label labelActFeesCreateFeeLink;
		protected TextTemplate ttActFeesRefundFeeLink;
		protected Label labelActFeesRefundFeeLink;
		protected TextTemplate ttActFeesRefundOverpaymentLink;
		protected Label labelActFeesRefundOverpaymentLink;
		protected TextTemplate ttActFeesTransferOverpaymentLink;
		protected Label labelActFeesTransferOverpaymentLink;
		protected TextTemplate ttActFeesRefundDepositsLink;
		protected Label labelActFeesRefundDepositsLink;
		protected TextTemplate ttReviewAllDeposits;
		protected Label labelActFeesViewAllDepositsLink;
		protected TextTemplate ttClearDeposits;
		protected Label labelActFeesClearDepositsLink;
		protected GroupArea GBFeePayments;
		protected TextTemplate ttLastPaymentTxt;
		protected Label labelLastPaymentTxt;
		protected TextTemplate ttReverseLastPaymentLink;
		protected Label labelReverseLastPaymentLink;
		protected TextTemplate ttVoidLastPaymentLink;
		protected Label labelVoidLastPaymentLink;
		protected TextTemplate ttLastPaymentStatus;
		protected Label labelLastPaymentStatusTxt;
		protected UserControlContainer uccActFeePaymentSwap;
		/// <summary>
		/// Because the columns of all three grids are fields of this one class, each needs a unique
		/// name, such as gcBudgetNumber and gcBudgetNo or gcFeeKey and gcFeePaymentKey.
		/// </summary>
		protected Grid gFees;
		protected GridColumn gcFeeStatus;
		protected GridColumn gcFeeDesc;
		protected GridColumn gcValue;
		protected GridColumn gcQty;
		protected GridColumn gcAmount;
		protected GridColumn gcFeeAppliedBy;
		protected GridColumn gcAppliedDate;
		protected GridColumn gcBudgetNumber;
		protected GridColumn gcFeeKey;
		protected Grid gFeeTransactions;
		protected GridColumn gcTranNo;
		protected GridColumn gcTranDateTime;
		protected GridColumn gcFeeDescription;
		protected GridColumn gcTranType;
		protected GridColumn gcTranAmt;
		protected GridColumn gcPaymentKey;
		protected GridColumn gcRefundTran;
		protected GridColumn gcBudgetNo;
		protected GridColumn gcReason;
		protected GridColumn gcEmpID;
		protected GridColumn gcAuth;
		protected Grid gFeePayments;
		protected GridColumn gcFeePaymentKey;
		protected GridColumn gcPaymentMethod;
		protected GridColumn gcPaymentStatus;
		protected GridColumn gcPaymentAmount;
		protected GridColumn gcPaymentAmountConfirmed;
		protected GridColumn gcPaymentComments;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region		Web Form Designer generated code
		override protected void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// base.OnInit runs after InitializeComponent, so the Load subscription exists before
			// Init completes. A handler added once Load has fired is not called for that request.
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
