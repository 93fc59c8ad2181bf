/*
 * Drives a tabbed viewer for a single code enforcement case. The case business object and its
 * related collections live in CompList under fixed component IDs. The case is loaded from a
 * numeric key or a case ID, the viewer window is opened, and each tab's user control is loaded
 * only when its Rule_swp handler runs. Action-menu handlers open child applets with the case key,
 * and their return handlers reload the case through ReloadApplication, which pushes it to the
 * child applets. Grid handlers read rows the client posted to add, change or delete conditions,
 * details, associated properties, linked service requests and parent/child links. Menu items,
 * grids and tabs are shown or hidden from the user's rights under a path built from the case type,
 * and this is recomputed only when the case type changes.
 */
using System;
using System.Web.UI;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.AccessControl;
using Welririx.Resources;
using Welririx.Property;
using Welririx.CDR;
using Welririx.CRM;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.CodeEnforcement
{


	/// <summary>
	/// Shared state between postbacks is kept in applet state values (CaseKey, CurrentCaseType,
	/// KeyFromPopup, BoolOnParentTab, IsAddNotUpdate) and in one session entry per instance for
	/// popup sources, so handlers here rely on earlier handlers having stored them.
	/// </summary>
	public class CodeEnforcementInfoViewerApplet : Welririx.UI.Web.InfoViewerApplet
	{
		/// <summary>
		/// Component ID of the case object in CompList; nearly every handler fetches the case with
		/// GetByID(m_CASE), and InitInfoViewer and the navigation page collection use the same ID,
		/// so it must match the ID used in SetDefaultValues.
		/// </summary>
		private const string m_CASE = "Case";
		private const string m_TMPL = "TemplateSetup";
		/// <summary>
		/// Action code for adding: GetGridCellData reads AddedRows for it,
		/// CheckBeforeAddOrUpdateCondition stamps added and applied fields, and OnConditionAdd
		/// passes it to the condition dialog.
		/// </summary>
		private const int m_nActionAdd = 1;
		/// <summary>
		/// Action code for updating: DoAddOrUpdateCondition loads the stored condition and calls
		/// UpdateCondition only for this value, while GetGridCellData treats every value other than
		/// 1 as an update and reads UpdatedRows.
		/// </summary>
		private const int m_nActionUpd = 2;
		/// <summary>
		/// Viewer page address; stays empty until SetDefaultValues loads the code enforcement
		/// template setup, so InitView opens an empty address if that load failed.
		/// </summary>
		private string m_PageURL = "";
		/// <summary>
		/// Property tab control address, set together with m_PageURL and only when the template
		/// setup loads.
		/// </summary>
		private string m_PropertyTabURL = "";
		
		/// <summary>
		/// State key holding true when ConditionPopupClosed wrote a popup-picked condition type key
		/// into the grid; SetDefaultValues starts it at false, and CheckBeforeAddOrUpdateCondition
		/// casts it to bool to decide whether the popup key or the key found by code wins.
		/// </summary>
		private const string m_KeyFromPopup = "KeyFromPopup";
		/// <summary>
		/// Component ID of the single parent/child relationship object that the relationship
		/// editors fill, load and save.
		/// </summary>
		private const string m_Relationship = "ParentChildRelationship";
		/// <summary>
		/// State key set true by OnParentAdd and OnChildAdd and false by the update openers;
		/// OnParentChildSave casts it to bool, so it must be set before a save arrives.
		/// </summary>
		private const string m_IsAddNotUpdate = "IsAddNotUpdate";
		/// <summary>
		/// State key set true once the parent/child tab has been filled; the previous and next
		/// handlers then rebuild the grid titles for the newly shown case.
		/// </summary>
		private const string m_OnParentTab = "BoolOnParentTab";

		/// <summary>
		/// Component ID of the collection of links between the case's application and service
		/// requests; it must be reloaded before the m_SRCOL collection, which is rebuilt from it.
		/// </summary>
		protected const string m_APSRCOL = "ApplicationServiceRequest";
		protected const string m_SRCOL = "ServiceRequest";
		/// <summary>
		/// Grid ID suffix of the linked service request grid; the full control name is found by
		/// suffix match with GetGridName or by decoration with GetDecoratedName.
		/// </summary>
		private const string m_SR_GRID_ID = "gdServiceRequest";

		/// <summary>
		/// Returns the address set by SetDefaultValues; empty before that call or when the template
		/// setup failed to load.
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				return this.m_PageURL;
			}
		}

		protected string PropertyTabURL
		{
			get
			{
				return this.m_PropertyTabURL;
			}
		}

		/// <summary>
		/// Session key unique to this applet instance under which a popup's launching control ID is
		/// saved; ConditionPopupClosed and PopupClosed read it to write the pick back into that
		/// control and then remove it.
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				return this.VContext.InstanceId + "_SOURCE";
			}
		}

		protected string CurrentCaseType
		{
			// Never returns null: a missing state value yields String.Empty, so
			// SetAccessFromCaseType treats an empty stored value as different from any non-empty
			// case type.
			get { return GetStateValue("CurrentCaseType") == null ? String.Empty : (string)GetStateValue("CurrentCaseType"); }
			set { this.SaveStateValue("CurrentCaseType", value); }
		}

		#region Access Path

		/// <summary>
		/// Returns the current access path, or null if not defined.
		/// </summary>
		public string BaseAccessPath
		{
			get
			{
				// The path is built from the loaded case's type; for a case type named "ABC" it
				// reads "CDR/Code Enforcement/Case Types/ABC/Case/View Case/", the same prefix the
				// access methods below use for every right.
				ICase compobj = (ICase)this.CompList.GetByID(m_CASE);
				if (compobj != null)
				{
					return "CDR/Code Enforcement/Case Types/" + compobj.CaseType.CaseType + "/Case/View Case/";
				}
				return null;
			}
		}

		#endregion

		#region InitView

		/// <summary>
		/// Opens the viewer in a fixed 800 by 636 window at m_PageURL; the case must already be in
		/// CompList, as the keyed InitView overloads ensure.
		/// </summary>
		public override Result InitView()
		{
			Result result = Result.Success;
			result = base.OpenWindow(this.m_PageURL, 800, 636);
			return result;
		}

		#region InitialLoad
		/// <summary>
		/// base.InitialLoad is called when InitView(object objKey) is called, and requires the objkey parameter to do the intial load
		/// so you cannot call base.InitialLoad() or the component will have a NoDataFound code exception
		/// </summary>
		/// <returns></returns>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			// Marker read by InitialLoad(string): while it is set, that overload skips
			// SetAccessOnTabSwap, because this method applies access itself through
			// SetAccessFromCaseType.
			this.SaveStateValue("InOriginalInitialLoad", true);

			// The cast gives null when the hosting page is not the case viewer, in which case no
			// tab page is bound here.
			CodeEnforcementInfoViewer page = this.VContext.Page as CodeEnforcementInfoViewer;
			if (page != null)
			{
				TabPane activeTabPane = (TabPane)page.FindControl("tpCaseInfo");
				
				foreach (Control c in activeTabPane.Controls)
				{
					TabPage tabPage = c as TabPage;

					// Only tab pages whose Moniker names this applet are bound to this instance's
					// ID; of those, only the case description tab has its control loaded here, and
					// the others are left for their Rule_swp handlers.
					if (tabPage.Moniker == "Welririx.CDR.CodeEnforcement.CodeEnforcementInfoViewerApplet")
					{
						tabPage.AppletId = this.VContext.InstanceId;

						switch (tabPage.Method)
						{
							case "Rule_swpCaseDescription":
								result = tabPage.LoadContent(PagePath + "/CodeEnforcementInfoViewerTabCaseDesc.ascx");
								break;

							default:
								break;
						}
					}
				}
			}

			// The base load and the case-type access pass run only when the current view page
			// address contains the viewer page name; its result replaces any result from loading
			// the description tab above.
			if (base.Page.ViewPage.IndexOf("CodeEnforcementInfoViewer.aspx") != -1)
			{
				result = base.InitialLoad();
				result += SetAccessFromCaseType();
			}
			
			// Cleared on every path so later tab swaps through InitialLoad(string) apply grid
			// access again.
			this.ClearStateValue("InOriginalInitialLoad");
			return result;
		}

		protected override Result InitialLoad(string id)
		{
            //must call it in order to set c t # property and clear all child applets
            Result result = Result.Success;
            // The base result is combined with the access result rather than replaced, so a
            // failure from either is reported.
            result += base.InitialLoad(id);

            // Absent marker means this call came from a tab swap and not from the parameterless
            // InitialLoad, so grid access is applied to the newly loaded tab's controls.
            if (base.GetStateValue("InOriginalInitialLoad") == null)
            {
            result += SetAccessOnTabSwap();
            }
            
            return result;
		}
		#endregion

		#region InitView(object objKey)
		/// <summary>
		/// inits the view with a key object
		/// </summary>
		/// <param name="objKey">an int key or a string paramater</param>
		/// <returns></returns>
		public override Result InitView(object objKey)
		{
			Result result = Result.Success;

			// The key may arrive wrapped in an array and as text; a string such as "42" is parsed
			// to the int 42 so the unboxing cast below succeeds, and non-numeric text makes
			// int.Parse throw.
			objKey = UnwrapArray(objKey);
			if (objKey is string) objKey = int.Parse(objKey as string);
			//1. call the InitInfoViewer with the primary key and the component id, (used for navigation)
			base.InitInfoViewer(objKey, m_CASE);

			//2. this is the primary key for the case
			int lCaseKey = (int) objKey;

			//saves the case key state value to be restored when action buttons need it
			this.SaveStateValue("CaseKey", lCaseKey);

			//3. Load the business object		
			ICase applicationObject = (ICase)this.CompList.GetByID(m_CASE);
			// LoadByKey's result is replaced by InitView's result below, so the window opens and
			// its result is returned whether or not the case was found.
			applicationObject.CaseKey = lCaseKey;
			result = applicationObject.LoadByKey();

			//4. open the viewer window
			result = InitView();
			return result;
		}

        /// <summary>
        /// Chosen by the compiler for arguments typed as string: loads the case by its ID through
        /// LoadByID instead of parsing a numeric key, which is what InitView(object) does with
        /// string content.
        /// </summary>
        public Result InitView(string sAPNo)
        {
            Result res = Result.Success;
            IComponent cApplication = this.CompList.GetByID(m_CASE);
            cApplication.PrimaryKey = sAPNo;
            cApplication.LoadByID();
            // The numeric key is taken from the loaded case so handlers that read CaseKey from
            // state, such as the service request reloads, see the same case.
            this.SaveStateValue("CaseKey", ((ICase)cApplication).CaseKey);
            res = InitView();
            return res;
        }
		#endregion

		#region InfoPreviousButtonClicked
		/// <summary>
		/// Navigation handler: when val holds a case key, the key is stored and both service
		/// request collections are rebuilt for that case before the base navigation runs; grid
		/// titles are rebuilt if the parent/child tab was visited, and access is recomputed, which
		/// does nothing unless the case type changed.
		/// </summary>
		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			Result res = Result.Success;
			try
			{
				if (val != null)
				{
					if (val.ToString().Length > 0)
					{
						// val must be a boxed int; any other type throws here and the catch shows
						// an error box and returns the last result.
						int caseKey = (int)val;
						this.SaveStateValue("CaseKey", val);
						
						// display the new application's list of service requests.
						res = ReloadApplicationServiceRequestCollection();
						if (res.IsSuccess)
						{
							res = ReloadServiceRequestCollection();
						}
					}

					// An empty val skips the collection reload but still runs the base navigation.
					if (res.IsSuccess)
					{
						res = base.InfoPreviousButtonClicked(val, windowClosed);

						// The null check comes first because the state value exists only after
						// Rule_swpParentChild has run.
						if (GetStateValue(m_OnParentTab) != null && (bool)GetStateValue(m_OnParentTab) == true)
						{
							res += SetParentChildGridTitles();
						}

						// resetting CaseType
						res += SetAccessFromCaseType();
					}
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return res;
		}

		#endregion

		#region InfoNextButtonClicked
		/// <summary>
		/// Same sequence as InfoPreviousButtonClicked, with the base next navigation in place of
		/// the previous one.
		/// </summary>
		public override Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			Result res = Result.Success;
			try
			{
				if (val != null)
				{
					if (val.ToString().Length > 0)
					{
						int caseKey = (int)val;
						this.SaveStateValue("CaseKey", val);

						// display the new application's list of service requests.
						res = ReloadApplicationServiceRequestCollection();
						if (res.IsSuccess)
						{
							res = ReloadServiceRequestCollection();
						}
					}

					if (res.IsSuccess)
					{
						res = base.InfoNextButtonClicked(val, windowClosed);

						if (GetStateValue(m_OnParentTab) != null && (bool)GetStateValue(m_OnParentTab) == true)
						{
							res += SetParentChildGridTitles();
						}

						// resetting CaseType
						res += SetAccessFromCaseType();
					}
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return res;
		}
		#endregion

		#region SetDefaultValues
		protected override Result SetDefaultValues()
		{
			// The component list is rebuilt only when the base defaults succeed; on failure the
			// base result is returned unchanged.
			Result result = base.SetDefaultValues();

			if (result.IsSuccess)
			{
				// Starts the popup flag at false so CheckBeforeAddOrUpdateCondition can cast it to
				// bool before any popup has been used.
				this.SaveStateValue(m_KeyFromPopup, false);

				if (this.CompList != null)
				{
					// Clearing first means repeated calls do not leave duplicate or stale
					// components under the same IDs.
					this.CompList.Clear();
				}

				// Registers the four components every handler fetches by ID: the case, the
				// relationship being edited, the application service request links and the service
				// requests.
				this.CompList.Add("Welririx.CDR.CodeEnforcement.Case", m_CASE);
                this.CompList.Add("Welririx.CDR.CodeEnforcement.ParentChildRelationship", m_Relationship);
                this.CompList.Add("Welririx.CDR.ApplicationServiceRequestCollection", m_APSRCOL);
                this.CompList.Add("Welririx.CRM.ServiceRequestCollection", m_SRCOL);

				// The template setup is a separate component, not added to CompList, used only to
				// decide whether the page addresses are set.
				ITemplateSetup template = (ITemplateSetup)base.NewComponent("Welririx.CDR.TemplateSetup", base.Context.CurrentUser);
				
				if (template != null)
				{
					template.PrimaryKey = CDRProductFamily.CodeEnforcement;
					// On a failed load this result is returned and both page addresses stay empty.
					result = template.LoadByKey();

					if (result.IsSuccess)
					{
						this.m_PageURL = PagePath + "/CodeEnforcementInfoViewer.aspx";
						this.m_PropertyTabURL = PagePath + "/CodeEnforcementInfoViewerTabProperty.ascx";
					}
				}
			}

			return result;
		}
		#endregion

		#region CleanUpStateSettings
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			// Clears every state key this applet sets except IsAddNotUpdate, which the
			// relationship save and close handlers clear themselves; clearing CurrentCaseType
			// forces the next load to reapply access.
			this.ClearStateValue(m_KeyFromPopup);
			this.ClearStateValue("CaseKey");
			this.ClearStateValue("CurrentCaseType");
            this.ClearStateValue(m_OnParentTab);
		}
		#endregion

		#region GetMainBusObjPageCollection()
		/// <summary>
		/// Returns an array of Info Viewer pages for navigation
		/// </summary>
		/// <param name="BusObjColl"></param>
		/// <returns></returns>
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			// One navigation entry: the viewer page bound to the case component, so record
			// navigation moves between cases only.
			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add(new BusObjPageItem("CodeEnforcementInfoViewer.aspx", "Welririx.CDR.CodeEnforcement.Case", m_CASE));

			return Result.Success;
		}
		#endregion

		#endregion

		#region Rule_ Methods

		#region Rule_swpCaseDetails
		//****************************
		/// <summary>
		/// handles the click event for the tab pane for view case details
		/// </summary>
		/// <param name="keys">it is expecting a DataKey key</param>
		/// <returns></returns>
		public Result Rule_swpCaseDetails(params object[] keys)
		{
			Result res = Result.Success;

			// The first key is cast to string and passed to FillTab with the source control ID and
			// the control path; an empty key array throws at the indexer.
			res = this.FillTab(VContext.SourceID, (string)keys[0], PagePath + "/CaseViewerDetails.ascx");
			return res;
		}
		#endregion Rule_swpCaseDetails

		#region Rule_swpProperty
		public Result Rule_swpProperty(params object[] keys)
		{
			Result res = Result.Success;

			// Builds the same path that SetDefaultValues stores in m_PropertyTabURL, but does not
			// depend on the template setup having loaded.
			res = this.FillTab(VContext.SourceID, (string)keys[0], PagePath + "/CodeEnforcementInfoViewerTabProperty.ascx");
			return res;
		}
		#endregion Rule_swpProperty

		#region Rule_swpContacts
		public Result Rule_swpContacts(params object[] keys)
		{
			Result res = Result.Success;

			res = this.FillTab(VContext.SourceID, (string)keys[0], PagePath + "/CodeEnforcementInfoViewerTabContacts.ascx");
			return res;
		}
		#endregion Rule_swpContacts

		#region Rule_swpFees
		public Result Rule_swpFees(params object[] keys)
		{
			Result res = Result.Success;

			res = this.FillTab(VContext.SourceID, (string)keys[0], PagePath + "/CodeEnforcementInfoViewerTabFees.ascx");
			return res;
		}
		#endregion Rule_swpFees

		#region Rule_swpStatus
		public Result Rule_swpStatus(params object[] keys)
		{
			Result res = Result.Success;

			res = this.FillTab(VContext.SourceID, (string)keys[0], PagePath + "/CodeEnforcementInfoViewerTabStatus.ascx");
			return res;
		}
		#endregion Rule_swpStatus

		#region Rule_swpActivities
		public Result Rule_swpActivities(params object[] keys)
		{
			Result res = Result.Success;

			res = this.FillTab(VContext.SourceID, (string)keys[0], PagePath + "/CodeEnforcementInfoViewerTabActivities.ascx");
			return res;
		}
		#endregion Rule_swpActivities

		#region Rule_swpSupplementary
		public Result Rule_swpSupplementary(params object[] keys)
		{
			Result res = Result.Success;

			res = this.FillTab(VContext.SourceID, (string)keys[0], PagePath + "/CodeEnforcementInfoViewerTabMisc.ascx");
			return res;
		}
		#endregion Rule_swpSupplementary

		#region Rule_swpAttachments
		public Result Rule_swpAttachments(params object[] keys)
		{
			Result res = Result.Success;

			res = this.FillTab(VContext.SourceID, (string)keys[0], PagePath + "/CodeEnforcementInfoViewerTabAttachments.ascx");
			return res;
		}
		#endregion

		#region Rule_swpLinkSR
		public Result Rule_swpLinkSR(params object[] keys)
		{
			Result res = Result.Success;

			// Loads the linked service requests tab control; the collections are rebuilt only if
			// the tab fill succeeds.
			res = this.FillTab(VContext.SourceID, (string)keys[0], PagePath + "/CodeEnforcementInfoViewerTabLinkSR.ascx");

			if ( res.IsSuccess)
			{
				// The application link collection is reloaded first because
				// ReloadServiceRequestCollection builds the service request list from it.
				res = ReloadApplicationServiceRequestCollection();
				if (res.IsSuccess)
				{
					res = ReloadServiceRequestCollection();
				}
			}
			
			return res;
		}
		#endregion

		#region Rule_swpCodeViolations
		public Result Rule_swpCodeViolations(params object[] keys)
		{
			Result res = Result.Success;

			res = this.FillTab(VContext.SourceID, (string)keys[0], PagePath + "/CodeEnforcementInfoViewerTabCodeViols.ascx");
			return res;
		}
		#endregion Rule_swpCodeViolations

		#region swpParentChild
		public Result Rule_swpParentChild(params object[] keys)
		{
			Result res = Result.Success;
			ICase curCase = (ICase)this.CompList.GetByID(m_CASE);

			// Recording that this tab was shown makes the previous and next handlers rebuild the
			// grid titles for the newly shown case.
			this.SaveStateValue(m_OnParentTab, true);

			res = this.FillTab(VContext.SourceID, (string)keys[0], PagePath + "/CodeEnforcementInfoViewerTabParentChild.ascx");
			// Its result is not folded into res, so a title failure does not fail the tab fill.
			this.SetParentChildGridTitles();

			return res;
		}
		#endregion

		#endregion

		#region Applet Specific Methods

		#region RefreshAssocPropGrid
		public Result RefreshAssocPropGrid()
		{
			// Starts as NoDataFound and becomes Success only when a control value whose key
			// contains "grAssocProp" is a GridState and has been refreshed.
			Result result = Result.NoDataFound;
			object control = GetControlValueContaining("grAssocProp");
			if (control is GridState)
			{
				((GridState)control).Refresh(true);
				result = Result.Success;
			}
	
			return result;
		}
		#endregion RefreshAssocPropGrid

		#region OnFillAssociatedProperties
		public Result OnFillAssociatedProperties()
		{
			Result result = Result.Success;
		
			// Rebuilds the case's associated properties; a missing case leaves result as Success
			// and only the grid refresh below runs.
			ICase objCase = (ICase)this.CompList.GetByID(m_CASE);
			if (objCase!=null)
			{
				string sSite = (string)base.GetControlValue("ddbSiteType");
		
				// When the site type dropdown reads exactly "address", each child delegate except
				// enhanced ones is validated and its primary key copied into the case property
				// named by its Bind path.
				if (sSite == "address")
				{
					foreach (VisualDelegate vd in this.ChildDelegates)
					{
						// Don't fill out the ID of an EnhancedVisualDelegate
						if (vd is EnhancedVisualDelegate) continue;
			
						result = VisualApplet.CallEventProc(vd.AppletID, vd.Moniker, "OnValidate", 
							this.VContext.Data, null, this.VContext.Page, null);
		
						// Stops at the first failed validation or application-severity result,
						// which then skips the fill and is handled below.
						if (result.HasFailed || result.Severity==ResultSeverity.Application)
							break;													
	
						// Only delegates with a non-empty Bind path write back; the value written
						// is the delegate's PrimaryKey property.
						if (vd.Bind != null && vd.Bind.Length > 0)
							this.SetComponentProperty(vd.Bind, GetDelegateProperty(vd, "PrimaryKey"));												
					}
				}
		
				// turn off autoload before refreshing the associated properties
				objCase.AssociatedProperties.AutoLoad = false;
	
				objCase.ProcessCollectionsRecursively = true;
				
				// The fill runs only if every delegate validated.
				if ( result.IsSuccess )
                    result = objCase.FillAssociatedProperties();
			}
			
			// Two failure descriptions are matched character for character and turned into a
			// message box with a Success result; any other failure text is returned unchanged and
			// the grid is not refreshed.
			if (result.IsSuccess)
			{
				this.RefreshAssocPropGrid();
			}
			else if (result.Description.Equals("No primary sites found. Unable to load associated properties."))
			{
				base.OpenMessageBox(result.Description);
				result = Result.Success;
			}
			else if (result.Description.Equals("More than one primary site found. Unable to load associated properties."))
			{
				base.OpenMessageBox(result.Description);
				result = Result.Success;				
			}

			return result;
		}
		#endregion OnFillAssociatedProperties

		#region OnAssocPropDelete
		public Result OnAssocPropDelete()
		{
			Result result = Result.Success;
	
			// Applies the rows the user deleted in the associated property grid; the grid is
			// refreshed on every path, and the result returned is that of the last delete
			// attempted.
			ICase objCase = (ICase)this.CompList.GetByID(m_CASE);
	
			if ( objCase != null )
			{
				IAssociatedProperty objAssocProp;
	
				// A missing control value casts to null and gives the message below; a value that
				// is present but is not a GridState makes the cast throw.
				GridState gs = (GridState)GetControlValueContaining("grAssocProp");
				if (gs != null)
				{					
					// Check to see if the object is in the database
					objCase.CheckInDatabase();

					// IsLoaded, read right after CheckInDatabase, chooses between deleting each
					// association from storage and only removing it from the in-memory collection
					// of an unsaved case.
					if (objCase.IsLoaded)
					{				
						foreach (int nKey in gs.DeletedKeys)
						{				
							// One new component per deleted key, because each delete is issued by
							// the association object itself using only its key.
							objAssocProp = (IAssociatedProperty)NewComponent("Welririx.CDR.CodeEnforcement.AssociatedProperty");
			
							objAssocProp.AssociatedPropertyKey = nKey; 
			
							result = objAssocProp.DeleteAssociatedProperty();

							if (result.IsSuccess)
							{
								// The collection is cleared and reloaded after each successful
								// delete so it matches storage before the next key is processed.
								objCase.AssociatedProperties.Clear();
								objCase.AssociatedProperties.Case = objCase.CaseKey;
								objCase.AssociatedProperties.Load();
							}
						}
					} // in database
					else
					{
						foreach (int nKey in gs.DeletedKeys)
						{				
							// For an unsaved case nothing is stored yet, so removing the key from
							// the collection is enough.
							objCase.AssociatedProperties.RemoveByKey(nKey);
						} // not in database
					} 
				}
				else
				{
					OpenMessageBox("Could not get GridState.");
				} // grid is null
			} // obj is null
			else
			{
				OpenMessageBox("Could not get Case from CompList.");
			} // Case is null
	
			this.RefreshAssocPropGrid();	
	
			return result;
		}
		#endregion OnAssocPropDelete

		#region OnAssocPropAdd
		public Result OnAssocPropAdd()
		{
			Result result = Result.Success;
	
			// Opens the site selection popup; OnAssocPopupClosed receives what the user picked.
			result = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseAssociatedPropertySelectApplet", new EventDelegate(this.OnAssocPopupClosed), null);
	
			return result;
		}
		#endregion OnAssocPropAdd
		
		#region OnAssocPopupClosed
		/// <summary>
		/// Return handler for the site selection popup. The key of the picked parcel, property or
		/// address is taken by its Type, with any type other than parcel or property treated as an
		/// address. The site is linked to the case unless the case reports it as a duplicate: a
		/// saved case stores the link and reloads its collection, while an unsaved case gets it
		/// added in memory with a locally numbered key.
		/// </summary>
		public Result OnAssocPopupClosed(params object[] obj)
		{
			Result result = Result.Success;
	
			if (obj.Length > 0)
			{
				// obj[0] must be an IAssociatedProperty; an empty argument list returns Success
				// with no change.
				IAssociatedProperty picked = (IAssociatedProperty)obj[0];
				int nKey;
				string caller;
				if (picked.Type == ApplicationSiteOption.Parcel)
				{
					nKey = picked.Parcel.ParcelKey;
					caller = "parcel";
				}
				else if (picked.Type == ApplicationSiteOption.Property)
				{
					nKey = picked.Property.PropertyKey;
					caller = "property";
				}
				else
				{
					nKey = picked.Address.AddressKey;
					caller = "address";
				}
				// Keys of 0 or 1 are skipped without a message, so nothing is linked and the grid
				// is not refreshed.
				if ( nKey > 1 )
				{
					ICase objCase = (ICase)this.CompList.GetByID(m_CASE);
					if (objCase!=null)
					{
                        // Check to see if the object is in the database
                        objCase.CheckInDatabase();
					
						if (objCase.IsLoaded)
						{
							IAssociatedProperty objAssocProp = (IAssociatedProperty)NewComponent("Welririx.CDR.CodeEnforcement.AssociatedProperty");
							if (objAssocProp != null)
							{
								if (caller.Equals("address"))
								{
									objAssocProp.Type = ApplicationSiteOption.Address;
									objAssocProp.Address.AddressKey = nKey;
									objAssocProp.Case.CaseKey = objCase.CaseKey;
								
									// isAssocPropADuplicate returning NoDataFound means no
									// existing link to this site, so only then is the association
									// stored.
									if (objCase.isAssocPropADuplicate(objAssocProp).IsNoDataFound)
											result = objAssocProp.AddAssociatedProperty();
									else
										OpenMessageBox("Unable to add an association because the site is already linked or associated with this Case.");
								}							
							
								// caller holds one of three values, so only one of these three
								// blocks does any work; the IsSuccess test has no effect because
								// result is still Success at this point.
								if (result.IsSuccess && caller.Equals("parcel"))
								{
									objAssocProp.Type = ApplicationSiteOption.Parcel;
									objAssocProp.Parcel.ParcelKey = nKey;
									objAssocProp.Case.CaseKey = objCase.CaseKey;
								
									if (objCase.isAssocPropADuplicate(objAssocProp).IsNoDataFound)
											result = objAssocProp.AddAssociatedProperty();
									else
										OpenMessageBox("Unable to add an association because the site is already linked or associated with this Case.");
								}
							
								if (result.IsSuccess && caller.Equals("property"))
								{
									objAssocProp.Type = ApplicationSiteOption.Property;
									objAssocProp.Property.PropertyKey = nKey;
									objAssocProp.Case.CaseKey = objCase.CaseKey;

									if (objCase.isAssocPropADuplicate(objAssocProp).IsNoDataFound)
											result = objAssocProp.AddAssociatedProperty();
									else
										OpenMessageBox("Unable to add an association because the site is already linked or associated with this Case.");
								}															
							}
							else OpenMessageBox("Unable to create Associated Property Component.");
				
							// The collection is reloaded even when the component could not be
							// created or the add was refused, so it always reflects storage.
							objCase.AssociatedProperties.Clear();
							objCase.AssociatedProperties.Case = objCase.CaseKey;
							objCase.AssociatedProperties.Load();
						}
						else  // Case object is not in DB
						{
							IAssociatedProperty objAssocProp = (IAssociatedProperty)NewComponent("Welririx.CDR.CodeEnforcement.AssociatedProperty");
				
							if ( objAssocProp != null )
							{
                                // Temporary key for an unsaved case: one more than the key of the
                                // last item in the collection, or 1 when the collection is empty.
                                // If the last item has key 3, the new one gets 4.
                                int i = 0;
                                if (objCase.AssociatedProperties.Count != 0)
                                    i = ((IAssociatedProperty)objCase.AssociatedProperties[objCase.AssociatedProperties.Count - 1]).AssociatedPropertyKey + 1;
                                else
                                    i = 1;

                                objAssocProp.AssociatedPropertyKey = i;

								if (caller.Equals("address"))
								{
									objAssocProp.Type = ApplicationSiteOption.Address;
									objAssocProp.Address.AddressKey = nKey;

									if (objCase.isAssocPropADuplicate(objAssocProp).IsNoDataFound)
									objCase.AssociatedProperties.Add(objAssocProp);
									else
									OpenMessageBox("Unable to add an association because the site is already linked or associated with this Case.");
								}

								if (caller.Equals("parcel"))
								{
									objAssocProp.Type = ApplicationSiteOption.Parcel;
									objAssocProp.Parcel.ParcelKey = nKey;
									
									if (objCase.isAssocPropADuplicate(objAssocProp).IsNoDataFound)
									objCase.AssociatedProperties.Add(objAssocProp);
									else
									OpenMessageBox("Unable to add an association because the site is already linked or associated with this Case.");
								}
							
								if (caller.Equals("property"))
								{
									objAssocProp.Type = ApplicationSiteOption.Property;
									objAssocProp.Property.PropertyKey = nKey;
									
									if (objCase.isAssocPropADuplicate(objAssocProp).IsNoDataFound)
									objCase.AssociatedProperties.Add(objAssocProp);
									else
									OpenMessageBox("Unable to add an association because the site is already linked or associated with this Case.");
								}
							}
						}
						// Runs for both saved and unsaved cases once the case was found.
						RefreshAssocPropGrid();
					}
					else OpenMessageBox("Unable to get Case from CompList.");
				}
			}
			return result;
		}
		#endregion OnAssocPopupClosed

		#region OnFeeAddRow
		public Result OnFeeAddRow()
		{
			Result res = Result.Success;

			ICase objCase = (ICase)this.CompList.GetByID(m_CASE);
			
			// Fees are added only to a case with a key above 1; the fee dialog receives the key
			// and reports back to OnFeeCreateReturn.
			if (objCase!=null && objCase.CaseKey>1)
			{
				res = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeCreateApplet", new EventDelegate(this.OnFeeCreateReturn), objCase.CaseKey);
			}
			return res;
		}
		#endregion OnFeeAddRow

		#region OnFeeCreateReturn
		public Result OnFeeCreateReturn(params object[] keys)
		{
			// Shared return handler for the fee and payment dialogs.
			Result res = Result.Success;
			string result = "";
		
			// Catch for missing keys on cancel of CaseFeeCreatePopup 
			if (keys == null || keys.Length == 0)
				return res;
			// A first argument whose text is "Close" means the dialog was closed without a change,
			// and no reload happens.
			result = keys[0].ToString();
			if (result.CompareTo("Close") == 0)
				return res;

			ICase objCase = (ICase)this.CompList.GetByID(m_CASE);
			// The reload depends on the case's Application key being above 1, not on the case key.
			if (objCase!=null && objCase.Application.ApplicationKey>1)
			{
				ReloadApplication();
			}
		
			return res;
		}
		#endregion OnFeeCreateReturn

		#region CheckBeforeAddOrUpdateCondition()
		/// <summary>
		/// Prepares a condition before it is added or updated, returning false only when the
		/// condition type cannot be found for the case's type. It stamps approval when a code is
		/// present and new or changed, and stamps added and applied fields or last-modified fields
		/// depending on nAction. It also settles the condition type key and copies the type's
		/// supervisor flag.
		/// </summary>
		private bool CheckBeforeAddOrUpdateCondition(ICondition CaseCond, int nAction)
		{
			bool bRet = true;							
			Result res = Result.Success;
			// Lookup object used below to validate the condition type by case type and code; when
			// it cannot be created, the type checks are skipped and true is returned.
			IConditionType objConditionType = (IConditionType)NewComponent("Welririx.CDR.CodeEnforcement.ConditionType");			

			// sets up Approved By Date and Approved By Employee ID
			if (CaseCond.ApprovalCode != null && CaseCond.ApprovalCode.Code.Length > 0 && CaseCond.ApprovalCode.Code.CompareTo(" ") != 0)
			{
				// This branch is reached only when an approval code is present, meaning non-null,
				// non-empty and not a single space.
				if (nAction == m_nActionUpd)
				{
					ICondition objCondition = (ICondition)NewComponent("Welririx.CDR.CodeEnforcement.Condition");

					if (objCondition != null)
					{
						// The stored condition is loaded so approval is stamped only when the code
						// differs from the stored code or the stored code was empty. For example,
						// stored "A" and new "B" is stamped, while stored "A" and new "A" is left
						// alone.
						objCondition.CaseConditionKey = CaseCond.CaseConditionKey;
						objCondition.LoadByKey();
					
						if ( (objCondition.ApprovalCode.Code.Length > 0 && objCondition.ApprovalCode.Code.CompareTo(CaseCond.ApprovalCode.Code) != 0) || 
							(objCondition.ApprovalCode.Code.Length == 0 && CaseCond.ApprovalCode.Code.Length > 0) )
						{
							CaseCond.ApprovedDateTime = ServerApplication.GetDateNow();
							
							// The approver is set to the current user's employee only when the
							// condition type does not require supervisor approval; otherwise
							// ApprovedBy keeps whatever it held.
							if (!CaseCond.ConditionType.IsSupervisorApprovalRequired)
							{
								CaseCond.ApprovedBy.EmployeeID = base.CurrentUser.Employee.EmployeeID;
							}
														
							CaseCond.IsApproved = true;							
						}
					} 
				} 
				else if(CaseCond.ApprovalCode.Code.Length > 0 && CaseCond.ApprovalCode.Code.CompareTo(" ") != 0) // add
				{													
					CaseCond.ApprovedDateTime = ServerApplication.GetDateNow();
					
					if (!CaseCond.ConditionType.IsSupervisorApprovalRequired)
					{
						CaseCond.ApprovedBy.EmployeeID = base.CurrentUser.Employee.EmployeeID;
					}
					
					CaseCond.IsApproved = true;
				}
			}

			if (nAction == m_nActionAdd)
			{
				// Added and applied stamps use the current user and the server's date; the
				// condition is marked as entered by a user and not computer generated.
				CaseCond.AddedBy = base.CurrentUser.UserName;
				CaseCond.AddedDateTime = ServerApplication.GetDateNow();
				CaseCond.AppliedBy.EmployeeID = base.CurrentUser.Employee.EmployeeID;
				CaseCond.AppliedDateTime = ServerApplication.GetDateNow();
				CaseCond.IsComputerGenerated = false;
			} 
			else
			{				
				// Any action other than 1 counts as a modification here.
				CaseCond.LastModifiedBy = base.CurrentUser.UserName;		
				CaseCond.LastModifiedDateTime = ServerApplication.GetDateNow();
			}
						
			// having a default setup
			//
			CaseCond.IsSupervisorRequired = false;

			if (objConditionType!=null)
			{
				objConditionType.CaseType = CaseCond.Case.CaseType;
				objConditionType.Code = CaseCond.ConditionType.Code;

				// Validation looks the condition type up by the case's type and the condition's
				// code.
				res = objConditionType.ValidateConditionType();

				if (res.IsSuccess)
				{
					// When the key found by code differs from the condition's key, the popup flag
					// decides which key wins. Without a popup pick, the key found by code is
					// copied onto the condition; with one, the popup key is copied onto the lookup
					// object before it loads.
					if (objConditionType.CaseConditionTypeKey != CaseCond.ConditionType.CaseConditionTypeKey)
					{
						// The cast requires the flag to exist in state, as SetDefaultValues
						// ensures by storing false.
						bool fromPopup = (bool)GetStateValue(m_KeyFromPopup);

						if (!fromPopup)
						{
							CaseCond.ConditionType.CaseConditionTypeKey = objConditionType.CaseConditionTypeKey;
							this.SaveStateValue(m_KeyFromPopup, false);
						}
						else
						{
							objConditionType.CaseConditionTypeKey = CaseCond.ConditionType.CaseConditionTypeKey;
						}
					}

					res = objConditionType.LoadByKey();

					// The supervisor flag is copied from the type for any load result code other
					// than 100; with code 100 it stays false as set above.
					if (res.Code!=100)
					{ 
						CaseCond.IsSupervisorRequired = objConditionType.IsSupervisorApprovalRequired;
					}
				}
				else if (res.IsNoDataFound)
				{
					// Only a NoDataFound validation result returns false; other validation
					// failures leave the return value true.
					this.OpenMessageBox("Condition Type is not defined for the specified Case Type");
					bRet = false;
				}
			}

			return bRet;
	
		}
		#endregion CheckBeforeAddOrUpdateCondition()

		#region AddOrUpdateCondition  DoAddOrUpdateCondition()
		/// <summary>
		/// Builds a condition from the single added or updated row of the conditions grid and saves
		/// it through the case. Each field is read as text with GetGridCellData and converted with
		/// TypeDescriptor converters. A date that cannot be converted turns the result into a
		/// system-severity failure, which skips the later guarded field copies and the add.
		/// </summary>
		private Result DoAddOrUpdateCondition(int nAction)
		{
			Result res = Result.Success;
			IConditionType ct = (IConditionType)NewComponent("Welririx.CDR.CodeEnforcement.ConditionType");			
			ICondition objCond = (ICondition)NewComponent("Welririx.CDR.CodeEnforcement.Condition");
			string gridName = "gConditions";
			ICase objCase = (ICase)this.CompList.GetByID(m_CASE);
			if (objCase!=null)
			{			
				string csConditionKey = null;
				
				// The condition type key is read and converted before anything else; the
				// conversion here has no try block, so a failure propagates to the caller.
				string csValue = GetGridCellData("ConditionType.CaseConditionTypeKey", gridName, nAction);
				
				int lConditionKey = (int)System.ComponentModel.TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(csValue);				
					
				// we want a key from the GetDataCell method if we're doing an update
				if (nAction == m_nActionUpd)
				{
					// Update only: the row's condition key selects which stored condition is
					// loaded before the grid values are copied over it.
					csConditionKey = GetGridCellData("CaseConditionKey", gridName, nAction);


					objCond.CaseConditionKey = (int)System.ComponentModel.TypeDescriptor.GetConverter(typeof(int)).
						ConvertFromString(csConditionKey);
				
					// this LoadByKey is required so that we don't overwrite the existing comments from the database
					objCond.LoadByKey();
				}
				else
				{
					// For an add, the new condition is tied to the case in CompList.
					objCond.Case = objCase;
				}

				objCond.ConditionType.Code = GetGridCellData("ConditionType.Code", gridName, nAction);
				objCond.ConditionType.CaseConditionTypeKey = lConditionKey;
				objCond.ApprovalCode.Code = GetGridCellData("ApprovalCode.Code", gridName, nAction);
				// Approval date conversion failure is recorded in res instead of thrown, so the
				// remaining fields are still read.
				csValue = GetGridCellData("ApprovedDateTime", gridName, nAction);

				try 
				{
					objCond.ApprovedDateTime = (DateTime)System.ComponentModel.TypeDescriptor.
						GetConverter(typeof(DateTime)).ConvertFromString(csValue);
				}
				catch(Exception er)
				{
					res = new Result(Result.FAILED, ResultSeverity.System, er.ToString());
				}

				if (res.IsSuccess)
				{
					// Employee IDs are copied as text, only when the approval date converted.
					objCond.ApprovedBy.EmployeeID = GetGridCellData("ApprovedBy.EmployeeID", gridName, nAction);
					objCond.AppliedBy.EmployeeID  = GetGridCellData("AppliedBy.EmployeeID", gridName, nAction);
				}

				if (res.IsSuccess)
				{
					csValue = GetGridCellData("AppliedDateTime", gridName, nAction);
					
					try 
					{
						objCond.AppliedDateTime = (DateTime)System.ComponentModel.TypeDescriptor.
							GetConverter(typeof(DateTime)).ConvertFromString(csValue);
					}
					catch(Exception er)
					{
						res = new Result(Result.FAILED, ResultSeverity.System, er.ToString());	
					}
				}
								
				// The supervisor flag is read whatever the earlier results were.
				csValue = GetGridCellData("IsSupervisorRequired", gridName, nAction);
				// Only the exact text "Y" means true; "y", "Yes" or an empty cell give false.
				objCond.IsSupervisorRequired = (csValue.ToString() == "Y" ? true : false);
											
				if (res.IsSuccess)
				{
					objCond.AssignedTo.EmployeeID = GetGridCellData("AssignedTo.EmployeeID", gridName, nAction);
				}

				if (res.IsSuccess)
				{
					objCond.Comments = GetGridCellData("Comments", gridName, nAction);							
				}
				
				if (nAction == m_nActionUpd)
				{
					// The condition key is read and assigned again just before the update call.
					csConditionKey = GetGridCellData("CaseConditionKey", gridName, nAction);
					objCond.CaseConditionKey = (int)System.ComponentModel.TypeDescriptor.
						GetConverter(typeof(int)).ConvertFromString(csConditionKey);
					
					// The update is sent whatever the earlier conversion results, while the add
					// below requires success.
					res = objCase.UpdateCondition(objCond);
				}
				else if (res.IsSuccess)
				{
					res = objCase.AddCondition(objCond);
				}

				// The case is reloaded whenever its key is above 1, even after a failed save, so
				// the grids show stored data.
				if (objCase.CaseKey >1)
				{
					ReloadApplication();
				}
			}
						
			return res;
		}
		#endregion DoAddOrUpdateCondition		
		
		#region OnConditionAdd()
		public Result OnConditionAdd()
		{
			Result result = Result.Success;		
			
			try 
			{
				ICase objCase = (ICase)this.CompList.GetByID(m_CASE);
				if (objCase!=null)
				{
					// The dialog receives the add action code, the case key and "Add";
					// LoadCondition receives its result.
					result = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseConditionApplet", new EventDelegate(this.LoadCondition), 
						m_nActionAdd, objCase.CaseKey, "Add");
				}
			}
			catch (Exception e)
			{
				base.OpenErrorBox(e);
			}

			return result;
		}
		#endregion OnConditionAdd

		#region LoadCondition
		//on return from Add or Update Condition applets, this event procedure is called 
		//by the client to refresh the tab
		public Result LoadCondition(params object[] keys)
		{ 		
			Result result = Result.Success;
		
			// keys[0] must be a boxed bool; true reloads the case's conditions and refreshes the
			// grid, false returns Success with no change.
			bool bReload = (bool) keys[0];
		
			if (bReload)
			{
				GridState gs = (GridState)GetControlValueContaining("gConditions");
				if (gs != null)
				{
					ICase objCase = (ICase)this.CompList.GetByID(m_CASE);
			
					//this reload was required in order to update grid data with edited data.
					objCase.Conditions.Load();
					gs.Refresh(true);
				}
			}

			return result;
		}
		#endregion LoadCondition

		#region OnConditionChange()
		public Result OnConditionChange(object key)
		{
			Result result = Result.Success;

			try 
			{
				ICase objCase = (ICase)this.CompList.GetByID(m_CASE);
				if (objCase!=null)
				{
					// Same dialog as for adding, with the grid row key in place of the action code
					// and "Update" as the mode.
					result = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseConditionApplet", new EventDelegate(this.LoadCondition),
						key, objCase.CaseKey, "Update");
				}
			}
			catch (Exception e)
			{
				base.OpenErrorBox(e);
			}
			
			return result;
		}
		#endregion OnConditionChange

		#region OnConditionDelete()
		/// <summary>
		/// Deletes the one condition the client marked deleted in the conditions grid. With zero or
		/// several deleted keys nothing is deleted, yet the case is still reloaded when its key is
		/// above 1.
		/// </summary>
		public Result OnConditionDelete()
		{	
			Result result = Result.Success;

			ICondition objCondition = (ICondition)NewComponent("Welririx.CDR.CodeEnforcement.Condition");						

			ICase cs = (ICase)this.CompList.GetByID(m_CASE);

			// GetGridName finds the full control name by suffix; when no such control value is a
			// GridState the method returns Success without doing anything.
			object gsValue = GetControlValue(GetGridName("gConditions"));
			if (gsValue is GridState)
			{
				GridState gs = (GridState)gsValue;			
				// Get the array of Deleted Keys. There should only be one.
				ArrayList lDeletedKeys = gs.DeletedKeys;

				if (lDeletedKeys.Count == 1)
				{
					// The key is converted from its text, so boxed ints and numeric strings both
					// work; a conversion failure becomes a system-severity result.
					string csApplConditionKey = lDeletedKeys[0].ToString();

					try 
					{
						objCondition.CaseConditionKey = (int) System.ComponentModel.TypeDescriptor.
							GetConverter(typeof(int)).ConvertFromString(csApplConditionKey);
					}
					catch (Exception e)
					{
						result = new Result(Result.FAILED, ResultSeverity.System, e.ToString());
					}

					// Keys of 0 or 1 are not sent to DeleteCondition.
					if (result.IsSuccess && objCondition.CaseConditionKey >1)
					{
						result = cs.DeleteCondition(objCondition);
					}					
				}

				if (cs!=null && cs.CaseKey> 1)
				{
					ReloadApplication();
				}
			}
						
			return result;
		}
		#endregion OnConditionDelete

		#region CaseConditionTypePopup
		public Result CaseConditionTypePopup()
		{
			Result res = Result.Success; 

			// Two-item parameter array for the picker: true first, then the case type key, which
			// stays null when the case is missing from CompList.
			object[] param = new object[2];
			param[0] = true;
			ICase tcase = (ICase)this.CompList.GetByID(m_CASE);
			if (tcase!=null)
			{	
				// Loads the case first if needed so its type key is available.
				if (!tcase.IsLoaded)
				{
					tcase.LoadByKey();
				}
				param[1]= tcase.CaseType.CaseTypeKey;
			}
			// Saves the launching control's ID so ConditionPopupClosed can write the picked code
			// back into it.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			
			res = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseConditionTypePopupApplet", new EventDelegate(this.ConditionPopupClosed), param);           
		
			return res;
		}
		#endregion CaseConditionTypePopup

		#region ConditionPopupClosed
		/// <summary>
		/// Return handler for the condition type picker. The picked type key goes into the
		/// conditions grid's editor record and sets the popup flag, and the picked code goes into
		/// the launching control. Nothing happens unless the first argument is a GridState and the
		/// launching control ID is still in session, and Success is always returned.
		/// </summary>
		public Result ConditionPopupClosed(params object[] info)
		{
			GridState targetGridState = FindGridState("gConditions");

			if (info != null &&  info.Length > 0 && info[0] is GridState 
                && VContext.Session[SessionPopupSource] != null)
			{
				string strTargetControlID = (string)VContext.Session[SessionPopupSource];
				// The session entry is removed at once, so a second close event for the same
				// launch finds no source and does nothing.
				VContext.Session.Remove(SessionPopupSource);
				
				GridState gs = info[0] as GridState;
			
				if(gs != null && gs.SelectedRows.Count > 0)
				{
					foreach (GridState.GridRow row in gs.SelectedRows)
					{

						foreach (GridState.GridCell cell in row.Cells)
						{
							// Cells are matched by their column's Bind path, and only in columns
							// with an ID.
							if (cell.Column.ID != null) // get cell which has the ID of a speific value
							{						
								if ((cell.Column.Bind.CompareTo("ConditionType.CaseConditionTypeKey")) == 0)
								{
									// The cell value is parsed with int.Parse, so non-numeric text
									// throws.
									int conditionTypeKey = int.Parse(cell.Value.ToString());

									// Keys of 0 or 1, or a conditions grid without state, are
									// ignored.
									if (conditionTypeKey>1 && targetGridState!=null)
									{							
										// The key is written to the column at index 10 of the
										// conditions grid, so reordering that grid's columns
										// changes which field receives it.
										targetGridState.SetCellValue("_EDITOR_RECORD_", targetGridState.Columns[10], conditionTypeKey);
										this.SaveStateValue(m_KeyFromPopup, true);							
									}
								}
								else if ((cell.Column.Bind.CompareTo("ConditionType.Code")) == 0)
								{
									SetControlValue(strTargetControlID, cell.Value.ToString());
								}
							}
						}
					}
		
				}

			}
			return Result.Success;
		}
		#endregion ConditionPopupClosed


		#region UpdateDetailsGrid
		public Result UpdateDetailsGrid(params object[] val)
		{
			Result res = Result.Success;
			// FindGridState matches the exact ID or any key containing "_gridCaseDetails".
			GridState gs = FindGridState("gridCaseDetails");
			if (gs!=null)
			{
				gs.Refresh(true);
			}

			return res;
		}
		#endregion UpdateDetailsGrid

		#region OnAddDetail
		public Result OnAddDetail()
		{
			Result res = Result.Success; 

			ICase tcase = (ICase)this.CompList.GetByID(m_CASE);
			if (tcase!=null)
			{					
				// Saves the launching control's ID in session, as the other popups do.
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				// The details dialog receives the case type key, the case's CaseInfoStatus and
				// true.
				res = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseDetailsPopupApplet", new EventDelegate(this.DetailPopupClosed),
					tcase.CaseType.CaseTypeKey, tcase.CaseInfoStatus, true);
			}
			return res;
		}
		#endregion OnAddDetail

		#region DetailPopupClosed
		public Result DetailPopupClosed(params object[] val)
		{
			Result res = Result.Success;					
			GridState gs = FindGridState("gridCaseDetails");

            // The third argument is the picked detail type key; fewer than three arguments or an
            // empty value leave the case unchanged.
            if (gs != null && val.Length > 2)
            {
                if (val[2].ToString().Length > 0)
                {
                    bool bFoundDetail = false;
                    int nDetailTypeKey;

                    nDetailTypeKey = int.Parse(val[2].ToString());

                    ICase oCase = (ICase)this.CompList.GetByID(m_CASE);
                    // A new detail is stored only if no existing detail has the same type, so each
                    // type appears at most once. With details of types 4 and 7, picking 7 does
                    // nothing and picking 9 adds one.
                    foreach (ICaseDetail cd in oCase.Details)
                    {
                        if (cd.CaseDetailType.CaseDetailTypeKey == nDetailTypeKey)
                        {
                            bFoundDetail = true;
                            break;
                        }
                    }

                    if (!bFoundDetail)
                    {
                        ICaseDetail detail = (ICaseDetail)base.NewComponent("Welririx.CDR.CodeEnforcement.CaseDetail");
                        detail.CaseDetailType.CaseDetailTypeKey = nDetailTypeKey;
                        detail.Case.CaseKey = oCase.CaseKey;

                        // Add to Server here
                        res = detail.AddCaseDetail();
                        // The detail is added to the in-memory collection only after it has been
                        // stored, and then the grid is refreshed.
                        if (res.IsSuccess)
                        {
                            oCase.Details.Add(detail);
                            gs.Refresh(true);
                        }
                    }
                }
            }
			return res;
		}
		#endregion DetailPopupClosed

		#region DeleteGridRows
		//**************************************************
		protected override Result DeleteGridRows(GridState gs)
		{
			Result res = Result.Success;

			// For the case details grid, each key the client deleted is checked against the delete
			// right for its detail type before the base deletion runs. A key is taken off
			// DeletedKeys, with a message, when the type's access ID is 0 or 1, when its access
			// path cannot be read, or when the user lacks the right. Other grids go straight to
			// the base deletion.
			if (gs.ID.IndexOf("gridCaseDetails") != -1)
			{
				// Iterates over a copy because keys are removed from gs.DeletedKeys inside the
				// loop, and changing an ArrayList while enumerating it throws.
				foreach (int key in new ArrayList(gs.DeletedKeys))
				{
					ICaseDetail objdetail = (ICaseDetail)NewComponent("Welririx.CDR.CodeEnforcement.CaseDetail");
					objdetail.CaseDetailKey = key;
					// A detail that fails to load keeps its key, so it still reaches the base
					// deletion.
					res = objdetail.LoadByKey();

					if (res.IsSuccess)
					{
						int accId = objdetail.CaseDetailType.AccessItem.AccessId;

						// Access IDs 0 and 1 lead to the else branch, which refuses the delete.
						if (accId!=0 && accId!=1)
						{
							string strAccPath = "";
							Result accRes = base.CurrentUser.GetAccPath(accId, ref strAccPath);
                        
							if (accRes.IsSuccess)
							{
								// Drops the last path segment and checks Delete under the rest.
								// For example, "A/B/View" becomes "A/B", and the right checked is
								// "A/B/Delete".
								int nOldStrLen = strAccPath.LastIndexOf("/");
								strAccPath = strAccPath.Remove(nOldStrLen, strAccPath.Length - nOldStrLen);

								if (!base.CurrentUser.HaveAccRight(strAccPath + "/Delete"))
								{
									base.SetValidationMessage(gs.ID, 
                                        "User does not have access to delete " + 
                                        objdetail.CaseDetailType.Description + 
                                        " case details.");
									gs.DeletedKeys.Remove(key);
								}
							}
							else
							{
								this.OpenMessageBox("There was an error getting the access path from the access id.");
								gs.DeletedKeys.Remove(key);
							}
						}
						else
						{
							base.SetValidationMessage(gs.ID, "User does not have access to delete " + objdetail.CaseDetailType.Description + " case details.");
							gs.DeletedKeys.Remove(key);
						}
					}
				}

				// The base deletion sees only the keys that survived the checks.
				res += base.DeleteGridRows(gs);
				gs.Refresh(true);
			}
			else
			{
				res = base.DeleteGridRows(gs);
			}

			return res;
		}
		#endregion

		#region OnChangeAPInfo
		public void OnChangeAPInfo()
		{

			ICase tcase = (ICase)this.CompList.GetByID(m_CASE);
			// Opens its dialog only for a case with a key above 1; OnApplicationReload handles the
			// return, and the call's result is discarded since the method returns void.
			if (tcase!=null && tcase.CaseKey>1)
			{
				base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseChangeAPInfoApplet", new EventDelegate(this.OnApplicationReload), tcase.CaseKey);
			}

		}
		#endregion OnChangeAPInfo

		#region OnChangeSitePropertyInfo
		public void OnChangeSitePropertyInfo()
		{
		
			ICase tcase = (ICase)this.CompList.GetByID(m_CASE);
			if (tcase!=null && tcase.CaseKey>1)
			{
				base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseChangeSitePropertyApplet", new EventDelegate(this.OnApplicationReload), tcase.CaseKey);
			}
		}
		#endregion OnChangeSitePropertyInfo

		#region OnChangeContacts
		public void OnChangeContacts()
		{
	
			ICase tcase = (ICase)this.CompList.GetByID(m_CASE);
			if (tcase!=null && tcase.CaseKey>1)
			{
				// This dialog also receives a caller tag after the case key.
				base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseChangeContactsApplet", new EventDelegate(this.OnApplicationReload), 
					tcase.CaseKey, "CODEENFORCEMENTINFOVIEWER");
			}
		}
		#endregion OnChangeContacts

		#region OnChangeStatusState
		public void OnChangeStatusState()
		{
	
			ICase tcase = (ICase)this.CompList.GetByID(m_CASE);
			if (tcase!=null && tcase.CaseKey>1)
			{
				base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseChangeStatusStateApplet", new EventDelegate(this.OnApplicationReload), tcase.CaseKey);
			}
		}
		#endregion OnChangeStatusState

		#region OnCasePayFee
		public Result OnCasePayFee()
		{
			Result res = Result.Success;
			ICase lcase = (ICase)this.CompList.GetByID(m_CASE);
			// Each fee and payment action opens its own dialog for a case with a key above 1 and
			// shares OnFeeCreateReturn as the return handler.
			if (lcase!=null && lcase.CaseKey> 1)
			{
				res = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeePayApplet", new EventDelegate(this.OnFeeCreateReturn), lcase.CaseKey);
			}
			return res;
		}
		#endregion OnCasePayFee

		#region OnCaseRecalculateFee
		public Result OnCaseRecalculateFee()
		{
			Result res = Result.Success;
			ICase lcase = (ICase)this.CompList.GetByID(m_CASE);
			if (lcase!=null && lcase.CaseKey> 1)
			{
				res = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeRecalculateApplet", new EventDelegate(this.OnFeeCreateReturn), lcase.CaseKey);
			}
			return res;
		}
		#endregion OnCaseRecalculateFee

		#region OnCaseTransferOverpayment
		public Result OnCaseTransferOverpayment()
		{
			Result res = Result.Success;
			ICase lcase = (ICase)this.CompList.GetByID(m_CASE);
			if (lcase!=null && lcase.CaseKey>1)
			{
				res = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeTransferOverpaymentApplet", new EventDelegate(this.OnFeeCreateReturn), lcase.CaseKey);
			}
			return res;

		}
		#endregion OnCaseTransferOverpayment

		#region OnCaseRefundOverpayment
		public Result OnCaseRefundOverpayment()
		{
			Result res = Result.Success;
			ICase lcase = (ICase)this.CompList.GetByID(m_CASE);
			if (lcase!=null && lcase.CaseKey>1)
			{
				res = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeRefundOverpaymentApplet", new EventDelegate(this.OnFeeCreateReturn), lcase.CaseKey);
			}
			return res;

		}
		#endregion OnCaseRefundOverpayment

		#region OnCaseRefundFee
		public Result OnCaseRefundFee()
		{
			Result res = Result.Success;
			ICase lcase = (ICase)this.CompList.GetByID(m_CASE);
			if (lcase!=null && lcase.CaseKey>1)
			{
				res = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeRefundApplet", new EventDelegate(this.OnFeeCreateReturn), lcase.CaseKey);
			}
			return res;
		}
		#endregion OnCaseRefundFee

		#region OnCaseConfirmPayment
		public Result OnCaseConfirmPayment()
		{
			Result res = Result.Success;
			ICase lcase = (ICase)this.CompList.GetByID(m_CASE);
			if (lcase!=null && lcase.CaseKey>1)
			{
				res = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeConfirmApplet", new EventDelegate(this.OnFeeCreateReturn), lcase.CaseKey);
			}
			return res;
		}
		#endregion OnCaseConfirmPayment

		#region OnCaseWaiveFee
		public Result OnCaseWaiveFee()
		{
			Result res = Result.Success;
			ICase lcase = (ICase)this.CompList.GetByID(m_CASE);
			if (lcase!=null && lcase.CaseKey>1)
			{
				res = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeWaiveApplet", new EventDelegate(this.OnFeeCreateReturn), lcase.CaseKey);
			}
			return res;

		}
		#endregion OnCaseWaiveFee

		#region OnCaseReversePayment
		public Result OnCaseReversePayment()
		{
			Result res = Result.Success;
			ICase lcase = (ICase)this.CompList.GetByID(m_CASE);
			if (lcase!=null && lcase.CaseKey>1)
			{
				res = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeReverseApplet", new EventDelegate(this.OnFeeCreateReturn), lcase.CaseKey);
			}
			return res;

		}
		#endregion OnCaseReversePayment

		#region OnCaseVoidPayment
		public Result OnCaseVoidPayment()
		{
			Result res = Result.Success;
			ICase lcase = (ICase)this.CompList.GetByID(m_CASE);
			if (lcase!=null && lcase.CaseKey>1)
			{
				res = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeVoidApplet", new EventDelegate(this.OnFeeCreateReturn), lcase.CaseKey);
			}
			return res;
		}
		#endregion OnCaseVoidPayment

		#region OnCreateInspection
		public Result OnCreateInspection()
		{
			Result result = Result.Success;

			ICase currentCase = (ICase)this.CompList.GetByID(m_CASE);
			if (currentCase != null && currentCase.CaseKey>1)
			{
				// Passes the case number rather than the key; the dialog's result is not captured,
				// so Success is always returned.
				base.CallChildApplet("Welririx.CDR.CodeEnforcement.CreateCaseInspectionApplet", new EventDelegate(this.OnApplicationReload), currentCase.CaseNumber);
			}

			return result;
		}
		#endregion OnCreateInspection

		#region OnCheckStatus
		public Result OnCheckStatus()
		{
			Result res = Result.Success;
			ICase tcase = (ICase)this.CompList.GetByID(m_CASE);
			if (tcase!=null && tcase.CaseKey>1)
			{
				// Opened with no return handler, receiving true and the case key.
				res = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseCheckApplicationStatusApplet", 
					null, true, tcase.CaseKey);
			}
			return res;
		}
		#endregion OnCheckStatus

		#region OnApplicationReload
		//*****************************************************************
		public Result OnApplicationReload(params object[] keys)
		{
			// Return handler for the change dialogs and the inspection dialog.
			Result res = Result.Success;

            ICase tcase = (ICase)this.CompList.GetByID(m_CASE);
            // Only a non-null first argument is acted on; the associated property grid is
            // refreshed in every case.
            if (keys != null && keys.Length > 0 && tcase != null && keys[0] != null)
            {
                // A first argument of false reloads only the associated property collection.
                if (keys[0] is bool && !((bool)keys[0]))
                {
                    tcase.AssociatedProperties.Clear();
                    tcase.AssociatedProperties.Case = tcase.CaseKey;
                    tcase.AssociatedProperties.Load();
                }
                // An int first argument is taken as the case key: the case is switched to it and
                // reloaded, and ReloadApplication pushes it to the child applets.
                if (keys[0] is int)
                {
                    tcase.CaseKey = (int)keys[0];
                    ReloadApplication();

                    // At least ten arguments opens the status dialog with the arguments at indexes
                    // 2 through 9; index 1 is not forwarded.
                    if (keys.Length > 9)
						res = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CodeEnforcementStatusApplet", null, keys[2], keys[3], keys[4], keys[5], keys[6], keys[7], keys[8], keys[9]);
				}
			}
			// The grid refresh result, NoDataFound when no associated property grid is present, is
			// combined into the return value.
			res += RefreshAssocPropGrid();

			return res;
	}
		//*****************************************************************
		#endregion

		#region OnPropertyInfoViewer
		//*****************************************************************
		public Result OnPropertyInfoViewer()
		{
			Result result = Result.Success;
		
			ICase app = (ICase)CompList.GetByID(m_CASE);
		
			if (app!=null)
			{
				// Loads the case first if needed so its property key is filled.
				if (!app.IsLoaded)
					app.LoadByKey();
			
				object key = app.Property.PropertyKey;
				// The viewer opens only for a key above 1; the launching control's ID is saved in
				// session.
				if (ParseKey(key) > 1)
				{
					VContext.Session[SessionPopupSource] = VContext.SourceID;
					result = base.CallChildApplet("Welririx.Property.PropertyViewerApplet", null, key);
				}
			}
			return result; 
		}    
		//*****************************************************************
		#endregion 

		#region OnParcelInfoViewer
		//*****************************************************************
		public Result OnParcelInfoViewer()
		{
			Result result = Result.Success;
		
			ICase app = (ICase)CompList.GetByID(m_CASE);
		
			if (app!=null)
			{
				if (!app.IsLoaded)
					app.LoadByKey();
			
				// Same as OnPropertyInfoViewer, using the case's parcel key and the parcel viewer.
				object key = app.Parcel.ParcelKey;
				if (ParseKey(key) > 1)
				{
					VContext.Session[SessionPopupSource] = VContext.SourceID;
					result = base.CallChildApplet("Welririx.Property.ParcelViewerApplet", null, key);
				}
			}
			return result; 
		}    
		//*****************************************************************
		#endregion 

		#region private static int ParseKey(object key)
		//*****************************************************************
		private static int ParseKey(object key)
		{
			int retVal;
        
			// A string is parsed with int.Parse and a boxed int is unboxed; any other type, such
			// as a boxed long, throws InvalidCastException, and a null key throws at GetType.
			if (key.GetType() == typeof(System.String))
			{
				retVal = int.Parse((string)key);
			}
			else if (key.GetType() == typeof(System.Int32))
			{
				retVal = (int)key;
			}
			else
			{
				retVal = (int)key;
			}
        
			return retVal;
		}
