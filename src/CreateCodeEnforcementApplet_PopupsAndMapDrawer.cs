/*
 * Handles the popup callbacks, map drawer selections, contact edits, case-type search and page
 * navigation of the code enforcement case-creation applet. Shared objects live in CompList under
 * fixed ids: the case under m_CDRCASE, the primary contact and a temporary applicant collection.
 * Popups that write back into a control follow one pattern: the opener stores the calling
 * control's SourceID in session under SessionPopupSource, and the close handler reads that id,
 * removes it and sets the chosen value on that control. The case-type search loads the service
 * request whose number is held in state, loads cases sharing its request type, turns them into a
 * match-percentage table for a grid, and the next step reads the grid selection and moves to
 * StartCase.aspx. Keys of 1 or less are treated throughout as "no record".
 */
using System;
using System.Collections;
using System.Data;
using System.Xml;
using Welririx;
using Welririx.CDR;
using Welririx.CRM;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.BusinessObject;
using Welririx.Core.Data.DBO;
using Welririx.Core.Data.Paging;
using Welririx.Core.Localization;
using Welririx.Core.Utility.Converter;
using Welririx.Core.Data.Navigation;
using Welririx.Environment;
using Welririx.IVR;
using Welririx.Financial;
using Welririx.IVR.Schema;
using Welririx.Lease.QueuingInterface;
using Welririx.Network;
using Welririx.Papers;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.MessageHandler;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Virtualization;
using Welririx.User.Settings.Application;
using Welririx.Network.DAO;
using Welririx.Queuing.Interface;
using Welririx.Environment.DAO;
using Welririx.Environment.Security;
using Welririx.UI.Web.Controls.Field;
using Welririx.Core.Utility.Config;
using Welririx.UI.UserInterface;
using System.Data.SqlClient;
using Welririx.Data;
using Welririx.Property;
using Welririx.Core.Security.Derived.Users.UserSettingsPlugin;
using Welririx.LicensesSpCrEn;
using Welririx.Core.Data.Paging.DataReaderPager;
using Welririx.Property.ExcessiveNoise;
using System.Collections.Generic;
using Welririx.UI.Web.Controls.LookUpBase;
using Welririx.Core.Log;
using Welririx.Sequence;
using System.Web.UI.WebControls;
using Welririx.Core.Text.CommaSeparatedValues;
using Welririx.Keys;
using Welririx.AssetManagement;
using Welririx.Business;
using Welririx.Resources;
using Welririx.Core.Utility.Native;
using System.Web.UI;
using Welririx.Receivable;
using Welririx.Core.Format;
using Welririx.Core.Localization;
using Welririx.Data.Extensions;
using Welririx.UI.Web.Controls.Field.Client;
using Welririx.CDR;
using Welririx.Core.Data.Extensions;
using Welririx.Lib.DataContexts;
using Welririx.JobRouting;
using Welririx.UI.Web.Controls.Field.Base;
using ContactControl = Welririx.Resources.ContactControlApplet;
using System.Web;
using Welririx.CDR.CodeEnforcement;
using Welririx.Core.ConfigurationNew.Derived.Welririx8;

namespace Welririx.CDR.CodeEnforcement
{
    public partial class CreateCodeEnforcementApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
    {

        #region Event handlers

        #region OnCaseContactEditSave

        /// <summary>
        /// Replaces the case's contacts with the edited applicants held in CompList under
        /// m_COMPID_TEMPAPPLICANTS, then republishes the primary applicant and reloads the contacts
        /// grid. If either the case or the temporary collection is missing, only the grid reload
        /// runs.
        /// </summary>
        public Result OnCaseContactEditSave(params object[] args)
        {
            Result res = Result.Success;
            ICase oCase = CompList.GetById<ICase>(m_CDRCASE);
            ICaseContactCollection oTempApplicants = CompList.GetById<ICaseContactCollection>(m_COMPID_TEMPAPPLICANTS);
            if (oCase != null && oTempApplicants != null)
            {
                ICommonApplicant applicant = null;
                // The result of Clear is checked only after the temporary applicants are added, so
                // the adds run even when Clear fails.
                res = oCase.CaseContacts.Clear();
                foreach (ICaseContact oTempApplicant in oTempApplicants)
                {
                    // The back-reference to the owning case is set before each contact joins the
                    // case's collection.
                    oTempApplicant.Case = oCase;
                    oCase.CaseContacts.Add(oTempApplicant);
                }
                if (res.IsSuccess)
                {
                    res = oCase.GetPrimaryApplicant(out applicant);
                }
                if (res.IsSuccess && applicant != null)
                {
                    // Removing the old entry first keeps a single entry under the primary-contact
                    // id when the new one is added.
                    CompList.RemoveByID(m_COMPID_PRIMARYCONTACT);
                    CompList.Add(applicant, m_COMPID_PRIMARYCONTACT);
                    // A contact control child applet, if one is open, is told to load the new
                    // primary applicant's contact by its key so the form shows the same person.
                    VisualDelegate child = FindChild("Welririx.Resources.ContactControlApplet");
                    if (child != null)
                        res = CallChildApplet(child, "LoadContact", ((ICaseContact)applicant).Contact.ContactKey);
                }
                else
                {
                    // If there is no primary applicant, or the lookup failed, ResetAccountHolder
                    // clears the primary-contact entry for the case.
                    res = ResetAccountHolder(oCase, m_COMPID_PRIMARYCONTACT);
                }
                // The temporary collection is dropped so that the next edit session starts from
                // the case's saved contacts.
                CompList.RemoveByID(m_COMPID_TEMPAPPLICANTS);
            }
            // The grid reload result is combined with += so that an earlier failure is not lost.
            res += LoadContactsGrid();
            return res;
        }

