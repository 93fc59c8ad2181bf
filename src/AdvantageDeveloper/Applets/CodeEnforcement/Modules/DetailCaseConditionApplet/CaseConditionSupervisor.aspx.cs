using System;
using System.ComponentModel;
using System.Web;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.CDR.CodeEnforcement;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	///	Code behind module for CaseConditionSupervisor
	/// </summary>
	public class CaseConditionSupervisor : Welririx.UI.Web.Controls.Page
	{
		
		/// <summary>
		/// Supervisor page with user name and password boxes. Page_Load does nothing.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupBox gbConditionSupervisor;
		protected Welririx.UI.Web.Controls.NavigationBar nbConditionSupervisor;
		protected Welririx.UI.Web.Controls.EditBox ebUserName;
		protected Welririx.UI.Web.Controls.EditBox ebPassword;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// InitializeComponent runs before base.OnInit so the Load handler is attached before the
		/// page loads.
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
			this.Load += new System.EventHandler(this.Page_Load);

		}
	}
}
