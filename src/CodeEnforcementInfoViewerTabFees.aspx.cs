/*
 * Holds typed references to fee grids, balance edit boxes and a group box for an abstract user
 * control; being abstract, only a derived class can be created. During Init, it attaches empty
 * handlers to the control's Load event and to ebPaidFees's TextChanged event.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;
using Welririx.ComplaintModule;
using Welririx.Core;
using Welririx.PlanReview;
using Welririx.DataTransfer;
using Welririx.CollectionsClasses;
using Welririx.AddressClasses;
using Welririx.Service;
using Welririx.Security;
using Welririx.Configurator.Client;
using Welririx.Data;
using Welririx.DataBinder;
using Welririx.Contact;
using Welririx.Employee;
using Welririx.Payment;
using Welririx.LicenseClasses;
using Welririx.ParcelClasses;
using Welririx.InspectionClasses;
using Welririx.Cases;
using Welririx.Inspection;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	///		Summary description for CodeEnforcementInfoViewerTabFees.
	/// </summary>
    public abstract class CodeEnforcementInfoViewerTabFees : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.Grid gFeePayments;
        protected Welririx.UI.Web.Controls.EditBox ebUnpaidFees;
        protected Welririx.UI.Web.Controls.EditBox ebPaidFees;
        protected Welririx.UI.Web.Controls.EditBox ebOverPayments;
        protected Welririx.UI.Web.Controls.Grid gFeeTransactions;
        protected Welririx.UI.Web.Controls.GroupBox gbFeeBalances;
        protected Welririx.UI.Web.Controls.Grid gFees;

        private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// InitializeComponent dereferences ebPaidFees, so a control with that ID must exist by
		/// Init. Otherwise the field is null and the subscription throws NullReferenceException.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();

			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.ebPaidFees.TextChanged += new System.EventHandler(this.ebPaidFees_TextChanged);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		/// <summary>
		/// Reached through the TextChanged subscription made in InitializeComponent. The empty body
		/// leaves paid-fee changes without effect in this class.
		/// </summary>
		private void ebPaidFees_TextChanged(object sender, System.EventArgs e) {
		}
	}
}
