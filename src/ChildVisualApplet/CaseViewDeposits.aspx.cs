using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for CaseViewDeposits.
	/// </summary>
	public class CaseViewDeposits : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NBCaseViewDeposits;

		private void Page_Load(object sender, System.EventArgs e)
		{
			HeaderTitle = "CodeEnforcementCaseApplet";
		}



		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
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
			this.HeaderTitle	= "CodeEnforcementCaseApplet";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
