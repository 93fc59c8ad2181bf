/*
 * Code-behind for the case viewer page. Its protected fields take the controls from the page
 * markup that have matching IDs: grids, columns, edit boxes, group boxes, tab pages and menu
 * commands. The page binds itself to CaseViewerApplet by setting Applet to that class name in
 * OnInit, in InitializeComponent and again in Page_Load.
 */
namespace Welririx.CDR.CodeEnforcement
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Welririx.Core;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Data;
	using Welririx.CDR;

	public class CaseViewer : InfoViewerPage
	{
		/// <summary>
		/// These plain ASP.NET controls sit beside the Welririx controls; each field is filled only
		/// if the markup has a control with the same ID.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Grid gReviews;
		protected Welririx.UI.Web.Controls.Grid gInspections;
		/// <summary>
		/// Column fields for a contacts grid, kept so code can reach individual columns as well as
		/// the whole grid.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcContactCapacity;
		protected Welririx.UI.Web.Controls.GridColumn gcContactCapacityType;
		protected Welririx.UI.Web.Controls.GridColumn gcContactCoName;
		protected Welririx.UI.Web.Controls.GridColumn gcPrimaryContact;
		protected Welririx.UI.Web.Controls.GridColumn gcContactEffective;
		protected Welririx.UI.Web.Controls.GridColumn gcContactExpire;
		protected Welririx.UI.Web.Controls.GridColumn gcContactComments;
		protected Welririx.UI.Web.Controls.Grid gEmployees;
		protected Welririx.UI.Web.Controls.Grid gEventLog;
		/// <summary>
		/// Columns held as fields in addition to the event log grid.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcApplicationLogKey;
		protected Welririx.UI.Web.Controls.GridColumn gcLogInspection;
		protected Welririx.UI.Web.Controls.Grid gContacts;
		protected Welririx.UI.Web.Controls.Grid gStatus;
		protected Welririx.UI.Web.Controls.Grid gConditions;
		protected Welririx.UI.Web.Controls.NavigationBar nbCaseApplViewer;
		protected Welririx.UI.Web.Controls.AttachmentsCtl AttachmentsCtl1;
		/// <summary>
		/// Edit boxes for the case fields shown on the page.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebAPNo;
		protected Welririx.UI.Web.Controls.EditBox ebCaseType;
		protected Welririx.UI.Web.Controls.EditBox ebApplTypeDesc;
		protected Welririx.UI.Web.Controls.GroupBox gbApplInfo;
		/// <summary>
		/// A tab pane with several tab pages; the numbered pages keep their markup IDs.
		/// </summary>
		protected Welririx.UI.Web.Controls.TabPane tpApplInfo;
		protected Welririx.UI.Web.Controls.TabPage tpgApplViewer1;
		protected Welririx.UI.Web.Controls.TabPage tpgApplViewer2;
		protected Welririx.UI.Web.Controls.TabPage tpgApplViewer3;
		protected Welririx.UI.Web.Controls.EditBox ebWorkType;
		protected Welririx.UI.Web.Controls.EditBox ebWorkTypeDesc;
		protected Welririx.UI.Web.Controls.EditBox ebOccupancyType;
		protected Welririx.UI.Web.Controls.EditBox ebOccupancyTypeDesc;
		protected Welririx.UI.Web.Controls.EditBox ebCodeEnforcementArea;
		protected Welririx.UI.Web.Controls.EditBox ebApplicationName;
		protected Welririx.UI.Web.Controls.EditBox ebPriority;
		protected Welririx.UI.Web.Controls.EditBox ebPriorityDesc;
		protected Welririx.UI.Web.Controls.EditBox ebNoOfPlans;
		protected Welririx.UI.Web.Controls.EditBox ebNoOfPages;
		protected Welririx.UI.Web.Controls.EditBox ebDeclaredValuation;
		protected Welririx.UI.Web.Controls.EditBox ebParentAPNo;
		protected Welririx.UI.Web.Controls.EditBox ebWorkDesc;
		protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
		protected Welririx.UI.Web.Controls.EditBox ebLocation;
		protected Welririx.UI.Web.Controls.GroupBox gbProperty;
		protected Welririx.UI.Web.Controls.GroupBox gbContacts;
		protected Welririx.UI.Web.Controls.EditBox ebState;
		protected Welririx.UI.Web.Controls.EditBox ebProcessStatus;
		protected Welririx.UI.Web.Controls.EditBox ebProcessStatusDesc;
		protected Welririx.UI.Web.Controls.EditBox ebAPExpires;
		protected Welririx.UI.Web.Controls.GroupBox gbStatus;
		protected Welririx.UI.Web.Controls.GroupBox gbReviews;
		protected Welririx.UI.Web.Controls.GroupBox gbInspections;
		protected Welririx.UI.Web.Controls.UserControlContainer uccConditionGrid;
		protected Welririx.UI.Web.Controls.GroupBox gbConditions;
		protected Welririx.UI.Web.Controls.GroupBox gbEmployee;
		protected Welririx.UI.Web.Controls.GroupBox gbLog;
		protected Welririx.UI.Web.Controls.TabPage tpgApplViewer7;
		protected Welririx.UI.Web.Controls.TabPage tpgFees;
		/// <summary>
		/// Menu command fields; no code here handles them.
		/// </summary>
		protected Welririx.UI.Web.Controls.MenuCommand mcPayFee;
		protected Welririx.UI.Web.Controls.MenuCommand mcCreateReview;
		protected Welririx.UI.Web.Controls.MenuCommand mcCreateInspection;
		protected Welririx.UI.Web.Controls.MenuCommand mcConfirmPayment;
		protected Welririx.UI.Web.Controls.MenuCommand mcWaiveFee;
		protected Welririx.UI.Web.Controls.MenuCommand mcReversePayment;
		protected Welririx.UI.Web.Controls.MenuCommand mcVoidPayment;
		protected Welririx.UI.Web.Controls.TabPage tpgApplViewer8;
		protected Welririx.UI.Web.Controls.TabPage tpgApplViewer10;
		protected Welririx.UI.Web.Controls.TabPage tpPlanCond;
		protected System.Web.UI.WebControls.Label Label1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Sets the same applet name again on each load.
			this.Applet = "Welririx.CDR.CodeEnforcement.CaseViewerApplet";
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Applet is set first, so the name is already in place when InitializeComponent and
		/// base.OnInit run.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			this.Applet = "Welririx.CDR.CodeEnforcement.CaseViewerApplet";
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Applet = "Welririx.CDR.CodeEnforcement.CaseViewerApplet";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// The body is empty, so a text change in the location box does nothing here.
		/// </summary>
		protected void ebLocation_TextChanged(object sender, System.EventArgs e)
		{

		}
	}
}
