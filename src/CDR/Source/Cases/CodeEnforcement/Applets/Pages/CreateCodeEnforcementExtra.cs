namespace Welririx.CDR.CodeEnforcement
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web.Controls;

	public class CreateCodeEnforcementCaseExtra : Page
	{
		protected NavigationBar NavigationBar1;
		protected Grid gdCodeEnfocementCaseTypeSearchGrid;
		protected GroupBox GroupBox1;
		protected EditBox EBCaseType;
		protected GroupBox GroupBox3;
		protected Label Label1;
		protected GroupBox GroupBox2;
    protected EditBox ebServiceRequest;


		private void Page_Load(object sender, System.EventArgs e)
		{
			// Set on every request, postbacks included, since Page_Load makes no IsPostBack check.
			HeaderTitle = "Create Code Enforcement Case Type";
		}


		#region		Web Form Designer generated code
	
		override protected void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so the Load handler is attached before
			// Load fires.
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
		
		#endregion
	}
}
