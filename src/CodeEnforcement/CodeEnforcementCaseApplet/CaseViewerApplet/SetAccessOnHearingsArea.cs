/*
 * Sets whether the current user may add hearings to the case, using HaveAccRight with a case type
 * path and a status code path for the case's current status.
 */
using System.Security.Principal;

using Welririx.UI.Web.Controls;
using Welririx.Security.Authentication;
using Welririx.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Acknowledgement;
using Welririx.CDR;


namespace Welririx.CDR.CodeEnforcement
{
    // Case Information Viewer
    public partial class CaseViewerApplet : ApplicationViewerBaseApplet
    {
        /// <summary>
        /// Determines access to hearings area
        /// </summary>
        private Result SetAccessOnHearingsArea()
        {
            Result result = Result.Success;
            string sCaseType = "";
            ICase oApp = (ICase)CompList.GetByID(m_CASE);
            if (oApp != null)
            {
                sCaseType = oApp.CaseType.CaseType;
            }
            // Only the add right is set here; the grid's other rights are left as they are.
            if ((sCaseType != null))
            {
                // The grid is found by its decorated name and is skipped if absent.
                Grid ctlList = (Grid)FindControl(GetDecoratedName("gHearings"));
                if (ctlList != null)
                {

                    ctlList.CanAdd = this.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + sCaseType + "/" + m_CASE + "/View Case/View Hearings/Add",
                        "CDR/Code Enforcement/Status Codes/" + m_CASE + "/View Case/View Hearings/Add/Status/" + oApp.CaseInfoStatus.Code);


                }
            }
            // Always returned as Success.
            return result;
        }
    }
}
