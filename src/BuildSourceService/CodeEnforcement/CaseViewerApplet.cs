/*
 * Drives the code enforcement case viewer. SetDefaultValues registers the business components, and
 * InitView(objKey) loads the case by key, its primary contact and its parent and child
 * relationships, then opens the viewer window. The InitialLoad overloads work out view access from
 * the case type and status. They then swap in the full header and tab controls or blank
 * placeholders, and pick a site browser control. Per-viewer values such as the current index, tab
 * decorators and grid settings are kept in applet state. CleanUpStateSettings clears that state.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.IBusiness;
using Welririx.Loader;
using Welririx.Security;
using Welririx.Security.IBusiness.Secured;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Pages;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Xml.Serialization;
using Welririx.CDR;
using Welririx.EditableBox;
using Welririx.UI.Web.Responsive;

namespace Welririx.CDR.CodeEnforcement
{
	public partial class CaseViewerApplet : Welririx.CDR.ApplicationViewerBaseApplet
	{
		#region Constants

		/// <summary>
		/// Grid column ids for the primary contact and responsible account holder columns, kept
		/// beside the component and state ids below.
		/// </summary>
		private const string PrimaryContactGridColumnId = "gcPrimaryContact";
		private const string RespAcctHolderGridColumnId = "gcRespAccountHolder";

		private const string m_defaultTabID = "Case Information";

		/// <summary>
		/// Ids under which components are registered in CompList by SetDefaultValues and later
		/// looked up with GetByID; a lookup must use the same string it was added with.
		/// </summary>
		private const string m_COMPID_EventLog = "EventLog";
		protected const string m_COMPID_APSRCOL = "ApplicationServiceRequest";
		protected const string m_COMPID_SRCOL = "ServiceRequest";
		protected const string m_COMPID_APINCCOL = "ApplicationIncident";
		protected const string m_COMPID_INCCOL = "Incident";
		protected const string m_LIC_INC = "Incident";
		private const string m_COMPID_CASE_SearchColl = "CaseCollection";
		private const string m_COMPID_CASE_Search = "SearchCase";
		private const string m_CASE = "Case";
		private const string m_TMPL = "TemplateSetup";
		/// <summary>
		/// Add and update action codes; m_IsAddNotUpdate is the state key that tells the
		/// relationship editor pages which mode they are in.
		/// </summary>
		private const int m_nActionAdd = 1;
		private const int m_nActionUpd = 2;
		private const string m_Relationship = "ParentChildRelationship";
		private const string m_IsAddNotUpdate = "IsAddNotUpdate";
		private const string m_UCCID_InformationUCC = "uccInformationSwap";
		private const string m_COMPID_PRIMARYCONTACT = "PrimaryContact";
		/// <summary>
		/// State key shared by CurrentlyViewedCaseIndex and CurrentlyViewedApplicationIndex, so
		/// writing either property changes what the other returns.
		/// </summary>
		private const string m_STATE_CurrentCaseIndex = "CurrentCaseIndex";
		private const string m_STATE_GBInformationID = "GBInformationID";
		private const string m_CTRLID_NavBarID = "NBCaseInformationViewer";
		private const string m_CTRLID_Previous = "btnViewPrev";
		private const string m_CTRLID_Next = "btnViewNext";
		private const string m_STATE_ViewDisabled = "ViewDisabled";
		public const string m_COMPID_Application = "Application";


        /// <summary>
        /// Related applications grid settings held in applet state; SetupRelatedApplicationsGrid
        /// writes it and CleanUpStateSettings clears it.
        /// </summary>
        public RelatedApplications RelatedGridSettings
        {
            get { return (RelatedApplications)GetStateValue("RelatedGridSettings"); }
            set { SaveStateValue("RelatedGridSettings", value); }
        }

        /// <summary>
        /// This method is called by SetupRelatedApplicationsGrid, in order to include the correctly enabled
        /// menu options in the Related Applications applets
        /// </summary>
        /// <returns></returns>
        private ArrayList CheckLicenses()
        {
            //Path must match the current family page in the View Hierarchy - #3
            //need to pass through the record type for the permission

            // CDR/Code Enforcement/Case Types/Default/Case/View Case/View Related Records/View Linked Applications/View Linked Use
            ArrayList pFamilies = new ArrayList();
            // Set the Case permissions with respect to the Case Type and Status
            ICase c = (ICase)this.CompList.GetByID("Case");
            // With no case loaded no family is checked, so the returned list is empty and the grid
            // ends up with no rights.
            if (c != null)
            {
                // Each licensed family gets one FamilyStruct whose add, update and delete flags
                // come from HaveAccRight with two paths: one built from the case type and one from
                // the case status code.
                if (this.CurrentUser.HasLicense("CDR Building Permits"))
                {
                    FamilyStruct pBuilding;
                    pBuilding = new FamilyStruct();
                    pBuilding.Family = (int)PlDesignFamily.BU;
                    // For a case type "Noise", the first path reads "CDR/Code Enforcement/Case
                    // Types/Noise/Case/View Case/.../View Linked Building/Add".
                    pBuilding.bCanAdd = this.CurrentUser.HaveAccRight(
                        "CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/View Related Records/View Linked Applications/View Linked Building/Add",
                        "CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Linked Applications/View Linked Building/Add/Status/" + c.CaseInfoStatus.Code);

                    pBuilding.bCanEdit = this.CurrentUser.HaveAccRight(
                        "CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/View Related Records/View Linked Applications/View Linked Building/Update",
                        "CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Linked Applications/View Linked Building/Update/Status/" + c.CaseInfoStatus.Code);

                    pBuilding.bCanDelete = this.CurrentUser.HaveAccRight(
                        "CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/View Related Records/View Linked Applications/View Linked Building/Delete",
                        "CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Linked Applications/View Linked Building/Delete/Status/" + c.CaseInfoStatus.Code);
                    // Entries are added in the order the licenses are tested (building, licensing,
                    // project, planning, trade, use), and that order carries into the grid's
                    // Families array.
                    pFamilies.Add(pBuilding);
                }
                if (this.CurrentUser.HasLicense("CDR Licensing"))
                {
                    FamilyStruct pContacts;
                    pContacts = new FamilyStruct();
                    pContacts.Family = (int)PlDesignFamily.LI;
                    pContacts.bCanAdd = this.CurrentUser.HaveAccRight(
                        "CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/View Related Records/View Linked Applications/View Linked License/Add", 
                        "CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Linked Applications/View Linked License/Add/Status/" + c.CaseInfoStatus.Code);
                    pContacts.bCanEdit = this.CurrentUser.HaveAccRight(
                        "CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/View Related Records/View Linked Applications/View Linked License/Update", 
                        "CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Linked Applications/View Linked License/Update/Status/" + c.CaseInfoStatus.Code);
                    pContacts.bCanDelete = this.CurrentUser.HaveAccRight(
                        "CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/View Related Records/View Linked Applications/View Linked License/Delete", 
                        "CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Linked Applications/View Linked License/Delete/Status/" + c.CaseInfoStatus.Code);
                    pFamilies.Add(pContacts);
                }
                if (this.CurrentUser.HasLicense("CDR Project"))
                {
                    FamilyStruct pProject;
                    pProject = new FamilyStruct();
                    pProject.Family = (int)PlDesignFamily.PRO;
                    pProject.bCanAdd = this.CurrentUser.HaveAccRight(
                        "CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/View Related Records/View Linked Applications/View Linked Project/Add", 
                        "CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Linked Applications/View Linked Project/Add/Status/" + c.CaseInfoStatus.Code);
                    pProject.bCanEdit = this.CurrentUser.HaveAccRight(
                        "CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/View Related Records/View Linked Applications/View Linked Project/Update", 
                        "CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Linked Applications/View Linked Project/Update/Status/" + c.CaseInfoStatus.Code);
                    pProject.bCanDelete = this.CurrentUser.HaveAccRight(
                        "CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/View Related Records/View Linked Applications/View Linked Project/Delete", 
                        "CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Linked Applications/View Linked Project/Delete/Status/" + c.CaseInfoStatus.Code);
                    pFamilies.Add(pProject);
                }
                if (this.CurrentUser.HasLicense("CDR Planning"))
                {
                    FamilyStruct pPlanning;
                    pPlanning = new FamilyStruct();
                    pPlanning.Family = (int)PlDesignFamily.PL;
                    pPlanning.bCanAdd = this.CurrentUser.HaveAccRight(
                        "CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/View Related Records/View Linked Applications/View Linked Planning/Add", 
                        "CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Linked Applications/View Linked Planning/Add/Status/" + c.CaseInfoStatus.Code);
                    pPlanning.bCanEdit = this.CurrentUser.HaveAccRight(
                        "CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/View Related Records/View Linked Applications/View Linked Planning/Update", 
                        "CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Linked Applications/View Linked Planning/Update/Status/" + c.CaseInfoStatus.Code);
                    pPlanning.bCanDelete = this.CurrentUser.HaveAccRight(
                        "CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/View Related Records/View Linked Applications/View Linked Planning/Delete", 
                        "CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Linked Applications/View Linked Planning/Delete/Status/" + c.CaseInfoStatus.Code);
                    pFamilies.Add(pPlanning);
                }
                if (this.CurrentUser.HasLicense("CDR Trade Licensing"))
                {
                    FamilyStruct pLicensing;
                    pLicensing = new FamilyStruct();
                    pLicensing.Family = (int)PlDesignFamily.LIC;
                    pLicensing.bCanAdd = this.CurrentUser.HaveAccRight(
                        "CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/View Related Records/View Linked Applications/View Linked Trade/Add", 
                        "CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Linked Applications/View Linked Trade/Add/Status/" + c.CaseInfoStatus.Code);
                    pLicensing.bCanEdit = this.CurrentUser.HaveAccRight(
                        "CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/View Related Records/View Linked Applications/View Linked Trade/Update", 
                        "CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Linked Applications/View Linked Trade/Update/Status/" + c.CaseInfoStatus.Code);
                    pLicensing.bCanDelete = this.CurrentUser.HaveAccRight(
                        "CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/View Related Records/View Linked Applications/View Linked Trade/Delete", 
                        "CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Linked Applications/View Linked Trade/Delete/Status/" + c.CaseInfoStatus.Code);
                    pFamilies.Add(pLicensing);
                }
                if (this.CurrentUser.HasLicense("CDR Use"))
                {
                    FamilyStruct pUse;
                    pUse = new FamilyStruct();
                    pUse.Family = (int)PlDesignFamily.IU;
                    pUse.bCanAdd = this.CurrentUser.HaveAccRight(
                        "CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/View Related Records/View Linked Applications/View Linked Use/Add", 
                        "CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Linked Applications/View Linked Use/Add/Status/" + c.CaseInfoStatus.Code);
                    pUse.bCanEdit = this.CurrentUser.HaveAccRight(
                        "CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/View Related Records/View Linked Applications/View Linked Use/Update", 
                        "CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Linked Applications/View Linked Use/Update/Status/" + c.CaseInfoStatus.Code);
                    pUse.bCanDelete = this.CurrentUser.HaveAccRight(
                        "CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/View Related Records/View Linked Applications/View Linked Use/Delete", 
                        "CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Linked Applications/View Linked Use/Delete/Status/" + c.CaseInfoStatus.Code);
                    pFamilies.Add(pUse);
                }
            }

            // Holds between zero and six FamilyStruct entries, one for each family licence the
            // user holds.
            return pFamilies;
        }

        /// <summary>
        /// Builds the related applications grid settings from CheckLicenses and stores them in
        /// RelatedGridSettings.
        /// </summary>
        private void SetupRelatedApplicationsGrid()
        {
            RelatedApplications r = new RelatedApplications();
            r.GridTitle = "Other Applications and Licenses";

            ArrayList pFamilies = this.CheckLicenses();
            // Each grid-level flag is the OR of that flag across families. If Building allows add
            // but nothing else, and License allows nothing, the result is bGridCanAdd true while
            // update and delete stay false.
            if (pFamilies.Count > 0)
            {
                int i = 0;
                // Families is sized to the list count and filled in list order through the index
                // i.
                r.Families = new FamilyStruct[pFamilies.Count];
                foreach (var item in pFamilies)
                {
                    if (((FamilyStruct)item).bCanAdd)
                    {
                        r.bGridCanAdd = true;
                    }

                    if (((FamilyStruct)item).bCanEdit)
                    {
                        r.bGridCanUpdate = true;
                    }
                    if (((FamilyStruct)item).bCanDelete)
                    {
                        r.bGridCanDelete = true;
                    }
                    r.Families[i].bCanAdd = ((FamilyStruct)item).bCanAdd;
                    r.Families[i].bCanEdit = ((FamilyStruct)item).bCanEdit;
                    r.Families[i].bCanDelete = ((FamilyStruct)item).bCanDelete;
                    r.Families[i].Family = ((FamilyStruct)item).Family;

                    i++;
                }
            }
            else
            {
                // With no licensed families, every grid-level right is false and Families is left
                // unassigned.
                r.bGridCanAdd = false;
                r.bGridCanUpdate = false;
                r.bGridCanDelete = false;
            }

            RelatedGridSettings = r;
        }

        /// <summary>
        /// True only when the Asset Management server license is purchased; InitialLoad(id) needs
        /// it before showing the asset site browser.
        /// </summary>
        protected bool HasAsset
        {
            get
            {
                return CurrentUser.HasPurchasedServerLicense("Asset Management");
            }
        }

		/// <summary>
		/// Empty string until InitialLoad(id) stores the prefix that precedes "uccHeader" in its
		/// decorated name.
		/// </summary>
		protected string uccHeaderDecoratedID
		{
			get
			{
				if ( GetStateValue("uccHeaderDecoratedID") != null )
					return (string) GetStateValue("uccHeaderDecoratedID");
				else
					return "";
			}
			set { SaveStateValue("uccHeaderDecoratedID", value); }
		}

		/// <summary>
		/// False when nothing has been saved under the state key.
		/// </summary>
		protected bool ViewDisabled
		{
			get { return GetStateValue(m_STATE_ViewDisabled) != null && (bool) GetStateValue(m_STATE_ViewDisabled); }
			set { SaveStateValue(m_STATE_ViewDisabled, value); }
		}

		/// <summary>
		/// Zero when no index has been saved in state.
		/// </summary>
		protected int CurrentlyViewedCaseIndex
		{
			get
			{
				if ( GetStateValue(m_STATE_CurrentCaseIndex) != null )
					return ( (int) GetStateValue(m_STATE_CurrentCaseIndex) );
				else
					return 0;
			}
			set { this.SaveStateValue(m_STATE_CurrentCaseIndex, (int) value); }
		}

		/// <summary>
		/// The search page that InitView() shows through SetViewPage.
		/// </summary>
		protected override string PageUrl
		{
			get { return base.PagePath + "/CaseInformationViewerSearch.aspx"; }
		}

		/// <summary>
		/// The last used value of <c>HasViewAccess</c>.
		/// </summary>
		public bool WasLastShown
		{
			// Written together with HasViewAccess in both InitialLoad overloads, and cleared in
			// CleanUpStateSettings.
			get { return (bool) GetStateValue("WasLastShown"); }
			set { SaveStateValue("WasLastShown", (bool) value); }
		}


        /// <summary>
        /// For checking user rights in <c>HasViewAccess</c>.
        /// </summary>
        public string BaseAccessPath
        {
            get
            {
                // Null when no case is registered; otherwise the case type is put into the view
                // case path, e.g. "CDR/Code Enforcement/Case Types/Noise/Case/View Case/".
                ICase c = (ICase)this.CompList.GetByID(m_CASE);
                if (c != null)
                    return "CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/";
                else
                    return null;
            }
        }

        /// <summary>
        /// For checking user rights in <c>HasViewAccess</c>.
        /// </summary>
        public string AccessType
        {
            get { return "InfoViewer"; }
        }


        /// <summary>
        /// Reads and writes the same state key as CurrentlyViewedCaseIndex, and likewise returns
        /// zero when unset.
        /// </summary>
        protected int CurrentlyViewedApplicationIndex
        {
            get
            {
                if (GetStateValue(m_STATE_CurrentCaseIndex) != null)
                    return ((int)GetStateValue(m_STATE_CurrentCaseIndex));
                else
                    return 0;
            }
            set { SaveStateValue(m_STATE_CurrentCaseIndex, (int)value); }
        }

        /// <summary>
        /// Falls back to "GBInformation" when no id has been saved.
        /// </summary>
        protected string GBInformationID
        {
            get
            {
                if (GetStateValue(m_STATE_GBInformationID) != null)
                    return ((string)GetStateValue(m_STATE_GBInformationID));
                else
                    return ("GBInformation");
            }
            set { SaveStateValue(m_STATE_GBInformationID, (string)value); }
        }



        #endregion
        #region Properties

        /// <summary>
        /// Set in SetDefaultValues only when the template setup loads.
        /// </summary>
        protected string PropertyTabURL
        {
            get { return m_PropertyTabURL; }
        }

        protected string SessionPopupSource
        {
            // Session key made unique per viewer instance; CleanUpStateSettings removes it from
            // the session.
            get { return VContext.InstanceId + "_SOURCE";  }
        }

		protected string CurrentApType
		{
			get
			{
				// Missing state reads back as an empty string, never null.
				if ( (string) GetStateValue("CurrentApType") == null )
					return "";
				else
					return (string) GetStateValue("CurrentApType");
			}
			set { SaveStateValue("CurrentApType", value); }
		}


        #endregion
        #region Private Methods
        #region Overriden methods

		/// <summary>
		/// Shows the case search page rather than a specific case; InitView(objKey) opens a case
		/// directly.
		/// </summary>
		public override Result InitView()
		{
			return SetViewPage(this.PageUrl);
		}


		/// <summary>
		/// Computes view access first, because the nav bar buttons and the controls swapped in
		/// below both depend on HasViewAccess.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result r = Result.Success;
			ICase c = (ICase) CompList.GetByID("Case");
			if ( c != null )
			{
				// Access needs both the case type path and the status code path, so changing the
				// status of a case can change whether it is visible.
				HasViewAccess = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/View Case", "CDR/Code Enforcement/Status Codes/Case/View Case/View/Status/" + c.CaseInfoStatus.Code);
				WasLastShown = HasViewAccess;
			}
			else
			{
				HasViewAccess = false;
				WasLastShown = false;
			}

			SetNavBarButtonAccess().Assert();

			// Registered for every page, before branching on which page is being viewed.
			RegisterSearchGB();

			// Branches on the viewed page: the main viewer, the standard operating procedure page,
			// or one of the relationship editor pages.
			if ( Page.ViewPage.IndexOf("CaseViewer.aspx") != -1 )
			{
				r += base.InitialLoad();
				r += SetViewerTitle(true);

				if ( HasViewAccess )
				{
					// With access, the real header and tab pages are swapped in; without it,
					// placeholder controls fill the same slots.
					r += SwapView("uccHeader", PagePath + "/CaseViewerHeader.ascx");
					r += SwapView("uccTabPages", PagePath + "/CaseViewerTabPages.ascx");

					// Sets the Decorator String from the Case Status Control, so the Status Color can be Set --
					Label l = (Label) FindControl(GetDecoratedName("labelCaseStat1"));
					if ( l != null )
					{
						// The status label's client id minus its own name gives the naming prefix.
						// For "ucc1_labelCaseStat1" the prefix is "ucc1_"; if the name is not
						// found or starts at zero, DecoratorTabPane is left as it was.
						int index = l.ClientID.IndexOf("labelCaseStat1");
						if ( index > 0 ) // > 0 standard for substring indexes
						{
							String s = l.ClientID.Substring(0, index);
							DecoratorTabPane = s;
						}
					}

					// Runs only after the header control has been swapped in, since the header
					// text lives in that control.
					r += SetHeaderAreaText();
				}
				else
				{
					r += SwapView("uccHeader", PagePath + "/CaseApplicationViewerHeaderNo.ascx");
					r += SwapView("uccTabPages", PagePath + "/CaseBlank.ascx");
				}
			}
			else if ( Page.ViewPage.IndexOf("CaseViewerSOP") != -1 )
			{
				ICase oCase = (ICase) CompList.GetByID("Case");
				if ( oCase != null )
				{
					CaseViewerSOP p = Page as CaseViewerSOP;
					if ( p != null )
					{
						// Shows the procedure text stored on the case type in the page's standard
						// operating procedure box.
						p.spbStdOpProc.Inner = oCase.CaseType.StandardOperatingProcedure;
					}
				}
				else
				{
					// Replaces r instead of adding to it, so this error is the method's result.
					r = new Result(this, (int)ApplicationErrorCodes.GENERIC_ERROR, ResultSeverity.Error, "CodeEnforcement Application is null in IntialLoad.");
				}
			}
			else if ( Page.ViewPage.IndexOf("CaseViewerRelationShipEditorParent.aspx") != -1 || Page.ViewPage.IndexOf("CaseViewerRelationShipEditorChild.aspx") != -1 )
			{
				// Read from state; when the editor is updating rather than adding, the application
				// number box is locked.
				bool bIsAdd = (bool) GetStateValue(m_IsAddNotUpdate);
				if ( !bIsAdd )
				{
					r += EnableControl(GetDecoratedName("ebAppNo"), false);
				}
			}
			return r;
		}

		/// <summary>
		/// Called with the id of a control being loaded; each block below reacts to one control id
		/// found inside that id.
		/// </summary>
		protected override Result InitialLoad(string id)
		{
			Result r = Result.Success;
			r += base.InitialLoad(id);

			// When the Fees tab is current, its text is set on every load, whatever the id.
			if ( (string) GetStateValue("CurrentTab") == "Fees" )
			{
				r += SetFeesText();
			}

			// The per-control work runs only when the base load succeeded and an id was given.
			if ( r.IsSuccess && id != null )
			{
				if ( id.IndexOf("uccHeader") != -1 && HasViewAccess )
				{
					ICase oCase = (ICase) CompList.GetByID("Case");
					if ( oCase != null )
					{
						// Site browsers are tried in order: parcel, then property, then asset
						// (only with the Asset Management license), and otherwise address.
						if ( oCase.Parcel.ParcelKey > 1 ) // Bigger than 1 so that it's not exactly equals to the unset ParcelKey that is -1 yet
						{
							r += SwapView(GetDecoratedName("uccPrimarySiteBrowser"), PagePath + "/CaseViewerParcelBrowser.ascx");
						}
						else if ( oCase.Property.PropertyKey > 1 ) // Bigger than 1 so that it's not exactly equals to the unset PropertyKey that is -1 yet
						{
							r += SwapView(GetDecoratedName("uccPrimarySiteBrowser"), PagePath + "/CaseViewerPropertyBrowser.ascx");
						}
                        else if (oCase.Asset.AssetKey > 1 && HasAsset)
                        {
                            r += SwapView(GetDecoratedName("uccPrimarySiteBrowser"), PagePath + "/CaseAssetBrowser.ascx");
                        }
                        else
						{
							r += SwapView(GetDecoratedName("uccPrimarySiteBrowser"), PagePath + "/CaseViewerAddressBrowser.ascx");
						}
					}
					else
					{
						// Replaces r with an error, but the constraint check and applet reloads
						// below still run and add to it.
						r = new Result(this, (int)ApplicationErrorCodes.GENERIC_ERROR, ResultSeverity.Error, "Case object is null in IntialLoad.");
					}

					// After the site browser is chosen, header constraints are checked and the
					// address and contact applets are reloaded, so they reflect the loaded case.
					r += InitialLoadCheckConstraints("CaseViewerHeader");

					r += ReloadAddressApplets();

					r += ReloadContactsApplet();
				}

				if ( id.IndexOf("uccTabPages") != -1 && HasViewAccess )
				{
					TabPane tp = (TabPane) FindControl(GetDecoratedName("tpApplInfo"));
					if ( tp != null )
					{
						// Tab ids are cleared only when a prefix is found before "tpApplInfo";
						// otherwise the decorator becomes empty and the existing tab ids are kept.
						int index = tp.ClientID.IndexOf("tpApplInfo");
						if ( index > 0 ) // > 0 standard for substring indexes
						{
							TabIds.Clear();
							TabDecorator = tp.ClientID.Substring(0, index);
						}
						else
						{
							TabDecorator = "";
						}

						// Tab visibility is then set from the case type.
						SetAccessFromCaseType(tp);
					}
				}

				// The information control is reloaded when the viewed case changes, so access is
				// worked out again from that case's type and status before anything is shown.
				if ( id.IndexOf(m_UCCID_InformationUCC) != -1 )
				{
					ICase c = (ICase) CompList.GetByID("Case");
					if ( c != null )
					{
						HasViewAccess = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + c.CaseType.CaseType + "/Case/View Case/View Case", "CDR/Code Enforcement/Status Codes/Case/View Case/View/Status/" + c.CaseInfoStatus.Code);
						WasLastShown = HasViewAccess;
					}
					else
					{
						HasViewAccess = false;
						WasLastShown = false;
					}

					SetNavBarButtonAccess().Assert();

					r += SetViewerTitle(true);

					if ( HasViewAccess )
					{
						// Here the decorated names are used, because these controls sit inside the
						// swapped information control rather than at page level.
						r += SwapView(GetDecoratedName("uccHeader"), PagePath + "/CaseViewerHeader.ascx");
						r += SwapView(GetDecoratedName("uccTabPages"), PagePath + "/CaseViewerTabPages.ascx");
						// Keeps the text before "uccHeader" in the decorated name;
						// "ucc1_uccHeader" stores "ucc1_".
						uccHeaderDecoratedID = GetDecoratedName("uccHeader").Substring(0, GetDecoratedName("uccHeader").IndexOf("uccHeader"));

						// Sets the Decorator String from the Case Status Control, so the Status Color can be Set --
						Label l = (Label)FindControl(GetDecoratedName("labelCaseStat1"));
						if ( l != null )
						{
							int index = l.ClientID.IndexOf("labelCaseStat1");
							if ( index > 0 ) // > 0 standard for substring indexes
							{
								String s = l.ClientID.Substring(0, index);
								DecoratorTabPane = s;
							}
						}

						r += SetHeaderAreaText();
					}
				}
			}
			return r;
		}

        /// <summary>
        /// The key may arrive wrapped in an array or as a string; after unwrapping, a string such
        /// as "42" is parsed to 42 and then cast to int.
        /// </summary>
        public override Result InitView(object objKey)
        {
            Result r = Result.Success;
            objKey = UnwrapArray(objKey);
            if (objKey is string)
                objKey = int.Parse((string)objKey);
            
            // Runs before the case is loaded; the overload below can skip this step.
            this.InitInfoViewer(objKey, m_CASE); // Initializes InfoViewer related stuff
            int nKey = (int)objKey;
            ICase Case = (ICase) this.CompList.GetByID(m_CASE);
            // The registered Case component is reused: its key is set and it is reloaded, so
            // anything holding that component sees the new case.
            Case.CaseKey = nKey;
            r = Case.LoadByKey();

			r = SetPrimaryContact();

            Case.ParentRelationships.LoadByID();
            Case.ChildRelationships.LoadByID();

            // r here is the result of SetPrimaryContact, so billing use depends on that call.
            if ( r.IsSuccess )
            {
                UseCDRBilling = CurrentUser.HasPurchasedServerLicense("CDR Billing");
            }

            // Opens the viewer page at 850 by 725. CurrentPage keeps m_PageURL from its first
            // slash on: "X/CaseViewer.aspx" becomes "/CaseViewer.aspx".
            r = OpenWindow(m_PageURL, 850, 725);
            this.SaveStateValue("CurrentPage", m_PageURL.Substring(m_PageURL.IndexOf("/")));
            return r;
        }

        /// <summary>
        /// Same as InitView(objKey), except that info viewer setup runs only when bInitInfoViewer
        /// is true and the window opens at 820 by 776.
        /// </summary>
        public Result InitView(object objKey, bool bInitInfoViewer)
        {
            Result r = Result.Success;
            objKey = UnwrapArray(objKey);
            if (objKey is string)
                objKey = int.Parse((string)objKey);

            if (bInitInfoViewer)
                this.InitInfoViewer(objKey, m_CASE); // Initializes InfoViewer related stuff
            int nKey = (int)objKey;
            ICase Case = (ICase)this.CompList.GetByID(m_CASE);
            Case.CaseKey = nKey;
            r = Case.LoadByKey();

			r = SetPrimaryContact();

            Case.ParentRelationships.LoadByID();
            Case.ChildRelationships.LoadByID();

            if (r.IsSuccess)
            {
                UseCDRBilling = CurrentUser.HasPurchasedServerLicense("CDR Billing");
            }

            r = OpenWindow(m_PageURL, 820, 776);
            this.SaveStateValue("CurrentPage", m_PageURL.Substring(m_PageURL.IndexOf("/")));
            return r;
        }

		#endregion

		/// <summary>
		/// Runs the base defaults first and registers components only if they succeed.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result r = base.SetDefaultValues();

			if ( r.IsSuccess )
			{
				// Later writes win, so "CurrentTab" ends as "CaseDescription" after the assignment
				// near the end of this block.
				PageValidationMode = PageValidationMode.OccuringPageOnly_NHIBDB; // this is how the page will be validated on form submission
				SaveStateValue("CurrentTab", "Job Description");

				SaveStateValue(m_KeyFromPopup, false);

				if ( CompList != null )
				{
					// Clearing first means each id below is added to an empty list.
					CompList.Clear();
				}

				TabIds = new HybridDictionary();

				CompList.Add("Welririx.CDR.CodeEnforcement.Log", m_COMPID_EventLog);
				CompList.Add("Welririx.Resources.Contact", m_COMPID_PRIMARYCONTACT);
				CompList.Add("Welririx.CDR.CodeEnforcement.Case", m_CASE);
				CompList.Add("Welririx.CDR.CodeEnforcement.ParentChildRelationship", m_Relationship);

				CompList.Add("Welririx.CDR.ApplicationServiceRequestCollection", m_COMPID_APSRCOL);
				CompList.Add("Welririx.CRM.ServiceRequestCollection", m_COMPID_SRCOL);

				// The template setup is loaded for all product families; the viewer and property
				// tab URLs are assigned only if that load succeeds.
				ITemplateSetup t = (ITemplateSetup) NewComponent("Welririx.CDR.TemplateSetup", Context.CurrentUser);
				if ( t != null )
				{
					t.PrimaryKey = CDRProductFamily.All;
					r = t.LoadByKey();
					if ( r.IsSuccess )
					{
						m_PageURL = PagePath + "/CaseViewer.aspx";
						m_PropertyTabURL = PagePath + "/CaseViewerTabProperty.ascx";
					}
				}

				CompList.Add("Welririx.CDR.Application", m_COMPID_Application); // CDR Application

				#region setup info tabs
				// The "Info" contact is added as an already-built component, unlike the others,
				// which are added by type name.
				CompList.Add(NewComponent("Welririx.Resources.Contact"), "Info");
				// Billing accounts and incident collections are registered only when the matching
				// license is held.
				if ( CurrentUser.HasPurchasedServerLicense("CDR Billing") )
				{
					CompList.Add("Welririx.Billing.Account", "Account");
				}
				if ( CurrentUser.HasLicense(m_LIC_INC) )
				{
					CompList.Add("Welririx.CDR.ApplicationIncidentLinkCollection", m_COMPID_APINCCOL);
                    CompList.Add("Welririx.Incident.IncidentCollection", m_LIC_INC);
				}
				SaveStateValue("CurrentTab", "CaseDescription");
				#endregion

				// for the Search
				CompList.Add("Welririx.CDR.CodeEnforcement.Case", m_COMPID_CASE_Search);
				CompList.Add("Welririx.CDR.CodeEnforcement.CaseCollection", m_COMPID_CASE_SearchColl);

			}

			return r;
		}


		/// <summary>
		/// Base state is cleaned first; then each state key this viewer writes is cleared, and the
		/// per-instance popup source entry is removed from the session.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

            ClearStateValue("RelatedGridSettings");
			ClearStateValue(m_KeyFromPopup);
			ClearStateValue("CurrentApType");
			ClearStateValue("CurrentPage");
			ClearStateValue(m_IsAddNotUpdate);
			ClearStateValue(m_STATE_GBInformationID);
			ClearStateValue("HasViewAccess");
			ClearStateValue("WasLastShown");
			ClearStateValue("TabDecorator");
			ClearStateValue(m_STATE_CurrentCaseIndex);
			ClearStateValue(m_STATE_ViewDisabled);
			ClearStateValue("uccHeaderDecoratedID");
			ClearStateValue("PrevSource");
            VContext.Session.Remove(SessionPopupSource);
		}

		#endregion

	}
}
