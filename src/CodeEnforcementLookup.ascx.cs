/*
 * Code-behind for the code enforcement case lookup control, declaring protected fields for its
 * search criteria, result grid, select button, menu command, map and address controls. The
 * criteria come in three kinds: EditBox fields for text values, DropDownBox fields for application
 * status and contact type, and SearchRange fields for the resolved, processed and expire dates.
 * The class is abstract, so it is never instantiated directly; the class ASP.NET generates for the
 * control derives from it and assigns each field from the server control with the same ID. OnInit
 * calls InitializeComponent to subscribe Page_Load to Load.
 */
namespace Welririx.CDR.CodeEnforcement
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.DataAccess;
	using Welririx.UI.Common;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.AppletServices;
	using Welririx.Common;
	using Welririx.Common.BusinessComponents;
	using Welririx.UI;
	using Welririx.UI.Session;
	using Welririx.Utility.Collections;
    using Welririx.Security.Authentication.Client;
    using Welririx.Security.Authentication.Common;

	/// <summary>
	///		Code Enforcement case lookup.
	/// </summary>
	public abstract class CodeEnforcementLookup : System.Web.UI.UserControl
	{
		/// <summary>
		/// Field names must match control IDs exactly as written, so the upper-case EB prefix here
		/// cannot be changed without also changing the control's ID.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox EBCaseNumber;
		protected Welririx.UI.Web.Controls.EditBox EBCaseType;
		protected Welririx.UI.Web.Controls.EditBox EBCaseGroup;
		protected Welririx.UI.Web.Controls.EditBox EBAPName;
		protected Welririx.UI.Web.Controls.EditBox EBPriority;
		protected Welririx.UI.Web.Controls.EditBox EBResolutionCode;
		protected Welririx.UI.Web.Controls.EditBox EBSource;
		protected Welririx.UI.Web.Controls.Grid GDSearch;
		/// <summary>
		/// Ten numbered column fields, gridColumn1 through gridColumn10; their names say nothing
		/// about which data each column holds.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn6;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn7;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn8;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn9;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn10;
		protected Welririx.UI.Web.Controls.DropDownBox ddbApplStatus;
		protected Welririx.UI.Web.Controls.DropDownBox ddbContactType;
		protected Welririx.UI.Web.Controls.NavigationBar nbSearchBldgAppl;
		protected Welririx.UI.Web.Controls.NavigationBar nbSearchCaseAppl;
		protected Welririx.UI.Web.Controls.EditBox ebFirstName;
		protected Welririx.UI.Web.Controls.EditBox ebLastName;
		protected Welririx.UI.Web.Controls.EditBox ebCapacityType;
		protected Welririx.UI.Web.Controls.EditBox ebProcessStatus;
		protected Welririx.UI.Web.Controls.SearchRange srResolvedDate;
		protected Welririx.UI.Web.Controls.SearchRange srProcessedDate;
		protected Welririx.UI.Web.Controls.SearchRange srExpireDate;
		protected Welririx.UI.Web.Controls.Button btnSelect;
		protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;
		protected Welririx.UI.Web.Controls.MapDrawer MapDrawer1;
		protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer2;
		protected Welririx.UI.Web.Controls.Label lblAddress;
		protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
		protected Welririx.UI.Web.Controls.EditBox ebParcelId;
		protected Welririx.UI.Web.Controls.EditBox ebProperty;
		protected Welririx.UI.Web.Controls.GridMapCoordinatorControl GridMapCoordinatorControl1;
		protected Welririx.UI.Web.Controls.EditBox ebCaseStatus;
		protected Welririx.UI.Web.Controls.GroupBox GBSearchCriteria;

		/// <summary>
		/// Attached to Load by InitializeComponent; its empty body means loading runs only the base
		/// control's behavior.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Init comes before Load, so wiring the handler here registers Page_Load before Load
		/// fires.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// base.OnInit raises the Init event for other subscribers, so it must still be called.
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
