/*
 * Code-behind for the "Change Case Information" page. It declares fields for the page's navigation
 * bar, buttons, attachments, comments, the case edit boxes and the application-affected check
 * boxes. Its only setup sets the header title and attaches a Load handler that has an empty body.
 */
using System;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.CodeEnforcement
{
	public class CaseChangeMultiAPInfo : Page
	{
		protected NavigationBar nbCaseEdit;
		protected GroupBox GroupBox1;
		protected GroupBox GroupBox2;
		protected Button button1;
		protected Button button2;
		protected AttachmentsCtl acCaseAttachment;
		protected EditBox ebCaseNumber;
		protected HTMLComments hcComments;		
		protected EditBox EBCaseGroup;
		protected EditBox EBPriority;
		protected EditBox EBResolutionCode;
		protected EditBox EBSource;
		protected EditBox EBCaseName;
		protected EditBox EBProjectNo;
		protected EditBox EBExpireDateTime;		
		protected CheckBox CBIsBuildingApplicationAffected;
		protected CheckBox CBIsPlanningApplicationAffected;
		protected CheckBox CBIsProjectApplicationAffected;
		protected CheckBox CBIsUseApplicationAffected;
		protected CheckBox CBIsLicenseAffected;
		protected CheckBox CBIsCaseAffected;
		protected GroupBox GroupBox3;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the header title and the Load handler
		/// are already set when the base page does its own init work.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.HeaderTitle = "Change Case Information";
			this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
