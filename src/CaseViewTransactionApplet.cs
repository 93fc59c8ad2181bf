using System;
using System.Data;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ServerUtility;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.DataBindMgr;
using Welririx.UI.Web.SrvCtl.WebControl;
using Welririx.CDR.ActivityApplet;



namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>
    /// Child applet that shows the fee transactions of a code enforcement case.
    /// </summary>
    public class CaseViewTransactionApplet : ChildVisualApplet
    {
        /// <summary>
        /// Component id of the Case component in CompList.
        /// </summary>
        private const string m_Code = "CodeEnforcement";

        /// <summary>
        /// Initializes the view.
        /// </summary>
        /// <param name="objKey">Object key.</param>
        /// <returns>Result.</returns>
        public override Result InitView(object objKey)
        {
            Result res = Result.Success;
            // The object key here (case key) gets passed in from the Opener applet. Our task
            // is to extract the case key from the object and use it to load the Case component so that our new
            // modal view has something to work with when it is loaded.
            int caseKey = Convert.ToInt32(objKey);
            ICase component = (ICase) CompList.GetByID(m_Code);
            component.CaseKey = caseKey;
            res = component.LoadByKey();

            // The modal window opens only when the case loaded, so the page always has a loaded
            // case to bind to.
            if (res.IsSuccess)
            {
                res = OpenModalWindow(PageUrl, 750, 536, "Transactions");
            }
            return res;
        }
        /// <summary>
        /// Sets the default values.
        /// </summary>
        /// <returns>Result.</returns>
        protected override Result SetDefaultValues()
        {
            Result res = Result.Success;

            res = base.SetDefaultValues();

            ICase component = (ICase)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Case", null, CurrentUser);
            // If the component cannot be created, nothing is added under the Case id.
            if (component != null)
            {
                CompList.Add(component, m_Code);
            }

            return res;
        }

        /// <summary>
        /// Initials the load.
        /// </summary>
        /// <returns>Result.</returns>
        protected override Result InitialLoad()
        {
            Result res = Result.Success;

            // Call the base initial load method to show the labels
            res += base.InitialLoad();

            // Load the grid
            if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
            {
                res += LoadTransactionsGrid();
            }

            return res;
        }

        /// <summary>
        /// Gets the page URL.
        /// </summary>
        /// <value>The page URL.</value>
        protected override string PageUrl
        {
            get
            {
                // The page choice follows the same license check as InitialLoad, so the billing
                // page is always the one that gets grid data.
                if (!CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                    // Without the CDR Billing license, show the standard transaction page
                    return PagePath + "/CaseViewTransaction.aspx";
                return PagePath + "/CaseViewTransactionBilling.aspx";
            }
        }

        /// <summary>
        /// Gets the session popup source.
        /// </summary>
        /// <value>The session popup source.</value>
        protected string SessionPopupSource
        {
            // Per-instance session key, so popups in the same session do not share a source.
            get { return VContext.InstanceId + "_SOURCE"; }
        }

        /// <summary>
        /// Loads the transactions grid.
        /// </summary>
        /// <returns>Result.</returns>
        private Result LoadTransactionsGrid()
        {
            Result res = Result.Success;
            ICase oICase = (ICase)CompList.GetByID(m_Code);

            if (oICase != null)
            {
                DataTable oTransactionTable = new DataTable();

                // The table is passed by ref and may be replaced by the call, hence the null
                // checks below.
                res += oICase.Application.LoadFeeTransactionsBilling(ref oTransactionTable);

                Grid gFeeTransactions = (Grid)FindControl("gFeeTransactions");
                if (gFeeTransactions != null)
                {
                    if (oTransactionTable != null)
                    {
                        res += gFeeTransactions.AddData(oTransactionTable);
                    }
                }
                else
                {
                    // When the grid control is not in the current page, the rows go to the grid
                    // state kept under the same id.
                    GridState gFeeTransactionsState = (GridState)GetControlValue("gFeeTransactions");
                    if (gFeeTransactionsState != null && oTransactionTable != null)
                    {
                        res += gFeeTransactionsState.AddData(oTransactionTable);
                    }
                }
            }
            return res;
        }
    }
}
