/*
 * Keeps the state of the applet that starts a code enforcement case and sets up its pages when
 * they first load. Most properties wrap GetStateValue and SaveStateValue under fixed keys, and
 * most return a default when nothing is stored. InitialLoad(string id) calls the base first, then
 * sets whether the primary site address, parcel and property controls are required, shows or hides
 * the service request box, and removes options when the applet is a modal popup. The parameterless
 * InitialLoad checks the current page name and prepares the start-case tabs, the case type search
 * page, the procedure text page or the after-save display. SetInitialTabPage and HasStartDetails
 * decide which tab opens first and whether the Details tab is shown.
 */
using Label = Welririx.UI.Web.Controls.Label;
using Button = Welririx.UI.Web.Controls.Button;
using System;
using System.Xml;
using System.Xml.XPath;
using System.Collections;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Welririx;
using Welririx.Core;
using Welririx.Core.CoreApplication.GenericMessage.Validation;
using Welririx.UI;
using Welririx.UI.Web.Events;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Utility;
using Welririx.Security.Authentication;
using Welririx.Property;

namespace Welririx.CDR.CodeEnforcement
{
	public partial class CreateCodeEnforcementApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
	{
		#region Component IDs

		/// <summary>
		/// Component IDs, state keys and control names. m_CDRCASE, m_APCASEAPL and m_TEMPLATESETUP
		/// are looked up in CompList, and m_APCASEAPL is also matched against the start of a child
		/// delegate's Bind in CallContactOnClose. m_Asset is the license name that HasAsset checks.
		/// </summary>
		private const string DATAMINERFLAG="DM_FLAG";
		private const string m_CDRCASE = "Case";
		private const string m_APCASEAPL = "CaseContact";
		private const string m_COMPID_PRIMARYCONTACT = "PrimaryContact";
		private const string m_COMPID_TEMPAPPLICANTS = "TempApplicants";
		private const string m_PAGE_LIST = "PageList";
		private const string m_PAGENAV = "PageNav";
		private const string m_Asset = "Asset Management";
		private const string m_EditFlag = "EditFlag";
		private const string m_GROUPBLDGCOLL = "GroupAddCases";
		private const string m_BULKADDGRIDFLAG = "BulkAddGridFlag";
		private const string m_LINKEDAPPS = "LinkedApplications";
		private const string m_CurrentTab = "CurrentTabSelect";
		private const string m_ValidationInProgress =	"ValidationInProgress";
		private const string m_PrimaryFromEntry = "PrimaryFromEntry";
		private const string m_ReturnFromSummary = "ReturnFromSummary";
		private const string m_ValidationErrorList = "ValidationErrorList";
		private const string m_CaseTypeChange = "CaseTypeChange";
		private const string m_FinishTypeChangeTab = "FinishTypeChangeTab";
		private const string m_TEMPLATESETUP = "TemplateSetup";
		#endregion
		#region State Properties
		/// <summary>
		/// State key for an ArrayList whose first element is the selected case type code, which the
		/// parameterless InitialLoad reads on two pages.
		/// </summary>
		private const string m_State_Selected_CaseType = "SelectedCaseType";
		#endregion
		#region CodeEnforcemnetCaseType Search Grid ID
		private const string m_CaseType_Search_Grid_ID = "gdCodeEnfocementCaseTypeSearchGrid";
		#endregion
		private const string RespAccountHolderCBCtrlId = "cbRespAccountHolder";
		private const string PrimaryApplicantGridColumnId = "ColPrimary";
		private const string RespAcctHolderGridColumnId = "ColRespAccountHolder";
		private const string ModelNumberTitle = "Model #";
		private const string OptionTitle = "Option";
		private const string CommentsTitle = "Comments";
		private const string ParentCastErrorMsg = "Could not cast to Parent Component";
		private const string DetailCastErrorMsg = "Could not cast to Detail Component";
		private const string AgencyCreateErrorMsg = "Could not create Agency Component";
		private const string DetailCreateErrorMsg = "Could not create Detail Component";
		private const string DetailCollectionCreateErrorMsg = "Could not create Detail Collection";
		private string m_strUnitID;
		/// <summary>
		/// Returns false until a value has been saved, so the first read on a new instance needs no
		/// null check.
		/// </summary>
		protected bool IsDetailTabClicked
		{
			get
			{
				if (GetStateValue("IsDetailTabClicked") == null)
					return false;
				else
					return (bool)GetStateValue("IsDetailTabClicked");
			}
			set { SaveStateValue("IsDetailTabClicked", value); }
		}
        /// <summary>
        /// Read with a direct cast and no default, unlike the flag properties below.
        /// </summary>
        protected SiteStruct LastEnteredSite
        {
            get
            {
                return (SiteStruct)GetStateValue("LastEnteredSite");
            }
            set { SaveStateValue("LastEnteredSite", value); }
        }
        protected string SiteTabDecorator
        {
            get { return (string)GetStateValue("SiteTabDecorator"); }
            set { SaveStateValue("SiteTabDecorator", value); }
        }
        protected string ContactTabDecorator
        {
            get { return (string)GetStateValue("ContactTabDecorator"); }
            set { SaveStateValue("ContactTabDecorator", value); }
        }
        protected bool CaseSaved
        {
            get { return (bool)GetStateValue("SAVED"); }
            set { SaveStateValue("SAVED", value); }
        }
        protected string ValidationType
        {
            get { return (string)GetStateValue("ValidateType"); }
            set { SaveStateValue("ValidateType", value); }
        }
        /// <summary>
        /// Not stored in state. It builds a key from the applet instance id, so each instance gets
        /// its own key; an instance id "A1" gives "A1_SOURCE".
        /// </summary>
        protected string SessionPopupSource
        {
            get { return this.VContext.InstanceId + "_SOURCE"; }
        }
        protected string PrimarySite
        {
            set { SaveStateValue("PrimarySite", value); }
            get { return (string)GetStateValue("PrimarySite"); }
        }
        /// <summary>
        /// Defaults to 1 when unset. InitialLoad(string) makes the primary site optional only for
        /// values above 1, and the parameterless InitialLoad uses the same test on the loaded case
        /// type key.
        /// </summary>
        protected int APTypeKey
        {
            set { SaveStateValue("CaseTypeKey", value); }
            get { if (GetStateValue("CaseTypeKey") != null) return (int)GetStateValue("CaseTypeKey"); else return 1; }
        }

