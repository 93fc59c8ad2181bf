using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web.Controls;



namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for CaseViewer.
	/// </summary>
	public class CodeEnforcementInfoViewer : Welririx.UI.Web.Controls.InfoViewerPage
	{
        #region Member Variables

        /// <summary>
        /// Code-behind fields are bound to the server controls in the markup by ID, so each name
        /// must match its control ID exactly.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebCaseNo;
        protected Welririx.UI.Web.Controls.EditBox ebCaseType;
        protected Welririx.UI.Web.Controls.EditBox ebCaseTypeDesc;
        protected Welririx.UI.Web.Controls.GroupBox gbCaseInfo;
        protected Welririx.UI.Web.Controls.NavigationBar nbBldgApplViewer;
        protected Welririx.UI.Web.Controls.MenuCommand mcWaiveFee;
        protected Welririx.UI.Web.Controls.MenuCommand mcConfirmPayment;
        protected Welririx.UI.Web.Controls.Button btCheckStatus;
        protected Welririx.UI.Web.Controls.TabPage tabPage1;
        protected Welririx.UI.Web.Controls.NavigationBar nbCaseViewer;
        protected Welririx.UI.Web.Controls.TabPane tpCaseInfo;
        #endregion


        #region Methods
        /// <summary>
        /// Left empty on purpose and wired to Load in InitializeComponent.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
        }


        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer/applet.
            //
            InitializeComponent();

            // InitializeComponent runs before base.OnInit, so the Load handler is attached before
            // the base page initializes.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion


	}
}
