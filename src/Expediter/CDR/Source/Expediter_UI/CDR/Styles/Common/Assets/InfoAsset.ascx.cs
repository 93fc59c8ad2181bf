/*
 * User control whose only field is an AssetControl; during Init it attaches an empty Page_Load
 * handler to the Load event.
 */
namespace Welririx.CDR.CodeEnforcement
{
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web.Controls;

	public class InfoAsset : System.Web.UI.UserControl
	{
		protected AssetControl AssetControl1;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs during Init, so the Page_Load handler is attached before the
		/// Load event is raised.
		/// </summary>
		override protected void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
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