        protected string APTypeEditBox
        {
            get { return (string)GetStateValue("EBCaseType"); }
            set { SaveStateValue("EBCaseType", value); }
        }

        /// <summary>
        /// Defaults to true when unset, unlike the other flags here, which default to false.
        /// </summary>
        protected bool PrimaryFromEntry
        {
            set
            {
                SaveStateValue(m_PrimaryFromEntry, value);
            }
            get
            {
                if (GetStateValue(m_PrimaryFromEntry) == null)
                    return true;
                else
                    return (bool)GetStateValue(m_PrimaryFromEntry);
            }			
        }
        /// <summary>
        /// Previous address key. It defaults to 0 when unset; the parcel and property IDs below
        /// default to an empty string instead of null.
        /// </summary>
        protected int PrevAddressKey
        {
            set { SaveStateValue("iAddressKey", value); }
            get
            {
                if (GetStateValue("iAddressKey") == null)
                    return 0;
                else
                    return (int)GetStateValue("iAddressKey");
            }
        }
        protected string PrevParcelID
        {
            set { SaveStateValue("sParcelID", value); }
            get
            {
                if (GetStateValue("sParcelID") == null)
                    return "";
                else
                    return (string)GetStateValue("sParcelID");
            }
        }
        protected string PrevPropertyID
        {
            set { SaveStateValue("sPropertyID", value); }
            get
            {
                if (GetStateValue("sPropertyID") == null)
                    return "";
                else
                    return (string)GetStateValue("sPropertyID");
            }
        }
		protected bool GroupAddPending
		{
			set { SaveStateValue("groupAddPending", value); }
			get
			{
				if (GetStateValue("groupAddPending") == null)
					return false;
				else
					return (bool)GetStateValue("groupAddPending");
			}
		}
        /// <summary>
        /// When true, InitialLoad(string) marks the address, parcel ID and property ID controls as
        /// required on every load.
        /// </summary>
        protected bool PrimarySiteRequired
        {
            set { SaveStateValue("PrimarySiteRequired", value); }
            get
            {
				if (GetStateValue("PrimarySiteRequired") == null)
				{
					return false;
				}

				return (bool)GetStateValue("PrimarySiteRequired");
            }
        }
		/// <summary>
		/// When true, InitialLoad(string) skips the branch that makes the primary site controls
		/// optional.
		/// </summary>
		protected bool PrimarySiteNoShow
		{
			set { SaveStateValue("PrimarySiteNoShow", value); }
			get
			{
				if (GetStateValue("PrimarySiteNoShow") == null)
				{
					return false;
				}

				return (bool)GetStateValue("PrimarySiteNoShow");
			}
		}
		protected bool AssocSitesRequired
        {
            set { SaveStateValue("AssocSitesRequired", value); }
            get
            {
                if (GetStateValue("AssocSitesRequired") == null)
                {
                    return false;
                }

                return (bool)GetStateValue("AssocSitesRequired");
            }
        }
        protected bool AssocSitesDisplayOnly
        {
            set { SaveStateValue("AssocSitesDisplayOnly", value); }
            get
            {
                if (GetStateValue("AssocSitesDisplayOnly") == null)
                {
                    return false;
                }

                return (bool)GetStateValue("AssocSitesDisplayOnly");
            }
        }

