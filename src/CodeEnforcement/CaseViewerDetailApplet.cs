/*
 * Shows one case detail record in a popup window and saves it back. InitView loads the detail by
 * the key the parent passes and stores it in CompList under the CaseDetail ID, so every later
 * method depends on InitView having succeeded. InitialLoad and the previous and next handlers
 * disable the Save buttons unless HasAccess grants Update; moving to another record also rebuilds
 * the detail tab, page extensions and comments. OnSave updates the detail, advances the owning
 * case's state and, for Save & Close, asks a CaseViewerApplet parent to reload before closing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

using Welririx;
using Welririx.Core.Configuration.TypeLists;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Database;
using Welririx.Core.Resources;
using Welririx.Core.DataAccess;
using Welririx.Core.AccessControl;
using Welririx.Core.Configuration.Persistence;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using Welririx.CDR.AdHocExt;
using Welririx.CDR.AdHocExt.Database;
using Welririx.ApplConfiguration.Persistence;
/// <summary>
/// Namespace using declarations
/// Contains all case detail tabs
/// </summary>
namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>
    /// Applet class to display details of a case 
    /// </summary>
    public class CaseViewerDetailApplet : Welririx.UI.Web.InfoViewerApplet
    {
        #region Private member variables
        /// <summary>
        /// The loaded detail is registered with InitInfoViewer and stored and fetched in CompList
        /// under this one ID by every method here.
        /// </summary>
        private const string m_DETAIL_ID = "CaseDetail";
        private const string NavigationBarIdentifier = "nbDetail";
        /// <summary>
        /// DisableSaveButton passes both IDs with the same flag, so the two Save buttons are always
        /// enabled or disabled together.
        /// </summary>
        private const string SaveButtonSessionIdentifier = "saveButton";
        private const string SaveCloseButtonSessionIdentifier = "btnSaveClose";

        #endregion

        #region Public properties
        /// <summary>term source property
        /// </summary>
        protected string SessionPopupSource
        {
            // Per-instance key, e.g. instance ID "X1" gives "X1_SOURCE", so separate applet
            // instances get separate keys.
            get { return string.Concat(VContext.InstanceId, "_SOURCE"); }
        }
        #endregion


        #region Override RetrieveStateSettings
        /// <summary>
        /// Override to retrieve values from session
        /// </summary>
        /// <returns></returns>
        protected override Result RetrieveStateSettings()
        {
            // Only delegates to the base; SaveStateSettings and CleanUpStateSettings below do the
            // same, as this applet keeps no session values of its own.
            return base.RetrieveStateSettings();
        }

        #endregion

        /// <summary>
        /// Override to save values to session
        /// </summary>
        /// <param name="final"></param>
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
        }

        #region Override SetDefaultValues
        /// <summary>
        /// Set the applet default values
        /// </summary>
        /// <returns></returns>
        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();
            // Recursive validation is set only when the base defaults succeed; on failure the base
            // result is returned and the mode is left unchanged.
            if ((result.IsSuccess))
            {
                PageValidationMode = PageValidationMode.Recursive;
            }
            return result;
        }


        #endregion


        #region Override CleanUpStateSettings
        /// <summary>
        /// Override to clean up session values
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        }

        #endregion


        /// <summary>
        /// Queues one disable command per button and adds both results into the returned Result.
        /// Callers pass !HasAccess("Update", detail): true disables both buttons, false re-enables
        /// them.
        /// </summary>
        private Result DisableSaveButton(bool disable)
        {
            Result result = Result.Success;
            result += Page.AddCommand(new CmdSetInternalButtonDisabled(SaveButtonSessionIdentifier, disable));
            result += Page.AddCommand(new CmdSetInternalButtonDisabled(SaveCloseButtonSessionIdentifier, disable));
            return result;
        }


        /// <summary>
        /// Called from the parent to set up this applet's initial values
        /// </summary>
        /// <param name="vals"></param>
        /// <returns></returns>
        public override Result InitView(object vals)
        {
            Result result = Result.Success;
            InitInfoViewer(vals, m_DETAIL_ID);
            try
            {
                ICaseDetail detail = (ICaseDetail)NewComponent("Welririx.CDR.CodeEnforcement.CaseDetail");
                if (detail != null)
                {
                    // vals carries the detail key as text, e.g. 42 or "42" becomes key 42. Text
                    // that is not an integer makes int.Parse throw, and the catch shows it in an
                    // error box.
                    detail.CaseDetailKey = int.Parse(vals.ToString());
                    result = detail.LoadByKey();
                    if (result.IsSuccess)
                    {
                        // Only a loaded detail is stored and the window opened, so later lookups
                        // by this ID find a loaded record. A failed load returns its Result and
                        // opens nothing.
                        CompList.Add(detail, m_DETAIL_ID);
                        OpenWindow(PagePath + "/CaseViewerDetail.aspx", 685, 536);
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }

        /// <summary>
        /// Fetches the detail stored by InitView and sets the Save buttons from its Update access.
        /// Any exception from the lookup or the access check goes to an error box, and
        /// base.InitialLoad still runs afterwards.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            try
            {
                ICaseDetail detail = (ICaseDetail)CompList.GetByID(m_DETAIL_ID);
                result += DisableSaveButton(!HasAccess("Update", detail));
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            result += base.InitialLoad();
            return result;
        }


        /// <summary>
        /// Called when previous button is clicked in case detail list is clicked
        /// </summary>
        /// <param name="val"></param>
        /// <param name="windowClosed"></param>
        /// <returns></returns>
        public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            Result result = Result.Success;
            ICaseDetail detail = (ICaseDetail)CompList.GetByID(m_DETAIL_ID);
            if (detail != null)
            {
                // A non-empty val clears the agency children before the base call and triggers the
                // refresh below. With a null or empty val, only the base method runs.
                if (val != null && val.ToString().Length > 0)
                {
                    result += detail.ClearAgencyChildren();
                }
                //Invoke Base method - sets the real details
                result += base.InfoPreviousButtonClicked(val, windowClosed);
                //swap out the tabs
                if (val != null && val.ToString().Length > 0)
                {
                    // Context data reaches the window first. Only if that succeeds are the tabs
                    // and comments rebuilt and the Save buttons re-checked against the new
                    // record's access.
                    result += base.ToWindow(VContext.Data);
                    if (result.IsSuccess)
                    {
                        Rule_swpDetails();
                        OnSelectComments();
                        result += DisableSaveButton(!HasAccess("Update", detail));
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// Called when the next button is clicked on the case detail list
        /// </summary>
        /// <param name="val"></param>
        /// <param name="windowClosed"></param>
        /// <returns></returns>
        public override Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            // Mirrors InfoPreviousButtonClicked step for step; keep the two in step when changing
            // either.
            Result result = Result.Success;
            ICaseDetail detail = (ICaseDetail)CompList.GetByID(m_DETAIL_ID);
            if (detail != null)
            {
                if (val != null && val.ToString().Length > 0)
                {
                    result += detail.ClearAgencyChildren();
                }
                //Invoke Base method - sets the real details
                result += base.InfoNextButtonClicked(val, windowClosed);
                //swap out the tabs    
                if (val != null && val.ToString().Length > 0)
                {
                    result += base.ToWindow(VContext.Data);
                    if (result.IsSuccess)
                    {
                        Rule_swpDetails();
                        OnSelectComments();
                        result += DisableSaveButton(!HasAccess("Update", detail));
                    }

                }
            }
            return result;
        }


        /// <summary>
        /// Determines whether the user has access to this Case Detail Type
        /// </summary>
        /// <param name="UpdateView"></param>
        /// <param name="dtl"></param>
        /// <returns></returns>
        public bool HasAccess(string UpdateView, ICaseDetail dtl)
        {
            // Both paths must be granted. For example, "Update" with case status "OPEN" gives CDR
            // / Code Enforcement / Status Codes / Case Detail / Update / Status / OPEN.
            bool hasAccess = false;
            IList<string> IdPath = new List<string>();
            IdPath.Add("CDR");
            IdPath.Add("Code Enforcement");
            IdPath.Add("Status Codes");
            IdPath.Add("Case Detail");
            IdPath.Add(UpdateView);
            IdPath.Add("Status");
            IdPath.Add(dtl.Case.CaseInfoStatus.Code);
            IList<string> AccessPath;
            // The access item's path has its last element swapped for UpdateView, e.g. [A, B, C]
            // with "View" becomes [A, B, View].
            Result result = CurrentUser.GetAccessPath(dtl.CaseDetailType.AccessItem.AccessId, out AccessPath);
            if (result.IsSuccess)
            {
                int lastindex = AccessPath.Count - 1;
                AccessPath.RemoveAt(lastindex);
                AccessPath.Add(UpdateView);
                if( CurrentUser.HasAccess(AccessPath) && CurrentUser.HasAccess(IdPath))
                    hasAccess = true;
            }
            else
            {
                // When the path cannot be read, the user sees the failure and false is returned.
                // Callers then disable saving, skip extensions and hide comments.
                OpenMessageBox("There was a problem getting the access id from the case detail type. " + result.Description);
            }
            return hasAccess;
        }

        #region Rules
        /// <summary>
        /// Swaps in the Case Detail tab
        /// </summary>
        /// <returns></returns>
        public Result Rule_swpDetails()
        {
            Result result = Result.Success;
            string navigationBarID = "tbDetail";

            // Loads the detail tab control into tpViewerDetail under tbDetail. Extensions are
            // considered only if this succeeds.
            result += FillTab(GetDecoratedName("tpViewerDetail"), navigationBarID, PagePath + "/CaseViewerDetailsTab.ascx");
            if (result.IsSuccess)
            {
                ICaseDetail detail = (ICaseDetail)CompList.GetByID(m_DETAIL_ID);
                // Extensions apply only to detail types with a non-empty class name and only with
                // View access. Otherwise the tab keeps just its base control.
                if (detail.CaseDetailType.ClassName.Length > 0)
                {
                    ArrayList classNames = new ArrayList();
                    classNames.Add(detail.CaseDetailType.ClassName);
                    if (HasAccess("View", detail))
                    {
                        AgencyPageExtensionColl pageExtensions;
                        result = ServerApplication.GetPageExtensionCollection(classNames, out pageExtensions);
                        if (pageExtensions != null)
                        {
                            // The container is tagged with this applet's instance ID and moniker
                            // before the extensions are added into it.
                            object control = FindControl("UserControlUcc");
                            if (control != null)
                            {
                                UserControlContainer uccLogin = control as UserControlContainer;
                                uccLogin.AppletId = VContext.InstanceId;
                                uccLogin.AppletMoniker = "Welririx.CDR.CodeEnforcement.CaseViewerDetailApplet";
                                result += ServerControlUtils.AddPageExtensionCollection(pageExtensions, "CaseViewerDetail.aspx", (Control)control);
                            }
                        }
                    }

                }
            }
            return result;
        }

        public Result Rule_swpComments()
        {
            Result result = Result.Success;
            string navigationBarID = "tbComment";
            // Uses the same tpViewerDetail tab page as Rule_swpDetails, but with the comments
            // control under tbComment.
            result += FillTab(GetDecoratedName("tpViewerDetail"), navigationBarID, PagePath + "/CaseViewerDetailCommentsTab.ascx");
            return result;
        }

        /// <summary>
        /// Shows comments only with View access to the current detail. It looks for the control
        /// directly, then by decorated name through SetControlAttribute. Failing both, it loads the
        /// comments tab and runs again so the new control gets the same visibility.
        /// </summary>
        public Result OnSelectComments()
        {
            Result result = Result.Success;
            ICaseDetail detail = (ICaseDetail)CompList.GetByID(m_DETAIL_ID);

            object comment = this.FindControl("hcComments");
            HTMLComments cmts = comment as HTMLComments;


            if (cmts != null)
            {
                cmts.Visible = HasAccess("View", detail);
            }
            else
            {
                string nControlName = GetDecoratedName("hcComments");
                if (nControlName != null)
                    result += SetControlAttribute(nControlName, "visible", HasAccess("View", detail));
                else
                {
                    Rule_swpComments();
                    OnSelectComments();
                }

            }

            return result;

        }

        public Result OnClickSaveAndClose()
        {
            Result result = Result.Success;
            // OnSave compares its first argument with this marker to decide whether to close after
            // saving.
            result += OnSave("Save&Close");

            return result;
        }

        /// <summary>
        /// Nothing is saved when page validation fails, and Success is returned. The close step
        /// runs only when the first argument reads Save&amp;Close.
        /// </summary>
        public Result OnSave(params object[] objValues)
        {
            Result result = Result.Success;
            //validate controls
            if (ValidatePageControls())
            {

                ICaseDetail detail = (ICaseDetail)CompList.GetByID(m_DETAIL_ID);
                if (detail != null)
                {
                    string key = NullDefault.StringDefault;
                    if (objValues != null && objValues.Length > 0)
                    {
                        key = Converter.CastToString(objValues[0]);
                    }
                    // The detail is updated first, then the case is moved to its next state, then
                    // DefaultSaveRule runs. A failure at any step skips the rest and leaves
                    // IsClean unset.
                    result = detail.UpdateCaseDetail();
                    if (result.IsSuccess)
                    {
                        // The case is loaded here if needed before ProcessNextState runs on it.
                        if (!detail.Case.IsLoaded)
                        {
                            detail.Case.Load();
                        }
                        result += detail.Case.ProcessNextState();
                        if (result.IsSuccess)
                        {
                            result = this.DefaultSaveRule();
                        }
                    }
                    if (result.IsSuccess)
                        IsClean = true;
                    if ((result.IsSuccess) && (key.Equals("Save&Close")))
                    {
                        // Only a CaseViewerApplet parent is asked to reload; the modal view closes
                        // either way.
                        if (this.ParentDelegate != null && ParentDelegate.Moniker =="Welririx.CDR.CodeEnforcement.CaseViewerApplet")
                        {
                            result += CallParentDelegate("OnCaseReload", null);
                        }
                        result += CloseModalView();
                    }
                }
            }

            return result;

        }

        /// <summary>
        /// Closes without saving, still sending the same reload request to a CaseViewerApplet
        /// parent as Save &amp; Close does.
        /// </summary>
        public Result OnClose()
        {
            Result result = Result.Success;

            if (this.ParentDelegate != null && ParentDelegate.Moniker == "Welririx.CDR.CodeEnforcement.CaseViewerApplet")
            {
                result += CallParentDelegate("OnCaseReload", null);
            }
            result += CloseModalView();

            return result;
        }

        #endregion






    }
}
