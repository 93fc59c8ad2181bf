/*
 * Runs the modal dialog that picks or edits the site attached to a code-enforcement case: an
 * address, parcel, property or, when licensed and configured, an asset. The InitView overloads
 * record the mode and primary-site flag in applet state, open the modal page, and decide whether
 * assets are offered. InitialLoad then chooses the starting site type, adds the Asset dropdown
 * item and loads the matching info user control. OnSelectSiteTypeRule switches the type on the
 * shared AssociatedProperty component and clears the other kinds of site data. OnSiteSelect checks
 * the chosen site and closes the dialog, handing the component back; the state values are dropped
 * in CleanUpStateSettings.
 */
namespace Welririx.CDR.CodeEnforcement
{
    #region Using Directives
    using System;
    using System.Web;
    using System.Collections.Generic;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.Core.Business.Query;
    using Welririx.UI.Web.Events;

using Welririx.Core;
using Welririx.UI.Web.Controls.Toolbar;
using Welririx.Core.Business; 
using Welririx.Common;
using Welririx.Security;
using CDRCommon = Welririx.CDR;
using Welririx;
using Welririx.CDR;
using Welririx.CDR.CodeEnforcement;
using Welririx.Property;
using Welririx.AssetManagement.Building;
using PropertyCommon = Welririx.Property;

    #endregion Using Directives

    /// <summary>
    /// Summary description for CaseAssociatedPropertySelectApplet
    /// </summary>
    public class CaseAssociatedPropertySelectApplet : ChildVisualApplet
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CaseAssociatedPropertySelectApplet() : base() { }

        /// <summary>
        /// Select is the mode used when nothing is stored; InitView(IAssociatedProperty) switches
        /// to Update for editing an existing site.
        /// </summary>
        private enum UpdateMode { Update, Select };

        /// <summary>
        /// The nullable read comes first so a missing state value yields Select instead of failing
        /// to convert a null.
        /// </summary>
        private UpdateMode Mode
        {
            get
            {
                if (!this.GetStateValue<UpdateMode?>("Mode").HasValue)
                {
                    return UpdateMode.Select;
                }

                return this.GetStateValue<UpdateMode>("Mode");

            }
            set { this.SaveStateValue("Mode", value); }
        }

        /// <summary>
        /// True when the dialog was opened for the case's primary site. It defaults to false until
        /// InitView(bool) stores a value, and when true InitialLoad hides the extra fields.
        /// </summary>
        private bool IsPrimary
        {
            get 
            {
                if (!this.GetStateValue<bool?>("IsPrimary").HasValue)
                {
                    return false;
                }

                return this.GetStateValue<bool>("IsPrimary"); 
            }
            set { this.SaveStateValue("IsPrimary", value); }
        }

        /// <summary>
        /// Holds one of the lowercase dropdown values "address", "parcel", "property" or "asset".
        /// SwapInfoControl maps it to a user control and writes it back to ddbSiteType, so it must
        /// match those item values exactly.
        /// </summary>
        protected string siteType
        {
            get { return (string)GetStateValue("siteType"); }
            set { this.SaveStateValue("siteType", value); }
        }

        /// <summary>
        /// Written by InitView(bool) from the license and template setup, and read by InitialLoad
        /// to decide whether the Asset item is added to ddbSiteType.
        /// </summary>
        protected bool HasAsset
        {
            get { return (bool)GetStateValue("HasAsset"); }
            set { this.SaveStateValue("HasAsset", value); }
        }

        /// <summary>
        /// Defaults to false when unset. It becomes true only when an existing Asset site is edited
        /// while the template setup hides assets, so the asset can be shown but not changed.
        /// </summary>
        protected bool DisableAssetControl
        {
            get 
            {
                if (!this.GetStateValue<bool?>("DisableAssetControl").HasValue)
                {
                    return false;
                }

                return this.GetStateValue<bool>("DisableAssetControl"); 
            }
            set { this.SaveStateValue("DisableAssetControl", value); }
        }

