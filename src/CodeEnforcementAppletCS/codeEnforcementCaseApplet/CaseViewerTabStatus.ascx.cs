/*
 * Code-behind for a case status tab, declaring as protected fields the state and process status
 * boxes, an HTML comments control, status date edit boxes, and grids for employees, event log and
 * status. During Init it attaches a Load handler whose body is empty, so load-time behavior comes
 * from the base UserControl.
 */
using Welririx.UI.Web;
using Welririx.UI.Web.DataBindMgr;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.SrvCtl.UserControlBase;
using System;
using Welririx.Core.Business;
using Welririx.Core;
using Welririx.CDR.Licensing;
using Welririx.UI.Web.SrvCtl.Misc;
using Welririx.UI.Web.SrvCtl.WebControl;
using Welririx.Core.Utility;
using Welririx.Core.Resource;
using System.Security.Principal;
using Welririx.Core.ServerUtility;
using Welririx.CDR.Assessment;

namespace Welririx.CDR.CodeEnforcement
{
    public class CaseViewerTabStatus : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.EditBox ebState;
        protected Welririx.UI.Web.Controls.EditBox ebProcessStatus;
        /// <summary>
        /// hcComments is the only HTMLComments control declared among these tabs.
        /// </summary>
        protected Welririx.UI.Web.Controls.HTMLComments hcComments;
        protected Welririx.UI.Web.Controls.GroupBox gbProcStatus;
        protected Welririx.UI.Web.Controls.EditBox ebProcessed;
        protected Welririx.UI.Web.Controls.EditBox ebIssuedDate;
        protected Welririx.UI.Web.Controls.EditBox ebFinalDttm;
        protected Welririx.UI.Web.Controls.EditBox ebTempCOODttm;
        protected Welririx.UI.Web.Controls.EditBox ebCOODttm;
        protected Welririx.UI.Web.Controls.EditBox ebExpireDttm;
        protected Welririx.UI.Web.Controls.GroupBox gbStatusDates;
        protected Welririx.UI.Web.Controls.Grid gEmployees;
        protected Welririx.UI.Web.Controls.Grid gEventLog;
        protected Welririx.UI.Web.Controls.Grid gStatus;

        #region Web Control Constructor Code
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Subscribing during Init puts the Load handler in place before ASP.NET runs Load;
        /// base.OnInit then raises Init.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support 
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
