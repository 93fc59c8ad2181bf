/*
 * Code-behind for two small confirmation pages: "Primary Contact Confirmation" and "Change
 * Associated Account". Each page declares a label, a group box, a button and a navigation bar,
 * sets its header title during init and attaches an empty Load handler.
 */
using System;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.CDR;
using Welririx.UI.Web.Events;
using Welririx.CDR.Search.Lite;
using Welririx.Core.Business;

namespace Welririx.CDR.CodeEnforcement
{
	public class CodeEnforcementPrimaryCheck : Page
	{
		protected System.Web.UI.WebControls.Label Label1;
		protected GroupBox GroupBox1;
		protected Button button1;
		protected NavigationBar NavigationBar1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.HeaderTitle = "Primary Contact Confirmation";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}

	/// <summary>
	/// Same layout as the primary contact page, but its prompt label is the Welririx Label type
	/// rather than the System.Web label.
	/// </summary>
	public class CodeEnforcementPrimaryChkBillAcctChng : Page
	{
		protected Label lblPromptText;
		protected GroupBox GroupBox1;
		protected Button button1;
		protected NavigationBar NavigationBar1;	

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
            this.HeaderTitle = "Change Associated Account";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
