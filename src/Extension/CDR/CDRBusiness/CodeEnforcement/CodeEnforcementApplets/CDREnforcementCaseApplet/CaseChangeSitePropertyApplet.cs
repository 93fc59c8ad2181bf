/*
 * Lets a user change the primary site (address, parcel, property or asset) and the associated
 * sites of a code enforcement case, across several pages of one view. SetDefaultValues puts a
 * fresh case and a supervisor approval component into CompList and an empty page stack into state.
 * InitView loads the case by key and opens the main page, and each InitialLoad branches on the
 * page name at the top of that stack. The event handlers change the case in memory, rebuild its
 * linked sites and refresh the grids. Saving validates the case and writes the sites in a
 * transaction through ProcessSiteUpdate; the account-change pages instead commit the sites and the
 * billing transfer together in OnFinalBillingAccountChangePrompt.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Building;
using Welririx.CDR;
using Welririx.Property;
using Welririx.Resources;

namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>
    /// The case being edited is held in CompList under m_APCASE and the approval under m_SUPOVR.
    /// Flags and the page stack are kept through SaveStateValue and GetStateValue under fixed keys.
    /// CleanUpStateSettings clears all of those keys, so any new state key must be added there too.
    /// </summary>
    public class CaseChangeSitePropertyApplet : CDRChangeSiteAppletBase
    {
        /// <summary>
        /// CompList ID of the case component. SetAccess also uses it as the "Case" segment of the
        /// map drawer access paths.
        /// </summary>
        private const string m_APCASE = "Case";
        /// <summary>
        /// CompList ID of the supervisor approval component, which is read by ChangeAccount, the
        /// approval check and the final account-change step.
        /// </summary>
        private const string m_SUPOVR = "SupervisorApproval";
        /// <summary>
        /// State key for a Stack of page file names. AddCurrentPage pushes onto it, GetCurrentPage
        /// peeks at it, and InitialLoad decides which page is loading from its top entry.
        /// </summary>
        private const string m_PAGENAV = "PageNav";
        /// <summary>
        /// License name that HasAsset checks, together with the template's ShowAsset flag.
        /// </summary>
        private const string m_Asset = "Asset Management";

        #region properties
        /// <summary>
        /// Session key made unique to this view instance. It holds the ID of the control that
        /// CasePopup was called from until PopupClosed reads it and removes it.
        /// </summary>
        protected string SessionPopupSource
        {
            get { return VContext.InstanceId + "_SOURCE"; }
        }
        /// <summary>
        /// Holds "address", "parcel", "property", "asset" or "blank". It is null until InitialLoad
        /// sets it. SwapInfoControl, the save path and OnAssetIDChanged read this value, not the
        /// drop-down, to decide the primary site kind.
        /// </summary>
        protected string PrimarySite
        {
            get
            {
                return ((string)GetStateValue("PrimarySite"));
            }
            set { SaveStateValue("PrimarySite", value); }
        }
        /// <summary>
        /// False while unset. InitialLoadCheckConstraints sets it from the case-site constraint,
        /// and InitialLoad(id) then marks the address, parcel, property and asset inputs as
        /// required.
        /// </summary>
        protected bool PrimarySiteRequired
        {
            get
            {

                if (GetStateValue("PrimarySiteRequired") == null)
                {
                    return false;
                }
                else
                {
                    return (bool)GetStateValue("PrimarySiteRequired");
                }
            }
            set { SaveStateValue("PrimarySiteRequired", value); }
        }
        /// <summary>
        /// False while unset. When true, OnCaseChangeSitePropertySave fails with "Constraints
        /// failed" unless at least one associated site has isLinkedLocation false.
        /// </summary>
        protected bool AssociatedSiteRequired
        {
            get
            {

                if (GetStateValue("AssociatedSiteRequired") == null)
                {
                    return false;
                }
                else
                {
                    return (bool)GetStateValue("AssociatedSiteRequired");
                }
            }
            set { SaveStateValue("AssociatedSiteRequired", value); }
        }
        /// <summary>
        /// False while unset. InitialLoad(id) reads it only when PrimarySiteRequired is false, and
        /// then puts the address control in view mode and disables the parcel, property and asset
        /// inputs.
        /// </summary>
        protected bool PrimarySiteDisplayOnly
        {
            get
            {
                if (GetStateValue("PrimarySiteDisplayOnly") == null)
                {
                    return false;
                }
                else
                {
                    return (bool)GetStateValue("PrimarySiteDisplayOnly");
                }
            }
            set { SaveStateValue("PrimarySiteDisplayOnly", value); }
        }
        /// <summary>
        /// Computed once and then cached in state. It loads the code enforcement template setup and
        /// is true only when the template's ShowAsset is true and the user has the asset license.
        /// InitialLoad may set it to true for a case whose primary site is already an asset.
        /// </summary>
        protected bool HasAsset
        {
            get
            {
                if (GetStateValue("HasAsset") == null)
                {
                    Result result = Result.Success;
                    ITemplateSetup template;
                    template = NewComponent<ITemplateSetup>();
                    template.CDRProductFamily = CDRProductFamily.CodeEnforcement;
                    template.LoadByKey();

                    bool hasAccessRight = template.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset);
                    SaveStateValue("HasAsset", hasAccessRight);
                    return hasAccessRight;
                }
                else
                {
                    return (bool)GetStateValue("HasAsset");
                }
            }
            set { SaveStateValue("HasAsset", value); }
        }
        /// <summary>
        /// True only after InitialLoad has forced HasAsset on for a case whose existing primary
        /// site is an asset. It locks the asset control in InitialLoad(id) and makes
        /// OnSelectSiteRule restore OriginalAsset instead of leaving the asset empty.
        /// </summary>
        protected bool DisableAssetControl
        {
            get
            {
                if (GetStateValue<bool?>("DisableAssetControl") != null)
                {
                    return (bool)GetStateValue<bool>("DisableAssetControl");
                }
                else
                {
                    return false;
                }
            }
            set { SaveStateValue("DisableAssetControl", value);}
        }
        /// <summary>
        /// Creates an empty associated property on first use and stores it in state, so later reads
        /// get back that same stored object and the values InitialLoad writes into it remain
        /// available to OnSelectSiteRule.
        /// </summary>
        protected IAssociatedProperty OriginalAsset
        {
            get
            {
                if (GetStateValue("OriginalAsset") == null)
                {
                    Result result = Result.Success;
                    IAssociatedProperty location;
                    location = NewComponent<IAssociatedProperty>();

                    SaveStateValue("OriginalAsset", location);
                    return location;
                }
                else
                {
                    return GetStateValue("OriginalAsset") as IAssociatedProperty;
                }
            }
        }
        #endregion

        #region event handlers

        /// <summary>
        /// Clears any earlier supervisor approval and resets the transfer type to None before the
        /// option page collects a new choice. The page name is pushed after the modal opens so that
        /// InitialLoad recognises the option page as the current one.
        /// </summary>
        protected override void ChangeAccount()
        {
            ISupervisorApproval oSupervisorApproval = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);
            if (oSupervisorApproval != null)
            {
                oSupervisorApproval.Clear();
            }
            ChangeAccountTransferType = BillingAccountChangeTransferType.None;

            string streventArg = "Account Change Options";

            LoadLocalString(ref streventArg, "CaseBillAcctChngOptionPageTitle");
                OpenModalWindow(PagePath + "/CaseBillAcctChngOptionPage.aspx", 450, 425, streventArg);
            AddCurrentPage("CaseBillAcctChngOptionPage.aspx");
        }

        /// <summary>
        /// Scans the child delegates for the first whose Moniker compares equal to sMoniker and
        /// reads its PrimaryKey property. The result stays 1 when there are no children, no child
        /// matches, or the property is null. It always returns Success. For example, if the address
        /// child reports PrimaryKey 42, nPrimaryKey is 42; with no address child it is 1.
        /// </summary>
        private Result GetPrimaryKey(string sMoniker, out int nPrimaryKey)
        {
            int nOut = 1;
            Result oResult = Result.Success;
            if (this.ChildDelegates.Count > 0)
            {
                foreach (VisualDelegate oDel in this.ChildDelegates)
                {
                    if (oDel != null)
                    {
                        if (oDel.Moniker.CompareTo(sMoniker) == 0)
                        {
                            object oNumber = this.GetDelegateProperty(oDel, "PrimaryKey");
                            if (oNumber == null)
                            {
                                break;
                            }
                            nOut = (Int32)oNumber;
                            break;
                        }
                    }
                }
            }
            nPrimaryKey = nOut;
            return oResult;
        }
        #endregion
        #region overrides

        /// <summary>
        /// Runs the base cleanup first and then removes every state key this class sets, plus the
        /// session entry for the popup source, so a reused view starts with no stale flags or page
        /// stack.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("PrimarySite");
            ClearStateValue("PrimarySiteRequired");
            ClearStateValue("AssociatedSiteRequired");
            ClearStateValue("PrimarySiteDisplayOnly");
            VContext.Session.Remove(this.SessionPopupSource);
            ClearStateValue(m_PAGENAV);
            ClearStateValue("HasAsset");
            ClearStateValue("DisableAssetControl");
            ClearStateValue("OriginalAsset");

        }

        /// <summary>
        /// The order matters: the empty page stack is saved before base.SetDefaultValues, and
        /// CompList is cleared after it, so only the new case component is left. Because the list
        /// was just cleared, the approval lookup always misses and a new SupervisorApproval is
        /// added whenever one can be created. Exceptions are shown in an error box and the base
        /// result is returned.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result oResult = Result.Success;
            try
            {
                MainComponent = m_APCASE;
                Stack oNavStack = new Stack();
                if (oNavStack != null)
                {
                    this.SaveStateValue(m_PAGENAV, oNavStack);
                }
                oResult = base.SetDefaultValues();
                if (CompList != null)	//just in case there was lingering open views, clear the components
                {
                    CompList.Clear();
                }
                CompList.Add(NewComponent("Welririx.CDR.CodeEnforcement.Case", Context.CurrentUser), m_APCASE);
                //if no supervisor approval object then create one
                if (CompList.GetByID(m_SUPOVR) == null)
                {
                    ISupervisorApproval oSupervisorApproval = (ISupervisorApproval)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.SupervisorApproval", null, CurrentUser);
                    if (oSupervisorApproval != null)
                    {
                        CompList.Add(oSupervisorApproval, m_SUPOVR);
                    }
                }
            }
            catch(Exception e)
            {
                OpenErrorBox(e);
            }
            return oResult;
        }

        /// <summary>
        /// Both pages of this view bind to the same case component under m_APCASE, so field edits
        /// on either page land on the one in-memory case.
        /// </summary>
        public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
        {
            Result oResult = Result.Success;
            BusObjColl = new BusObjPageCollection();

            BusObjColl.Add(new BusObjPageItem("CaseChangeSiteProperty.aspx", "Welririx.CDR.CodeEnforcement.Case", m_APCASE));
            BusObjColl.Add(new BusObjPageItem("CaseChangeSitePropertyParcel.aspx", "Welririx.CDR.CodeEnforcement.Case", m_APCASE));
            return oResult;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts the add-associated-site flow; see OnAssocPropAdd.
        /// </summary>
        public Result Continue()
        {
            Result oResult = Result.Success;
            oResult += this.OnAssocPropAdd();
            return oResult;
        }

        /// <summary>
        /// objKey must be a boxed int case key. The case already in CompList gets that key and
        /// loads itself. On success the main page opens at 985 by 836 and its name is pushed onto
        /// the page stack. A failed load is rethrown as an exception so that it reaches
        /// OpenErrorBox, and the failed result is returned.
        /// </summary>
        public override Welririx.Core.Result InitView(object objKey)
        {
            Welririx.Core.Result oResult = Welririx.Core.Result.Success;
            try
            {
                int nCaseKey = (Int32)objKey;
                ICase oCase = (ICase)CompList.GetByID(m_APCASE);
                oCase.CaseKey = nCaseKey;
                oResult = oCase.LoadByKey();
                if (oResult.IsSuccess)
                {
                    oResult = OpenWindow(PagePath + "/CaseChangeSiteProperty.aspx", 985, 836);
                    AddCurrentPage("CaseChangeSiteProperty.aspx");
                }
                else
                {
                    throw new Exception(oResult.Description);
                }
            }
            catch(Exception e)
            {
                OpenErrorBox(e);
            }
            return oResult;
        }

        /// <summary>
        /// Page-level load. It branches on the page at the top of the navigation stack, so each
        /// page pushed by AddCurrentPage gets its own setup here.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = base.InitialLoad();

            string PageName = GetCurrentPage();
            if (PageName.CompareTo("CaseChangeSiteProperty.aspx") == 0)
            {

                //See what sites are already assigned to the case.  If it has more than one primary site, clear all of them, and make the user reset the primary site.
                ICase oCase = (ICase)CompList.GetByID(m_APCASE);
                if (oCase != null)
                {
                    // Counts how many kinds of primary site the loaded case has. The code treats a
                    // key of 0 or 1 as no site of that kind.
                    int nSitesCtr = 0;

                    // Each later check overrides the one before, so when several kinds are set the
                    // last one wins, in the order address, parcel, property, asset. For example,
                    // address key 55 and parcel key 80 give a count of 2 and PrimarySite "parcel"
                    // before the reset further down.
                    PrimarySite = "address";
                    if (oCase.Address.AddressKey != 0 && oCase.Address.AddressKey != 1)
                    {
                        nSitesCtr++;
                        PrimarySite = "address";
                    }
                    if (oCase.Parcel.ParcelKey != 0 && oCase.Parcel.ParcelKey != 1)
                    {
                        nSitesCtr++;
                        PrimarySite = "parcel";
                    }
                    if (oCase.Property.PropertyKey != 0 && oCase.Property.PropertyKey != 1)
                    {
                        nSitesCtr++;
                        PrimarySite = "property";
                    }
                    if (oCase.Asset.AssetKey != 0 && oCase.Asset.AssetKey != 1)
                    {
                        nSitesCtr++;
                        PrimarySite = "asset";
                        // Takes a snapshot of the asset key, the linear from/to range in feet and
                        // meters, the floor and the room, so that OnSelectSiteRule can put the
                        // asset back when the user reselects "asset" while the asset control is
                        // locked.
                        OriginalAsset.Asset.AssetKey = oCase.Asset.AssetKey;
                        OriginalAsset.LinearFromFeet = oCase.LinearFromFeet;
                        OriginalAsset.LinearFromMeters = oCase.LinearFromMeters;
                        OriginalAsset.LinearToFeet = oCase.LinearToFeet;
                        OriginalAsset.LinearToMeters = oCase.LinearToMeters;
                        OriginalAsset.BuildingFloor.FloorDetailKey = oCase.BuildingFloor.FloorDetailKey;
                        OriginalAsset.BuildingRoom.RoomDetailKey = oCase.BuildingRoom.RoomDetailKey;
                        //If A asset is a primary location, turn on
                        //asset control add for linked asset
                        if (!HasAsset)
                        {
                            // A user without the asset feature still needs to see this case's
                            // existing asset, so the feature is switched on for this view only and
                            // the control is locked.
                            HasAsset = true;
                            DisableAssetControl = true;
                        }

                    }

                    // Adds the "asset" choice to the site type drop-down at runtime, and only when
                    // the asset feature applies to this view.
                    if (HasAsset)
                    {
                        DropDownBox ddb = (DropDownBox)FindControl("ddbSiteType");
                        DropDownItem ddi = new DropDownItem();
                        if (ddb != null && ddi != null)
                        {
                            ddi.ID = "ddiAsset";
                            ddi.Value = "asset";
                            ddi.Text = "Asset";
                            ddi.Image = "";
                            ddb.AddItem(ddi);
                        }
                    }

                    // With more than one primary site, address, parcel and property are set to
                    // null and the primary falls back to "address". The asset fields and the
                    // OriginalAsset snapshot are left as they are.
                    if (nSitesCtr > 1)
                    {
                        OpenMessageBox("This case location has more than one primary site. Clearing all primary sites. Set a new primary location.");
                        oCase.Address = null;
                        oCase.Parcel = null;
                        oCase.Property = null;
                        PrimarySite = "address";
                    }
                }
                // Access rights and grid refreshes always run. Constraint checks run only once the
                // case's process state key is above 1. SwapInfoControl runs last because the
                // constraints may have changed PrimarySite to "blank".
                if (oCase != null)
                {
                    result += SetAccess();
                    result += LoadSitesGrids();
                    if (oCase.ProcessState.ProcessStateKey > 1)
                    {
                        result += InitialLoadCheckConstraints();
                    }
                    result += SwapInfoControl();
                }
            }
            else if (PageName.CompareTo("CaseBillAcctChngOptionPage.aspx") == 0)
            {
                // The English text is only a default, which LoadLocalString replaces from the
                // localized resource key.
                string sMessage = "Changing the primary site will also change the associated account.  ";
                LoadLocalString(ref sMessage, "BillAcctChangePromptMessage");
                SetControlValue("Label12", sMessage);
            }
            else if (PageName.CompareTo("CodeEnforcementPrimaryChkBillAcctChng.aspx") == 0)
            {
                // When the transfer needs no approval, the supervisor group and its user name and
                // password boxes are hidden and disabled, so page validation does not demand them.
                // The comments group is then moved to where the approval group was.
                if (!this.TransferRequiresApproval())
                {
                    //Do not show approval box
                    GroupBox gb = (GroupBox)FindControl("gbSupApproval");
                    if (gb != null)
                    {
                        gb.Visible = false;
                        EditBox eb = (EditBox)FindControl("ebsupusername");
                        if (eb != null)
                        {
                            eb.Visible = false;
                            eb.Required = false;
                            eb.Enabled = false;
                        }
                        EditBox eb1 = (EditBox)FindControl("ebSupPassword");
                        if (eb1 != null)
                        {
                            eb1.Visible = false;
                            eb1.Enabled = false;
                        }
                    }

                    GroupBox gbComments = (GroupBox)FindControl("gbComments");
                    if (gbComments != null)
                    {
                        gbComments.Style["Top"] = gb.Style["Top"];
                        gbComments.Style["Left"] = gb.Style["Left"];
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// Control-level load for the main page. It applies the required or display-only flags that
        /// InitialLoadCheckConstraints stored during the page-level InitialLoad.
        /// </summary>
        protected override Result InitialLoad(string id)
        {
            Result oResult = Result.Success;
            oResult = base.InitialLoad(id);
            string PageName = GetCurrentPage();
            if (PageName.CompareTo("CaseChangeSiteProperty.aspx") == 0)
            {
                if (PrimarySiteRequired)
                {
                    AddressControl ucc = (AddressControl)FindControl(GetDecoratedName("uccAddress"));
                    if (ucc != null)
                    {
                        ucc.Required = true;
                    }

                    EditBox eb = (EditBox)FindControl(GetDecoratedName("ebParcelID"));
                    if (eb != null)
                    {
                        eb.Required = true;
                    }
                    eb = (EditBox)FindControl(GetDecoratedName("hebPropertyID"));
                    if (eb != null)
                    {
                        eb.Required = true;
                    }
                    AssetControl asctl = (AssetControl)FindControl(GetDecoratedName("AssetControl1"));
                    if (asctl != null)
                    {
                        asctl.AssetRequired = true;
                    }
                }
                else
                {
                    if (this.PrimarySiteDisplayOnly)
                    {
                        AddressControl ucc = (AddressControl)FindControl(GetDecoratedName("uccAddress"));
                        if (ucc != null)
                        {
                            ucc.Type = AddressControl.ControlType.View;
                        }


                        EditBox eb = (EditBox)FindControl(GetDecoratedName("ebParcelID"));
                        if (eb != null)
                        {
                            eb.Enabled = false;
                        }
                        AssetControl asctl = (AssetControl)FindControl(GetDecoratedName("AssetControl1"));
                        if (asctl != null)
                        {
                            asctl.AssetControlEnabled = false;
                        }
                        eb = (EditBox)FindControl(GetDecoratedName("hebPropertyID"));
                        if (eb != null)
                        {
                            eb.Enabled = false;
                        }
                    }
                }

                //Asset Edge Case
                if (oResult.IsSuccess && this.DisableAssetControl)
                {
                    AssetControl asctl = (AssetControl)FindControl(GetDecoratedName("AssetControl1"));
                    if (asctl != null)
                    {
                        asctl.AssetControlEnabled = false;
                    }
                    Label lblDisable = (Label)FindControl("lbAssetDisable");
                    if (lblDisable != null)
                    {
                        lblDisable.Text = LoadLocalString("AssetIsCurrentlyDisabled");
                    }
                }
            }

            return oResult;
        }

        /// <summary>
        /// Does nothing when the stack is missing, as happens before SetDefaultValues or after
        /// CleanUpStateSettings.
        /// </summary>
        private void AddCurrentPage(string sCurrentPageUrl)
        {
            Stack oPageNavStack = (Stack)GetStateValue(m_PAGENAV);
            if (oPageNavStack != null)
            {
                oPageNavStack.Push(sCurrentPageUrl);
            }
        }

        /// <summary>
        /// Pops the current page and returns the page now on top, leaving that page on the stack.
        /// The stack must hold at least two entries. For example, with [main, approval] it pops
        /// "approval" and returns "main".
        /// </summary>
        private string GetPreviousPage()
        {
            string sResult = "";
            Stack oPageNavStack = (Stack)GetStateValue(m_PAGENAV);
            if (oPageNavStack != null)
            {
                oPageNavStack.Pop();
                sResult = (string)oPageNavStack.Peek();
            }
            return sResult;
        }

        /// <summary>
        /// Returns the top page name without removing it, or "" when there is no stack.
        /// </summary>
        private string GetCurrentPage()
        {
            string sResult = "";
            Stack oPageNavStack = (Stack)GetStateValue(m_PAGENAV);
            if (oPageNavStack != null)
            {
                sResult = (string)oPageNavStack.Peek();
            }
            return sResult;
        }

        /// <summary>
        /// When gAddressesGrid holds a GridState, only that grid is refreshed and a modify-grid
        /// command is queued, and the command's result is returned. Otherwise every GridState among
        /// the control values is refreshed and NoDataFound is returned.
        /// </summary>
        public Result RefreshCurrentGrid()
        {
            Result result = Result.NoDataFound;
            GridState gs;
            object objKey = GetControlValue("gAddressesGrid");
            if (objKey is GridState)
            {
                gs = (GridState)objKey;
                gs.Refresh(true);
                result = Page.AddCommand(new CmdModifyGrid("gAddressesGrid"));
            }
            else
            {
                IDictionaryEnumerator objList = VContext.ControlValues.GetEnumerator();
                if (objList != null)
                {
                    while (objList.MoveNext())
                    {
                        if (objList.Value is GridState)
                        {
                            gs = objList.Value as GridState;
                            gs.Refresh(true);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Clearing CompList drops the unsaved case edits before the view closes; nothing has been
        /// written by this point.
        /// </summary>
        public void OnCaseChangeSitePropertyCancel()
        {
            CompList.Clear();
            CloseView(false);
        }

        /// <summary>
        /// Save for the main page. It validates the page controls and child applets, rejects a
        /// duplicate primary site, enforces the associated-site constraint, and then rebuilds
        /// linked sites and writes them. With the billing license it goes through HasAccountChanged
        /// first.
        /// </summary>
        public Result OnCaseChangeSitePropertySave()
        {
            Result oResult = Result.Success;
            ICase oCase = (ICase)CompList.GetByID(m_APCASE);
            if (ValidatePageControls() && oResult.IsSuccess)
            {
                oResult = ValidateChildApplets();
                // Validation must succeed and must not carry Information severity; a child result
                // at that severity ends the save without writing.
                if (oResult.IsSuccess && oResult.Severity != ResultSeverity.Information)
                {
                    if (oCase != null)
                    {

                        // asdiff starts true and turns false when any associated site matches the
                        // case's current key of the same kind. For example, primary address 55
                        // with an associated address 55 gives the "Duplicate Site" error. An asset
                        // matches only when its floor and room are equal too and all four linear
                        // values match after rounding to four decimals.
                        bool asdiff = true;
                        foreach (IAssociatedProperty oProp in oCase.AssociatedProperties)
                        {
                            switch (oProp.Type)
                            {
                                case ApplicationSiteOption.Address:
                                    {
                                        if (oProp.Address.AddressKey == oCase.Address.AddressKey)
                                        {
                                            asdiff = false;
                                        }
                                    }
                                    break;
                                case ApplicationSiteOption.Parcel:
                                    {
                                        if (oProp.Parcel.ParcelKey == oCase.Parcel.ParcelKey)
                                        {
                                            asdiff = false;
                                        }
                                    }
                                    break;
                                case ApplicationSiteOption.Property:
                                    {
                                        if (oProp.Property.PropertyKey == oCase.Property.PropertyKey)
                                        {
                                            asdiff = false;
                                        }
                                    }
                                    break;
                                case ApplicationSiteOption.Asset:
                                    {
                                        if (oProp.Asset.AssetKey == oCase.Asset.AssetKey &&
                                            oProp.BuildingFloor.FloorDetailKey == oCase.BuildingFloor.FloorDetailKey &&
                                            oProp.BuildingRoom.RoomDetailKey == oCase.BuildingRoom.RoomDetailKey &&
                                            System.Math.Round(oProp.LinearFromFeet, 4) == System.Math.Round(oCase.LinearFromFeet, 4) &&
                                            System.Math.Round(oProp.LinearFromMeters, 4) == System.Math.Round(oCase.LinearFromMeters, 4) &&
                                            System.Math.Round(oProp.LinearToFeet, 4) == System.Math.Round(oCase.LinearToFeet, 4) &&
                                            System.Math.Round(oProp.LinearToMeters, 4) == System.Math.Round(oCase.LinearToMeters, 4))
                                        {
                                            asdiff = false;
                                        }

                                    }
                                    break;
                            }
                        }
                        if (!asdiff)
                        {
                            oResult = new Result(2290974, ResultSeverity.Error, "Duplicate Site");
                        }

                        // Only sites added by the user, with isLinkedLocation false, count toward
                        // the requirement; the automatically filled linked locations do not.
                        bool constraint = true;
                        if (this.AssociatedSiteRequired && oResult.IsSuccess)
                        {
                            int ctr = 0;
                            foreach (IAssociatedProperty oProp in oCase.AssociatedProperties)
                            {
                                if (!oProp.isLinkedLocation)
                                {
                                    ctr++;
                                }
                            }
                            if (ctr <= 0)
                            {
                                constraint = false;
                            }
                        }
                        if (!constraint)
                        {
                            oResult = new Result(2290975, ResultSeverity.Error, "Constraints failed");
                        }
                        if (oResult.IsSuccess)
                        {
                            if (asdiff)
                            {
                                // The address child's OnValidate result decides the next step. A
                                // result with Information severity returns Success here, without
                                // saving, so the save can run again later.
                                oResult = CheckAddress();
                                if (oResult.Severity == ResultSeverity.Information)
                                {
                                    //pause and move to next applet
                                    return Result.Success;
                                }

                                // Rebuilds the linked sites from the current primary key. Any
                                // failure is replaced by one generic "Linked Sites Error" result,
                                // so the original description is lost.
                                if(oResult.IsSuccess)
                                {
                                    oResult = FillLinkedLocation();
                                }
                                if (!oResult.IsSuccess)
                                {
                                    oResult = new Result(2290973, ResultSeverity.Error, "Linked Sites Error");
                                }
                                if (oResult.IsSuccess)
                                {
                                    // For an address primary, the key comes from the address child
                                    // applet (1 if none is found). The case's Location text is
                                    // saved before and restored after FillLinkedLocation and
                                    // LoadSitesGrids, so these calls leave it as it was.
                                    int pkey = 1;
                                    if (PrimarySite.Equals("address"))
                                    {
                                        string location = oCase.Location;
                                        GetPrimaryKey("Welririx.Property.AddressFullApplet", out pkey);
                                        oCase.Address.AddressKey = pkey;
                                        oResult = FillLinkedLocation(ApplicationSiteOption.Address, pkey);
                                        oResult += LoadSitesGrids();
                                        oCase.Location = location;
                                    }
                                    else
                                    {
                                        // For any other primary kind, the address is cleared and
                                        // its key set to 1, which the rest of the code treats as
                                        // no address.
                                        oResult = oCase.Address.Clear();
                                        oCase.Address.AddressKey = 1;

                                    }
                                    if (oResult.IsSuccess)
                                    {
                                        // With the billing license, the sites are written and the
                                        // account key updated only when HasAccountChanged succeeds
                                        // with a code other than 2290988. Without the license the
                                        // sites are written directly. Either way ProcessSiteUpdate
                                        // closes the view on success.
                                        if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                                        {
                                            oResult = HasAccountChanged(oCase as ICommonApplication, (short)oCase.CaseType.AccountTypeConfiguration);
                                            if (oResult.IsSuccess && oResult.Code != 2290988)
                                            {
                                        oResult = ProcessSiteUpdate(oCase, true);
                                        if(oResult.IsSuccess)
                                        {
                                            oResult = UpdateAccountKey(oCase as ICommonApplication);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            oResult = ProcessSiteUpdate(oCase, true);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return oResult;
        }


        /// <summary>
        /// Loads the stored associated properties of the case and, inside an "Update Sites"
        /// transaction on that collection, deletes each stored row whose key is no longer in the
        /// case's in-memory collection. It then saves the case with its collections. For example,
        /// stored keys 3, 4 and 5 against in-memory keys 3 and 5 delete row 4. On success it
        /// commits; otherwise it reloads the grids and rolls back.
        /// </summary>
        private Result ProcessSiteUpdate(ICase oAPCASE, bool bCloseView)
        {
            Result result = Result.Success;
            IAssociatedPropertyCollection oAPCollection = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.CodeEnforcement.AssociatedPropertyCollection");
            if (oAPCollection != null)
            {
                oAPCollection.Case = oAPCASE.CaseKey;
                result = oAPCollection.Load();
                if (result.IsSuccess)
                {
                    oAPCollection.BeginTransaction("Update Sites");
                    foreach (IAssociatedProperty oProp in oAPCollection)
                    {
                        // bFound stays true when no in-memory site has this stored key, which
                        // marks the stored row for deletion.
                        bool bFound = true;
                        foreach (IAssociatedProperty oProp2 in oAPCASE.AssociatedProperties)
                        {
                            if (oProp.AssociatedPropertyKey == oProp2.AssociatedPropertyKey)
                            {
                                bFound = false;
                                break;
                            }
                        }
                        if (bFound)
                        {
                            IAssociatedProperty oProp2 = (IAssociatedProperty)NewComponent("Welririx.CDR.CodeEnforcement.AssociatedProperty");
                            if (oProp2 != null)
                            {
                                oProp2.AssociatedPropertyKey = oProp.AssociatedPropertyKey;
                                result = oProp2.LoadByKey();
                                if (result.IsSuccess)
                                {
                                    // Delete results are added to the running result, so one
                                    // failed delete makes the later checks roll back the whole
                                    // transaction.
                                    result += oProp2.DeleteAssociatedProperty();
                                }
                            }
                            else
                            {
                                OpenMessageBox("Cannot create AssociatedProperty component.");
                            }
                        }
                }
                if (result.IsSuccess)
                {
                    if (result.IsSuccess)
                    {
                        // Recursive collection processing makes UpdateCase also save the
                        // associated properties that were added or changed in memory.
                        oAPCASE.ProcessCollectionsRecursively = true;
                        result = oAPCASE.UpdateCase();
                        if (result.IsSuccess)
                        {
                            oAPCollection.CommitTransaction("Update Sites");
                                int nCaseKey = oAPCASE.CaseKey;
                                string sCaseNbr = oAPCASE.CaseNumber;
                                if (bCloseView)
                                {
                                    // The view closes only when bCloseView is true. The
                                    // account-change path passes false because it commits its own
                                    // case transaction and closes the view itself.
                                    this.CloseView(nCaseKey, true, true, true, nCaseKey, "Successfully changed sites for Case #", sCaseNbr, "", "Welririx.CDR.CodeEnforcement.CaseViewerApplet", nCaseKey );
                                }
                            }
                        else
                        {
                                LoadSitesGrids();
                                oAPCollection.RollBackTransaction("Update Sites");
                            }
                        }
                        else
                        {
                            LoadSitesGrids();
                            oAPCollection.RollBackTransaction("Update Sites");
                        }
                    }
                    else
                    {
                        LoadSitesGrids();
                        oAPCollection.RollBackTransaction("Update Sites");
                    }
                }
                else
                {
                    oAPCollection.RollBackTransaction("Update Sites");
                }
            }
            else
            {
                OpenMessageBox("Cannot create AssociatedProperty collection component.");
            }
            return result;
        }


        /// <summary>
        /// Checks the change-sites view right under the status-code path for the given status code.
        /// </summary>
        protected bool IsCaseActive(string caseStatus)
        {
            return CurrentUser.HaveAccRight("CDR/Code Enforcement/Status Codes/Case/View Case/Action Menu/Change Sites/View/Status/" + caseStatus);
        }

        #region AP Type (Case Type)

        /// <summary>
        /// Opens the case type popup with a start-case access path, and APTypePopupClosed receives
        /// its selection.
        /// </summary>
        public void APTypePopupSearch()
        {
            string path = "/Case/Start Case/Start Case";
            this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseTypePopupApplet", new EventDelegate(APTypePopupClosed), true, path);
        }

        /// <summary>
        /// Looks in each selected row for the cell bound to ApplicationType.CaseTypeKey. Keys of 1
        /// or less are ignored. The inner break leaves only the cell loop, so with several selected
        /// rows the last valid key wins. Afterwards the selected key is written into the control
        /// that started the event.
        /// </summary>
        public Result APTypePopupClosed(params object[] val)
        {
            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState gsAP = val[0] as GridState;
                if (gsAP != null &&
                     gsAP.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow row in gsAP.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            if (cell.Column.ID != null &&
                                cell.Column.Bind.CompareTo("ApplicationType.CaseTypeKey") == 0)
                            {
                                int key = int.Parse(cell.Value.ToString());
                                if (key <= 1)
                                {
                                    break;
                                }
                                ICase oCase = (ICase)CompList.GetByID(m_APCASE);
                                if (oCase == null)
                                {
                                    break;
                                }
                                oCase.CaseType.CaseTypeKey = key;
                                break;
                            }
                        }
                    }
                }
                if (gsAP.SelectedKey != null)
                {
                    return SetControlValue(VContext.SourceID, gsAP.SelectedKey.ToString());
                }
            }
            return Result.Success;
        }

        #endregion

        #region Case Sites (grid links to this)

        /// <summary>
        /// Stores the calling control's ID in session before the popup opens, because by the time
        /// PopupClosed runs the source ID no longer refers to that control.
        /// </summary>
        public Result CasePopup()
        {
            Result oResult = Result.Success;
            object[] info = new object[1];
            info[0] = true;
            this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
            oResult = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CodeEnforcementPopupApplet", new Welririx.UI.Web.Events.EventDelegate(this.PopupClosed), info);
            return oResult;
        }

        /// <summary>
        /// Acts only when a GridState comes back and a source ID is in session. The session entry
        /// is removed at once, so a second close without a new CasePopup does nothing. The stored
        /// control receives the selected key as a string.
        /// </summary>
        public Result PopupClosed(params object[] info)
        {
                if (info != null && info.Length > 0 && info[0] is GridState &&
                    this.VContext.Session[this.SessionPopupSource] != null)
                {
                    string sControl = (string)this.VContext.Session[this.SessionPopupSource];
                    this.VContext.Session.Remove(this.SessionPopupSource);
                    GridState gs = info[0] as GridState;

                    if (gs.SelectedKey != null)
                    {
                        foreach (GridState.GridRow row in gs.SelectedRows)
                        {
                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                if (cell.Column.ID != null &&
                                    cell.Column.Bind.CompareTo("Case.CaseKey") == 0)
                                {
                                    int key = 0;
                                    key = Int32.Parse(cell.Value.ToString());
                                    if (key <= 1)
                                    {
                                        break;
                                    }
                                    ICase oCase = (ICase)CompList.GetByID(m_APCASE);
                                    if (oCase == null)
                                    {
                                        break;
                                    }
                                    break;
                                }
                            }
                        }
                        return SetControlValue(sControl, Converter.CastToString(gs.SelectedKey));
                    }
            }
            return Result.Success;
        }

        /// <summary>
        /// Refreshes the linked-site grid and the associated-site grid when they are present on the
        /// current page. It always returns Success.
        /// </summary>
        public Result LoadSitesGrids()
        {
            Result oResult = Result.Success;
            GridState grLinkSite = (GridState)GetControlValueContaining("grLinkSite");
            GridState grAssocProp = (GridState)GetControlValueContaining("grAssocProp");
            if (grLinkSite != null)
            {
                grLinkSite.Refresh(true);
            }
            if (grAssocProp != null)
            {
                grAssocProp.Refresh(true);
            }
            return oResult;
        }

        /// <summary>
        /// Linked locations are first copied to a separate collection and then removed from the
        /// case, so the case's collection is not changed while it is being enumerated. The result
        /// of the last Remove is returned, or Success if there was none. The grids are refreshed
        /// even when no case is found.
        /// </summary>
        public Result ClearLinkedLocation()
        {
            Result oResult = Result.Success;
            ICase oCase = (ICase)CompList.GetByID(m_APCASE);
            if (oCase != null)
            {
                IAssociatedPropertyCollection oAssocColl = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.CodeEnforcement.AssociatedPropertyCollection", CurrentUser);
                foreach (IAssociatedProperty oProp in oCase.AssociatedProperties)
                {
                    if (oProp.isLinkedLocation)
                    {
                        oAssocColl.Add(oProp);
                    }
                }
                foreach (IAssociatedProperty oProp in oAssocColl)
                {
                    oResult = oCase.AssociatedProperties.Remove(oProp);
                }
            }

            LoadSitesGrids();
            return oResult;
        }

        /// <summary>
        /// Sets the case's primary key for the given kind only when the key is above 1; a key of 1
        /// or less leaves the case as it is. In both cases it clears the old linked locations and
        /// asks the case to fill them again. For example, (Parcel, 80) sets parcel key 80 and then
        /// rebuilds the linked sites from the case's state.
        /// </summary>
        public Result FillLinkedLocation(ApplicationSiteOption type, int key)
        {
            Result oResult = Result.Success;
            ICase oCase = (ICase)CompList.GetByID(m_APCASE);
            if (oCase != null)
            {
                if (key > 1)
                {
                    switch (type)
                    {
                        case ApplicationSiteOption.Address:
                            oCase.Address.AddressKey = key;  
                            break;
                        case ApplicationSiteOption.Parcel:
                            oCase.Parcel.ParcelKey = key;                           
                            break;
                        case ApplicationSiteOption.Property:
                            oCase.Property.PropertyKey = key;                           
                            break;
                        case ApplicationSiteOption.Asset:
                            oCase.Asset.AssetKey = key;
                            break;
                        default:
                            break;
                    }
                }


                    oResult = ClearLinkedLocation();

                    if (oResult.IsSuccess)
                    {
                        oResult = oCase.FillLinkedProperties();
                    }
            }

            return oResult;
        }

        /// <summary>
        /// Picks the first kind whose key is above 1, in the order address, property, parcel,
        /// asset. This order differs from the last-wins order used in InitialLoad. If no kind
        /// qualifies, the linked locations are only cleared.
        /// </summary>
        private Result FillLinkedLocation()
        {
            Result oResult = Result.Success;
            ICase oCase = (ICase)CompList.GetByID(m_APCASE);
            if (oCase != null)
            {
                if (oCase.Address.AddressKey > 1)
                {
                    oResult = FillLinkedLocation(ApplicationSiteOption.Address, oCase.Address.AddressKey);
                }
                else if (oCase.Property.PropertyKey > 1)
                {
                    oResult = FillLinkedLocation(ApplicationSiteOption.Property, oCase.Property.PropertyKey);
                }
                else if (oCase.Parcel.ParcelKey > 1)
                {
                    oResult = FillLinkedLocation(ApplicationSiteOption.Parcel, oCase.Parcel.ParcelKey);
                }
                else if (oCase.Asset.AssetKey > 1)
                {
                    oResult = FillLinkedLocation(ApplicationSiteOption.Asset, oCase.Asset.AssetKey);
                }
                else
                {
                    oResult = ClearLinkedLocation();
                }
            }

            return oResult;
        }

        /// <summary>
        /// Delegates to the address child's OnValidate. It returns Success when no address child is
        /// loaded.
        /// </summary>
        private Result CheckAddress()
        {
            Result oResult = Result.Success;
            VisualDelegate child = FindChild("Welririx.Property.AddressFullApplet");
            if (child != null)
            {
                return CallChildApplet(child, "OnValidate");
            }
            return oResult;
        }

        #endregion
        #region Map Drawer (grid links to this)

        /// <summary>
        /// Accepts only a loaded component whose integer primary key is above 1. It copies that key
        /// to the matching site kind and sets the site type drop-down, which OnSelectSiteRule reads
        /// next to clear the other kinds. An asset is used only when HasAsset is true; otherwise
        /// nothing is set, but the remaining calls still run.
        /// </summary>
        public Result OnMapDrawerSetLocation(IComponent SelectedComp)
        {
            Result oResult = Result.Success;
            ICase oCase = (ICase)CompList.GetByID(m_APCASE);
            if (oCase != null)
            {
                if (SelectedComp != null && SelectedComp.IsLoaded && SelectedComp.PrimaryKey is int
                    && Converter.CastToInt(SelectedComp.PrimaryKey) > 1 && oResult.IsSuccess)
                {
                    string ddb = GetDecoratedName("ddbSiteType");
                    if (SelectedComp is IAddress)
                    {
                        oCase.Address.PrimaryKey = SelectedComp.PrimaryKey;
                        oResult = SetControlValue(ddb, "address");
                    }
                    else if (SelectedComp is IParcel)
                    {
                        oCase.Parcel.PrimaryKey = SelectedComp.PrimaryKey;
                        oResult = SetControlValue(ddb, "parcel");
                    }
                    else if (SelectedComp is IPropertyInformation)
                    {
                        oCase.Property.PrimaryKey = SelectedComp.PrimaryKey;
                        oResult = SetControlValue(ddb, "property");
                    }
                    else if (SelectedComp is IBaseAsset && HasAsset)
                    {
                        SetControlValue(ddb, "asset");
                        oCase.Asset.PrimaryKey = SelectedComp.PrimaryKey;
                    }
                    // OnSelectSiteRule clears the linked locations and the other kinds;
                    // FillLinkedLocation then rebuilds them from the key set above, so this order
                    // has to stay.
                    OnSelectSiteRule();
                    FillLinkedLocation();
                    LoadSitesGrids();
                }
            }
            else
            {
                OpenMessageBox("Unable to get Case from the CompList.");
            }
            return oResult;
        }

        /// <summary>
        /// Writes the coordinates and calls Update on the case immediately, separately from the
        /// save flow, and returns Success whatever Update returned.
        /// </summary>
        public Result OnMapDrawerSetLocationXY(double X, double Y)
        {
            Result oResult = Result.Success;
            ICase oCase = (ICase)CompList.GetByID(m_APCASE);
            if (oCase != null)
            {
                oCase.XCoordinate = X;
                oCase.YCoordinate = Y;
                oCase.Update();
            }
            return oResult;
        }

        #endregion
        #region Associated Sites (grid links to this)

        /// <summary>
        /// Turns each map component into a new associated property of the matching kind and passes
        /// it through OnAssocPopupClosed. That handler adds it only when its type and key pass the
        /// key-above-1 check and the duplicate and primary-site validation.
        /// </summary>
        public Result OnSelectFromMapDrawer(ComponentList complist)
        {
            Result oResult = Result.Success;
            IDictionaryEnumerator iter = (IDictionaryEnumerator) complist.GetEnumerator();
            if (iter != null)
            {
                while (iter.MoveNext())
                {
                    object[] key = new object[1];
                    IComponent comp = iter.Value as IComponent;
                    IAssociatedProperty newProp = base.NewComponent<IAssociatedProperty>();
                    if (comp != null)
                    {
                        if (comp is IAddress)
                        {
                            newProp.Address.AddressKey = ((IAddress) comp).AddressKey;
                            newProp.Type = ApplicationSiteOption.Address;
                        }
                        else if (comp is IParcel)
                        {
                            newProp.Parcel.ParcelKey = ((IParcel) comp).ParcelKey;
                            newProp.Type = ApplicationSiteOption.Parcel;
                        }
                        else if (comp is IPropertyInformation)
                        {
                            newProp.Property.PropertyKey = ((IPropertyInformation) comp).PropertyKey;
                            newProp.Type = ApplicationSiteOption.Property;
                        }
                        else if (comp is IBaseAsset && this.HasAsset)
                        {
                            newProp.Asset.AssetKey = ((IBaseAsset) comp).AssetKey;
                            newProp.Type = ApplicationSiteOption.Asset;
                        }
                        key[0] = newProp;
                        OnAssocPopupClosed(key);
                    }
                    else
                    {
                        OpenMessageBox("Unable to get Component from the CompList.");
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// For each selected map component, collects the associated sites of the same kind and key
        /// and removes them from the case in memory. The stored rows are deleted only when
        /// ProcessSiteUpdate runs on save. The grids are refreshed after each component.
        /// </summary>
        public Result OnRemoveFromMapDrawer(ComponentList complist)
        {
            Result oResult = Result.Success;
            ICase oCase = (ICase)CompList.GetByID(m_APCASE);
            IDictionaryEnumerator iter = (IDictionaryEnumerator)complist.GetEnumerator();
            IAssociatedPropertyCollection oCollection = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.CodeEnforcement.AssociatedPropertyCollection");
            if (iter != null)
            {
                while (iter.MoveNext())
                {
                    IComponent comp = iter.Value as IComponent;
                    if (comp != null)
                    {
                        foreach (IAssociatedProperty oAP in oCase.AssociatedProperties)
                        {
                            switch (oAP.Type)
                            {
                                case ApplicationSiteOption.Address:
                                    {
                                        if (comp is IAddress &&
                                            oAP.Address.AddressKey == ((IAddress)comp).AddressKey)
                                        {
                                            oCollection.Add(oAP);
                                        }
                                    }
                                    break;
                                case ApplicationSiteOption.Parcel:
                                    {
                                        if (comp is IParcel &&
                                            oAP.Parcel.ParcelKey == ((IParcel)comp).ParcelKey)
                                        {
                                            oCollection.Add(oAP);
                                        }
                                    }
                                    break;
                                case ApplicationSiteOption.Property:
                                    {
                                        if (comp is IPropertyInformation &&
                                            oAP.Property.PropertyKey == ((IPropertyInformation)comp).PropertyKey)
                                        {
                                            oCollection.Add(oAP);
                                        }
                                    }
                                    break;
                                case ApplicationSiteOption.Asset:
                                    {
                                        if (comp is IBaseAsset &&
                                            oAP.Asset.AssetKey == ((IBaseAsset)comp).AssetKey)
                                        {
                                            oCollection.Add(oAP);
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    else
                    {
                        OpenMessageBox("Unable to get BuildingApplication from the CompList.");
                    }
                    foreach (IAssociatedProperty oProp in oCollection)
                    {
                        oCase.AssociatedProperties.Remove(oProp);
                    }
                    oResult = RefreshAssocPropGrid();
                }
            }
            return oResult;
        }

        /// <summary>
        /// Applies the site type chosen in the drop-down. It clears linked locations first, then
        /// the keys of every other site kind together with the floor, room and linear range, and
        /// removes whichever child applet no longer applies. PrimarySite is updated before
        /// SwapInfoControl reads it. A value that matches no kind only clears the child address.
        /// </summary>
        public void OnSelectSiteRule()
        {
            string sType = (string)GetControlValue("ddbSiteType");
            ICase oCase = (ICase)CompList.GetByID(m_APCASE);
            if (oCase != null)
            {
                ClearLinkedLocation();
                if (sType == "address")
                {
                    ClearChildAsset();
                    PrimarySite = "address";
                    oCase.Parcel.Clear();
                    oCase.Property.Clear();
                    oCase.Asset.Clear();

                    oCase.BuildingFloor.Clear();
                    oCase.BuildingRoom.Clear();
                    oCase.LinearFromFeet = 0;
                    oCase.LinearFromMeters = 0;
                    oCase.LinearToFeet = 0;
                    oCase.LinearToMeters = 0;
                }
                else
                {
                    ClearChildAddress();
                    if (sType == "parcel")
                    {
                        ClearChildAsset();
                        PrimarySite = "parcel";
                        oCase.Address.Clear();
                        oCase.Property.Clear();
                        oCase.Asset.Clear();

                        oCase.BuildingFloor.Clear();
                        oCase.BuildingRoom.Clear();
                        oCase.LinearFromFeet = 0;
                        oCase.LinearFromMeters = 0;
                        oCase.LinearToFeet = 0;
                        oCase.LinearToMeters = 0;
                    }
                    else if (sType == "property")
                    {
                        ClearChildAsset();
                        PrimarySite = "property";
                        oCase.Parcel.Clear();
                        oCase.Address.Clear();
                        oCase.Asset.Clear();

                        oCase.BuildingFloor.Clear();
                        oCase.BuildingRoom.Clear();
                        oCase.LinearFromFeet = 0;
                        oCase.LinearFromMeters = 0;
                        oCase.LinearToFeet = 0;
                        oCase.LinearToMeters = 0;
                    }
                    else if(sType == "asset")
                    {
                        PrimarySite = "asset";
                        oCase.Parcel.Clear();
                        oCase.Address.Clear();
                        oCase.Property.Clear();
                        // When the asset is locked, reselecting "asset" restores the snapshot
                        // taken at load and rebuilds linked sites. Otherwise the asset fields stay
                        // as they were and the new asset comes from the asset control.
                        if(this.DisableAssetControl)
                        {
                            oCase.Asset.AssetKey = OriginalAsset.Asset.AssetKey;
                            oCase.LinearFromFeet = OriginalAsset.LinearFromFeet;
                            oCase.LinearFromMeters = OriginalAsset.LinearFromMeters;
                            oCase.LinearToFeet = OriginalAsset.LinearToFeet;
                            oCase.LinearToMeters = OriginalAsset.LinearToMeters;
                            oCase.BuildingFloor.FloorDetailKey = OriginalAsset.BuildingFloor.FloorDetailKey;
                            oCase.BuildingRoom.RoomDetailKey = OriginalAsset.BuildingRoom.RoomDetailKey;
                            this.FillLinkedLocation();
                            this.LoadSitesGrids();
                        }
                    }
                }
                SwapInfoControl();
            }
            else
            {
                OpenMessageBox("Unable to get Case from the CompList.");
            }
        }

        /// <summary>
        /// Asks the address child applet to clear its address, passing false; it returns Success
        /// when no child is loaded.
        /// </summary>
        private Result ClearChildAddress()
        {
            Result oResult = Result.Success;
            VisualDelegate child = FindChild("Welririx.Property.AddressFullApplet");
            if (child != null)
            {
                oResult = CallChildApplet(child, "ClearAddress", false);
            }
            return oResult;
        }

        /// <summary>
        /// IDs are collected first and removed afterwards, because calling RemoveChild inside the
        /// loop would change ChildDelegates while it is being enumerated.
        /// </summary>
        private void ClearChildAsset()
        {
            ArrayList removeList = new ArrayList();
            foreach (VisualDelegate child in this.ChildDelegates)
            {
                if (child.AppletID.Contains("Welririx.AssetManagement.AssetControl"))
                {
                    removeList.Add(child.AppletID);
                }
            }
            foreach (string move in removeList)
            {
                RemoveChild(move);
            }
        }

        /// <summary>
        /// Loads the info user control that matches PrimarySite. The asset control is found with
        /// UrlCombine rather than plain concatenation. An unmatched or null value keeps the current
        /// control. The drop-down is then set to PrimarySite in every case, which keeps it in step
        /// after InitialLoad or the constraints change the value.
        /// </summary>
        private Result SwapInfoControl()
        {
            Result oResult = Result.Success;
            if (PrimarySite == "property")
            {
                oResult = this.SwapView("ctlInfo", PagePath + "/CodeEnforcementInfoProperty.ascx");
            }
            else if (PrimarySite == "address")
            {
                oResult = this.SwapView("ctlInfo", PagePath + "/CodeEnforcementInfoAddress.ascx");
            }
            else if (PrimarySite == "parcel")
            {
                oResult = this.SwapView("ctlInfo", PagePath + "/CodeEnforcementInfoParcel.ascx");
            }
            else if (PrimarySite == "asset")
            {
                oResult = this.SwapView("ctlInfo", Utilities.UrlCombine(this.PagePath, "InfoAsset.ascx"));
            }
            else if (PrimarySite == "blank")
            {
                oResult += this.SwapView("ctlInfo", PagePath + "/CaseDetailBlankPage.ascx");
            }
            SetControlValue("ddbSiteType", PrimarySite);
            return oResult;
        }

        /// <summary>
        /// Opens the property search popup with a single true argument, and PropertyIDPopupClosed
        /// receives its selection.
        /// </summary>
        public Result PropertyIDPopupSearch()
        {
            Result oResult = Result.Success;
            object[] info = new object[1];
            info[0] = true;
            oResult = this.CallChildApplet("Welririx.CDR.PropertySearchPopupApplet", new Welririx.UI.Web.Events.EventDelegate(this.PropertyIDPopupClosed), info);
            return oResult;
        }

        /// <summary>
        /// The property key is reset to 1 first, so a popup closed with nothing selected leaves the
        /// case without a property. A selected key must be an int. Only a key above 1 is loaded,
        /// and only when the load finds data are the linked sites rebuilt and the grids reloaded.
        /// </summary>
        public Result PropertyIDPopupClosed(params object[] val)
        {
            Result oResult = Result.Success;
            ICase oCase = (ICase)(CompList.GetByID(m_APCASE));
            oCase.Property.PropertyKey = 1;
            if (val != null && val.Length > 0 && val[0].ToString() != "null")
            {
                int nPropForLandKey = (int)(((GridState)val[0]).SelectedKey);
                if (nPropForLandKey > 1)
                {
                    oCase.Property.PropertyKey = nPropForLandKey;
                    oResult = oCase.Property.LoadByKey();

                    if (oResult.IsSuccess && !oResult.IsNoDataFound)
                    {
                        oResult = FillLinkedLocation(ApplicationSiteOption.Property, nPropForLandKey);
                        if (oResult.IsSuccess)
                        { 
                            oResult = LoadSitesGrids();
                        }
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// Kept as a separate entry point for the grid; it only reloads the site grids.
        /// </summary>
        public Result RefreshAssocPropGrid()
        {
            return LoadSitesGrids();
        }

        /// <summary>
        /// Removes each key in the grid's DeletedKeys from the case's in-memory collection. The
        /// stored rows disappear only on save, when ProcessSiteUpdate deletes rows missing from
        /// memory. The grid is refreshed even when the case or the grid state is missing.
        /// </summary>
        public Result OnAssocPropDelete()
        {
            Result oResult = Result.Success;
            ICase oCase = (ICase)CompList.GetByID(m_APCASE);
            if (oCase != null)
            {
                GridState grAssocProp = (GridState)GetControlValueContaining("grAssocProp");
                if (grAssocProp != null)
                {
                    foreach (int nAssocPropKey in grAssocProp.DeletedKeys)
                    {
                        oCase.AssociatedProperties.RemoveByKey(nAssocPropKey);
                    }
                }
                else
                {
                    OpenMessageBox("Could not get GridState.");
                }

            }
            else
            {
                OpenMessageBox("Could not get Case from CompList.");
            }
            RefreshAssocPropGrid();
            return oResult;
        }

        /// <summary>
        /// Returns true only when the case reports no duplicate (the duplicate check returns
        /// NoDataFound) and the site is not the current primary site. Assets are compared on floor,
        /// room and the linear range rounded to four decimals, so 100.00001 and 100.00004 both
        /// round to 100.0000 and count as the same. Each failure shows its localized message.
        /// </summary>
        private bool ValidateAssociatedSite(IAssociatedProperty oProp)
        {
            Result oResult = Result.Success;
            bool bValid = false;
            string sDuplicateMsg = "AssocLinked";
            string sActiveAsPrimaryMsg = "AssocAsPrimary";
            ICase oCase = (ICase)CompList.GetByID(m_APCASE);
            if (oCase != null)
            {
                if (oCase.isAssocPropADuplicate(oProp).IsNoDataFound)
                {
                    bool isActiveAsPrimary = false;
                    switch (oProp.Type)
                    {
                        case ApplicationSiteOption.Address:
                            {
                                if (oCase.Address.AddressKey == oProp.Address.AddressKey)
                                {
                                    isActiveAsPrimary = true;
                                }
                            }
                            break;
                        case ApplicationSiteOption.Parcel:
                            {
                                if (oCase.Parcel.ParcelKey == oProp.Parcel.ParcelKey)
                                {
                                    isActiveAsPrimary = true;
                                }
                            }
                            break;
                        case ApplicationSiteOption.Property:
                            {
                                if (oCase.Property.PropertyKey == oProp.Property.PropertyKey)
                                {
                                    isActiveAsPrimary = true;
                                }
                            }
                            break;
                        case ApplicationSiteOption.Asset:
                            {
                                if (oCase.Asset.AssetKey == oProp.Asset.AssetKey &&
                                    oCase.BuildingFloor.FloorDetailKey == oProp.BuildingFloor.FloorDetailKey &&
                                    oCase.BuildingRoom.RoomDetailKey == oProp.BuildingRoom.RoomDetailKey &&
                                    System.Math.Round(oCase.LinearFromFeet, 4) == System.Math.Round(oProp.LinearFromFeet, 4) &&
                                    System.Math.Round(oCase.LinearFromMeters, 4) == System.Math.Round(oProp.LinearFromMeters, 4) &&
                                    System.Math.Round(oCase.LinearToFeet, 4) == System.Math.Round(oProp.LinearToFeet, 4) &&
                                    System.Math.Round(oCase.LinearToMeters, 4) == System.Math.Round(oProp.LinearToMeters, 4))
                                {
                                    isActiveAsPrimary = true;
                                }
                            }
                            break;
                    }
                    if (!isActiveAsPrimary)
                    {
                        bValid = true;
                    }
                    else
                    {
                        OpenMessageBox(LoadLocalString(sActiveAsPrimaryMsg));
                    }
                }
                else
                {
                    OpenMessageBox(LoadLocalString(sDuplicateMsg));
                }
            }
            return bValid;
        }

        /// <summary>
        /// obj[0] must be the key of an existing associated site. The popup edits a copy, so the
        /// stored entry changes only if OnAssocChangeClosed accepts the edit. Child applets must
        /// validate first.
        /// </summary>
        public Result OnAssocPropChange(params object[] obj)
        {
            ICase oCase = (ICase)CompList.GetByID(m_APCASE);
            Result oResult = Result.Success;
            //First make sure that all of the child elements are valid.
            oResult = this.ValidateChildApplets();
            if (oResult.IsSuccess && oCase != null)
            {
                IAssociatedProperty oAP = NewComponent<IAssociatedProperty>();
                oResult = oCase.AssociatedProperties.FindByKey<IAssociatedProperty>(obj[0], out oAP);
                IAssociatedProperty oAssocNew = NewComponent<IAssociatedProperty>();
                oResult += oAssocNew.CopyFrom(oAP as IComponent);

                oResult += CallChildApplet("Welririx.CDR.CodeEnforcement.CaseAssociatedPropertySelectApplet",
                    new Welririx.UI.Web.Events.EventDelegate(OnAssocChangeClosed), oAssocNew);
            }
            return oResult;
        }

        /// <summary>
        /// Validates the edited copy and then copies its fields onto the matching entry in the
        /// case's collection. For address, asset, property and parcel only the keys are copied,
        /// while the BuildingFloor and BuildingRoom objects are assigned whole.
        /// </summary>
        public Result OnAssocChangeClosed(params object[] obj)
        {
            Result oResult = Result.Success;
            if (obj.Length != 0)
            {
                IAssociatedProperty oProp = (IAssociatedProperty)obj[0];
                if (oProp != null)
                {
                    ICase oCase = (ICase)CompList.GetByID(m_APCASE);
                    if (oCase != null && this.ValidateAssociatedSite(oProp))
                    {
                        IAssociatedProperty oAP = NewComponent<IAssociatedProperty>();
                        oResult = oCase.AssociatedProperties.FindByKey<IAssociatedProperty>(oProp.AssociatedPropertyKey, out oAP);
                        oAP.Type = oProp.Type;
                        oAP.SiteRelationship = oProp.SiteRelationship;
                        oAP.SiteStatus = oProp.SiteStatus;
                        oAP.StartDateTime = oProp.StartDateTime;
                        oAP.EndDateTime = oProp.EndDateTime;
                        oAP.Comments = oProp.Comments;						
                        oAP.Address.AddressKey = oProp.Address.AddressKey;
                        oAP.Asset.AssetKey = oProp.Asset.AssetKey;
                        oAP.Property.PropertyKey = oProp.Property.PropertyKey;
                        oAP.Parcel.ParcelKey = oProp.Parcel.ParcelKey;
                        oAP.BuildingFloor = oProp.BuildingFloor;
                        oAP.BuildingRoom = oProp.BuildingRoom;
                        oAP.LinearFromFeet = oProp.LinearFromFeet;
                        oAP.LinearToFeet = oProp.LinearToFeet;
                        oAP.LinearFromMeters = oProp.LinearFromMeters;
                        oAP.LinearToMeters = oProp.LinearToMeters;
                        oResult += RefreshAssocPropGrid();
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// The select popup opens only when the child applets validate without Alert severity. It
        /// starts with no site, and OnAssocPopupClosed receives the result.
        /// </summary>
        public Result OnAssocPropAdd()
        {
            Result oResult = Result.Success;

            oResult = this.ValidateChildApplets();
            if (oResult.IsSuccess && oResult.Severity != ResultSeverity.Alert)
            {
                oResult = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseAssociatedPropertySelectApplet", 
                    new Welririx.UI.Web.Events.EventDelegate(OnAssocPopupClosed), null);
            }
            return oResult;
        }

        /// <summary>
        /// Accepts a site only when the key for its own type is above 1. It then receives the next
        /// free key in the collection and is marked as not linked, so it counts toward
        /// AssociatedSiteRequired. It is added only after ValidateAssociatedSite passes.
        /// </summary>
        public Result OnAssocPopupClosed(params object[] obj)
        {
            Result oResult = Result.Success;
            if (obj.Length != 0)
            {
                IAssociatedProperty oProp = (IAssociatedProperty)obj[0];
                if (oProp != null)
                {
                    if ((oProp.Type == ApplicationSiteOption.Address && oProp.Address.AddressKey > 1) ||
                        (oProp.Type == ApplicationSiteOption.Asset && oProp.Asset.AssetKey > 1) ||
                        (oProp.Type == ApplicationSiteOption.Parcel && oProp.Parcel.ParcelKey > 1) ||
                        (oProp.Type == ApplicationSiteOption.Property && oProp.Property.PropertyKey > 1))
                    {
                        ICase oCase = (ICase)CompList.GetByID(m_APCASE);
                        if (oCase != null)
                        {
                            oProp.AssociatedPropertyKey = oCase.AssociatedProperties.NextAvailableKey;
                            oProp.isLinkedLocation = false;
                            if (ValidateAssociatedSite(oProp))
                            {
                                oCase.AssociatedProperties.Add(oProp);
                                oResult = RefreshAssocPropGrid();
                            }
                        }
                    }
                }
            }
            return oResult;
        }

        #endregion

        #region Parcel ID (for field id=ebParcelID on CaseChangeSitePropertyParcelApplet )

        /// <summary>
        /// Opens the standard system search for the case's parcel ID field, and OnParcelPopupClosed
        /// receives the result.
        /// </summary>
        public Result OnParcelPopup()
        {
            Result oResult = Result.Success;
            oResult = base.SystemPopupSearch("Welririx.CDR.CodeEnforcement.Case", "Case.Parcel.ParcelID",
                    new EventDelegate(OnParcelPopupClosed));
            return oResult;
        }

        /// <summary>
        /// With no selection the key stays 1, so FillLinkedLocation leaves the parcel key unchanged
        /// but still rebuilds the linked sites. The base SystemPopupClosed handles the selection
        /// before the linked sites are rebuilt.
        /// </summary>
        public Result OnParcelPopupClosed(params object[] obj)
        {
            Result oResult = Result.Success;
            int nParcelKey = 1;
            if (obj != null && obj.Length > 0 && obj[0] is GridState)
            {
                GridState gs = obj[0] as GridState;
                if (gs != null && gs.SelectedKey != null)
                {
                    nParcelKey = (int)gs.SelectedKey;
                }
                this.SystemPopupClosed(obj);
                oResult = FillLinkedLocation(ApplicationSiteOption.Parcel, nParcelKey);
                if (oResult.IsSuccess)
                {
                    oResult = LoadSitesGrids();
                }
            }
            return oResult;
        }

        #endregion

        #region Property Key ID (for field id=ebPropertyID on CaseChangeSitePropertyLandApplet )

        /// <summary>
        /// Looks up the typed property ID. When it is found, the case takes its key (or 1 when that
        /// key is not above 1) and the linked sites are rebuilt. When it is not found, the property
        /// key falls back to 1, the linked sites are cleared and the grids reloaded.
        /// </summary>
        public Result OnPropertyIDChanged()
        {
            Result oResult = Result.Success;
            string sPropertyID;
            sPropertyID = (string)GetControlValueContaining("hebPropertyID");
            IPropertyInformation oProperty = (IPropertyInformation)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.PropertyInformation", null, CurrentUser);
            oProperty.PropertyID = sPropertyID;
            oResult = oProperty.LoadByID();
            if (oResult.IsSuccess && !oResult.IsNoDataFound)
            {
                ICase oCase = (ICase)CompList.GetByID(m_APCASE);
                oCase.Property.PropertyKey = 1;
                if (oProperty.PropertyKey > 1)
                {
                    oCase.Property.PropertyKey = oProperty.PropertyKey;
                }
                oResult = FillLinkedLocation(ApplicationSiteOption.Property, oProperty.PropertyKey);
                if (oResult.IsSuccess)
                {
                    oResult = LoadSitesGrids();
                }
            }
            else
            {
                ICase oCase = (ICase)CompList.GetByID(m_APCASE);
                if (oCase != null)
                {
                    oCase.Property.PropertyKey = 1;
                }
                oResult = ClearLinkedLocation();
                oResult += LoadSitesGrids();
            }
            return oResult;
        }

        #endregion

        #region Parcel Key (for field id ebParcelID on CaseChangeSitePropertyApplet)

        /// <summary>
        /// Works the same way as OnPropertyIDChanged, but for the parcel ID typed into ebParcelID.
        /// </summary>
        public Result OnParcelIDChanged()
        {
            Result oResult = Result.Success;
            string sParcelID;
            sParcelID = (string)GetControlValueContaining("ebParcelID");
            IParcel oParcel = (IParcel)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.Parcel", null, CurrentUser);
            oParcel.ParcelID = sParcelID;
            oResult = oParcel.LoadByID();
            if (oResult.IsSuccess && !oResult.IsNoDataFound)
            {
                ICase oCase = (ICase)CompList.GetByID(m_APCASE);
                oCase.Parcel.ParcelKey = 1;
                if (oParcel.ParcelKey > 1)
                {
                    oCase.Parcel.ParcelKey = oParcel.ParcelKey;
                }
                oResult = FillLinkedLocation(ApplicationSiteOption.Parcel, oParcel.ParcelKey);
                if (oResult.IsSuccess)
                {
                    oResult = LoadSitesGrids();
                }
            }
            else
            {
                ICase oCase = (ICase)CompList.GetByID(m_APCASE);
                if (oCase != null)
                {
                    oCase.Parcel.ParcelKey = 1;
                }
                oResult = ClearLinkedLocation();
                oResult += LoadSitesGrids();
            }
            return oResult;
        }

        #endregion

        #region Address

        /// <summary>
        /// Called with the key the address popup selected; a key of 1 or less only rebuilds the
        /// linked sites from the current case.
        /// </summary>
        public Result OnAddressPopupClosed(int key)
        {
            Result oResult = Result.Success;
            oResult = FillLinkedLocation(ApplicationSiteOption.Address, key);
            if (oResult.IsSuccess)
            {
                oResult = LoadSitesGrids();
            }
            return oResult;
        }
        #endregion

        #region Asset
        /// <summary>
        /// Rebuilds the linked sites only while the primary site is an asset, using the asset key
        /// already on the case, and only after the child applets validate without Alert severity.
        /// </summary>
        public Result OnAssetIDChanged()
        {
            Result result = Result.Success;
            result = ValidateChildApplets();
            if (result.IsSuccess && result.Severity != ResultSeverity.Alert)
            {
                if (this.PrimarySite == "asset")
                {
                    result = this.FillLinkedLocation();
                    if (result.IsSuccess)
                    {
                        result = this.LoadSitesGrids();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The selected grid key is converted to an int before it is used as the asset key; keys of
        /// 1 or less leave the asset unchanged but still rebuild the linked sites.
        /// </summary>
        public Result OnAssetPopupClosed(params object[] val)
        {
            Result result = Result.Success;
            if (val.Length > 0 && val[0] is GridState)
            {
                result = this.FillLinkedLocation(ApplicationSiteOption.Asset, Converter.CastToInt(((GridState)val[0]).SelectedKey));
                if(result.IsSuccess)
                {
                    result = this.LoadSitesGrids();
                }
                
            }
                return result;
        }
        #endregion

        /// <summary>
        /// obj[0] must be an associated site key. The viewer opened depends on that site's type. An
        /// asset with no linear range (both from and to at 0 or less) opens the plain asset viewer;
        /// otherwise the roadway viewer opens with the from and to feet.
        /// </summary>
        public Result OnLocationInfoViewer(params object[] obj)
        {
            Result oResult = Result.Success;
            if (obj != null)
            {
                if (obj.Length >= 1)
                {
                    int nAPKey = (int)obj[0];
                    ICase oCase = (ICase)CompList.GetByID(m_APCASE);
                    if (oCase != null)
                    {
                        foreach (IAssociatedProperty oAP in oCase.AssociatedProperties)
                        {
                            if (oAP.AssociatedPropertyKey == nAPKey)
                            {
                                ApplicationSiteOption asoSiteType = oAP.Type;
                                switch (asoSiteType)
                                {
                                    case ApplicationSiteOption.Address:
                                        {
                                            oResult = CallChildApplet("Welririx.Property.AddressViewerApplet", null, oAP.Address.AddressKey, true);
                                        }
                                        break;
                                    case ApplicationSiteOption.Parcel:
                                        {
                                            oResult = CallChildApplet("Welririx.Property.ParcelViewerApplet", null, oAP.Parcel.ParcelKey, true);
                                        }
                                        break;
                                    case ApplicationSiteOption.Property:
                                        {
                                            oResult = CallChildApplet("Welririx.Property.PropertyViewerApplet", null, oAP.Property.PropertyKey, true);
                                        }
                                        break;
                                    case ApplicationSiteOption.Asset:
                                        {
                                            if(oAP.LinearFromFeet <= 0 && oAP.LinearToFeet  <= 0)
                                            {
                                                oResult = CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", null, oAP.Asset.AssetKey, true);
                                        }
                                        else
                                        {
                                                oResult = CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, oAP.Asset.AssetKey, oAP.LinearFromFeet, oAP.LinearToFeet, true, true);
                                        }
                                        }
                                        break;
                                    default:
                                        break;
                                } // switch
                            }
                        }
                    }//if oCase
                }
            }
            return oResult;
        }

        /// <summary>
        /// Sets the associated-site grid's add, delete, edit and view permissions, each checked
        /// with both a case-type path and a status-code path. The map drawer button is enabled only
        /// when both HasAccess checks pass.
        /// </summary>
        protected Result SetAccess()
        {
            Result result = Result.Success;

            ICase oCase = (ICase)CompList.GetByID(m_APCASE);

            if (oCase != null)
            {
                #region associated sites grid
                string strCaseType = oCase.CaseType.CaseType;
                Grid grAssocProp = (Grid)FindControl(GetDecoratedName("grAssocProp"));
                if (grAssocProp != null)
                {
                    grAssocProp.CanAdd = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + strCaseType + "/Case/View Case/Action Menu/Change Sites/Associated Sites/Add"
                        , "CDR/Code Enforcement/Status Codes/Case/View Case/Action Menu/Change Sites/Associated Sites/Add/Status/" + oCase.CaseInfoStatus.Code);

                    grAssocProp.CanDelete = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + strCaseType + "/Case/View Case/Action Menu/Change Sites/Associated Sites/Delete"
                        , "CDR/Code Enforcement/Status Codes/Case/View Case/Action Menu/Change Sites/Associated Sites/Delete/Status/" + oCase.CaseInfoStatus.Code);

                    grAssocProp.CanEdit = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + strCaseType + "/Case/View Case/Action Menu/Change Sites/Associated Sites/Update"
                        , "CDR/Code Enforcement/Status Codes/Case/View Case/Action Menu/Change Sites/Associated Sites/Update/Status/" + oCase.CaseInfoStatus.Code);

                    grAssocProp.Visible = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + strCaseType + "/Case/View Case/Action Menu/Change Sites/Associated Sites/View"
                       , "CDR/Code Enforcement/Status Codes/Case/View Case/Action Menu/Change Sites/Associated Sites/View/Status/" + oCase.CaseInfoStatus.Code);
                }
                #endregion

                #region map drawer
                bool canView;
                canView = CurrentUser.HasAccess("CDR", "Code Enforcement", "Case Types", oCase.CaseType.CaseType,
                        m_APCASE, "View Case", "Action Menu", "Change Sites", "View Map")
                    && CurrentUser.HasAccess("CDR", "Code Enforcement", "Status Codes", m_APCASE, "View Case",
                        "Action Menu", "Change Sites", "View Map", "View", "Status", oCase.CaseInfoStatus.Code);


                result += Page.AddCommand(new CmdSetInternalButtonDisabled("btnMapDrawer", !canView));
                #endregion
            }
            return result;
        }

        /// <summary>
        /// Loads two constraints for the case's current process state: first the case-site-fields
        /// constraint, then the linked-sites one. Enabled and NewInputOnly place no limit. The
        /// site-field constraint is applied only when both the linked-site grid and the site type
        /// drop-down are found. Hide also sets PrimarySite to "blank", which SwapInfoControl then
        /// shows.
        /// </summary>
        private Result InitialLoadCheckConstraints()
        {
            Result oResult = Result.Success;
            ICase oCase = (ICase)CompList.GetByID(m_APCASE);
            if (oCase != null && oCase.ProcessState.ProcessStateKey > 1)
            {
                IConstraint Constraint = (IConstraint)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Constraint", null, CurrentUser);
                if (Constraint != null)
                {
                    DBOperativeCollection oCollection = new DBOperativeCollection();
                    oCollection.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.CaseSiteFields));
                    oCollection.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, oCase.ProcessState.ProcessStateKey));
                    oResult = Constraint.Load(oCollection);
                    if (oResult.IsSuccess && !oResult.IsNoDataFound)
                    {
                        if (Constraint.Setting != CDRConstraintsEnum.Enabled &&
                            Constraint.Setting != CDRConstraintsEnum.NewInputOnly)
                        {
                            Grid gs = (Grid)FindControl("grLinkSite");
                            DropDownBox oddb = (DropDownBox)FindControl(GetDecoratedName("ddbSiteType"));
                            if (gs != null && oddb != null)
                            {
                                switch (Constraint.Setting)
                                {
                                    case CDRConstraintsEnum.PrimarySiteRequired:
                                        {
                                            PrimarySiteRequired = true;
                                            oddb.Required = true;
                                        }
                                        break;
                                    case CDRConstraintsEnum.PrimarySiteDisplayOnly:
                                        {
                                            PrimarySiteDisplayOnly = true;
                                            oddb.Enabled = false;
                                        }
                                        break;
                                    case CDRConstraintsEnum.Hide:
                                        {
                                            oddb.IsVisible = false;
                                            PrimarySite = "blank";
                                            gs.Visible = false;
                                        }
                                        break;
                                }

                            }
                        }
                        else
                        {
                            PrimarySiteRequired = false;
                        }
                    }
                    // The component is cleared before the second load so no values remain from the
                    // site-field constraint, and the results of both loads are added together.
                    oCollection = new DBOperativeCollection();
                    oResult += Constraint.Clear();
                    oCollection.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.LinkedSites));
                    oCollection.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, oCase.ProcessState.ProcessStateKey));
                    oResult += Constraint.Load(oCollection);
                    if (oResult.IsSuccess && !oResult.IsNoDataFound)
                    {
                        if (Constraint.Setting != CDRConstraintsEnum.Enabled &&
                         Constraint.Setting != CDRConstraintsEnum.NewInputOnly)
                        {
                            Grid gr = (Grid)FindControl("grAssocProp");
                            if (gr != null)
                            {
                                switch (Constraint.Setting)
                                {
                                    // The linked-site constraint reuses the same setting values:
                                    // PrimarySiteRequired here means at least one user-added
                                    // associated site is required, and display-only disables the
                                    // grid.
                                    case CDRConstraintsEnum.PrimarySiteRequired:
                                        {
                                            AssociatedSiteRequired = true;
                                        }
                                        break;
                                    case CDRConstraintsEnum.PrimarySiteDisplayOnly:
                                        {
                                            gr.Enabled = false;
                                        }
                                        break;
                                    case CDRConstraintsEnum.Hide:
                                        {
                                            gr.Visible = false;
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            AssociatedSiteRequired = false;
                        }
                    }
                }
            }
            return oResult;
        }

        #region Change Account Related Methods

        /// <summary>
        /// Opens the supervisor approval page and pushes its name so that InitialLoad can decide
        /// whether to show the approval box.
        /// </summary>
        public void OpenChangeBillAccountApproval()
        {

            string sBillAccountApprovalWindowTitle = "Change Associated Account";
            this.LoadLocalString(ref sBillAccountApprovalWindowTitle, "CodeEnforcementPrimaryChkBillAcctChngTitle");
            OpenModalWindow(PagePath + "/CodeEnforcementPrimaryChkBillAcctChng.aspx", 650, 616, sBillAccountApprovalWindowTitle);
            AddCurrentPage("CodeEnforcementPrimaryChkBillAcctChng.aspx");
        }

        /// <summary>
        /// Passes only when all of these hold, in this order: page controls are valid, the approval
        /// component exists, a user name is given, that user loads and is a supervisor, the
        /// password matches, and the user has the change-billing-account right. Each failing step
        /// sets false, and most also show a localized message on the relevant field.
        /// </summary>
        private bool HasBillingAccountChangeBeenApproved()
        {
            bool bValidationSuccess = true;
            Result oResult = Result.Success;

            ISupervisorApproval oSupervisorApproval = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);

            if (ValidatePageControls())
            {
                if (oSupervisorApproval != null)
                {
                    // Rejects an empty user name and a name that is exactly one space.
                    if (oSupervisorApproval.Supervisor.UserName.Length > 0 &&
                        oSupervisorApproval.Supervisor.UserName.CompareTo(" ") != 0)
                    {

                        oResult = oSupervisorApproval.Supervisor.Load();

                        if (oResult.IsSuccess && !oResult.IsNoDataFound)
                        {
                            //Check if the user name belongs to a supervisor
                            if (oSupervisorApproval.Supervisor.Employee.IsSupervisor == false)
                            {
                                string sErrorMessage = "This user name does not belong to a supervisor";
                                this.LoadLocalString(ref sErrorMessage, "BillAcctChangeApprovalInvalidSupervisor");
                                SetValidationMessage("ebSupUserName", sErrorMessage);
                                bValidationSuccess = false;
                            }
                            else
                            {
                                IAccessUser oApprovalUser = (IAccessUser)Welririx.Core.ServerApplication.NewComponent("Welririx.Core.AccessControl.AccessUser", null, CurrentUser);
                                if (oApprovalUser != null)
                                {
                                    string sPassword = "";
                                    sPassword = (string)GetControlValue("ebSupPassword");
                                    oApprovalUser.UserName = oSupervisorApproval.Supervisor.UserName;
                                    oResult += oApprovalUser.Load();
                                    bool bComparePwdSucess = true;
                                    // The load and password-compare results are added together; if
                                    // either fails, approval is refused without a field message.
                                    oResult += oApprovalUser.ComparePassword(sPassword, out bComparePwdSucess);
                                    if (oResult.IsSuccess)
                                    {
                                        if (bComparePwdSucess)
                                        {
                                            //User name and password is valid and belong to a supervisor.
                                            //Check if this supervisor has the access right to modify the Account.
                                            if (!oApprovalUser.HaveAccRight("CDR/Code Enforcement/Supervisor Approval/CDR Billing/Change Billing Account"))
                                            {
                                                string sUserMessage = "This user does not have sufficient privileges to change the associated Billing Account.";
                                                this.LoadLocalString(ref sUserMessage, "BillAcctChangeApprovalNoPermission");
                                                OpenMessageBox(sUserMessage, CmdShowMessageBox.MessageBoxType.Critical);
                                                bValidationSuccess = false;
                                            }
                                        }
                                        else
                                        {
                                            string sPasswordInvalid = "Invalid Password";
                                            this.LoadLocalString(ref sPasswordInvalid, "BillAcctChangeApprovalInvalidPassword");
                                            SetValidationMessage("ebSupPassword", sPasswordInvalid);
                                            bValidationSuccess = false;
                                        }
                                    }
                                    else
                                    {
                                        bValidationSuccess = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            string sErrorMessage = "User name is required";
                            this.LoadLocalString(ref sErrorMessage, "BillAcctChangeApprovalUserNameRequired");
                            SetValidationMessage("ebSupUserName", sErrorMessage);
                            bValidationSuccess = false;
                        }
                    }
                    else
                    {
                        string sErrorMessage = "User name is required";
                        this.LoadLocalString(ref sErrorMessage, "BillAcctChangeApprovalUserNameRequired");
                        SetValidationMessage("ebSupUserName", sErrorMessage);
                        bValidationSuccess = false;
                    }
                }
                else
                {
                    bValidationSuccess = false;
                }
            }
            else
            {
                bValidationSuccess = false;
            }
            return bValidationSuccess;
        }

        /// <summary>
        /// Approval is checked only when the transfer requires it. On success the modal view closes
        /// with the name of OpenFinalBillingAccountChangePrompt passed along.
        /// </summary>
        public void OnPrimaryCheckAndBillingAccountChangeOk()
        {
            bool billChangeApproved = false;

            if (this.TransferRequiresApproval())
            {
                billChangeApproved = this.HasBillingAccountChangeBeenApproved();
            }
            else
            {
                billChangeApproved = true;
            }

            if (billChangeApproved)
            {
                this.CloseModalView("OpenFinalBillingAccountChangePrompt");
            }
        }


        public void OnPrimaryCheckAndBillingAccountChangeCancel()
        {
            Result result = Result.Success;
            this.CloseView(false);
        }

        /// <summary>
        /// Chooses the confirmation text by transfer type. For MoveUnpaid the localized string
        /// replaces the default outright. Any other type, including None, leaves the prompt empty.
        /// The answer goes to OnFinalBillingAccountChangePrompt.
        /// </summary>
        public void OpenFinalBillingAccountChangePrompt()
        {
            String promptMessage = "";

            switch (this.ChangeAccountTransferType)
            {
                case BillingAccountChangeTransferType.MoveAll:
                    promptMessage = "You are about to change the account associated with this case. In addition, all fee transactions will be moved from the current account to the new account. This action cannot be undone. Are you sure you want to continue?";
                    LoadLocalString(ref promptMessage, "BillAcctChangeWithTransferConfirmPromptMsg");
                    break;
                case BillingAccountChangeTransferType.MoveNone:
                    promptMessage = "You are about to change the account associated with this case. No fee transactions will be moved from the current account to the new account. Are you sure you want to continue?";
                    LoadLocalString(ref promptMessage, "BillAcctChangeConfirmPromptMsg");
                    break;
                case BillingAccountChangeTransferType.MoveUnpaid:
                    promptMessage = "You are about to change the account associated with this case. In addition, unpaid fee balances will be moved from the current account to the new account. This action cannot be undone. Are you sure you want to continue?";
                    promptMessage = LoadLocalString("BillAcctChangeMoveUnpdBalConfirmPromptMsg");
                    break;

            }
            this.OpenMessageBox(promptMessage,
                        new CmdShowMessageBox.MessageBoxButton[] {CmdShowMessageBox.MessageBoxButton.OkCancel},
                        CmdShowMessageBox.MessageBoxType.Question,
                        new Welririx.UI.Web.Events.EventDelegate(OnFinalBillingAccountChangePrompt));
        }

        /// <summary>
        /// Acts only when the message box returns "Ok". The site update, run without closing the
        /// view, and the billing transfer share one case transaction, which is committed only if
        /// both succeed and rolled back otherwise.
        /// </summary>
        public Result OnFinalBillingAccountChangePrompt(params object[] obj)
        {
            Result result = Result.Success;
            ICase oCase = (ICase)CompList.GetByID(m_APCASE);
            ISupervisorApproval oSupervisorApproval = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);
            if (obj.Length > 0 && obj[0].ToString().Equals("Ok"))
            {
                try
                {
                    if (result.IsSuccess && oCase != null)
                    {
                        string sChangePrimarySiteAccountTranActName = "ChangePrimarySiteAccount";
                        result = oCase.BeginTransaction(sChangePrimarySiteAccountTranActName);
                        if (result.IsSuccess)
                        {
                            result += this.ProcessSiteUpdate(oCase, false);
                            if (result.IsSuccess)
                            {
                                result += oCase.ProcessBillingAccountTransfer(oSupervisorApproval, ChangeAccountTransferType);
                            }

                            if (result.IsSuccess)
                            {
                                result += oCase.CommitTransaction(sChangePrimarySiteAccountTranActName);
                            }
                            else
                            {
                                result += oCase.RollBackTransaction(sChangePrimarySiteAccountTranActName);
                            }

                            if (result.IsSuccess)
                            {
                                // Pops the approval page and pushes back the page below it, so
                                // that page is on top of the stack before the view closes to the
                                // case viewer.
                                string sPreviousPage = GetPreviousPage();
                                if (sPreviousPage.Length > 0)
                                {
                                    AddCurrentPage(sPreviousPage);
                                }
                                this.CloseView(oCase.CaseKey, true, true, true, oCase.CaseKey,
                                    "Successfully changed sites for Case #", oCase.CaseNumber, "",
                                    "Welririx.CDR.CodeEnforcement.CaseViewerApplet", oCase.CaseKey);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    OpenErrorBox(ex);
                }
            }
            return result;
        }
        #endregion Change Account Related Methods
        #endregion event_handlers
    }
}
