/*
 * Code-behind for a case contact edit page: it declares the page's controls, sets the header title
 * to "Case Contact" and wires an empty Load handler, with no data logic of its own.
 */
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
	/// ContactEdit - class file for Contact View
	/// </summary>
	public class CodeEnforcementContactEdit : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Grid column fields declared outside the marked control region; being protected internal,
		/// they can be reached by other classes in the same assembly.
		/// </summary>
		protected internal Welririx.UI.Web.Controls.GridColumn ColPrimary;
		protected internal Welririx.UI.Web.Controls.GridColumn ColCapacity;
		protected internal Welririx.UI.Web.Controls.GridColumn ColOther;
		protected internal Welririx.UI.Web.Controls.GridColumn ColContact;
		protected internal Welririx.UI.Web.Controls.GridColumn ColEffective;
		protected internal Welririx.UI.Web.Controls.GridColumn ColExpire;

		#region Controls on page - Do not remove these comments
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected internal Welririx.UI.Web.Controls.Button button2;
		protected internal Welririx.UI.Web.Controls.Button button3;
		protected internal Welririx.UI.Web.Controls.Button button4;
		protected internal Welririx.UI.Web.Controls.GridColumn gridColumn1;
		protected internal Welririx.UI.Web.Controls.GridColumn gridColumn2;
		protected internal Welririx.UI.Web.Controls.GridColumn gridColumn3;
		protected internal Welririx.UI.Web.Controls.GridColumn gridColumn4;
		protected internal Welririx.UI.Web.Controls.GridColumn gridColumn5;
		/// <summary>
		/// The owner name label is a standard ASP.NET Label, unlike the other controls, which come
		/// from the Welririx control library.
		/// </summary>
		protected System.Web.UI.WebControls.Label TextOwnerName;
		protected Welririx.UI.Web.Controls.DropDownBox ddbContactType;
		protected Welririx.UI.Web.Controls.DropDownItem ddiContact;
		protected Welririx.UI.Web.Controls.DropDownItem ddiContractor;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.UserControlContainer uccContactSwap;
		protected Welririx.UI.Web.Controls.HTMLComments PropOwnerEditComments;
		protected Welririx.UI.Web.Controls.GroupBox gbOtherContactComments;
		protected Welririx.UI.Web.Controls.DropDownItem ddiSubcontractor;
		protected Welririx.UI.Web.Controls.DropDownItem ddiOtherContact;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.CheckBox PrimaryApplCheckBox;
		protected Welririx.UI.Web.Controls.EditBox ebCapacityType;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		#endregion
	
		/// <summary>
		/// Has no body, so loading the page adds nothing beyond the base class.
		/// </summary>
		private void Page_Load(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// InitializeComponent runs first so the header title and the Load handler are in place
		/// before the base class initializes.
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
			HeaderTitle = "Case Contact";

			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
