/*
 * Code-behind for a fees tab user control, declaring as protected fields the controls it exposes:
 * a balance group of edit boxes, text templates and labels for fee actions, a last-payment area,
 * and three grids (fees, fee transactions, fee payments) each followed by its column fields. Its
 * only logic attaches a Load handler during Init, and that handler has an empty body, so rendering
 * and data binding come from the base UserControl and from code that reaches these fields or finds
 * the controls by ID. Its fields match those of CaseViewerTabFees one for one.
 */
using Welririx.UI.Web;
using Welririx.UI.Web.DataBindMgr;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.SrvCtl.UserControlBase;
using System;
using Welririx.Core.Business;
using Welririx.Core;
using Welririx.UI.Web.SrvCtl.Misc;
using Welririx.UI.Web.SrvCtl.WebControl;
using Welririx.Core.Utility;
using Welririx.Core.Resource;
using System.Security.Principal;
using Welririx.Core.ServerUtility;

namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>
    /// Derives directly from System.Web.UI.UserControl, so it follows the standard ASP.NET control
    /// lifecycle with no extra base behavior.
    /// </summary>
    public class CaseViewerTabFeesBilling : System.Web.UI.UserControl
    {
        /// <summary>
        /// ASP.NET assigns each protected field from the control whose ID equals the field name
        /// when the control tree is built; a field with no matching control stays null, so a rename
        /// has to be made on both sides.
        /// </summary>
        protected Welririx.UI.Web.Controls.GroupBox gbFeeBalances;
        /// <summary>
        /// The six edit boxes from ebUnpaidFees to ebTotalPaidAtCost are declared directly after
        /// gbFeeBalances and hold the balance figures named by their IDs.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebUnpaidFees;
        protected Welririx.UI.Web.Controls.EditBox ebPaidFees;
        protected Welririx.UI.Web.Controls.EditBox ebOverPayments;
        protected Welririx.UI.Web.Controls.EditBox ebPaidDeposits;
        protected Welririx.UI.Web.Controls.EditBox ebDepositBalance;
        protected Welririx.UI.Web.Controls.EditBox ebTotalPaidAtCost;
        /// <summary>
        /// Text templates and labels alternate; ttReviewAllDeposits is followed by
        /// labelActFeesViewAllDepositsLink and ttClearDeposits by labelActFeesClearDepositsLink, so
        /// the names of a pair do not always share a stem.
        /// </summary>
        protected Welririx.UI.Web.Controls.TextTemplate ttActFeesPayFeesLink;
        protected Welririx.UI.Web.Controls.Label labelActFeesPayFeesLink;
        protected Welririx.UI.Web.Controls.TextTemplate ttActFeesCreateFeeLink;
        protected Welririx.UI.Web.Controls.Label labelActFeesCreateFeeLink;
        protected Welririx.UI.Web.Controls.TextTemplate ttActFeesRefundFeeLink;
        protected Welririx.UI.Web.Controls.Label labelActFeesRefundFeeLink;
        protected Welririx.UI.Web.Controls.TextTemplate ttActFeesRefundOverpaymentLink;
        protected Welririx.UI.Web.Controls.Label labelActFeesRefundOverpaymentLink;
        protected Welririx.UI.Web.Controls.TextTemplate ttActFeesTransferOverpaymentLink;
        protected Welririx.UI.Web.Controls.Label labelActFeesTransferOverpaymentLink;
        protected Welririx.UI.Web.Controls.TextTemplate ttActFeesRefundDepositsLink;
        protected Welririx.UI.Web.Controls.Label labelActFeesRefundDepositsLink;
        protected Welririx.UI.Web.Controls.TextTemplate ttReviewAllDeposits;
        protected Welririx.UI.Web.Controls.Label labelActFeesViewAllDepositsLink;
        protected Welririx.UI.Web.Controls.TextTemplate ttClearDeposits;
        protected Welririx.UI.Web.Controls.Label labelActFeesClearDepositsLink;
        /// <summary>
        /// GBFeePayments is a GroupArea rather than a GroupBox, and its capitalised ID has to match
        /// exactly for the field to be assigned.
        /// </summary>
        protected Welririx.UI.Web.Controls.GroupArea GBFeePayments;
        protected Welririx.UI.Web.Controls.TextTemplate ttLastPaymentTxt;
        protected Welririx.UI.Web.Controls.Label labelLastPaymentTxt;
        protected Welririx.UI.Web.Controls.TextTemplate ttReverseLastPaymentLink;
        protected Welririx.UI.Web.Controls.Label labelReverseLastPaymentLink;
        protected Welririx.UI.Web.Controls.TextTemplate ttVoidLastPaymentLink;
        protected Welririx.UI.Web.Controls.Label labelVoidLastPaymentLink;
        protected Welririx.UI.Web.Controls.TextTemplate ttLastPaymentStatus;
        protected Welririx.UI.Web.Controls.Label labelLastPaymentStatusTxt;
        protected Welririx.UI.Web.Controls.UserControlContainer uccActFeePaymentSwap;
        /// <summary>
        /// The nine columns from gcFeeStatus to gcFeeKey are declared after gFees.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gFees;
        protected Welririx.UI.Web.Controls.GridColumn gcFeeStatus;
        protected Welririx.UI.Web.Controls.GridColumn gcFeeDesc;
        protected Welririx.UI.Web.Controls.GridColumn gcValue;
        protected Welririx.UI.Web.Controls.GridColumn gcQty;
        protected Welririx.UI.Web.Controls.GridColumn gcAmount;
        protected Welririx.UI.Web.Controls.GridColumn gcFeeAppliedBy;
        protected Welririx.UI.Web.Controls.GridColumn gcAppliedDate;
        protected Welririx.UI.Web.Controls.GridColumn gcBudgetNumber;
        protected Welririx.UI.Web.Controls.GridColumn gcFeeKey;
        /// <summary>
        /// gFeeTransactions is the same ID that CaseViewTransactionApplet passes to FindControl and
        /// GetControlValue when it fills a transactions grid.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gFeeTransactions;
        protected Welririx.UI.Web.Controls.GridColumn gcTranNo;
        protected Welririx.UI.Web.Controls.GridColumn gcTranDateTime;
        protected Welririx.UI.Web.Controls.GridColumn gcFeeDescription;
        protected Welririx.UI.Web.Controls.GridColumn gcTranType;
        protected Welririx.UI.Web.Controls.GridColumn gcTranAmt;
        protected Welririx.UI.Web.Controls.GridColumn gcPaymentKey;
        protected Welririx.UI.Web.Controls.GridColumn gcRefundTran;
        protected Welririx.UI.Web.Controls.GridColumn gcBudgetNo;
        protected Welririx.UI.Web.Controls.GridColumn gcReason;
        protected Welririx.UI.Web.Controls.GridColumn gcEmpID;
        protected Welririx.UI.Web.Controls.GridColumn gcAuth;
        protected Welririx.UI.Web.Controls.Grid gFeePayments;
        protected Welririx.UI.Web.Controls.GridColumn gcFeePaymentKey;
        protected Welririx.UI.Web.Controls.GridColumn gcPaymentMethod;
        protected Welririx.UI.Web.Controls.GridColumn gcPaymentStatus;
        protected Welririx.UI.Web.Controls.GridColumn gcPaymentAmount;
        protected Welririx.UI.Web.Controls.GridColumn gcPaymentAmountConfirmed;
        protected Welririx.UI.Web.Controls.GridColumn gcPaymentComments;

        #region Web Control Constructor Code
        /// <summary>
        /// Attached to Load by InitializeComponent; its body is empty, so all load-time work comes
        /// from the base class.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Attaching the Load handler during Init puts it in place before ASP.NET reaches the Load
        /// phase; base.OnInit then raises Init for any other subscribers.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support 
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
