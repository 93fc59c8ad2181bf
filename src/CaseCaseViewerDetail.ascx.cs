using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Diagnostics;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Query;
using Welririx.Code;
using Welririx.Code.Common;

using Welririx.CDR;
using Welririx.Licensing;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	///		Summary description for CaseViewerDetail.
	/// </summary>
	public class CaseCaseViewerDetail : InfoViewerPage
	{        

        /// <summary>
        /// Starts as null here and is not assigned anywhere in this class.
        /// </summary>
        protected NavigationBar nbDetail = null;
        protected TabPane tpApplicationDetail;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

        /// <summary>
        /// InitializeComponent runs before base.OnInit, so the Load handler is attached during
        /// Init, ahead of the Load phase. Page_Load is empty, so the order only matters once it
        /// does work.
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
            this.Load += new System.EventHandler(this.Page_Load);
        }
	}
}
