namespace Welririx.CDR.CodeEnforcement
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Welririx.Core;
	using Welririx.CDR;
	using Welririx.Search;
	using Welririx.Core.Data;
	using Welririx.Core.Data.Paging;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Data;
	using Welririx.UI.Web.Menu;

	///<summary>
	///Summary description for CaseTypePopup.
	///</summary>
	public class CaseTypePopup : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.CheckBox ckEffectiveOnly;
		protected Welririx.UI.Web.Controls.Grid gdSearch;
		protected Welririx.UI.Web.Controls.EditBox ebApplType;
		protected Welririx.UI.Web.Controls.EditBox ebDescript;
		protected Welririx.UI.Web.Controls.SearchGridLayout cvDiv;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// The Load handler is attached before base.OnInit runs, so it is in place before the
		/// page's Load event.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///Required method for Designer support - do not modify
		///the contents of this method with the code editor.
		///</summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
