/*
 * Enables the record inspection results link and sets the inspections grid's add right from the
 * current user's rights. Both depend on the case type and the case's current status code.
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
        /// Determines access to inspections area
        /// </summary>
        private Result SetAccessOnInspectionsArea()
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
                #region Manage Access to Record Results Link Button
                // The link gets its "OnRecordInspectionResults" handler only when the Record
                // Results right passes at both the case type level and the status code level.
                // Failing either check sets the InfoViewer attribute to an empty string.
                if (this.CurrentUser.HasAccess(new string[] {"CDR", "Code Enforcement", "Case Types", sCaseType, m_CASE, "View Case", "View Inspections", "Record Results"}))
                {
                    if (this.CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Status Codes", m_CASE, "View Case", "View Inspections", "Record Results", "Status", oApp.CaseInfoStatus.Code}))
                    {
                        SetControlAttribute(GetDecoratedName("lbRecordInspectionResults"), "InfoViewer", "OnRecordInspectionResults");
                    }
                    else
                    {
                        // For example, a user with Record Results for the case type but not for
                        // the current status ends up here.
                        SetControlAttribute(GetDecoratedName("lbRecordInspectionResults"), "InfoViewer", "");
                    }

                }
                else
                {
                    SetControlAttribute(GetDecoratedName("lbRecordInspectionResults"), "InfoViewer", "");
                }
                #endregion
                // The add right comes from HaveAccRight, with paths built the same way as above.
                Grid gInspections = (Grid)this.FindControl(GetDecoratedName("gInspections"));
                if (gInspections != null)
                {
                    gInspections.CanAdd = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + sCaseType + "/" + m_CASE + "/View Case/View Inspections/Add",
                        "CDR/Code Enforcement/Status Codes/" + m_CASE + "/View Case/View Inspections/Add/Status/" + oApp.CaseInfoStatus.Code);
                }
            }
            // Always returned as Success.
            return result;
        }
    }
}
