/*
 * Code-behind for the status tab of a code enforcement case viewer. It declares protected fields
 * for the tab's navigation bars, edit boxes, grids, grid columns, group boxes, and attachments and
 * comments controls, so that server code can reach them by name. ASP.NET assigns each field when a
 * server control with the same ID is declared in the control; otherwise the field stays null. The
 * only lifecycle wiring is OnInit calling InitializeComponent, which hooks Page_Load to the Load
 * event.
 */
namespace Welririx.CDR.CodeEnforcement
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Welririx.Common;
    using Welririx.Common.BusinessComponents;
	using Welririx.Common.Drawing;
	using Welririx.UI;
	using Welririx.UI.AppletServices;
	using Welririx.UI.Common;
	using Welririx.UI.DataAccess;
    using Welririx.UI.Session;
	using Welririx.UI.Web.Controls;
    using Welririx.CDR.Common;
    using Welririx.Security.Authentication.Client;
    using Welririx.Security.Authentication.Common;
    
	/// <summary>
	/// Code Enforcement Status Viewer Tab
	/// </summary>  
	public class CodeEnforcementInfoViewerTabStatus : System.Web.UI.UserControl
	{
		/// <summary>
		/// Protected rather than private so that the class ASP.NET generates for this control,
		/// which derives from this one, can assign it; renaming a field detaches it from the
		/// control with the old ID.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
		protected Welririx.UI.Web.Controls.EditBox ebLocation;
		protected Welririx.UI.Web.Controls.Grid gPlanReviews;
		protected Welririx.UI.Web.Controls.Grid gInspections;
		/// <summary>
		/// These grid columns have fields of their own, so code can reach a column without walking
		/// its grid's column collection.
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
		protected Welririx.UI.Web.Controls.GridColumn gcApplicationLogKey;
		protected Welririx.UI.Web.Controls.GridColumn gcLogInspection;
		protected Welririx.UI.Web.Controls.Grid gContacts;
		protected Welririx.UI.Web.Controls.GroupBox gbProperty;
		protected Welririx.UI.Web.Controls.GroupBox gbStatus;
		protected Welririx.UI.Web.Controls.GroupBox gbPlanReviews;
		protected Welririx.UI.Web.Controls.GroupBox gbInspections;
		protected Welririx.UI.Web.Controls.GroupBox gbEmployee;
		protected Welririx.UI.Web.Controls.GroupBox gbLog;
		protected Welririx.UI.Web.Controls.GroupBox gbContacts;
		protected Welririx.UI.Web.Controls.Grid gStatus;
		protected Welririx.UI.Web.Controls.NavigationBar nbCodeEnforcementInfoViewer;
		protected Welririx.UI.Web.Controls.GroupBox gbConditions;
		protected Welririx.UI.Web.Controls.AttachmentsCtl AttachmentsCtl1;
		protected Welririx.UI.Web.Controls.Grid gConditions;
		protected Welririx.UI.Web.Controls.UserControlContainer uccConditionGrid;
		protected Welririx.UI.Web.Controls.GroupBox gbCaseStatus;
		/// <summary>
		/// ebState, ebProcessStatus, hcComments, gbProcessState and the date boxes through
		/// gbStatusDates are declared here but not in CodeEnforcementInfoViewerTabStatusBlank.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebState;
		protected Welririx.UI.Web.Controls.EditBox ebProcessStatus;
		protected Welririx.UI.Web.Controls.HTMLComments hcComments;
		protected Welririx.UI.Web.Controls.GroupBox gbProcessState;
		protected Welririx.UI.Web.Controls.EditBox ebProcessedDate;
		protected Welririx.UI.Web.Controls.EditBox ebResolvedDate;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.GroupBox gbStatusDates;
		protected Welririx.UI.Web.Controls.EditBox ebAPNo;
		protected System.Web.UI.WebControls.Label Label1;

		/// <summary>
		/// Subscribed to Load by InitializeComponent and run on every request, postbacks included;
		/// its body is empty, so loading adds no behavior of its own.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Must stay: base.OnInit is what raises the Init event, and it runs here after the
			// Load handler is already registered.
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
