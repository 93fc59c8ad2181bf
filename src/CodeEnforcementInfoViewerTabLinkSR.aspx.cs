using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;
using Welririx.ComplaintModule;
using Welririx.Cases;
using Welririx.PlanReview;
using Welririx.Inspection;
using Welririx.Core;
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
using Welririx.CDR;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	///		Summary description for CodeEnforcementInfoViewerTabLinkSR.
	/// </summary>
    public abstract class CodeEnforcementInfoViewerTabLinkSR : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.Grid gdServiceRequest;

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// InitializeComponent attaches Page_Load to the Load event, so it has to run during
        /// initialization, which comes before Load. Without this call Page_Load never runs. The
        /// class is abstract, so it is only ever used through a derived control.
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
            this.Load += new System.EventHandler(this.Page_Load);
        }

    }
}
