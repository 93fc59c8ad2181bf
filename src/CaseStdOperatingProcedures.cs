using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.Internal;
using Welririx.Utility;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Page showing the standard operating procedures of a case type.
	/// </summary>
	public class CaseStdOperatingProcedures : Welririx.UI.Web.Controls.Page
	{
        // UI Controls
        public Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        /// <summary>
        /// Exposes the box so that CaseStdOperatingProceduresApplet.InitialLoad can set its
        /// content.
        /// </summary>
        public Welririx.UI.Web.Controls.SubProcessBox StandardOperatingProcedures { get { return spbStdOpProc; } }
		public Welririx.UI.Web.Controls.SubProcessBox spbStdOpProc;

		/// <summary>
		/// Nothing loads here. The procedure text is filled in by the applet.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// The header title and the Load handler are set before base.OnInit raises Init.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.HeaderTitle = "Case Application Standard Operating Procedures";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

	}
}
