/*
 * Code-behind for a page that holds sub-process boxes for the application, site and contact, along
 * with buttons, a group box and a navigation bar. It exposes three of those boxes through
 * read-only properties. During initialization it sets the header title and attaches an empty Load
 * handler before the base page's own initialization runs.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for CodeEnforcementStart.
	/// </summary>
    public class CodeEnforcementStart : Welririx.UI.Web.Controls.Page
    {
        #region Member Variables

        protected Welririx.UI.Web.Controls.SubProcessBox spbSiteProperty;
        protected Welririx.UI.Web.Controls.Button APSaveBtn;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.SubProcessBox ApplicationSubProcessBox;
        protected Welririx.UI.Web.Controls.SubProcessBox spbSite;
        protected Welririx.UI.Web.Controls.SubProcessBox spbContact;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.Button button4;
        protected Welririx.UI.Web.Controls.Button button3;


        #endregion

        #region Properties
        /// <summary>
        /// Each property returns its field unchanged, but the names differ from the fields:
        /// subprocessboxProperty returns spbSite, not spbSiteProperty.
        /// </summary>
        public Welririx.UI.Web.Controls.SubProcessBox subprocessboxApplication
        {
            get { return ApplicationSubProcessBox; }
        }
        public Welririx.UI.Web.Controls.SubProcessBox subprocessboxProperty
        {
            get { return spbSite; }
        }
        public Welririx.UI.Web.Controls.SubProcessBox subprocessboxContact
        {
            get { return spbContact; }
        }

        #endregion

        #region Methods
        private void Page_Load(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// InitializeComponent is called before base.OnInit, so the header title is set and the
        /// Load handler is attached before base.OnInit runs.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            base.HeaderTitle = "Case Application Summary";
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion



    }
}