        protected bool ContactRequired
        {
            set { SaveStateValue("ContactRequired", value); }
            get
            {
                if (GetStateValue("ContactRequired") == null)
                {
                    return false;
                }

                return (bool)GetStateValue("ContactRequired");
            }
        }

		/// <summary>
		/// A property despite its field-style name. It is stored under m_EditFlag and is false
		/// until set.
		/// </summary>
		private bool m_bEditContact
		{
			set { SaveStateValue(m_EditFlag, value); }
			get
			{
				if (GetStateValue(m_EditFlag) == null)				
					return false;
				else
					return (bool)GetStateValue(m_EditFlag);
			}
		}
        /// <summary>
        /// Defaults to CDRConstraintsEnum.Optional when nothing has been saved.
        /// </summary>
        protected CDRConstraintsEnum ContactConstraint
        {
            set { SaveStateValue("ContactConstraint", (CDRConstraintsEnum)value); }
            get
            {
                if (this.GetStateValue("ContactConstraint") ==null)
                {
                    return CDRConstraintsEnum.Optional;
                }
                else
                {
                    return (CDRConstraintsEnum)GetStateValue("ContactConstraint");
                }
            }
        }

		private bool BulkAddGridFlag
		{
			set { SaveStateValue(m_BULKADDGRIDFLAG, value); }
			get
			{
				if ( GetStateValue(m_BULKADDGRIDFLAG) == null )
					return false;
				else
					return (bool)GetStateValue(m_BULKADDGRIDFLAG);
			}
		}

		protected bool ValidationInProgress
		{
			set { SaveStateValue(m_ValidationInProgress, value); }
			get
			{
				if ( GetStateValue(m_ValidationInProgress) == null )
					return false;
				else
					return (bool) GetStateValue(m_ValidationInProgress);
			}
		}

        protected string PrimarySiteKey
        {
            set { SaveStateValue("PrimarySiteKey", value); }
            get { return (string)GetStateValue("PrimarySiteKey"); }
        }

        protected string LastSiteKey
        {
            set { SaveStateValue("LastSiteKey", value); }
            get { return (string)GetStateValue("LastSiteKey"); }
        }

        protected string NextTab
        {
			set { SaveStateValue("NextTab", value); }
			get { return (string)GetStateValue("NextTab"); }
        }
        /// <summary>
        /// Computed lazily. The first read loads template setup for the CodeEnforcement product
        /// family and stores ShowAsset combined with the user's server license for m_Asset. Later
        /// reads return the stored value without loading again.
        /// </summary>
        protected bool HasAsset
        {
            set { SaveStateValue("HasAsset", value); }
            get
            {

                if (GetStateValue("HasAsset") == null)
                {
                    Result ret = Result.Success;
                    // A new template setup component is created here instead of reusing the one in
                    // CompList under m_TEMPLATESETUP.
                    ITemplateSetup comp = NewComponent<ITemplateSetup>();
                    comp.CDRProductFamily = CDRProductFamily.CodeEnforcement;
                    comp.LoadByKey();

                    bool hasAsset = comp.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset);
                    SaveStateValue("HasAsset", hasAsset);
                    return hasAsset;
                }
                else
                {
                    return (bool)GetStateValue("HasAsset");
                }

            }
        }
		protected bool IsPopup
		{
			set { SaveStateValue("IsPopup", value); }
			get
			{
				if(GetStateValue("IsPopup") == null)
					return false;
				else
					return (bool)GetStateValue("IsPopup");
			}
		}

		
		/// <summary>
		/// Holds an object array across requests and returns null when nothing has been saved.
		/// </summary>
		public object[] Param
		{
			set { SaveStateValue("Param", value);}
			get
			{
				if(GetStateValue("Param") != null)
					return (object[]) GetStateValue("Param");
				else
					return null;
			}
		}


