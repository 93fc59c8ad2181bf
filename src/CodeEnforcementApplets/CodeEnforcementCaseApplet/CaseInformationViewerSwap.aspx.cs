/*
 * Code-behind for the case information panel. It declares case type and primary applicant boxes,
 * an address container, a button, a tab pane, a map control, a link template and a group box. Its
 * Load handler is empty, so it sets none of their content itself.
 */
namespace Welririx.CDR.CodeEnforcement {
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.Core.Collections;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Validation;

	public class CaseInformationViewerSwap : System.Web.UI.UserControl  {	
		protected Welririx.UI.Web.Controls.EditBox ebCaseType;
		protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
		protected Welririx.UI.Web.Controls.Button btnSOP;
		protected Welririx.UI.Web.Controls.EditBox ebPrimaryAppl;
		protected Welririx.UI.Web.Controls.EditBox ebPrimaryApplLastName;
		protected Welririx.UI.Web.Controls.TabPane tpCaseInfo;
		protected Welririx.UI.Web.Controls.MapDrawer mdAddressGIS;
		protected Welririx.UI.Web.Controls.TextTemplate ttManageAccountLink;
		protected Welririx.UI.Web.Controls.GroupBox GBInformation;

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
