/*
 * Holds typed references to a user control's grids, grid columns, edit boxes, group boxes, an
 * AttachmentsCtl, a UCCBindOverride and user-control containers, letting code in the class reach
 * them by name. During Init, OnInit calls InitializeComponent to attach Page_Load to the Load
 * event and then finishes with the base OnInit. Page_Load has an empty body, so the class itself
 * sets no values.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;
using Welririx.ComplaintModule;
using Welririx.Cases;
using Welririx.PlanReview;
using Welririx.Inspection;
using Welririx.Core;
using Welririx.DataTransfer;
using Welririx.CollectionsClasses;
using Welririx.AddressClasses;
using Welririx.Service;
using Welririx.Security;
using Welririx.Configurator.Client;
using Welririx.Data;
using Welririx.DataBinder;
using Welririx.Contact;
using Welririx.Employee;
using Welririx.Payment;
using Welririx.LicenseClasses;
using Welririx.ParcelClasses;
using Welririx.InspectionClasses;
using Welririx.CDR;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	///		Summary description for CodeEnforcementInfoViewerTabProperty.
	/// </summary>
	public class CodeEnforcementInfoViewerTabProperty : System.Web.UI.UserControl
	{
		/// <summary>
		/// ASP.NET assigns each protected field the declared control with the same ID as the field
		/// name. If no control has that ID, the field stays null. If the control type is
		/// incompatible, the page fails to compile. Rename fields and IDs together.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
		protected Welririx.UI.Web.Controls.EditBox ebLocation;
		protected Welririx.UI.Web.Controls.Grid gPlanReviews;
		protected Welririx.UI.Web.Controls.Grid gInspections;
		protected Welririx.UI.Web.Controls.EditBox ebProcessStatus;
		protected Welririx.UI.Web.Controls.EditBox ebState;
		protected Welririx.UI.Web.Controls.GridColumn gcContactCapacity;
		protected Welririx.UI.Web.Controls.GridColumn gcContactCapacityType;
		protected Welririx.UI.Web.Controls.GridColumn gcContactCoName;
		protected Welririx.UI.Web.Controls.GridColumn gcPrimaryContact;
		protected Welririx.UI.Web.Controls.GridColumn gcContactEffective;
		protected Welririx.UI.Web.Controls.GridColumn gcContactExpire;
		protected Welririx.UI.Web.Controls.GridColumn gcContactComments;
		protected Welririx.UI.Web.Controls.Grid gEmployees;
		protected Welririx.UI.Web.Controls.Grid gEventLog;
		protected Welririx.UI.Web.Controls.EditBox ebAPExpires;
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
		protected Welririx.UI.Web.Controls.EditBox ebProcessStatusDesc;
		protected Welririx.UI.Web.Controls.UserControlContainer uccConditionGrid;
		protected Welririx.UI.Web.Controls.EditBox ebParcel;
		/// <summary>
		/// This field is typed UCCBindOverride from Welririx.UI.Web.Controls. The class only holds
		/// the reference and calls nothing on it.
		/// </summary>
		protected Welririx.UI.Web.Controls.UCCBindOverride uccBindOverride1;
	
		protected Welririx.UI.Web.Controls.EditBox ebProperty;
		protected Welririx.UI.Web.Controls.Grid grAssocProp;
		protected System.Web.UI.WebControls.Label Label1;
	
		/// <summary>
		/// Empty, so Load adds nothing on any request. Binding code added here would also run on
		/// postbacks unless it checks IsPostBack.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Attaching the handler during Init makes sure it is in place before Load is raised in the
		/// same request.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();

			// Base Init runs after the Load handler is attached.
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


	}
}