        #endregion
        #region OnContactMsgContinueClick

        /// <summary>
        /// Runs when the user confirms the contact message: adds the contact being edited under
        /// m_APCASEAPL to the case's contacts, then resets the editor.
        /// </summary>
        public void OnContactMsgContinueClick()
        {
            ICaseContact oCaseContact = (ICaseContact)CompList.GetByID(m_APCASEAPL);
            ICaseContact oNewCaseContact = (ICaseContact)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseContact", null, CurrentUser);
            // Because of short-circuiting, AddToCollection runs only when the new component was
            // created and the edited contact already has a key above 1. The edit fields are
            // cleared only when the add succeeds.
            if (oNewCaseContact != null && oCaseContact.Contact.ContactKey > 1 && AddToCollection(oNewCaseContact))
            {
                oCaseContact.Clear();
                oCaseContact.Contact.Clear();
                m_bEditContact = false;
            }
            // The grid reload and the removal of applicant child applets run whether or not the
            // add happened.
            OnLoadGrid();
            RemoveApplicantChildApplets();
        }

        #endregion
        #region ValidatePrimaryContact

        /// <summary>
        /// Validates the primary contact's child control and puts the primary applicant into the
        /// case's contact list in place of the old primary, unless it is reported as a duplicate.
        /// Nothing happens if the case, the primary applicant or the scratch CaseContact component
        /// is missing.
        /// </summary>
        private Result ValidatePrimaryContact()
        {
            Result res = Result.Success;
            ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
            ICaseContact oPrimaryApplicant = (ICaseContact)CompList.GetByID(m_COMPID_PRIMARYCONTACT);
            ICaseContact oCaseContact = (ICaseContact)base.NewComponent("Welririx.CDR.CodeEnforcement.CaseContact");
            if (oCase != null && oPrimaryApplicant != null && oCaseContact != null)
            {
                string sPopName = "";
                string[] sChildPropName = new string[2];
                oPrimaryApplicant.IsPrimaryContact = true;
                // The contact control child applet counts only when it is bound to one of these
                // two property paths on the primary applicant.
                sPopName = "Welririx.Resources.ContactControlApplet";
                sChildPropName[0] = "PrimaryApplicant.Contact.ContactKey";
                sChildPropName[1] = "PrimaryApplicant.Contact";
                if (ChildDelegates.Count > 0)
                {
                    foreach (VisualDelegate cd in ChildDelegates)
                    {
                        if (cd.Moniker == sPopName)
                        {
                            if (cd.Bind == sChildPropName[0] || cd.Bind == sChildPropName[1])
                            {
                                // On a successful validation, the child's PrimaryKey is written
                                // back into the bound property. A failed validation stops the
                                // search and skips all later steps through res.
                                res = CallChildApplet(cd, "OnValidate");
                                if (!res.IsSuccess) break;
                                SetComponentProperty(cd.Bind, GetDelegateProperty(cd, "PrimaryKey"));
                                break;
                            }
                        }
                    }
                }

                bool bDuplicate = false;
                if (res.IsSuccess)
                {
                    // The key of the existing primary contact is copied onto the applicant before
                    // the duplicate check. This lets CheckDuplicateContact treat a match against
                    // the old primary row differently from a match against another contact.
                    foreach (ICaseContact item in oCase.CaseContacts)
                    {
                        if (item.IsPrimaryContact)
                        {
                            oPrimaryApplicant.CaseContactKey = item.CaseContactKey;
                            break;
                        }
                    }
                    bDuplicate = CheckDuplicateContact(oPrimaryApplicant);

                    if (bDuplicate)
                    {
                        // A duplicate adds a warning result and leaves the case's contacts
                        // unchanged, because both the removal and the add below are skipped.
                        res += new Result((int)ResultValue.CDR_COMMON_DUPLICATE_APPLICANT, ResultSeverity.Warning, "Duplicate Applicant");
                    }
                    else
                    {
                        // The scratch component is cleared and then replaced by the existing
                        // primary contact, if there is one. With no existing primary, the key
                        // check below runs against the cleared scratch component.
                        oCaseContact.Clear();
                        foreach (ICaseContact item in oCase.CaseContacts)
                        {
                            if (item.IsPrimaryContact)
                            {
                                oCaseContact = item;
                                break;
                            }
                        }
                        if (oCaseContact.Contact.ContactKey > 1)
                        {
                            // The old primary is removed only when it refers to a saved contact,
                            // meaning one with a key above 1.
                            res += oCase.CaseContacts.Remove(oCaseContact);
                        }
                    }
                }
                if (res.IsSuccess && !bDuplicate)
                {
                    oPrimaryApplicant.IsPrimaryContact = true;
                    // An applicant with no contact key, meaning 1 or less, is not added, so an
                    // empty primary contact never enters the collection.
                    if (oPrimaryApplicant.Contact.ContactKey > 1)
                        oCase.CaseContacts.Add(oPrimaryApplicant);
                }
            }
            return res;
        }

