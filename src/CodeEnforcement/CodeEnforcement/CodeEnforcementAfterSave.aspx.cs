using System;              
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Things;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Service;
using Welririx.Search;


namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// CodeEnforcementAfterSave - class file for After Save View
	/// </summary>
	public class CodeEnforcementAfterSave : Welririx.UI.Web.Controls.Page
	{
		#region Controls on page - Do not remove these comments
		/// <summary>
		/// Each control field is bound by the page framework to the markup control with the same
		/// ID. Renaming a field without renaming the control in the markup leaves the field null.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.TextTemplate ttTitle;
		protected Welririx.UI.Web.Controls.TextTemplate TextTemplate1;
		protected Welririx.UI.Web.Controls.TextTemplate TextTemplate2;
		protected Welririx.UI.Web.Controls.TextTemplate Texttemplate3;
		protected Welririx.UI.Web.Controls.TextTemplate Texttemplate4;
		protected Welririx.UI.Web.Controls.Button btnStartInfo;
		protected Welririx.UI.Web.Controls.Button Button1;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.UserControlContainer uccBulkAddCases;
		protected Welririx.UI.Web.Controls.TextTemplate ttGroupAdd;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		#endregion
	
		private void Page_Load(object sender, EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so the Load handler is attached before
			// the base class raises Init and the rest of the page lifecycle runs.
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
