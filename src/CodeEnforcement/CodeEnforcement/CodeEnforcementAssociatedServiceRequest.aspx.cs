using System;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Things;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Service;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// CodeEnforcementAssociatedServiceRequest - class file for Associated Service Request View
	/// </summary>
	public class CodeEnforcementAssociatedServiceRequest : Welririx.UI.Web.Controls.Page
	{
		#region Controls on page - Do not remove these comments
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		/// <summary>
		/// This ID must stay "gdServiceRequest", because the applet reads this grid's state through
		/// m_SR_GRID_ID.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gdServiceRequest;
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
			// Handlers are wired before base.OnInit runs.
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
