/*
 * Code-behind for the page titled "Change Site/Property". It holds references to the controls
 * declared in its markup. During initialization it sets the header title and attaches its load
 * handler.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Common;
using Welririx.Common.Web;
using Welririx.Common.Utility;
using Welririx.Common.DAL;


using Welririx.Security.BLL;
using Welririx.Security.DAL;
using Welririx.Security.Entities;
using Welririx.Common.DataControls;


namespace Welririx.CDR.CodeEnforcement
{
	public class CaseChangeSiteProperty : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// ASP.NET fills these protected fields with the markup controls whose IDs match the field
		/// names, so renaming a field means renaming its markup ID too.
		/// </summary>
		protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.EditBox APTypeEditBox;
		protected Welririx.UI.Web.Controls.UCCBindOverride uccBindOverride1;
		protected Welririx.UI.Web.Controls.DropDownBox ddbSiteType;
		protected Welririx.UI.Web.Controls.UserControlContainer ctlInfo;
		protected Welririx.UI.Web.Controls.Grid grAssocProp;
		protected Welririx.UI.Web.Controls.Button btFill;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

		private void Page_Load(object sender, System.EventArgs e)
		{

			
		
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the title and Load handler are in place
		/// before the base page initializes and before Load fires.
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			
			this.HeaderTitle = "Change Site/Property";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