		/// <summary>
		/// Method returns the PrimaryKey of the component given the UniqueId
		/// </summary>
		/// <param name="sMoniker"></param>
		/// <param name="nPrimaryKey"></param>
		/// <returns></returns>
		private Result GetPrimaryKey(string sMoniker, out int nPrimaryKey)
		{
			// nKey stays 0 when no delegate's moniker matches or when the match has no PrimaryKey.
			// The Result is Success in every case, so a caller can only detect "not found" by the
			// 0 key.
			int nKey = 0;
			Result r = Result.Success;
			if (ChildDelegates.Count > 0)
			{
				foreach (VisualDelegate m in ChildDelegates)
				{
					if (m != null)
					{
						// CompareTo returning 0 means the strings are equal. The loop stops at the
						// first match even when that match yields no key.
						if (m.Moniker.CompareTo(sMoniker) == 0)
						{
							object oVal = GetDelegateProperty(m,"PrimaryKey");
							if (oVal == null)
								break;
							// Unboxes directly, so the delegate's PrimaryKey must hold a boxed
							// int.
							nKey = (int) oVal;
							break;
						}
					}
				}
			}
			nPrimaryKey = nKey;
			return r;
			
		}


        /// <summary>
        /// Saves the contact being edited. Each contact control delegate bound under the
        /// CaseContact prefix is validated, and its primary key is then written back to the bound
        /// component property.
        /// </summary>
        private Result CallContactOnClose()
        {
            string contactMoniker = "";
            Result r = Result.Success;

            // Call Contact Applet's OnValidate to save current contact and update CaseContact (EditList)
            ICaseContact cmpCaseContact = (ICaseContact)CompList.GetByID(m_APCASEAPL);
            // If there is no CaseContact component, nothing runs and Success is returned.
            if (cmpCaseContact != null)
            {
                contactMoniker = "Welririx.Resources.ContactControlApplet";
                if (ChildDelegates.Count > 0)
                {
                    foreach (VisualDelegate m in ChildDelegates)
                    {
                        if (m.Moniker == contactMoniker && m.Bind.StartsWith(m_APCASEAPL))
                        {
                            // r is assigned rather than added to, so with several matching
                            // delegates the returned Result reflects only the last one.
                            r = (CallChildApplet(m, "OnValidate"));  //To save a contact.
                            if (r.IsSuccess && m.Bind != null && m.Bind.Length > 0)
                            {
                                // Copies the key of the contact just saved into the property named
                                // by Bind, which links the case contact to that contact.
                                SetComponentProperty(m.Bind, GetDelegateProperty(m, "PrimaryKey"));
                            }
                        }
                    }
                }
            }
            return r;
            
        }

