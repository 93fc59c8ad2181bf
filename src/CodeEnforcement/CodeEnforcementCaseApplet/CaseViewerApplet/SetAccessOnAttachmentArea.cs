/*
 * Sets the view, delete and add access of the attachments control from the current user's rights.
 * Each right needs two checks to pass: one under the case type path and one under the status code
 * path for the case's current status. Nothing changes when the case is missing or when its type or
 * status code is empty.
 */
using System;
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
        /// Determines access to attached files grid
        /// </summary>
        private Result SetAccessOnAttachmentArea()
        {
            // Always returned as Success; the method only applies access settings to the control.
            Result result = Result.Success;
            string sCaseType = "";
            string caseStatus = "";
            ICase oApp = (ICase)CompList.GetByID(m_CASE);
            if (oApp != null)
            {
                sCaseType = oApp.CaseType.CaseType;
                caseStatus = oApp.CaseInfoStatus.Code;
            }
            // With no case, both strings stay empty, so this test also covers a missing case.
            if ((!String.IsNullOrEmpty(sCaseType.Trim())) && (!String.IsNullOrEmpty(caseStatus.Trim())))
            {
                AttachmentsCtl ctlAttachments = (AttachmentsCtl)FindControl(GetDecoratedName("AttachmentsCtl1"));

                // Each type-level result is combined with &= against the matching status-level
                // result. For example, a user with Add under the case type but not for the current
                // status ends with canAddAT1 false.
                if (ctlAttachments != null)
                {
                    // Check for view accesses
                    bool canShowAT1 = this.CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Case Types", sCaseType, m_CASE, "View Case", "View Attachments", "View Attachments" });

                    /* 
                    Check for View Access at Status Code Level.
                    */
                    canShowAT1 &= this.CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Status Codes", m_CASE, "View Case", "View Attachments", "View", "Status", caseStatus });

                    // Check for delete accesses
                    bool canDeleteAT1 = this.CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Case Types", sCaseType, m_CASE, "View Case", "View Attachments", "Delete" });

                    /* 
                    Check for Delete Access at Status Code Level.
                    */
                    canDeleteAT1 &= this.CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Status Codes", m_CASE, "View Case", "View Attachments", "Delete", "Status", caseStatus });

                    // Check for add attachment accesses
                    bool canAddAT1 = this.CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Case Types", sCaseType, m_CASE, "View Case", "View Attachments", "Add" });

                    /* 
                    Check for Add Access at Status Code Level.
                    */
                    canAddAT1 &= this.CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Status Codes", m_CASE, "View Case", "View Attachments", "Add", "Status", caseStatus });

                    // Apply access settings
                    ctlAttachments.ViewAccessId = canShowAT1 ? 0 : -1;
                    // Each right maps to 0 when granted and -1 when refused, and the same mapping
                    // applies to view, delete and add.
                    ctlAttachments.DeleteAccessId = canDeleteAT1 ? 0 : -1;
                    ctlAttachments.AddAccessId = canAddAT1 ? 0 : -1;

                }
            }
            return result;
        }
    }
}