        #endregion
        #region OnMapDrawerSetLocation

        /// <summary>
        /// Receives a single location picked in the map drawer and makes it the case's site. Only a
        /// loaded component with an Int32 primary key above 1 is used. The site information is
        /// cleared first, and the matching case sub-object's key and the ddbSiteType dropdown are
        /// then set.
        /// </summary>
        public Result OnMapDrawerSetLocation(IComponent SelectedComp)
        {
            Result res = Result.Success;
            ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
            string sControlName;
            if (oCase != null)
            {
                if (SelectedComp != null && SelectedComp.IsLoaded && (SelectedComp.PrimaryKey is Int32) && Welririx.Core.Converter.CastToInt(SelectedComp.PrimaryKey) > 1)
                {
                    res = ClearAllSiteInformation();
                    if (res.IsSuccess)
                    {
                        sControlName = GetDecoratedName("ddbSiteType");
                        // The type checks run in order and the first match wins. Assets are
                        // accepted only when HasAsset is true; any other component type sets no
                        // key and no dropdown value.
                        if (SelectedComp is IAddress)
                        {
                            oCase.Address.PrimaryKey = SelectedComp.PrimaryKey;
                            res = SetControlValue(sControlName, "address");
                        }
                        else if (SelectedComp is IParcel)
                        {
                            oCase.Parcel.PrimaryKey = SelectedComp.PrimaryKey;
                            res = SetControlValue(sControlName, "parcel");
                        }
                        else if (SelectedComp is IPropertyInformation)
                        {
                            oCase.Property.PrimaryKey = SelectedComp.PrimaryKey;
                            res = SetControlValue(sControlName, "property");
                        }
                        else if (SelectedComp is IBaseAsset && HasAsset)
                        {
                            oCase.Asset.PrimaryKey = SelectedComp.PrimaryKey;
                            res = SetControlValue(sControlName, "asset");
                        }

                        // The site rule and linked-location fill run after any successful clear,
                        // even when no type branch matched.
                        OnSelectSiteRule();
                        FillLinkedLocation();
                    }
                }
            }
            else
            {
                OpenMessageBox("Unable to get Case from the CompList.");
            }

            // This runs even when no case was found. Setting both flags to false makes the site
            // and contact tabs reload their data the next time they are shown.
            TabPageState tabState = (TabPageState)GetStateValue("TabPageState");
            if (tabState != null)
            {
                tabState.SiteIsLoaded = false;
                tabState.ContactIsLoaded = false;
            }


            // The user is returned to the sites or contacts tab if that was the active tab. Any
            // other tab value leaves the tab control unchanged.
            string currentTab = (string)GetStateValue(m_CurrentTab);
            if (currentTab != null)
            {
                switch (currentTab)
                {
                    case "tpgSites":
                        SetCurrentTab(GetDecoratedName("tpApplInfo"), "tpgSites");
                        break;
                    case "tpgContacts":
                        SetCurrentTab(GetDecoratedName("tpApplInfo"), "tpgContacts");
                        break;
                }
            }
            return res;
        }

        #endregion
        #region OnMapDrawerSetLocationXY

        /// <summary>
        /// Stores the map coordinates on the case. It always returns Success, including when no
        /// case is in CompList.
        /// </summary>
        public Result OnMapDrawerSetLocationXY(double X, double Y)
        {
            Result res = Result.Success;
            ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
            if (oCase != null)
            {
                oCase.XCoordinate = X;
                oCase.YCoordinate = Y;
            }
            return res;
        }

        #endregion
        #region OnSelectFromMapDrawer