        /// <summary>
        /// Lazily creates an empty component and stores it on first read, so later reads and
        /// assignments work on the same stored instance. InitView(bool) copies the asset key,
        /// linear measures, floor and room into it, and OnSelectSiteTypeRule copies them back.
        /// </summary>
        protected IAssociatedProperty OriginalAsset
        {
            get
            {
                if (GetStateValue("OriginalAsset") == null)
                {
                    Result result = Result.Success;
                    IAssociatedProperty oAssociatedProperty = this.NewComponent<IAssociatedProperty>();
                    this.SaveStateValue("OriginalAsset", oAssociatedProperty);
                    return oAssociatedProperty;
                }
                else
                {
                    return GetStateValue("OriginalAsset") as IAssociatedProperty;
                }
            }
        }

        /// <summary>
        /// Rebuilds the component list from scratch: a Case and an AssociatedProperty, each
        /// registered under the ID the rest of the applet looks up.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
            result += base.SetDefaultValues();
            CompList.Clear();

            const string m_CDRCASE = "Case";
            if (CompList.GetByID(m_CDRCASE) == null)
            {
                // The Case is set to process collections recursively, including on its
                // Application, and is not auto-loaded.
                ICase oCase = (ICase)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Case", null, CurrentUser);
                if (oCase != null)
                {
                    oCase.ProcessCollectionsRecursively = true;
                    oCase.Application.ProcessCollectionsRecursively = true;
                    oCase.AutoLoad = false;
                    CompList.Add(oCase, m_CDRCASE);
                }
            }

            const string m_ASSOCPROP = "AssociatedProperty";
            if (CompList.GetByID(m_ASSOCPROP) == null)
            {
                IAssociatedProperty oAssociatedProperty = this.NewComponent<IAssociatedProperty>();
                if (oAssociatedProperty != null)
                {
                    // A new site starts as an Address, matching the "address" value InitialLoad
                    // gives siteType by default.
                    oAssociatedProperty.Type = ApplicationSiteOption.Address;
                    CompList.Add(oAssociatedProperty, m_ASSOCPROP);
                }
            }
            
