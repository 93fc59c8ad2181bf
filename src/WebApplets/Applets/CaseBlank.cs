/*
 * A user control with no behaviour of its own: OnInit hooks an empty Page_Load handler to Load,
 * then runs the base initialization.
 */
namespace Welririx.CDR.CodeEnforcement
{
    #region Using Directives
    using System;
    using System.Web;

    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.Core.Business.Query;
    using Welririx.UI.Web.Events;
    #endregion Using Directives
    public class CaseBlank : System.Web.UI.UserControl
    {
        /// <summary>
        /// Page_Load
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void Page_Load(object sender, System.EventArgs e) { }
        /// <summary>
        /// OnInit
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnInit(System.EventArgs e)
        {
            // The handler is attached before base.OnInit runs, so it is in place before the Load
            // event fires.
            InitializeComponent();
            base.OnInit(e);
        }
        /// <summary>
        /// InitializeComponent
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
