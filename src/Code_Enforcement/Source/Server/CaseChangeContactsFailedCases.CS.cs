namespace Welririx.CDR.CodeEnforcement
{
	using System;
	using System.Web;
	using System.Resources;
	using System.Security.Principal;

	using Welririx.Core;

	using Welririx.UI.Web.Controls;

	/// <summary>
	/// Summary description for CaseChangeContactsFailedCases.
	/// </summary>
	public class CaseChangeContactsFailedCases : Welririx.UI.Web.Controls.Page
	{
		#region Page Controls
		protected EditBox ebApNumber;
		protected Grid gApplicants;
		protected Button button1;
		protected MenuCommand mcAddApplicant;
		protected MenuCommand mcUpdateApplicant;
		protected MenuCommand mcDeleteApplicant;
		protected Button button2;
		protected Button button3;
		protected NavigationBar nbCaseChangeContactsFailedCases;
		protected GroupBox GroupBox3;
		#endregion

		#region Page Events
		/// <summary>
		/// Does nothing. The header title and page ID come only from InitializeComponent.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			
		}
		#endregion

		#region Web Form Designer generated code

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// The base Init runs after InitializeComponent, so HeaderTitle, ID and the Load
			// handler are already set when it runs.
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.HeaderTitle = "Change Applicants";
			this.ID = "BldgChangeApplicants";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
