/*
 * Code-behind for the condition page. It declares the edit boxes, comments box, group box and
 * navigation bar that the applet reads and fills by ID, and it sets the page header to "Condition"
 * on load.
 */
using System;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;

namespace Welririx.CDR.CodeEnforcement
{
	public class CaseCondition : InfoViewerPage
	{
		protected EditBox ebAssignedTo;
		protected EditBox ebApproval;
		protected EditBox ebConditionType;
		protected HTMLComments HTMLComments2;
		protected GroupBox GroupBox5;
		protected EditBox ebApprovedBy;
		protected NavigationBar NBBldgConditions;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			this.HeaderTitle = "Condition";
		}
		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			// Page_Load is hooked to Load before base initialization runs, so the header title is
			// set on every load.
			InitializeComponent();
			base.OnInit(e);
		}
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