        /// <summary>
        /// Turns each component picked in the map drawer into a new associated property. Each one
        /// is sent through OnAssocPopupClosed, the same handler that receives an association
        /// popup's result, as a one-element argument array.
        /// </summary>
        public Result OnSelectFromMapDrawer(ComponentList complist)
        {
            Result res = Result.Success;

            // ComponentList's enumerator is cast to IDictionaryEnumerator, so each selected
            // component is read from the entry's Value.
            IDictionaryEnumerator dicEnum = (IDictionaryEnumerator)complist.GetEnumerator();
            if (dicEnum != null)
            {
                while (dicEnum.MoveNext())
                {
                    object[] values = new object[1];
                    IComponent SelectedComp = dicEnum.Value as IComponent;
                    // A fresh associated property is created for every entry. If no type branch
                    // matches, it is still passed on without its type or key being set here.
                    IAssociatedProperty oAssocProp = NewComponent<IAssociatedProperty>();
                    if (SelectedComp != null)
                    {
                        if (SelectedComp is IAddress)
                        {
                            oAssocProp.Address.AddressKey = ((IAddress)SelectedComp).AddressKey;
                            oAssocProp.Type = ApplicationSiteOption.Address;
                        }
                        else if (SelectedComp is IParcel)
                        {
                            oAssocProp.Parcel.ParcelKey = ((IParcel)SelectedComp).ParcelKey;
                            oAssocProp.Type = ApplicationSiteOption.Parcel;
                        }
                        else if (SelectedComp is IPropertyInformation)
                        {
                            oAssocProp.Property.PropertyKey = ((IPropertyInformation)SelectedComp).PropertyKey;
                            oAssocProp.Type = ApplicationSiteOption.Property;
                        }
                        else if (SelectedComp is IBaseAsset && HasAsset)
                        {
                            oAssocProp.Asset.AssetKey = ((IBaseAsset)SelectedComp).AssetKey;
                            oAssocProp.Type = ApplicationSiteOption.Asset;
                        }
                        // The handler's returned result is ignored, so this method reports Success
                        // whatever happens to the individual entries.
                        values[0] = oAssocProp;
                        OnAssocPopupClosed(values);
                    }
                    else
                    {
                        OpenMessageBox("Unable to get Component from the CompList.");
                    }
                }
            }
            return res;
        }
        #endregion
        #region OnRemoveFromMapDrawer

        /// <summary>
        /// Removes from the case's associated properties every entry whose type and key match a
        /// component picked in the map drawer. For example, a selected parcel with key 42 removes
        /// each associated property of type Parcel whose ParcelKey is 42.
        /// </summary>
        public Result OnRemoveFromMapDrawer(ComponentList complist)
        {
            Result res = Result.Success;
            ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);

