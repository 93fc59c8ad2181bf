/*
 * Runs a code enforcement case search screen. It turns posted control values into search criteria
 * and runs the search through the SearchApplet base. It then sends the selected grid rows to child
 * applets that change case information, sites, contacts or milestones, manage groups, or delete a
 * case. The state values "CurrentPage", "ServiceRequestNumber", "IncidentNumber", "DeletedKey" and
 * "HasAsset" persist across postbacks: the InitView overloads and the delete flow write them,
 * InitialLoad, PerformSearch and OnSelect read them, and CleanUpStateSettings clears them. Each
 * popup opener stores the triggering control's ID in session under SessionPopupSource, and its
 * close handler reads that ID, removes the entry and writes the chosen value back into the
 * control.
 */
using Welririx.CDR;
using Welririx.CDR.CodeEnforcement;
using Welririx.UI.Web.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Incident;
using Welririx.Property;
using Welririx.Search;
using Welririx.UI.Web.Events;


namespace Welririx.CDR.CodeEnforcement
{

    #region LookupCodeEnforcementApplet Class

    /// <summary>
    /// Result rows live in the grid whose posted key ends with m_RESULT_GRID_ID. Most actions
    /// locate selected cases by reading the cells bound to "Case.CaseKey", "Case.CaseNumber" or
    /// "Case.CaseType.CaseTypeKey" in that grid's selected rows, through the helper methods at the
    /// end of the class.
    /// </summary>
    public class LookupCodeEnforcementApplet : SearchApplet
    {

        /// <summary>
        /// Posted control keys carry container prefixes such as "_ctl0_", so this ID and the
        /// control IDs below are matched as suffixes with EndsWith rather than compared for
        /// equality.
        /// </summary>
        private const string m_RESULT_GRID_ID = "GDSearch";

        // User Control Name
        private const string m_SEARCHFORCONTROLID = "ddbLocationType";
        /// <summary>
        /// Its posted value is parsed as a CaseContactType. Only Owner, Tenant and Developer add a
        /// filter. Clearing writes the numeric value of CaseContactType.None, which parses back to
        /// None and adds nothing.
        /// </summary>
        private const string m_CONTACTYPECONTROLID = "ddbContactType";
        /// <summary>
        /// Only OnClearingControlValue uses this suffix, and it resets the matching control to a
        /// single space.
        /// </summary>
        private const string m_SERVICEREQUESTCONTROLID = "ebSerivceRequest";
        /// <summary>
        /// This license name is passed to HasPurchasedServerLicense. HasAsset is true only when
        /// this license is held and the template setup also enables assets.
        /// </summary>
        private const string m_Asset = "Asset Management";

        #region Constructor

        public LookupCodeEnforcementApplet()
            : base()
        {
        }


        #endregion

        #region Optional Fields

        /// <summary>
        /// Lazily computed flag cached in applet state under "HasAsset". When the state is empty,
        /// the code loads the template setup for the CodeEnforcement product family and combines
        /// its ShowAsset flag with the asset license check. Later reads return the cached bool
        /// until CleanUpStateSettings clears it. The setter overwrites the cached value directly,
        /// so an assignment holds until cleanup even if setup or licensing would give a different
        /// answer.
        /// </summary>
        protected bool HasAsset
        {
            get
            {
                if (GetStateValue("HasAsset") == null)
                {
                    Result result = Result.Success;
                    var oCDRSetup = NewComponent<ITemplateSetup>();
                    oCDRSetup.CDRProductFamily = CDRProductFamily.CodeEnforcement;
                    oCDRSetup.LoadByKey();
                    bool hasAsset = oCDRSetup.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset);
                    
                    // The value is cached before it is returned, so the setup load and the license
                    // lookup happen once per applet state rather than on every InitialLoad.
                    SaveStateValue("HasAsset", hasAsset);
                    return hasAsset;
                }
                return (bool)GetStateValue("HasAsset");
            }
            set
            {
                SaveStateValue("HasAsset", value);
            }
        }

        /// <summary>
        /// The session key is built from the applet instance ID, so two instances in one session
        /// keep separate popup sources. For example, instance "42" stores its source under
        /// "42_SOURCE". Every popup opener writes this key and every close handler removes it once
        /// read.
        /// </summary>
        protected string SessionPopupSource
        {
            get { return VContext.InstanceId + "_SOURCE"; }
        }


        #endregion

        #region Overwritten Methods

