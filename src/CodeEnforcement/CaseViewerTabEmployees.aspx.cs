/*
 * User control class with the same control fields as the contacts control minus the license grids,
 * plus a gdTotalTime grid column. It subscribes Page_Load to Load and otherwise holds no state or
 * logic. The control fields give code-behind access to whatever the markup declares under matching
 * IDs.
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
    public class CaseViewerTabEmployees : System.Web.UI.UserControl
    {
        /// <summary>
        /// When markup inherits this class, ASP.NET assigns each protected field from the control
        /// whose ID matches the field name. Any field the markup does not declare stays null.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox TextBox1;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
        protected Welririx.UI.Web.Controls.EditBox ebLocation;
        protected Welririx.UI.Web.Controls.Grid gReviews;
        protected Welririx.UI.Web.Controls.Grid gInspections;
        protected Welririx.UI.Web.Controls.EditBox ebProcessStatus;
        protected Welririx.UI.Web.Controls.EditBox ebState;
        protected Welririx.UI.Web.Controls.GridColumn gcContactCapacity;
        protected Welririx.UI.Web.Controls.GridColumn gcContactCapacityType;
        protected Welririx.UI.Web.Controls.GridColumn gcContactCoName;
        protected Welririx.UI.Web.Controls.GridColumn gcPrimaryContact;
        protected Welririx.UI.Web.Controls.GridColumn gcContactEffective;
        protected Welririx.UI.Web.Controls.GridColumn gcContactExpire;
        protected Welririx.UI.Web.Controls.GridColumn gcContactComments;
        protected Welririx.UI.Web.Controls.Grid gEmployees;
        protected Welririx.UI.Web.Controls.Grid gEventLog;
        protected Welririx.UI.Web.Controls.EditBox ebAPExpires;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicationLogKey;
        protected Welririx.UI.Web.Controls.GridColumn gcLogInspection;
        protected Welririx.UI.Web.Controls.Grid gContacts;
        protected Welririx.UI.Web.Controls.GroupBox gbProperty;
        protected Welririx.UI.Web.Controls.GroupBox gbStatus;
        protected Welririx.UI.Web.Controls.GroupBox gbReviews;
        protected Welririx.UI.Web.Controls.GroupBox gbInspections;
        protected Welririx.UI.Web.Controls.GroupBox gbEmployee;
        protected Welririx.UI.Web.Controls.GroupBox gbLog;
        protected Welririx.UI.Web.Controls.GroupBox gbContacts;
        protected Welririx.UI.Web.Controls.Grid gStatus;
        protected Welririx.UI.Web.Controls.NavigationBar nbCaseViewer;
        protected Welririx.UI.Web.Controls.GroupBox gbConditions;
        protected Welririx.UI.Web.Controls.AttachmentsCtl AttachmentsCtl1;
        protected Welririx.UI.Web.Controls.Grid gConditions;
        protected Welririx.UI.Web.Controls.EditBox ebProcessStatusDesc;
        protected Welririx.UI.Web.Controls.UserControlContainer uccConditionGrid;
        /// <summary>
        /// gdTotalTime is a GridColumn bound by ID like the other column fields; it is the only
        /// field this class has beyond the shared set.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn gdTotalTime;
        protected System.Web.UI.WebControls.Label Label1;

        #region Protected functions

        private void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Page_Load is attached by InitializeComponent before base.OnInit runs, so it is in place
        /// when the Load phase raises the event.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Routes Load to Page_Load; this is the only event wiring here.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #endregion

        /// <summary>
        /// The four TextChanged handlers take (object, EventArgs) and have empty bodies.
        /// </summary>
        private void ebOccupancyType_TextChanged(object sender, System.EventArgs e)
        {
        }

        private void ebPriority_TextChanged(object sender, System.EventArgs e)
        {
        }

        private void EditBox2_TextChanged(object sender, System.EventArgs e)
        {
        }

        private void ebCaseType_TextChanged(object sender, System.EventArgs e)
        {
        }
    }
}
