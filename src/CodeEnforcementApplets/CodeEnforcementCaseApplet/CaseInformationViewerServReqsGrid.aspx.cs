/*
 * Code-behind for a user control that declares a service request grid and a text template, with an
 * empty Load handler; the grid is filled elsewhere.
 */
namespace Welririx.CDR.CodeEnforcement {
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;

	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.Core.Collections;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Validation;

	public class CaseInformationViewerServReqsGrid : System.Web.UI.UserControl  {	
		protected Welririx.UI.Web.Controls.Grid grServiceRequest;
		protected Welririx.UI.Web.Controls.TextTemplate ttServReqsLink;

		private void Page_Load(object sender, System.EventArgs e) {
		}

		protected override void OnInit(System.EventArgs e) {
			// Attaches Page_Load during Init.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent() {
			this.Load += new System.EventHandler(Page_Load);
		}
	}
}
