/*
 * Sets the add, edit and delete rights of the conditions grid and enables or clears the approve
 * link, based on the current user's rights. Each right is checked with HaveAccRight, given a case
 * type path and a status code path built from the case's type, m_CASE and the current status code.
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
        /// Determines access to conditions area
        /// </summary>
        private Result SetAccessOnConditionsArea()
        {
            // Always returned as Success.
            Result result = Result.Success;
            string sCaseType = "";
            ICase oApp = (ICase)CompList.GetByID(m_CASE);
            if (oApp != null)
            {
                sCaseType = oApp.CaseType.CaseType;
            }
            if ((oApp != null) && (sCaseType != null))
            {
                // The label is looked up only to confirm that it exists. Its action is set by
                // control name through SetControlAttribute.
                Label lApp = (Label)this.FindControl(GetDecoratedName("lbApprove"));
                Grid gCondition = (Grid)this.FindControl(GetDecoratedName("gConditions"));
                if (gCondition != null)
                {
                    gCondition.CanAdd = this.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + sCaseType + "/" + m_CASE + "/View Case/View Conditions/Add",
                        "CDR/Code Enforcement/Status Codes/" + m_CASE + "/View Case/View Conditions/Add/Status/" + oApp.CaseInfoStatus.Code);
                    gCondition.CanEdit = this.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + sCaseType + "/" + m_CASE + "/View Case/View Conditions/Update",
                        "CDR/Code Enforcement/Status Codes/" + m_CASE + "/View Case/View Conditions/Update/Status/" + oApp.CaseInfoStatus.Code);
                    if (lApp != null)
                    {
                        // CanEdit is assigned just above, so the approve link follows the update
                        // right. With that right, the InfoViewer attribute becomes
                        // "OnMultiCondApprv"; without it, the attribute is cleared to an empty
                        // string.
                        if (gCondition.CanEdit == false)
                        {
                            SetControlAttribute(GetDecoratedName("lbApprove"), "InfoViewer", "");
                        }
                        else
                        {
                            SetControlAttribute(GetDecoratedName("lbApprove"), "InfoViewer", "OnMultiCondApprv");
                        }

                    }
                    // Delete is set last and has no effect on the approve link.
                    gCondition.CanDelete = this.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + sCaseType + "/" + m_CASE + "/View Case/View Conditions/Delete",
                        "CDR/Code Enforcement/Status Codes/" + m_CASE + "/View Case/View Conditions/Delete/Status/" + oApp.CaseInfoStatus.Code);
                }
            }
            return result;
        }
    }
}
