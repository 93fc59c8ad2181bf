/*
 * Copies one Code Enforcement case into many new cases through a web applet. Each copy can be
 * grouped, linked and given the source's contacts, open violations, details, attachments, sites
 * and related links. InitView loads the source case into the component list and opens
 * CaseBulkAdd.aspx. InitialLoad then lays out either that page or, when CurrentPage names it, the
 * contact-edit modal. Page events edit a collection of new sites (popup, map drawer or grid
 * delete) and a PageValues object of checkbox flags, both held in applet state between requests.
 * OnCreateApplicationGroup validates, may detour through the contact modal for a default contact,
 * then builds, saves and clears one reused case component per requested copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Configuration;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.GlobalUtils;
using Welririx.Interface;
using Welririx.Config;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CDR;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Building;
using Welririx.Billing;
using Welririx.CRM;
using Welririx.Property;
using Welririx.Resources;
using Welririx.Core.Data;
using Welririx.Core.Attachments;

namespace Welririx.CDR.CodeEnforcement
{
    // Holds the logic for Code Enforcement copy and bulk add applet
    public class CaseBulkAddApplet : Welririx.CDR.BaseApplicationGroupAddApplet
    {
        /// <summary>
        /// License name checked with HasPurchasedServerLicense when HasAsset decides whether asset
        /// sites may be used by the copies.
        /// </summary>
        private const string m_Asset = "Asset Management";
        /// <summary>
        /// CompList id of the source case component. InitView, InitialLoad, SetAccess and
        /// OnCreateApplicationGroup all fetch this same instance, and OnCreateApplicationGroup
        /// reloads it by key before copying.
        /// </summary>
        private const string m_CASE = "CodeEnforcement";
        /// <summary>
        /// CompList id of the sites entered for EnterPrimarySites mode; their order matters because
        /// the create loop gives copy number i the entry at position i.
        /// </summary>
        private const string m_NEWPROPS = "NewSiteProperties";
        /// <summary>
        /// CompList id of the collection holding the single primary site taken from the source case
        /// by AddSourceProperty.
        /// </summary>
        private const string m_COPYPROP = "CopySiteProperties";
        /// <summary>
        /// State key under which the PageValues object of checkbox flags is kept between requests.
        /// </summary>
        private const string m_PAGEVALUES = "PageValues";
        private const string m_CurrPage = "CurrentPage";
        /// <summary>
        /// CompList id of the case contact edited in the contact modal and copied into each new
        /// case when bIsDefaultCaseContactSelected is set.
        /// </summary>
        private const string m_CaseContact = "CaseContact";
        /// <summary>
        /// CompList id of the case type component that InitialLoad, OnApTypeChanged and
        /// OnCreateApplicationGroup read; despite its likeness to the next constant, it names a
        /// component list entry.
        /// </summary>
        private const string CaseTypeCompCompListId = "CaseTypeComponent";
        /// <summary>
        /// Used only as a state key, holding the case type name chosen for the copies; the contact
        /// branch of InitialLoad and the default-contact step of the create loop read it back.
        /// </summary>
        private const string CaseTypeCompListId = "CaseType";

        #region Properties

        /// <summary>
        /// Checkbox choices of the page; SetCheckBoxValue changes flags on the object read from
        /// state, and OnCreateApplicationGroup, the AddressData overloads and SetAccount read them.
        /// </summary>
        private PageValues GroupAddSettings
        {
            get { return (PageValues)this.GetStateValue(m_PAGEVALUES); }
            set { this.SaveStateValue(m_PAGEVALUES, value); }
        }

        /// <summary>
        /// Number of entries in the new-sites collection, mirrored into ebNumberToCreate. The
        /// getter casts straight to int with no null check, unlike bIsDefaultCaseContactSelected,
        /// so SetDefaultValues stores 0 before any site handler reads it.
        /// </summary>
        private int PropertiesCount
        {
            get { return (int)this.GetStateValue("PropertiesCount"); }
            set { this.SaveStateValue("PropertiesCount", value); }
        }

        /// <summary>
        /// Name of the page being shown; InitialLoad builds the contact layout only when this is
        /// CodeEnforcementContactEdit.aspx and the main layout for any other value.
        /// </summary>
        private string CurrentPage
        {
            get { return (string)this.GetStateValue(m_CurrPage); }
            set { this.SaveStateValue(m_CurrPage, value); }
        }

        /// <summary>
        /// True once a default case contact has been saved in the modal. A missing state entry
        /// reads as false, and the billing cleanup at the end of OnCreateApplicationGroup sets it
        /// back to false.
        /// </summary>
        private bool bIsDefaultCaseContactSelected
        {
            get { return (this.GetStateValue("bIsDefaultCaseContactSelected") != null) && (bool)this.GetStateValue("bIsDefaultCaseContactSelected"); }
            set { this.SaveStateValue("bIsDefaultCaseContactSelected", value); }
        }

        /// <summary>
        /// Hands out unique grid keys for site rows and changes state on every read: the first read
        /// stores and returns 0, the next returns 1, then 2, and so on. Reading it just to look at
        /// it still uses up a key.
        /// </summary>
        private int NextKey
        {
            get
            {
                if (GetStateValue<int?>("NextKey").HasValue)
                {
                    int next = GetStateValue<int>("NextKey") + 1;
                    this.SaveStateValue("NextKey", next);
                    return next;
                }
                else
                {
                    this.SaveStateValue("NextKey", 0);
                    return 0;
                }
            }
        }

        /// <summary>
        /// Whether asset sites can be used by the copies. The value is computed once from the Code
        /// Enforcement template setup and the asset license, then cached in state until
        /// CleanUpStateSettings clears it or the setter overwrites it.
        /// </summary>
        protected bool HasAsset
        {
            get
            {
                if (this.GetStateValue("HasAsset") == null)
                {
                    Result rslt = Result.Success;
                    // The template setup is keyed by product family, so only CDRProductFamily is
                    // set before LoadByKey.
                    Welririx.CDR.ITemplateSetup tSetup = this.NewComponent<Welririx.CDR.ITemplateSetup>();
                    tSetup.CDRProductFamily = CDRProductFamily.CodeEnforcement;
                    tSetup.LoadByKey();

                    // Both conditions must hold; e.g. ShowAsset true but no asset license gives
                    // false, and ValidateAsset then refuses to copy asset sites for a type that
                    // requires an asset.
                    bool hasAsset = tSetup.ShowAsset && this.CurrentUser.HasPurchasedServerLicense(m_Asset);
                    this.SaveStateValue("HasAsset", hasAsset);
                    return hasAsset;
                }

                // Later reads return the cached flag without reloading the template setup.
                return (bool)this.GetStateValue("HasAsset");
            }
            set { this.SaveStateValue("HasAsset", value); }
        }
        #endregion


        /// <summary>
        /// Entry point when opened from a case: Key must be a boxed int case key, since it is
        /// unboxed to int below.
        /// </summary>
        public override Result InitView(object Key)
        {
            Result res = Result.Success;
            try
            {
                // OnCreateApplicationGroup later reads this key to reload the source case just
                // before the copies are built.
                this.SaveStateValue("SourceCaseKey", Key);
                // The component was registered by SetDefaultValues; setting the key and loading
                // fills it in place, so every later CompList lookup sees the loaded case.
                ICase SourceApp = (ICase)this.CompList.GetByID(m_CASE);
                SourceApp.CaseKey = (int)Key;
                SourceApp.LoadByKey();
                // The type name is kept so OnApTypeChanged can tell when the user picks a
                // different type for the copies.
                this.SaveStateValue("SourceAppType", SourceApp.CaseType.CaseType);
                // Populate Associated Properties collection with source application data
                if (SourceApp != null)
                {
                    // Records the source's primary site in the copy-sites collection.
                    AddSourceProperty(SourceApp);
                }

                string CASEGROUP = "CodeEnforcement";
                res = res + LoadLocalString(ref CASEGROUP, "BulkAddTitle");

                // Marks the main bulk-add page so InitialLoad builds its layout rather than the
                // contact modal's.
                CurrentPage = CurrentPage = "CaseBulkAdd.aspx";
                // The window opens only when the title lookup, added into res on the line above,
                // succeeded.
                if (res.IsSuccess)
                    res = res + OpenWindow(PagePath + "/" + "CaseBulkAdd.aspx", 800, 636);
            }
            catch (Exception e)
            {
                throw e;
            }

            return res;
        }

        // Redirect to a new applet to initiate the applet with these specialized parameters.
        // This method implies that the applet was already instantiated via context menu (and InitView) and sets the values
        // manually.
        public Result InitView(int caseKey, Hashtable htPropKeys, bool isGroup, bool isNewCase)
        {
            // Sites handed in by group are added to the new-sites collection before the source is
            // loaded; InitialLoad selects EnterPrimarySites whenever that collection is not empty.
            Result res = Result.Success;

            try
            {
                // Hashtable keys are site kinds and values are ArrayLists of int keys. Each entry
                // goes through one AddNewProperties call; because res is replaced on each pass,
                // only the result of the last entry enumerated is kept, and Hashtable does not fix
                // that order.
                if (isGroup && htPropKeys != null)
                {
                    IDictionaryEnumerator enumerator = htPropKeys.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        // this one won't return success unless there's not a single successful prop found
                        res = AddNewProperties((ArrayList)enumerator.Value, (ApplicationSiteOption)enumerator.Key);
                    }
                }

                // The object overload also copies the source's primary site and opens the window;
                // its result is added to res.
                res = res + this.InitView((object)caseKey);

                // InitialLoad reads this flag to hide the cbCodeViolations checkbox when the
                // source is a new case.
                this.SaveStateValue("isNewCase", isNewCase);
            }
            catch (Exception e)
            {
                throw e;
            }

            return res;
        }

        /// <summary>
        /// Same as the four-argument overload but never stores isNewCase, so InitialLoad finds no
        /// entry and leaves cbCodeViolations visible.
        /// </summary>
        public Result InitView(int caseKey, Hashtable htPropKeys, bool isGroup)
        {
            Result res = Result.Success;

            try
            {
                if (isGroup && htPropKeys != null)
                {
                    IDictionaryEnumerator enumerator = htPropKeys.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        // this one won't return success unless there's not a single successful prop found
                        res = AddNewProperties((ArrayList)enumerator.Value, (ApplicationSiteOption)enumerator.Key);
                    }
                }

                res = res + this.InitView((object)caseKey);
            }
            catch (Exception e)
            {
                throw e;
            }
            return res;
        }

        /// <summary>
        /// Enables the map drawer button only when the source case is loaded and the user holds
        /// both the case-type and the status-code View Map rights under Group Add; every other
        /// outcome disables it.
        /// </summary>
        private Result SetAccess()
        {
            Result res = Result.Success;

            bool bShowMap = false;

            //-----------------------------------------------------
            // Security Settings
            //-----------------------------------------------------
            ICase SourceApp = (ICase)this.CompList.GetByID(m_CASE);

            // A key of 1 or less is treated as no loaded case, which leaves bShowMap false and the
            // button disabled.
            if (SourceApp != null && SourceApp.CaseKey > 1)
            {
                if (this.CurrentUser.HasAccess("CDR", "Code Enforcement", "Case Types", SourceApp.CaseType.CaseType, "Case", "View Case", "Action Menu", "Group Add", "View Map") && this.CurrentUser.HasAccess("CDR", "Code Enforcement", "Status Codes", "Case", "View Case", "Action Menu", "Group Add", "View Map", "View", "Status", SourceApp.CaseInfoStatus.Code))
                {
                    bShowMap = true;
                }
                else
                {
                    bShowMap = false;
                }
            }

            // The command takes a disabled flag, so the access result is negated.
            res = res + Page.AddCommand(new CmdSetInternalButtonDisabled("btnMapDrawer", !bShowMap));

            return res;
        }

        /// <summary>
        /// Turns a list of int site keys of one kind into new-site entries, each with a fresh
        /// NextKey so grid rows bind uniquely. PropertiesCount rises only for adds that succeed,
        /// and res holds the result of the last add.
        /// </summary>
        private Result AddNewProperties(ArrayList alKeys, ApplicationSiteOption pType)
        {
            Result res = Result.Success;

            // Add to "New" associated properties collection
            IAssociatedPropertyCollection apcNewProps = (IAssociatedPropertyCollection)this.CompList.GetByID(m_NEWPROPS);
            // alKeys must contain boxed ints, because foreach casts each element to int.
            foreach (int key in alKeys)
            {
                IAssociatedProperty newProperty = (IAssociatedProperty)this.NewComponent("Welririx.CDR.CodeEnforcement.AssociatedProperty");
                newProperty.AssociatedPropertyKey = this.NextKey;
                switch (pType)
                {
                    case ApplicationSiteOption.Parcel:
                        newProperty.Parcel.ParcelKey = key;
                        newProperty.Type = ApplicationSiteOption.Parcel;
                        break;
                    case ApplicationSiteOption.Address:
                        newProperty.Address.AddressKey = key;
                        newProperty.Type = ApplicationSiteOption.Address;
                        break;
                    case ApplicationSiteOption.PropertyInformation:
                        newProperty.Property.PropertyKey = key;
                        newProperty.Type = ApplicationSiteOption.PropertyInformation;
                        break;
                }
                res = apcNewProps.Add(newProperty);
                if (res.IsSuccess)
                    PropertiesCount++;
            }

            return res;
        }

        /// <summary>
        /// Copies exactly one primary site from the source, checking Address, then Parcel, then
        /// PropertyInformation, then Asset, and taking the first with a key above 1. E.g.
        /// AddressKey 1 and ParcelKey 500 give a Parcel entry. When no key qualifies, nothing is
        /// added and Success is returned.
        /// </summary>
        private Result AddSourceProperty(ICase SourceApp)
        {
            Result res = Result.Success;
            try
            {
                IAssociatedPropertyCollection apcCopyProps = (IAssociatedPropertyCollection)this.CompList.GetByID(m_COPYPROP);
                IAssociatedProperty newProperty = (IAssociatedProperty)this.NewComponent("Welririx.CDR.CodeEnforcement.AssociatedProperty");
                if (SourceApp.Address.AddressKey > 1)
                {
                    newProperty.Type = ApplicationSiteOption.Address;
                    newProperty.Address.AddressKey = SourceApp.Address.AddressKey;
                    res = apcCopyProps.Add(newProperty);
                }
                else if (SourceApp.Parcel.ParcelKey > 1)
                {
                    newProperty.Type = ApplicationSiteOption.Parcel;
                    newProperty.Parcel.ParcelKey = SourceApp.Parcel.ParcelKey;
                    res = apcCopyProps.Add(newProperty);
                }
                else if (SourceApp.Property.PropertyKey > 1)
                {
                    newProperty.Type = ApplicationSiteOption.PropertyInformation;
                    newProperty.Property.PropertyKey = SourceApp.Property.PropertyKey;
                    res = apcCopyProps.Add(newProperty);
                }
                else if (SourceApp.Asset.AssetKey > 1)
                {
                    // An asset site also carries floor, room and the four linear measures, since
                    // isPropADuplicate and AddressData treat them as part of the site.
                    newProperty.Type = ApplicationSiteOption.Asset;
                    newProperty.Asset.AssetKey = SourceApp.Asset.AssetKey;
                    newProperty.BuildingFloor.FloorDetailKey = SourceApp.BuildingFloor.FloorDetailKey;
                    newProperty.BuildingRoom.RoomDetailKey = SourceApp.BuildingRoom.RoomDetailKey;
                    newProperty.LinearFromFeet = SourceApp.LinearFromFeet;
                    newProperty.LinearFromMeters = SourceApp.LinearFromMeters;
                    newProperty.LinearToFeet = SourceApp.LinearToFeet;
                    newProperty.LinearToMeters = SourceApp.LinearToMeters;
                    res = apcCopyProps.Add(newProperty);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return res;
        }

        /// <summary>
        /// Builds the page named by CurrentPage. The contact branch resolves the case type and
        /// prepares the contact component and control. The main branch loads the case type, hides
        /// unlicensed options, sets the site rule and sets the map button.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result res = Result.Success;
            // Both flags are passed by ref to GetSetPrimaryApplicantCheckBoxProperties; the second
            // starts true, so the contact is primary under billing when the case type component is
            // missing.
            bool blnConstraintPrAccHolder = false;
            bool blnConstraintDfAccHolder = true;

            try
            {
                res += base.InitialLoad();

                // The contact branch is reached when OnCreateApplicationGroup switches CurrentPage
                // before opening the contact modal.
                if (CurrentPage == "CodeEnforcementContactEdit.aspx")
                {
                    ICaseType caseType = CompList.GetById<ICaseType>(CaseTypeCompCompListId);
                    if (caseType != null)
                    {
                        // Load application type component if needed
                        string sAppType = this.GetStateValue<string>(CaseTypeCompListId);
                        // A type name saved by OnApTypeChanged wins. Otherwise the source case's
                        // type is used and saved, so the create loop can read the same name for
                        // the default contact.
                        if (string.IsNullOrEmpty(sAppType) == true)
                        {
                            ICase SourceApp = CompList.GetById<ICase>(m_CASE);
                            if (SourceApp != null)
                            {
                                caseType.CaseType = SourceApp.CaseType.CaseType;
                                this.SaveStateValue(CaseTypeCompListId, caseType.CaseType);
                            }
                        }
                        else
                        {
                            caseType.CaseType = sAppType;
                        }

                        // LoadByID looks up the type by the name just set.
                        res += caseType.LoadByID();

                        // Set the Primary checkbox appropriately
                        res += this.GetSetPrimaryApplicantCheckBoxProperties(caseType.RespAccountHolder, "PrimaryApplCheckBox", ref blnConstraintPrAccHolder, ref blnConstraintDfAccHolder);
                    }

                    ICaseContact CaseContact = (ICaseContact)CompList.GetByID(m_CaseContact);

                    CaseContact.ContactType = CaseContactType.GroupContact;
                    // With the billing license the primary flag follows the constraint result
                    // computed above; without it the contact is always primary.
                    CaseContact.IsPrimaryContact = this.HasCDRBillingLicense ? blnConstraintDfAccHolder : true;

                    //Create Contact Controls
                    string sAppletpath = "Welririx.Resources.ContactControlApplet";
                    string sCaseContactContactKey = "CaseContact.Contact.ContactKey";
                    // The contact control is bound to CaseContact.Contact.ContactKey;
                    // CallContactOnClose later asks the same child applet to load that key.
                    res = this.AddChildAppletEx(null, sAppletpath, "uccContactSwap", sCaseContactContactKey, true, false);

                    // Removes the "---" entry from the contact type drop-down.
                    res = res + this.Page.AddCommand(new CmdRemoveDropDownSelection(GetDecoratedName("ddbContactType"), "---"));
                }
                else
                {
                    // Load application type component if needed
                    ICommonApplicationType captype = CompList.GetById<ICommonApplicationType>(CaseTypeCompCompListId);
                    ICommonApplication sourceApp = CompList.GetById<ICommonApplication>(m_CASE);
                    if (captype != null && sourceApp != null)
                    {
                        // Here the type is loaded by the source's type key, whereas the contact
                        // branch loads it by name.
                        captype.PrimaryKey = sourceApp.CommonApplicationType.PrimaryKey;
                        res = captype.LoadByKey();
                    }

                    // Hide check boxes if the user does not have proper licenses
                    if (!this.CurrentUser.HasLicense("CDR Building Permits"))
                    {
                        // Each CDR option checkbox in this run of checks is hidden when the user
                        // lacks the matching license. These checkboxes set the PageValues flags
                        // that decide which related links, and whether service requests, are
                        // copied.
                        CheckBox control = (CheckBox)this.FindControl(GetDecoratedName("cbBldgPermits"));
                        if (control != null)
                            control.Visible = false;
                    }
                    if (!this.CurrentUser.HasLicense("CDR Planning"))
                    {
                        CheckBox control = (CheckBox)this.FindControl(GetDecoratedName("cbPlanning"));
                        if (control != null)
                            control.Visible = false;
                    }
                    if (!this.CurrentUser.HasLicense("CDR Licensing"))
                    {
                        CheckBox control = (CheckBox)this.FindControl(GetDecoratedName("cbLicense"));
                        if (control != null)
                            control.Visible = false;
                    }
                    if (!this.CurrentUser.HasLicense("CDR Project"))
                    {
                        CheckBox control = (CheckBox)this.FindControl(GetDecoratedName("cbProject"));
                        if (control != null)
                            control.Visible = false;
                    }
                    if (!this.CurrentUser.HasLicense("CDR Use"))
                    {
                        CheckBox control = (CheckBox)this.FindControl(GetDecoratedName("cbUsePermits"));
                        if (control != null)
                            control.Visible = false;
                    }
                    if (!this.CurrentUser.HasLicense("CDR Trade License"))
                    {
                        CheckBox control = (CheckBox)this.FindControl(GetDecoratedName("cbTradeLicense"));
                        if (control != null)
                            control.Visible = false;
                    }
                    if (!this.CurrentUser.HasLicense("Customer Service"))
                    {
                        CheckBox control = (CheckBox)this.FindControl(GetDecoratedName("cbServRequests"));
                        if (control != null)
                            control.Visible = false;
                    }

                    IAssociatedPropertyCollection siteProps = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);
                    // Sites passed in through the group InitView overloads make the count
                    // non-zero, so the drop-down starts on EnterPrimarySites.
                    if (siteProps.Count > 0)
                    {
                        SetControlValue(GetDecoratedName("ddbSite"), "EnterPrimarySites");
                    }

                    // A missing isNewCase entry counts as false.
                    if (this.GetStateValue("isNewCase") != null && (bool)this.GetStateValue("isNewCase"))
                    {
                        res = res + this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("cbCodeViolations"), "visible", false));
                    }

                    // Applies the current site rule to the number box and the site sub-view, using
                    // the count kept in PropertiesCount.
                    res = res + OnSelectSiteRule();

                    if (res.IsSuccess)
                    {
                        // Map access is set only when everything above succeeded, and its result
                        // replaces res.
                        res = this.SetAccess();
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return res;
        }

        /// <summary>
        /// Removes every state key this class writes, including the cached HasAsset flag, the
        /// NextKey counter and any parked duplicate site, so none of them carries into a later run.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            this.ClearStateValue("SourceCaseKey");
            this.ClearStateValue("ApTypeKey");
            this.ClearStateValue("ApGroupKey");
            this.ClearStateValue("PropertiesCount");
            this.ClearStateValue("DuplicateProperty");
            this.ClearStateValue("isNewCase");
            this.ClearStateValue("SourceAppType");
            this.ClearStateValue(m_PAGEVALUES);
            this.ClearStateValue("CurrentSwap");
            this.ClearStateValue(m_CurrPage);
            this.ClearStateValue("bIsDefaultCaseContactSelected");
            this.ClearStateValue("NextKey");
            this.ClearStateValue("HasAsset");
            this.ClearStateValue(CaseTypeCompCompListId);
            this.ClearStateValue(CaseTypeCompListId);
        }

        /// <summary>
        /// Registers the components the handlers later fetch from CompList by id: the source case,
        /// both site collections and the case type always when CompList exists, and the case
        /// contact only when a trial instance can be created.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result res = Result.Success;

            res = base.SetDefaultValues();
            if (res.IsSuccess)
            {
                // Gives PropertiesCount a value before any handler reads it.
                PropertiesCount = 0;

                // Create SourceCase and associated properties collection
                if (this.CompList != null)
                {
                    // Each NewComponent call is registered under the id its readers use.
                    this.CompList.Add(this.NewComponent("Welririx.CDR.CodeEnforcement.Case", this.Context.CurrentUser), m_CASE);
                    this.CompList.Add(this.NewComponent("Welririx.CDR.CodeEnforcement.AssociatedPropertyCollection", this.Context.CurrentUser), m_NEWPROPS);
                    this.CompList.Add(this.NewComponent("Welririx.CDR.CodeEnforcement.AssociatedPropertyCollection", this.Context.CurrentUser), m_COPYPROP);
                    ICaseContact SourceCaseContact = (ICaseContact)this.NewComponent("Welririx.CDR.CodeEnforcement.CaseContact", this.Context.CurrentUser);

                    if (SourceCaseContact != null)
                    {
                        // CurrentSwap names the contact sub-view; OnContactModalClose writes the
                        // same value back after the modal closes.
                        this.SaveStateValue("CurrentSwap", "CodeEnforcementContractor.ascx");
                        this.CompList.Add(this.NewComponent("Welririx.CDR.CodeEnforcement.CaseContact", this.Context.CurrentUser), m_CaseContact);
                    }

                    // InitialLoad, OnApTypeChanged and the create loop read this type component
                    // back under CaseTypeCompCompListId.
                    this.CompList.Add(this.NewComponent<ICaseType>(), CaseTypeCompCompListId);
                }
            }

            //Create a PageValues object
            PageValues pg = new PageValues();
            // Stored whether or not the base defaults succeeded.
            this.GroupAddSettings = pg;

            return res;
        }

        /// <summary>
        /// Copies each source contact into NewApp, skipping one whose contact key and capacity both
        /// match a contact NewApp already holds; the same person under two different capacities is
        /// kept twice. The result is always Success.
        /// </summary>
        private Result CopyCaseContacts(ref ICase NewApp, ICase SourceApp)
        {
            Result res = Result.Success;

            if (res.IsSuccess)
            {
                // Carries the collection key over before the items are added.
                NewApp.CaseContacts.CaseContactKey = SourceApp.CaseContacts.CaseContactKey;
                foreach (ICaseContact SourceApplicant in SourceApp.CaseContacts)
                {
                    ICaseContact NewApplicant = (ICaseContact)this.NewComponent("Welririx.CDR.CodeEnforcement.CaseContact", this.Context.CurrentUser);
                    if (NewApplicant != null)
                    {
                        NewApplicant.CopyFrom(SourceApplicant, false);
                        bool bCaseContactExist = false;
                        foreach (ICaseContact NewContact in NewApp.CaseContacts)
                        {
                            // Duplicates are judged only against contacts already in NewApp,
                            // including ones added earlier in this loop.
                            if (NewContact.Contact.ContactKey == NewApplicant.Contact.ContactKey && NewContact.Capacity == NewApplicant.Capacity)
                            {
                                bCaseContactExist = true;
                                break;
                            }
                        }
                        if (!bCaseContactExist)
                            NewApp.CaseContacts.Add(NewApplicant);
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Copies only the source violations whose ViolationStatus converts to an empty string,
        /// each into a new violated-code component added to NewApp. A failed copy or add sets res
        /// but the loop goes on, so res reports the last violation handled.
        /// </summary>
        private Result CopyCodeViolation(ref ICase NewApp, ICase SourceApp)
        {
            Result res = Result.Success;
            try
            {
                if (res.IsSuccess)
                {
                    // The collection-level violation code is carried over before the items.
                    NewApp.CodeViolations.ViolationCode = SourceApp.CodeViolations.ViolationCode;
                    foreach (IViolatedCode SourceViolatedCode in SourceApp.CodeViolations)
                    {
                        IViolatedCode NewApplicant = (IViolatedCode)this.NewComponent("Welririx.CDR.CodeEnforcement.ViolatedCode", this.Context.CurrentUser);
                        // Skips a violation when no component could be created or its status text
                        // is not empty.
                        if (NewApplicant != null && string.IsNullOrEmpty(SourceViolatedCode.ViolationStatus.ToString()))
                        {
                            res = NewApplicant.CopyFrom(SourceViolatedCode, false);
                            if (res.IsSuccess)
                                res = NewApp.CodeViolations.Add(NewApplicant);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return res;
        }

        /// <summary>
        /// Makes the source the parent and NewApp the child. It reads NewApp.CaseKey, so it must
        /// run after AddCase has saved the new case, as the create loop does.
        /// </summary>
        private Result CopyCaseLink(ref ICase NewApp, ICase SourceApp)
        {
            Result res = Result.Success;

            IParentChildRelationship cpParentChildRelationship = (IParentChildRelationship)this.NewComponent("Welririx.CDR.CodeEnforcement.ParentChildRelationship");
            if (cpParentChildRelationship != null)
            {
                cpParentChildRelationship.ParentCase.CaseKey = SourceApp.CaseKey;
                cpParentChildRelationship.ChildCase.CaseKey = NewApp.CaseKey;
                // The capacity code comes from ebCapacity, which OnSelectCheckBox enables only
                // while cbCreateLink is ticked and OnDeSelectCheckBox empties.
                cpParentChildRelationship.Capacity.Code = (string)GetControlValue("ebCapacity");
                cpParentChildRelationship.Capacity.Load();

                res = cpParentChildRelationship.AddParentChildRelationship();
            }

            return res;
        }

        /// <summary>
        /// Adds the case's application to an existing group found by name. When no group has that
        /// name, nothing is linked and Success is returned.
        /// </summary>
        private Result CreateGroupCase(ICase NewApp, string sGroupName)
        {
            Result res = Result.Success;

            int iAppGroupKey = 1;

            // Check for duplicate Name
            if (ValidateGroupName(sGroupName, out iAppGroupKey))
            {
                // Assign Case group
                IApplicationGroupLink cpGroup = (IApplicationGroupLink)this.NewComponent("Welririx.CDR.ApplicationGroupLink", this.Context.CurrentUser);
                if (cpGroup != null)
                {
                    cpGroup.Application.ApplicationKey = NewApp.Application.ApplicationKey;
                    cpGroup.ApplicationGroup.ApplicationGroupKey = iAppGroupKey;
                    // A link that already exists is not added a second time.
                    if (!cpGroup.CheckForDuplicate())
                        res = res + cpGroup.AddApplicationGroupLink();
                }
            }

            return res;
        }

        //Determine whether the case type requires an asset and an asset site is selected while the asset license is missing
        //if yes, show a message and return false; if no, return true
        private bool ValidateAsset(ICase source, string childAppType, string copySiteMethod, IAssociatedPropertyCollection siteList)
        {
            // Starts valid; only a Required asset constraint together with an asset site and no
            // asset permission turns it false.
            bool isValid = true;

            Result res = Result.Success;
            ICaseType ct = base.NewComponent<ICaseType>();
            ct.CaseType = childAppType;
            ct.LoadByID();

            // The target type is loaded by name to read its asset constraint; Optional or other
            // settings skip the check entirely.
            if (ct.GetConstraintSetting(CDRConstraintControlEnum.Asset) == CDRConstraintsEnum.Required)
            {
                bool hasValidSite = false;

                // In EnterPrimarySites mode any entered asset site counts. In copy modes other
                // than None, the source's own asset counts. E.g. a type requiring an asset, one
                // entered site with AssetKey 900 and HasAsset false show the message and return
                // false.
                if (copySiteMethod == "EnterPrimarySites")
                {
                    foreach (IAssociatedProperty associatedProperty in siteList)
                    {
                        if (associatedProperty.Asset.AssetKey > 1)
                        {
                            hasValidSite = true;
                            break;
                        }
                    }
                }
                else if (copySiteMethod != "None")
                {
                    if (source.Asset.AssetKey > 1)
                    {
                        hasValidSite = true;
                    }
                }

                // Only when an asset site would be used without the asset license and template
                // setting is the run blocked.
                if (hasValidSite && !this.HasAsset)
                {
                    isValid = false;
                    base.OpenMessageBox(this.LoadLocalString("NoAvilableSite"));
                }
            }

            return isValid;
        }

        /// <summary>
        /// Handler for the create action. It works out how many cases to make, validates the page,
        /// type, asset rule and group name, and may detour through the contact modal. It then
        /// builds each copy in one reused case component, saving, linking and clearing it on each
        /// pass.
        /// </summary>
        public override Result OnCreateApplicationGroup()
        {
            Result res = Result.Success;
            PageValues pg = this.GroupAddSettings;
            int iNumberToCreate = 0;
            ArrayList alCaseKeys = new ArrayList();

            try
            {
                // The list starts with the marker string "Case" followed by each created case key,
                // and the whole list is handed to CloseView.
                alCaseKeys.Add("Case");
                IAssociatedPropertyCollection apcNewProps = this.CompList.GetById<IAssociatedPropertyCollection>(m_NEWPROPS);
                string selectedSiteMethod = (string)GetControlValue("ddbSite");
                // In EnterPrimarySites mode one case is made per entered site, so the count is the
                // collection size; any other mode uses the typed count.
                if (selectedSiteMethod == "EnterPrimarySites")
                {
                    iNumberToCreate = apcNewProps.Count;
                }
                else
                {
                    // The control value is unboxed directly to int.
                    iNumberToCreate = (int)GetControlValue("ebNumberToCreate");
                }

                // A count below 1, including an empty site list, stops here with a message and
                // nothing is created.
                if (iNumberToCreate < 1)
                {
                    DisplayMessage("AddressParcelRequired");
                }
                else if (this.ValidatePageControls())
                {
                    // Stored by InitView when the applet was opened from the source case.
                    int iSourceKey = (int)this.GetStateValue("SourceCaseKey");
                    string sChildAppType = (string)GetControlValue("APTypeEditBox");
                    string sGroupName = (string)GetControlValue("ebApGroupName");
                    int iAppGroupKey = 1;

                    //Get the source case
                    ICase SourceApp = (ICase)this.CompList.GetByID(m_CASE);
                    Welririx.CDR.ICommonApplicationType captype = base.CompList.GetById<Welririx.CDR.ICommonApplicationType>(CaseTypeCompCompListId);

                    // Under billing, a default contact is needed when contacts are not being
                    // copied or when NeedPrimaryApplicant returns the code checked here. Until one
                    // has been saved, the contact modal opens instead of creating anything.
                    if (this.CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                    {
                        if (!pg.bContacts || this.NeedPrimaryApplicant(SourceApp, captype).Code == 2290980)
                        {
                            if (!this.bIsDefaultCaseContactSelected)
                            {
                                // create a case contact if needed
                                this.CurrentPage = "CodeEnforcementContactEdit.aspx";
                                // CurrentPage was just switched so InitialLoad builds the contact
                                // layout. Returning here also skips the billing cleanup at the
                                // end, so the CaseContact component is not cleared before the
                                // modal uses it.
                                res = this.OpenModalWindow(this.PagePath + "/CodeEnforcementContactEdit.aspx", 800, 636, this.GetEditApplicantWindowTitle());
                                return res;
                            }
                        }
                    }
                    // The source is reloaded from its stored key so the copies start from its
                    // saved data.
                    SourceApp.CaseKey = iSourceKey;
                    SourceApp.LoadByKey();
                    // Always true at this point, since counts below 1 were rejected above; one new
                    // case component is created and reused for every copy.
                    if (iNumberToCreate > 0)
                    {
                        //Create component for new case
                        ICase NewApp = (ICase)this.NewComponent("Welririx.CDR.CodeEnforcement.Case", this.Context.CurrentUser);
                        //Validate child app
                        if (!ValidateApplicationType(sChildAppType))
                        {
                            // An unknown type name marks the type box and stops before anything is
                            // saved.
                            Page.AddCommand(new CmdSetValidationMsg("APTypeEditBox", "Invalid Case Type"));
                            return res;
                        }

                        NewApp.CaseType.CaseType = sChildAppType;
                        res = NewApp.CaseType.Load();

                        //Validate asset constraint
                        if (!ValidateAsset(SourceApp, sChildAppType, selectedSiteMethod, apcNewProps))
                        {
                            // ValidateAsset has already shown its message when it fails.
                            return res;
                        }
                        //Validate group
                        if (pg.bCreateAsGroup)
                        {
                            // When grouping, the name must match an existing Code Enforcement
                            // group; otherwise the group box is marked and the run stops.
                            if (!ValidateGroupName(sGroupName, out iAppGroupKey))
                            {
                                Page.AddCommand(new CmdSetValidationMsg("ebApGroupName", "Invalid Case Group Name"));
                                return res;
                            }
                        }

                        //Create Group if needed
                        if (res.IsSuccess && pg.bCreateAsGroup)
                        {
                            // The source case's own application is put into the group once, before
                            // any copy is made.
                            if (res.IsSuccess)
                                res = this.CreateGroupCase(SourceApp, sGroupName);
                        }

                        #region gather case links here for use in later relations
                        // Keys of the source's children and parents are gathered once before the
                        // loop and passed to GroupAddParentChildLinks on every pass where
                        // bParentChild is set.
                        ArrayList alChilds = new ArrayList();
                        foreach (IParentChildRelationship link in SourceApp.ChildRelationships)
                            alChilds.Add(link.ChildCase.CaseKey);
                        ArrayList alParents = new ArrayList();
                        foreach (IParentChildRelationship link in SourceApp.ParentRelationships)
                            alParents.Add(link.ParentCase.CaseKey);
                        #endregion  //gather case links

                        #region Create child cases
                        // Runs iNumberToCreate times, at least once. Once any step fails, res
                        // stays failed and the remaining passes do nothing, so cases saved in
                        // earlier passes remain.
                        for (int i = 0; i != iNumberToCreate; i++)
                        {
                            if (res.IsSuccess)
                            {
                                //Set flags so that everything will be copied over
                                NewApp.ProcessCollectionsRecursively = true;
                                // Both the case and its application are flagged, so the save
                                // covers the case's and the application's child collections.
                                NewApp.Application.ProcessCollectionsRecursively = true;
                                //Copy appropriate data
                                if (pg.bApplicationData)
                                {
                                    // CopyCaseData copies the case fields and attachment
                                    // references and ends by setting the chosen type.
                                    res = CopyCaseData(ref NewApp, SourceApp, sChildAppType);
                                }
                                if (res.IsSuccess)
                                {
                                    // Runs whether or not case data was copied; the flag passed in
                                    // tells it which.
                                    res = res + this.CreateAgencyApplicationData(NewApp, SourceApp, pg.bApplicationData);
                                }

                                if (pg.bContacts)
                                {
                                    // Source contacts are copied as a whole collection; a modal
                                    // default contact is added after this.
                                    NewApp.CaseContacts.CopyFrom(SourceApp.CaseContacts, false);
                                }

                                // A default applicant needs to be populated, even if the contacts checkbox is not checked
                                if (this.bIsDefaultCaseContactSelected)
                                {
                                    // The modal's contact is copied into a fresh component, so the
                                    // CompList entry stays intact for the next pass.
                                    ICaseContact unsavedCaseContactRecord = (ICaseContact)CompList.GetByID(m_CaseContact);
                                    ICaseContact newAppCaseContact = (ICaseContact)this.NewComponent("Welririx.CDR.CodeEnforcement.CaseContact", this.CurrentUser);
                                    newAppCaseContact.CopyFrom(unsavedCaseContactRecord);

                                    // The contact's case type name comes from state, set by
                                    // OnApTypeChanged or by the contact branch of InitialLoad.
                                    newAppCaseContact.Case.CaseType.CaseType = this.GetStateValue<string>(CaseTypeCompListId);
                                    newAppCaseContact.Case.CaseType.LoadByID();
                                    newAppCaseContact.IsRespAccountHolder = true;

                                    // The chosen type's responsible-account-holder setting governs
                                    // this step, and the contact is added only if it succeeds.
                                    res = CDRUtils.SetRespAccountHolder(NewApp, newAppCaseContact, (short)captype.RespAccountHolder);
                                    if (res.IsSuccess)
                                    {
                                        res = NewApp.CaseContacts.Add(newAppCaseContact);
                                    }
                                }

                                #region Apply new site prop collection pType specific Site properties
                                if (res.IsSuccess)
                                {
                                    // EnterPrimarySites gives copy i the i-th entered site and
                                    // then loads that site's current owners; e.g. three sites make
                                    // three cases, one per site. CopyPrimarySite copies the
                                    // source's sites. Any other mode copies associated sites only
                                    // when cbAssociated is ticked.
                                    if (selectedSiteMethod == "EnterPrimarySites")
                                    {
                                        //set site data from raw data first
                                        res = AddressData(ref NewApp, (IAssociatedProperty)apcNewProps[i], SourceApp);
                                        //...then fill in the property owners
                                        res = res + NewApp.FillPrimarySiteCurrentOwners();
                                    }
                                    else if (selectedSiteMethod == "CopyPrimarySite")
                                    {
                                        // Under billing, a type that requires a primary site
                                        // cannot be copied from a source with no address, parcel
                                        // or property key above 1. The message shows and the
                                        // handler returns on the first pass, before anything is
                                        // saved.
                                        if ((this.CurrentUser.HasPurchasedServerLicense("CDR Billing") &&
                                             NewApp.CaseType.AccountTypeConfiguration == CDRAccountTypeConfiguration.RequiresPrimarySite) &&
                                            SourceApp.Address.AddressKey <= 1 && SourceApp.Parcel.ParcelKey <= 1 && SourceApp.Property.PropertyKey <= 1)
                                        {
                                            DisplayMessage("CopyPrimarySiteEmpty");
                                            return res;
                                        }
                                        // Passes false, so the source's primary site is copied as
                                        // well as its associated sites.
                                        res = AddressData(ref NewApp, SourceApp, false);
                                    }
                                    else
                                    {
                                        // Passes true, so only associated sites are copied and no
                                        // primary site is set.
                                        if (pg.bCopySites)//if option - copy secondary sites is checked 
                                            res = AddressData(ref NewApp, SourceApp, true);
                                        if (this.CurrentUser.HasPurchasedServerLicense("CDR Billing") &&
                                             NewApp.CaseType.AccountTypeConfiguration == CDRAccountTypeConfiguration.RequiresPrimarySite)
                                        {
                                            // With no primary site on the new case, a type that
                                            // requires one under billing stops the run here.
                                            DisplayMessage("NonePrimarySiteRequired");
                                            return res;
                                        }
                                    }
                                }
                                #endregion                                

                                #region Copy open code violation checkbox is checked
                                if (pg.bOpenCodeViolations)
                                {
                                    // Only violations whose status is empty are copied, and their
                                    // result is added to res.
                                    res = res + CopyCodeViolation(ref NewApp, SourceApp);
                                }
                                #endregion

                                // The chosen type is set and loaded again by name after all the
                                // copy steps above.
                                if (res.IsSuccess)
                                {
                                    //Set Source Application Type component with source app type...
                                    NewApp.CaseType.CaseType = sChildAppType;
                                    //...and set type key to source app
                                    res = NewApp.CaseType.Load();
                                }
                                // CopyStartDetails fills NewApp's details from the source's, with
                                // the bDetails flag passed in.
                                if (res.IsSuccess)
                                {
                                    // copy/set all user-entered details for child case application
                                    res = this.CopyStartDetails<ICaseDetailTypeCollection>(NewApp.Details, SourceApp.Details, pg.bDetails);
                                }

                                //----------------------------
                                // Account
                                //----------------------------
                                NewApp.Application.Account = 1;

                                #region Create New Case and Copy Data
                                // Source attachments are added to the new application only when
                                // cbAttachments is ticked.
                                if (res.IsSuccess && pg.bAttachments)
                                {
                                    res = res + NewApp.Application.GroupAddAttachments(SourceApp.Application);
                                }
                                if (res.IsSuccess)
                                {
                                    // AddCase saves the new case; the steps below read
                                    // NewApp.CaseKey and the application key, so they must follow
                                    // it.
                                    res = NewApp.AddCase();
                                }

                                // separate construction of new app and copy work fields
                                // so that errors on new app creation can be reworked 
                                // by the user
                                if (res.IsSuccess && pg.bDetails &&
                                    NewApp.CaseType.CaseTypeKey == SourceApp.CaseType.CaseTypeKey)
                                {
                                    // Needs both the flag and an equal type key, so details are
                                    // never copied here between different case types.
                                    res = this.CopyDetails(NewApp.Details, SourceApp.Details);
                                }

                                if (res.IsSuccess)
                                {
                                    // Every service request on the source application is linked to
                                    // the new application by its number. Results are added up, so
                                    // one failure marks res without stopping the rest.
                                    if (pg.bServiceRequests)
                                    {
                                        // The collection is created without a null check and
                                        // loaded by the source application key.
                                        IApplicationServiceRequestCollection srCollection = Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.ApplicationServiceRequestCollection", null, this.CurrentUser.UserInfo) as IApplicationServiceRequestCollection;
                                        srCollection.Application = SourceApp.Application.ApplicationKey;
                                        srCollection.Load();

                                        foreach (IApplicationServiceRequest srInfo in srCollection)
                                        {
                                            IApplicationServiceRequest newService = Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.ApplicationServiceRequest", null, this.CurrentUser.UserInfo) as IApplicationServiceRequest;
                                            newService.ServiceRequest.ServiceRequestNumber = srInfo.ServiceRequest.ServiceRequestNumber;
                                            newService.Application.ApplicationKey = NewApp.Application.ApplicationKey;

                                            res += newService.Add();
                                        }
                                    }

                                    IApplicationRelatedLinkCollection appRelLinks = (IApplicationRelatedLinkCollection)this.NewComponent("Welririx.CDR.ApplicationRelatedLinkCollection");
                                    if (appRelLinks != null)
                                    {
                                        DBOperativeCollection opsAppRelatedLinks = new DBOperativeCollection();
                                        DBOperativeCollection opsInnerOps = new DBOperativeCollection();
                                        // Selects links where the source is on either side:
                                        // Application1 equals the source, OR, through the nested
                                        // collection, Application2 equals it.
                                        opsAppRelatedLinks.Add(new IDOperativeByCommonID("CDR", "ApplicationRelatedLink.Application1", ComparisonOperator.Equals, SourceApp.Application.ApplicationKey));
                                        opsInnerOps.Add(new IDOperativeByCommonID("CDR", "ApplicationRelatedLink.Application2", ComparisonOperator.Equals, SourceApp.Application.ApplicationKey));
                                        opsAppRelatedLinks.Add(new IDOpNestCollection(opsInnerOps, Concatinator.OR, Concatinator.OR));
                                        res = appRelLinks.Load(opsAppRelatedLinks);
                                        // Links are copied only when the load succeeded and found
                                        // rows.
                                        if (res.IsSuccess & !res.IsNoDataFound)
                                        {
                                            foreach (IApplicationRelatedLink appRelLink in appRelLinks)
                                            {
                                                IApplicationRelatedLink newAppRelLink = (IApplicationRelatedLink)this.NewComponent("Welririx.CDR.ApplicationRelatedLink");
                                                if (newAppRelLink != null)
                                                {
                                                    newAppRelLink.Application1.ApplicationKey = NewApp.Application.ApplicationKey;
                                                    // The new link puts the new application first and
                                                    // the other side of the source link second,
                                                    // whichever side the source was on; e.g. a link
                                                    // stored as (Building permit, source) becomes (new
                                                    // case, Building permit).
                                                    if (appRelLink.Application1.ApplicationKey == SourceApp.Application.ApplicationKey)
                                                        newAppRelLink.Application2.ApplicationKey = appRelLink.Application2.ApplicationKey;
                                                    else
                                                        newAppRelLink.Application2.ApplicationKey = appRelLink.Application1.ApplicationKey;
                                                    // A link is added only when the checkbox for its
                                                    // product family is ticked. Families absent from
                                                    // this switch, Code Enforcement included, are never
                                                    // copied.
                                                    switch (newAppRelLink.Application2.CDRProductFamily)
                                                    {
                                                        case CDRProductFamily.Building:
                                                            if (pg.bBuilding)
                                                                res += newAppRelLink.AddLink();
                                                            break;
                                                        case CDRProductFamily.License:
                                                            if (pg.bLicense)
                                                                res += newAppRelLink.AddLink();
                                                            break;
                                                        case CDRProductFamily.Planning:
                                                            if (pg.bPlanning)
                                                                res += newAppRelLink.AddLink();
                                                            break;
                                                        case CDRProductFamily.Trade:
                                                            if (pg.bTrade)
                                                                res += newAppRelLink.AddLink();
                                                            break;
                                                        case CDRProductFamily.Project:
                                                            if (pg.bProject)
                                                                res += newAppRelLink.AddLink();
                                                            break;
                                                        case CDRProductFamily.Use:
                                                            if (pg.bUse)
                                                                res += newAppRelLink.AddLink();
                                                            break;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                }

                                // Create Link to parent
                                if (pg.bLinkToSource && res.IsSuccess)
                                {
                                    // Requires cbCreateLink; CopyCaseLink records the source as
                                    // parent, using the capacity typed in ebCapacity.
                                    res = this.CopyCaseLink(ref NewApp, SourceApp);
                                }
                                if (pg.bParentChild && res.IsSuccess)
                                {
                                    // Repeats the source's own parent and child links on the new
                                    // case, using the keys gathered before the loop.
                                    res = NewApp.GroupAddParentChildLinks(alParents, alChilds);
                                }

                                // Create Group if needed
                                if (res.IsSuccess && pg.bCreateAsGroup)
                                {
                                    // Each new case joins the same named group the source joined
                                    // before the loop.
                                    if (res.IsSuccess)
                                        res = this.CreateGroupCase(NewApp, sGroupName);
                                }

                                if (res.IsSuccess)
                                {
                                    // Advances the new case's state only after it has been saved,
                                    // linked and grouped.
                                    res = NewApp.ProcessNextState();
                                }

                                if (res.IsSuccess)
                                {
                                    // The key is recorded before Clear wipes it. Clear and
                                    // ClearAgencyChildren then reset the same component for the
                                    // next pass.
                                    alCaseKeys.Add(NewApp.CaseKey);
                                    res = NewApp.Clear();
                                    if (res.IsSuccess)
                                        res = res + NewApp.ClearAgencyChildren();
                                }
                                #endregion //Create New Case and Copy Data
                            }
                        }
                        #endregion //Create child cases

                        //Display number of cases created and close window
                        if (res.IsSuccess)
                        {
                            // Reports the requested count, which equals the number made, because
                            // res can only be Success here if every pass succeeded.
                            OpenMessageBox("Successfully created " + iNumberToCreate + " " + sChildAppType + " case(s).");

                            // CloseView receives the "Case" marker followed by the new keys.
                            res = res + CloseView(alCaseKeys.ToArray());
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            // Every path that falls out of the try block, including the count and page validation
            // failures, passes through HandleUserErrors.
            res = HandleUserErrors(res);

            #region cleanup state if needed
            // Under billing, the modal's contact is cleared and the flag reset, so the next create
            // run asks for a contact again.
            if (HasCDRBillingLicense)
            {
                Welririx.CDR.ICommonApplicant appCaseContact = CompList.GetById<Welririx.CDR.ICommonApplicant>(m_CaseContact);
                appCaseContact.Clear();
                bIsDefaultCaseContactSelected = false;
            }
            #endregion

            return res;
        }

        public Result OnGroupNamePopup()
        {
            // Opens the group picker for Code Enforcement with the current name; a single space
            // counts as an empty name.
            Result res = Result.Success;
            string sCurrText = "";
            if (sCurrText != null)
            {
                sCurrText = GetControlValue("ebApGroupName").ToString();
                if (sCurrText.CompareTo(" ") == 0)
                    sCurrText = "";
            }

            // The picker's selection comes back through OnGroupNamePopupClose.
            res = this.CallChildApplet("Welririx.CDR.ApplicationGroupPopupApplet", new Welririx.UI.Web.Events.EventDelegate(OnGroupNamePopupClose), true, CDRProductFamily.CodeEnforcement, sCurrText);

            return res;
        }

        /// <summary>
        /// Reads the picker's selected rows. A bound key column above 1 is saved as ApGroupKey, and
        /// a bound name column fills ebApGroupName, which is what ValidateGroupName checks at
        /// create time.
        /// </summary>
        public Result OnGroupNamePopupClose(params object[] val)
        {
            Result res = Result.Success;

            // Anything other than a GridState in val[0], or no selected row, leaves the page
            // unchanged.
            if (val != null && val.Length > 0 && val[0] is Welririx.UI.Web.Controls.GridState)
            {
                Welririx.UI.Web.Controls.GridState myState = val[0] as Welririx.UI.Web.Controls.GridState;
                if (myState != null && myState.SelectedRows.Count > 0)
                {
                    foreach (Welririx.UI.Web.Controls.GridState.GridRow myRow in myState.SelectedRows)
                    {
                        foreach (Welririx.UI.Web.Controls.GridState.GridCell myCell in myRow.Cells)
                        {
                            // only act on cells that have an id, which means they are data bound to a column
                            if (myCell.Column.ID != null)
                            {
                                if (myCell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
                                {
                                    // int.Parse throws if the cell text is not an integer.
                                    int iKeyVal = int.Parse(myCell.Value.ToString());
                                    if (iKeyVal > 1)
                                        this.SaveStateValue("ApGroupKey", iKeyVal);
                                }
                                else if (myCell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupName") == 0)
                                    SetControlValue("ebApGroupName", myCell.Value.ToString());
                            }
                        }
                    }
                }
            }
            return res;
        }

        public Result OnSelectContactType()
        {
            // Marks the contact control applet as licensed only for the Contractor contact type
            // and unlicensed for every other type.
            Result res = Result.Success;

            bool licenseable = false;

            ICaseContact caseContact = (ICaseContact)this.CompList.GetByID(m_CaseContact);
            VisualDelegate contactVisual = this.FindChild("Welririx.Resources.ContactControlApplet");

            if (contactVisual != null && caseContact != null)
            {
                // if the selected contact type is contractor, mark the contact control applet as licensed
                if (caseContact.ContactType == CaseContactType.Contractor)
                {
                    licenseable = true;
                }
                // Nothing is set when the contact component or the child applet cannot be found.
                this.SetDelegateProperty(contactVisual, "IsLicensed", licenseable);
            }

            return res;
        }

        /// <summary>
        /// Applies the site drop-down choice. EnterPrimarySites locks ebNumberToCreate to
        /// PropertiesCount and shows the editable site list. CopyPrimarySite and any other value
        /// make the count required and editable, with a read-only site view or a blank view.
        /// </summary>
        public Result OnSelectSiteRule()
        {
            Result res = Result.Success;

            string option = (string)GetControlValue("ddbSite");

            if (option == "EnterPrimarySites")
            {
                // E.g. with 3 entered sites the box shows "3"; with none it is left blank rather
                // than showing "0".
                if (PropertiesCount == 0)
                    res = SetControlValue(GetDecoratedName("ebNumberToCreate"), "");
                else
                    res = SetControlValue(GetDecoratedName("ebNumberToCreate"), PropertiesCount.ToString());
                res = res + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNumberToCreate"), "Required", "false"));
                res = res + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNumberToCreate"), "enabled", false));

                CmdSwapView cmdSwap;
                // The sub-view holds the address/parcel grid that the site add, delete and map
                // handlers refresh.
                res += SwapView("uccAddressParcel", PagePath + "/CaseBulkAddAddressParcel.ascx", out cmdSwap);
            }
            else if (option == "CopyPrimarySite")
            {
                res = res + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNumberToCreate"), "Required", "true"));
                res = res + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNumberToCreate"), "enabled", true));

                res = res + this.SwapView("uccAddressParcel", this.PagePath + "/CaseBulkAddAddressParcelReadOnly.ascx");
            }
            else
            {
                res = res + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNumberToCreate"), "Required", "true"));
                res = res + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNumberToCreate"), "enabled", true));

                res = res + this.SwapView("uccAddressParcel", this.PagePath + "/CaseBlank.ascx");
            }
            return res;
        }

        /// <summary>
        /// Removes the rows the grid marks deleted, then recomputes the count from the collection.
        /// The grid refresh runs in every case, and its result replaces res.
        /// </summary>
        public Result OnSitePropDelete()
        {
            Result res = Result.Success;
            IAssociatedPropertyCollection apcNewProps = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);

            if (apcNewProps != null)
            {
                // The grid state is found by a control name containing grAddressProperties.
                GridState oGrid = (GridState)GetControlValueContaining("grAddressProperties");
                if (oGrid != null)
                {
                    foreach (int key in oGrid.DeletedKeys)
                    {
                        // Deleted keys are the AssociatedPropertyKey values handed out by NextKey.
                        apcNewProps.RemoveByKey(key);
                    }
                    // Recounted from the collection, so the figure stays correct even if a key was
                    // not found.
                    PropertiesCount = apcNewProps.Count;
                    SetControlValue(GetDecoratedName("ebNumberToCreate"), PropertiesCount);
                }
                else
                {
                    OpenMessageBox("Could not get GridState.");
                }
            }
            else
            {
                OpenMessageBox("Could not get associated properties collection from CompList.");
            }

            res = RefreshAddressPropGrid();

            return res;
        }

        public Result OnSitePropAdd()
        {
            // The site picked in the child applet comes back through OnSitePopupClosed.
            Result res = Result.Success;

            res = res + CallChildApplet("Welririx.CDR.CodeEnforcement.CaseAssociatedPropertySelectApplet", new Welririx.UI.Web.Events.EventDelegate(OnSitePopupClosed), true);

            return res;
        }

        /// <summary>
        /// Callback of the duplicate-site Yes/No box: obj[0] is the button text, and only "Yes"
        /// adds the site parked under DuplicateProperty and updates the count and grid.
        /// </summary>
        public Result AddDuplicateProp(params object[] obj)
        {
            Result res = Result.Success;

            //MessageForm also passes the button clicked to this function
            string sOption = (string)obj[0];
            if (sOption == "Yes")
            {
                IAssociatedPropertyCollection apcNewProps = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);
                if (apcNewProps != null)
                {
                    res = apcNewProps.Add((IAssociatedProperty)this.GetStateValue("DuplicateProperty"));
                    PropertiesCount = apcNewProps.Count;
                    SetControlValue(GetDecoratedName("ebNumberToCreate"), PropertiesCount);
                    res = res + RefreshAddressPropGrid();
                }
            }
            return res;
        }

        /// <summary>
        /// Accepts a site from the picker or the map drawer. A new site is added at once; one that
        /// matches an existing entry is parked in state while the user is asked, and
        /// AddDuplicateProp finishes the add on Yes.
        /// </summary>
        public Result OnSitePopupClosed(params object[] obj)
        {
            Result res = Result.Success;

            // An empty callback array, or a null first element, changes nothing.
            if (obj.Length > 0)
            {
                IAssociatedProperty siteProp = (IAssociatedProperty)obj[0];
                if (siteProp != null)
                {
                    // AutoLoad is switched off before the key is assigned.
                    siteProp.AutoLoad = false;

                    //set generic key. Cannot be a constant and must be unique for binding to grid control!
                    siteProp.AssociatedPropertyKey = this.NextKey;

                    // A site whose key for its own type is 1 or less is ignored, and the count and
                    // grid are left untouched.
                    IAssociatedPropertyCollection apcNewProps = this.CompList.GetById<IAssociatedPropertyCollection>(m_NEWPROPS);

                    //make sure we got a valid property
                    if (((siteProp.Type == ApplicationSiteOption.Address) && siteProp.Address.AddressKey > 1) ||
                                  ((siteProp.Type == ApplicationSiteOption.Asset) && siteProp.Asset.AssetKey > 1) ||
                                  ((siteProp.Type == ApplicationSiteOption.Parcel) && siteProp.Parcel.ParcelKey > 1) ||
                                  ((siteProp.Type == ApplicationSiteOption.PropertyInformation) && siteProp.Property.PropertyKey > 1))
                    {
                        //ask before adding a duplicate site
                        if (isPropADuplicate(siteProp, apcNewProps).IsNoDataFound)
                        {
                            // isPropADuplicate reports NoDataFound when no matching entry exists,
                            // which means the site is new.
                            apcNewProps.Add(siteProp);
                        }
                        else
                        {
                            // The parked site is read back by AddDuplicateProp when the user
                            // answers Yes.
                            this.SaveStateValue("DuplicateProperty", siteProp);
                            res = OpenMessageBox(LoadLocalString("DuplicateSiteContinue"),
                                    CmdShowMessageBox.MessageBoxType.YesNo,
                                    new Welririx.UI.Web.Events.EventDelegate(AddDuplicateProp), CmdShowMessageBox.MessageBoxButton.No, CmdShowMessageBox.MessageBoxButton.Yes);
                        }

                        // Updated at once, so while the question is open the count excludes the
                        // parked site; AddDuplicateProp updates it again.
                        PropertiesCount = apcNewProps.Count;
                        SetControlValue(GetDecoratedName("ebNumberToCreate"), PropertiesCount);
                        res = RefreshAddressPropGrid();
                    }
                }
            }
            return res;
        }

        public Result OnClose()
        {
            Result res = Result.Success;

            res = this.CloseView(true, (object[])null);

            return res;
        }

        /// <summary>
        /// Returns Success at the first entry of the same type and key, and NoDataFound when none
        /// matches, so callers test IsNoDataFound for "not a duplicate".
        /// </summary>
        public Result isPropADuplicate(IAssociatedProperty oProp, IAssociatedPropertyCollection siteProps)
        {
            Result res = Result.NoDataFound;

            foreach (IAssociatedProperty oIterProp in siteProps)
            {
                if (oIterProp.Type == oProp.Type)
                {
                    switch (oProp.Type)
                    {
                        case ApplicationSiteOption.Address:
                            if (oProp.Address.AddressKey == oIterProp.Address.AddressKey)
                            {
                                return Result.Success;
                            }
                            break;
                        case ApplicationSiteOption.Parcel:
                            if (oProp.Parcel.ParcelKey == oIterProp.Parcel.ParcelKey)
                            {
                                return Result.Success;
                            }
                            break;
                        case ApplicationSiteOption.PropertyInformation:
                            if (oProp.Property.PropertyKey == oIterProp.Property.PropertyKey)
                            {
                                return Result.Success;
                            }
                            break;
                        case ApplicationSiteOption.Asset:
                            // Assets also need the same floor, room and four linear measures after
                            // rounding to 4 decimals; e.g. 12.34561 and 12.34564 both round to
                            // 12.3456 and match, while 12.3456 and 12.3457 do not.
                            if (oProp.Asset.AssetKey == oIterProp.Asset.AssetKey
                                && oProp.BuildingFloor.FloorDetailKey == oIterProp.BuildingFloor.FloorDetailKey
                                && oProp.BuildingRoom.RoomDetailKey == oIterProp.BuildingRoom.RoomDetailKey
                                && Math.Round(oProp.LinearFromFeet, 4) == Math.Round(oIterProp.LinearFromFeet, 4)
                                && Math.Round(oProp.LinearFromMeters, 4) == Math.Round(oIterProp.LinearFromMeters, 4)
                                && Math.Round(oProp.LinearToFeet, 4) == Math.Round(oIterProp.LinearToFeet, 4)
                                && Math.Round(oProp.LinearToMeters, 4) == Math.Round(oIterProp.LinearToMeters, 4)
                                )
                            {
                                return Result.Success;
                            }
                            break;
                    }
                }
            }
            return res;
        }

        public Result RefreshAddressPropGrid()
        {
            // Returns NoDataFound when no grid state is found, and Success after refreshing it.
            Result res = Result.NoDataFound;

            Object keyVal = GetControlValueContaining("grAddressProperties");
            if (keyVal is GridState)
            {
                ((GridState)keyVal).Refresh(true);
                res = Result.Success;
            }

            return res;
        }

        public Result APTypePopupSearch()
        {
            Result res = Result.Success;
            // The chosen type returns through APTypePopupClosed.
            res = res + CallChildApplet("Welririx.CDR.CodeEnforcement.CaseTypePopupApplet", new Welririx.UI.Web.Events.EventDelegate(APTypePopupClosed), true);

            return res;
        }

        /// <summary>
        /// Copies the picker's selected key onto the case type component as its type name and
        /// reruns OnApTypeChanged. It returns Success whatever that reports.
        /// </summary>
        public Result APTypePopupClosed(params object[] val)
        {
            Result res = Result.Success;
            if (val != null && val.Length > 0 && val[0] is Welririx.UI.Web.Controls.GridState)
            {
                Welririx.UI.Web.Controls.GridState myState = val[0] as Welririx.UI.Web.Controls.GridState;
                Welririx.CDR.ICommonApplicationType captype = base.CompList.GetById<Welririx.CDR.ICommonApplicationType>(CaseTypeCompCompListId);
                // Converter.CastToString turns the selected key into the type name that
                // OnApTypeChanged loads by.
                captype.ApplicationType = Welririx.Core.Converter.CastToString(myState.SelectedKey);
                this.OnApTypeChanged();
            }

            return Result.Success;
        }

        /// <summary>
        /// Loads the type by name. When it is found and differs from the source's type name, the
        /// name is saved under CaseTypeCompListId and cbDetails is unticked and disabled. When it
        /// matches, or the load finds nothing, cbDetails is enabled again but not ticked.
        /// </summary>
        public Result OnApTypeChanged()
        {
            Result res = Result.Success;

            Welririx.CDR.ICommonApplicationType captype = base.CompList.GetById<Welririx.CDR.ICommonApplicationType>(CaseTypeCompCompListId);

            if (captype != null)
            {
                res = captype.LoadByID();
                if (res.IsSuccess && !res.IsNoDataFound)
                {
                    // Compared by name against the SourceAppType saved in InitView; e.g. source
                    // type A with chosen type B turns details off.
                    if (captype.ApplicationType != (string)this.GetStateValue("SourceAppType"))
                    {
                        //set out new selected case type
                        this.SaveStateValue(CaseTypeCompListId, captype.ApplicationType);

                        //disable copying details if app type differs from source
                        res = res + this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("cbDetails"), "checked", false));
                        // The result of the untick command is replaced by the EnableControl
                        // result.
                        res = base.EnableControl("cbDetails", false);
                    }
                    else
                    {
                        res = base.EnableControl("cbDetails", true);
                    }
                }
                else
                {
                    res = base.EnableControl("cbDetails", true);
                }
            }

            return res;
        }

        /// <summary>
        /// Shows the localized text for sMsgID only when the string table exists and the text is
        /// not empty. Otherwise nothing is shown, and Success is returned unless the lookup failed.
        /// </summary>
        private Result DisplayMessage(string sMsgID)
        {
            Result res = Result.Success;

            string sMSG = null;
            if (Welririx.Core.ServerApplication.Strings != null)
            {
                res = LoadLocalString(ref sMSG, sMsgID);
            }
            if (res.IsSuccess && sMSG != null && sMSG.Length > 0)
            {
                OpenMessageBox(sMSG);
            }

            return res;
        }

        /// <summary>
        /// Copies case-level fields and attachment references from the source. The result returned
        /// is that of loading the target type sAppType at the end.
        /// </summary>
        private Result CopyCaseData(ref ICase NewApp, ICase SourceApp, string sAppType)
        {
            Result res = Result.Success;

            // The source's type name is set first; the end of the method sets and loads sAppType.
            NewApp.CaseType.CaseType = SourceApp.CaseType.CaseType;

            // Copy case group if it is allowed for the new case type
            if (CDRUtils.ValidateFilterCode(CDRProductFamily.CodeEnforcement, CDRFilterCodeGroupType.BulkAdd, sAppType, SourceApp.CaseGroup.Code, this.CurrentUser))
                NewApp.CaseGroup = SourceApp.CaseGroup;
            // CaseGroup is copied on the line above only when the bulk-add filter accepts the
            // source's group code for the target type sAppType.
            NewApp.Priority = SourceApp.Priority;
            NewApp.Source = SourceApp.Source;
            NewApp.IsBuildingApplicationAffected = SourceApp.IsBuildingApplicationAffected;
            NewApp.IsCaseAffected = SourceApp.IsCaseAffected;
            NewApp.IsLicenseAffected = SourceApp.IsLicenseAffected;
            NewApp.IsPlanningApplicationAffected = SourceApp.IsPlanningApplicationAffected;
            NewApp.IsProjectApplicationAffected = SourceApp.IsProjectApplicationAffected;
            NewApp.IsUseApplicationAffected = SourceApp.IsUseApplicationAffected;
            NewApp.ExpireDateTime = SourceApp.ExpireDateTime;
            NewApp.CaseName = SourceApp.CaseName;
            NewApp.Comments = SourceApp.Comments;
            // CaseDateTime is reset to DateTime.MinValue rather than copied.
            NewApp.CaseDateTime = DateTime.MinValue;
            foreach (IApplicationAttachment oAppAt in SourceApp.Application.ApplicationAttachments)
            {
                IApplicationAttachment newAppAt = (IApplicationAttachment)this.NewComponent("Welririx.CDR.ApplicationAttachment");
                if (newAppAt != null)
                {
                    // Only the attachment id and key are set on each new link.
                    newAppAt.Attachment.AttachmentID = oAppAt.Attachment.AttachmentID;
                    newAppAt.Attachment.AttachmentKey = oAppAt.Attachment.AttachmentKey;
                    NewApp.Application.ApplicationAttachments.Add(newAppAt);
                }
            }
            // Case type will be looked up by string, so set the string, then look up the key

            NewApp.CaseType.CaseType = sAppType;
            res = NewApp.CaseType.Load();

            return res;
        }

        /// <summary>
        /// Copies location and sites from the source. bAssociatedPropertiesOnly is false for
        /// CopyPrimarySite and true for the no-primary-site mode, and the cbAssociated flag is
        /// passed along.
        /// </summary>
        private Result AddressData(ref ICase NewApp, ICase SourceApp, bool bAssociatedPropertiesOnly)
        {
            Result res = Result.Success;

            PageValues pg = this.GroupAddSettings;

            // The location is copied before the sites.
            NewApp.Location = SourceApp.Location;

            // copy source sites
            res = SourceApp.CopySites(NewApp, pg.bCopySites, bAssociatedPropertiesOnly);

            return res;
        }

        private Result AddressData(ref ICase NewApp, IAssociatedProperty siteProp, ICase oSourceApp)
        {
            // Gives NewApp the single site siteProp as its primary site. The source component's
            // primary site keys and asset data are reset in memory first, so the source carries no
            // primary site when CopySites below reads it. It stays reset for the remaining passes.
            Result res = Result.Success;
            PageValues pg = this.GroupAddSettings;

            //-----------------------------
            // clear Source App sites
            //-----------------------------
            oSourceApp.Address.AddressKey = 1;
            // Keys of 1 or less are treated as no site throughout this class, so these resets
            // remove the source's primary site.
            oSourceApp.Property.PropertyKey = 1;
            oSourceApp.Parcel.ParcelKey = 1;
            oSourceApp.Asset.AssetKey = 1;

            // asset data
            oSourceApp.BuildingFloor.Clear();
            oSourceApp.BuildingRoom.Clear();
            oSourceApp.LinearFromFeet = 0.0;
            oSourceApp.LinearFromMeters = 0.0;
            oSourceApp.LinearToFeet = 0.0;
            oSourceApp.LinearToMeters = 0.0;
            //-----------------------------
            // set new app data
            //-----------------------------
            switch (siteProp.Type)
            {
                // Only the key for the site's own type is set; an asset site also carries floor,
                // room and the four linear measures.
                case ApplicationSiteOption.Address:
                    NewApp.Address.AddressKey = siteProp.Address.AddressKey;
                    break;
                case ApplicationSiteOption.PropertyInformation:
                    NewApp.Property.PropertyKey = siteProp.Property.PropertyKey;
                    break;
                case ApplicationSiteOption.Parcel:
                    NewApp.Parcel.ParcelKey = siteProp.Parcel.ParcelKey;
                    break;
                case ApplicationSiteOption.Asset:
                    NewApp.Asset.AssetKey = siteProp.Asset.AssetKey;
                    NewApp.BuildingFloor.FloorDetailKey = siteProp.BuildingFloor.FloorDetailKey;
                    NewApp.BuildingRoom.RoomDetailKey = siteProp.BuildingRoom.RoomDetailKey;
                    NewApp.LinearFromFeet = siteProp.LinearFromFeet;
                    NewApp.LinearFromMeters = siteProp.LinearFromMeters;
                    NewApp.LinearToFeet = siteProp.LinearToFeet;
                    NewApp.LinearToMeters = siteProp.LinearToMeters;
                    break;
            }
            //-----------------------------
            // copy new app sites
            //-----------------------------
            NewApp.Location = oSourceApp.Location;
            // This overload of CopySites receives the Code Enforcement family and the cbAssociated
            // flag.
            res = oSourceApp.CopySites(NewApp, CDRProductFamily.CodeEnforcement, pg.bCopySites);

            return res;
        }

        private Result ApplicationData(ref ICase NewApp, ICase SourceApp)
        {
            Result res = Result.Success;
            return res;
        }

        /// <summary>
        /// True only when the type name loads and data is found; a component that cannot be created
        /// also gives false.
        /// </summary>
        private bool ValidateApplicationType(string sAppType)
        {
            Result res = Result.Success;
            bool isValid = false;
            ICaseType AppType = (ICaseType)this.NewComponent("Welririx.CDR.CodeEnforcement.CaseType", this.CurrentUser);

            if (AppType != null)
            {
                AppType.CaseType = sAppType;
                res = AppType.Load();

                // Validate ApplicationType
                //-------------------------
                if (res.IsSuccess && !res.IsNoDataFound)
                {
                    isValid = true;
                }
                else
                {
                    isValid = false;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Looks the name up among Code Enforcement groups. NoDataFound gives false with key 0; any
        /// other outcome gives true with the loaded group's key.
        /// </summary>
        private bool ValidateGroupName(string sGroupName, out int iAppGroupKey)
        {
            Result res = Result.Success;

            bool bValidated = false;

            IApplicationGroup cagAppGroup = (IApplicationGroup)this.NewComponent("Welririx.CDR.ApplicationGroup", this.Context.CurrentUser);
            iAppGroupKey = 0;

            if (cagAppGroup != null)
            {
                cagAppGroup.ApplicationGroupName = sGroupName;
                cagAppGroup.CDRProductFamily = CDRProductFamily.CodeEnforcement;
                res = cagAppGroup.Load();

                if (res.IsNoDataFound)
                {
                    bValidated = false;
                }
                else
                {
                    iAppGroupKey = cagAppGroup.ApplicationGroupKey;
                    bValidated = true;
                }
            }

            return bValidated;
        }

        /// <summary>
        /// Turns each component chosen on the map into a site entry of the matching kind (address,
        /// parcel, property information or asset). Each entry then goes through OnSitePopupClosed,
        /// which checks its key and duplicates and updates the count and grid.
        /// </summary>
        public Result OnGroupSelectFromMapDrawer(ComponentList complist)
        {
            Result res = Result.Success;
            IDictionaryEnumerator ide = (IDictionaryEnumerator)complist.GetEnumerator();
            if (ide != null)
            {
                while (ide.MoveNext())
                {
                    // A fresh one-element array per component matches the obj[0] that
                    // OnSitePopupClosed reads.
                    object[] propList = new object[1];
                    IComponent comp = ide.Value as IComponent;
                    IAssociatedProperty oProperty = this.NewComponent<IAssociatedProperty>();
                    if (comp != null)
                    {
                        // Only the key and type are set; an asset chosen on the map carries no
                        // floor, room or linear data.
                        if (comp is IAddress)
                        {
                            oProperty.Address.AddressKey = ((IAddress)comp).AddressKey;
                            oProperty.Type = ApplicationSiteOption.Address;
                        }
                        else if (comp is IParcel)
                        {
                            oProperty.Parcel.ParcelKey = ((IParcel)comp).ParcelKey;
                            oProperty.Type = ApplicationSiteOption.Parcel;
                        }
                        else if (comp is IPropertyInformation)
                        {
                            oProperty.Property.PropertyKey = ((IPropertyInformation)comp).PropertyKey;
                            oProperty.Type = ApplicationSiteOption.PropertyInformation;
                        }
                        else if (comp is IBaseAsset)
                        {
                            oProperty.Asset.AssetKey = ((IBaseAsset)comp).AssetKey;
                            oProperty.Type = ApplicationSiteOption.Asset;
                        }
                        propList[0] = oProperty;

                        if (complist.Count > 0)
                        {
                            // The site rule is switched to EnterPrimarySites, and its layout
                            // applied, before the first site is added.
                            string selectedOption = this.GetControlValContaining<string>(GetDecoratedName("ddbSite"));
                            if (selectedOption != "EnterPrimarySites")
                            {
                                res = res + SetControlValue(GetDecoratedName("ddbSite"), "EnterPrimarySites");
                                res = res + OnSelectSiteRule();
                            }
                        }
                        // The result of OnSitePopupClosed is not added into res.
                        OnSitePopupClosed(propList);
                    }
                    else
                    {
                        OpenMessageBox("Unable to get Component from the CompList.");
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// For each component deselected on the map, finds entries of the same kind and key in the
        /// new-sites collection and removes them, then refreshes the grid. Asset entries match on
        /// asset key alone, unlike isPropADuplicate.
        /// </summary>
        public Result OnGroupRemoveFromMapDrawer(ComponentList complist)
        {
            Result res = Result.Success;
            IAssociatedPropertyCollection apcNewProps = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);
            IDictionaryEnumerator ide = (IDictionaryEnumerator)complist.GetEnumerator();
            IAssociatedPropertyCollection oPropColl = (IAssociatedPropertyCollection)this.NewComponent("Welririx.CDR.CodeEnforcement.AssociatedPropertyCollection");
            if (ide != null)
            {
                while (ide.MoveNext())
                {
                    IComponent comp = ide.Value as IComponent;
                    if (comp != null)
                    {
                        // Every entry is tested against the component, so several entries with the
                        // same key are all gathered.
                        foreach (IAssociatedProperty oProp in apcNewProps)
                        {
                            switch (oProp.Type)
                            {
                                case ApplicationSiteOption.Address:
                                    if (comp is IAddress && oProp.Address.AddressKey == ((IAddress)comp).AddressKey)
                                    {
                                        oPropColl.Add(oProp);
                                    }
                                    break;
                                case ApplicationSiteOption.Parcel:
                                    if (comp is IParcel && oProp.Parcel.ParcelKey == ((IParcel)comp).ParcelKey)
                                    {
                                        oPropColl.Add(oProp);
                                    }
                                    break;
                                case ApplicationSiteOption.PropertyInformation:
                                    if (comp is IPropertyInformation && oProp.Property.PropertyKey == ((IPropertyInformation)comp).PropertyKey)
                                    {
                                        oPropColl.Add(oProp);
                                    }
                                    break;
                                case ApplicationSiteOption.Asset:
                                    if (comp is IBaseAsset && oProp.Asset.AssetKey == ((IBaseAsset)comp).AssetKey)
                                    {
                                        oPropColl.Add(oProp);
                                    }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        OpenMessageBox("Unable to get Case from the CompList.");
                    }
                    // oPropColl keeps growing across components, and the matches gathered so far
                    // are removed after each component; the grid refresh result replaces res on
                    // every pass.
                    foreach (IAssociatedProperty oProp in oPropColl)
                    {
                        apcNewProps.Remove(oProp);
                    }
                    res = RefreshAddressPropGrid();
                }
            }
            return res;
        }

        /// <summary>
        /// Using the case info fields as specified, such as location, apn, etc., try to find a UniqueID
        /// If a UniqueID is not found, create one.
        /// Assign that UniqueID to the case's account
        /// </summary>
        /// <param name="oNewCase">The case that is to be assigned the account</param>
        /// <param name="oSourceCase">The source case that is the parent of this case</param>
        private Result SetAccount(ICase oNewCase, ICase oSourceCase)
        {
            Result res = Result.Success;
            int iKeyVal = 1;

            PageValues pg = this.GroupAddSettings;

            // When contacts are copied or a default contact was chosen, the source account is
            // reused if its identity key is above 1. Otherwise the owners of the new case's
            // primary site become its contacts.
            if (pg.bContacts || bIsDefaultCaseContactSelected)
            {
                IAccount oSrcAccount = (IAccount)ServerApplication.NewComponent("Welririx.Billing.Account", null, this.CurrentUser.UserInfo);
                oSrcAccount.AccountKey = oSourceCase.Application.Account;
                res = res + oSrcAccount.LoadByKey();
                if (res.IsSuccess)
                {
                    // An identity key of 1 or less takes the CreateLocationAccount path instead of
                    // the source account.
                    if (oSrcAccount.Identity.IdentityKey > 1)
                    {
                        iKeyVal = oSrcAccount.AccountKey;
                    }
                    else
                    {
                        res = res + CreateLocationAccount(oNewCase, out iKeyVal);
                    }
                }
            }
            else
            {
                //
                // get list of owner contacts
                //
                ArrayList alContacts;
                int nPrimaryOwner;
                // Owners are looked up from the new case's primary site by GetContactList.
                res = res + GetContactList(oNewCase, out alContacts, out nPrimaryOwner);
                //
                // set case contacts
                //
                if (alContacts.Count > 0)
                {
                    bool bIsPrimary = true;
                    // Sorting puts repeated owner keys side by side, so comparing with the
                    // previous key skips repeats. E.g. owners 7, 3, 7 with primary owner 7 sort to
                    // 3, 7, 7: 3 is added as not primary, 7 as primary, and the second 7 is
                    // skipped.
                    alContacts.Sort();
                    int iPrevKeyVal = 0;

                    // force primary owner 
                    if (nPrimaryOwner > 1)
                    {
                        // With a known primary owner, only that owner is primary; without one, the
                        // first contact added is primary.
                        bIsPrimary = false;
                    }

                    foreach (int contactApplicantKey in alContacts)
                    {
                        ICaseContact oApplicant = (ICaseContact)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseContact", null, this.CurrentUser.UserInfo);

                        if (contactApplicantKey != iPrevKeyVal)
                        {
                            IContact contact = (IContact)ServerApplication.NewComponent("Welririx.Resources.Contact", null, this.CurrentUser.UserInfo);
                            if (contact != null && oApplicant != null)
                            {
                                // Marks the primary owner's contact once its key comes up in the
                                // sorted list.
                                if (nPrimaryOwner > 1 && nPrimaryOwner == contactApplicantKey)
                                {
                                    bIsPrimary = true;
                                }
                                contact.ContactKey = contactApplicantKey;
                                res = res + contact.LoadByKey();
                                if (!res.IsNoDataFound)
                                {
                                    oApplicant.Contact.ContactKey = contact.ContactKey;
                                    oApplicant.ContactType = CaseContactType.GroupContact;
                                    oApplicant.EffectiveDate = Welririx.Core.ServerApplication.GetDateToday();
                                    oApplicant.IsPrimaryContact = bIsPrimary;
                                }
                            }

                            if (res.IsSuccess)
                            {
                                oNewCase.CaseContacts.Add(oApplicant);

                                // The flag drops after each added contact, so at most one contact
                                // is added as primary.
                                bIsPrimary = false;
                                iPrevKeyVal = contactApplicantKey;
                            }
                        }// else duplicate
                    }
                    res = res + CreateLocationAccount(oNewCase, out iKeyVal);
                }
            }

            // The account key is applied only when above 1.
            if (iKeyVal > 1)
            {
                oNewCase.Application.Account = iKeyVal;
            }
            return res;
        }

        private Result CreateLocationAccount(ICase oNewCase, out int iAccountKey)
        {
            Result res = Result.Success;

            iAccountKey = 1;

            return res;
        }

        private Result GetContactList(ICase oNewCase, out ArrayList alContacts, out int nPrimaryOwner)
        {
            // Picks owners from the first site present on the case: address, then parcel, then
            // property.
            Result res = Result.Success;

            alContacts = null;
            nPrimaryOwner = 0;

            if (oNewCase.Address.AddressKey > 1)
            {
                res = res + GetAddressContactList(oNewCase.Address.AddressKey, out alContacts, out nPrimaryOwner);
            }
            else if (oNewCase.Parcel.ParcelKey > 1)
            {
                res = res + GetParcelContactList(oNewCase.Parcel.ParcelKey, out alContacts, out nPrimaryOwner);
            }
            else if (oNewCase.Property.PropertyKey > 1)
            {
                res = res + GetPropertyContactList(oNewCase.Property.PropertyKey, out alContacts, out nPrimaryOwner);
            }

            return res;
        }

        private Result GetAddressContactList(int iAddressKey, out ArrayList alContacts, out int nPrimaryOwner)
        {
            // Current owners of the address come first. Only if there are none are owners of each
            // linked parcel gathered, and the smallest parcel primary-owner key above 1 becomes
            // nPrimaryOwner; e.g. parcel primaries 42 and 17 give 17.
            Result res = Result.Success;
            ArrayList alParcelContacts = new ArrayList();
            int nPriOwner = 0;
            alContacts = new ArrayList();

            IAddressContactLinkCollection addrContactColl = (IAddressContactLinkCollection)ServerApplication.NewComponent("Welririx.Property.AddressContactLinkCollection", null, this.CurrentUser.UserInfo);
            if (addrContactColl != null)
            {
                addrContactColl.GetCurrentOwners(alContacts, iAddressKey);
            }
            nPrimaryOwner = 0;
            // Parcel owners are added to the same alContacts list, so several parcels can
            // contribute repeated keys.
            if (alContacts.Count == 0)
            {
                IAddress newAddress = (IAddress)ServerApplication.NewComponent("Welririx.Property.Address", null, this.CurrentUser.UserInfo);
                newAddress.AddressKey = iAddressKey;
                newAddress.LoadByKey();
                foreach (IAddressParcelLink oAPl in newAddress.AddressParcelLinks)
                {
                    if (oAPl.Parcel.ParcelKey > 1)
                    {
                        IParcelContactLinkCollection cParcelContactLinkColl = (IParcelContactLinkCollection)ServerApplication.NewComponent("Welririx.Property.ParcelContactLinkCollection", null, this.CurrentUser.UserInfo);
                        if (cParcelContactLinkColl != null)
                        {
                            nPriOwner = 0;
                            cParcelContactLinkColl.GetCurrentOwners(alContacts, oAPl.Parcel.ParcelKey, ref nPriOwner);
                            if (nPriOwner > 1)
                            {
                                alParcelContacts.Add(nPriOwner);
                            }
                        }
                    }
                }
            }

            // Stays 0 when the address had its own owners, since the parcel list is filled only in
            // the fallback.
            if (alParcelContacts.Count > 0)
            {
                alParcelContacts.Sort();
                nPrimaryOwner = (int)alParcelContacts[0];
            }

            return res;
        }

        private Result GetParcelContactList(int iParcelKey, out ArrayList alContacts, out int nPrimaryOwner)
        {
            // Current parcel owners, or if there are none, owners of every address linked to the
            // parcel. No primary owner is reported here, so nPrimaryOwner stays 0.
            Result res = Result.Success;

            alContacts = new ArrayList();
            nPrimaryOwner = 0;

            IParcelContactLinkCollection parcelContactLinkColl = (IParcelContactLinkCollection)ServerApplication.NewComponent("Welririx.Property.ParcelContactLinkCollection", null, this.CurrentUser.UserInfo);
            if (parcelContactLinkColl != null)
            {
                parcelContactLinkColl.GetCurrentOwners(alContacts, iParcelKey);
            }
            if (alContacts.Count == 0)
            {
                IParcel newParcel = (IParcel)ServerApplication.NewComponent("Welririx.Property.Parcel", null, this.CurrentUser.UserInfo);
                newParcel.ParcelKey = iParcelKey;
                newParcel.LoadByKey();
                foreach (IAddressParcelLink oAPl in newParcel.AddressParcelLinks)
                {
                    if (oAPl.Address.AddressKey > 1)
                    {
                        IAddressContactLinkCollection cAddressContactLinkColl = (IAddressContactLinkCollection)ServerApplication.NewComponent("Welririx.Property.AddressContactLinkCollection", null, this.CurrentUser.UserInfo);
                        if (cAddressContactLinkColl != null)
                        {
                            cAddressContactLinkColl.GetCurrentOwners(alContacts, oAPl.Address.AddressKey);
                        }
                    }
                }
            }

            return res;
        }

        private Result GetPropertyContactList(int iProperyKey, out ArrayList alContacts, out int nPrimaryOwner)
        {
            // Owners and the primary owner come straight from the property's contact collection.
            Result res = Result.Success;

            alContacts = new ArrayList();
            nPrimaryOwner = 0;

            IPropertyInformationContactCollection propContactLinkColl = (IPropertyInformationContactCollection)ServerApplication.NewComponent("Welririx.Property.PropertyInformationContactCollection", null, this.CurrentUser.UserInfo);
            if (propContactLinkColl != null)
            {
                propContactLinkColl.GetCurrentOwners(alContacts, iProperyKey, ref nPrimaryOwner);
            }

            return res;
        }

        private void SetCheckBoxValue(string srcId, bool bChecked)
        {
            // Maps a checkbox id to its PageValues flag; unknown ids and a missing PageValues are
            // ignored. The object read from state is changed in place.
            PageValues pg = this.GroupAddSettings;

            if (pg != null)
            {
                // E.g. cbAssociated sets bCopySites, which both AddressData overloads read.
                switch (srcId)
                {
                    case "cbCreateAsGroup":
                        pg.bCreateAsGroup = bChecked;
                        break;
                    case "cbCreateLink":
                        pg.bLinkToSource = bChecked;
                        break;
                    case "cbApData":
                        pg.bApplicationData = bChecked;
                        break;
                    case "cbContacts":
                        pg.bContacts = bChecked;
                        break;
                    case "cbAttachments":
                        pg.bAttachments = bChecked;
                        break;
                    case "cbCodeViolations":
                        pg.bOpenCodeViolations = bChecked;
                        break;
                    case "cbDetails":
                        pg.bDetails = bChecked;
                        break;
                    case "cbParentChild":
                        pg.bParentChild = bChecked;
                        break;
                    case "cbBldgPermits":
                        pg.bBuilding = bChecked;
                        break;
                    case "cbPlanning":
                        pg.bPlanning = bChecked;
                        break;
                    case "cbProject":
                        pg.bProject = bChecked;
                        break;
                    case "cbUsePermits":
                        pg.bUse = bChecked;
                        break;
                    case "cbLicense":
                        pg.bLicense = bChecked;
                        break;
                    case "cbTradeLicense":
                        pg.bTrade = bChecked;
                        break;
                    case "cbServRequests":
                        pg.bServiceRequests = bChecked;
                        break;
                    case "cbAssociated":
                        pg.bCopySites = bChecked;
                        break;
                }
            }
        }

        public Result OnSelectCheckBox()
        {
            // Sets the flag for the checkbox that raised the event.
            Result res = Result.Success;
            SetCheckBoxValue(VContext.SourceID, true);

            // Ticking cbCreateLink also enables ebCapacity, whose code CopyCaseLink reads.
            if (VContext.SourceID == "cbCreateLink")
            {
                res = res + this.Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute("ebCapacity", "enabled", true));
            }

            return res;
        }

        public Result OnDeSelectCheckBox()
        {
            // Clears the flag for the checkbox that raised the event.
            Result res = Result.Success;
            SetCheckBoxValue(VContext.SourceID, false);

            if (VContext.SourceID == "cbCreateLink")
            {
                res = res + this.Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute("ebCapacity", "enabled", false));
                // The capacity is emptied so no stale code stays on the page while linking is off.
                SetControlValue("ebCapacity", "");
            }

            return res;
        }

        public Result OnContactModalClose()
        {
            // Leaving the modal restores the main page and the contact sub-view.
            // bIsDefaultCaseContactSelected is not set here, so when no contact was saved, the
            // next create run under billing asks again.
            this.CurrentPage = "CaseBulkAdd.aspx";
            this.SaveStateValue("CurrentSwap", "CodeEnforcementContractor.ascx");
            return this.CloseView(false);
        }

        /// <summary>
        /// OnBlur of contact name and before create click, we need to save the applicant
        /// </summary>
        protected override Result CheckContinue()
        {
            // Routes through OnCaseContactEditSave so the same validation and contact reload apply
            // here.
            Result res = Result.Success;
            res = this.OnCaseContactEditSave();
            return res;
        }

        /// <summary>
        /// Called when a contact is created (All the info was already set in handlecontact)
        /// close the modal and create the case contact.
        /// </summary>
        public Result OnCaseContactEditSave()
        {
            // Only when page validation passes and the contact load succeeds without access denied
            // is the flag set, CurrentPage restored and the modal closed.
            Result res = Result.Success;

            if (this.ValidatePageControls())
            {
                res = this.CallContactOnClose();
                if (res.IsSuccess && res.Severity != ResultSeverity.AccessDenied)
                {
                    this.bIsDefaultCaseContactSelected = true;

                    // Restore the page state
                    this.CurrentPage = "CaseBulkAdd.aspx";

                    // With the flag now true, OnCreateApplicationGroup no longer opens the contact
                    // modal.
                    res = this.CloseModalView("OnCreateApplicationGroup");
                }
            }

            return res;
        }

        /// <summary>
        /// Call the contact applet onclose function
        /// </summary>
        private Result CallContactOnClose()
        {
            // Validates the child applets, then re-registers the CaseContact component under its
            // id and asks the contact control applet to load its contact key. Nothing is loaded
            // when validation fails or the contact component or child applet is missing.
            Result res = Result.Success;

            ICaseContact CaseContact = (ICaseContact)this.CompList.GetByID(m_CaseContact);
            res = this.ValidateChildApplets();
            if (CaseContact != null)
            {
                if (res.IsSuccess)
                {
                    VisualDelegate contactVisual = this.FindChild("Welririx.Resources.ContactControlApplet");

                    if (contactVisual != null)
                    {
                        // Removing and re-adding keeps the same instance under m_CaseContact.
                        this.CompList.RemoveByID(m_CaseContact);
                        this.CompList.Add(CaseContact, m_CaseContact);
                        res = this.CallChildApplet(contactVisual, "LoadContact", CaseContact.Contact.ContactKey);
                    }
                }
            }

            return res;
        }
    }
}
