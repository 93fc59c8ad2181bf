/*
 * Builds the access-controlled tab set of the code enforcement case viewer, applies process-state
 * constraints to the case header fields, and opens related child applets. Most methods get the
 * current case from CompList by the m_CASE key and treat keys of 1 or less as "no record".
 * SetAccessOnTabPanes works in one of two modes. When a TabPane is passed, it builds TabPage
 * objects through AddInfoViewerTab. When it is null, it queues show/hide commands against the tab
 * control named TabDecorator + "tpApplInfo". Tabs are matched by title in both modes, and
 * UseDefaultTab decides whether the default tab or the stored selection becomes current. The other
 * methods open child applets, handle the map drawer callback and route base-class reload hooks to
 * the case versions.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Welririx.AddressAdapter.CDRComponentAdapters;
using Welririx.Code;
using Welririx.Code.Common;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.CDR;
using Welririx.Common;
using Welririx.Database;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Diagnostics;
using Welririx.UI.Web.Controls.DataGridAction;
using Welririx.Configuration;
using System.Security;

namespace Welririx.CDR.CodeEnforcement
{   
	/// <summary>
	/// </summary>
	public partial class CaseViewerApplet : Welririx.CDR.ApplicationViewerBaseApplet
	{   
		public struct ResultCodesApplet
		{	
			public static long ComponentIsNull;
		};
		/// <summary>
		/// These values are passed as the code of a Result. ComponentFromCompListIsNull (1) is what
		/// OnManageAccount reports when the case is not found in CompList.
		/// </summary>
		public enum CustomResultCodes
		{
			GridStateIsNull = 0,
			ComponentFromCompListIsNull = 1,
		};

		private string m_PageURL = "";
		private string m_PropertyTabURL = "";
		private string m_KeyFromPopup = "KeyFromPopup";
        
        /// <summary>
		/// Controls access (visibttp) of the tabs and hides tabs with no read access.
		/// In addition, it highlights appropriate tab as 'Current'
		/// </summary>        
		/// <returns></returns>
		private Result SetAccessOnTabPanes(TabPane tp)
		{
			// Every visibility flag starts false. If the case fails to load, returns no data, or
			// has an empty case type, no tab is added or toggled, and the method returns the load
			// result unchanged.
			Result res = Result.Success;
			string strAppType = "";
			bool blnViolationsVisible = false;
			bool blnCaseDetailVisible = false;
			bool blnReviewsVisible = false;
			bool blnInspectionsVisible = false;
			bool blnHearingsVisible = false;
			bool blnConditionsVisible = false;
			bool blnFeesVisible = false;
			bool blnContactsVisible = false;
			bool blnSitesVisible = false;
			bool blnEmployeesVisible = false;
			bool blnRelatedRecordsVisible = false;
			bool blnLogsVisible = false;
			bool blnAttachmentVisible = false;

			CDRConstraintsEnum constraint;

			// The case is loaded from the store only when it is not already loaded. For an already
			// loaded case, res stays Success and the check below passes.
			ICase moCase = (ICase)CompList.GetByID(m_CASE);            
            if (!moCase.IsLoaded)
            {
                res = moCase.LoadByKey();
            }

			// Both conditions are needed. A successful load can still report that no data was
			// found, and that case must not reach the case type and status lookups.
			if (res.IsSuccess && (!res.IsNoDataFound))
			{
				strAppType = moCase.CaseType.CaseType;
				if (strAppType.Length > 0)
				{
					// Each tab's right is checked with two paths: one keyed by the case type and
					// one keyed by the current status code. For case type "Zoning", the first path
					// is "CDR/Code Enforcement/Case Types/Zoning/Case/View Case/View Code
					// Violations/View Code Violations". The second ends in ".../View/Status/"
					// followed by moCase.CaseInfoStatus.Code.
					blnViolationsVisible = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + strAppType + "/Case/View Case/View Code Violations/View Code Violations",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Code Violations/View/Status/" + moCase.CaseInfoStatus.Code);
					blnCaseDetailVisible = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + strAppType + "/Case/View Case/View Case Details/View Case Details",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Case Details/View/Status/" + moCase.CaseInfoStatus.Code);
					blnReviewsVisible = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + strAppType + "/Case/View Case/View Reviews/View Reviews",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Reviews/View/Status/" + moCase.CaseInfoStatus.Code);
					blnInspectionsVisible = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + strAppType + "/Case/View Case/View Inspections/View Inspections",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Inspections/View/Status/" + moCase.CaseInfoStatus.Code);
					blnHearingsVisible = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + strAppType + "/Case/View Case/View Hearings/View Hearings",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Hearings/View/Status/" + moCase.CaseInfoStatus.Code);
					blnConditionsVisible = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + strAppType + "/Case/View Case/View Conditions/View Conditions",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Conditions/View/Status/" + moCase.CaseInfoStatus.Code);
					blnFeesVisible = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + strAppType + "/Case/View Case/View Fees/View Fees",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Fees/View/Status/" + moCase.CaseInfoStatus.Code);
					blnContactsVisible = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + strAppType + "/Case/View Case/View Contacts/View Contacts",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Contacts/View/Status/" + moCase.CaseInfoStatus.Code);

					// The process-state constraint is consulted only when the user already has the
					// Contacts right, so it can only narrow access and never grant it.
					if (blnContactsVisible)
					{
                        // A process state key of 1 or less skips the constraint lookup entirely,
                        // so tab visibility then rests on access rights alone.
                        if (moCase.ProcessState.ProcessStateKey > 1)
                        {
                            constraint = GetConstraint(moCase.ProcessState.ProcessStateKey, CDRConstraintControlEnum.ApplicationCasesContactControl);
                            // Hidden removes both the Contacts tab and the "Change Contacts"
                            // action command. Disabled keeps the tab visible but still removes the
                            // command. Either AddCommand result replaces res rather than being
                            // added to it.
                            if (constraint == CDRConstraintsEnum.ApplicationCheckConstraintHidden)
                            {
                                blnContactsVisible = false;
                                //set the Action button's "Change Contacts" command to hide
                                res = Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeContacts", false));
                            }
                            if (constraint == CDRConstraintsEnum.ApplicationCheckConstraintDisabled)
                            {
                                //set the Action button's "Change Contacts" command to hide
                                res = Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeContacts", false));
                            }
                        }
					}
				
					blnSitesVisible = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + strAppType + "/Case/View Case/View Sites/View Sites",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Sites/View/Status/" + moCase.CaseInfoStatus.Code);
					blnEmployeesVisible = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + strAppType + "/Case/View Case/View Employees/View Employees",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Employees/View/Status/" + moCase.CaseInfoStatus.Code);
					blnRelatedRecordsVisible = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + strAppType + "/Case/View Case/View Related Records/View Related Records",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View/Status/" + moCase.CaseInfoStatus.Code);
					blnRelatedRecordsVisible = true; //this screen can't be empty, hence it's always ON
					blnLogsVisible = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + strAppType + "/Case/View Case/View Log/View Log",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Log/View/Status/" + moCase.CaseInfoStatus.Code);
					blnAttachmentVisible = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + strAppType + "/Case/View Case/View Attachments/View Attachments",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Attachments/View/Status/" + moCase.CaseInfoStatus.Code);

					// The tab titles used here must match the titles in the else branch.
					// AddInfoViewerTab picks the current page and CmdShowTab finds tabs by
					// comparing titles.
					if (tp != null)
					{				
						// The description tab is always shown, and its title is m_defaultTabID.
						// Each call's Result is combined into res with +=.
						res += AddInfoViewerTab(tp, "tpgApplViewer1", m_defaultTabID, "Rule_swpCaseDescription", "CDR/15x13_Information.gif", true);
						res += AddInfoViewerTab(tp, "tpgViolations", "Code Violations", "Rule_swpViolations", "CDR/15x13_CodeViolations.gif", blnViolationsVisible);
						res += AddInfoViewerTab(tp, "tpgDetails", "Case Details", "Rule_swpDetails", "CDR/15x13_ApplicationDetails.gif", blnCaseDetailVisible);
						res += AddInfoViewerTab(tp, "tpgReviews", "Reviews", "Rule_swpReviews", "CDR/15x13_Review.gif", blnReviewsVisible);
						res += AddInfoViewerTab(tp, "tpgInspections", "Inspections", "Rule_swpInspections", "CDR/15x13_Inspection.gif", blnInspectionsVisible);
                        res += AddInfoViewerTab(tp, "tpgHearings", "Hearings", "Rule_swpHearings", "CDR/15x13_Hearings.gif", blnHearingsVisible);
						res += AddInfoViewerTab(tp, "tpgConditions", "Conditions", "Rule_swpConditions", "CDR/15x13_Conditions.gif", blnConditionsVisible);
						res += AddInfoViewerTab(tp, "tpgFees", "Fees", "Rule_swpFees", "CDR/15x13_Fees.gif", blnFeesVisible);
						res += AddInfoViewerTab(tp, "tpgContacts", "Contacts", "Rule_swpContacts", "CDR/15x13_Applicants.gif", blnContactsVisible);
						res += AddInfoViewerTab(tp, "tpgSites", "Sites", "Rule_swpProperty", "CDR/15x13_SiteProperty.gif", blnSitesVisible);
						res += AddInfoViewerTab(tp, "tpgEmployees", "Employees", "Rule_swpEmployees", "CDR/15x13_Employee.gif", blnEmployeesVisible);
						res += AddInfoViewerTab(tp, "tpgRelatedRecords", "Related Records", "Rule_swpRelatedRecords", "CDR/15x13_ParentChildren.gif", blnRelatedRecordsVisible);
						res += AddInfoViewerTab(tp, "tpgLogs", "Logs", "Rule_swpLogs", "CDR/15x13_Log.gif", blnLogsVisible);
						res += AddInfoViewerTab(tp, "tpgAttachments", "Attachments", "Rule_swpAttachments", "CDR/15x13_Attachments.gif", blnAttachmentVisible);

						///show / hide the "Case Description tabs"
						res += SetAccessOnCaseDescriptionArea();
					}
					else
					{
						// AddInfoViewerTab reads UseDefaultTab to force m_defaultTabID as the
						// current tab. Clearing it here lets later tab builds keep the tab stored
						// in the "tpApplInfo" control value.
						UseDefaultTab = false;

						// Every tab, visible or not, gets a command carrying its flag. The TabPane
						// branch above only queues commands for hidden tabs.
						res += AddShowTabCmd(TabDecorator+"tpApplInfo", m_defaultTabID, true);
						res += AddShowTabCmd(TabDecorator+"tpApplInfo", "Code Violations", blnViolationsVisible);
						res += AddShowTabCmd(TabDecorator+"tpApplInfo", "Case Details", blnCaseDetailVisible);
						res += AddShowTabCmd(TabDecorator+"tpApplInfo", "Reviews", blnReviewsVisible);
						res += AddShowTabCmd(TabDecorator+"tpApplInfo", "Inspections", blnInspectionsVisible);
						res += AddShowTabCmd(TabDecorator+"tpApplInfo", "Hearings", blnHearingsVisible);
						res += AddShowTabCmd(TabDecorator+"tpApplInfo", "Conditions", blnConditionsVisible);
						res += AddShowTabCmd(TabDecorator+"tpApplInfo", "Fees", blnFeesVisible);
						res += AddShowTabCmd(TabDecorator+"tpApplInfo", "Contacts", blnContactsVisible);
						res += AddShowTabCmd(TabDecorator+"tpApplInfo", "Sites", blnSitesVisible);
						res += AddShowTabCmd(TabDecorator+"tpApplInfo", "Employees", blnEmployeesVisible);
						res += AddShowTabCmd(TabDecorator+"tpApplInfo", "Related Records", blnRelatedRecordsVisible);
						res += AddShowTabCmd(TabDecorator+"tpApplInfo", "Logs", blnLogsVisible);
						res += AddShowTabCmd(TabDecorator+"tpApplInfo", "Attachments", blnAttachmentVisible);

						///show / hide the "Next, Previous" 
						res += SetAccessOnNextPrevious();
					}
				}
			}

			return res;
		}


        private Result AddInfoViewerTab(TabPane tp, string id, string title, string method, string icon, bool bShow)
		{
			// The returned Result is always Success. The result of the AddCommand call below is
			// not checked.
			Result res = Result.Success;
			// The same string serves as the control ID and the TabId. Method names the rule the
			// page runs, and Moniker ties the page to this applet type and the current instance.
			TabPage pg = new TabPage(id);
			pg.TabId = id;
			pg.Title = title;
			pg.Icon = icon;
			pg.AppletId = Context.InstanceId;
			pg.Method = method;
			pg.Moniker = "Welririx.CDR.CodeEnforcement.CaseViewerApplet";
			tp.Pages.Add(pg);
			// This is the title of the tab last stored in the client tab control. A page becomes
			// current only when its title equals this value, or equals m_defaultTabID when
			// UseDefaultTab is set.
			string currPg = GetControlValue<string>(this.TabDecorator + "tpApplInfo");
            if (this.UseDefaultTab)
            {
                currPg = m_defaultTabID;
            }
			if (currPg == title)
				tp.Current = pg;
			// A hidden tab is still added to tp.Pages and can still be made current. It is then
			// hidden by a queued CmdShowTab command, and visible tabs get no command. For example,
			// bShow false for "Fees" adds the page and queues a command that hides "Fees".
			if (!bShow)
			{
                Page.AddCommand(new CmdShowTab(this.TabDecorator + "tpApplInfo", title, bShow));
			}
			return res;
        }

		
		#region Initial Load
		
        /// <summary>
        /// disable key fields if Process State doesn't allow so
        /// </summary>
        /// <param name="loadingPage"></param>
        /// <returns></returns>
        private Result InitialLoadCheckConstraints(string loadingPage)
        {
            // This applies only when the header page is loading and the case has a process state
            // key above 1. The site controls and the contact controls are handled separately. A
            // ReadOnly constraint, or any value other than Mandatory or Hidden, leaves the
            // controls unchanged. The method always returns Success.
            Result res = Result.Success;
            ICase moCase = (ICase)CompList.GetByID(m_CASE);
            // There is no load call here, so ProcessState is read from the case as it already
            // stands in CompList.
            if (moCase != null)
            {
                if (moCase.ProcessState.ProcessStateKey > 1 && loadingPage == "CaseViewerHeader")
                {
                    //find the constraint of the Site INFO controls:
                    CDRConstraintsEnum constraint = GetConstraint(moCase.ProcessState.ProcessStateKey, CDRConstraintControlEnum.ApplicationCasesSiteControl);

                    if (constraint != CDRConstraintsEnum.ApplicationCheckConstraintReadOnly)
                    {
                        // Mandatory marks address, parcel, property and asset as required.
                        // ebLocation is not marked here, although the Hidden branch below hides
                        // it.
                        if (constraint == CDRConstraintsEnum.ApplicationCheckConstraintMandatory)
                        {
                            //Check for Site Constraint
                                EditBox eb5 = (EditBox)FindControl(GetDecoratedName("ebAddress"));
                                // Each control is looked up by its decorated name. A control that
                                // is absent from the loaded page is skipped instead of raising an
                                // error.
                                if (eb5 != null)
                                    eb5.Required = true;

                                EditBox eb6 = (EditBox)FindControl(GetDecoratedName("ebParcel"));
                                if (eb6 != null)
                                    eb6.Required = true;

                                EditBox eb7 = (EditBox)FindControl(GetDecoratedName("ebProperty"));
                                if (eb7 != null)
                                    eb7.Required = true;

                                EditBox eb13 = (EditBox)FindControl(GetDecoratedName("ebAsset"));
                                if (eb13 != null)
                                    eb13.Required = true;
                        }
                        else if (constraint == CDRConstraintsEnum.ApplicationCheckConstraintHidden)
                        {
                            //Check for Site Constraint
                            EditBox eb5 = (EditBox)FindControl(GetDecoratedName("ebAddress"));
                            if (eb5 != null)
                                eb5.Visible = false;

                            EditBox eb6 = (EditBox)FindControl(GetDecoratedName("ebParcel"));
                            if (eb6 != null)
                                eb6.Visible = false;

                            EditBox eb7 = (EditBox)FindControl(GetDecoratedName("ebProperty"));
                            if (eb7 != null)
                                eb7.Visible = false;

                            EditBox eb11 = (EditBox)FindControl(GetDecoratedName("ebLocation"));
                            if (eb11 != null)
                                eb11.Visible = false;

                            EditBox eb13 = (EditBox)FindControl(GetDecoratedName("ebAsset"));
                            if (eb13 != null)
                                eb13.Visible = false;
                        }
                    }

                    //find the constraint of the Applicant INFO controls:
                    constraint = GetConstraint(moCase.ProcessState.ProcessStateKey, CDRConstraintControlEnum.ApplicationCasesContactControl);

                    // The contact constraint is fetched separately from the site constraint, so
                    // the two groups of controls can get different treatment in the same process
                    // state.
                    if (constraint != CDRConstraintsEnum.ApplicationCheckConstraintReadOnly)
                    {
                        if (constraint == CDRConstraintsEnum.ApplicationCheckConstraintMandatory)
                        {
                             //Check for Contacts Constraint
                                EditBox eb1 = (EditBox)FindControl(GetDecoratedName("ebPrimaryContact"));
                                if (eb1 != null)
                                    eb1.Required = true;
                        }
                        else if (constraint == CDRConstraintsEnum.ApplicationCheckConstraintHidden)
                        {
                                //Check for Contacts Constraint
                                EditBox eb1 = (EditBox)FindControl(GetDecoratedName("ebPrimaryContact"));
                                // Hidden covers both the primary contact box and the primary
                                // applicant last name. Mandatory only makes the contact box
                                // required.
                                if (eb1 != null)
                                    eb1.Visible = false;

                                EditBox eb2 = (EditBox)FindControl(GetDecoratedName("ebPrimaryApplLastName"));
                                if (eb2 != null)
                                    eb2.Visible = false;
                        }
                    }

                }
            }
            return res;
        }       
		#endregion

        #region Child Applet Links

        /// <summary>
        /// this method is called when the user clicks on "View Asset Info" Hyperlink in "Sites" Tab
        /// </summary>
        /// <returns></returns>
        public Result OnAssetInfoViewer()
        {
            // The method returns Success with no action when the case is missing or has no asset
            // (key of 1 or less). The result of LoadByKey is not checked before Asset is read.
            Result res = Result.Success;
            int nAssetKey;

            ICase moCase = (ICase)CompList.GetByID(m_CASE);
            if (moCase != null)
            {
                if (!moCase.IsLoaded)
                    moCase.LoadByKey();
                nAssetKey = moCase.Asset.AssetKey;
                if (nAssetKey > 1)
                {
                    // When both linear bounds are 0 or less, the plain asset viewer opens. Any
                    // positive bound opens the roadway viewer with the range. For example, a range
                    // of 0 to 250 feet opens the roadway viewer.
                    if ((moCase.LinearFromFeet <= 0) && (moCase.LinearToFeet <= 0))
                        res = CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", null, moCase.Asset.AssetKey);
                    else
                        res = CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, moCase.Asset.AssetKey, moCase.LinearFromFeet, moCase.LinearToFeet, true);
                }
            }
            return res;
        }

        /// <summary>
        /// this method is called when the user clicks on "View Account Info" Hyperlink in Case info page
        /// </summary>
        /// <returns></returns>
        public Result OnManageAccount()
        {
            // An account key of 1 or less shows an info message and leaves res as Success. Only a
            // case missing from CompList yields an error Result.
            Result res = Result.Success;
            ICase moCase = (ICase)CompList.GetByID(m_CASE);
            if (moCase != null)
            {
                if (moCase.Application.Account > 1)
                    res = CallChildApplet("Welririx.Billing.AccountInformationViewerApplet", null, moCase.Application.Account);
                else
                    OpenMessageBox("No Account Available", CmdShowMessageBox.MessageBoxType.Info);
            }
            else
                res = new Result(this, (long)CustomResultCodes.ComponentFromCompListIsNull, ResultSeverity.Error, "Case came from CompList as null.");

            return res;
        }


        /// <summary>
        /// Disables the Map Drawer Button if the user has no right to view the map of the case
        /// </summary>
        /// <returns></returns>
        private Result SetAccessMapDrawerButton()
        {
            // The button state command is queued on every call. It disables the button whenever
            // the case is missing, has a key of 1 or less, or either access check fails.
            Result res = Result.Success;
            //Use Case Type and Status Code in Security String

            bool blnEnableControl = false;
            ICase moCase = (ICase)CompList.GetByID(m_CASE);
            if (moCase != null)
            {
                if (moCase.CaseKey > 1)
                {
                    // Both checks must pass. One path is keyed by case type and one by status
                    // code, and m_CASE is passed as one of the path segments in each.
                    blnEnableControl = CurrentUser.HasAccess("CDR", "Code Enforcement", "Case Types", moCase.CaseType.CaseType, m_CASE, "View Case", "View Map")
                                        && CurrentUser.HasAccess("CDR", "Code Enforcement", "Status Codes", m_CASE, "View Case", "View Map", "Status", moCase.CaseInfoStatus.Code);
                }
            }
            res += Page.AddCommand(new CmdSetInternalButtonDisabled("btnMapDrawer", !blnEnableControl));
            return res;

        }


        /// <summary>
        /// this method is call back method (from MapDrawer) after a Site is selected on the map
        /// </summary>
        /// <returns></returns>
        public Result OnSelectAssocSitesFromMapDrawer(ComponentList complist)
        {
            // The map drawer may return several components. Each becomes its own associated site
            // and is passed to OnAssocPopupClosed in its own call. A null entry shows a message
            // and the loop goes on with the next entry. The method always returns Success.
            Result res = Result.Success;

            //we need to loop in the component list because the map drawer can return more than 1 component.
            IDictionaryEnumerator enumerator = (IDictionaryEnumerator)complist.GetEnumerator();
            if (enumerator != null)
            {
                while (enumerator.MoveNext())
                {
                    // A fresh one-element array is built for each entry, because
                    // OnAssocPopupClosed receives the site as par[0].
                    object[] par = new object[1];
                    IComponent com = enumerator.Value as IComponent;
                    // A new associated-property component is created for every entry, including
                    // null ones, before the entry is checked.
                    IAssociatedProperty comp = NewComponent<IAssociatedProperty>();

                    if (com != null)
                    {
                        // The checks run in order, and the first matching interface sets both the
                        // key and the site Type. A component that matches none of them is still
                        // passed on with neither set.
                        if (com is Welririx.Property.IAddress)
                        {
                            comp.Address.AddressKey = ((Welririx.Property.IAddress)com).AddressKey;
                            comp.Type = ApplicationSiteOption.Address;
                        }
                        else if (com is Welririx.Property.IParcel)
                        {
                            comp.Parcel.ParcelKey = ((Welririx.Property.IParcel)com).ParcelKey;
                            comp.Type = ApplicationSiteOption.Parcel;
                        }
                        else if (com is Welririx.Property.IPropertyInformation)
                        {
                            comp.Property.PropertyKey = ((Welririx.Property.IPropertyInformation)com).PropertyKey;
                            comp.Type = ApplicationSiteOption.Property;
                        }
                        else if (com is Welririx.AssetManagement.IAsset)
                        {
                            comp.Asset.AssetKey = ((Welririx.AssetManagement.IAsset)com).AssetKey;
                            comp.Type = ApplicationSiteOption.Asset;
                        }
                        par[0] = comp;
                        OnAssocPopupClosed(par);
                    }
                    else
                        OpenMessageBox("Unable to get UseApplication from the CompList.");   //adding message for unexpected situation.
                }
            }
            return res;
        }


        #endregion

        #region Process States
        /// <summary>
        /// this method is called when the user clicks on "Change Process State" action button
        /// </summary>
        /// <returns></returns>
        public Result OnSupervisorOverride()
        {
            // A supervisor override is offered only for a saved case (key above 1) that has a next
            // process state and is not in a completed state. OnCaseReload is passed as the
            // callback so the viewer can reload the case afterwards. Otherwise a localized message
            // is shown.
            Result res = Result.Success;
            ICase moCase = (ICase)CompList.GetByID(m_CASE);
            if (moCase != null)
            {
                if (moCase.CaseKey > 1)
                {
                    ICaseProcessState moNextProcessState;
                    // This Result is replaced by the later CallChildApplet or OpenMessageBox
                    // result, so a failure here only shows up as a null moNextProcessState.
                    res = moCase.GetNextProcessState(out moNextProcessState);
                    if (moNextProcessState != null && !moCase.ProcessState.IsCompletedProcessState)
                    {
                        res = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseSupervisorOverrideApplet", new Welririx.UI.Web.Events.EventDelegate(OnCaseReload), moCase.CaseKey);
                    }
                    else
                    {
                        string msg = "";
                        msg = LoadLocalString("OverrideNextStateNotAvailable");
                        res = OpenMessageBox(msg);
                    }
                }
            }
            return res;
        }

		/// <summary>
		/// The base-class reload hook is routed to the case reload with the same keys.
		/// </summary>
		public override Result OnApplicationReload(params object[] keys)
		{
			return OnCaseReload(keys);
		}




		#endregion

        #region Cloned call like:

		/// <summary>
		/// The base class gets the case's underlying application, or null when the case is not in
		/// CompList.
		/// </summary>
		protected override IApplication GetCDRApplicationObject()
		{
			ICase moApp = (ICase)CompList.GetByID(m_CASE);
			if (moApp != null)
			{
				return (moApp.Application);
			}
			return null;
		}

        /// <summary>
        /// Tab access for the base class is decided by case type rather than application type.
        /// </summary>
        protected override Result SetAccessFromApType(TabPane tp)
		{
			return SetAccessFromCaseType(tp);
		}
		#endregion Cloned call
        
    }
}
