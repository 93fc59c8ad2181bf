/*
 * User control code-behind that holds the gConditions grid, whose state
 * CaseConditionApplet.InitInfoViewer looks up by name to find the condition being viewed.
 */
using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;

namespace Welririx.CDR.CodeEnforcement
{
	public abstract class CaseConditionGrid : System.Web.UI.UserControl
	{
		protected Grid gConditions;
		
		private void Page_Load(object sender, EventArgs e)
		{
		}
		
		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

	}
}