#endregion

		#region ReloadApplicationServiceRequestCollection
		//*****************************************************************
		public Result ReloadApplicationServiceRequestCollection()
		{
			// Empties the application link collection and reloads it for the application of the
			// case whose key is in CaseKey state. A separate case component is loaded for this, so
			// the case in CompList is not touched. If the case is not found the collection stays
			// empty, and exceptions show an error box and return the last result.
			Result res = Result.Success;
			try
			{
				// get the APSR Collection
				IApplicationServiceRequestCollection appServReqs = (IApplicationServiceRequestCollection)CompList.GetByID(m_APSRCOL);
				if (appServReqs!=null)
				{
					// clear out the APSR Collection
					res = appServReqs.Clear();

					if (res.IsSuccess)
					{
						// create a new case
						ICase newApplication = (ICase)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Case", null, base.CurrentUser);
						if (newApplication != null)
						{
							// get the current case key from the applet state
							newApplication.CaseKey = (int)GetStateValue("CaseKey");
							// load the case's account & address info
							res = newApplication.LoadByKey();
							// A result counted as success but carrying the NoDataFound code is
							// also treated as not found.
							if (res.IsSuccess && res.Code != Result.NoDataFound.Code)
							{   
								// set the new APSR object
								appServReqs.Application = newApplication.Application.ApplicationKey;
								// load the APSR Collection based on the new application key
								res = appServReqs.Load();
							}
						}
					}
				}
			}
			catch (Exception ex) { OpenErrorBox(ex); }

			return res;
		}
		//*****************************************************************
		#endregion

		#region ReloadServiceRequestCollection
		//*****************************************************************
		public Result ReloadServiceRequestCollection()
		{
			// Rebuilds the service request collection from the application link collection as it
			// currently stands, so call it after ReloadApplicationServiceRequestCollection; the
			// result of the last Add is returned.
			Result res = Result.Success;
			try
			{
				// get the APSR collection.
				IApplicationServiceRequestCollection appServReqs = (IApplicationServiceRequestCollection)this.CompList.GetByID(m_APSRCOL);

				if ( appServReqs!=null )
				{
					// get the SR Collection
					IServiceRequestCollection servReqs = (IServiceRequestCollection)CompList.GetByID(m_SRCOL);
                    
					if (servReqs != null)
					{
						//Clear out the SR Collection
						res = servReqs.Clear();

						if ( res.IsSuccess )
						{
							
							// iterate through the APSRs
							foreach (IApplicationServiceRequest apsr in appServReqs)
							{    
								//get the current SR
								IServiceRequest origSR = (IServiceRequest)Welririx.Core.ServerApplication.NewComponent("Welririx.CRM.ServiceRequest", null, base.CurrentUser);
							
								// An add happens only when NewComponent returned a component; the
								// object added is the link's own ServiceRequest.
								if (origSR != null)
								{
									origSR = apsr.ServiceRequest;
									res = servReqs.Add(origSR);
								}
							}
						}
					}
				}
			}
			catch (Exception ex) { OpenErrorBox(ex); }
		
			return res;
		}
		//*****************************************************************
		#endregion

		#region RefreshServiceRequestList
		//*****************************************************************
		public Result RefreshServiceRequestList(params object[] args)
		{
			// Return handler for the service request lookup: rebuilds both collections in order
			// and refreshes the grid found by suffix match.
			Result res = Result.Success ;
			try
			{
				//Reload APSRCollection based on new Application 
				res = this.ReloadApplicationServiceRequestCollection();

				if (res.IsSuccess)
				{
					// Reload the SRCollection based on the APSR collection 
					res = this.ReloadServiceRequestCollection();
					if (res.IsSuccess)			
					{
						// Get the GridID of the the SR grid
						string strGridName = this.GetGridName(m_SR_GRID_ID);
						GridState gridState = this.GetControlValue(strGridName) as GridState;
	
						// refresh client
						if (gridState != null)
							gridState.Refresh(true);
					}
				}
			}
			catch (Exception ex) { OpenErrorBox(ex); }
			return res;        
		}
		//*****************************************************************
		#endregion

		#region AddAssociatedServiceRequest
		//*****************************************************************
		public Result AddAssociatedServiceRequest()
		{
			// Opens the service request lookup for the case in CaseKey state; a missing key throws
			// at the cast and the catch shows an error box.
			Result res = Result.Success;
		
			try
			{
				// get the current case key
				int nCaseKey = (int)GetStateValue("CaseKey");

				DataTablePager dtAccts = null;

				// look for address records
				res = this.SearchServiceRequestByAddress(out dtAccts);
				// When the case has an address, the lookup gets the requests at that address minus
				// those already linked; otherwise dtAccts stays null and the lookup searches
				// everything.
				if (res.HasFailed)
					return res;
			
				ArrayList remove;
				int nKey;
				if (dtAccts != null)
				{
					//remove the service requests that already have a relationship
					remove = new ArrayList();

					if (remove != null)
					{
						// Rows are collected first and removed afterwards, because removing rows
						// from a DataTable while enumerating them throws.
						foreach (System.Data.DataRow row in dtAccts.Rows )
						{
							// The request number is read from the SERVNO column through the data
							// provider's GetInt.
							nKey = base.CurrentUser.GetProvider().GetInt(row["SERVNO"]);

							if (this.HasLinkRelationship(nKey))
								remove.Add(row);
						}
						
						//remove the ones that have a relationship
						foreach (object obj in remove)
						{											
							dtAccts.Rows.Remove((System.Data.DataRow)obj);
						}
					}
					
					//use the filtered list
					res = this.CallChildApplet("Welririx.CRM.SRLookupApplet", new EventDelegate(this.RefreshServiceRequestList), nCaseKey, true, false, dtAccts);
				}
				else
				{
					//search entire database
					res = this.CallChildApplet("Welririx.CRM.SRLookupApplet", new EventDelegate(this.RefreshServiceRequestList), nCaseKey, true, false);
				}
			}
			catch (Exception ex) { OpenErrorBox(ex); }

			return res;
		}
		//*****************************************************************
		#endregion
		
		#region RemoveAssociatedServiceRequest
		//*****************************************************************
		public Result RemoveAssociatedServiceRequest()
		{
			// Removes the link for the first key the client deleted in the service request grid.
			// The link row is removed from storage with RemoveExistingLink, then the matching
			// entries are dropped from both in-memory collections. Only DeletedKeys[0] is handled,
			// and an empty list throws and is caught.
			Result res = Result.Success;
		
			try
			{
				// get the grid state
				string strGridName = this.GetGridName(m_SR_GRID_ID);
				GridState gridState = this.GetControlValue(strGridName) as GridState;

				if (gridState != null)
				{
					int nSRNo = int.Parse(gridState.DeletedKeys[0].ToString());

					// Request numbers of 0 or 1 are ignored.
					if (nSRNo > 1)
					{
						IApplicationServiceRequestCollection appServReqs = (IApplicationServiceRequestCollection)CompList.GetByID(m_APSRCOL);

						foreach (IApplicationServiceRequest obj in appServReqs)
						{    
							// The link's own key is kept because RemoveExistingLink takes it, not
							// the request number.
							int key = obj.ServiceRequestApplicationKey;
							IServiceRequest origSR = obj.ServiceRequest;
					    
							// get the SR object that is to be deleted
							if (nSRNo == origSR.ServiceRequestNumber)
							{
								IApplicationServiceRequest apsr = (IApplicationServiceRequest)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.ApplicationServiceRequest", null, base.CurrentUser);
							
								if (apsr != null)
								{
									// remove the APSR object directly from the database to eliminate cascade deletes
									res = apsr.RemoveExistingLink(key);

									// A failed storage removal leaves both collections as they
									// were.
									if (!res.IsSuccess)
										break;

									// remove the APSR object from the collection just in case the collection is refreshed before the page
									// is posted back.
									appServReqs.Remove(obj);

									if (!res.IsSuccess)
										break;
									
									// Now clean up the SR collection
									IServiceRequestCollection servReqs = (IServiceRequestCollection)this.CompList.GetByID(m_SRCOL);

									if (servReqs == null)
										break;
								
									foreach (IServiceRequest obj1 in servReqs)
									{
										if (nSRNo == obj1.ServiceRequestNumber)
										{
											// Breaks straight after removing so the collection is
											// not enumerated again after the change.
											servReqs.Remove(obj1);
											break;
										}	
									}
								    
									// break out of apsr loop
									break;
								}
							}
						}			
					}
				}
			}
			catch (Exception ex) { OpenErrorBox(ex); }
			return res;
		}
		//*****************************************************************
		#endregion

		#region SearchServiceRequestByAddress
		private Result SearchServiceRequestByAddress(out DataTablePager dtCases)
		{
			// Returns through dtCases the requests found at the case's address. dtCases stays null
			// when the case is not found, its address key is not above 1, or a component cannot be
			// created, and AddAssociatedServiceRequest takes null as a signal to open an
			// unfiltered lookup.
			Result res = Result.Success;
			dtCases = null;
		
			try
			{	
				// create a new case
				ICase newCase = (ICase)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Case", null, base.CurrentUser);
				if (newCase != null)
				{
					// get the current case key from the applet state
					newCase.CaseKey = (int)GetStateValue("CaseKey");
					// load the case's account & address info
					res = newCase.LoadByKey();

					if (res.IsSuccess && res.Code != Result.NoDataFound.Code)
					{                        
						// get the address from the case to create the dt property
						IAddress addr = newCase.Address;						
                        if (addr.AddressKey > 1)
						{
							// create a new SR object that will return a list of service requests
							IServiceRequest sReq = (IServiceRequest)Welririx.Core.ServerApplication.NewComponent("Welririx.CRM.ServiceRequest", null, base.CurrentUser);
							if (sReq != null)
							{
								// this SR is searching based on the address key
								res = sReq.SearchServiceRequestByAddress(addr.AddressKey, ref dtCases);
							}
						}
					}
				}
			}
			catch (Exception ex) { OpenErrorBox(ex); }
		
			return res;
		}
		//*****************************************************************
		#endregion

		#region HasLinkRelationship
		private bool HasLinkRelationship(int nServiceRequestNumber)
		{
			// Linear scan of the service request collection by number; a missing collection or an
			// exception gives false.
			bool bRet = false;
			Result res = Result.Success;

			try
			{
				// get the SR Collection
				IServiceRequestCollection servReqs = (IServiceRequestCollection)CompList.GetByID(m_SRCOL);
				if (servReqs != null)
				{
					foreach (IServiceRequest obj in servReqs)
					{
						if (nServiceRequestNumber == obj.ServiceRequestNumber)
						{
							bRet = true;
							break;
						}
					}
				}
			}
			catch (Exception ex) { OpenErrorBox(ex); }

			return bRet;
		}
		#endregion

		#region Methods

		#region GetGridCellData
		/// <summary>
		/// Method returns the data in the cell of the grid.  If there is no data in the cell, then it returns 
		/// a null string.
		/// </summary>
		/// <param name="sBind"></param>
		/// <param name="sGridName"></param>
		/// <param name="nActionFlag"></param>
		/// <returns></returns>
		private string GetGridCellData(string sBind, string sGridName, int nActionFlag)
		{
			// Reads one cell, matched by column Bind path, from the grid's only added row (add
			// action) or only updated row (any other action). An empty string comes back when the
			// grid or column is not found, or when there are zero or several such rows.
			string strReturn="";
			string sControlName = "";

			if (sGridName!=null && sGridName.Length>0 && sGridName!=null)
			{
				// Resolves the full control name by suffix; an empty result skips the read.
				sControlName = this.GetGridName(sGridName);

				if (sControlName.Length>0)
				{
					//just wanted a variable with a name meaningful to this method
					string csGridDataID = sControlName;

					GridState gridState = this.GetControlValue(csGridDataID) as GridState;
			
					if (gridState != null)
					{
						GridState.GridRowCollection rowCollect = null;
						if (nActionFlag == m_nActionAdd)
						{
							rowCollect = gridState.AddedRows;
						}
						else
						{
							rowCollect = gridState.UpdatedRows;
						}

						// Exactly one row is required, since the condition handlers save one row
						// per postback.
						if ( rowCollect.Count == 1)
						{
							//iterate thru the cells in one row, to find the one we want.
							foreach (GridState.GridCell cell in rowCollect[0].Cells)
							{
								// get cell which has the ID of a speific value
								if (cell.Column.ID != null && cell.Column.Bind.CompareTo(sBind) == 0)
								{
									// The value is returned as text; callers convert it.
									strReturn = cell.Value.ToString();
									break;
								}
							}
						}
					}
				}
			}

			return strReturn;
		}

		/// <summary>
		/// Returns the first control-value key that ends with sName, in dictionary enumeration
		/// order, or an empty string when none does; "gConditions" matches a key such as
		/// "x_gConditions".
		/// </summary>
		private string GetGridName(string sName)
		{
			string strRet = "";
			string csKeyData = "";
			IDictionaryEnumerator keys = VContext.ControlValues.GetEnumerator();
		
			if (keys != null)
			{
				while (keys.MoveNext())
				{
					csKeyData = keys.Key.ToString();
					if (csKeyData.EndsWith(sName))
					{
						strRet = csKeyData;
						break;
					}
				}
			}
			return strRet;
		}
		#endregion GetGridCellData
		
		#region SetBoundDataUpdateForGrids
		/// <summary>
		/// This method makes sure all the bound data is up to date before 
		/// the grids try to access the bound data.
		/// </summary>
		/// <returns></returns>
		private Result SetBoundDataUpdateForGrids()
		{
			// Refreshes each listed grid that has state on this request, found by suffix through
			// GetGridName, and skips the rest; ReloadApplication calls it before reloading the
			// case.
			Result result = Result.Success;

			string sControlName = "";	

			// contacts grid
			sControlName = GetGridName("gContacts");
			GridState gridState = (GridState) GetControlValue(sControlName);
			if (gridState != null)
			{
				gridState.Refresh(true);
			}

			// inspections grid
			sControlName = GetGridName("gInspections");
			gridState = (GridState) GetControlValue(sControlName);
			if (gridState != null)
			{
				gridState.Refresh(true);
			}

			// conditions grid
			sControlName = GetGridName("gConditions");
			gridState = (GridState) GetControlValue(sControlName);
			if (gridState != null)
			{
				gridState.Refresh(true);
			}
			
			// addresses grid
			sControlName = GetGridName("gAddressesGrid");
			gridState = (GridState) GetControlValue(sControlName);
			if (gridState != null)
			{
				gridState.Refresh(true);
			}

			// parcels grid
			sControlName = GetGridName("gParcelsGrid");
			gridState = (GridState) GetControlValue(sControlName);
			if (gridState != null)
			{
				gridState.Refresh(true);
			}

			// status grid
			sControlName = GetGridName("gStatus");
			gridState = (GridState) GetControlValue(sControlName);
			if (gridState != null)
			{
				gridState.Refresh(true);
			}

			// fees grid
			sControlName = GetGridName("gFees");
			gridState = (GridState) GetControlValue(sControlName);
			if (gridState != null)
			{
				gridState.Refresh(true);
			}

			// fee transactions grid
			sControlName = GetGridName("gFeeTransactions");
			gridState = (GridState) GetControlValue(sControlName);
			if (gridState != null)
			{
				gridState.Refresh(true);
			}


			// fee payments grid
			sControlName = GetGridName("gFeePayments");
			gridState = (GridState) GetControlValue(sControlName);
			if (gridState != null)
			{
				gridState.Refresh(true);
			}

			return result;
		}
		#endregion SetBoundDataUpdateForGrids
		
		#region ReloadApplication
		/// <summary>
		/// Refreshes the grids, reloads the case by its current CaseKey and, on success, pushes it
		/// to the child applets; callers switching cases set CaseKey first, as OnApplicationReload
		/// does.
		/// </summary>
		private Result ReloadApplication()
		{
			Result res = Result.Success;
			ICase tcase = (ICase)this.CompList.GetByID(m_CASE);
			if (tcase!=null)
			{
				SetBoundDataUpdateForGrids();

				res = tcase.LoadByKey();

				if (res.IsSuccess)
				{
					res = base.ToChildApplets();
				}
			}
			return res;
		}
		#endregion

		#region FindGridState
		/// <summary>
		/// Searches through the control values to find the control ID that exactly matches sGridID
		/// or the gridstate that ends with "_"sGridID
		/// </summary>
		/// <param name="sGridID"></param>
		/// <returns></returns>
		private GridState FindGridState(string sGridID)
		{
			// Unlike GetGridName, this matches the exact ID or any key containing "_" plus the ID
			// anywhere, not only at the end.
			string csFindByID = "_" + sGridID;
		
			IDictionaryEnumerator enumDictionary = VContext.ControlValues.GetEnumerator();
			while (enumDictionary.MoveNext())
			{
				if(enumDictionary.Key.ToString() == sGridID || 
					enumDictionary.Key.ToString().IndexOf(csFindByID) != -1)
				{
					// The full runtime type name is compared, so only values whose type is exactly
					// GridState are returned.
					if (enumDictionary.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
					{
						return (GridState)enumDictionary.Value;
					}
				}
			}
			return null;
		}

		#endregion FindGridState

		#region ValidateNewRelationShip

		/// <summary>
		/// Returns "PASSES" or a message for the user. Checks run in order: the number exists, it
		/// is not the case's own number, it is not already a child, and it is not already a parent.
		/// OnParentChildSave compares the return value with "PASSES" literally.
		/// </summary>
		public string ValidateNewRelationShip(ICase app, string addedNumber)
		{
			ICase testApp = (ICase)this.NewComponent("Welririx.CDR.CodeEnforcement.Case");
			testApp.CaseNumber = addedNumber;
			// Loads by case number on a fresh component, so the case in CompList is not touched.
			Result res = testApp.Load();

			if(res.IsNoDataFound)
				return "No application exists with this number.";
			
			if(app.CaseNumber == addedNumber)
				return "Cannot make an application a parent or a child of itself.";

			foreach(IParentChildRelationship relation in app.ChildRelationships)
			{
				if(relation.ChildCase.CaseNumber == addedNumber)
					return "Case is already a child.";
			}
			
			foreach(IParentChildRelationship relation in app.ParentRelationships)
			{
				if(relation.ParentCase.CaseNumber == addedNumber)
					return "Case is already a parent.";
			}
			
			return "PASSES";
		}

		#endregion

		#region Rule_OnParentAdd

		public Result OnParentAdd()
		{
			Result res = Result.Success;

			IParentChildRelationship relation = (IParentChildRelationship)this.CompList.GetByID(m_Relationship);
			// The shared relationship component is emptied so the editor starts blank; the add
			// flag makes OnParentChildSave insert rather than update.
			relation.Clear();

			this.SaveStateValue(m_IsAddNotUpdate, true);

			// Opens the parent editor page in a 575 by 431 modal window.
			res = this.OpenModalWindow(PagePath + "/CaseViewerRelationShipEditorParent.aspx", 575, 431, "Parent Relationship");
			return res;            
		}

		#endregion

		#region Rule_OnParentUpdate

		public Result OnParentUpdate(params object[] obj)
		{
			Result res = Result.Success;

			IParentChildRelationship relation = (IParentChildRelationship)this.CompList.GetByID(m_Relationship);
			relation.Clear();

			// obj[0] must be a boxed int holding the relationship key, which is loaded so the
			// editor shows the stored link.
			relation.ParentChildRelationshipsKey = (int)obj[0];
			relation.Load();

			this.SaveStateValue(m_IsAddNotUpdate, false);

			res = this.OpenModalWindow(PagePath + "/CaseViewerRelationShipEditorParent.aspx", 575, 431, "Parent Relationship");
			return res;  
		}

		#endregion

		#region Rule_OnChildAdd

		public Result OnChildAdd()
		{
			Result res = Result.Success;

			IParentChildRelationship relation = (IParentChildRelationship)this.CompList.GetByID(m_Relationship);
			relation.Clear();

			this.SaveStateValue(m_IsAddNotUpdate, true);

			// Same as OnParentAdd, using the child editor page.
			res = this.OpenModalWindow(PagePath + "/CaseViewerRelationShipEditorChild.aspx", 575, 431, "Child Relationship");
			return res;            
		}

		#endregion

		#region Rule_OnChildUpdate

		public Result OnChildUpdate(params object[] obj)
		{
			Result res = Result.Success;

			IParentChildRelationship relation = (IParentChildRelationship)this.CompList.GetByID(m_Relationship);
			relation.Clear();

			// Same as OnParentUpdate, using the child editor page.
			relation.ParentChildRelationshipsKey = (int)obj[0];
			relation.Load();

			this.SaveStateValue(m_IsAddNotUpdate, false);

			res = this.OpenModalWindow(PagePath + "/CaseViewerRelationShipEditorChild.aspx", 575, 431, "Child Relationship");
			return res;  
		}

		#endregion

		#region Rule_OnParentChildSave

		/// <summary>
		/// Validates and saves the relationship being edited, with obj[0] naming the side as
		/// "Parent" or "Child". On "PASSES" the link is added or updated and the modal closes;
		/// otherwise the message is shown at the case number field.
		/// </summary>
		public Result OnParentChildSave(params object[] obj)
		{
			Result res = Result.Success;

			IParentChildRelationship relation = (IParentChildRelationship)this.CompList.GetByID(m_Relationship);
			ICase app = (ICase)this.CompList.GetByID(m_CASE);
			// The cast requires IsAddNotUpdate to have been stored by one of the editor openers.
			bool bAddOrUpdate = (bool)GetStateValue(m_IsAddNotUpdate);
			string parentOrChild = (string)obj[0];
			// Starts empty, so an obj[0] other than "Parent" or "Child" fails validation and shows
			// an empty message.
			string result = "";

			if(parentOrChild.Equals("Parent"))
			{
				if(!bAddOrUpdate)
				{
					// For an update, the existing entry is taken out of the case's collection
					// before validation; otherwise ValidateNewRelationShip would report the link
					// as already present.
					app.ParentRelationships.RemoveByKey(relation.ParentChildRelationshipsKey);
				}

				result = ValidateNewRelationShip(app, relation.ParentCase.CaseNumber);
				
				// Loading by ID fills the related case from the number typed in the editor; its
				// result is combined into res.
				res += relation.ParentCase.LoadByID();

				if(!bAddOrUpdate)
				{
					// The entry is put back after validation, so the collection is whole again
					// whatever the outcome.
					app.ParentRelationships.Add(relation);
				}
			}

			if(parentOrChild.Equals("Child"))
			{
				if(!bAddOrUpdate)
				{
					app.ChildRelationships.RemoveByKey(relation.ParentChildRelationshipsKey);
				}
				
				result = ValidateNewRelationShip(app, relation.ChildCase.CaseNumber);
				
				res += relation.ChildCase.LoadByID();

				if(!bAddOrUpdate)
				{
					app.ChildRelationships.Add(relation);
				}
			}

			//if all the world is happy
			if (result.Equals("PASSES"))
			{
				//set all the beautifull IDs
				//in the related record business components
				res = relation.ParentCase.LoadByID();

				if (bAddOrUpdate)
				{
					// Insert or update follows the flag; on success the flag is cleared and the
					// modal closes with the grid refresh name.
					res = AddRelationship(app, relation, parentOrChild);
				}
				else
				{
					res = UpdateRelationship(app, relation, parentOrChild);
				}

				if (res.IsSuccess)
				{
					this.ClearStateValue(m_IsAddNotUpdate);
					res = base.CloseModalView("RefreshParentChildGrids");
				}
			}
			else
			{
				// The message goes to the case number field, addressed by its decorated name.
				CmdSetValidationMsg cmd = new CmdSetValidationMsg(base.GetDecoratedName("ebAppNo"), result);
				res = base.Page.AddCommand(cmd);
			}

			return res;
		}

		#endregion

		#region AddRelationship

		public Result AddRelationship(ICase app, IParentChildRelationship relation, string parentOrchild)
		{
			Result res = Result.Success;

			if (parentOrchild.Equals("Parent"))
			{
				// For a parent link the current case becomes the child before storing; on success
				// the parent collection is reloaded for this case and the flag is set to false.
				relation.ChildCase.CaseKey = app.CaseKey;
				res = relation.AddParentChildRelationship();

				if (res.IsSuccess)
				{
					this.SaveStateValue(m_IsAddNotUpdate, false);
					app.ParentRelationships.Clear();
					app.ParentRelationships.ChildCase = app.CaseKey;
					app.ParentRelationships.LoadByID();
				}
			}

			if (parentOrchild.Equals("Child"))
			{
				// For a child link the current case becomes the parent.
				relation.ParentCase.CaseKey = app.CaseKey;
				res = relation.AddParentChildRelationship();

				if (res.IsSuccess)
				{
					this.SaveStateValue(m_IsAddNotUpdate, false);
					app.ChildRelationships.Clear();
					app.ChildRelationships.ParentCase = app.CaseKey;
					app.ChildRelationships.LoadByID();
				}
			}

			return res;
		}

		#endregion 
		
		#region UpdateRelationship

		public Result UpdateRelationship(ICase app, IParentChildRelationship relation,string parentOrchild)
		{
			Result res = Result.Success;

			if (parentOrchild.Equals("Parent"))
			{
				// Stores the edited link as it is, with no key reassignment, then reloads the
				// matching collection for this case.
				res = relation.UpdateParentChildRelationship();

				if (res.IsSuccess)
				{
					app.ParentRelationships.Clear();
					app.ParentRelationships.ChildCase = app.CaseKey;
					app.ParentRelationships.LoadByID();
				}
			}

			if (parentOrchild.Equals("Child"))
			{
				res = relation.UpdateParentChildRelationship();

				if (res.IsSuccess)
				{
					app.ChildRelationships.Clear();
					app.ChildRelationships.ParentCase = app.CaseKey;
					app.ChildRelationships.LoadByID();
				}
			}

			return res;
		}

		#endregion 
		
		#region Rule_OnRelationClose

		public Result OnRelationClose()
		{
			Result res = Result.Success;

			// Clears the add/update flag on cancel and closes the modal with the same refresh name
			// as a save.
			this.ClearStateValue(m_IsAddNotUpdate);
			res = base.CloseModalView("RefreshParentChildGrids");

			return res;
		}

		#endregion 

		#region Rule_RefreshParentChildGrids

		public Result RefreshParentChildGrids()
		{
			Result result = Result.Success;
			GridState childrenGrid = (GridState)GetControlValueContaining("grChildren");
			GridState parentGrid = (GridState)GetControlValueContaining("grParents");

			// Refreshes only when both grids have state; with either one missing, neither is
			// refreshed.
			if (childrenGrid != null && parentGrid != null)
			{
				childrenGrid.Refresh(true);
				parentGrid.Refresh(true);
			}
			
			return result;
		}

		#endregion

		#region Rule_SetParentChildGridTitles
		/// <summary>
		/// Sets the titles of the Applications tgo read "This xxx application has the following applications as children:"
		/// </summary>
		/// <returns></returns>
		public Result SetParentChildGridTitles()
		{
			Result result = Result.Success;
			ICase app = (ICase)this.CompList.GetByID(m_CASE);

			if (app != null)
			{
				string sCaseDescription =  app.CaseType.Description;
				// Titles take the case type's description, so a description of "Noise" gives "This
				// Noise application has the following applications as parents:".
				string parentHearScript = "This " + sCaseDescription + " application has the following applications as parents:";
				string childHearScript = "This " + sCaseDescription + " application has the following applications as children:";

				// to avoid sl jscript errors
				string parentGridConName = this.GetDecoratedName("grParents");
				string childGridConName = this.GetDecoratedName("grChildren");

				if (childGridConName != null && parentGridConName != null)
				{
					// Each script finds its grid on the client by decorated name and then calls
					// setTitle on it; both are sent as page commands.
					string parentForScript = ControlUtils.GetFindControlScript("parentGrid", parentGridConName);
					string childForScript = ControlUtils.GetFindControlScript("childGrid", childGridConName);
					
					string parentScript = "parentGrid.setTitle(\"" + parentHearScript + "\");";
					string childScript = "childGrid.setTitle(\"" + childHearScript + "\");";

					base.Page.AddCommand(new CmdRenderScript(parentForScript + parentScript));
					base.Page.AddCommand(new CmdRenderScript(childForScript + childScript));
				}
			}

			return result;
		}

		#endregion 
		
		#region CodeEnforcementPopup
		public Result CodeEnforcementPopup()
		{
			Result res = Result.Success; 
	
			// Single parameter, true, passed to the popup; the launching control's ID is saved in
			// session for PopupClosed.
			object[] param = new object[1];
			param[0] = true;
	
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			res = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CodeEnforcementPopupApplet", new EventDelegate(this.PopupClosed), param);        
	
			return res;
		}
		#endregion CodeEnforcementPopup

		#region PopupClosed
		public Result PopupClosed(params object[] info)
		{
			if (info != null &&  info.Length > 0 && info[0] is GridState)
			{
				// Takes the launching control's ID from session and removes the entry, then writes
				// the grid's selected key as text into that control.
				string strTargetControlID = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);

				GridState gs = info[0] as GridState;
			
				if(gs != null)
				{

					return SetControlValue(strTargetControlID, Welririx.Core.Converter.CastToString(gs.SelectedKey));
				}

			}
			return Result.Success;
		}
		#endregion PopupClosed


		#endregion Methods

		#region *** Applet Access Control Methods   ******

		#region SetAccessFromCaseType
		private Result SetAccessFromCaseType()
		{
			Result result = Result.Success;

			ICase app = (ICase)this.CompList.GetByID(m_CASE);
			if (app!=null)
			{
				string caseType = app.CaseType.CaseType;

				// Access for menu items, grids and tabs is reapplied only when the case type
				// differs from the stored one, so moving between cases of the same type skips the
				// work.
				if (this.CurrentCaseType == null || this.CurrentCaseType != caseType)
				{
					this.CurrentCaseType = caseType;

					result += SetAccessActionButtonItems(caseType);
					result += SetAccessGridItems(caseType);
					result += SetAccessOnTabPanes(caseType);

					bool rights = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Map");

					// The map control's attribute name is written with a different capital letter
					// depending on InViewPage.
					if ( base.InViewPage )
						base.SetControlAttribute("MapDrawer1", "Enabled", rights);
					else
						base.SetControlAttribute("MapDrawer1", "enabled", rights);
					
					rights = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Case");

					// The check-status button is enabled whatever the user's rights.
					result += base.Page.AddCommand(new CmdSetInternalButtonDisabled("btCheckStatus", false));
				}
			}

			return result;
		}
		#endregion SetAccessFromCaseType

		#region SetAccessOnTabSwap
		private Result SetAccessOnTabSwap()
		{
			Result result = Result.Success;

			ICase app = (ICase)this.CompList.GetByID(m_CASE);
			if (app!=null)
			{
				string caseType = app.CaseType.CaseType;
				// Uses the control-based version of the grid checks, which finds Grid controls by
				// decorated name rather than posted grid states.
				result += SetAccessGridItemsInOnLoad(caseType);
			}

			return result;
		}
		#endregion SetAccessOnTabSwap

		#region SetAccessActionButtonItems
		/// <summary>
		/// Call to set the enabled status of each item in the action menu button (btAction)
		/// </summary>
		/// <param name="caseType"></param>
		/// <returns></returns>
		private Result SetAccessActionButtonItems(string caseType)
		{
			Result result = Result.Success;

			bool rights;
			
			// Change Case Information
			rights = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/Action Menu/Change Case Information");
			// Each action menu command is shown or hidden from one right under the case type's
			// Action Menu path; the paths must match the access entries exactly, including doubled
			// segments such as "Change Contacts/Change Contacts".
			result += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeApplicationInfo", rights));
            
			// Change Case Type and Property
			rights = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/Action Menu/Change Case Type and Property/Change Case Type and Property");
			result += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeSiteProperty", rights));
            
			// Change Contacts
			rights = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/Action Menu/Change Contacts/Change Contacts");
			result += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeContacts", rights));

			// Chnage Case Status State
			rights = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/Action Menu/Change Case Status State");
			result += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeStatusState", rights));

			// Pay Fee
			rights = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/Action Menu/Pay Fee");
			result += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcPayFee", rights));
								
			// Recaluate Fee
			rights = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/Action Menu/Recalculate Fee");
			result += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcRecalcFee", rights));
			
			// Refund Fee
			rights = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/Action Menu/Refund Fee");
			result += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcRefundFee", rights));
			
			// Waive Fee
			rights = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/Action Menu/Waive Fee");
			result += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcWaiveFee", rights));

			// Confirm Payment
			rights = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/Action Menu/Confirm Payment");
			result += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcConfirmPayment", rights));

			// Reverse Payment
			rights = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/Action Menu/Reverse Payment");
			result += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcReversePayment", rights));
			
			// Void Payment
			rights = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/Action Menu/Void Payment");
			result += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcVoidPayment", rights));

			// Transfer Overpayment
			rights = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/Action Menu/Transfer Overpayment");
			result += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcXferOverpayment", rights));

			// Refund Overpayment
			rights = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/Action Menu/Refund Overpayment");
			result += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcRefundOverpayment", rights));

			// Create Inspection
			rights = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/Action Menu/Create Inspection");
			result += base.Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcCreateInspection", rights));
			
			return result;
		}
		#endregion

		#region SetAccesGridItems
		/// <summary>
		/// Call to enable or disable grid add, edit, and delete buttons
		/// This is also where you can hide the entire grid
		/// </summary>
		/// <param name="caseType"></param>
		/// <returns></returns>
		private Result SetAccessGridItems(string caseType)
		{
			// Works on grids that have posted state on this request: it sets the add, edit and
			// delete permissions where listed and shows or hides the grid's outer container by its
			// view right. Grids without state are skipped.
			Result result = Result.Success;

			// View Contacts Tab -> gContacts
			GridState gridState = (GridState) GetControlValueContaining("gContacts");
			if (gridState != null)
			{
				// The container shown or hidden is the decorated grid name followed by "_Outer".
				result += base.ShowControl(base.GetDecoratedName("gContacts") + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Contacts/View Contacts"));
			}

			// View Fees Tab -> gFeePayments
			gridState = (GridState) GetControlValueContaining("gFeePayments");
			if (gridState != null)
			{
				result += base.ShowControl(base.GetDecoratedName("gFeePayments") + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Fees/View Fee Payments/View Fee Payments"));
			}

			// View Fees Tab -> gFeeTransactions
			gridState = (GridState) GetControlValueContaining("gFeeTransactions");
			if (gridState != null)
			{
				result += base.ShowControl(base.GetDecoratedName("gFeeTransactions") + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Fees/View Fee Transactions/View Fee Transactions"));

			}

			// View Fees Tab -> gFees
			gridState = (GridState) GetControlValueContaining("gFees");
			if (gridState != null)
			{
				// The fees grid gets only its add permission set here.
				gridState.CanAdd = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Fees/View Fees/Add");

				// don't allow to delete existing rows
				result += base.ShowControl(base.GetDecoratedName("gFees") + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Fees/View Fees/View Fees"));
			}

			// View Activities Tab -> gConditions
			gridState = (GridState) GetControlValueContaining("gConditions");
			if (gridState != null)
			{
				gridState.CanAdd = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Activities/View Conditions/Add");
				gridState.CanEdit = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Activities/View Conditions/Update");
				gridState.CanDelete = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Activities/View Conditions/Delete");

				result += base.ShowControl(base.GetDecoratedName("gConditions") + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Activities/View Conditions/View Conditions"));
			}

			// View Activities Tab -> gInspections
			gridState = (GridState) GetControlValueContaining("gInspections");
			// Buttons are not hidden beacuse we don't know how to access the inspections process yet.
			if (gridState != null)
			{
				result += base.ShowControl(base.GetDecoratedName("gInspections") + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Activities/View Inspections/View Inspections"));
			}

			// View Supplemnetary Tab -> gEmployees
			gridState = (GridState) GetControlValueContaining("gEmployees");
			if (gridState != null)
			{
				gridState.CanAdd = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Supplementary/View Employees/Add");
				gridState.CanDelete = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Supplementary/View Employees/Delete");
				gridState.CanEdit= base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Supplementary/View Employees/Update");

				result += base.ShowControl(base.GetDecoratedName("gEmployees") + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Supplementary/View Employees/View Employees"));
			}

			// View Supplementary Tab -> gEventLog
			gridState = (GridState) GetControlValueContaining("gEventLog");
			if (gridState != null)
			{
				gridState.CanAdd = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Supplementary/View Log/Add");
				gridState.CanDelete = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Supplementary/View Log/Delete");
				gridState.CanEdit = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Supplementary/View Log/Update");
				result += base.ShowControl(base.GetDecoratedName("gEventLog") + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Supplementary/View Log/View Log"));
			}

			// View Assoc Service Requests Tab -> SR Grid
			gridState = (GridState) GetControlValueContaining(m_SR_GRID_ID);
			if (gridState != null)
			{
				gridState.CanAdd = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Assoc Service Requests/View Assoc Service Requests/Add");
				gridState.CanDelete = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Assoc Service Requests/View Assoc Service Requests/Delete");
				result += base.ShowControl(GetDecoratedName(m_SR_GRID_ID) + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Assoc Service Requests/View Assoc Service Requests/View Assoc Service Requests"));
			}
			
			// View Related Records Tab -> Parents Grid
			gridState = (GridState) GetControlValueContaining("grParents");
			if (gridState != null)
			{
				gridState.CanAdd = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Related Records/View Parents/Add");
				gridState.CanDelete = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Related Records/View Parents/Delete");
				gridState.CanEdit = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Related Records/View Parents/Update");
				
				result += base.ShowControl(base.GetDecoratedName("grParents") + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Related Records/View Parents/View Parents"));
			}

			// View Related Records Tab -> Children Grid
			gridState = (GridState) GetControlValueContaining("grChildren");
			if (gridState != null)
			{
				gridState.CanAdd = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Related Records/View Children/Add");
				gridState.CanDelete = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Related Records/View Children/Delete");
				gridState.CanEdit = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Related Records/View Children/Update");
				
				result += base.ShowControl(base.GetDecoratedName("grChildren") + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Related Records/View Children/View Children"));
			}

			return result;
		}
		#endregion SetAccessGridItems

		#region SetAccessGridItemsInOnLoad
		/// <summary>
		/// Call to enable or disable grid add, edit, and delete buttons
		/// This is also where you can hide the entire grid
		/// </summary>
		/// <param name="caseType"></param>
		/// <returns></returns>
		private Result SetAccessGridItemsInOnLoad(string caseType)
		{
			// Applies the same rights as SetAccessGridItems to Grid controls found by decorated
			// name; the two lists must be kept in step when a grid is added.
			Result result = Result.Success;

			// View Contacts Tab -> gContacts
			Grid grid = (Grid)base.FindControl(base.GetDecoratedName("gContacts"));
			if ( grid != null )
			{
				result += base.ShowControl(base.GetDecoratedName("gContacts") + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Contacts/View Contacts"));
			}

			// View Fees Tab -> gFeePayments
			grid = (Grid)base.FindControl(base.GetDecoratedName("gFeePayments"));
			if ( grid != null )
			{
				result += base.ShowControl(base.GetDecoratedName("gFeePayments") + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Fees/View Fee Payments/View Fee Payments"));
			}

			// View Fees Tab -> gFeeTransactions
			grid = (Grid)base.FindControl(base.GetDecoratedName("gFeeTransactions"));
			if ( grid != null )
			{
				result += base.ShowControl(base.GetDecoratedName("gFeeTransactions") + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Fees/View Fee Transactions/View Fee Transactions"));

			}

			// View Fees Tab -> gFees
			grid = (Grid)base.FindControl(base.GetDecoratedName("gFees"));
			if ( grid != null )
			{
				grid.CanAdd = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Fees/View Fees/Add");

				// don't allow to delete existing rows
				result += base.ShowControl(base.GetDecoratedName("gFees") + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Fees/View Fees/View Fees"));
			}

			// View Activities Tab -> gConditions
			grid = (Grid)base.FindControl(base.GetDecoratedName("gConditions"));
			if ( grid  != null )
			{
				grid.CanAdd = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Activities/View Conditions/Add");
				grid.CanEdit = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Activities/View Conditions/Update");
				grid.CanDelete = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Activities/View Conditions/Delete");

				result += base.ShowControl(base.GetDecoratedName("gConditions") + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Activities/View Conditions/View Conditions"));
			}

			// View Activities Tab -> gInspections
			grid = (Grid)base.FindControl(base.GetDecoratedName("gInspections"));
			// Buttons are not hidden beacuse we don't know how to access the inspections process yet.
			if ( grid != null )
			{
				result += base.ShowControl(base.GetDecoratedName("gInspections") + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Activities/View Inspections/View Inspections"));
			}

			// View Supplemnetary Tab -> gEmployees
			grid = (Grid)base.FindControl(base.GetDecoratedName("gEmployees"));
			if ( grid != null )
			{
				grid.CanAdd = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Supplementary/View Employees/Add");
				grid.CanDelete = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Supplementary/View Employees/Delete");
				grid.CanEdit= base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Supplementary/View Employees/Update");

				result += base.ShowControl(base.GetDecoratedName("gEmployees") + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Supplementary/View Employees/View Employees"));
			}

			// View Supplementary Tab -> gEventLog
			grid = (Grid)base.FindControl(base.GetDecoratedName("gEventLog"));
			if ( grid != null )
			{
				grid.CanAdd = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Supplementary/View Log/Add");
				grid.CanDelete = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Supplementary/View Log/Delete");
				grid.CanEdit = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Supplementary/View Log/Update");
				result += base.ShowControl(base.GetDecoratedName("gEventLog") + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Supplementary/View Log/View Log"));
			}

			// View Assoc Service Requests Tab -> SR Grid
			grid = (Grid)base.FindControl(base.GetDecoratedName(m_SR_GRID_ID));
			if ( grid != null )
			{
				grid.CanAdd = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Assoc Service Requests/View Assoc Service Requests/Add");
				grid.CanDelete = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Assoc Service Requests/View Assoc Service Requests/Delete");
				result += base.ShowControl(GetDecoratedName(m_SR_GRID_ID) + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Assoc Service Requests/View Assoc Service Requests/View Assoc Service Requests"));
			}
			
			// View Related Records Tab -> Parents Grid
			grid = (Grid)base.FindControl(base.GetDecoratedName("grParents"));
			if ( grid != null )
			{
				grid.CanAdd = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Related Records/View Parents/Add");
				grid.CanDelete = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Related Records/View Parents/Delete");
				grid.CanEdit = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Related Records/View Parents/Update");
				
				result += base.ShowControl(base.GetDecoratedName("grParents") + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Related Records/View Parents/View Parents"));
			}

			// View Related Records Tab -> Children Grid
			grid = (Grid)base.FindControl(base.GetDecoratedName("grChildren"));
			if ( grid != null )
			{
				grid.CanAdd = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Related Records/View Children/Add");
				grid.CanDelete = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Related Records/View Children/Delete");
				grid.CanEdit = base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Related Records/View Children/Update");
				
				result += base.ShowControl(base.GetDecoratedName("grChildren") + "_Outer", 
					base.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/View Related Records/View Children/View Children"));
			}

			return result;
		}
		#endregion SetAccessGridItems
	
		#region SetAccessOnTabPanes
		/// <summary>
		/// Sets the access of each tab.  Once it is turned off, it is not coming back on.
		/// </summary>
		/// <param name="caseType"></param>
		/// <returns></returns>
		private Result SetAccessOnTabPanes(string caseType)
		{
			Result result = Result.Success;

			// Each tab of tpCaseInfo is shown or hidden by one page command, using the right named
			// by repeating the tab's area, such as "View Fees/View Fees" under this prefix.
			string basePath = "CDR/Code Enforcement/Case Types/" + caseType + "/Case/View Case/";

			// View Code Violations Tab -> tpgApplViewer9
			bool accessOnTab = base.CurrentUser.HaveAccRight(basePath + "View Code Violations/View Code Violations");
			result += base.Page.AddCommand(new CmdShowTab("tpCaseInfo", "tpgApplViewer9", accessOnTab)); 

			// View Assoc Service Requests Tab -> tpgApplViewer8
			accessOnTab = base.CurrentUser.HaveAccRight(basePath + "View Assoc Service Requests/View Assoc Service Requests");
			result += base.Page.AddCommand(new CmdShowTab("tpCaseInfo", "tpgApplViewer8", accessOnTab)); 

			// View Related Records Tab -> tpgApplViewer10
			accessOnTab = base.CurrentUser.HaveAccRight(basePath + "View Related Records/View Related Records");
			result += base.Page.AddCommand(new CmdShowTab("tpCaseInfo", "tpgApplViewer10", accessOnTab)); 

			// View Attachments Tab -> tpgApplViewer7
			accessOnTab = base.CurrentUser.HaveAccRight(basePath + "View Attachments/View Attachments");
			result += base.Page.AddCommand(new CmdShowTab("tpCaseInfo", "tpgApplViewer7", accessOnTab)); 

			// View Case Details Tab -> tabPage1
			accessOnTab = base.CurrentUser.HaveAccRight(basePath + "View Case Details/View Case Details");
			result += base.Page.AddCommand(new CmdShowTab("tpCaseInfo", "tabPage1", accessOnTab)); 

			// View Supplementary Tab -> tpgApplViewer6
			accessOnTab = base.CurrentUser.HaveAccRight(basePath + "View Supplementary/View Supplementary");
			result += base.Page.AddCommand(new CmdShowTab("tpCaseInfo", "tpgApplViewer6", accessOnTab)); 

			// View Activities Tab -> tpgApplViewer5
			accessOnTab = base.CurrentUser.HaveAccRight(basePath + "View Activities/View Activities");
			result += base.Page.AddCommand(new CmdShowTab("tpCaseInfo", "tpgApplViewer5", accessOnTab)); 

			// View Status History Tab -> tpgApplViewer4
			accessOnTab = base.CurrentUser.HaveAccRight(basePath + "View Status History/View Status History");
			result += base.Page.AddCommand(new CmdShowTab("tpCaseInfo", "tpgApplViewer4", accessOnTab)); 

			// View Fees Tab -> tpgFees
			accessOnTab = base.CurrentUser.HaveAccRight(basePath + "View Fees/View Fees");
			result += base.Page.AddCommand(new CmdShowTab("tpCaseInfo", "tpgFees", accessOnTab)); 

			// View Contacts Tab -> tpgApplViewer3
			accessOnTab = base.CurrentUser.HaveAccRight(basePath + "View Contacts/View Contacts");
			result += base.Page.AddCommand(new CmdShowTab("tpCaseInfo", "tpgApplViewer3", accessOnTab)); 

			// View Associated Property Tab -> tpgApplViewer2
			accessOnTab = base.CurrentUser.HaveAccRight(basePath + "View Site Property/View Site Property");
			result += base.Page.AddCommand(new CmdShowTab("tpCaseInfo", "tpgApplViewer2", accessOnTab)); 

			// View Case Information Tab -> tpgApplViewer1
			accessOnTab = base.CurrentUser.HaveAccRight(basePath + "View Case Information/View Case Information");
			result += base.Page.AddCommand(new CmdShowTab("tpCaseInfo", "tpgApplViewer1", accessOnTab)); 

			 return result;
		}
		#endregion Methods

		#endregion Applet Access Control Method

		#endregion

    }
}
