namespace Welririx.CDR.CodeEnforcement
{
	using System;
	using System.Web;
	using System.Security.Principal;

	using Welririx.Core;

	using Welririx.UI.Web.Controls;

	/// <summary>
	/// Summary description for CaseChangeMultiContact.
	/// </summary>
	public class CaseChangeMultiContact : Welririx.UI.Web.Controls.Page
	{
		#region Page Controls
		protected DropDownBox ddbContactType;
		protected EditBox ebCapacityType;
		protected CheckBox PrimaryApplCheckBox;
		protected EditBox ebEffectiveDate;
		protected EditBox ebExpireDate;
		protected UserControlContainer uccContactSwap;
		protected GroupBox GroupBox1;
		protected HTMLComments PropOwnerEditComments;
		protected GroupBox gbOtherApplicantComments;
		protected DropDownBox ddbChangeType;
		protected NavigationBar NBCaseChangeMultiContact;
		#endregion

		#region Page Events
		private void Page_Load(object sender, System.EventArgs e)
		{
			// This replaces the "Change Applicants" title set in InitializeComponent, so the page
			// shows "Change Contacts" once Load has run.
			HeaderTitle = "Change Contacts";
		}
		#endregion

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// The base Init runs after InitializeComponent, so the Load handler is wired before
			// any Load event is raised.
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.HeaderTitle = "Change Applicants";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

	}
}
