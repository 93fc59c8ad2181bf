/*
 * Code-behind for the popup form of the case lookup, declaring protected fields for a smaller set
 * of search criteria, an address container and the gdSearch result grid. Like
 * CodeEnforcementLookup it is abstract: the class ASP.NET generates for the control derives from
 * it and fills each field from the server control with the same ID.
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
	///		Code Enforcement case lookup popup.
	/// </summary>
	public abstract class CodeEnforcementPopup : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.EditBox ebCaseNumber;
		protected Welririx.UI.Web.Controls.EditBox ebCaseType;
		protected Welririx.UI.Web.Controls.EditBox EBCaseGroup;
		protected Welririx.UI.Web.Controls.EditBox EBSource;
		protected Welririx.UI.Web.Controls.EditBox ebPriority;
		protected Welririx.UI.Web.Controls.EditBox ebProcessState;
		protected Welririx.UI.Web.Controls.DropDownBox DDBCaseStatus;
		protected Welririx.UI.Web.Controls.DropDownBox ddbContactType;
		protected Welririx.UI.Web.Controls.EditBox ebCapacityType;
		protected Welririx.UI.Web.Controls.EditBox ebLastName;
		protected Welririx.UI.Web.Controls.EditBox ebFirstName;
		protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
		protected Welririx.UI.Web.Controls.Label lblAddress;
		protected Welririx.UI.Web.Controls.GroupBox gbSearchCriteria;
		protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
		protected Welririx.UI.Web.Controls.EditBox ebAPName;
		protected Welririx.UI.Web.Controls.EditBox ebCaseStatus;
		protected Welririx.UI.Web.Controls.Grid gdSearch;

		/// <summary>
		/// Subscribed to Load in InitializeComponent; the body is empty, so loading adds no
		/// behavior here.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// OnInit runs InitializeComponent, which also sets the control's ID to CodeEnfPopup.
		/// Because a UserControl is a naming container, that ID prefixes the client IDs of every
		/// child control rendered inside it.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ID = "CodeEnfPopup";			
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion


	}
}