        protected override Result InitialLoad(string id)
        {
            Result r = Result.Success;
            // Base loading runs first so the controls and state used below exist. Later steps add
            // their Results to it.
            r = base.InitialLoad(id);
            // Removes the "---" placeholder choice from the contact type drop-down.
            r += this.Page.AddCommand(new CmdRemoveDropDownSelection(GetDecoratedName("ddbContactType"), "---"));
			// The required flag takes priority; the else branch below can only relax the controls
			// when the flag is false.
			if(this.PrimarySiteRequired)
			{
                AddressControl uccAddress = (AddressControl)FindControl(GetDecoratedName("uccAddress"));
                if (uccAddress != null)
                {
                    uccAddress.Required = true;
                }
                EditBox ebParcelID = (EditBox)FindControl(GetDecoratedName("ebParcelID"));
                if (ebParcelID != null)
                {
                    ebParcelID.Required = true;
                }
                EditBox hebPropertyID = (EditBox)FindControl(GetDecoratedName("hebPropertyID"));
                if (hebPropertyID != null)
                {
                    hebPropertyID.Required = true;
                }
			}
            else //No primary Site is required, chaning site tab should turn it off while staying on sites tab for invalid sites.
            if ((id != null && id.Contains("ctlInfo") && this.APTypeKey > 1 && !PrimarySiteNoShow))
            {
                AddressControl uccAddress = (AddressControl)FindControl(GetDecoratedName("uccAddress"));
                if (uccAddress != null)
                {
                    uccAddress.Required = false;
                }
                EditBox ebParcelID = (EditBox)FindControl(GetDecoratedName("ebParcelID"));
                if (ebParcelID != null)
                {
                    ebParcelID.Required = false;
                }
                EditBox hebPropertyID = (EditBox)FindControl(GetDecoratedName("hebPropertyID"));
                if (hebPropertyID != null)
                {
                    hebPropertyID.Required = false;
                }
            }




            // The service request box shows the number stored in state and is hidden when no
            // number was stored.
            if (this.GetDecoratedName("ebServiceRequest") != null )
            {
                if (this.GetStateValue("ServiceRequestNumber") != null)
                {
                    // The stored value is unboxed as int, so ServiceRequestNumber must be saved as
                    // an int.
                    r += this.SetControlValue(this.GetDecoratedName("ebServiceRequest"), (int)this.GetStateValue("ServiceRequestNumber"));
                }
                else if (this.GetStateValue("ServiceRequestNumber") == null)
                {
                    r += this.SetControlAttribute(this.GetDecoratedName("ebServiceRequest"), "Visible", false);
                }
            }

            // Disable control if necessary
            if (this.GetStateValue("IsModalPopup") != null)
            {
                bool isModal = (bool)this.GetStateValue("IsModalPopup");
                if (isModal)
                {
                    r += this.RemoveOptionsForModal();
                }
            }
            return r;
        }

		/// <summary>
		/// Remove Status Check and group add cases
		/// </summary>
		/// <returns></returns>
		private Result RemoveOptionsForModal()
		{
			// Controls are found here by their plain IDs, while InitialLoad(string) uses decorated
			// names. Each lookup is null-checked, so a control that is absent is skipped, and the
			// method always returns Success.
			Result r = Result.Success;
            Label lbNumber = (Label)this.FindControl("lbNumber");  // set tooltip off
			if (lbNumber != null)
			{
				// Turns off the info viewer on the number label and clears its content, then
				// applies the emphasized style.
				lbNumber.InfoViewerEnabled = false;
				lbNumber.InfoViewer = "";
				lbNumber.CssClass = "LabelEmphasized";
			}
            TextTemplate ttGroupAdd = (TextTemplate)this.FindControl("ttGroupAdd");
            if (ttGroupAdd != null)
            {
                ttGroupAdd.Visible = false;
            }
			TextTemplate ttFrmStsChk = (TextTemplate)this.FindControl("textTemplate4");
			if (ttFrmStsChk != null)
			{
				ttFrmStsChk.Visible = false;
			}
			TextTemplate ttEditCaseType = (TextTemplate)this.FindControl("textTemplate3");
			if (ttEditCaseType != null)
			{
				ttEditCaseType.Visible = false;
			}			
			// The status check button is both disabled and hidden, so it can neither show nor
			// fire.
			Button btCheckStatus = (Button)this.FindControl("btCheckStatus");
			if (btCheckStatus != null)
			{
				btCheckStatus.Enabled = false;
				btCheckStatus.Visible = false;
			}		
			TextTemplate ttGrpAdd = (TextTemplate)this.FindControl("textTemplate1");
			if (ttGrpAdd != null)
			{
				ttGrpAdd.Visible = false;
			}
			return r;

		}

        private bool HasStartDetails(ICase oCase)
        {
            // Returns true only if the case type code is not empty and at least one detail type is
            // shown at start case, belongs to the initial process state or has a blank add-on
            // code, and is effective.
            bool bCaseDetail = false;
            if (((ICaseType)oCase.CaseType).CaseType.Length > 0)
            {
                foreach (ICaseDetailType cdt in oCase.CaseType.CaseDetailTypes)
                {
                    if (cdt.IsShownInStartCase)
                    {
                        bool isInitialProcess = cdt.AddOnProcessState.IsInitialProcessState;

                        // Example: a detail type whose add-on code is "  " counts here after Trim,
                        // even when its state is not the initial one.
                        if (isInitialProcess || cdt.AddOnProcessState.Code.Trim() == "")
                        {
                            if (cdt.IsEffective)
                            {
                                bCaseDetail = true;
                                // One qualifying detail type is enough, so the loop stops at the
                                // first.
                                break;
                            }
                        }
                    }
                }
            }
            return bCaseDetail;
        }