            IDictionaryEnumerator dicEnum = (IDictionaryEnumerator)complist.GetEnumerator();
            // Matches are gathered in a separate collection and removed afterwards, because
            // removing from AssociatedProperties while the foreach enumerates it would change the
            // collection under the enumerator.
            IAssociatedPropertyCollection deleteList = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.CodeEnforcement.AssociatedPropertyCollection");
            if (dicEnum != null)
            {
                while (dicEnum.MoveNext())
                {
                    IComponent SelectedComp = dicEnum.Value as IComponent;
                    if (SelectedComp != null)
                    {
                        foreach (IAssociatedProperty oAssocProp in oCase.AssociatedProperties)
                        {
                            // Both the associated property's Type and the runtime type of the
                            // selected component must agree before the keys are compared.
                            switch (oAssocProp.Type)
                            {
                                case ApplicationSiteOption.Address:
                                    if (SelectedComp is IAddress && (oAssocProp.Address.AddressKey == ((IAddress)SelectedComp).AddressKey))
                                    {
                                        deleteList.Add(oAssocProp);
                                    }
                                    break;
                                case ApplicationSiteOption.Parcel:
                                    if (SelectedComp is IParcel && (oAssocProp.Parcel.ParcelKey == ((IParcel)SelectedComp).ParcelKey))
                                    {
                                        deleteList.Add(oAssocProp);
                                    }
                                    break;
                                case ApplicationSiteOption.Property:
                                    if (SelectedComp is IPropertyInformation && (oAssocProp.Property.PropertyKey == ((IPropertyInformation)SelectedComp).PropertyKey))
                                    {
                                        deleteList.Add(oAssocProp);
                                    }
                                    break;
                                case ApplicationSiteOption.Asset:
                                    if (SelectedComp is IBaseAsset && (oAssocProp.Asset.AssetKey == ((IBaseAsset)SelectedComp).AssetKey))
                                    {
                                        deleteList.Add(oAssocProp);
                                    }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        OpenMessageBox("Unable to get Case from the CompList.");
                    }

                    foreach (IAssociatedProperty oAssocProp in deleteList)
                    {
                        oCase.AssociatedProperties.Remove(oAssocProp);
                    }
                    // The grid is refreshed once per selected entry, and res keeps only the result
                    // of the last refresh.
                    res = RefreshAssocPropGrid();
                }
            }
            return res;
        }

        #endregion
        #region CodeEnforcementTypePopup

        /// <summary>
        /// Opens the case-type picker, passing true, the tree path that selects the start-case
        /// list, and the case's current type. The choice returns through
        /// CodeEnforcementTypePopupClosed.
        /// </summary>
        public void CodeEnforcementTypePopup()
        {
            ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
            string sTree = "/Case/Start Case/Start Case";

            CallChildApplet("Welririx.CDR.CodeEnforcement.CaseTypePopupApplet", new EventDelegate(CodeEnforcementTypePopupClosed), new object[] { true, sTree, ((ICaseBase)oCase).CaseType.CaseType });
        }

        #endregion
        #region CodeEnforcementTypePopupClosed

        /// <summary>
        /// Applies the case type chosen in the picker. ValidationType is set to "TypeChange" before
        /// anything else, so any validation triggered from here runs as a type change.
        /// </summary>
        public Result CodeEnforcementTypePopupClosed(params object[] val)
        {
            Result res = Result.Success;
            ValidationType = "TypeChange";
            try
            {
                // The case is fetched by the literal id "Case" here, not through m_CDRCASE.
                ICase oCase = (ICase)CompList.GetByID("Case");

                if (oCase != null && val != null)
                {
                    if (val.Length > 0)
                    {
                        // A non-empty argument array must start with a GridState. Only the first
                        // selected row's "CaseType.CaseType" cell is used.
                        GridState gridState = (GridState)val[0];
                        if (gridState != null && gridState.SelectedRows.Count > 0)
                        {
                            ((ICaseBase)oCase).CaseType.CaseType = (string)gridState.SelectedRows[0].Cells["CaseType.CaseType"].Value;
                            // On the extra-information page the type is set without validation or
                            // change handling. On other pages, an invalid form puts a message on
                            // EBCaseType and returns before CaseTypeChanged runs, but the new type
                            // has already been written to the case.
                            if (GetCurrentPage() != "CreateCodeEnforcementCaseExtra.aspx")
                            {
                                if (!ValidatePageControls())
                                {
                                    res = SetSingleControlValidationMessage(GetDecoratedName("EBCaseType"));
                                    return res;
                                }

                                res= CaseTypeChanged(oCase);
                            }
                        }
                    }
                    else
                    {
                        ((ICaseBase)oCase).CaseType.CaseType = (string)GetControlValue(GetDecoratedName("EBCaseType"));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a bad cast of val[0], is turned into a Severe failure
                // result instead of propagating.
                res = new Result((int)ResultValue.Failure, ResultSeverity.Severe, ex);
            }
            return res;
        }

        #endregion
        #region CasePopup

        /// <summary>
        /// Opens the case lookup popup. The calling control's id is saved in session so PopupClosed
        /// knows which control receives the selected key.
        /// </summary>
        public Result CasePopup()
        {
            Result res = Result.Success;
            object[] val = new object[1];
            val[0] = true;
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            res = CallChildApplet("Welririx.CDR.CodeEnforcement.CodeEnforcementPopupApplet", new EventDelegate(PopupClosed), val);

            return res;
        }

        #endregion
        #region PopupClosed

        /// <summary>
        /// Writes the key selected in the case popup into the control recorded in session. It does
        /// nothing unless the first argument is a GridState and a source id is stored.
        /// </summary>
        public Result PopupClosed(params object[] info)
        {
            if ((info != null) && (info.Length > 0) && (info[0] is GridState) && (VContext.Session[SessionPopupSource] != null))
            {
                string moniker = (string)VContext.Session[SessionPopupSource];
                // The session entry is removed before use so a later popup cannot write into a
                // stale control.
                VContext.Session.Remove(SessionPopupSource);
                GridState grid = info[0] as GridState;

                if (grid.SelectedKey != null)
                {
                    // The selected key is converted to a string because the target control is set
                    // from text. No selection leaves the control unchanged and returns Success.
                    return SetControlValue(moniker, Welririx.Core.Converter.CastToString(grid.SelectedKey));
                }
            }
            return Result.Success;
        }

        #endregion
        #region CloseRule

        /// <summary>
        /// Closes the view and always reports Success.
        /// </summary>
        public Result CloseRule()
        {
            Result res = Result.Success;
            Close();
            return res;
        }

        #endregion
        #region PerformCodeEnforcementCaseTypeSearch

        /// <summary>
        /// Fills the case-type search grid with the case types used by earlier cases that share the
        /// current service request's request type. If no service request number is in state, 0 is
        /// used, and the load then decides whether there is data.
        /// </summary>
        private Result PerformCodeEnforcementCaseTypeSearch()
        {
            Result res = Result.Success;
            DataTablePager dtpNew = null;
            int iSvcRequest = (GetStateValue("ServiceRequestNumber") != null) ? (int)GetStateValue("ServiceRequestNumber") : 0;
            IServiceRequest oSrInfo = (IServiceRequest)NewComponent("Welririx.CRM.ServiceRequest", CurrentUser);
            if (oSrInfo != null)
            {
                oSrInfo.ServiceRequestNumber = iSvcRequest;
                res = oSrInfo.LoadByKey();
                // If the service request is missing (no data found), the grid is left untouched
                // and the load result is returned.
                if (res.IsSuccess && !res.IsNoDataFound)
                {
                    ICaseCollection oCases = (ICaseCollection)NewComponent("Welririx.CDR.CodeEnforcement.CaseCollection", CurrentUser);
                    DBOperativeCollection filter = new DBOperativeCollection();
                    // Matches cases whose linked service request has the same request type as the
                    // loaded one.
                    filter.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.Application.AppServiceRequests.ServiceRequest.RequestType.RequestType", ComparisonOperator.Equals, oSrInfo.RequestType.RequestType));
                    Welririx8Config _Welririx8Config = (Welririx8Config)ServerApplication.ConfigContext.GetConfig("Welririx8");
                    // The load is capped at the configured unpaged record limit, so the
                    // percentages below are computed over at most that many cases.
                    oCases.MaxRecords = _Welririx8Config.Config.MaxRecords.MaxUnPagedRecordLoad;

                    DBOperativeCollection sortOrder = new DBOperativeCollection();
                    // Cases are ordered by service request descending, so the newest requests fall
                    // within the cap first.
                    sortOrder.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.Application.AppServiceRequests.ServiceRequest", OrderByDirection.Descending));
                    res += oCases.Load(null, filter, sortOrder, true, true);

                    if (res.IsSuccess && oCases != null)
                    {
                        res = EnhanceCodeEnforcementCaseTypeDataTable(oCases, out dtpNew);
                    }
                    if (res.IsSuccess && dtpNew != null)
                    {
                        res = LoadDataToGrid(dtpNew, m_CaseType_Search_Grid_ID);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Counts how often each case type appears in oCases and builds a four-column table of type
        /// code, description, match percentage and the percentage with a "%" sign. For example, 4
        /// cases where 3 share type A give A a count of 3, and (3 * 100) / 4 = 75, shown as "75%".
        /// Integer division truncates, so 1 of 3 gives 33. An empty collection yields an empty
        /// table, and the division is never reached.
        /// </summary>
        private Result EnhanceCodeEnforcementCaseTypeDataTable(ICaseCollection oCases, out DataTablePager dtpNew)
        {
            Result res = Result.Success;
            Hashtable caseTypes = new Hashtable();
            string caseTypeCode = "";
            string seperator = "|-|";
            int iPercentage = 0;
            int iIndex = 0;

            //configure collection to not automatically set paging so we can get all the records.
            oCases.AutoPage = false;


            foreach (ICase oCase in oCases)
            {
              
                
                    // Code and description are joined with "|-|" into one hashtable key so a
                    // single dictionary can count each pair. The key is split back apart below at
                    // the first occurrence of the separator.
                    caseTypeCode = oCase.CaseType.CaseType + seperator + oCase.CaseType.Description;
                   
                    if (caseTypes.Contains(caseTypeCode))
                    {
                      caseTypes[caseTypeCode] = ((int)caseTypes[caseTypeCode]) + 1;
                  }
                    else
                    {
                     caseTypes.Add(caseTypeCode, 1);
                   }
                
            }

            DataTable oDataTable = new DataTable();

            // The column names match what the grid reads. OnNextProcessToStartCase takes the case
            // type code from APCASEDEFNKEY.
            DataColumn CASETYPECODEKEY = new DataColumn("APCASEDEFNKEY");
            DataColumn CASETYPEDESC = new DataColumn("APDESC");
            DataColumn gcMatchHidden = new DataColumn("gcMatchHidden");
            DataColumn gcMatch = new DataColumn("gcMatch");

            CASETYPECODEKEY.DataType = System.Type.GetType("System.String");
            CASETYPEDESC.DataType = System.Type.GetType("System.String");
            gcMatchHidden.DataType = System.Type.GetType("System.String");
            gcMatch.DataType = System.Type.GetType("System.String");


            oDataTable.Columns.Add(CASETYPECODEKEY);
            oDataTable.Columns.Add(CASETYPEDESC);
            oDataTable.Columns.Add(gcMatchHidden);
            oDataTable.Columns.Add(gcMatch);

           

            foreach (DictionaryEntry item in caseTypes)
            {
                iIndex = iIndex + 1;
                DataRow row = oDataTable.NewRow();

                // The percentage is taken against the total number of loaded cases, so the values
                // across all rows add up to roughly 100.
                iPercentage = (((int)item.Value * 100) / oCases.Count);
                // gcMatchHidden holds the bare number, which the grid can use for ordering.
                // gcMatch holds the text shown to the user.
                row[gcMatchHidden] = Convert.ToInt16(iPercentage);
                row[gcMatch] = row[gcMatchHidden].ToString() + "%";
               // Text before the first "|-|" is the type code. Text after it is the description;
               // for "A|-|Noise" this gives "A" and "Noise".
               row[CASETYPECODEKEY] = item.Key.ToString().Substring(0, item.Key.ToString().IndexOf(seperator));
               
                row[CASETYPEDESC] = item.Key.ToString().Substring(item.Key.ToString().IndexOf(seperator) + seperator.Length);
                oDataTable.Rows.Add(row);
            }


            dtpNew = new DataTablePager(oDataTable);


            return res;



       
        }

        #endregion

        #region Search Processes

        #region OnNextProcessToStartCase

        /// <summary>
        /// Moves from case-type selection to StartCase.aspx. It runs only when the page controls
        /// validate.
        /// </summary>
        public Result OnNextProcessToStartCase()
        {
            Result res = Result.Success;
            if (ValidatePageControls())
            {
                GridState gdCaseTypeSearch = (GridState)GetControlValue(m_CaseType_Search_Grid_ID);
                ArrayList arrayList = new ArrayList();
                string caseType = "";
                // A single selected grid row sets the type on the case. With no selection, or with
                // several rows selected, the type comes from the EBCaseType control, read by its
                // undecorated name, and the case is not updated.
                if (gdCaseTypeSearch != null && gdCaseTypeSearch.SelectedRows.Count == 1)
                {
                    caseType = (string)gdCaseTypeSearch.SelectedRows[0].Cells["APCASEDEFNKEY"].Value;
                    ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);

                    if (oCase != null)
                    {
                        oCase.CaseType.CaseType = caseType;
                    }
                }
                else
                {
                    caseType = (string)GetControlValue("EBCaseType");
                }

                arrayList.Add(caseType);

                // An empty type shows the localized "select before processing" message and stays
                // on the page.
                if (caseType.Length == 0)
                {
                    string sMessage = "Select Before Processing";
                    res = LoadLocalString(ref sMessage, "SelectBeforeProcessing");
                    res = OpenMessageBox(sMessage);
                }
                else
                {
                    // The chosen type is saved in state as a one-element list for the start-case
                    // page to read.
                    SaveStateValue(m_State_Selected_CaseType, arrayList);
                    if (res.IsSuccess)
                    {
                        if (res.IsSuccess)
                        {
                            // The page is recorded as current only after navigation succeeds.
                            res = SetViewPage(PagePath + "/StartCase.aspx");
                            if (res.IsSuccess)
                                AddCurrentPage("StartCase.aspx");
                        }
                    }
                }

            }
            return res;


        }

        #endregion

        #region OnPreviousProcessToCreateCodeEnforcementCaseExtra

        /// <summary>
        /// Returns to the extra-information page and records it as the current page when navigation
        /// succeeds.
        /// </summary>
        public Result OnPreviousProcessToCreateCodeEnforcementCaseExtra()
        {
            Result res = Result.Success;

            res = SetViewPage(PagePath + "/CreateCodeEnforcementCaseExtra.aspx");
            if (res.IsSuccess)
                AddCurrentPage("CreateCodeEnforcementCaseExtra.aspx");
            return res;
        }

        #endregion

        #endregion

        #region LoadDataToGrid

        /// <summary>
        /// Loads a table into the named grid. It prefers the grid's GridState stored as its control
        /// value and falls back to the Grid control itself. A null table or a missing grid gives a
        /// Severe UI_INVALID_DATA_SET result with a localized message.
        /// </summary>
        private Result LoadDataToGrid(DataTablePager table, string sGridName)
        {
            Result res = Result.Success;
            if (table != null)
            {
                GridState g = GetControlValue(sGridName) as GridState;
                if (g != null)
                {
                    res = g.AddData(table);
                }
                else
                {
                    Grid _Grid = (Grid)FindControl(sGridName);
                    if (_Grid != null)
                    {
                        res = _Grid.AddData(table, false);
                    }
                    else
                    {
                        string sMessage = "Invalid Results";
                        // The localization result is overwritten by the error result that follows;
                        // it serves only to translate the message.
                        res = LoadLocalString(ref sMessage, "InvalidResults");
                        res = new Result((int)ResultValue.UI_INVALID_DATA_SET, ResultSeverity.Severe, sMessage);
                    }
                }
            }
            else
            {
                string sMessage = "Invalid Data Table";
                res = LoadLocalString(ref sMessage, "InvalidDataTable");
                res = new Result((int)ResultValue.UI_INVALID_DATA_SET, ResultSeverity.Severe, sMessage);
            }
            return res;
        }

        #endregion
        #region OnCaseGroupPopup

        /// <summary>
        /// Opens the filter-code popup for the case group, passing the filter-code group type and
        /// the current case type and case group values. The calling control's id is stored for
        /// OnFilterCodePopupClosed.
        /// </summary>
        public Result OnCaseGroupPopup()
        {
            Result res = Result.Success;
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            res = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFilterCodePopupApplet", new EventDelegate(OnFilterCodePopupClosed),
                new object[] { CDRFilterCodeGroupType.Filter_Code, GetControlValue(GetDecoratedName("EBCaseType")), GetControlValue(GetDecoratedName("EBCaseGroup")) });
            return res;
        }

        #endregion
        #region OnFilterCodePopupClosed

        /// <summary>
        /// Writes the first returned value into the control that opened the popup and queues a
        /// command to move focus back to it. With no returned values, the stored session id stays
        /// in place.
        /// </summary>
        public Result OnFilterCodePopupClosed(params object[] info)
        {
            Result res = Result.Success;

            if (info != null && info.Length > 0)
            {
                string moniker = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);

                res = SetControlValue(moniker, info[0].ToString());
                res = Page.AddCommand(new CmdSetFocus(moniker));
            }
            return res;
        }

        #endregion
        #endregion

        #region OnOpenSRInfoViewer

        /// <summary>
        /// Triggered when the SR view link is linked.  Opens a child applet
        /// to display information about the service request.
        /// If an SR is not associated with the record, nothing will display.
        /// </summary>
        /// <returns>The result (Success or Failure)</returns>
        public Result OnOpenSRInfoViewer()
        {
            Result res = Result.Success;
            // A missing state value counts as 0, and only numbers above 1 open the viewer.
            int iSvcRequest = (GetStateValue("ServiceRequestNumber") != null) ? (int)GetStateValue("ServiceRequestNumber") : 0;
            if (iSvcRequest > 1)
            {
                res += OpenApplet("Welririx.CRM.SRInfoViewerChildApplet", iSvcRequest);
            }
            return res;
        }


        #endregion
        /// <summary>
        /// Closes the applet's view; CloseRule wraps this for callers that need a Result.
        /// </summary>
        public void Close()
        {
            CloseView();
        }

        #region Help and Check Status

        #region OnCheckCaseStatus
        /// <summary>
        /// Triggered when the Check Status link is clicked.  Opens up
        /// the check case status applet if the case has a key.
        /// </summary>
        /// <returns>The result (Success or Failure)</returns>
        public Result OnCheckCaseStatus()
        {
            Result res = Result.Success;
            ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
            if (oCase != null && oCase.CaseKey > 1)
            {
                // The status applet is opened with true and the case key, and with no close
                // callback.
                res = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseCheckApplicationStatusApplet", null,
                        new object[] { true, oCase.CaseKey });
            }
            return res;
        }

        #endregion
        #endregion
        #region NewApp

        /// <summary>
        /// Triggered when the New link is clicked.  Resets the form to
        /// start entering a new case.
        /// </summary>
        /// <returns>The result (Success or Failure)</returns>
        public Result NewApp()
        {
            Result res = Result.Success;
            bool? isPopup = GetStateValue("IsModalPopup") as bool?;
            // The && binds tighter than ||, so cleanup runs when the applet is a modal popup or
            // when a service request number is in state. Otherwise a non-popup applet returns
            // home.
            if (isPopup.HasValue && isPopup.Value || GetStateValue("ServiceRequestNumber") != null)
            {
                this.CleanUpApplet();
            }
            else if (!IsPopup)
            {
                OnHomeClick();
            }

            // A fresh instance of this same applet is then opened as a child, so the form starts
            // with empty state.
            res = CallChildApplet("Welririx.CDR.CodeEnforcement.CreateCodeEnforcementApplet", null, IsPopup);

            return res;
        }

        #endregion

        #region OnCaseInfoViewer
        /// <summary>
        /// Triggered when the Case view link is linked.  Opens a child applet
        /// to display information about the case.
        /// </summary>
        /// <returns>The result (Success or Failure)</returns>
        public Result OnCaseInfoViewer()
        {
            Result res = Result.Success;
            ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
            if (oCase != null && oCase.CaseKey > 1)
            {
                // Only saved cases, meaning those with a key above 1, can be viewed; the viewer
                // receives the case key alone.
                res = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseViewerApplet", null, oCase.CaseKey);
            }
            return res;
        }
        #endregion
        #region PayFee

        /// <summary>
        /// Opens the fee payment applet for the current case when it has been saved with a key
        /// above 1. Otherwise it does nothing and returns Success.
        /// </summary>
        public Result PayFee()
        {
            Result res = Result.Success;
            ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
            if (oCase != null && oCase.CaseKey > 1)
            {
                res = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeePayApplet", null, oCase.CaseKey);
            }
            return res;
        }

        #endregion
    }
}
