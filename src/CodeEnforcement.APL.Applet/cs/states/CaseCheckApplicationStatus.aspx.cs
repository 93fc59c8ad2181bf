/*
 * Declares the controls of the case status-check page: case number, type, type description, status
 * and milestone edit boxes, comments, a show-all checkbox, a refresh button, and a grid of items
 * with title, description, item status, type, key and status columns. Only the empty Page_Load
 * handler is wired to Load. Any filling of these controls happens outside this class.
 */
using System;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Security;
using Welririx.Core.Security.SystemAccess;
using Welririx.Core.UserDefinedFields;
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
	/// Summary description for CaseCheckApplicationStatus.
	/// </summary>
	public class CaseCheckApplicationStatus : Welririx.UI.Web.Controls.Page
	{
		#region Web,Local Controls
		protected Welririx.UI.Web.Controls.NavigationBar nbCaseCheckApplStatus;
		protected Welririx.UI.Web.Controls.EditBox ebAPNo;
		protected Welririx.UI.Web.Controls.EditBox ebApplicationType;
		protected Welririx.UI.Web.Controls.EditBox ebApplTypeDesc;
		/// <summary>
		/// Columns of the gApplStatus grid; gcKey and gcType sit beside the visible title,
		/// description and status columns.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcTitle;
		protected Welririx.UI.Web.Controls.GridColumn gcItemDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcItemStatus;
		protected Welririx.UI.Web.Controls.Grid gApplStatus;
		protected Welririx.UI.Web.Controls.GridColumn gcType;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.EditBox ebStatus;
		protected Welririx.UI.Web.Controls.EditBox ebProcessState;
		protected Welririx.UI.Web.Controls.HTMLComments hcComments;
		protected Welririx.UI.Web.Controls.CheckBox cbShowAll;
		protected Welririx.UI.Web.Controls.GridColumn gcStatus;
		protected Welririx.UI.Web.Controls.GroupBox gbStatus;
		protected Welririx.UI.Web.Controls.Button btRefresh;
		protected Welririx.UI.Web.Controls.GroupBox gbApInfo;
		#endregion

		/// <summary>
		/// Wired to Load in InitializeComponent; its body is empty, so loading runs no page-side
		/// logic.
		/// </summary>
		private void Page_Load ( object sender, System.EventArgs e )
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Load handler is attached before the
		/// base page initialises.
		/// </summary>
		override protected void OnInit ( EventArgs e )
		{
			//
			// CODEGEN: This call is required by the ASP.NET for AE Designer.
			//
			InitializeComponent ();
			base.OnInit ( e );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent ()
		{
			this.Load += new System.EventHandler ( this.Page_Load );
		}
		#endregion	

	}
}