		private Result SetInitialTabPage(TabPane tp, ICase oCase)
		{
			// Without a template setup component, the Sites tab is selected and no tab rules or
			// constraints are run.
			Result r = Result.Success;
			TabPage tpage = null;
			string strSelectedTab = "tpgSites";
			ITemplateSetup TemplateSetup = (ITemplateSetup)this.CompList.GetByID(m_TEMPLATESETUP);
			if (TemplateSetup != null)
			{
				object[] caseInformationArgs = new object[] { "tpgCaseInformation" };
				object[] contactsArgs = new object[] { "tpgContacts" };
				object[] sitesArgs = new object[] { "tpgSites" };
				// For the chosen start tab, the Rule_swp event procedures and constraint methods
				// are run for the other tabs, so those tabs are prepared before the user opens
				// them.
				switch (TemplateSetup.StartTab)
				{
					case CDRStartTab.Contacts:
						strSelectedTab = "tpgContacts";
						r += VisualApplet.CallEventProc(this.VContext, "Rule_swpCaseInformation", null, caseInformationArgs);
						ApplyConstraintOnCaseInformationTab();
						r += VisualApplet.CallEventProc(this.VContext, "Rule_swpSites", null, sitesArgs);
						ApplyConstraintOnSiteTab();
						break;
					case CDRStartTab.CaseInformation:
                        strSelectedTab = "tpgCaseInformation";
                        r += VisualApplet.CallEventProc(this.VContext, "Rule_swpContacts", null, contactsArgs);
						ApplyConstraintOnContactTab(false);
						r += VisualApplet.CallEventProc(this.VContext, "Rule_swpSites", null, sitesArgs);
						ApplyConstraintOnSiteTab();
						break;
					case CDRStartTab.Details:
						// Details is only chosen when HasStartDetails finds a qualifying detail
						// type; otherwise it falls back to Sites. In both cases Contacts, Case
						// Information and Sites are prepared.
						if (HasStartDetails(oCase))
							strSelectedTab = "tpgDetails";
						else
							strSelectedTab = "tpgSites";
                        r += VisualApplet.CallEventProc(this.VContext, "Rule_swpContacts", null, contactsArgs);
						ApplyConstraintOnContactTab(false);
                        r += VisualApplet.CallEventProc(this.VContext, "Rule_swpCaseInformation", null, caseInformationArgs);
						ApplyConstraintOnCaseInformationTab();
						r += VisualApplet.CallEventProc(this.VContext, "Rule_swpSites", null, sitesArgs);
						ApplyConstraintOnSiteTab();
						break;
					default:

                        strSelectedTab = "tpgSites";
                        r += VisualApplet.CallEventProc(this.VContext, "Rule_swpContacts", null, contactsArgs);
						ApplyConstraintOnContactTab(false);
						r += VisualApplet.CallEventProc(this.VContext, "Rule_swpCaseInformation", null, caseInformationArgs);
						ApplyConstraintOnCaseInformationTab();
						break;
				}
			}

			// The tab is matched by its page ID. If no page has that ID, the pane's current tab
			// stays unchanged.
			foreach (TabPage p in tp.Pages)
			{

				if (p.ID == strSelectedTab)
				{
					tpage = p;
					break;
				}
			}

			if (tpage != null)
				tp.Current = tpage;
		

			return r;
		}

		     