        /// <summary>
        /// Runs the base cleanup first, then drops the state keys that the InitView overloads, the
        /// delete confirmation flow and HasAsset write. It also removes any popup source still
        /// pending in session, so a reopened applet does not write into a control from an earlier
        /// popup.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            ClearStateValue("CurrentPage");
            ClearStateValue("DeletedKey");
            ClearStateValue("ServiceRequestNumber");
            ClearStateValue("IncidentNumber");
            ClearStateValue("HasAsset");
            VContext.Session.Remove(SessionPopupSource);
        }

        //Post load applet
        public override Result InitView()
        {
            // The default entry sets ServiceRequestNumber to 0. PerformSearch and OnSelect act on
            // a service request only when this value is greater than 1, so both stay in plain
            // lookup mode.
            SaveStateValue("CurrentPage", "CodeEnforcementLookup.ascx");
            SaveStateValue("ServiceRequestNumber", 0);

            return InitView(false, PagePath + "/CodeEnforcementLookup.ascx");
        }

        /// <summary>
        /// Service request entry point. A number greater than 1 makes PerformSearch exclude cases
        /// whose application is already linked to the request, makes OnSelect link the chosen cases
        /// before closing, and makes InitialLoad clear the case number column's zoom.
        /// </summary>
        public Result InitView(int nServReqNo, bool modal, bool initialSearch, DataTablePager dataTablePager)
        {
            SaveStateValue("CurrentPage", "CodeEnforcementLookup.ascx");

            SaveStateValue("ServiceRequestNumber", nServReqNo);

            return InitView(modal, initialSearch, PagePath + "/CodeEnforcementLookup.ascx", dataTablePager);

        }

        /// <summary>
        /// Same as the pager overload above, but it calls the base InitView without a
        /// DataTablePager.
        /// </summary>
        public Result InitView(int nServReqNo, bool modal, bool initialSearch)
        {
            SaveStateValue("CurrentPage", "CodeEnforcementLookup.ascx");
            SaveStateValue("ServiceRequestNumber", nServReqNo);
            return InitView(modal, initialSearch, PagePath + "/CodeEnforcementLookup.ascx");
        }

        /// <summary>
        /// Incident entry point. It stores the incident number and resets ServiceRequestNumber to
        /// 0, so PerformSearch and OnSelect take only their incident branches: they exclude cases
        /// already linked to the incident and create incident links for the selected cases.
        /// </summary>
        public Result InitView(int nIncidentNo, string reqType, bool modal, bool initialSearch)
        {
            SaveStateValue("CurrentPage", "CodeEnforcementLookup.ascx");
            SaveStateValue("IncidentNumber", nIncidentNo);
            SaveStateValue("ServiceRequestNumber", 0);

            return InitView(modal, initialSearch, PagePath + "/CodeEnforcementLookup.ascx");
        }

        /// <summary>
        /// After the base load succeeds, the work depends on which page CurrentPage names. The
        /// delete confirmation page gets its label filled with the case number. The lookup page
        /// hides Select when there is no parent, clears the case number zoom in service request
        /// mode and collapses the criteria group boxes. On both pages the asset control is hidden
        /// when HasAsset is false. Any exception goes to the error box, and the result accumulated
        /// so far is returned.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            try
            {
                result = base.InitialLoad();
                if (result.IsSuccess)
                {
                    // CurrentPage is written by the InitView overloads and by OnDeleteApplication
                    // before the matching page loads. A null value would throw on CompareTo and
                    // end in the catch below.
                    string currentPage = (string)GetStateValue("CurrentPage");
                    if (currentPage.CompareTo("CodeEnforcementDeleteConfirm.aspx") == 0)
                    {
                        // OnDeleteApplication saves DeletedKey just before it switches CurrentPage
                        // to the confirmation page, so the key is present whenever this branch
                        // runs.
                        int nSelectedKey = (int)GetStateValue("DeletedKey");
                        TextButton oLinkButton = (TextButton)FindControl("tbCaseDeleteConfirm");

                        if (oLinkButton != null)
                        {
                            // Only keys greater than 1 are loaded. For example, key 57 loads that
                            // case, and the link button reads "  Delete Case # " followed by its
                            // number and "?", underlined. If the load fails, the button keeps its
                            // markup text.
                            if (nSelectedKey > 1)
                            {
                                ICase oCase = (ICase)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Case", null, CurrentUser);

                                if (oCase != null)
                                {
                                    oCase.CaseKey = nSelectedKey;
                                    result = oCase.LoadByKey();

                                    if (result.IsSuccess)
                                    {
                                        string sTextContent = "  Delete Case # " + oCase.CaseNumber + "?";
                                        oLinkButton.Text = sTextContent;
                                        oLinkButton.Font.Underline = true;
                                    }
                                }
                            }
                        }

                    }
                    else if (currentPage.CompareTo("CodeEnforcementLookup.ascx") == 0)
                    {
                        // A null ParentDelegate means the applet was opened on its own rather than
                        // as a popup. OnSelect returns without doing anything in that case, so its
                        // Select button on the navigation bar is hidden.
                        if (this.ParentDelegate == null)
                        {
                            Control ctrl = GetUserControl();
                            if (ctrl != null)
                            {
                                NavigationBar nb = ctrl.FindControl("nbSearchCaseAppl") as NavigationBar;
                                Button b = nb.FindControl("btnSelect") as Button;
                                b.Visible = false;
                                result = Result.Success;
                            }
                        }


                        // In service request mode, the zoom on the first column bound to
                        // "Case.CaseNumber" is emptied. The loop stops at that column, and other
                        // columns keep their zoom.
                        if ((int)GetStateValue("ServiceRequestNumber") > 1)
                        {
                            Grid myGrid = (Grid)FindControl(m_RESULT_GRID_ID);
                            if (myGrid != null)
                            {
                                foreach (GridColumn column in myGrid.Columns)
                                {
                                    if (column.Bind.CompareTo("Case.CaseNumber") == 0)
                                    {
                                        column.Zoom = "";
                                        break;
                                    }
                                }
                            }
                        }

                        #region Collapse criteria group by defalut
                        // Each criteria group box is collapsed on the client by a rendered script
                        // that calls getControl(clientId, 'ipsFieldSet').collapse(). A missing box
                        // is skipped. The results of the AddCommand calls are accumulated into
                        // result with +=.
                        GroupBox gbAppEmp = (GroupBox)FindControl("gbAppEmp");
                        if (gbAppEmp != null)
                        {
                            result += this.Page.AddCommand(new CmdRenderScript("getControl(\"" + gbAppEmp.ClientID + "\", 'ipsFieldSet').collapse();"));
                        }

                        GroupBox gbMilestoneStatus = (GroupBox)FindControl("gbMilestoneStatus");
                        if (gbMilestoneStatus != null)
                        {
                            result += this.Page.AddCommand(new CmdRenderScript("getControl(\"" + gbMilestoneStatus.ClientID + "\", 'ipsFieldSet').collapse();"));
                        }

                        GroupBox gbRelatedRecords = (GroupBox)FindControl("gbRelatedRecords");
                        if (gbRelatedRecords != null)
                        {

                            // The service request edit box is looked up by its full prefixed ID
                            // and is hidden unless the user holds the "Customer Service" license.
                            // This happens only when the related records group box exists.
                            EditBox ebSerivceRequest = (EditBox)FindControl("_ctl0_SearchEdit_ebSerivceRequest");
                            if (ebSerivceRequest != null && CurrentUser.HasLicense("Customer Service") == false)
                            {
                                ebSerivceRequest.Visible = false;
                            }
                            result += this.Page.AddCommand(new CmdRenderScript("getControl(\"" + gbRelatedRecords.ClientID + "\", 'ipsFieldSet').collapse();"));
                        }
                        #endregion

                    }
                    // This check runs on both the confirmation page and the lookup page. It hides
                    // the asset control whenever HasAsset is false, including when the cached
                    // value was set through the setter.
                    if (!HasAsset)
                    {
                        AssetControl asctl = (AssetControl)FindControl("assetControl");
                        if (asctl != null)
                        {
                            asctl.Visible = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return result;
        }

        #endregion Overwritten Methods

        #region Event Handlers

        /// <summary>
        /// Remembers which control raised the popup, then opens the system popup search over
        /// "Case.Parcel.ParcelID". OnParcelPopupClosed receives the outcome.
        /// </summary>
        public Result OnParcelPopup()
        {
            Result result = Result.Success;
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            result = SystemPopupSearch("Welririx.CDR.CodeEnforcement.Case", "Case.Parcel.ParcelID", OnParcelPopupClosed);

            return result;
        }

        /// <summary>
        /// Acts only when the popup returns a GridState and a source ID is still stored in session.
        /// The session entry is removed as soon as it is read. The selected key is loaded as a
        /// parcel, and its ParcelID is written into the source control. When no parcel is found,
        /// the control stays unchanged and the load result is returned.
        /// </summary>
        public Result OnParcelPopupClosed(params object[] info)
        {
            Result result = Result.Success;
            if (info != null && info.Length > 0)
            {
                if (info[0] is GridState && VContext.Session[SessionPopupSource] != null)
                {
                    string sourceID = VContext.Session[SessionPopupSource].ToString();
                    VContext.Session.Remove(SessionPopupSource);

                    GridState gs = info[0] as GridState;
                    if (gs.SelectedKey != null)
                    {
                        IParcel parcel = (IParcel)NewComponent("Welririx.Property.Parcel", CurrentUser);
                        if (parcel != null)
                        {
                            // The selected key is unboxed as an int, so the popup grid must return
                            // integer keys.
                            parcel.ParcelKey = (int)gs.SelectedKey;
                            result = parcel.LoadByKey();

                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                result = SetControlValue(sourceID, Converter.CastToString(parcel.ParcelID));
                            }
                        }
                    }


                }
            }
            return result;
        }

        /// <summary>
        /// Opens the property search popup with a single true argument, after storing the source
        /// control in session. PropertyIDPopupClosed handles the returned selection.
        /// </summary>
        public Result OnPropertyPopup()
        {
            Result result = Result.Success;
            object[] keyArray1 = new object[] { true };
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            
            result = CallChildApplet("Welririx.CDR.PropertySearchPopupApplet", new EventDelegate(PropertyIDPopupClosed), keyArray1);

            return result;
        }

        /// <summary>
        /// Follows the same pattern as the parcel close handler. The selected key is loaded as a
        /// property, and its PropertyID is written into the control recorded in session.
        /// Non-GridState input and a missing source are ignored.
        /// </summary>
        public Result PropertyIDPopupClosed(params object[] info)
        {
            Result result = Result.Success;
            if (info != null && info.Length > 0)
            {
                if (info[0] is GridState && VContext.Session[SessionPopupSource] != null)
                {
                    string sourceID = VContext.Session[SessionPopupSource].ToString();

                    VContext.Session.Remove(SessionPopupSource);

                    GridState gs = info[0] as GridState;

                    if (gs.SelectedKey != null)
                    {
                        IPropertyInformation propertyInfo = (IPropertyInformation)NewComponent("Welririx.Property.PropertyInformation", CurrentUser);
                        if (propertyInfo != null)
                        {
                            propertyInfo.PropertyKey = (int)gs.SelectedKey;
                            result = propertyInfo.LoadByKey();

                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                result = SetControlValue(sourceID, Converter.CastToString(propertyInfo.PropertyID));
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the search as one or two operand sets. The criteria from the contact type,
        /// primary contact, status rights and link exclusions go into controlSetOpsCollection.
        /// Location criteria go into separate collections. When the location dropdown is "Y" and a
        /// location criterion exists, a second set matching the case's own location is added and
        /// both run as a UNION. Otherwise a single set runs. Code 10006 is turned into success in
        /// service request mode, and the List tab is selected afterwards.
        /// </summary>
        public override Result PerformSearch()
        {
            Result result = Result.Success;
            string controlName = null;
            string controlValue = null;
            // Distinct selection collapses duplicate result rows, which the joins to associated
            // properties and contacts added below can produce when one case matches through
            // several of them.
            this.UseDistinctSelect = true;
            bool areMultipleSearch = false;

            // Collection roles. csearchProperty holds address criteria on associated properties,
            // and controlSetNotLinkedOpsCollection holds the same criteria on Case.Address.
            // csearchAssociatedProperty and csearchNotLinkedProperty hold the parcel, property and
            // asset criteria on associated properties and on the case itself. cSearchAssetOps and
            // cSearchAssetBaseOps hold the raw asset criteria for each path. cSearchBaseOps holds
            // the isLinkedLocation filter.
            DBOperativeCollection csearchProperty = new DBOperativeCollection();
            DBOperativeCollection controlSetNotLinkedOpsCollection = new DBOperativeCollection();
            DBOperativeCollection csearchAssociatedProperty = new DBOperativeCollection();
            DBOperativeCollection csearchNotLinkedProperty = new DBOperativeCollection();
            DBOperativeCollection cSearchAssetOps = new DBOperativeCollection();
            DBOperativeCollection cSearchAssetBaseOps = new DBOperativeCollection();
            DBOperativeCollection cSearchBaseOps = new DBOperativeCollection();
            // Each criterion group below registers its join path through AddTableToQuery on this
            // builder. The base Case table is added last, before the builder is passed to the base
            // PerformSearch.
            SqlBuilder sb = new SqlBuilder(Context.CurrentUser.UsersDefaultProvider);


            try
            {
                // controlSetOpsCollection becomes the linked branch, or the only branch.
                // cSearchNotLinkedBaseOps becomes the second union branch and is filled only when
                // areMultipleSearch is set.
                DBOperativeCollection controlSetOpsCollection = new DBOperativeCollection();
                DBOperativeCollection cSearchNotLinkedBaseOps = new DBOperativeCollection();

                // Every posted control value is visited once, and each handled control is
                // recognised by the suffix of its key. Keys that match none of the three suffixes
                // add nothing.
                IDictionaryEnumerator enumerator = this.VContext.ControlValues.GetEnumerator();

                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                    {
                        controlName = enumerator.Key.ToString();
                        if (controlName.EndsWith(m_CONTACTYPECONTROLID))
                        {
                            // An empty or whitespace value means no contact type was chosen, so no
                            // contact filter is added.
                            if (!string.IsNullOrWhiteSpace(enumerator.Value.ToString()))
                            {
                                // apply case contact type - owner tenant developer to the query
                                CaseContactType contactType = (CaseContactType)Enum.Parse(typeof(CaseContactType), enumerator.Value.ToString());

                                // Enum.Parse accepts either a member name or a numeric string, and
                                // an unknown value throws into the catch at the end. Each handled
                                // type adds an equality on Case.CaseContacts.ContactType. Any
                                // other member, such as None, adds nothing.
                                if (contactType == CaseContactType.Owner)
                                {
                                    controlSetOpsCollection.Add(new IDOperativeByCommonID("CDR.CodeEnforcement",
                                    "Case.CaseContacts.ContactType", ComparisonOperator.Equal, CaseContactType.Owner));
                                }
                                else if (contactType == CaseContactType.Tenant)
                                {
                                    controlSetOpsCollection.Add(new IDOperativeByCommonID("CDR.CodeEnforcement",
                                    "Case.CaseContacts.ContactType", ComparisonOperator.Equal, CaseContactType.Tenant));
                                }
                                else if (contactType == CaseContactType.Developer)
                                {
                                    controlSetOpsCollection.Add(new IDOperativeByCommonID("CDR.CodeEnforcement",
                                    "Case.CaseContacts.ContactType", ComparisonOperator.Equal, CaseContactType.Developer));
                                }
                            }
                        }

                        else if (controlName.EndsWith("cbPrimaryOnly"))
                        {
                            // The checkbox posts "True" or another string. Only an exact "True"
                            // adds the filter, which compares IsPrimaryContact with "Y".
                            controlValue = enumerator.Value.ToString();

                            if (controlValue.CompareTo("True") == 0)
                            {
                                // add primary contact only logic to the query
                                controlSetOpsCollection.Add(new IDOperativeByCommonID("CDR.CodeEnforcement",
                                "Case.CaseContacts.IsPrimaryContact", ComparisonOperator.Equal, "Y"));
                            }
                        }

                        else if (controlName.EndsWith(m_SEARCHFORCONTROLID))
                        {
                            // controlValue keeps this dropdown's value for the "Y" checks below.
                            // All location handling sits inside this branch, so those checks
                            // always see the location dropdown rather than another control.
                            controlValue = enumerator.Value.ToString();

                            // The isLinkedLocation equality is collected here but is attached to
                            // the linked branch only at the end, and only when an address or
                            // associated-property criterion exists. Without any location
                            // criterion, the dropdown does not filter results.
                            cSearchBaseOps.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.AssociatedProperties.isLinkedLocation",
                                ComparisonOperator.Equal, controlValue));

                            // The address child applet appends its own criteria through
                            // GetSearchParams. The collection count before and after the call
                            // shows whether the user entered anything. For example, a count of 0
                            // before and 2 after marks the address search as active.
                            VisualDelegate delegateApplet = this.FindChild("Welririx.Property.AddressSearchApplet");
                            VisualApplet applet = null;

                            if (delegateApplet != null)
                            {
                                int nTotalParams = csearchProperty.Count;

                                // A failure from earlier in this pass skips the applet lookup. The
                                // null-applet check then skips GetSearchParams as well.
                                if (result.IsSuccess)
                                {
                                    result = VisualApplet.GetAppletInstance(out applet, new VisualContext(null,
                                        this.Page, null, delegateApplet.AppletID, delegateApplet.Moniker, this.VContext.Data));
                                }

                                if (applet != null && result.IsSuccess)
                                {
                                    result = applet.GetSearchParams(
                                        VContext.ControlValues.GetEnumerator(),
                                        "CDR.CodeEnforcement", "Case.AssociatedProperties.Address",
                                        null, csearchProperty, null, false);
                                }
                                // When address criteria were added and the dropdown is "Y", the
                                // same criteria are built again against Case.Address into the
                                // not-linked collection, and the union is switched on. The
                                // associated-property address join is registered in either case.
                                if (csearchProperty.Count > nTotalParams)
                                {
                                    if (controlValue.CompareTo("Y") == 0)
                                    {
                                        areMultipleSearch = true;

                                        result = applet.GetSearchParams(
                                        VContext.ControlValues.GetEnumerator(),
                                        "CDR.CodeEnforcement", "Case.Address",
                                        null, controlSetNotLinkedOpsCollection, null, false);
                                        sb.AddTableToQuery("CDR.CodeEnforcement", "Case.Address");
                                    }
                                    sb.AddTableToQuery("CDR.CodeEnforcement", "Case.AssociatedProperties.Address");
                                }
                            }

                            // A parcel ID is matched with Contains against the associated
                            // property's parcel. With "Y", the same Contains match is also built
                            // against the case's own parcel for the union branch. For example,
                            // "123" matches parcel IDs "A1234" and "1230".
                            string strControlSetValue = (string)GetControlValueContaining("ebParcelId");

                            if (strControlSetValue != null && strControlSetValue.Length > 0)
                            {
                                csearchAssociatedProperty.Add(new IDOperativeByCommonID("CDR.CodeEnforcement",
                                    "Case.AssociatedProperties.Parcel.ParcelID", ComparisonOperator.Contains, strControlSetValue));
                                if (controlValue.CompareTo("Y") == 0)
                                {
                                    areMultipleSearch = true;

                                    csearchNotLinkedProperty.Add(new IDOperativeByCommonID("CDR.CodeEnforcement",
                                    "Case.Parcel.ParcelID", ComparisonOperator.Contains, strControlSetValue));
                                    sb.AddTableToQuery("CDR.CodeEnforcement", "Case.Parcel");
                                }
                                sb.AddTableToQuery("CDR.CodeEnforcement", "Case.AssociatedProperties.Parcel");
                            }

                            // The property ID follows the same pattern as the parcel ID: a
                            // Contains match on the associated property, plus a match on
                            // Case.Property for the union branch when the dropdown is "Y".
                            strControlSetValue = (string)GetControlValueContaining("ebProperty");
                            if (strControlSetValue != null && strControlSetValue.Length > 0)
                            {
                                csearchAssociatedProperty.Add(new IDOperativeByCommonID("CDR.CodeEnforcement",
                                    "Case.AssociatedProperties.Property.PropertyID", ComparisonOperator.Contains, strControlSetValue));
                                if (controlValue.CompareTo("Y") == 0)
                                {
                                    areMultipleSearch = true;

                                    csearchNotLinkedProperty.Add(new IDOperativeByCommonID("CDR.CodeEnforcement",
                                    "Case.Property.PropertyID", ComparisonOperator.Contains, strControlSetValue));
                                    sb.AddTableToQuery("CDR.CodeEnforcement", "Case.Property");
                                }
                                sb.AddTableToQuery("CDR.CodeEnforcement", "Case.AssociatedProperties.Property");
                            }

                            // Looks for the asset control child whose moniker has the
                            // AssetControl_ prefix, excluding the NULLApplet placeholder that
                            // clearing writes. If several match, the last one wins. If none match,
                            // assetMoniker stays empty.
                            string assetMoniker = "";
                            foreach (VisualDelegate d in this.ChildDelegates)
                            {
                                if (d.Moniker.IndexOf("Welririx.AssetManagement.AssetControl_") > -1 && d.Moniker != "Welririx.AssetManagement.AssetControl_NULLApplet")
                                {
                                    assetMoniker = d.Moniker;
                                }
                            }

                            VisualDelegate assetDelegateApplet = this.FindChild(assetMoniker);
                            applet = null;
                            if (assetDelegateApplet != null)
                            {
                                int nTotalParams = cSearchAssetOps.Count;

                                if (result.IsSuccess)
                                {
                                    result = VisualApplet.GetAppletInstance(out applet, new VisualContext(null,
                                    this.Page, null, assetDelegateApplet.AppletID, assetDelegateApplet.Moniker, this.VContext.Data));
                                }

                                if (applet != null && result.IsSuccess)
                                {
                                    // Asset criteria are built against Case.AssociatedProperties.
                                    // The count comparison again detects whether any asset
                                    // criteria were entered.
                                    result = applet.GetSearchParams("CDR.CodeEnforcement",
                                                                    "Case.AssociatedProperties", null, cSearchAssetOps, null, false);
                                }

                                if (cSearchAssetOps.Count > nTotalParams)
                                {
                                    if (controlValue.CompareTo("Y") == 0)
                                    {
                                        areMultipleSearch = true;

                                        // With "Y", the asset criteria are rebuilt against Case,
                                        // nested as one group and added to the not-linked property
                                        // criteria. The Case.Asset join is registered for them.
                                        result = applet.GetSearchParams(VContext.ControlValues.GetEnumerator(), "CDR.CodeEnforcement",
                                                                        "Case", null, cSearchAssetBaseOps, null, false);
                                        csearchNotLinkedProperty.Add(new IDOpNestCollection(cSearchAssetBaseOps,
                                            Concatinator.Or, Concatinator.And));
                                        sb.AddTableToQuery("CDR.CodeEnforcement", "Case.Asset");
                                    }
                                    // The associated-property asset criteria go in as one nested
                                    // group. The asset, asset type, building floor and building
                                    // room joins are then registered for both the case and its
                                    // associated properties.
                                    csearchAssociatedProperty.Add(new IDOpNestCollection(cSearchAssetOps,
                                        Concatinator.Or, Concatinator.And));
                                    sb.AddTableToQuery("CDR.CodeEnforcement", "Case.AssociatedProperties.Asset");
                                    sb.AddTableToQuery("CDR.CodeEnforcement", "Case.Asset.AssetType");
                                    sb.AddTableToQuery("CDR.CodeEnforcement", "Case.BuildingFloor");
                                    sb.AddTableToQuery("CDR.CodeEnforcement", "Case.AssociatedProperties.BuildingFloor");
                                    sb.AddTableToQuery("CDR.CodeEnforcement", "Case.BuildingRoom");
                                    sb.AddTableToQuery("CDR.CodeEnforcement", "Case.AssociatedProperties.BuildingRoom");
                                }
                            }
                        }
                    }
                }

                // Status rights filter. Every status code the user cannot open under the Lookup
                // Cases status menu path is excluded. For example, if the codes are OPEN and
                // CLOSED and the user lacks ".../Status/CLOSED", the search gains
                // Case.CaseInfoStatus.Code NotIn [CLOSED]. When the user has every right, no
                // filter is added.
                IStatusCodeCollection scc = (IStatusCodeCollection)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.StatusCodeCollection",
                        null, this.CurrentUser);
                if (scc != null)
                {

                    ArrayList alDeniedCodes = new ArrayList();
                    String sBaseMenuPath = "CDR/Code Enforcement/Status Codes/Case/Lookup Cases/Status/";

                    result = scc.Load();
                    if (result.IsSuccess)
                    {

                        foreach (IStatusCode sc in scc)
                        {
                            if (CurrentUser.HaveAccRight(sBaseMenuPath + sc.Code) == false)
                            {
                                alDeniedCodes.Add(sc.Code);
                            }
                        }
                        if (alDeniedCodes.Count > 0)
                            controlSetOpsCollection.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.CaseInfoStatus.Code",
                                ComparisonOperator.NotIn, alDeniedCodes));
                    }
                }

                // The "as int?" cast yields null when the state is missing, so a lookup without a
                // service request skips this block. With a number greater than 1, the application
                // key of every case already linked to the request is excluded with NotIn.
                int? serviceRequestNumber = GetStateValue("ServiceRequestNumber") as int?;
                if (serviceRequestNumber.HasValue && serviceRequestNumber.Value > 1)
                {
                    IApplicationServiceRequestCollection applicationServiceRequestCollection = (IApplicationServiceRequestCollection)NewComponent("Welririx.CDR.ApplicationServiceRequestCollection", CurrentUser);
                    applicationServiceRequestCollection.ServiceRequest = serviceRequestNumber.Value;
                    result = applicationServiceRequestCollection.Load();
                    // The list is sized from the collection before the load result is checked.
                    // Keys are added only after a successful load.
                    ArrayList applicationKeyArray = new ArrayList(applicationServiceRequestCollection.Count);
                    if (result.IsSuccess)
                    {
                        foreach (IApplicationServiceRequest applicationServiceRequest in applicationServiceRequestCollection)
                        {
                            applicationKeyArray.Add(applicationServiceRequest.Application.ApplicationKey);
                        }

                        if (applicationKeyArray.Count > 0)
                        {
                            controlSetOpsCollection.Add(new IDOperativeByCommonID(
                                "CDR.CodeEnforcement",
                                "Case.Application.ApplicationKey",
                                ComparisonOperator.NotIn,
                                applicationKeyArray));
                        }
                    }
                }

                // The incident exclusion mirrors the service request block. It uses incident
                // links, and its NotIn list is built from the applications already tied to the
                // incident.
                int? incidentNumber = GetStateValue("IncidentNumber") as int?;
                if (incidentNumber.HasValue && incidentNumber.Value > 1)
                {
                    IApplicationIncidentLinkCollection applicationIncidentLinkCollection = (IApplicationIncidentLinkCollection)NewComponent("Welririx.CDR.ApplicationIncidentLinkCollection", CurrentUser);
                    applicationIncidentLinkCollection.Incident = incidentNumber.Value;
                    result = applicationIncidentLinkCollection.Load();
                    ArrayList applicationKeyArray = new ArrayList(applicationIncidentLinkCollection.Count);

                    if (result.IsSuccess)
                    {
                        foreach (IApplicationIncidentLink applicationIncidentLink in applicationIncidentLinkCollection)
                        {
                            applicationKeyArray.Add(applicationIncidentLink.Application.ApplicationKey);
                        }

                        if (applicationKeyArray.Count > 0)
                        {
                            controlSetOpsCollection.Add(new IDOperativeByCommonID(
                                "CDR.CodeEnforcement",
                                "Case.Application.ApplicationKey",
                                ComparisonOperator.NotIn,
                                applicationKeyArray));
                        }
                    }
                }

                // The base Case table is registered after all join paths, whichever branch runs.
                sb.AddTableToQuery("CDR.CodeEnforcement", "Case");



                // Union branch. The main criteria are copied into the not-linked branch first, so
                // the contact, primary, status and link exclusion filters apply to both branches.
                // Each branch then gets its own location criteria. For example, parcel "123" with
                // "Y" gives a linked branch with the associated parcel Contains "123" and
                // isLinkedLocation = "Y", and a not-linked branch with Case.Parcel.ParcelID
                // Contains "123".
                if (areMultipleSearch)
                {
                    foreach (IDOperative op in controlSetOpsCollection)
                    {
                        cSearchNotLinkedBaseOps.Add(op);
                    }
                    if (csearchProperty.Count > 0)
                        controlSetOpsCollection.Add(csearchProperty);
                    if (controlSetNotLinkedOpsCollection.Count > 0)
                        cSearchNotLinkedBaseOps.Add(controlSetNotLinkedOpsCollection);
                    // More than one criterion is wrapped in a nested group joined with And. A
                    // single criterion is added directly, and an empty collection adds nothing.
                    if (csearchNotLinkedProperty.Count > 1)
                        cSearchNotLinkedBaseOps.Add(new IDOpNestCollection(
                            csearchNotLinkedProperty, Concatinator.And, Concatinator.And));
                    else
                    {
                        foreach (IDOperative op in csearchNotLinkedProperty)
                        {
                            cSearchNotLinkedBaseOps.Add(op);
                        }
                    }
                    if (csearchAssociatedProperty.Count > 1)
                        controlSetOpsCollection.Add(new IDOpNestCollection(
                            csearchAssociatedProperty, Concatinator.And, Concatinator.And));
                    else
                    {
                        foreach (IDOperative op in csearchAssociatedProperty)
                        {
                            controlSetOpsCollection.Add(op);
                        }
                    }
                    // The isLinkedLocation operand joins the linked branch only when a location
                    // criterion exists, so the not-linked branch is never limited by it.
                    if (csearchAssociatedProperty.Count > 0 || csearchProperty.Count > 0)
                        controlSetOpsCollection.Add(cSearchBaseOps);
                    ArrayList alOps = new ArrayList();
                    alOps.Add(controlSetOpsCollection);
                    alOps.Add(cSearchNotLinkedBaseOps);
                    // Each element of alOps is one operand set, and the base combines their
                    // selects with UnionType.Union.
                    result = PerformSearch(alOps, sb, UnionType.Union);
                }
                else
                {
                    // Single branch. The address and associated-property criteria join the main
                    // set directly, nested with And when there are several, and the
                    // isLinkedLocation filter follows the same rule as in the union branch.
                    if (csearchProperty.Count > 0)
                        controlSetOpsCollection.Add(csearchProperty);
                    if (csearchAssociatedProperty.Count > 1)
                        controlSetOpsCollection.Add(new IDOpNestCollection(
                            csearchAssociatedProperty, Concatinator.And, Concatinator.And));
                    else
                        foreach (IDOperative op in csearchAssociatedProperty)
                        {
                            controlSetOpsCollection.Add(op);
                        }
                    if (csearchAssociatedProperty.Count > 0 || csearchProperty.Count > 0)
                        controlSetOpsCollection.Add(cSearchBaseOps);
                    result = PerformSearch(controlSetOpsCollection, false, sb);
                }
                // In service request mode, result code 10006 from the search is replaced with
                // success. Any other code is returned unchanged.
                if (serviceRequestNumber.HasValue && serviceRequestNumber.Value > 1 && result.Code == 10006)
                {
                    result = Result.Success;
                }

                if (Page != null)
                {
                    // Switches the client to the List tab of the result tab pane after the search,
                    // whether or not it found rows.
                    Page.AddCommand(new CmdSetCurrentTab("_ctl0_GDSearchTabPane", "List"));
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }

        #region Selecting an Item from a List
        /// <summary>
        /// Confirms the popup selection. In service request or incident mode, it links each
        /// selected case before closing. The first failed link stops the loop and leaves the view
        /// open with that result. Without a selected row it shows the "RecordNotSelected" message
        /// from SearchApplet's resources.
        /// </summary>
        public Result OnSelect()
        {

            Result result = Result.Success;

            try
            {
                // will only work when used as popup
                VisualDelegate visualDelegate = this.ParentDelegate;

                // also should not be used as independent server call
                if (visualDelegate == null)
                    return result;


                // The full grid key is found by suffix, and its posted value must be a GridState.
                // Otherwise the no-selection message is shown.
                string itemRef = GetControlName(m_RESULT_GRID_ID);
                GridState gridState = GetControlValue(itemRef) as GridState;

                if (gridState != null && gridState.SelectedRows.Count > 0)
                {
                    // Each selected key is loaded as a case. A link between the request and the
                    // case's application is added only if IsExisting reports none. A case that is
                    // not found is skipped without stopping the loop.
                    int? nServiceReqNo = GetStateValue("ServiceRequestNumber") as int?;
                    if (nServiceReqNo.HasValue && nServiceReqNo.Value > 1)
                    {
                        Hashtable ht = gridState.GetSelectedList();
                        ArrayList skeys = new ArrayList(ht.Keys);
                        foreach (int serviceKey in skeys)
                        {
                            ICase oCase = (ICase)NewComponent("Welririx.CDR.CodeEnforcement.Case", CurrentUser);
                            oCase.CaseKey = serviceKey;
                            result = oCase.LoadByKey();
                            if (result.IsSuccess && result.Code != Result.NoDataFound.Code)
                            {
                                int nAppKey = oCase.Application.ApplicationKey;
                                Welririx.CDR.IApplicationServiceRequest applicationServiceRequest = (Welririx.CDR.IApplicationServiceRequest)NewComponent("Welririx.CDR.ApplicationServiceRequest", CurrentUser);
                                if (applicationServiceRequest != null)
                                {
                                    if (!applicationServiceRequest.IsExisting(nServiceReqNo.Value, nAppKey))
                                        result = applicationServiceRequest.AddNew(nServiceReqNo.Value, nAppKey);
                                }
                            }
                            if (!result.IsSuccess)
                            {
                                break;
                            }
                        }
                    }

                    // The incident branch runs after the service request branch. Each new incident
                    // link is added inside its own transaction, committed on success and rolled
                    // back otherwise. The incident InitView overload sets ServiceRequestNumber to
                    // 0, so normally only one branch acts.
                    int? nIncidentNumber = GetStateValue("IncidentNumber") as int?;
                    if (nIncidentNumber.HasValue && nIncidentNumber.Value > 1)
                    {
                        Hashtable ht = gridState.GetSelectedList();
                        ArrayList skeys = new ArrayList(ht.Keys);
                        foreach (int caseKey in skeys)
                        {
                            ICase oCase = (ICase)NewComponent("Welririx.CDR.CodeEnforcement.Case", CurrentUser);
                            oCase.CaseKey = caseKey;
                            result = oCase.LoadByKey();
                            if (result.IsSuccess && result.Code != Result.NoDataFound.Code)
                            {
                                int nAppKey = oCase.Application.ApplicationKey;
                                IApplicationIncidentLink oAppIncLink = (IApplicationIncidentLink)NewComponent("Welririx.CDR.ApplicationIncidentLink", CurrentUser);
                                if (oAppIncLink != null && !oAppIncLink.LinkExists(nIncidentNumber.Value, nAppKey))
                                {
                                    oAppIncLink.Incident.IncidentKey = nIncidentNumber.Value;
                                    oAppIncLink.Application.ApplicationKey = nAppKey;
                                    // The transaction name "AddIncAppLink" must match in
                                    // BeginTransaction, CommitTransaction and RollBackTransaction.
                                    result = oAppIncLink.BeginTransaction("AddIncAppLink");
                                    if (result.IsSuccess)
                                    {
                                        result += oAppIncLink.Add();
                                        if (result.IsSuccess)
                                            oAppIncLink.CommitTransaction("AddIncAppLink");
                                        else
                                            oAppIncLink.RollBackTransaction("AddIncAppLink");
                                    }
                                }

                            }
                            if (!result.IsSuccess)
                            {
                                break;
                            }
                        }
                    }
                    // The grid state goes back to the parent. The view closes as modal when
                    // SessionModal is unset or true, and as a plain view only when SessionModal is
                    // explicitly false.
                    if (result.IsSuccess)
                    {
                        if (VContext.Session[SessionModal] == null || (bool)VContext.Session[SessionModal])
                        {
                            result = this.CloseModalView(gridState);
                        }
                        else
                        {
                            result = this.CloseView(gridState);
                        }
                    }
                }
                else
                {
                    this.OpenMessageBox(this.LoadLocalString("RecordNotSelected", typeof(Welririx.Search.SearchApplet)));
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return result;
        }

        /// <summary>
        /// A double click on a grid row takes the same path as the Select button.
        /// </summary>
        public Result OnDoubleClickGridItem()
        {
            return OnSelect();
        }
        #endregion

        #region Change Milestone/Status From QC actions
        /// <summary>
        /// Map entry point. It collects the CaseKey of each case in the component list and runs the
        /// same access check and applet call as the grid path. An empty list does nothing.
        /// </summary>
        public Result OnChangeCaseInformationFromGIS(ComponentList cl)
        {
            Result result = Result.Success;
            if (cl.Count > 0)
            {
                var caseKeys = from ICase x in cl select x.CaseKey;
                var selectedAp = new ArrayList(caseKeys.ToList());

                result += ChangeAPInfo(selectedAp);
            }
            return result;
        }

        /// <summary>
        /// Grid entry point. The type outputs from GetSelectedApplications are not needed for this
        /// action and are discarded.
        /// </summary>
        public Result OnChangeAPInfo()
        {
            Result result = Result.Success;

            int nAPTypeKey = 0;
            bool bSameType = true;
            ArrayList selectedAp = new ArrayList();

            selectedAp = GetSelectedApplications(out bSameType, out nAPTypeKey);

            result += ChangeAPInfo(selectedAp);

            return result;
        }
        /// <summary>
        /// Handles several keys, one key or none. Several keys must all pass CheckApTypeAccess
        /// before CaseChangeAPInfoApplet opens with the whole list. A single key is checked on its
        /// own and passed as an int. An empty list returns success without opening anything.
        /// OnCallCaseStatus is the callback in every case.
        /// </summary>
        public Result ChangeAPInfo(ArrayList oSelectedAp)
        {
            Result result = Result.Success;
            int nSelectedKey = 0;

            if (oSelectedAp.Count > 1)
            {
                bool okToProceed = CheckApTypeAccess(
                    oSelectedAp,
                    "Action Menu/Change Case Information",
                    "Action Menu/Change Case Information",
                    "Change Case Information");

                if (okToProceed)
                {
                    result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseChangeAPInfoApplet", 
                        new EventDelegate(OnCallCaseStatus), new object[] { oSelectedAp });
                }
            }
            else if (oSelectedAp.Count == 1)
            {
                nSelectedKey = (int)oSelectedAp[0];
                if (nSelectedKey > 0)
                {
                    ICase oCase = (ICase)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Case", null, CurrentUser);
                    if (oCase != null)
                    {
                        oCase.CaseKey = nSelectedKey;
                        oCase.LoadByKey();
                        // Two rights paths are checked: one for the case type and one for the
                        // status. For example, type "Nuisance" with status "OPEN" checks ".../Case
                        // Types/Nuisance/Case/View Case/Action Menu/Change Case Information" and
                        // ".../Change Case Information/Status/OPEN".
                        bool bUserAccessible = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + oCase.CaseType.CaseType + "/Case/View Case/Action Menu/Change Case Information",
                                "CDR/Code Enforcement/Status Codes/Case/View Case/Action Menu/Change Case Information/Status/" + oCase.CaseInfoStatus.Code);
                        if (bUserAccessible)
                        {
                            result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseChangeAPInfoApplet", new EventDelegate(OnCallCaseStatus), new object[] { nSelectedKey });
                        }
                        else
                        {
                            OpenMessageBox("User has insufficent access to Change Case Information.");
                        }
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Map entry point for a single case. It goes through the same access check as the grid
        /// action.
        /// </summary>
        public Result OnChangeSiteFromGIS(ICase comp)
        {
            return ChangeSitePropertyInfo(comp.CaseKey);
        }
        /// <summary>
        /// GetCaseKey returns 0 when no row or several rows are selected, and
        /// ChangeSitePropertyInfo does nothing for keys of 1 or less.
        /// </summary>
        public Result OnChangeSitePropertyInfo()
        {
            int nSelectedKey = GetCaseKey();

            return ChangeSitePropertyInfo(nSelectedKey);
        }
        /// <summary>
        /// Loads the case and checks its type and status rights for Change Sites. If the user has
        /// those rights, it opens CaseChangeSitePropertyApplet with OnCallCaseStatus as the
        /// callback. Otherwise it shows the access message. Keys of 1 or less return success
        /// without any action.
        /// </summary>
        public Result ChangeSitePropertyInfo(int nSelectedKey)
        {
            Result result = Result.Success;

            if (nSelectedKey > 1)
            {
                ICase oCase = (ICase)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Case", null, CurrentUser);
                if (oCase != null)
                {
                    oCase.CaseKey = nSelectedKey;
                    result = oCase.LoadByKey();
                    bool bUserAccessible = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + oCase.CaseType.CaseType + "/Case/View Case/Action Menu/Change Sites/Change Sites",
                            "CDR/Code Enforcement/Status Codes/Case/View Case/Action Menu/Change Sites/View/Status/" + oCase.CaseInfoStatus.Code);
                    if (bUserAccessible)
                    {
                        CallChildApplet("Welririx.CDR.CodeEnforcement.CaseChangeSitePropertyApplet", new EventDelegate(OnCallCaseStatus), new object[] { nSelectedKey });
                    }
                    else
                    {
                        OpenMessageBox("User has insufficent access to Change Sites.");
                    }
                }
                else if (result.IsNoDataFound)
                {
                    OpenMessageBox("Invalid record selected");
                }
            }
            return result;
        }
 
        #endregion
        #region Change Contacts From QC actions
        /// <summary>
        /// Map entry point for changing contacts. It gathers the case keys and applies the same
        /// rules as the grid action.
        /// </summary>
        public Result OnChangeContactsFromGIS(ComponentList cl)
        {
            Result result = Result.Success;
            if (cl.Count > 0)
            {
                var caseKeys = from ICase x in cl select x.CaseKey;
                var selectedAp = new ArrayList(caseKeys.ToList());

                result += ChangeContacts(selectedAp);
            }
            return result;
        }
        /// <summary>
        /// Grid entry point for changing contacts. The selected case keys from the grid go to
        /// ChangeContacts, and the type outputs are ignored.
        /// </summary>
        public Result OnChangeContacts()
        {
            Result result = Result.Success;

            int nAPTypeKey = 0;
            bool bSameType = true;
            ArrayList selectedAp = new ArrayList();

            selectedAp = GetSelectedApplications(out bSameType, out nAPTypeKey);

            result += ChangeContacts(selectedAp);

            return result;
        }
        /// <summary>
        /// Several cases are checked with the "Change Contacts/Change Contacts" type item and the
        /// "Change Contacts/View" status item, then open together. A single case adds a milestone
        /// constraint check. The single-case applet opens with no callback and the
        /// "CODEENFORCEMENTLOOKUP" marker, so the grid is not reloaded afterwards.
        /// </summary>
        public Result ChangeContacts(ArrayList oSelectedAp)
        {
            int nSelectedKey = 0;
            Result result = Result.Success;
            if (oSelectedAp.Count > 1)
            {
                bool okToProceed = CheckApTypeAccess(
                    oSelectedAp,
                    "Action Menu/Change Contacts/Change Contacts",
                    "Action Menu/Change Contacts/View",
                    "Change Contacts");

                if (okToProceed)
                {
                    result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseChangeContactsApplet",
                        new EventDelegate(OnCallCaseStatus), new object[] { oSelectedAp });
                }
            }
            else if (oSelectedAp.Count == 1)
            {
                nSelectedKey = (int)oSelectedAp[0];
                if (nSelectedKey > 0)
                {
                    ICase oCase = (ICase)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Case", null, CurrentUser);
                    if (oCase != null)
                    {
                        oCase.CaseKey = nSelectedKey;
                        oCase.LoadByKey();
                        bool bUserAccessible = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + oCase.CaseType.CaseType + "/Case/View Case/Action Menu/Change Contacts/Change Contacts",
                                "CDR/Code Enforcement/Status Codes/Case/View Case/Action Menu/Change Contacts/View/Status/" + oCase.CaseInfoStatus.Code);
                        if (bUserAccessible)
                        {

                            // The constraint check runs only when the case has a process state key
                            // greater than 1. It loads the CaseContactType constraint for that
                            // milestone. A row with any setting other than Mandatory, Optional or
                            // Display blocks the change. No row, or one of those three settings,
                            // lets the change go ahead. A failed load opens nothing and returns
                            // the failure.
                            IConstraint oConstraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Constraint", null, CurrentUser);
                            if (oConstraint != null && oCase.ProcessState.ProcessStateKey > 1)
                            {
                                DBOperativeCollection oCols = new DBOperativeCollection();
                                oCols.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.CaseContactType));
                                oCols.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, oCase.ProcessState.ProcessStateKey));
                                result = oConstraint.Load(oCols);
                                if (result.IsSuccess)
                                {
                                    if (!result.IsNoDataFound && (oConstraint.Setting != CDRConstraintsEnum.Mandatory) && (oConstraint.Setting != CDRConstraintsEnum.Optional) && (oConstraint.Setting != CDRConstraintsEnum.Display))
                                    {
                                        OpenMessageBox("User has restricted constraint to Change Contact.");
                                    }
                                    else
                                    {
                                        CallChildApplet("Welririx.CDR.CodeEnforcement.CaseChangeContactsApplet", null, new object[] { nSelectedKey, "CODEENFORCEMENTLOOKUP" });
                                    }
                                }
                            }
                            else
                            {
                                CallChildApplet("Welririx.CDR.CodeEnforcement.CaseChangeContactsApplet", null, new object[] { nSelectedKey, "CODEENFORCEMENTLOOKUP" });
                            }
                        }
                        else
                        {
                            OpenMessageBox("User has insufficent access to Change Contacts.");
                        }
                    }
                }
            }
            return result;
        }
        #endregion
        #region Change Milestone/Status From QC actions
        /// <summary>
        /// Map entry point. The first case's type key is the reference, and bSameAPType is true
        /// only if every case shares it. For example, type keys 5, 5 and 7 give false, and
        /// ChangeStatusState then reports the mismatch instead of opening the applet.
        /// </summary>
        public Result OnChangeMilestoneFromGIS(ComponentList cl)
        {
            Result result = Result.Success;
            if (cl.Count > 0)
            {
                ICase oCase = (ICase)cl.First();
                int inapTypeKey = oCase.CaseType.CaseTypeKey;
                var caseTypekeys = from x in cl select ((ICase)x).CaseType.CaseTypeKey;
                bool bSameAPType = caseTypekeys.All(x => x == inapTypeKey);
                var caseKeys = from ICase x in cl select x.CaseKey;
                var selectedAp = new ArrayList(caseKeys.ToList());

                result += ChangeStatusState(selectedAp, bSameAPType, inapTypeKey);
            }
            return result;
        }
        /// <summary>
        /// Grid entry point. GetSelectedApplications reports whether the selected rows share a case
        /// type and, if they do, which type key they share.
        /// </summary>
        public Result OnChangeStatusState()
        {
            Result result = Result.Success;

            int nAPTypeKey = 0;
            bool bSameType = true;
            ArrayList selectedAp = new ArrayList();

            selectedAp = GetSelectedApplications(out bSameType, out nAPTypeKey);

            result += ChangeStatusState(selectedAp, bSameType, nAPTypeKey);

            return result;
        }
        /// <summary>
        /// Several cases of one type pass through CheckApTypeAccess and then go to
        /// CaseChangeStatusStateApplet with the key list, the same-type flag and the type key.
        /// Several cases of different types produce an error Result and a message. A single case
        /// gets its own rights check and is passed as an int key.
        /// </summary>
        public Result ChangeStatusState(ArrayList oSelectedAp, bool bSameType, int nAPTypeKey)
        {
            int nSelectedKey = 0;
            Result result = Result.Success;
            if (oSelectedAp.Count > 1 && bSameType != false)
            {
                bool okToProceed = CheckApTypeAccess(
                    oSelectedAp,
                    "Action Menu/Change Case Status State",
                    "Action Menu/Change Case Status State",
                    "Change Case Status/Milestone");

                if (okToProceed)
                {
                    result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseChangeStatusStateApplet",
                        new EventDelegate(OnCallCaseStatus), new object[] { oSelectedAp, bSameType, nAPTypeKey });
                }
            }
            else if (oSelectedAp.Count > 1)
            {
                string sText = "Milestone and Case Status cannot be changed for selected cases with different case types";
                // The returned Result carries error severity and the same text the user sees, so
                // callers can tell this refusal from success.
                result = new Result(this, 380008207137372L,
                    ResultSeverity.Error, sText);
                OpenMessageBox(sText);
            }
            else if (oSelectedAp.Count == 1)
            {
                nSelectedKey = (int)oSelectedAp[0];
                if (nSelectedKey > 0)
                {
                    ICase oCase = (ICase)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Case", null, CurrentUser);
                    if (oCase != null)
                    {
                        oCase.CaseKey = nSelectedKey;
                        oCase.LoadByKey();
                        // Code Enforcement Case's Change Milestone/Status
                        bool bUserAccessible = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + oCase.CaseType.CaseType + "/Case/View Case/Action Menu/Change Case Status State",
                                "CDR/Code Enforcement/Status Codes/Case/View Case/Action Menu/Change Case Status State/Status/" + oCase.CaseInfoStatus.Code);
                        if (bUserAccessible)
                        {
                            result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseChangeStatusStateApplet",
                                new EventDelegate(OnCallCaseStatus), new object[] { nSelectedKey });
                        }
                        else
                        {
                            OpenMessageBox("User has insufficent access to Change Case Status/Milestone.");
                        }
                    }
                }
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Saves the case key and switches CurrentPage before opening the 350 by 161 confirmation
        /// window. InitialLoad of that window then builds the "Delete Case #" label from the saved
        /// key. Nothing opens unless exactly one case with a key greater than 1 is selected.
        /// </summary>
        public Result OnDeleteApplication()
        {
            Result result = Result.Success;
            int nSelectedKey = 0;

            nSelectedKey = GetCaseKey();

            if (nSelectedKey > 1)
            {
                SaveStateValue("DeletedKey", nSelectedKey);
                SaveStateValue("CurrentPage", "CodeEnforcementDeleteConfirm.aspx");
                result = this.OpenModalWindow(PagePath + "/CodeEnforcementDeleteConfirm.aspx", 350, 161, "Case Delete Confirm");
            }
            return result;
        }

        /// <summary>
        /// The review applet receives the case number rather than the key. GetCaseNumber returns
        /// null when no row or several rows are selected, and then nothing opens.
        /// OnCreateInspection follows the same rule.
        /// </summary>
        public void OnCreateReview()
        {
            string strCaseNumber = null;
            strCaseNumber = GetCaseNumber();

            if (strCaseNumber != null)
            {
                CallChildApplet("Welririx.CDR.CodeEnforcement.CreateCaseReviewApplet", new EventDelegate(OnCallCaseStatus), new object[] { strCaseNumber });
            }
        }
        public void OnCreateInspection()
        {
            string strCaseNumber = null;
            strCaseNumber = GetCaseNumber();

            if (strCaseNumber != null)
            {
                CallChildApplet("Welririx.CDR.CodeEnforcement.CreateCaseInspectionApplet", new EventDelegate(OnCallCaseStatus), new object[] { strCaseNumber });
            }
        }

        /// <summary>
        /// The hearing applet receives 0 followed by the case key. Any key greater than 0 is
        /// accepted here.
        /// </summary>
        public Result OnCreateHearing()
        {
            Result result = Result.Success;
            int nSelectedKey = 0;

            nSelectedKey = GetCaseKey();

            if (nSelectedKey > 0)
            {
                result = CallChildApplet("Welririx.CDR.CodeEnforcement.CreateHearingApplet", new EventDelegate(OnCallCaseStatus), new object[] { 0 , nSelectedKey });
            }
            return result;
        }

        /// <summary>
        /// Cancelling closes the confirmation view with false and deletes nothing.
        /// </summary>
        public Result OnDeleteConfirmCancel()
        {
            return CloseView(false);
        }

        /// <summary>
        /// Confirming closes the modal view with the value "DeleteCase". DeleteCase below reads the
        /// DeletedKey that was saved before the confirmation window opened.
        /// </summary>
        public Result OnDeleteConfirmOK()
        {
            return CloseModalView("DeleteCase");
        }

        /// <summary>
        /// The DeletedKey state must hold an int, because the cast throws on a missing value and
        /// the catch shows it in the error box. The case is deleted only for keys greater than 1,
        /// and the search is rerun only when the delete reports success.
        /// </summary>
        public Result DeleteCase()
        {
            Result result = Result.Success;
            try
            {
                int nSelectedKey = (int)GetStateValue("DeletedKey");

                if (nSelectedKey > 1)
                {
                    result = DoCaseDelete(nSelectedKey);
                }
                if (result.IsSuccess)
                {
                    result += PerformSearch();
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Opens the associated service request applet for the selected case with no callback. Keys
        /// of 1 or less, including 0 from no selection or several selections, do nothing.
        /// </summary>
        public Result OnLinkToServiceRequest()
        {
            Result result = Result.Success;
            try
            {
                int nSelectedAPKey = 0;
                nSelectedAPKey = GetCaseKey();

                if (nSelectedAPKey > 1)
                {
                    CallChildApplet("Welririx.CDR.CodeEnforcement.CodeEnforcementAssociatedServiceRequestApplet", null, new object[] { nSelectedAPKey });
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return result;
        }

        #region Change Case to Group/Individual
        /// <summary>
        /// Unlike most grid actions, this one accepts several rows. Every selected row's
        /// "Case.CaseKey" cell above 1 is passed as a list to the group parent relationship applet.
        /// A non-numeric key cell throws from int.Parse.
        /// </summary>
        public Result OnSetParent()
        {
            Result result = Result.Success;
            GridState gridState = (GridState)GetControlValueContaining(m_RESULT_GRID_ID);
            if (gridState != null)
            {
                if (gridState.SelectedRows.Count > 0)
                {
                    ArrayList keyArray = new ArrayList();
                    foreach (GridState.GridRow row in gridState.SelectedRows)
                    {
                        if (int.Parse(row.Cells["Case.CaseKey"].Value.ToString()) > 1)
                        {
                            keyArray.Add(int.Parse(row.Cells["Case.CaseKey"].Value.ToString()));
                        }
                    }
                    if (keyArray.Count > 0)
                    {
                        result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseGroupParentRelationshipApplet", null, new object[] { keyArray });
                    }
                }
                else
                {
                    OpenSelectGridEntryMessageBox();
                }
            }
            return result;
        }
        #endregion Change Case Information

        /// <summary>
        /// Callback contract. More than two values opens the status applet with values 2 through 9,
        /// so such callers must supply at least ten. Exactly two values shows the localized
        /// "UpdateSuccessful" message and reruns the search. Fewer than two does nothing.
        /// </summary>
        public Result OnCallCaseStatus(params object[] keys)
        {
            Result result = Result.Success;
            if (keys.Length > 2)
            {
                result = CallChildApplet(
                    "Welririx.CDR.CodeEnforcement.CodeEnforcementStatusApplet",
                    null, new object[] { keys[2], keys[3], keys[4], keys[5], keys[6], keys[7], keys[8], keys[9] });
            }
            else if (keys.Length > 1)
            {
                //Reload Grid
                string mess = "Update successful";
                // The localized text replaces the hard-coded default.
                mess = LoadLocalString("UpdateSuccessful");
                OpenMessageBox(mess);
                PerformSearch();
            }
            return result;

        }


        #endregion

        #region Clear ControlSet

        /// <summary>
        /// ForcedClearForm visits the form's controls and lets OnClearingControlValue below handle
        /// the special cases.
        /// </summary>
        public Result OnClickClear()
        {
            Result result = Result.Success;
            result += ForcedClearForm();

            return result;
        }

        /// <summary>
        /// Returns true for the controls it handles itself, and false for every other control.
        /// Labels and the grid name, map and tab pane controls keep their values. The asset
        /// dropdown returns to the NULLApplet moniker, which PerformSearch's asset scan skips. The
        /// contact type returns to None, the location dropdown to "Y" and the service request box
        /// to a single space.
        /// </summary>
        protected override bool OnClearingControlValue(string sControlID, object objCurrentValue)
        {
            bool bResult = false;

            if (sControlID.IndexOf("_lbl") > -1)
                bResult = true;
            else if (sControlID.IndexOf("_ddl") > -1)//Asset Management
            {
                SetControlValue(sControlID, "Welririx.AssetManagement.AssetControl_NULLApplet ");
                bResult = true;
            }
            else if (sControlID.IndexOf("searchEditBoxGridName") > -1
                || sControlID.IndexOf("GDSearchMap") > -1
                || sControlID.IndexOf("GDSearchTabPane") > -1)
            {
                //do nothing
                bResult = true;
            }
            else if (sControlID.EndsWith(m_CONTACTYPECONTROLID))
            {
                // The value written is the integer of CaseContactType.None as a string.
                // PerformSearch parses it back to None, which adds no contact filter.
                SetControlValueContaining(sControlID, Convert.ToInt32(CaseContactType.None).ToString());

                bResult = true;
            }
            else if (sControlID.EndsWith(m_SEARCHFORCONTROLID))
            {
                SetControlValueContaining(m_SEARCHFORCONTROLID, "Y");

                bResult = true;
            }
            else if (sControlID.EndsWith(m_SERVICEREQUESTCONTROLID))
            {
                SetControlValueContaining(m_SERVICEREQUESTCONTROLID, " ");
                bResult = true;
            }
            else
            {
                bResult = false;
            }

            return bResult;
        }
        #endregion Clear ControlSet

        /// <summary>
        /// Opens the service request lookup popup with no arguments. The triggering control is
        /// remembered in session so the close handler can write back into it.
        /// </summary>
        public Result OnServiceRequestPopup()
         {
             Result result = Result.Success;
             VContext.Session[SessionPopupSource] = VContext.SourceID;

             result = CallChildApplet("Welririx.CRM.SRLookupLiteApplet", new EventDelegate(OnServiceRequestPopupClosed));

             return result;
         }

         /// <summary>
         /// Writes the selected key itself, converted to a string, into the source control. No
         /// record is loaded. The session source is removed before the key is checked, even when
         /// nothing was selected.
         /// </summary>
         public Result OnServiceRequestPopupClosed(params object[] info)
         {
             Result result = Result.Success;
             if (info != null && info.Length > 0)
             {
                 if (info[0] is GridState && VContext.Session[SessionPopupSource] != null)
                 {
                     string sourceID = (string)VContext.Session[SessionPopupSource];

                     VContext.Session.Remove(SessionPopupSource);

                     GridState gs = info[0] as GridState;

                     if (gs != null && gs.SelectedKey != null)
                     {
                         result = SetControlValue(sourceID, Converter.CastToString(gs.SelectedKey));
                     }
                 }
             }
             return result;
         }

         /// <summary>
         /// The milestone popup receives true and the case type key. The key is found by loading
         /// the case type named in the EBCaseType control. If the case type component cannot be
         /// created, the second argument stays null.
         /// </summary>
         public Result OnMileStonePopup()
         {
             Result result = Result.Success;

            object[] keyArray1 = new object[2] { true, null };
             ICaseType ic = (ICaseType)NewComponent("Welririx.CDR.CodeEnforcement.CaseType");
             VContext.Session[SessionPopupSource] = VContext.SourceID;


             string stCaseType = (string)GetControlValue("_ctl0_SearchEdit_EBCaseType");

             if (ic != null)
             {
                 // Load runs only when the component is not already loaded. A loaded component
                 // keeps its existing type, and its key is passed as is.
                 if (!ic.IsLoaded)
                 {
                     ic.CaseType = stCaseType;
                     ic.Load();
                 }
                 keyArray1[1] = ic.CaseTypeKey;
             }

             result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseProcessStatePopupApplet", new EventDelegate(MileStonePopupClosed), keyArray1);

             return result;
         }

         /// <summary>
         /// Writes the selected process state key into the remembered source control. The early
         /// return means this result replaces the default success result.
         /// </summary>
         public Result MileStonePopupClosed(params object[] info)
         {
             Result result = Result.Success;
             if (info != null && info.Length > 0)
             {
                 if (info[0] is GridState && VContext.Session[SessionPopupSource] != null)
                 {
                     string sourceID = (string)VContext.Session[SessionPopupSource];

                     VContext.Session.Remove(SessionPopupSource);

                     GridState gs = info[0] as GridState;

                     if (gs != null && gs.SelectedKey != null)
                     {
                         return SetControlValue(sourceID, Converter.CastToString(gs.SelectedKey));
                     }
                 }
             }
             return result;
         }

         /// <summary>
         /// Opens the generic case popup with a single true argument. PopupClosed writes the
         /// selected key back into the source control.
         /// </summary>
         public Result CodeEnforcementPopup()
         {
             Result result = Result.Success;

             object[] keyArray1 = new object[] { true };

             VContext.Session[SessionPopupSource] = VContext.SourceID;

             result = CallChildApplet("Welririx.CDR.CodeEnforcement.CodeEnforcementPopupApplet", new EventDelegate(PopupClosed), keyArray1);

             return result;
         }

         /// <summary>
         /// Returns the SetControlValue result when a key was written. Otherwise it returns
         /// success. Input that is not a GridState, or a missing session source, leaves the session
         /// entry in place.
         /// </summary>
         public Result PopupClosed(params object[] info)
         {
             if (info != null && info.Length > 0)
             {
                 if (info[0] is GridState && VContext.Session[SessionPopupSource] != null)
                 {
                     string sourceID = (string)VContext.Session[SessionPopupSource];

                     VContext.Session.Remove(SessionPopupSource);

                     GridState gs = info[0] as GridState;

                     if (gs.SelectedKey != null)
                     {
                         return SetControlValue(sourceID, Converter.CastToString(gs.SelectedKey));
                     }
                 }
             }

             return Result.Success;
         }

         /// <summary>
         /// The map path passes the case key with no callback, so the grid is not searched again
         /// afterwards.
         /// </summary>
         public Result OnRemoveFromGroupFromGIS(ICase comp)
         {
             return CallChildApplet("Welririx.CDR.CodeEnforcement.CaseRemoveFromGroupApplet", null, new object[] { comp.CaseKey });
         }

         /// <summary>
         /// The grid path needs exactly one selected case with a key greater than 1. Its callback,
         /// OnRemoveApplcationGroupLink, reruns the search once the removal applet closes.
         /// </summary>
         public void OnRemoveFromGroup()
         {
             GridState gridState = (GridState)GetControlValueContaining(m_RESULT_GRID_ID);
             if (gridState != null)
             {
                 int caseKey = GetCaseKey();
                 if (caseKey > 1)
                 {
                     CallChildApplet("Welririx.CDR.CodeEnforcement.CaseRemoveFromGroupApplet", new EventDelegate(OnRemoveApplcationGroupLink), new object[] { caseKey });
                 }
             }
         }

         /// <summary>
         /// The callback arguments are ignored. The search reruns whenever the result grid state is
         /// present.
         /// </summary>
         public Result OnRemoveApplcationGroupLink(params object[] val)
         {
             Result result = Result.Success;
             GridState gridState = (GridState)GetControlValueContaining(m_RESULT_GRID_ID);
             if (gridState != null)
             {
                 PerformSearch();
             }
             return result;
         }

         /// <summary>
         /// Opens the group popup with an empty name filter. When the user closes it,
         /// OnGroupNamePopupClose links every case selected in the result grid to the chosen group.
         /// Without a selection, it prompts the user to pick a grid entry.
         /// </summary>
         public void OnAddToGroup()
         {
             string value = "";
             GridState gridState = (GridState)GetControlValueContaining(m_RESULT_GRID_ID);
             if (gridState != null)
             {
                 if (gridState.SelectedRows.Count > 0)
                 {
                     CallChildApplet("Welririx.CDR.ApplicationGroupPopupApplet", new EventDelegate(OnGroupNamePopupClose), new object[] { true, CDRProductFamily.CodeEnforcement, value });
                 }
                 else
                 {
                     OpenSelectGridEntryMessageBox();
                 }
             }

         }

         /// <summary>
         /// Reads the group key from the popup's selected rows. When several rows are selected, the
         /// last key greater than 1 wins. Each time a key is found, it rebuilds apKeys from the
         /// result grid so that each selected row's slot holds that row's CaseKey. Each case's
         /// application is then linked to the group, and existing links are skipped.
         /// </summary>
         public Result OnGroupNamePopupClose(params object[] val)
         {
             Result result = Result.Success;
             int[] apKeys = null;
             int apGroupKey = 0;
             if (val != null && val.Length > 0)
             {
                 if (val[0] is GridState)
                 {
                     GridState gs = val[0] as GridState;
                     if (gs != null && gs.SelectedRows.Count > 0)
                     {
                         foreach (GridState.GridRow row in gs.SelectedRows)
                         {
                             foreach (GridState.GridCell cell in row.Cells)
                             {
                                 if (cell.Column.ID != null)
                                 {
                                     if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
                                     {
                                         apGroupKey = int.Parse(cell.Value.ToString());
                                         if (apGroupKey > 1)
                                         {
                                             GridState gs1 = (GridState)GetControlValueContaining(m_RESULT_GRID_ID);
                                             if (gs1 != null)
                                             {
                                                 apKeys = new int[gs1.SelectedRows.Count];
                                                 int ci = 0;
                                                 foreach (GridState.GridRow row1 in gs1.SelectedRows)
                                                 {
                                                     foreach (GridState.GridCell cell1 in row1.Cells)
                                                     {
                                                         if (cell1.Column.ID != null && cell1.Column.Bind.CompareTo("Case.CaseKey") == 0)
                                                         {
                                                             apKeys[ci] = int.Parse(cell1.Value.ToString());
                                                         }
                                                     }
                                                     // ci advances once per row, whether or not a CaseKey
                                                     // cell was found, so array slots follow the order of
                                                     // the selected rows.
                                                     ci++;
                                                 }
                                             }
                                         }
                                     }
                                 }
                             }
                         }
                     }
                 }
             }
             if (apKeys != null && apKeys.Length > 0)
             {
                 for (int i = 0; i < apKeys.Length; i++)
                 {
                     int nCaseKey = apKeys[i];
                     ICase oCase = (ICase)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Case", null, CurrentUser);
                     IApplicationGroupLink oAGL = (IApplicationGroupLink)NewComponent("Welririx.CDR.ApplicationGroupLink", Context.CurrentUser);
                     if (oAGL != null && oCase != null)
                     {
                         // Each component is cleared and loaded by key. The application key read
                         // from it is the one placed on the group link.
                         oCase.Clear();
                         oCase.CaseKey = nCaseKey;
                         oCase.LoadByKey();
                         oAGL.Application.ApplicationKey = oCase.Application.ApplicationKey;
                         oAGL.ApplicationGroup.ApplicationGroupKey = apGroupKey;
                         // Existing case-to-group links are not added again. result holds the
                         // outcome of the last link that was added.
                         if (!oAGL.CheckForDuplicate())
                         {
                             result = oAGL.AddApplicationGroupLink();
                         }
                     }
                 }
             }
             return result;
         }

         #region Filter Code Popup

         /// <summary>
         /// Passes the case group filter type together with the current case type and case group
         /// texts, so the filter code popup can narrow its list by them.
         /// </summary>
         public Result OnCaseGroupPopup()
         {
             Result result = Result.Success;

             VContext.Session[SessionPopupSource] = VContext.SourceID;

             result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFilterCodePopupApplet", new EventDelegate(OnFilterCodePopupClosed), new object[] { CDRFilterCodeGroupType.FilterForCaseGroup, (string)GetControlValue(GetDecoratedName("EBCaseType")), (string)GetControlValue(GetDecoratedName("EBCaseGroup")) });

             return result;
         }

         #endregion Filter Code Popup

         /// <summary>
         /// Writes the first returned value, as text, into the remembered control and moves focus
         /// back to it. Any non-empty argument array is accepted.
         /// </summary>
         public Result OnFilterCodePopupClosed(params object[] info)
         {
             Result result = Result.Success;

             if (info != null && info.Length > 0)
             {
                 string sourceID = (string)VContext.Session[SessionPopupSource];
                 VContext.Session.Remove(SessionPopupSource);
                 SetControlValue(sourceID, info[0].ToString());
                 result = Page.AddCommand(new CmdSetFocus(sourceID));
             }

             return result;
         }

         #region Application Group popup

         /// <summary>
         /// A group name of exactly one space, the value cleared edit boxes carry, is sent as an
         /// empty filter. Any other text is passed through unchanged.
         /// </summary>
         public Result OnGroupNamePopup()
         {
             Result result = Result.Success;

             String val = "";
             if (val != null)
             {
                 val = GetControlValue(GetDecoratedName("ebGroupName")).ToString();
                 if (val.CompareTo(" ") == 0)
                 {
                     val = "";
                 }
             }
             result = CallChildApplet("Welririx.CDR.ApplicationGroupPopupApplet",
                 new EventDelegate(OnGroupClosePopup), new object[] { true, CDRProductFamily.CodeEnforcement, val });

             return result;
         }

         /// <summary>
         /// For each cell in the selected rows, a group key greater than 1 is saved to state under
         /// "ApGroupKey". The group name is written into the control identified by
         /// VContext.SourceID for this call, not into the session popup source.
         /// </summary>
         public Result OnGroupClosePopup(params object[] val)
         {
             Result result = Result.Success;
             if (val != null && val.Length > 0)
             {
                 if (val[0] is GridState)
                 {
                     GridState gs = val[0] as GridState;
                     if (gs != null && gs.SelectedRows.Count > 0)
                     {
                         foreach (GridState.GridRow row in gs.SelectedRows)
                         {
                             foreach (GridState.GridCell cell in row.Cells)
                             {
                                 if (cell.Column.ID != null)
                                 {
                                     if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
                                     {
                                         int applicationGroupKey = int.Parse(cell.Value.ToString());
                                         if (applicationGroupKey > 1)
                                         {
                                             this.SaveStateValue("ApGroupKey", applicationGroupKey);
                                         }
                                     }
                                     else if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupName") == 0)
                                     {
                                         SetControlValue(VContext.SourceID, cell.Value.ToString());
                                     }
                                 }
                             }
                         }
                     }
                 }
             }
             return result;
         }

         #endregion

#region Status Code Popup

         /// <summary>
         /// Only the first selected row is read. Its first cell bound to either "StatusCode.Code"
         /// or "StatusCodeLink.StatusCode.Code" supplies the code written back, and the loop stops
         /// there.
         /// </summary>
         public Result OnApplicationStatusPopupClose(params object[] info)
         {
             Result result = Result.Success;
             if (info != null && info.Length > 0)
             {
                 if (info[0] is GridState && VContext.Session[SessionPopupSource] != null)
                 {
                     string sourceID = VContext.Session[SessionPopupSource].ToString();
                     VContext.Session.Remove(SessionPopupSource);
                     GridState gs = info[0] as GridState;
                     if (gs.SelectedRows.Count > 0)
                     {
                         foreach (GridState.GridCell cell_ in gs.SelectedRows[0].Cells)
                         {
                             if (cell_.Column.ID != null)
                             {
                                 if (cell_.Column.Bind.CompareTo("StatusCode.Code") == 0 || cell_.Column.Bind.CompareTo("StatusCodeLink.StatusCode.Code") == 0)
                                 {
                                     result = SetControlValue(sourceID, cell_.Value.ToString());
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
         /// With a case type entered, the type-specific status popup opens with true, the type and
         /// true. With an empty type, the system popup search lists every StatusCode. Both paths
         /// close through OnApplicationStatusPopupClose, which reads the session source set here.
         /// </summary>
         public Result OnApplicationStatusPopup()
         {
             Result result = Result.Success;

             String apType = GetControlValueContaining("EBCaseType").ToString();
             VContext.Session[SessionPopupSource] = VContext.SourceID;//need to remove it after it is being used
             if (apType != null && apType.Length > 0)
             {
                 result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseStatusCodeAppPopupApplet", 
                     new EventDelegate(OnApplicationStatusPopupClose), new object[] { true, apType, true });
             }
             else
             {
                 result = SystemPopupSearch("Welririx.CDR.CodeEnforcement.StatusCode",
                     "StatusCode.Code", new EventDelegate(OnApplicationStatusPopupClose));
             }

             return result;
         }

#endregion

#region Helper methods
         /// <summary>
         /// Returns the first posted control key that ends with sName, or "" when none does. If
         /// several keys share the suffix, the enumeration order of ControlValues decides which one
         /// is returned.
         /// </summary>
         private string GetControlName(string sName)
         {
             string ctlName = "";

             IDictionaryEnumerator enumerator = this.VContext.ControlValues.GetEnumerator();

             if (enumerator != null)
             {

                 while (enumerator.MoveNext())
                 {


                     if (enumerator.Key.ToString().EndsWith(sName))
                     {
                         ctlName = enumerator.Key.ToString();
                         break;
                     }

                 }
             }

             return ctlName;
         }

         /// <summary>
         /// Searches only the page's first HtmlForm and only its direct children, returning the
         /// first CodeEnforcementLookup found. If the page is not a CustomSearch, the loop throws,
         /// the error box opens and null is returned.
         /// </summary>
         private Control GetUserControl()
         {
             Control ctrl = null;
             try
             {
                 CustomSearch page = this.Page as CustomSearch;

                 foreach (Control c in page.Controls)
                 {
                     if (c is HtmlForm)
                     {
                         foreach (Control c1 in c.Controls)
                         {
                             if (c1 is CodeEnforcementLookup)
                             {
                                 ctrl = c1;
                                 break;
                             }
                         }
                         break;
                     }
                 }
             }
             catch (Exception ex)
             {
                 OpenErrorBox(ex);
             }
             return ctrl;

         }
         /// <summary>
         /// Deletes the loaded case. On success it reports "RecordMarkedAsDeleted" when the case's
         /// application still has fees, otherwise "ApplicationDeleted", and reruns the search
         /// either way. Failure codes 3461997 and 6012 are turned into a message and success once
         /// their text is loaded. Any other failure is returned as is.
         /// </summary>
         private Result DoCaseDelete(int nSelectedKey)
         {
             Result result = Result.Success;

             ICase oCase = (ICase)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Case", null, CurrentUser);
             if (oCase != null)
             {
                 oCase.CaseKey = nSelectedKey;
                 result = oCase.LoadByKey();

                 if (result.IsSuccess)
                 {
                     // The case number is kept for the CannotDeleteCase message, which is
                     // formatted after the delete call.
                     string sCaseNumber = oCase.CaseNumber;
                     result = oCase.DeleteCase();

                     if (result.IsSuccess)
                     {
                         string errMsg = null;
                         IFeeCollection fcoll = (IFeeCollection)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.FeeCollection", null, CurrentUser);
                         fcoll.Application = oCase.Application.ApplicationKey;
                         // The fee Load result replaces the delete result. The message branch
                         // depends only on the fee count.
                         result = fcoll.Load();
                         if (fcoll.Count >= 1)
                         {
                             result += LoadLocalString(ref errMsg, "RecordMarkedAsDeleted");
                             OpenMessageBox(errMsg);
                             PerformSearch();
                         }
                         else
                         {
                             result += LoadLocalString(ref errMsg, "ApplicationDeleted");
                             OpenMessageBox(errMsg);
                             PerformSearch();
                         }
                     }
                     else
                     {
                         if (result.Code == 3461997L)
                         {
                             string sText = "Case has a primary contact";
                             // LoadLocalString takes the text by ref, so the localized
                             // CaseContactDelete text replaces the default before it is shown.
                             result += LoadLocalString(ref sText, "CaseContactDelete");
                             if (sText != null)
                             {
                                 OpenMessageBox(sText);
                                 result = Result.Success;
                             }
                         }
                         else if (result.Code == 6012)
                         {
                             string sText = null;
                             result += LoadLocalString(ref sText, "CannotDeleteCase");
                             if (sText != null && sText.Length > 0)
                             {
                                 // The localized template is formatted with the case number as
                                 // {0}. For example, "Case {0} cannot be deleted" becomes "Case
                                 // CE-001 cannot be deleted", followed by the error description on
                                 // a new paragraph.
                                 sText = string.Format(sText, sCaseNumber);
                                 System.Text.StringBuilder sb =
                                     new System.Text.StringBuilder();
                                 sb.Append(sText);
                                 sb.Append("<br><br>Error Message:" + result.Description);
                                 OpenMessageBox(sb.ToString());
                                 result = Result.Success;
                             }
                         }
                     }
                 }
             }

             return result;
         }

         /// <summary>
         /// Takes the first "Case.CaseKey" cell from each selected row and counts the rows that had
         /// one. With no selection it prompts for a row and returns 0. With more than one, it shows
         /// "MultipleSelectWarning" and returns 0. For example, rows with keys 12 and 15 give a
         /// count of 2, so the result is 0.
         /// </summary>
         private int GetCaseKey()
         {
             int nSelectedKey = 0;

             int iCount = 0;
             string sGridName = "";

             foreach (DictionaryEntry ctlval in this.VContext.ControlValues)
             {
                 if (ctlval.Key.ToString().EndsWith(m_RESULT_GRID_ID))
                 {
                     sGridName = ctlval.Key.ToString();
                     break;
                 }
             }

             if (sGridName != null)
             {
                 GridState gsSearch = this.GetControlValue(sGridName) as GridState;
                 if (gsSearch != null)
                 {
                     if (gsSearch.SelectedRows.Count > 0)
                     {
                         foreach (GridState.GridRow gRow in gsSearch.SelectedRows)
                         {
                             foreach (GridState.GridCell gCell in gRow.Cells)
                             {
                                 if (gCell.Column.ID != null)
                                 {
                                     if (gCell.Column.Bind.CompareTo("Case.CaseKey") == 0)
                                     {
                                         nSelectedKey = int.Parse(gCell.Value.ToString());
                                         iCount++;
                                         break;
                                     }
                                 }
                             }
                         }
                     }
                     else
                     {
                         OpenSelectGridEntryMessageBox();
                     }
                 }
             }
             if (iCount > 1)
             {
                 string mess = "Select only one item from the search grid.";
                 mess = LoadLocalString("MultipleSelectWarning");
                 OpenMessageBox(mess);
                 nSelectedKey = 0;
             }
             return nSelectedKey;


         }
         /// <summary>
         /// Same rules as GetCaseKey, but it reads "Case.CaseNumber" and returns null instead of 0
         /// when no single case is selected.
         /// </summary>
         private string GetCaseNumber()
         {
             string sCaseNumber = null;

             int iCount = 0;
             string sGridName = "";

             foreach (DictionaryEntry ctlval in this.VContext.ControlValues)
             {
                 if (ctlval.Key.ToString().EndsWith(m_RESULT_GRID_ID))
                 {
                     sGridName = ctlval.Key.ToString();
                     break;
                 }
             }

             if (sGridName != null)
             {
                 GridState gsSearch = this.GetControlValue(sGridName) as GridState;
                 if (gsSearch != null)
                 {
                     if (gsSearch.SelectedRows.Count > 0)
                     {
                         foreach (GridState.GridRow gRow in gsSearch.SelectedRows)
                         {
                             foreach (GridState.GridCell gCell in gRow.Cells)
                             {
                                 if (gCell.Column.ID != null)
                                 {
                                     if (gCell.Column.Bind.CompareTo("Case.CaseNumber") == 0)
                                     {
                                         sCaseNumber = gCell.Value.ToString();
                                         iCount++;
                                         break;
                                     }
                                 }
                             }
                         }
                     }
                     else
                     {
                         OpenSelectGridEntryMessageBox();
                     }
                 }
             }
             if (iCount > 1)
             {
                 string mess = "Select only one item from the search grid.";
                 mess = LoadLocalString("MultipleSelectWarning");
                 OpenMessageBox(mess);
                 sCaseNumber = null;
             }
             return sCaseNumber;
         }

         /// <summary>
         /// Returns every selected row's CaseKey. Each row's type key is compared with the previous
         /// row's, unless the previous key is 1 or less. For example, types 4, 4 and 9 pass on the
         /// second row and fail on the third, so bSameType becomes false and nAPTypeKey is reset
         /// from 9 to 0.
         /// </summary>
         private ArrayList GetSelectedApplications(out bool bSameType, out int nAPTypeKey)
         {
             ArrayList AListSelectedAp = new ArrayList();
             string sGridName = "";
             bSameType = true;
             nAPTypeKey = 0;

             foreach (DictionaryEntry ctlval in this.VContext.ControlValues)
             {
                 if (ctlval.Key.ToString().EndsWith(m_RESULT_GRID_ID))
                 {
                     sGridName = ctlval.Key.ToString();
                     break;
                 }
             }

             if (sGridName != null)
             {
                 GridState gsSearch = this.GetControlValue(sGridName) as GridState;
                 if (gsSearch != null)
                 {
                     if (gsSearch.SelectedRows.Count > 0)
                     {

                         int nRowAPTypeKey = 0, lastAPTypekey = 0;

                         AListSelectedAp = new ArrayList(gsSearch.SelectedRows.Count);

                         foreach (GridState.GridRow gRow in gsSearch.SelectedRows)
                         {
                             // The previous row's type key is captured before this row's cells are
                             // read. On the first row it is still 0, so no comparison takes place.
                             lastAPTypekey = nRowAPTypeKey;
                             foreach (GridState.GridCell gCell in gRow.Cells)
                             {
                                 if (gCell.Column.ID != null)
                                 {
                                     if (gCell.Column.Bind.CompareTo("Case.CaseKey") == 0)
                                     {
                                         AListSelectedAp.Add(int.Parse(gCell.Value.ToString()));
                                     }
                                     else if (gCell.Column.Bind.CompareTo("Case.CaseType.CaseTypeKey") == 0)
                                     {
                                         nRowAPTypeKey = int.Parse(gCell.Value.ToString());
                                         nAPTypeKey = nRowAPTypeKey; // keep track of last one
                                         if (lastAPTypekey > 1)
                                         {
                                             if (nRowAPTypeKey != lastAPTypekey)
                                             {
                                                 bSameType = false;
                                             }
                                         }
                                     }
                                 }
                             }
                         }
                     }
                     else
                     {
                         OpenSelectGridEntryMessageBox();
                     }
                 }
             }
             if (!bSameType)
             {
                 nAPTypeKey = 0;
             }
             return AListSelectedAp;
         }

         /// <summary>
         /// Reuses one Case component, clearing it before each load, and checks every selected case
         /// against the given type and status menu items. The numbers of the cases that fail are
         /// listed in one message, for example "...for Cases CE-1, CE-3", and false is returned. If
         /// the component cannot be created, true is returned.
         /// </summary>
         private bool CheckApTypeAccess(ArrayList oSelectedAp,
            string typeMenuItem, string statusMenuItem, string msg)
         {
             int nSelectedKey = 0;
             string strMismatchedAP = "";
             bool bMatched = true;

             ICase oCase = (ICase)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Case", null, CurrentUser);
             if (oCase != null)
             {
                 for (int i = 0; i < oSelectedAp.Count; i++)
                 {
                     nSelectedKey = (int)oSelectedAp[i];

                     oCase.Clear();
                     oCase.CaseKey = nSelectedKey;
                     oCase.LoadByKey();
                     bool bUserAccessible =
                         CurrentUser.HaveAccRight(
                             "CDR/Code Enforcement/Case Types/" + 
                             oCase.CaseType.CaseType + "/Case/View Case/" + 
                             typeMenuItem,
                             "CDR/Code Enforcement/Status Codes/Case/View Case/" + 
                             statusMenuItem + "/Status/" + oCase.CaseInfoStatus.Code);

                     if (!bUserAccessible)
                     {
                         if (strMismatchedAP.Length > 0)
                             strMismatchedAP = strMismatchedAP + ", ";
                         strMismatchedAP = strMismatchedAP + oCase.CaseNumber;
                     }
                 }

                 // There are some selected Apps that user doesn't have access to
                 if (strMismatchedAP.Length > 0)
                 {
                     bMatched = false;
                     OpenMessageBox(
                         "User has insufficent access to " + msg + " for Cases " 
                         + strMismatchedAP);
                 }
             }
             return bMatched;
         }

         /// <summary>
         /// Shows the localized "GridEntryMustBeSelected" text. The grid actions call it when no
         /// row is selected.
         /// </summary>
         private void OpenSelectGridEntryMessageBox()
         {
             string mess = "";
             mess = LoadLocalString("GridEntryMustBeSelected");
             OpenMessageBox(mess);
         }

         #endregion Helper methods
     }
    #endregion LookupCodeEnforcementApplet Class
}
