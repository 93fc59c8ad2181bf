namespace Welririx.CDR.CodeEnforcement
{
	using System;
	using System.Web;
	using System.Security.Principal;

	using Welririx.Core;

	using Welririx.UI.Web.Controls;

	/// <summary>
	/// Summary description for CaseConditionMultiApproval.
	/// </summary>
	public class CaseConditionMultiApproval : Welririx.UI.Web.Controls.Page
	{
		#region Page Controls
		protected EditBox ebAssignedTo;
		protected EditBox ebApproval;
		protected EditBox ebConditionType;
		protected HTMLComments HTMLComments2;
		protected GroupBox GroupBox5;
		protected EditBox ebApprovedBy;
		protected NavigationBar NBBldgConditions;
		#endregion
		#region Page Events
		private void Page_Load(object sender, System.EventArgs e)
		{
			// InitializeComponent sets no title, so this is the only place the header title is
			// set.
			HeaderTitle = "Approve Conditions";
		}
		#endregion
		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// The base Init runs after InitializeComponent, so the Load handler is wired first.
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
