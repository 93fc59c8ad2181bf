/*
 * Part of the applet that starts a code-enforcement case. It handles group (bulk) adding of linked
 * cases through a child applet and its close callback, clears site, associated-site and contact
 * data from the case component, builds constraint-validation lists for each tab, and loads and
 * validates the tab pages. The methods share the case component fetched from CompList by m_CDRCASE
 * and applet state values such as "htPropKeys", "isGroup", "TabPageState", m_CurrentTab and
 * DATAMINERFLAG. OnGroupAdd sets GroupAddPending and OnGroupAddClosed clears it, and
 * OnAfterSaveClose will not close the view while it is set. The tab-select handlers use the
 * TabPageState flags so that each tab's constraints are applied once per load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Welririx.Common;
using Welririx.Core;
using Welririx.Core.Diagnostics;
using Welririx.CDR;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.Business;
using Welririx.Environment.Services;
using Welririx.UI.Web.Validation;

using Welririx.CDR.Product;
using Welririx.AssetManagement;
using ReGex = System.Text.RegularExpressions.Regex;

using Home;


namespace Welririx.CDR.CodeEnforcement
{
    public partial class CreateCodeEnforcementApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
    {
        #region BulkAdd

        /// <summary>
        /// The dKey argument is only a fallback. When the gdApplication grid has a selected row,
        /// the product key and family are read from the first selected row instead. dKey is cast
        /// before the try block, so it must be a boxed int. Other failures are returned as an error
        /// Result and are not thrown.
        /// </summary>
        public Result OnZoomLinkedApp(object dKey)
        {
            Result res = Result.Success;
            int prodKey = (int)dKey;
            try
            {
                GridState gridState = (GridState)GetControlValue(this.GetDecoratedName("gdApplication"));
                if ((gridState != null) && (gridState.SelectedRows.Count > 0))
                {
                    // For example, if the first selected row holds gcApProdKey 57 and the Case
                    // family, the viewer opens for 57 whatever dKey was.
                    prodKey = (int)gridState.SelectedRows[0].Cells["gcApProdKey"].Value;
                    short familyEnum = (short)gridState.SelectedRows[0].Cells["gcFamilyEnum"].Value;

                    switch (familyEnum)
                    {
                        // Only the Case family is handled here; any other family value does
                        // nothing and the method returns Success.
                        case (short)CDRProductFamily.Case:   // Case
                            // Keys of 1 or less are treated as no record, the same convention the
                            // key checks in the rest of this file use.
                            if (prodKey > 1)
                                this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseViewerApplet", null, new object[] {prodKey} );
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                res = new Result(-1, ResultSeverity.Error, ex);
            }
            return res;
        }

        /// <summary>
        /// Loads the case, makes sure a "htPropKeys" hashtable exists in state, and opens the
        /// bulk-add child applet with the case key, that hashtable, the "isGroup" flag and true.
        /// OnGroupAddClosed is registered as the callback.
        /// </summary>
        public Result OnGroupAdd()
        {
            Result res = Result.Success;
            var oCase = (ICase)CompList.GetByID(m_CDRCASE);

            // load case component by key
            res = oCase.LoadByKey();

            // When the key is 1 or less, no child applet opens, and res still holds the LoadByKey
            // result that decides GroupAddPending below.
            if ((oCase != null) && (oCase.CaseKey > 1))
            {
                try
                {
                    // The hashtable is created only once and then reused, so keys gathered by an
                    // earlier group add are handed back to the child applet on later calls.
                    if (this.GetStateValue("htPropKeys") == null)
                    {
                        // create and save hashtable to state for consistency
                        Hashtable ht = new Hashtable();
                        this.SaveStateValue("htPropKeys", ht);
                    }

                    // invoke bulk add applet
                    res = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseBulkAddApplet",
                        new EventDelegate(OnGroupAddClosed),
                        new object[] { oCase.CaseKey, (Hashtable)this.GetStateValue("htPropKeys"), 
                            (bool)this.GetStateValue("isGroup"), true });
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            // GroupAddPending blocks OnAfterSaveClose until the bulk-add callback clears it.
            if (res.IsSuccess)
                GroupAddPending = true;

            return res;
        }

        /// <summary>
        /// obj[0] identifies the list and is compared with m_CDRCASE. Each remaining element is a
        /// product key that is cast to int and added to the linked-application collection under the
        /// Case family. Any other identifier leaves prodFamily at 0, and nothing is added. For
        /// example, {m_CDRCASE, 101, 102} adds 101 and 102.
        /// </summary>
        public Result OnGroupAddClosed(params object[] obj)
        {
            var res = Result.Success;
            // This is cleared before any other work, so the view can be closed afterwards even if
            // the rest of the callback fails.
            GroupAddPending = false;
            try
            {
                var listKeys = obj[0].ToString();

                // get the related link collection from component repo
                IApplicationRelatedLinkCollection coll = (IApplicationRelatedLinkCollection)CompList.GetByID(m_LINKEDAPPS);
                CDRProductFamily prodFamily = (listKeys == m_CDRCASE) ? CDRProductFamily.Case : 0;
                if ((prodFamily != 0) && (coll != null))
                {
                    // The loop starts at 1 because index 0 carries the list identifier, not a key.
                    for (int i = 1; i < obj.Length; i++)
                        coll.Add((int)obj[i], prodFamily);

                    // On the first callback the bulk-add view is swapped in and the flag is set.
                    // Later callbacks only refresh the existing grid, so the newly added links
                    // show up there.
                    if (BulkAddGridFlag)
                    {
                        GridState gridState = (GridState)GetControlValue(this.GetDecoratedName("gdApplication"));
                        if (gridState != null)
                            gridState.Refresh(true);
                    }
                    else
                    {
                        BulkAddGridFlag = true;

                        // The view swapped in depends on the "CDR Billing" server license; without
                        // it the plain bulk-add cases view is used.
                        if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                            res += this.SwapView("uccBulkAddCases", PagePath + "/CaseBulkAddCasesBilling.ascx");
                        else
                            res += this.SwapView("uccBulkAddCases", PagePath + "/CaseBulkAddCases.ascx");
                    }
                }
            }
            catch (Exception ex)
            {                
                // Exceptions are shown to the user instead of being returned, so res can still
                // report Success after a failure.
                OpenErrorBox(ex);
            }

            return res;
        }

        /// <summary>
        /// Refuses to close while a group add is still open and shows a warning instead; otherwise
        /// the view closes. Either way it returns Success.
        /// </summary>
        public Result OnAfterSaveClose()
        {
            Result res = Result.Success;
            if (GroupAddPending)
                OpenMessageBox("Group Add is pending. Complete or close Group Add",
                    CmdShowMessageBox.MessageBoxType.Warning);

            else
                CloseView();
            return res;
        }

        #endregion BulkAdd

        #region Clear Information

        /// <summary>
        /// This overload clears the child applets but keeps them attached.
        /// </summary>
        private Result ClearAllSiteInformation()
        {
            return ClearAllSiteInformation(false);
        }

        /// <summary>
        /// Clears the asset-control and address child applets, optionally removes them, and then
        /// empties every location part of the case and the linear offsets. It then resets
        /// PrimaryFromEntry and clears the linked location. res is overwritten at each step, so the
        /// result returned is that of ClearLinkedLocation whenever the case exists.
        /// </summary>
        private Result ClearAllSiteInformation(bool bRemoveChild)
        {
            Result res = Result.Success;
            var oCase = (ICase)CompList.GetByID(m_CDRCASE);

            if (oCase != null)
            {
                // Clear Asset Control child applet
                VisualDelegate vd = this.FindChildContaining("Welririx.AssetManagement.AssetControl_");
                if (vd != null)
                {
                    // The clear call runs before RemoveChild, so the child resets its own state
                    // while it is still attached.
                    res = CallChildApplet(vd, "ClearAssetControl");
                    if (bRemoveChild)
                        RemoveChild(vd.AppletID);
                }

                // Clear Full Address child applet
                vd = this.FindChild("Welririx.Property.AddressFullApplet");
                if (vd != null)
                {
                    res = CallChildApplet(vd, "ClearAddress");
                    if (bRemoveChild)
                        RemoveChild(vd.AppletID);
                }

                // Clear Case Cache properties
                oCase.Address.Clear();
                oCase.Parcel.Clear();
                oCase.Property.Clear();
                oCase.Asset.Clear();
                oCase.BuildingFloor.Clear();
                oCase.BuildingRoom.Clear();

                // Clear location offsets
                oCase.LinearFromFeet = 0;
                oCase.LinearFromMeters = 0;
                oCase.LinearToFeet = 0;
                oCase.LinearToMeters = 0;

                // From Entry Flag
                PrimaryFromEntry = true;

                // Clear Linked Location
                res = ClearLinkedLocation();
            }

            return res;
        }

        /// <summary>
        /// Removes only the associated properties whose isLinkedLocation is false, so
        /// linked-location entries stay on the case. They are first copied into a separate
        /// collection, which means the case collection is never changed while it is being
        /// enumerated. The result returned is that of the last Remove, or Success if nothing
        /// matched.
        /// </summary>
        private Result ClearAllAssocSites()
        {
            Result res = Result.Success;
            var oCase = (ICase)CompList.GetByID(m_CDRCASE);

            if (oCase != null)
            {
                IAssociatedPropertyCollection col = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.CodeEnforcement.AssociatedPropertyCollection", CurrentUser);
                foreach (IAssociatedProperty ap in oCase.AssociatedProperties)
                {
                    if (!ap.isLinkedLocation)
                    {
                        col.Add(ap);
                    }
                }
                foreach (IAssociatedProperty ap in col)
                {
                    res = oCase.AssociatedProperties.Remove(ap);
                }
            }

            return res;
        }

        /// <summary>
        /// Uses the same copy-then-remove pattern to empty all case contacts. The result returned
        /// is that of the last Remove, or Success when there were no contacts.
        /// </summary>
        private Result ClearAllContacts()
        {
            Result res = Result.Success;
            var oCase = (ICase)CompList.GetByID(m_CDRCASE);

            if (oCase != null)
            {
                ICaseContactCollection col = (ICaseContactCollection)NewComponent("Welririx.CDR.CodeEnforcement.CaseContactCollection", CurrentUser);
                foreach (ICaseContact p in oCase.CaseContacts)
                {
                    col.Add(p);
                }
                foreach (ICaseContact p in col)
                {
                    res = oCase.CaseContacts.Remove(p);
                }
            }

            return res;
        }

        #endregion Clear Information


        #region ApplyConstraint

        /// <summary>
        /// Add property info to Validation Lists
        /// </summary>
        private void AddToValidationList(Hashtable[] ValidationErrorList, int ndx, eValidationErrors error, string msg, string desc)
        {
            // ValidationErrorList is three parallel hashtables that share one index: [0] holds the
            // error kind, [1] the message and [2] the description. Hashtable.Add throws on a
            // duplicate key, so each index may be used only once across the checks.
            ValidationErrorList[0].Add(ndx, error);
            ValidationErrorList[1].Add(ndx, msg);
            ValidationErrorList[2].Add(ndx, desc);
        }

        /// <summary>
        /// Checks seven case-information fields. For each one it reads the constraint setting, and
        /// if the field is required and its control is empty, it appends an entry. Indexes start at
        /// the current count, so new entries follow any added by earlier checks. Setting lookups
        /// are added into res, and once res fails, each later check is skipped because it tests
        /// res.IsSuccess. The method returns false if any entry was added.
        /// </summary>
        private bool CheckConstraintOnCaseInformationTab(Hashtable[] ValidationErrorList, ICase oCase, ref Result res)
        {
            bool retVal = true;
            CDRConstraintsEnum cnstTypeConst = 0;
            int ndx = ValidationErrorList[0].Count;

            // Expire Date
            res += GetConstraintSetting(CDRConstraintControlEnum.CreateCaseExpireDate, out cnstTypeConst);
            // The expire date counts as missing unless it is strictly later than
            // NullDefault.DateTimeDefault. The control value must be a DateTime, because it is
            // unboxed directly.
            if (res.IsSuccess && (cnstTypeConst == CDRConstraintsEnum.ConstraintRequired) && (!((DateTime)GetControlValue(this.GetDecoratedName("EBExpireDateTime")) > NullDefault.DateTimeDefault)))
            {
                // The localized message is used when it exists, and the literal text below is used
                // only when the string lookup finds no data.
                string msg = "";
                Result tmpRes = LoadLocalString(ref msg, "InvldExpireDate");
                if (tmpRes.IsNoDataFound)
                {
                    msg = "Expire Date is required";
                }
                AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, msg, "");
                retVal = false;
            }
            // Case Group
            res += GetConstraintSetting(CDRConstraintControlEnum.CreateCaseGroup, out cnstTypeConst);
            // The control value is cast to string and its Length is read, so the control must
            // return a non-null string. The same applies to the other text fields below.
            if (res.IsSuccess && (cnstTypeConst == CDRConstraintsEnum.ConstraintRequired) && (((string)GetControlValue(this.GetDecoratedName("EBCaseGroup"))).Length <= 0))
            {
                string msg = "";
                Result tmpRes = LoadLocalString(ref msg, "InvldCaseGroup");
                if (tmpRes.IsNoDataFound)
                {
                    msg = "Case Group is required";
                }
                AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, msg, "");
                retVal = false;
            }

            // Priority
            res += GetConstraintSetting(CDRConstraintControlEnum.CreateCasePriority, out cnstTypeConst);
            if (res.IsSuccess && (cnstTypeConst == CDRConstraintsEnum.ConstraintRequired) && (((string)GetControlValue(this.GetDecoratedName("EBPriority"))).Length <= 0))
            {
                string msg = "";
                Result tmpRes = LoadLocalString(ref msg, "InvldPriority");
                if (tmpRes.IsNoDataFound)
                {
                    msg = "Priority is required";
                }
                AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, msg, "");
                retVal = false;
            }

            // Resolution Code
            res += GetConstraintSetting(CDRConstraintControlEnum.CreateResolutionCode, out cnstTypeConst);
            if (res.IsSuccess && (cnstTypeConst == CDRConstraintsEnum.ConstraintRequired) && (((string)GetControlValue(this.GetDecoratedName("EBResolutionCode"))).Length <= 0))
            {
                string msg = "";
                Result tmpRes = LoadLocalString(ref msg, "InvldResolutionCode");
                if (tmpRes.IsNoDataFound)
                {
                    msg = "Resolution Code is required";
                }
                AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, msg, "");
                retVal = false;
            }

            // Source
            res += GetConstraintSetting(CDRConstraintControlEnum.CreateCaseSource, out cnstTypeConst);
            if (res.IsSuccess && (cnstTypeConst == CDRConstraintsEnum.ConstraintRequired) && (((string)GetControlValue(this.GetDecoratedName("EBSource"))).Length <= 0))
            {
                string msg = "";
                Result tmpRes = LoadLocalString(ref msg, "InvldSource");
                if (tmpRes.IsNoDataFound)
                {
                    msg = "Source is required";
                }
                AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, msg, "");
                retVal = false;
            }

            // Case Name
            res += GetConstraintSetting(CDRConstraintControlEnum.CreateCaseName, out cnstTypeConst);
            if (res.IsSuccess && (cnstTypeConst == CDRConstraintsEnum.ConstraintRequired) && (((string)GetControlValue(this.GetDecoratedName("EBCaseName"))).Length <= 0))
            {
                string msg = "";
                Result tmpRes = LoadLocalString(ref msg, "InvldCaseName");
                if (tmpRes.IsNoDataFound)
                {
                    msg = "Case Name is required";
                }
                AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, msg, "");
                retVal = false;
            }

            // Comments
            res += GetConstraintSetting(CDRConstraintControlEnum.CreateCaseComments, out cnstTypeConst);
            // Comments are read from the hcComments control, unlike the other fields, which use
            // EB-prefixed controls.
            if (res.IsSuccess && (cnstTypeConst == CDRConstraintsEnum.ConstraintRequired) && (((string)GetControlValue(this.GetDecoratedName("hcComments"))).Length <= 0))
            {
                string msg = "";
                Result tmpRes = LoadLocalString(ref msg, "InvldComments");
                if (tmpRes.IsNoDataFound)
                {
                    msg = "Comments is required";
                }
                AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, msg, "");
                retVal = false;
            }
                        
            return retVal;
        }

        /// <summary>
        /// With the "CDR Billing" license, a contact flagged as responsible account holder is
        /// always required, whatever the constraint settings say. After that the Contact constraint
        /// is checked. For example, if billing is licensed, there is no holder, Contact is required
        /// and there are zero contacts, the method adds two entries, at ndx and ndx+1.
        /// </summary>
        private bool CheckConstraintOnContactTab(Hashtable[] ValidationErrorList, ICase oCase, ref Result res)
        {
            bool retVal = true;
            CDRConstraintsEnum cnstTypeConst = 0;
            int ndx = ValidationErrorList[0].Count;

            // Debtor/Responsible account holder
            if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
            {
                ICaseContact caseContact = null;

                caseContact = oCase.CaseContacts.Cast<ICaseContact>().FirstOrDefault(x => x.IsRespAccountHolder == true);
                if (caseContact == null)
                {
                    string message = LoadLocalString("AccountHolderRequired", this.GetType().BaseType);

                    AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, message, "");
                    retVal = false;
                }
            }

            // Contact
            res += GetConstraintSetting(CDRConstraintControlEnum.CreateCaseContact, out cnstTypeConst);
            if (res.IsSuccess && (cnstTypeConst == CDRConstraintsEnum.ConstraintRequired) && (oCase.CaseContacts.Count <= 0))
            {
                string msg = "";
                Result tmpRes = LoadLocalString(ref msg, "ReqdContact");
                if (tmpRes.IsNoDataFound)
                {
                    msg = "Contact is required";
                }
                // ndx is not incremented here because this is the last entry this method can add.
                AddToValidationList(ValidationErrorList, ndx, eValidationErrors.ConstraintError, msg, "");
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// The primary site counts as present when any one of the address, asset, parcel or
        /// property keys is above 1. For example, AddressKey 1, AssetKey 1 and ParcelKey 350
        /// satisfy the check. The entries use PrimarySiteError and AssociatedSiteError so they can
        /// be told apart from generic constraint errors.
        /// </summary>
        private bool CheckConstraintOnSiteTab(Hashtable[] ValidationErrorList, ICase oCase, ref Result res)
        {
            bool retVal = true;
            CDRConstraintsEnum cnstPrimSite = 0,
                               cnstAssocSite = 0;

            int ndx = ValidationErrorList[0].Count;

            // Primary Site
            res += GetConstraintSetting(CDRConstraintControlEnum.CreatePrimarySite, out cnstPrimSite);
            if (res.IsSuccess && (cnstPrimSite == CDRConstraintsEnum.ConstraintRequired) 
                && (oCase.Address.AddressKey <= 1) && (oCase.Asset.AssetKey <= 1) 
                && (oCase.Parcel.ParcelKey <= 1) && (oCase.Property.PropertyKey <= 1))
            {
                string msg = "";
                Result tmpRes = LoadLocalString(ref msg, "ReqdPrimarySite");
                if (tmpRes.IsNoDataFound)
                {
                    msg = "Primary Site is required";
                }
                AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.PrimarySiteError, msg, "");
                retVal = false;
            }

            // Associate Site
            res += GetConstraintSetting(CDRConstraintControlEnum.CreateAssocSites, out cnstAssocSite);
            // The associated-site requirement is checked against oCase.AssociatedSites.
            if (res.IsSuccess && (cnstAssocSite == CDRConstraintsEnum.ConstraintRequired) && (oCase.AssociatedSites.Count <= 0))
            {
                string msg = "";
                Result tmpRes = LoadLocalString(ref msg, "ReqdAssocSite");
                if (tmpRes.IsNoDataFound)
                {
                    msg = "Associated Site is required";
                }
                
                AddToValidationList(ValidationErrorList, ndx, eValidationErrors.AssociatedSiteError, msg, "");
                retVal = false;
            }

            return retVal;
        }

        #endregion ApplyConstraint


        #region Tab Navigation

        /// <summary>
        /// Loads the SwapView for the Site Tab.
        /// </summary>
        public Result Rule_swpSites(params object[] keys)
        {
            // Fills the sites tab, captures the control-ID decorator once, adds the asset choice
            // when HasAsset is set, and then selects PrimarySite in the dropdown. Only the FillTab
            // result is returned; the later steps do not change res.
            Result res = Result.Success;
            var oCase = (ICase)CompList.GetByID(m_CDRCASE);

            // sites tab is currently being loaded
            res = FillTab("tpApplInfo", "tpgSites", PagePath + "/StartCaseSiteTab.ascx");

            // record control decorator for later use
            if (SiteTabDecorator == null)
            {
                var ctl = (UserControlContainer)FindControl("ctlInfo");
                if (ctl != null)
                {
                    // The decorator is the ClientID prefix before "ctlInfo", so "tab_x_ctlInfo"
                    // gives "tab_x_". The ClientID must contain "ctlInfo", because an IndexOf
                    // result of -1 would make Substring throw.
                    SiteTabDecorator = ctl.ClientID.Substring(0, ctl.ClientID.IndexOf("ctlInfo"));
                }
            }

            // add the asset option
            if (HasAsset)
            {
                // The "asset" choice exists in the site-type dropdown only when HasAsset is true,
                // so PrimarySite can be "asset" only in that case.
                DropDownBox ddb = (DropDownBox)FindControl("ddbSiteType");
                DropDownItem ddi = new DropDownItem();
                if ((ddb != null) && (ddi != null))
                {
                    ddi.ID = "ddiAsset";
                    ddi.Value = "asset";
                    ddi.Text = "Asset";
                    ddi.Image = "";
                    ddb.AddItem(ddi);
                }
            }

            // swap to current selection
            SetControlValue("ddbSiteType", PrimarySite);
            
            return res;
        }

        /// <summary>
        /// Loads the SwapView for the Contact Tab.
        /// </summary>
        public Result Rule_swpContacts(params object[] keys)
        {
            // Fills the contacts tab and captures its decorator the same way the sites tab does,
            // here as the ClientID prefix before "uccContactSwap".
            Result res = Result.Success;

            // contacts tab is currently being loaded
            res += FillTab("tpApplInfo", "tpgContacts", PagePath + "/StartCaseContactsTab.ascx");

            // record control decorator for later use
            if (ContactTabDecorator == null)
            {
                var ctl = (UserControlContainer)FindControl("uccContactSwap");
                if (ctl != null)
                {
                    // For example, a ClientID of "tab_y_uccContactSwap" gives "tab_y_". The
                    // ClientID must contain "uccContactSwap", or Substring throws.
                    ContactTabDecorator = ctl.ClientID.Substring(0, ctl.ClientID.IndexOf("uccContactSwap"));
                }
            }

            return res;
        }

        /// <summary>
        /// Called when navigating away from a tab or forcing a reload of the current 
        /// tab.  Current only sites tab uses this event.  All other tabs call 
        /// OnSelectXXXXXTab().
        /// </summary>
        public Result OnValidateTabPage(params object[] ids)
        {
            // ids[0] is the tab being navigated to, and with no ids the method does nothing and
            // returns Success. ValidationType is set to "Tab", which ValidatePageControls reads to
            // decide whether to check the case group. The child applets are validated first, and a
            // failure or a Stopped severity ends the method before the tab changes.
            Result res = Result.Success;

            // need to grab bits to make tab flow more natalso, so this method is extra busy
            if (ids.Length > 0)
            {
                ValidationType = "Tab";
                NextTab = (string)ids[0];

                // validate the child applets
                res = ValidateChildApplets();

                // check result before continuing
                if (!res.IsSuccess || (res.Severity == ResultSeverity.Stopped))
                    return res;

                // remove extra bits
                var oCase = (ICase)CompList.GetByID(m_CDRCASE);
                // For address and asset primary sites, the linked location is rebuilt from the
                // address key and the site grids are reloaded. Other site types skip this.
                if (oCase != null)
                {
                    // reset LL component from from Primary Location
                    if ((PrimarySite == "address") || (PrimarySite == "asset"))
                    {
                        res = FillLinkedLocation(ApplicationSiteOption.UseLocationAsLinkedLocation, oCase.Address.AddressKey);
                        if (res.IsSuccess)
                            res = LoadSitesGrids();

                        // check for primary change
                        PrimarySiteKey = string.Concat(PrimarySite, "_", oCase.Address.AddressKey);
                        // PrimarySiteKey joins the site type and address key, for example
                        // "address_2045". When it differs from LastSiteKey, DATAMINERFLAG is set
                        // to false. OnSelectWorkbenchTab runs the data miners only while that flag
                        // is false, so they run again on the next visit to the details tab.
                        if (PrimarySiteKey != LastSiteKey)
                        {
                            // disallow dataminer processing if changing primary
                            this.SaveStateValue(DATAMINERFLAG, false);
                            LastSiteKey = PrimarySiteKey;
                        }
                    }
                }

                // do control validation for the current tab only
                if (ValidatePageControls())
                {
                    // set the current tab to caller
                    res += SetCurrentTab("tpApplInfo", (string)ids[0]);
                }
            }

            return res;
        }

        /// <summary>
        /// Combines the base control validation with case-type and case-group checks. The case type
        /// is loaded into a fresh component. An expired type or a type the user cannot access marks
        /// EBCaseType invalid. The save button is enabled only for a loaded type with a key above 1
        /// that passed these checks. A failed type load throws an Exception carrying the result
        /// description.
        /// </summary>
        protected bool ValidatePageControls()
        {
            var ret = base.ValidatePageControls();
            var res = Result.Success;
            var valid = true;

            var oCase = (ICase)CompList.GetByID(m_CDRCASE);
            if (oCase != null)
            {
                ICaseType oCaseType = (ICaseType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseType", null, this.CurrentUser);

                if (oCaseType != null)
                {

                    oCaseType.CaseType = oCase.CaseType.CaseType;

                    res += oCaseType.LoadByID();
                    if (res.IsSuccess)
                    {
                        // check for Case Type's Expire date is not null
                        if (!res.IsNoDataFound)
                        {
                            System.DateTime dExpireDate = oCaseType.ExpireDate;
                            System.DateTime dTodayDate = System.DateTime.Now;

                            // Only the date parts are compared, and the comparison is >=. So a
                            // type that expires on the 10th is already expired on the 10th,
                            // whatever the time of day. An empty expire date never expires.
                            if (!Component.IsEmptyValue(dExpireDate.Date) && dTodayDate.Date >= dExpireDate.Date)
                            {
                                string msg = "Expired Case Type";
                                SetValidationMessage(this.GetDecoratedName("EBCaseType"), msg);
                                valid = false;
                            }
                            else
                                if (this.CurrentUser.HasAccess("CDR", "Code Enforcement", "Case Types", oCase.CaseType.CaseType, "Case", "Start Case", "Start Case"))
                                {
                                    res += oCase.CaseType.LoadByID();
                                }
                                else
                                {
                                    string msg = "";
                                    res += LoadLocalString(ref msg, "NoAccessCaseType");
                                    if (res.IsSuccess)
                                    {
                                        res += SetValidationMessage(this.GetDecoratedName("EBCaseType"), msg);
                                    }
                                    valid = false;
                                }
                        }

                        // Enable the save button if case type is loaded and pass the checking of expired date
                        if ((oCaseType.IsLoaded) && (oCaseType.CaseTypeKey > 1) && (valid != false))
                        {
                            res += this.Page.AddCommand(new CmdSetActionButtonAttribute("btnSave", true, "enabled", "true"));
                        }
                        else
                        {
                            res += this.Page.AddCommand(new CmdSetActionButtonAttribute("btnSave", true, "enabled", "false"));
                        }
                    }
                    else
                    {
                        throw new Exception(res.Description);
                    }
                }

                // && binds tighter than ||, so the group check runs when ValidationType is neither
                // "Tab" nor "TypeChange", or when the current tab is tpgCaseInformation and the
                // type is not "TypeChange". For example, "Tab" on tpgCaseInformation runs the
                // check, "Tab" on tpgSites skips it, and "TypeChange" always skips it.
                if (ValidationType != "Tab" && ValidationType != "TypeChange" || (string)this.GetStateValue(m_CurrentTab) == "tpgCaseInformation" && ValidationType != "TypeChange")
                {
                    // load the LOV related to case group
                    if (oCase.CaseGroup.Code.Trim() != "")
                    {
                        if (!CDRUtils.ValidateFilterCode(CDRProductFamily.Case
                                    , CDRFilterCodeGroupType.Group, oCase.CaseType.CaseType, oCase.CaseGroup.Code, this.CurrentUser))
                        {
                            string msg = "Invalid Case Group";
                            SetValidationMessage(this.GetDecoratedName("EBCaseGroup"), msg);
                            valid = false;
                        }
                    }
                }

            }


            // A failing base validation returns false even though the case checks above have
            // already run and set their messages and the save button state.
            if (ret)
            {
                return valid;
            }
            else
            {
                return false;
            }
        }

        public Result Rule_swpCaseInformation(params object[] keys)
        {
            // This only fills the tab; the constraints for this tab are applied in
            // OnSelectCaseInformationTab.
            Result res = Result.Success;

            res = res + FillTab("tpApplInfo", "tpgCaseInformation", PagePath + "/StartCaseCaseInfoTab.ascx");

            return res;
        }

        public Result Rule_swpDetails(params object[] keys)
        {
            // Fills the details tab and, when a case exists, reloads the agency detail records
            // with true. OnSelectWorkbenchTab passes false instead. res is overwritten, so the
            // reload result replaces the FillTab result when the case exists.
            Result res = Result.Success;

            // detail tab is currently being loaded
            res = this.FillTab("tpApplInfo", "tpgDetails", this.PagePath + "/StartCaseDetailsTab.ascx");

            ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
            if (oCase != null)
            {
                // reload the agency detail component
                res = ReloadAgencyDetailRecords(true);
            }

            return res;
        }

        public Result OnSelectSitesTab()
        {
            // Records the current tab and clears ContactIsLoaded, so the next visit to contacts
            // applies its constraints again. SiteIsLoaded makes the site constraints apply only
            // once until something resets it. If no TabPageState is in state, the constraints are
            // applied on every selection.
            Result res = Result.Success;

            // record new currentTab state
            this.SaveStateValue(m_CurrentTab, "tpgSites");

            // check the state for tab
            TabPageState tabs = (TabPageState)this.GetStateValue("TabPageState");
            if (tabs != null)
            {
                // update state for contact tab is not being loaded
                tabs.ContactIsLoaded = false;

                // exit if site tab is being reloaded
                if (tabs.SiteIsLoaded)
                    return res;
                
                // site tab is currently being loaded
                tabs.SiteIsLoaded = true;
            }

            // enforce site constraints
            res = ApplyConstraintOnSiteTab();

            return res;
        }

        private Result SetPrimaryContact()
        {
            // Reads PrimaryKey from the contact control child. An int sets ContactKey on the
            // primary-contact component, an IContact replaces its contact, and any other type
            // yields an error result. A null value, or a missing child or component, leaves the
            // case unchanged and returns Success.
            Result res = Result.Success;
            object keyVal = null;
            var oCase = (ICase)CompList.GetByID(m_CDRCASE);
            var oPC = (ICaseContact)CompList.GetByID(m_COMPID_PRIMARYCONTACT);

            VisualDelegate vd = this.FindChild("Welririx.Resources.ContactControlApplet");

            if ((vd != null) && (oPC != null) && (oCase != null))
            {
                // get the ui property for contact
                keyVal = GetDelegateProperty(vd, "PrimaryKey");

                // check return types
                if (keyVal != null)
                {
                    if (keyVal is int)
                    {
                        // component PrimaryContact is updated with CaseContact object
                        oPC.Contact.ContactKey = (int)keyVal;
                    }

                    else if (keyVal is Resources.IContact)
                    {
                        // component PrimaryContact is updated with CaseContact object
                        oPC.Contact = (Resources.IContact)keyVal;
                    }
                    else
                    {
                        // control doesn't process the primary contact
                        res = new Result(0, ResultSeverity.Error, "Contact information is not found.");
                    }
                    if (res.IsSuccess)
                    {
                        ICaseContact tpPC = null;
                        // Only the first contact flagged IsPrimaryContact is found and replaced.
                        foreach (ICaseContact p in oCase.CaseContacts)
                        {
                            if (p.IsPrimaryContact)
                            {
                                tpPC = p;
                                break;
                            }
                        }
                        // With a key above 1, the old primary entry is swapped for oPC, which
                        // keeps the old entry's IsAutoPopulated value. With a key of 1 or less,
                        // the old primary is only removed, so clearing the control also clears the
                        // case's primary contact.
                        if (oPC.Contact.ContactKey > 1)
                        {
                            if (tpPC != null)
                            {
                                oPC.IsAutoPopulated = tpPC.IsAutoPopulated;
                                // Remove runs before Add, so this path leaves at most one entry
                                // that was marked primary by it.
                                oCase.CaseContacts.Remove(tpPC);
                            }
                            oPC.IsPrimaryContact = true;
                            res = oCase.CaseContacts.Add(oPC);
                        }
                        else
                        {
                            if (tpPC != null)
                                oCase.CaseContacts.Remove(tpPC);
                        }
                    }
                }
            }
            return res;
        }

        public Result OnSelectContactsTab()
        {
            // Records the tab and applies the contact constraints only on the first load, guarded
            // by ContactIsLoaded. Any exception thrown while applying them becomes an error
            // Result.
            Result res = Result.Success;

            // record new currentTab state
            this.SaveStateValue(m_CurrentTab, "tpgContacts");

            // check the state for tab
            TabPageState tabs = (TabPageState)this.GetStateValue("TabPageState");
            if (tabs != null)
            {
                // exit if cantact tab is being reloaded
                if (tabs.ContactIsLoaded)
                    return res;

                // ContactsTab is currently being loaded
                tabs.ContactIsLoaded = true;
            }

            try
            {
                // apply the constraint
                res += ApplyConstraintOnContactTab(false);
            }
            catch (Exception ex)
            {
                res = new Result(-1, ResultSeverity.Error, ex);
            }

            return res;
        }

        public Result OnSelectCaseInformationTab()
        {
            // The service-request control is updated on every selection, before the loaded guard.
            // It shows the stored number, or is hidden when no number is stored. The stored value
            // must be a boxed int.
            Result res = Result.Success;

            // record new currentTab state
            this.SaveStateValue(m_CurrentTab, "tpgCaseInformation");
            if (GetDecoratedName("ebServiceRequest") != null)
            {
                if (this.GetStateValue("ServiceRequestNumber") != null)
                {
                    res += SetControlValue(GetDecoratedName("ebServiceRequest"), (int)this.GetStateValue("ServiceRequestNumber"));
                }
                else if (this.GetStateValue("ServiceRequestNumber") == null)
                {
                    res += SetControlAttribute(GetDecoratedName("ebServiceRequest"), "Visible", false);
                }
            }
            // check the state for tab
            TabPageState tabs = (TabPageState)this.GetStateValue("TabPageState");
            if (tabs != null)
            {
                // exit if required tab is being reloaded
                if (tabs.CaseInformationIsLoaded)
                    return res;

                // CaseInformationTab is currently being loaded
                tabs.CaseInformationIsLoaded = true;
            }

            // The assignment replaces res, so results from the service-request control updates
            // above are not returned.
            res = ApplyConstraintOnCaseInformationTab();

            return res;
        }

        public Result OnSelectWorkbenchTab()
        {
            // Sets IsDetailTabClicked, records the tab and reloads the agency detail records with
            // false. It then runs the data miners when DATAMINERFLAG is false. The flag is unboxed
            // to bool, so it must already be set in state.
            IsDetailTabClicked = true;
            Result res = Result.Success;

            // record new currentTab state
            this.SaveStateValue(m_CurrentTab, "tpgDetails");

            // reload the agency detail records
            res += ReloadAgencyDetailRecords(false);

            // process dataminer
            if ((bool)this.GetStateValue(DATAMINERFLAG) == false)
            {
                var oCase = (ICase)CompList.GetByID(m_CDRCASE);
                if (oCase != null)
                {
                    // The flag is set before the data miners run, so a failed run is not retried
                    // until OnValidateTabPage resets the flag after a primary-site change.
                    this.SaveStateValue(DATAMINERFLAG, true);

                    // call data miner after property is created (both the Case and it's Properties will 
                    // have valid keys at this point)
                    Result tmpRes = oCase.ProcessesDataMiners("Welririx.CDR.CodeEnforcement.CreateCodeEnforcementApplet:BeforeWorkbench", "GIS");
                    // A data-miner failure is shown in an error box and is not merged into the
                    // returned result.
                    if (!tmpRes.IsSuccess)
                        OpenErrorBox(tmpRes);
                }
            }

            // check the state for tab
            TabPageState tabs = (TabPageState)this.GetStateValue("TabPageState");
            // Nothing follows this guard, so an early return and falling through return the same
            // result; the only effect is setting DetailsIsLoaded.
            if (tabs != null)
            {
                // exit if detail tab is being reloaded
                if (tabs.DetailsIsLoaded)
                    return res;

                // detail tab is currently being loaded
                tabs.DetailsIsLoaded = true;
            }

            return res;
        }

        #endregion Tab Navigation
    }
}
