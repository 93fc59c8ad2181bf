/*
 * Page tied to the CaseViewerApplet in the same way as the relationship editor page, with three
 * extra button fields. OnInit sets the applet name before base initialization, and the wired
 * Page_Load has an empty body.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Welririx;
using Welririx.Core.Configuration.TypeLists;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Database;
using Welririx.Core.Resources;
using Welririx.Core.DataAccess;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using Welririx.CDR.AdHoc;
using Welririx.CDR.AdHoc.Database;
using Welririx.CDR.AdHocExt;
using Welririx.CDR.AdHocExt.Database;
using Welririx.CDR.CodeEnforcement;
using Welririx.Tools;

namespace Welririx.CDR.CodeEnforcement
{
    public class CaseViewerRelationShipEditorParent : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// ASP.NET assigns these protected fields from markup controls with matching IDs when
        /// markup inherits this page. Their declaration order has no effect, and any field without
        /// a matching control stays null.
        /// </summary>
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.EditBox ebAppNo;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
        protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;

        private void Page_Load(object sender, EventArgs e)
        {




        }
        /// <summary>
        /// Applet must be in place before base.OnInit runs, so it is set first, then the Load
        /// handler is wired, then base initialization proceeds.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            Applet = "Welririx.CDR.CodeEnforcement.CaseViewerApplet";
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            Applet = "Welririx.CDR.CodeEnforcement.CaseViewerApplet";
            //Must be in format of {Package}.{Applet}
            Load += new System.EventHandler(Page_Load);
        }

    }
}
