/*
 * User control class with no fields and an empty Page_Load, so it adds nothing to
 * System.Web.UI.UserControl; whatever it shows comes from its markup or from controls other code
 * places into it.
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
    public class CaseViewerDetailsTab : System.Web.UI.UserControl
    {
        #region Protected functions

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        #endregion



    }
}
