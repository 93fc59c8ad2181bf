/*
 * Enables the record review results link and sets the reviews grid's add right for the current
 * user. Both depend on the case type and the case's current status code.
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
        /// Determines access to reviews area
        /// </summary>
        private Result SetAccessOnReviewsArea()
        {
            Result result = Result.Success;
            string sCaseType = "";
            ICase oApp = (ICase)CompList.GetByID(m_CASE);
            if (oApp != null)
            {
                sCaseType = oApp.CaseType.CaseType;
            }
            if ((oApp != null) && (sCaseType != null))
            {
                // The grid is looked up before the link logic but used only after it. If the grid
                // is missing, its add right is left untouched.
                Grid grReviews = (Grid)FindControl(GetDecoratedName("gReviews"));

                #region Manage Access To Update Review

                // The status level check runs only after the case type level check passes, so the
                // "OnRecordReviewResults" handler is set only when both pass.
                if (this.CurrentUser.HasAccess(new string[] { 
                    "CDR", 
                    "Code Enforcement", 
                    "Case Types", 
                    sCaseType, 
                    m_CASE, 
                    "View Case", 
                    "View Reviews", 
                    "Record Results"}))
                {
                    if (this.CurrentUser.HasAccess(new string[] { 
                        "CDR", 
                        "Code Enforcement", 
                        "Status Codes", 
                        m_CASE, 
                        "View Case", 
                        "View Reviews", 
                        "Record Results",
                        "Status", 
                        oApp.CaseInfoStatus.Code}))
                    {
                        SetControlAttribute(GetDecoratedName("lbRecordReviewResults"), "InfoViewer", "OnRecordReviewResults");
                    }
                    else
                    {
                        // Reached when the user has the case type right but the current status
                        // does not allow recording results. This happens, for example, after the
                        // case moves to a status for which the user has no Record Results right.
                        SetControlAttribute(GetDecoratedName("lbRecordReviewResults"), "InfoViewer", "");
                    }

                }
                else
                {
                    // Without the case type right, the link is cleared in the same way, whatever
                    // the status.
                    SetControlAttribute(GetDecoratedName("lbRecordReviewResults"), "InfoViewer", "");
                }

                #endregion



                if (grReviews != null)
                {
                    grReviews.CanAdd = this.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + sCaseType + "/" + m_CASE + "/View Case/View Reviews/Add",
                        "CDR/Code Enforcement/Status Codes/" + m_CASE + "/View Case/View Reviews/Add/Status/" + oApp.CaseInfoStatus.Code);
                }
            }


            return result;
        }
    }
}
