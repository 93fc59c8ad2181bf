/*
 * Code-behind for the "Case Status" page that CodeEnforcementStatusApplet opens. It declares the
 * begin, zoom and end text buttons that the applet fills in, plus a status edit box and comments.
 * The page itself only sets its title and attaches an empty Load handler.
 */
using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.CDR;
using Welririx.Core.Business;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.CodeEnforcement
{
    public class CodeEnforcementStatus : Page
    {
        protected GroupBox GroupBox1;
        protected NavigationBar nbApplicationStatus;
        /// <summary>
        /// CodeEnforcementStatusApplet.InitialLoad looks up tbZoomMsg, tbBeginMsg and tbEndMsg with
        /// FindControl by these exact names. Renaming them leaves the buttons with their default
        /// text.
        /// </summary>
        protected TextButton tbZoomMsg;
        protected TextButton tbBeginMsg;
        protected EditBox ebProcessState;
        protected HTMLComments hcComments;
        protected Button btCheckStatus;
        protected TextButton tbEndMsg;

        private void Page_Load(object sender, EventArgs e)
        {
        }

        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
		
        private void InitializeComponent()
        {
            this.HeaderTitle = "Case Status";
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }	
}
