using System;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.CDR.CodeEnforcement;
using Welririx.CDR.Support;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for StartCaseErrors.
	/// </summary>
	public class StartCaseErrors : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar nbCaseForm;
		protected Welririx.UI.Web.Controls.GroupBox gbSummary;
		protected Welririx.UI.Web.Controls.Button btnSpacer;
		protected Welririx.UI.Web.Controls.Button btnClose;
		protected Welririx.UI.Web.Controls.Grid gdErrors;
		protected Welririx.UI.Web.Controls.GridColumn colKey;
		protected Welririx.UI.Web.Controls.GridColumn colError;
		protected Welririx.UI.Web.Controls.GridColumn colDescription;
		protected Welririx.UI.Web.Controls.GridColumn colTab;

		/// <summary>
		/// The error grid is filled by StartCaseErrorsApplet.InitialLoad, not here.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit so that the header title and Load handler
		/// are set during base initialisation.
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.HeaderTitle = "Building Application Summary";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
