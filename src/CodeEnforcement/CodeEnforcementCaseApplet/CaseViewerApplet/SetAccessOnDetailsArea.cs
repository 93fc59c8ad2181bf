/*
 * Configures the case details grid. It makes the Description column a link handled by
 * AfterDetailZoom, sets the add and delete rights, and shows or hides the grid's outer element by
 * the view right. Each right needs both a case type level check and a status code level check for
 * the case's current status.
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
        /// Determines access to details grid
        /// </summary>
        private Result SetAccessOnDetailsArea()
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
                // Nothing is set when the grid is not found on the page.
                Grid ctlDetails = (Grid)FindControl(GetDecoratedName("gridCaseDetails"));
                if (ctlDetails != null)
                {
                    // Make the title of the grid a clickable links
                    for (int x = 0; x < ctlDetails.Columns.Count; x++)
                    {
                        // Every column whose ID is "Description" gets the delegate; the loop does
                        // not stop at the first one.
                        if ((ctlDetails.Columns[x]).ID == "Description")
                        {
                            // Names the AfterDetailZoom method of this class as the handler when a
                            // Description cell is clicked.
                            ctlDetails.Columns[x].ZoomDelegate = "AfterDetailZoom";
                        }
                    }

                    // Manage Add Access
                    ctlDetails.CanAdd = this.CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Case Types", sCaseType, m_CASE, "View Case", "View Case Details", "Add" })
                        && this.CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Status Codes", m_CASE, "View Case", "View Case Details", "Add", "Status", oApp.CaseInfoStatus.Code });
                    // Manage Delete Access
                    ctlDetails.CanDelete = this.CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Case Types", sCaseType, m_CASE, "View Case", "View Case Details", "Delete" }) && this.CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Status Codes", m_CASE, "View Case", "View Case Details", "Delete", "Status", oApp.CaseInfoStatus.Code });
                    // Manage View Access
                    result += this.ShowControl(GetDecoratedName("gridCaseDetails") + "_Outer", this.CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Case Types", sCaseType, m_CASE, "View Case", "View Case Details", "View Case Details" }) && this.CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Status Codes", m_CASE, "View Case", "View Case Details", "View", "Status", oApp.CaseInfoStatus.Code }));
                }
            }
            // Carries the ShowControl result, added onto Success with +=. ShowControl hides the
            // grid's "_Outer" element when either view check fails.
            return result;
        }
    }
}