            return result;
        }        

        /// <summary>
        /// Initial Load for Current Applet
        /// </summary>
        /// <param name="id">Key Identifier</param>
        /// <returns>Result</returns>
        protected override Result InitialLoad(string id)
        {
            Result result = Result.Success;

            // Applies the disabled-asset state set by InitView(bool): it turns off the asset
            // control, which is looked up by its decorated name, and shows a localized explanation
            // in lbAssetDisable. Either control is skipped if it is not found.
            if (DisableAssetControl)
            {
                AssetControl assetControl = (AssetControl)this.FindControl(this.GetDecoratedName("AssetControl1"));
                if (assetControl != null)
                {
                    assetControl.AssetControlEnabled = false;
                }

                Label assetDisabled = (Label)this.FindControl("lbAssetDisable");
                if (assetDisabled != null)
                {
                    assetDisabled.Text = this.LoadLocalString("AssetIsCurrentlyDisabled");
                }
            }
            return result;
        }

        /// <summary>
        /// Initial Load
        /// </summary>
        /// <returns>Result</returns>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            this.SetViewTabTitle("Select an Associated Site");
            // Select mode and primary sites always start on the address view.
            siteType = "address";

            // The stored component's type chooses the starting view only when a non-primary site
            // is being edited. For example, editing a Parcel site sets siteType to "parcel", so
            // SwapInfoControl later loads CaseSelectParcel.ascx. Any type outside these four cases
            // keeps "address".
            if (!IsPrimary && Mode == UpdateMode.Update)
            {
                IAssociatedProperty oAssociatedProperty = this.CompList.GetById<IAssociatedProperty>("AssociatedProperty");
                switch (oAssociatedProperty.Type)
                {
                    case ApplicationSiteOption.Address:
                        siteType = "address";
                        break;
                    case ApplicationSiteOption.Parcel:
                        siteType = "parcel";
                        break;
                    case ApplicationSiteOption.Property:
                        siteType = "property";
                        break;
                    case ApplicationSiteOption.Asset:
                        siteType = "asset";
                        break;
                }
            }

            result += base.InitialLoad();

            // The Asset choice is not a fixed dropdown item. It is added here only when HasAsset
            // is set, with the value "asset" that OnSelectSiteTypeRule and SwapInfoControl compare
            // against.
            if (HasAsset)
            {
                DropDownBox ddbSiteType = (DropDownBox)this.FindControl("ddbSiteType");
                DropDownItem ddiAsset = new DropDownItem();

                if (ddbSiteType != null && ddiAsset != null)
                {
                    ddiAsset.ID = "ddiAsset";
                    ddiAsset.Value = "asset";
                    ddiAsset.Text = "Asset";
                    ddiAsset.Image = "";
                    ddbSiteType.AddItem(ddiAsset);
                }
            }
            // Loads the info control for siteType and selects it in the dropdown. This runs after
            // the Asset item is added, so an "asset" value has an item to select.
            result += SwapInfoControl();

            // Fields are hidden only if every earlier step succeeded; that result then replaces
            // the accumulated one.
            if (result.IsSuccess && this.IsPrimary)
            {
                result = HideExtraFields();
            }

            return result;
        }

        /// <summary>
        /// Init View 
        /// Overide to allow for extra comments box.
        /// </summary>
        /// <returns>Result</returns>
        public override Result InitView()
        {
            // Opens as a non-primary site in whatever Mode is stored, which is Select unless an
            // earlier call set Update.
            return this.InitView(false);
        }

        /// <summary>
        /// Replaces the working component with the caller's site and switches to Update before
        /// opening. Because of that order, the title becomes UpdateAssociated and InitialLoad
        /// starts on the caller's site type.
        /// </summary>
        public Result InitView(IAssociatedProperty oAssociatedProperty)
        {
            this.CompList.RemoveByID("AssociatedProperty");
            this.CompList.Add(oAssociatedProperty, "AssociatedProperty");
            this.Mode = UpdateMode.Update;
            return this.InitView(false);
        }

        /// <summary>
        /// Opens the modal page, then works out asset availability. The title depends on Mode and
        /// primarySite. The window is 985 wide and 291 high for a primary site, which drops the
        /// extra fields, or 503 otherwise.
        /// </summary>
        public Result InitView(bool primarySite)
        {
            Result result = Result.Success;
            this.IsPrimary = primarySite;
            string title = "";
            if (this.Mode == UpdateMode.Select)
            {
                title = primarySite ? this.LoadLocalString("SelectPrimary") : this.LoadLocalString("SelectAssociated");
            }
            else
            {
                title = this.LoadLocalString("UpdateAssociated");
            }

            int windowHeight = 503;
            if (primarySite)
                windowHeight = 291;

            result = OpenModalWindow(this.PagePath + "/CaseAssociatedPropertySelect.aspx", 985, windowHeight, title);
            // Check tool access to assets.
            if (result.IsSuccess)
            {
                // Asset availability comes from the code enforcement (CE) template setup. If it
                // fails to load, HasAsset is left as it was and the failure is returned.
                ITemplateSetup oSetup = this.NewComponent<ITemplateSetup>();
                oSetup.CDRProductFamily = CDRProductFamily.CE;
                result = oSetup.LoadByKey();

                if (result.IsSuccess)
                {

                    this.HasAsset = false;
                    // The asset option needs the Asset Management server license plus either
                    // ShowAsset in the setup, or Update mode on a site that is already an Asset.
                    // In the second case the option is shown but locked, and the current asset
                    // values are saved into OriginalAsset so they can be restored later.
                    if (this.CurrentUser.HasPurchasedServerLicense(m_Asset))
                    {
                        if (oSetup.ShowAsset)
                        {
                            this.HasAsset = true;
                        }
                        else if (this.Mode == UpdateMode.Update
                                && this.CompList.GetById<IAssociatedProperty>(m_ASSOCPROP).Type == ApplicationSiteOption.Asset)
                        {
                            // Disable the asset Control
                            this.HasAsset = true;
                            this.DisableAssetControl = true;
                            IAssociatedProperty oAssociatedProperty = this.CompList.GetById<IAssociatedProperty>(m_ASSOCPROP);
                            this.OriginalAsset.Asset.AssetKey = oAssociatedProperty.Asset.AssetKey;
                            this.OriginalAsset.LinearFromFeet = oAssociatedProperty.LinearFromFeet;
                            this.OriginalAsset.LinearFromMeters = oAssociatedProperty.LinearFromMeters;
                            this.OriginalAsset.LinearToFeet = oAssociatedProperty.LinearToFeet;
                            this.OriginalAsset.LinearToMeters = oAssociatedProperty.LinearToMeters;
                            this.OriginalAsset.BuildingFloor.FloorDetailKey = oAssociatedProperty.BuildingFloor.FloorDetailKey;
                            this.OriginalAsset.BuildingRoom.RoomDetailKey = oAssociatedProperty.BuildingRoom.RoomDetailKey;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Removes every state value this applet keeps, so the next opening falls back to the
        /// defaults in the property getters.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue("siteType");
            this.ClearStateValue("HasAsset");
            this.ClearStateValue("Mode");
            this.ClearStateValue("IsPrimary");
            this.ClearStateValue("DisableAssetControl");
            this.ClearStateValue("OriginalAsset");
        }

        /// <summary>
        /// Handles a change of ddbSiteType. It sets the component's Type and siteType, clears the
        /// site data that does not belong to the new type, and reloads the info control. Any other
        /// value changes nothing, but the control is still reloaded from the old siteType.
        /// </summary>
        public void OnSelectSiteTypeRule()
        {
            IAssociatedProperty oAssociatedProperty = (IAssociatedProperty)CompList.GetByID(m_ASSOCPROP);
            string newType = (string)GetControlValue("ddbSiteType");
            if (newType == "address")
            {
                oAssociatedProperty.Type = ApplicationSiteOption.Address;
                siteType = "address";
                if (oAssociatedProperty != null)
                {
                    oAssociatedProperty.Parcel.Clear();                    
                    oAssociatedProperty.Property.Clear();
                    oAssociatedProperty.Asset.Clear();                    
                    oAssociatedProperty.BuildingFloor.Clear();
                    oAssociatedProperty.BuildingRoom.Clear();
                    oAssociatedProperty.LinearFromFeet = 0;
                    oAssociatedProperty.LinearFromMeters = 0;
                    oAssociatedProperty.LinearToFeet = 0;
                    oAssociatedProperty.LinearToMeters = 0;
                }
            }
            else if (newType == "parcel")
            {
                oAssociatedProperty.Type = ApplicationSiteOption.Parcel;
                siteType = "parcel";
                if (oAssociatedProperty != null)
                {
                    oAssociatedProperty.Address.Clear();
                    // Every type except address also resets the child address applet, so its
                    // fields do not keep showing the discarded address.
                    this.ClearChildAddress();
                    oAssociatedProperty.Property.Clear();
                    oAssociatedProperty.Asset.Clear();
                    oAssociatedProperty.BuildingFloor.Clear();
                    oAssociatedProperty.BuildingRoom.Clear();
                    oAssociatedProperty.LinearFromFeet = 0;
                    oAssociatedProperty.LinearFromMeters = 0;
                    oAssociatedProperty.LinearToFeet = 0;
                    oAssociatedProperty.LinearToMeters = 0; 
                }
            }
            else if (newType == "property")
            {
                oAssociatedProperty.Type = ApplicationSiteOption.Property;
                siteType = "property";
                if (oAssociatedProperty != null)
                {
                    oAssociatedProperty.Parcel.Clear();
                    oAssociatedProperty.Address.Clear();
                    this.ClearChildAddress();
                    oAssociatedProperty.Asset.Clear();
                    oAssociatedProperty.BuildingFloor.Clear();
                    oAssociatedProperty.BuildingRoom.Clear();
                    oAssociatedProperty.LinearFromFeet = 0;
                    oAssociatedProperty.LinearFromMeters = 0;
                    oAssociatedProperty.LinearToFeet = 0;
                    oAssociatedProperty.LinearToMeters = 0;
                }
            }
            else if (newType == "asset")
            {
                oAssociatedProperty.Type = ApplicationSiteOption.Asset;
                siteType = "asset";
                if (oAssociatedProperty != null)
                {
                    oAssociatedProperty.Parcel.Clear();
                    oAssociatedProperty.Address.Clear();
                    this.ClearChildAddress();
                    // Unlike the other branches, the floor, room and linear values are not zeroed
                    // here, because they belong to an asset site.
                    oAssociatedProperty.Property.Clear();

                    // Restore the asset to the original values. No way to change the asset here.
                    if (this.DisableAssetControl)
                    {
                        // The asset control is disabled, so the user cannot pick an asset here.
                        // Copying back the saved values undoes any clearing done by an earlier
                        // switch away from Asset.
                        oAssociatedProperty.Asset.AssetKey = this.OriginalAsset.Asset.AssetKey;
                        oAssociatedProperty.LinearFromFeet = this.OriginalAsset.LinearFromFeet;
                        oAssociatedProperty.LinearFromMeters = this.OriginalAsset.LinearFromMeters;
                        oAssociatedProperty.LinearToFeet = this.OriginalAsset.LinearToFeet;
                        oAssociatedProperty.LinearToMeters = this.OriginalAsset.LinearToMeters;
                        oAssociatedProperty.BuildingFloor.FloorDetailKey = this.OriginalAsset.BuildingFloor.FloorDetailKey;
                        oAssociatedProperty.BuildingRoom.RoomDetailKey = this.OriginalAsset.BuildingRoom.RoomDetailKey;
                    }
                }
            }
            SwapInfoControl();
        }

        /// <summary>
        /// Asks the child AddressFullApplet, if present, to run ClearAddress with false. Without
        /// that child it does nothing and returns Success.
        /// </summary>
        private Result ClearChildAddress()
        {
            Result result = Result.Success;
            VisualDelegate vdAddress = FindChild("Welririx.Property.AddressFullApplet");
            if (vdAddress != null)
            {
                result = CallChildApplet(vdAddress, "ClearAddress", new Object[] { false });
            }
            return result;
        }

        /// <summary>
        /// Loads into ctlInfo the user control for the current siteType. An unrecognized value
        /// leaves the current control in place but is still written to ddbSiteType.
        /// </summary>
        private Result SwapInfoControl()
        {
            Result result = Result.Success;
            if (siteType == "property")
            {
                result = SwapView("ctlInfo", this.PagePath + "/CaseSelectProperty.ascx");
            }
            else if (siteType == "address")
            {
                result = SwapView("ctlInfo", this.PagePath + "/CaseSelectAddress.ascx");
            }
            else if (siteType == "parcel")
            {
                result = SwapView("ctlInfo", this.PagePath + "/CaseSelectParcel.ascx");
            }
            else if (siteType == "asset")
            {
                result = SwapView("ctlInfo", this.PagePath + "/CaseSelectAsset.ascx");
            }
            SetControlValue("ddbSiteType", siteType);
            return result;
        }

        /// <summary>
        /// Confirms the chosen site and closes the dialog with the component as its result. On a
        /// validation failure it returns Success and leaves the dialog open with a message on
        /// ddbSiteType.
        /// </summary>
        public Result OnSiteSelect()
        {
            Result result = Result.Success;
            string validationMessage = "Site Required";

            string newType = (string)GetControlValue("ddbSiteType");
            // Only the address and asset views have child applets that need validating here.
            if (newType.Equals("address") || newType.Equals("asset"))
            {
                result = ValidateChildApplets();
            }

            Result resultReturn = Result.Success;
            IAssociatedProperty oAssociatedProperty = CompList.GetById<IAssociatedProperty>("AssociatedProperty");
            // A warning counts as a failure, and the per-type checks run only after the child
            // applets and page controls pass.
            if (result.IsSuccess && oAssociatedProperty != null && ValidatePageControls() && result.Severity != ResultSeverity.Warning)
            {
                bool success = false;
                switch (oAssociatedProperty.Type)
                {
                    case ApplicationSiteOption.Address:
                        // Keys of 1 or less count as no selection. For example, an Address site
                        // with AddressKey 1 shows AddressRequired.
                        if (oAssociatedProperty.Address.AddressKey > 1)
                        {
                            success = true;
                            oAssociatedProperty.Parcel.Clear();
                            oAssociatedProperty.Property.Clear();
                            oAssociatedProperty.Asset.Clear();
                            oAssociatedProperty.BuildingFloor.Clear();
                            oAssociatedProperty.BuildingRoom.Clear();
                            oAssociatedProperty.LinearFromFeet = 0;
                            oAssociatedProperty.LinearFromMeters = 0;
                            oAssociatedProperty.LinearToFeet = 0;
                            oAssociatedProperty.LinearToMeters = 0;
                        }
                        else
                        {
                            validationMessage = this.LoadLocalString("AddressRequired");
                        }
                        break;
                    case ApplicationSiteOption.Asset:
                        // Only the other site kinds are cleared, so the asset's floor, room and
                        // linear values stay on the returned component.
                        if (oAssociatedProperty.Asset.AssetKey > 1)
                        {
                            success = true;
                            oAssociatedProperty.Parcel.Clear();
                            oAssociatedProperty.Property.Clear();
                            oAssociatedProperty.Address.Clear();
                        }
                        else
                        {
                            validationMessage = this.LoadLocalString("AssetRequired");
                        }
                        break;
                    case ApplicationSiteOption.Parcel:
                        // Parcel and property sites are checked by their non-blank ID text, not by
                        // a key.
                        if (!string.IsNullOrEmpty(oAssociatedProperty.Parcel.ParcelID.Trim()))
                        {
                            success = true;
                            oAssociatedProperty.Property.Clear();
                            oAssociatedProperty.Address.Clear();
                            oAssociatedProperty.Asset.Clear();
                            oAssociatedProperty.BuildingFloor.Clear();
                            oAssociatedProperty.BuildingRoom.Clear();
                            oAssociatedProperty.LinearFromFeet = 0;
                            oAssociatedProperty.LinearFromMeters = 0;
                            oAssociatedProperty.LinearToFeet = 0;
                            oAssociatedProperty.LinearToMeters = 0;
                        }
                        else
                        {
                            validationMessage = this.LoadLocalString("ParcelRequired");
                        }
                        break;
                    case ApplicationSiteOption.Property:
                        if (!string.IsNullOrEmpty(oAssociatedProperty.Property.PropertyID.Trim()))
                        {
                            success = true;
                            oAssociatedProperty.Parcel.Clear();
                            oAssociatedProperty.Address.Clear();
                            oAssociatedProperty.Asset.Clear();
                            oAssociatedProperty.BuildingFloor.Clear();
                            oAssociatedProperty.BuildingRoom.Clear();
                            oAssociatedProperty.LinearFromFeet = 0;
                            oAssociatedProperty.LinearFromMeters = 0;
                            oAssociatedProperty.LinearToFeet = 0;
                            oAssociatedProperty.LinearToMeters = 0;
                        }
                        else
                        {
                            validationMessage = this.LoadLocalString("PropertyRequired");
                        }
                        break;
                }


                // If Type matched none of the cases, success stays false and the default "Site
                // Required" message is shown.
                if (success)
                {
                    resultReturn = this.CloseModalView(true, new Object[] { oAssociatedProperty });
                }
                else
                {
                    SetValidationMessage("ddbSiteType", validationMessage);
                }

            }

            return resultReturn;
        }

        ///<summary>
        /// OnSiteClosed()
        /// Cancel button was pushed, return and don't update either CDRCustAppl and Case.
        ///</summary>
        /// <returns>Result</returns>
        public Result OnSiteClosed()
        {
            // Closes with no payload, so the caller gets no component back.
            return CloseModalView(true, null);
        }




        #region PropertyIDPopup
        /// <summary>
        /// PropertyIDPopupApplet has been clicked
        /// </summary>
        /// <returns>Result</returns>
        public Result PropertyIDPopupSearch()
        {
            Result result = Result.Success;
            // Opens the property search popup, which calls PropertyIDPopupClosed when it closes.
            result = CallChildApplet("Welririx.CDR.PropertySearchPopupApplet", PropertyIDPopupClosed, new Object[] { true });
            return result;
        }

        /// <summary>
        /// PropertyIDPopupClosed
        /// </summary>
        /// <returns>Result</returns>
        public Result PropertyIDPopupClosed(params Object[] val)
        {
            Result result = Result.Success;

            // PropertyKey is reset to 1 first, so a cancelled search or a key of 1 or less leaves
            // no property selected. Otherwise the grid's SelectedKey becomes the key and the
            // property is loaded, and the load result is returned.
            IAssociatedProperty oAssociatedProperty = CompList.GetById<IAssociatedProperty>("AssociatedProperty");
            oAssociatedProperty.Property.PropertyKey = 1;
            if (val != null && val.Length > 0 && val[0].ToString() != "null")
            {
                int gisPropertyInformationKey = (int)((GridState)val[0]).SelectedKey;
                if (gisPropertyInformationKey > 1)
                {
                    oAssociatedProperty.Property.PropertyKey = gisPropertyInformationKey;
                    result = oAssociatedProperty.Property.LoadByKey();
                }
            }

            return result;
        }
        #endregion


        /// <summary>
        /// Cuts the dialog down for a primary site. Save no longer validates page controls, the
        /// group box shrinks to 38, ctlInfo moves up to 37px, and the comment, relationship,
        /// status, start and end fields are hidden. Any control that is not found is skipped.
        /// </summary>
        private Result HideExtraFields()
        {
            Result result = Result.Success;

            Button btnSave = this.FindControl<Button>("btnSave");
            if ( btnSave != null)
            {
                btnSave.ValidatesPageControls = false;
            }
            GroupBox gb = this.FindControl<GroupBox>("GroupBox1");
            if (gb != null)
            {
                gb.Height = 38;
            }
            
            Label labelComments = this.FindControl<Label>("labelComments");
            if (labelComments != null)
            {
                labelComments.Visible= false;
            }

            UserControlContainer ctlInfo = this.FindControl<UserControlContainer>("ctlInfo");
            if (ctlInfo != null)
            {
                ctlInfo.Style.Remove("TOP");
                ctlInfo.Style.Add("TOP", "37px");
            }

            HTMLComments htmlComments = this.FindControl<HTMLComments>("htmlComments");
            if (htmlComments != null)
            {
                htmlComments.Visible = false;
            }
            EditBox ebRelationship = base.FindControl<EditBox>("ebRelationship");
            if (ebRelationship != null)
            {
                ebRelationship.Visible = false;
            }
               EditBox ebStatus = base.FindControl<EditBox>("ebStatus");
               
            if (ebStatus != null)
            {
                ebStatus.Visible = false;
            }
            EditBox ebStart = base.FindControl<EditBox>("ebStart");
            if (ebStart != null)
            {
                ebStart.Visible = false;
            }
            EditBox ebEnd = base.FindControl<EditBox>("ebEnd");
            if (ebEnd != null)
            {
                ebEnd.Visible = false;
            }

            return result;
        }

        private const string m_CDRCASE = "Case";
        /// <summary>
        /// The license name checked in InitView(bool) before assets are offered.
        /// </summary>
        private const string m_Asset = "Asset Management";
        private const string m_ASSOCPROP = "AssociatedProperty";

        
    }
}
