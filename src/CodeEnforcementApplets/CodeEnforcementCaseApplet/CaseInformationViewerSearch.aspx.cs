/*
 * Code-behind for a case search viewer page. It declares case number and case name boxes, an
 * address label, a search group box, a navigation bar and two user-control containers. Its Load
 * handler is empty, so the page neither searches nor fills anything itself.
 */
namespace Welririx.CDR.CodeEnforcement {
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.Core.Collections;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Validation;
	using Welririx.UI.Web.Controls;
	using Welririx.Workflow;
	using Welririx.Exceptions;

	public class CaseInformationViewerSearch : Welririx.UI.Web.Controls.InfoViewerPage {
		protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer2;
		protected Welririx.UI.Web.Controls.Label lblAddress;
		protected Welririx.UI.Web.Controls.GroupBox GBSearch;
		protected Welririx.UI.Web.Controls.NavigationBar NBCaseInformationViewer;
		protected Welririx.UI.Web.Controls.EditBox EBCaseNumber;
		protected Welririx.UI.Web.Controls.EditBox EBCaseName;
		protected Welririx.UI.Web.Controls.UserControlContainer uccInformationSwap;
	
		private void Page_Load(object sender, System.EventArgs e) {
		}

		#region Web Form Designer generated code
		override protected void OnInit(System.EventArgs e) {
			// Attaches Page_Load during Init, before the page's Load event.
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent() {    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
