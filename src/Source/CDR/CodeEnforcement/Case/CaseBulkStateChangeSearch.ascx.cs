using System;

namespace Welririx.CDR
{
	/// <summary>
	/// Summary description for CaseBulkStateChangeSearch.
	/// </summary> 

	public class CaseBulkStateChangeSearch : System.Web.UI.UserControl
	{
		/// <summary>
		/// ASP.NET binds each protected control field to the markup control with the same ID, so
		/// renaming either side leaves the field null.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar nbBldgBulkStatusChange;
		protected Welririx.UI.Web.Controls.SearchRange srAPNo;
		protected Welririx.UI.Web.Controls.EditBox ebApplType;
		protected Welririx.UI.Web.Controls.EditBox ebWorkType;
		protected Welririx.UI.Web.Controls.EditBox ebOccupancyType;
		protected Welririx.UI.Web.Controls.EditBox ebPriority;
		protected Welririx.UI.Web.Controls.Grid gdSearch;
		protected Welririx.UI.Web.Controls.SearchGridLayout RG;

		private void Page_Load(object sender, System.EventArgs e)
		{

		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// This runs before the Load phase, so the Page_Load subscription is in place in time.
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{

			this.Load += new EventHandler(this.Page_Load);

		}
		#endregion

	}
}
