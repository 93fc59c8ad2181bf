/*
 * Code-behind of the case-delete confirmation page, declaring its text and OK and Cancel buttons
 * and setting the header title during init.
 */
using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
    public class CodeEnforcementDeleteConfirm : Page
    {
        protected TextButton tbCaseDeleteConfirm;
        protected Button btnOK;
        protected Button btnCancel;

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
            this.HeaderTitle = "Case Delete Confirm";
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
