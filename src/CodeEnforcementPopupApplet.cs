/*
 * Drives a code-enforcement case lookup popup: it fills the case-status drop-down, applies an
 * initial case-number filter, and builds the search filter from the form's criteria. Several
 * lookup buttons open child popups, and their close handlers write the chosen value back into a
 * form control. Each open handler stores the launching control's ID in session under
 * SessionPopupSource, and the matching close handler reads it and removes it, so an open and its
 * close must pair up. Applet state values (HasAsset, DisplayExpired, ApGroupKey) carry settings
 * between requests until CleanUpStateSettings clears them. PerformSearch runs either one filtered
 * query or, when linked locations are asked for, a union of two clause sets.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.Data.SqlClient;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Styles;
using Welririx.UI.Web.Tags;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Startup;
using Welririx.UI.Web.Events;
using Welririx.CDR;
using Welririx.Search;

namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>
    /// Popup search applet for code-enforcement cases, built on SearchApplet's state, child-applet
    /// and query plumbing.
    /// </summary>
    public class CodeEnforcementPopupApplet : SearchApplet
    {
        /// <summary>
        /// Server license name that must be purchased, together with the template's ShowAsset flag,
        /// before asset search is offered.
        /// </summary>
        private const string m_Asset = "Asset Management";
        public CodeEnforcementPopupApplet()
        {
        }

        /// <summary>
        /// Whether asset search is available, worked out once and then cached in applet state. For
        /// example, ShowAsset true but no purchased "Asset Management" license gives false, and
        /// later reads return that stored false without loading the template again. The setter
        /// overwrites the cached value directly.
        /// </summary>
        protected bool HasAsset
        {
            get
            {
                // A missing state value means nothing has been computed since the last
                // CleanUpStateSettings, which removes "HasAsset".
                if (((Applet)this).GetStateValue("HasAsset") == null)
                {
                    Result result = Result.Success;
                    ITemplateSetup oTemplate = this.NewComponent<ITemplateSetup>();
                    oTemplate.CDRProductFamily = CDRProductFamily.CodeEnforcement;
                    // The load result is not checked here, so ShowAsset is read whatever the load
                    // returns.
                    result = oTemplate.LoadByKey();
                    bool value = oTemplate.ShowAsset && this.CurrentUser.HasPurchasedServerLicense(m_Asset);
                    this.SaveStateValue("HasAsset", value);
                    return value;
                }
                return (bool)((Applet)this).GetStateValue("HasAsset");
            }
            set
            {
                this.SaveStateValue("HasAsset", value);
            }
        }

        /// <summary>
        /// Session key that holds the ID of the control that opened the current popup. It is scoped
        /// by the applet instance ID, so two instances of this popup do not overwrite each other's
        /// source control.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return this.VContext.InstanceId + "_SOURCE";
            }
        }
        
        /// <summary>
        /// On first load, fills the case-status drop-down with one item per status code, then runs
        /// the base load and hides the asset control when HasAsset is false. The drop-down is
        /// filled before base.InitialLoad, and the result of the status load is replaced by the
        /// base result.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            Control child = this.GetUserControl();
            if (child != null)
            {
                // The drop-down is found inside the embedded user control rather than on the
                // applet, so if GetUserControl returns null, no status items are added.
                DropDownBox oBox = (DropDownBox)child.FindControl("SearchCombo_DDBCaseStatus");
                if (oBox != null)
                {
                    IStatusCodeCollection statusCodes = (IStatusCodeCollection)this.NewComponent("Welririx.CDR.CodeEnforcement.StatusCodeCollection");
                    if (statusCodes != null)
                    {
                        int count = 0;
                        result = statusCodes.Load();
                        // A load that succeeds but finds no rows adds no items and leaves the
                        // drop-down empty.
                        if (result.IsSuccess && !(result.IsNoDataFound))
                        {
                            foreach (CDR.CodeEnforcement.IStatusCode statusCode in statusCodes)
                            {
                                DropDownItem input = new DropDownItem();
                                if (input != null)
                                {
                                    // Item IDs come from a running counter, so three codes give
                                    // dbi0, dbi1 and dbi2, while each code serves as both text and
                                    // value.
                                    input.ID = ("dbi" + count.ToString());
                                    input.Text = statusCode.Code;
                                    input.Value = statusCode.Code;
                                }
                                oBox.AddItem(input);
                                count++;
                            }
                        }
                    }
                }
            }
            result = base.InitialLoad();

            {
                // Asset criteria are hidden when the template or license does not allow them. This
                // reads HasAsset, which caches the answer for the rest of the session state.
                if (!this.HasAsset)
                {
                    AssetControl am = (AssetControl)this.FindControl("assetControl");
                    if (am != null)
                    {
                        am.Visible = false;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Opens the popup's user control. If the launching control has a non-blank value, the
        /// results start pre-filtered by that value. For example, a value of "45" from the source
        /// control adds a Contains filter, so any case number containing 45 matches.
        /// </summary>
        public override Result InitView()
        {
            string controlName = VContext.SourceID;
            DBOperativeCollection coll = new DBOperativeCollection();

            // SourceID names the control that launched the popup, and a lone space is treated the
            // same as no source.
            if (controlName != null &&
                controlName.Length > 0 &&
                controlName != " ")
            {
                foreach (System.Collections.DictionaryEntry oControl in VContext.ControlValues)
                {
                    // Only the first entry whose key equals the source ID is used. The loop stops
                    // there even if that value is blank, in which case no filter is added.
                    if (oControl.Key.ToString() == controlName)
                    {
                        string value = oControl.Value.ToString();
                        if (value.Trim().Length > 0)
                        {
                            coll.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.CaseNumber",
                                    ComparisonOperator.Contains, value));
                        }
                        break;
                    }
                }
            }
            if (coll.Count > 0)
            {
                // Calls the base overload with the filter collection only when a filter exists, so
                // an empty collection is never passed.
                return base.InitView(true, base.PagePath + "/CodeEnforcementPopup.ascx", coll);
            }
            else
            {
                return base.InitView(true, base.PagePath + "/CodeEnforcementPopup.ascx");
            }
        }

        /// <summary>
        /// Records whether expired cases should be shown before opening the view. PerformSearch
        /// reads this "DisplayExpired" value and treats a missing value as true.
        /// </summary>
        public Result InitView(bool modal, bool bDisplayExpired)
        {
            this.SaveStateValue("DisplayExpired", bDisplayExpired);
            return this.InitView(modal);
        }
        
        /// <summary>
        /// Same case-number pre-filter as the parameterless InitView, but it passes the caller's
        /// modal flag through to the base overload.
        /// </summary>
        public Result InitView(bool modal)
        {
            string controlName = VContext.SourceID;
            DBOperativeCollection coll = new DBOperativeCollection();

            if (controlName != null &&
                controlName.Length > 0 &&
                controlName != " ")
            {
                foreach (System.Collections.DictionaryEntry oControl in VContext.ControlValues)
                {
                    if (oControl.Key.ToString() == controlName)
                    {
                        string value = oControl.Value.ToString();
                        if (value.Trim().Length > 0)
                        {
                            coll.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.CaseNumber",
                                    ComparisonOperator.Contains, value));
                        }
                        break;
                    }
                }
            }
            if (coll.Count > 0)
            {
                return base.InitView(modal, true, base.PagePath + "/CodeEnforcementPopup.ascx", coll);
            }
            else
            {
                return base.InitView(modal, true, base.PagePath + "/CodeEnforcementPopup.ascx");
            }
        }

        /// <summary>
        /// Removes every per-instance value this applet keeps, so the next open starts fresh. Once
        /// "HasAsset" is removed, the next read recomputes it from the template and license.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // The popup source key is dropped here as well as in the close handlers, so a popup
            // that never returns leaves no stale control ID behind.
            VContext.Session.Remove(SessionPopupSource);
            this.ClearStateValue("PageNav");
            this.ClearStateValue("DisplayExpired");
            this.ClearStateValue("HasAsset");
        }

        public override Result ClearForm()
        {
            return base.ClearForm();
        }

        /// <summary>
        /// Finds the CodeEnforcementPopup user control among the direct children of the page's
        /// first HtmlForm. It returns null if the page is not a CustomSearch, has no such form, or
        /// the control is not a direct child of that form. Any exception is shown in an error box,
        /// and null is returned.
        /// </summary>
        private Control GetUserControl()
        {
            Control oControl = null;
            try
            {
                CustomSearch oPage = this.Page as CustomSearch;
                foreach (Control child in oPage.Controls)
                {
                    if (child is System.Web.UI.HtmlControls.HtmlForm)
                    {
                        foreach (Control innerChild in child.Controls)
                        {
                            if (innerChild is Welririx.CDR.CodeEnforcement.CodeEnforcementPopup)
                            {
                                oControl = innerChild;
                                break;
                            }
                        }
                        // Only the first form found is searched, whether or not it held the
                        // control.
                        break;
                    }
                }
            }
            catch (Exception exc)
            {
                this.OpenErrorBox(exc);
            }
            return oControl;
        }

        #region From Default Search Page
        /// <summary>
        /// Opens the case filter-code group picker, passing the group type and the current
        /// case-type and case-group values so the picker can start from them. The launching control
        /// is saved in session so OnFilterCodePopupClosed knows where to write the choice.
        /// </summary>
        public Result OnCaseGroupPopup()
        {
            Result result = Result.Success;
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            const string cases = "Welririx.CDR.CodeEnforcement.CaseFilterCodePopupApplet";
            result = this.CallChildApplet(cases, new EventDelegate(OnFilterCodePopupClosed),
                new object[] { CDRFilterCodeGroupType.CaseFilterCodeGroup, this.GetControlValue(GetDecoratedName("ebCaseType")), this.GetControlValue(GetDecoratedName("EBCaseGroup")) });
            return result;
        }

        /// <summary>
        /// Writes the first returned value into the control that opened the picker, then moves
        /// focus back to it. A null or empty info array leaves the form unchanged and keeps the
        /// session entry.
        /// </summary>
        public Result OnFilterCodePopupClosed(params object[] info)
        {
            Result result = Result.Success;
            
            if (info != null && info.Length > 0)
            {
                // The session entry is removed as soon as it is read, so each open feeds exactly
                // one close.
                string controlname = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
                this.SetControlValue(controlname, info[0].ToString());
                result = Page.AddCommand(new CmdSetFocus(controlname));
            }
            return result;
        }

        /// <summary>
        /// Opens the generic system search over parcels linked to cases. The close handler turns
        /// the selected key into a parcel ID.
        /// </summary>
        public Result OnParcelPopup()
        {
            Result result = Result.Success;
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            result = base.SystemPopupSearch("Welririx.CDR.CodeEnforcement.Case", "Case.Parcel.ParcelID", new EventDelegate(this.OnParcelPopupClosed));
            return result;
        }

        /// <summary>
        /// Turns the grid's selected key into a parcel ID. It loads the parcel by that key and
        /// writes ParcelID into the saved source control. If there is no grid state, no saved
        /// source or no selected key, it does nothing and returns success.
        /// </summary>
        public Result OnParcelPopupClosed(params object[] info)
        {
            Result result = Result.Success;
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string controlname = VContext.Session[SessionPopupSource].ToString();
                    VContext.Session.Remove(SessionPopupSource);
                    GridState System_GridState = info[0] as GridState;
                    if (System_GridState.SelectedKey != null)
                    {
                        Welririx.Property.IParcel oParcel = (Welririx.Property.IParcel)NewComponent("Welririx.Property.Parcel", CurrentUser);
                        if (oParcel != null)
                        {
                            // SelectedKey is cast straight to int, so the grid must return integer
                            // parcel keys.
                            oParcel.ParcelKey = (int)System_GridState.SelectedKey;
                            result = oParcel.LoadByKey();
                            if (result.IsSuccess && !(result.IsNoDataFound))
                            {
                                result = this.SetControlValue(controlname, Converter.CastToString(oParcel.ParcelID));
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Opens the system search over properties linked to cases, using PropertyIDPopupClosed as
        /// the callback. The local oParams array is not passed to the search.
        /// </summary>
        public Result OnPropertyPopup()
        {
            Result result = Result.Success;
            object[] oParams = new object[] { true };
            this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
            result = base.SystemPopupSearch("Welririx.CDR.CodeEnforcement.Case", "Case.Property.PropertyID",
                                new EventDelegate(this.PropertyIDPopupClosed));
            return result;
        }

        /// <summary>
        /// Works like OnParcelPopupClosed, but for properties. The selected integer key loads the
        /// property, and its PropertyID is written into the saved source control. All
        /// preconditions, including the saved session source, are checked together before anything
        /// is removed.
        /// </summary>
        public Result PropertyIDPopupClosed(params object[] info)
        {
            Result result = Result.Success;
            if (info != null && info.Length > 0 && info[0] is GridState &&
                this.VContext.Session[this.SessionPopupSource] != null)
            {
                string controlname = this.VContext.Session[this.SessionPopupSource].ToString();
                this.VContext.Session.Remove(this.SessionPopupSource);
                GridState System_GridState = info[0] as GridState;
                if (System_GridState.SelectedKey != null)
                {
                    Welririx.Property.IPropertyInformation oProperty = (Welririx.Property.IPropertyInformation)
                                    this.NewComponent("Welririx.Property.PropertyInformation", this.CurrentUser);
                    if (oProperty != null)
                    {
                        oProperty.PropertyKey = (int)System_GridState.SelectedKey;
                        result = oProperty.LoadByKey();
                        if (result.IsSuccess && !(result.IsNoDataFound))
                        {
                            result = this.SetControlValue(controlname, Converter.CastToString(oProperty.PropertyID));
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the full case filter from the incoming clauses and the form controls. It adds the
        /// expiry, contact-type, location, asset and status-right filters, then runs the query.
        /// Location criteria go into separate collections because each search target (associated
        /// property versus the case's own location) needs its own join and linked-location flag.
        /// How those collections are combined depends on whether the "Y" linked-location mode was
        /// chosen.
        /// </summary>
        protected override Result PerformSearch(DBOperativeCollection oWhere, bool substitute)
        {
            Result result = Result.Success;

            string controlname = null;
            string strMatch = null;

            bool bDisplayExpired = true;
            if (((Applet)this).GetStateValue("DisplayExpired") != null)
            {
                bDisplayExpired = (bool)((Applet)this).GetStateValue("DisplayExpired");
            }

            // Forces a DISTINCT select, because joins to one-to-many tables such as associated
            // properties could otherwise return the same case more than once.
            UseDistinctSelect = true;
            bool hasIsLinkLocation = false;
            DBOperativeCollection wherePropertyStreetColl = new DBOperativeCollection();
            DBOperativeCollection wherePropertyStreetParentColl = new DBOperativeCollection();
            DBOperativeCollection wherePropertyAddressColl = new DBOperativeCollection();
            DBOperativeCollection wherePropertyParcelColl = new DBOperativeCollection();
            DBOperativeCollection wherePropertyParcelParentColl = new DBOperativeCollection();
            DBOperativeCollection wherePropertyParcelLocColl = new DBOperativeCollection();
            DBOperativeCollection wherePropertyPropertyColl = new DBOperativeCollection();
            DBOperativeCollection wherePropertyPropertyParentColl = new DBOperativeCollection();
            DBOperativeCollection wherePropertyPropertyLocColl = new DBOperativeCollection();
            DBOperativeCollection wherePropertyAssetChildColl = new DBOperativeCollection();
            DBOperativeCollection wherePropertyAssetParentColl = new DBOperativeCollection();
            DBOperativeCollection wherePropertyAssetCaseColl = new DBOperativeCollection();
            DBOperativeCollection whereOrColl = new DBOperativeCollection();
            // Collects every table the final query must join; each AddTableToQuery below registers
            // one join path.
            SqlBuilder OrSqlBuilder = new SqlBuilder(this.Context.CurrentUser.UsersDefaultProvider);

            if (oWhere == null)
            {
                oWhere = new DBOperativeCollection();
            }
            else if (oWhere.Count > 0 && oWhere[0].Value != null && oWhere[0].Value.ToString().Length == 0)
            {
                oWhere.RemoveAt(0);
            }
            // When expired cases are hidden, adds one nested group holding two tests: an expiry
            // date that is null, and an expiry date later than today's server date.
            if ((oWhere != null) && (!bDisplayExpired))
            {
                DBOperativeCollection newColl = new DBOperativeCollection();
                newColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.ExpireDateTime", ComparisonOperator.IsNull, "null"));
                newColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.ExpireDateTime", ComparisonOperator.GreaterThan, Welririx.Core.ServerApplication.GetDateToday()));
                oWhere.Add(new IDOpNestCollection(newColl, Concatinator.And, Concatinator.Or));
            }
            foreach (System.Collections.DictionaryEntry oControl in VContext.ControlValues)
            {
                controlname = oControl.Key.ToString();
                // Controls are matched by name suffix because the form's control names carry a
                // prefix. Every control in ControlValues is checked in turn.
                if (controlname.EndsWith("ddbContactType"))
                {
                    if (!string.IsNullOrWhiteSpace(oControl.Value.ToString()))
                    {
                        // The drop-down value must parse as a CaseContactType name, and only
                        // Applicant, Complainant and Owner add a filter. Any other parsed value
                        // adds nothing.
                        CaseContactType contactType = (CaseContactType)Enum.Parse(typeof(CaseContactType), oControl.Value.ToString());
                        if (contactType == CaseContactType.Applicant)
                        {
                            oWhere.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.CaseContacts.ContactType", ComparisonOperator.Equals, CaseContactType.Applicant));
                        }
                        else if (contactType == CaseContactType.Complainant)
                        {
                            oWhere.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.CaseContacts.ContactType", ComparisonOperator.Equals, CaseContactType.Complainant));
                        }
                        else if (contactType == CaseContactType.Owner)
                        {
                            oWhere.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.CaseContacts.ContactType", ComparisonOperator.Equals, CaseContactType.Owner));
                        }
                    }
                }
                else if (controlname.EndsWith("ddbLocationType"))
                {
                    // The location-type value decides the mode. "Y" matches linked locations and
                    // also searches the case's own location fields. Any other value restricts
                    // associated properties to isLinkedLocation "N".
                    strMatch = oControl.Value.ToString();
                    VisualDelegate oDelegate1 = FindChild("Welririx.Property.AddressSearchApplet");
                    VisualApplet oApplet = null;
                    if (oDelegate1 != null)
                    {
                        // The count is taken before the address child adds its criteria, so a
                        // later comparison tells whether the user entered any address criteria at
                        // all.
                        int cntWhere = wherePropertyStreetColl.Count;
                        if (result.IsSuccess)
                        {
                            // Creates a live instance of the embedded address search applet so it
                            // can turn its own controls into clauses against the
                            // associated-property address.
                            result = VisualApplet.GetAppletInstance(out oApplet, new VisualContext(null, Page, null, oDelegate1.AppletID, oDelegate1.Moniker, VContext.Data));
                        }
                        if (oApplet != null && result.IsSuccess)
                        {
                            result = oApplet.GetSearchParams(VContext.ControlValues.GetEnumerator(), "CDR.CodeEnforcement", "Case.AssociatedProperties.Address", null, wherePropertyStreetColl, null, false);
                        }
                        if (wherePropertyStreetColl.Count > cntWhere)
                        {
                            // In "Y" mode the same address criteria are gathered a second time,
                            // against the case's own address, into wherePropertyAddressColl. That
                            // collection later becomes the second half of the union.
                            if (strMatch.CompareTo("Y") == 0)
                            {
                                hasIsLinkLocation = true;
                                wherePropertyStreetColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equals, "Y"));
                                wherePropertyStreetParentColl.Add(new IDOpNestCollection(wherePropertyStreetColl, Concatinator.Or, Concatinator.And));

                                result = oApplet.GetSearchParams(VContext.ControlValues.GetEnumerator(), "CDR.CodeEnforcement", "Case.Address", null, wherePropertyAddressColl, null, false);
                                OrSqlBuilder.AddTableToQuery("CDR.CodeEnforcement", "Case.Address");
                            }
                            else
                            {
                                wherePropertyStreetColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equals, "N"));
                            }
                            OrSqlBuilder.AddTableToQuery("CDR.CodeEnforcement", "Case.AssociatedProperties.Address");
                        }
                    }
                    // The parcel box is found by partial name. Its text is matched with Contains
                    // against associated-property parcel IDs, and in "Y" mode also against the
                    // case's own parcel.
                    string parcelID = (string)GetControlValueContaining("ebParcel");
                    if (parcelID != null && parcelID.Length > 0)
                    {
                        wherePropertyParcelColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.AssociatedProperties.Parcel.ParcelID", ComparisonOperator.Contains, parcelID));
                        if (strMatch.CompareTo("Y") == 0)
                        {
                            hasIsLinkLocation = true;
                            wherePropertyParcelColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equals, "Y"));
                            wherePropertyParcelParentColl.Add(new IDOpNestCollection(wherePropertyParcelColl, Concatinator.Or, Concatinator.And));

                            wherePropertyParcelLocColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.Parcel.ParcelID", ComparisonOperator.Contains, parcelID));
                            OrSqlBuilder.AddTableToQuery("CDR.CodeEnforcement", "Case.Parcel");
                        }
                        else
                        {
                            wherePropertyParcelColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equals, "N"));
                        }
                        OrSqlBuilder.AddTableToQuery("CDR.CodeEnforcement", "Case.AssociatedProperties.Parcel");
                    }
                    // Handled the same way as parcel, but for property IDs: the
                    // associated-property side always, and the case's own property only in "Y"
                    // mode.
                    string propertyID = (string)GetControlValueContaining("ebProperty");
                    if (propertyID != null && propertyID.Length > 0)
                    {
                        wherePropertyPropertyColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.AssociatedProperties.Property.PropertyID", ComparisonOperator.Contains, propertyID));
                        if (strMatch.CompareTo("Y") == 0)
                        {
                            hasIsLinkLocation = true;
                            wherePropertyPropertyColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equals, "Y"));
                            wherePropertyPropertyParentColl.Add(new IDOpNestCollection(wherePropertyPropertyColl, Concatinator.Or, Concatinator.And));

                            wherePropertyPropertyLocColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.Property.PropertyID", ComparisonOperator.Contains, propertyID));
                            OrSqlBuilder.AddTableToQuery("CDR.CodeEnforcement", "Case.Property");
                        }
                        else
                        {
                            wherePropertyPropertyColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equals, "N"));
                        }
                        OrSqlBuilder.AddTableToQuery("CDR.CodeEnforcement", "Case.AssociatedProperties.Property");
                    }
                    string assetControlName = "";
                    // Picks the embedded asset control child by moniker prefix and skips the
                    // placeholder NULLApplet. If several match, the last one in ChildDelegates
                    // wins.
                    foreach (VisualDelegate child in this.ChildDelegates)
                    {
                        if (child.Moniker.IndexOf("Welririx.AssetManagement.AssetControl_") > -1 && child.Moniker != "Welririx.AssetManagement.AssetControl_NULLApplet")
                        {
                            assetControlName = child.Moniker;
                        }
                    }
                    VisualDelegate oDelegate2 = FindChild(assetControlName);
                    oApplet = null;
                    if (oDelegate2 != null)
                    {
                        int cntWhere = wherePropertyAssetChildColl.Count;
                        if (result.IsSuccess)
                        {
                            result = VisualApplet.GetAppletInstance(out oApplet, new VisualContext(null, Page, null, oDelegate2.AppletID, oDelegate2.Moniker, VContext.Data));
                        }
                        if (oApplet != null && result.IsSuccess)
                        {
                            result = oApplet.GetSearchParams("CDR.CodeEnforcement", "Case.AssociatedProperties", null, wherePropertyAssetChildColl, null, false);
                        }
                        // Asset criteria add joins for the asset, asset type, and building floor
                        // and room, on both the case and its associated properties, because the
                        // asset applet's clauses may refer to any of them.
                        if (wherePropertyAssetChildColl.Count > cntWhere)
                        {
                            if (strMatch.CompareTo("Y") == 0)
                            {
                                hasIsLinkLocation = true;
                                wherePropertyAssetChildColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equals, "Y"));
                                wherePropertyAssetParentColl.Add(new IDOpNestCollection(wherePropertyAssetChildColl, Concatinator.Or, Concatinator.And));

                                // In "Y" mode the asset criteria are gathered again against the
                                // case itself, for the union's second clause set.
                                result = oApplet.GetSearchParams(VContext.ControlValues.GetEnumerator(), "CDR.CodeEnforcement", "Case", null, wherePropertyAssetCaseColl, null, false);
                                OrSqlBuilder.AddTableToQuery("CDR.CodeEnforcement", "Case.Asset");
                            }
                            else
                            {
                                wherePropertyAssetChildColl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equals, "N"));
                            }
                            OrSqlBuilder.AddTableToQuery("CDR.CodeEnforcement", "Case.AssociatedProperties.Asset");
                            OrSqlBuilder.AddTableToQuery("CDR.CodeEnforcement", "Case.Asset.AssetType");
                            OrSqlBuilder.AddTableToQuery("CDR.CodeEnforcement", "Case.BuildingFloor");
                            OrSqlBuilder.AddTableToQuery("CDR.CodeEnforcement", "Case.AssociatedProperties.BuildingFloor");
                            OrSqlBuilder.AddTableToQuery("CDR.CodeEnforcement", "Case.BuildingRoom");
                            OrSqlBuilder.AddTableToQuery("CDR.CodeEnforcement", "Case.AssociatedProperties.BuildingRoom");
                        }
                    }
                }
            }
            if (oWhere != null)
            {
                // Hides cases whose status the user may not read. Each status code is checked
                // against a read right named by the root path plus the code. For example, a code
                // "OPEN" with no right ending in "/Status/OPEN" goes into a NotIn list. If the
                // load fails, no status filter is added.
                IStatusCodeCollection statusCodes = (IStatusCodeCollection)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.StatusCodeCollection", null, CurrentUser);
                if (statusCodes != null)
                {
                    ArrayList exclStatusCds = new ArrayList();
                    string rootAccRightRead = "CDR/Code Enforcement/Status Codes/Case/Lookup Cases/Status/";
                    result = statusCodes.Load();
                    if (result.IsSuccess)
                    {
                        foreach (CDR.CodeEnforcement.IStatusCode statusCode in statusCodes)
                        {
                            if (!CurrentUser.HaveAccRight(rootAccRightRead + statusCode.Code))
                            {
                                exclStatusCds.Add(statusCode.Code);
                            }
                        }
                        if (exclStatusCds.Count > 0)
                        {
                            oWhere.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.CaseInfoStatus.Code", ComparisonOperator.NotIn, exclStatusCds));
                        }
                    }
                }
                OrSqlBuilder.AddTableToQuery("CDR.CodeEnforcement", "Case");
                // Results are ordered by the case key column.
                OrSqlBuilder.AddOrderBy(new IDOperative("CDR.CodeEnforcement", "CASEINFO.APCASEKEY"));

                // Union mode: oWhere keeps the associated-property clauses marked isLinkedLocation
                // "Y", and whereOrColl holds the case's own address, parcel, property and asset
                // clauses. A case matching either set is returned.
                if (hasIsLinkLocation)
                {
                    // The shared clauses are copied into whereOrColl before any location
                    // collections are added to oWhere. Both halves of the union therefore carry
                    // the same expiry, contact-type and status filters.
                    foreach (IDOperative clause in oWhere)
                    {
                        whereOrColl.Add(clause);
                    }
                    if (wherePropertyStreetColl.Count > 0)
                        oWhere.Add(wherePropertyStreetColl);
                    if (wherePropertyAddressColl.Count > 0)
                        whereOrColl.Add(wherePropertyAddressColl);

                    if (wherePropertyParcelColl.Count > 0)
                        oWhere.Add(wherePropertyParcelColl);
                    if (wherePropertyParcelLocColl.Count > 0)
                        whereOrColl.Add(wherePropertyParcelLocColl);

                    if (wherePropertyPropertyColl.Count > 0)
                        oWhere.Add(wherePropertyPropertyColl);
                    if (wherePropertyPropertyLocColl.Count > 0)
                        whereOrColl.Add(wherePropertyPropertyLocColl);

                    if (wherePropertyAssetChildColl.Count > 0)
                        oWhere.Add(wherePropertyAssetChildColl);
                    if (wherePropertyAssetCaseColl.Count > 0)
                        whereOrColl.Add(wherePropertyAssetCaseColl);

                    ArrayList whereClauses = new ArrayList();
                    whereClauses.Add(oWhere);
                    whereClauses.Add(whereOrColl);
                    // The two clause lists run as separate queries over the shared join builder,
                    // combined with UNION.
                    result = base.PerformSearch(whereClauses, OrSqlBuilder, UnionType.Union);
                }
                else
                {
                    // Outside "Y" mode only the associated-property collections apply, each
                    // already carrying isLinkedLocation "N". They are added as extra clauses to a
                    // single query.
                    if (wherePropertyStreetColl.Count > 0)
                        oWhere.Add(wherePropertyStreetColl);
                    if (wherePropertyParcelColl.Count > 0)
                        oWhere.Add(wherePropertyParcelColl);
                    if (wherePropertyPropertyColl.Count > 0)
                        oWhere.Add(wherePropertyPropertyColl);
                    if (wherePropertyAssetChildColl.Count > 0)
                        oWhere.Add(wherePropertyAssetChildColl);
                    result = base.PerformSearch(oWhere, false, OrSqlBuilder);
                }
            }
            return result;
        }

        /// <summary>
        /// Opens the application-group picker for code enforcement and seeds it with the current
        /// group-name text. A lone space is sent as an empty string, so the picker starts
        /// unfiltered.
        /// </summary>
        public Result OnGroupNamePopup()
        {
            Result result = Result.Success;
            string searchWhere = "";
            if (searchWhere != null)
            {
                searchWhere = this.GetControlValue(GetDecoratedName("ebGroupName")).ToString();
                if (searchWhere.CompareTo(" ") == 0)
                {
                    searchWhere = "";
                }
            }
            const string AppApplicationGroup = "Welririx.CDR.ApplicationGroupPopupApplet";
            result = this.CallChildApplet(AppApplicationGroup,
                                    new EventDelegate(OnGroupClosePopup),
                                    new object[] { true, CDRProductFamily.CodeEnforcement, searchWhere });
            return result;
        }

        /// <summary>
        /// Reads the picked group from the grid. A key above 1 is saved as "ApGroupKey", and the
        /// group name is written into the control named by SourceID. Every selected row is scanned,
        /// so with several rows the last matching cell wins.
        /// </summary>
        public Result OnGroupClosePopup(params object[] val)
        {
            Result result = Result.Success;

            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState gridState = val[0] as GridState;
                if (gridState != null)
                {
                    if (gridState.SelectedRows.Count > 0)
                    {
                        foreach (GridState.GridRow row in gridState.SelectedRows)
                        {
                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                if (cell.Column.ID != null)
                                {
                                    if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
                                    {
                                        // The key cell's text must parse as an int, otherwise
                                        // int.Parse throws.
                                        int key = int.Parse(cell.Value.ToString());
                                        if (key > 1)
                                        {
                                            this.SaveStateValue("ApGroupKey", key);
                                        }
                                    }
                                    else if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupName") == 0)
                                    {
                                        this.SetControlValue(VContext.SourceID, cell.Value.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Copies the status code from the first selected row into the control that opened the
        /// status lookup. It takes the first cell bound to either the direct or the linked
        /// status-code column, which covers both popups that OnApplicationStatusPopup can open.
        /// </summary>
        public Result OnApplicationStatusPopupClose(params object[] info)
        {
            Result result = Result.Success;
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string controlname = VContext.Session[SessionPopupSource].ToString();
                    VContext.Session.Remove(SessionPopupSource);
                    GridState System_GridState = info[0] as GridState;
                    if (System_GridState.SelectedRows.Count > 0)
                    {
                        foreach (GridState.GridCell cell in System_GridState.SelectedRows[0].Cells)
                        {
                            if (cell.Column.ID != null)
                            {
                                if (cell.Column.Bind.CompareTo("StatusCode.Code") == 0 ||
                                    cell.Column.Bind.CompareTo("StatusCodeLink.StatusCode.Code") == 0)
                                {
                                    result = this.SetControlValue(controlname, cell.Value.ToString());
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Chooses the status lookup by whether a case type is entered. With a type, it opens the
        /// case-type status popup filtered by that type. Without one, it opens the plain system
        /// search over all status codes. Both paths close through OnApplicationStatusPopupClose.
        /// </summary>
        public Result OnApplicationStatusPopup()
        {
            Result result = Result.Success;
            string type = this.GetControlValueContaining("ebCaseType").ToString();
            // The source control is saved before either branch, so the shared close handler can
            // find it whichever popup was opened.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            if (type != null && type.Length > 0)
            {
                const string AppStatus = "Welririx.CDR.CodeEnforcement.CaseStatusCodeAppPopupApplet";
                result = this.CallChildApplet(AppStatus, new EventDelegate(OnApplicationStatusPopupClose),
                new object[] { true, type, true });
            }
            else
            {
                result = base.SystemPopupSearch("Welririx.CDR.CodeEnforcement.StatusCode", "StatusCode.Code",
                                new EventDelegate(this.OnApplicationStatusPopupClose));
            }
            return result;
        }
        #endregion
    }
}
