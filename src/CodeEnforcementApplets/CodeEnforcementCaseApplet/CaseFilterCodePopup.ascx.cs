/*
 * Code-behind of the filter-code popup control, holding its filter edit box and search grid and
 * hooking an empty load handler during init.
 */
namespace Welririx.CDR.CodeEnforcement {
	using System;
	using Welririx.UI.Web.Controls;

	public class CaseFilterCodePopup : System.Web.UI.UserControl  {	
		protected Welririx.UI.Web.Controls.EditBox ebFilterCode;
		protected Welririx.UI.Web.Controls.Grid gdSearch;

		private void Page_Load(object sender, System.EventArgs e) {
		}

		protected override void OnInit(System.EventArgs e) {
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent() {
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
