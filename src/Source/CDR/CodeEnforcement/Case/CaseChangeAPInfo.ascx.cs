/*
 * A page whose initialization sets its header title to "Change Case Information" and wires an
 * empty Load handler. OnInit calls InitializeComponent before the base initialization, and
 * InitializeComponent subscribes Page_Load to the Load event, so Page_Load runs on every request.
 * The protected fields hold controls for case details, comments, attachments and
 * affected-application flags, but no code here reads or writes them.
 */
using System;
using Welririx.Common.BusinessComponents.BuildingCommon;
using Welririx.CPM.ProcessParameter;
using Welririx.Personalization;
using Welririx.Security.Authorization;
using Welririx.UI.Types.Attachment;
using Welririx.Common.BusinessComponents.PlanningCommon;
using Welririx.PlanningType.BusinessComponents.PlanningCommon;
using Welririx.Common.BusinessComponents.PropertyCommon;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement

{
	/// <summary>
	/// Summary description for CaseChangeAPInfo.
	/// </summary>
	public class CaseChangeAPInfo : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// In ASP.NET code-behind, each protected field is assigned from the markup control whose
		/// ID matches the field name.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar nbCaseEdit;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.AttachmentsCtl acCaseAttachment;
		protected Welririx.UI.Web.Controls.EditBox ebCaseNumber;
		protected Welririx.UI.Web.Controls.HTMLComments hcComments;
		protected Welririx.UI.Web.Controls.EditBox EBCaseGroup;
		protected Welririx.UI.Web.Controls.EditBox EBPriority;
		protected Welririx.UI.Web.Controls.EditBox EBResolutionCode;
		protected Welririx.UI.Web.Controls.EditBox EBSource;
		protected Welririx.UI.Web.Controls.EditBox EBCaseName;
		protected Welririx.UI.Web.Controls.EditBox EBProjectNo;
		protected Welririx.UI.Web.Controls.EditBox EBExpireDateTime;
		protected Welririx.UI.Web.Controls.CheckBox CBIsBuildingApplicationAffected;
		protected Welririx.UI.Web.Controls.CheckBox CBIsPlanningApplicationAffected;
		protected Welririx.UI.Web.Controls.CheckBox CBIsProjectApplicationAffected;
		protected Welririx.UI.Web.Controls.CheckBox CBIsUseApplicationAffected;
		protected Welririx.UI.Web.Controls.CheckBox CBIsLicenseAffected;
		protected Welririx.UI.Web.Controls.CheckBox CBIsCaseAffected;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox3;

		/// <summary>
		/// Called through the Load subscription made in InitializeComponent; its body is empty, so
		/// loading adds nothing beyond the base page.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{

		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// Runs before base.OnInit, which raises the Init event, so the title and the Load
			// subscription are set before any Init handlers run.
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			base.HeaderTitle = "Change Case Information";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
