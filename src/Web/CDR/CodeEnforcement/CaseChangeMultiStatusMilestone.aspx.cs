/*
 * Code-behind for the "Change Case Status/ Milestone" page. It holds the status drop-down with its
 * state items, and the status and comment fields. During init it sets the header title and the
 * page ID, and attaches Load and TextChanged handlers; neither handler has a body.
 */
using System;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.CodeEnforcement
{
	public class CaseChangeMultiStatusMilestone : Page
	{
		protected NavigationBar nbChangeStateStatus;
		protected EditBox ebApNumber;
		protected EditBox ebProcessStatus;
		protected HTMLComments HTMLStatusLogComments;				
		protected GroupBox GroupBox3;
		protected System.Web.UI.WebControls.Label Label1;
		protected DropDownItem ddiStateOpen;
		protected DropDownItem ddiStateClosed;
		protected DropDownItem ddiStateVoid;
		protected DropDownItem ddiStateDeleted;
		protected DropDownItem ddiStateStopWork;
		protected DropDownBox ddbCaseStatus;
		protected EditBox ebCaseStatus;
		protected Button button1;
		
		/// <summary>
		/// Exposes the status drop-down to code outside the page as its concrete DropDownBox type.
		/// </summary>
		public DropDownBox CaseStatus
		{
		    get
		    {
		        return (DropDownBox) this.ddbCaseStatus;
		    }
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.ebCaseStatus.TextChanged += new System.EventHandler(this.ebCaseStatus_TextChanged);
			this.HeaderTitle = "Change Case Status/ Milestone";
			this.ID = "ChangeStateStatus";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		private void ebCaseStatus_TextChanged(object sender, System.EventArgs e)
		{
		}
	}
}