        protected override Result InitialLoad()
        {
            Result res = Result.Success;
            string sPage = GetCurrentPage();
            // The window title is set from a localized string before the base load runs.
            this.SetViewTabTitle(LoadLocalString("TabOrWindowTitle"));
            res += base.InitialLoad();
          
          
            // Pages not listed here get only the base load and the title.
            switch (sPage)
            {
                case "StartCase.aspx":
                    ICase oCaseTemp = (ICase)this.CompList.GetByID(m_CDRCASE);
                    TabPane tp = (TabPane)FindControl("tpApplInfo");
                    System.Collections.ArrayList arrCaseType;
                    if ((oCaseTemp != null) && (tp != null))
                    {
                        // When a case type was chosen earlier, its code is written into the case
                        // and the case type is reloaded, so the checks below use that type's
                        // details and procedures.
                        if (this.GetStateValue(m_State_Selected_CaseType) != null)
                        {
                            arrCaseType = (System.Collections.ArrayList)this.GetStateValue(m_State_Selected_CaseType);
                            oCaseTemp.CaseType.CaseType = arrCaseType[0].ToString();
                            res += oCaseTemp.CaseType.LoadByID();
                        }
                        // Selects the start tab, then shows the Details tab only when the loaded
                        // case type has start details.
                        SetInitialTabPage(tp, oCaseTemp);
                        res += this.Page.AddCommand(new CmdShowTab(this.GetDecoratedName("tpApplInfo"), "Details", HasStartDetails(oCaseTemp)));

                        // For case type keys above 1, the procedures button is enabled only when
                        // the procedure text is not blank, and the Save action button is enabled.
                        if (oCaseTemp.CaseType.CaseTypeKey > 1)
                        {
                            bool disableSOP = true;
                            if (oCaseTemp.CaseType.StandardOperatingProcedure != null && oCaseTemp.CaseType.StandardOperatingProcedure.Trim() != "")
                                disableSOP = false;
                            res += this.Page.AddCommand(new CmdSetInternalButtonDisabled("btnStartInfo", disableSOP));
                            res += this.Page.AddCommand(new CmdSetActionButtonAttribute("btnSave", true, "enabled", "true"));
                        }
                    }
                    break;
                case "CreateCodeEnforcementCaseExtra.aspx":
                    // Runs the case type search, then fills EBCaseType with the previously
                    // selected code when one is stored.
                    res += PerformCodeEnforcementCaseTypeSearch();
                    System.Collections.ArrayList arrCaseTypeValues;
                    if (this.GetStateValue(m_State_Selected_CaseType) != null)
                    {
                        arrCaseTypeValues = (System.Collections.ArrayList)this.GetStateValue(m_State_Selected_CaseType);
                        res += this.SetControlValue("EBCaseType", arrCaseTypeValues[0].ToString() );
                    }
                    // Records this page as the current page.
                    this.AddCurrentPage("CreateCodeEnforcementCaseExtra.aspx");
                    break;
                case "CaseStdOperatingProcedures.aspx":
                    ICase code = (ICase)this.CompList.GetByID(m_CDRCASE);
                    if (code != null)
                    {
                        // The procedure text is written only when the page really is a
                        // CaseStdOperatingProcedures instance; otherwise the as-cast gives null
                        // and nothing is set.
                        CaseStdOperatingProcedures page = this.Page as CaseStdOperatingProcedures;
                        if (page != null)
                        {
                            page.spbStdOpProc.Inner = code.CaseType.StandardOperatingProcedure;
                        }
                    }
                    break;
				case "CodeEnforcementAfterSave.aspx":
					res += this.InitLoadDisplayAfterSave();
					break;
            }
            return res;
        }

		// Method to set the appropriate Access ID for ZOOM menu items
		private int setZoomAccessID(int accessID1, int accessID2)
		{
			// An access ID of 0 always counts as no access, whatever HasAccess returns.
			bool hasFunction1 = this.CurrentUser.HasAccess(accessID1);
			if (accessID1 == 0) { hasFunction1 = false; }
			bool hasFunction2 = this.CurrentUser.HasAccess(accessID2);
			if (accessID2 == 0) { hasFunction2 = false; }

			// If User has both BLD and ZSM or Neither, give priority to BLD(accessID1)
			if (( hasFunction1 == true && hasFunction2 == true) ||
				( hasFunction1 == false && hasFunction2 == false))
			{
				// Example: for IDs 10 and 20, a user who has both or neither gets 10.
				return accessID1;
			}

			// use ZSM(accessID2) if it's only option
			if (hasFunction1 == false && hasFunction2 == true)
			{
				// Example: a user with access to 20 but not to 10 gets 20. The final return
				// handles the remaining case, access to 10 only.
				return accessID2;
			}

            //default to BLD(accessID1)
            return accessID1;

		}
    }

}
