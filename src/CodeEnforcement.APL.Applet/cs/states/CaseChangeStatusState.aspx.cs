/*
 * Defines the page that lets a user change a case's status and milestone. It declares the controls
 * the markup binds: navigation bar, case number and milestone edit boxes, status comments, a
 * status edit box and a case-status drop-down with fixed state items. InitializeComponent wires
 * the load and status text-changed handlers and sets the header title and page ID. The page's own
 * handlers are empty; CaseChangeStatusStateApplet finds this page and fills ddbCaseStatus.
 */
using System;

using Welririx.Core;
using Welririx.Core.Security;
using Welririx.Core.Security.SystemAccess;
using Welririx.Core.UserDefinedFields;
using Welririx.UI.Web;
using Welririx.UI.Rules;
using Welririx.UI.Web.Process;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Exceptions;
using Welririx.UI.Web.Events;

using Welririx.CDR.Common;
using Welririx.CDR.Common.Data;
using Welririx.CDR.Common.Business;
using Welririx.CDR.Common.Security;
using Welririx.CDR.Common.Process;
using Welririx.CDR.CodeEnforcement.Security;
using Welririx.CDR.CodeEnforcement.Data;
using Welririx.CDR.CodeEnforcement.Business;
using Welririx.CDR.CodeEnforcement.Process;


namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for CaseChangeStatusState.
	/// </summary>
	public class CaseChangeStatusState : Welririx.UI.Web.Controls.Page
	{
		#region Web,Local Controls
		protected Welririx.UI.Web.Controls.NavigationBar nbChangeStateStatus;
		protected Welririx.UI.Web.Controls.EditBox ebApNumber;
		protected Welririx.UI.Web.Controls.EditBox ebProcessStatus;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLStatusLogComments;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox3;
		protected System.Web.UI.WebControls.Label Label1;
		protected Welririx.UI.Web.Controls.DropDownItem ddiStateOpen;
		protected Welririx.UI.Web.Controls.DropDownItem ddiStateClosed;
		protected Welririx.UI.Web.Controls.DropDownItem ddiStateVoid;
		protected Welririx.UI.Web.Controls.DropDownItem ddiStateDeleted;
		protected Welririx.UI.Web.Controls.DropDownItem ddiStateStopWork;
		protected Welririx.UI.Web.Controls.DropDownBox ddbCaseStatus;
		protected Welririx.UI.Web.Controls.EditBox ebCaseStatus;
		protected Welririx.UI.Web.Controls.Button button1;
		#endregion

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the handlers, header title and ID are
		/// already set when the base page initialises.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET for AE Designer.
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
			this.ebCaseStatus.TextChanged += new System.EventHandler(this.ebCaseStatus_TextChanged);

			this.HeaderTitle = "Change Case Status/ Milestone";
			this.ID = "ChangeStateStatus";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		#region controls
		/// <summary>
		/// Returns the same ddbCaseStatus instance, so code holding a typed reference to the page
		/// can reach the drop-down without a control lookup.
		/// </summary>
		public DropDownBox CaseStatus
		{
			get
			{
				return ddbCaseStatus;
			}
		}
		#endregion
		
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Subscribed to ebCaseStatus.TextChanged in InitializeComponent; the body is empty, so
		/// editing the status box runs no page-side logic here.
		/// </summary>
		private void ebCaseStatus_TextChanged(object sender, System.EventArgs e)
		{

		}


	}
}
