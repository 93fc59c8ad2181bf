/*
 * Runs the change-contacts workflow for code enforcement cases, from the contact grid of one case
 * to add, remove or replace operations across several selected cases. Components are kept in
 * CompList under the IDs "Case", "CaseContact", "SupervisorApproval" and "FailedCases". Page flow
 * is tracked in a navigation history stored under PageNav, together with state values such as
 * ChangeMode, CurrentSwap, Finish and MultiKeys. InitView sets ChangeMode to Single or Multiple,
 * and InitialLoad configures whichever page is showing. OnCaseContactEditSave then sends a save
 * either through CheckBeforeAddOrUpdate and AddOrUpdateContactInfo, or through
 * ChangeApplicantInfoForApplications. Confirmation pages, supervisor approval and billing account
 * transfers are chained through modal windows whose close calls name the next handler, and the
 * final transfer runs inside a named transaction.
 */
using System;
using Welririx.CDR;
using System.Text.RegularExpressions;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Resources;
using Welririx.CDR.CodeEnforcement;

namespace Welririx.CDR.CodeEnforcement
{

	/// <summary>
	/// Web applet on the shared change-applicants base class. It supplies the code enforcement case
	/// and case contact components, the pages they are edited on, and the access-right paths that
	/// gate the contact grid.
	/// </summary>
	public class CaseChangeContactsApplet : CDRChangeApplicantsAppletBase
	{
		#region Public Methods
		public CaseChangeContactsApplet()
		{}
		#endregion  // Public Methods
		#region Protected Overrides Methods
		/// <summary>
		/// Clears each state key this class writes, after the base has cleared its own. This keeps
		/// a new session of the applet from inheriting the previous change mode, selected keys,
		/// swap control, finish flag or navigation history.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("Finish");
			ClearStateValue("CurrentSwap");
            ClearStateValue("UpdatingContractor");
			ClearStateValue("parentPage");
			ClearStateValue(PageNav);
			ClearStateValue("MultiKeys");
            ClearStateValue("ChangeMode");
            ClearStateValue("ChangeType");
		}

		protected override Result SetDefaultValues()
		{
			Result sResult = Result.Success;
			try
			{
				// Always call the base and check the return result to something other than IsSuccess.
				sResult = base.SetDefaultValues();
                // These IDs tell inherited logic which CompList entries hold the application and
                // the applicant. They must match the constants used for every lookup in this
                // class.
                ApplicationComponentId = m_APCASE;
                ApplicantComponentId = m_APPL;
				// An empty navigation history is stored under PageNav. AddCurrentPage,
				// GetCurrentPage and GetPreviousPage all read or extend this stored stack.
				Stack myStack = new Stack();
				if (myStack != null)
				{
					SaveStateValue(PageNav, myStack);
				}
				//add component to CompList
				CompList.Add(NewComponent("Welririx.CDR.CodeEnforcement.Case", Context.CurrentUser), m_APCASE);
				
				//add component to CompList
				if (CompList.GetByID(m_APPL) == null)
				{
                    //add component to CompList
                    ICaseContact csCaseContact = (ICaseContact)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseContact", null, CurrentUser);
                    // The case contact is created only when CompList has none. It is added only
                    // when the server actually returned a component.
                    if (csCaseContact != null)
                    {
                        CompList.Add((IComponent)csCaseContact, m_APPL);
                    }
				}

				// The supervisor approval and failed-case components are also created only when
				// missing. A repeated SetDefaultValues therefore keeps any approval or failure
				// list already held in CompList.
				if (CompList.GetByID("SupervisorApproval") == null)
				{
					ISupervisorApproval csSupervApproval = (ISupervisorApproval) ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.SupervisorApproval", null, CurrentUser);
					if (csSupervApproval != null)
					{
						CompList.Add((IComponent) csSupervApproval, "SupervisorApproval");
					}
				}

				if (CompList.GetByID("FailedCases") == null)
				{
					ICaseCollection csCollection = (ICaseCollection) ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseCollection", null, CurrentUser);
					if (csCollection != null)
					{
						CompList.Add((IComponent) csCollection, "FailedCases");
					}
				}

			}
			catch (Exception ex)
			{
				// Any exception is shown in an error box and swallowed. The method still returns
				// the base result, which may be a success.
				OpenErrorBox(ex);
			}
			return sResult;
		}

		/// <summary>
		/// Registers both the contacts list page and the contact edit page as views of the Case
		/// business object held under the "Case" component ID.
		/// </summary>
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add(new BusObjPageItem("CaseChangeContacts.aspx", "Welririx.CDR.CodeEnforcement.Case", m_APCASE));
			BusObjColl.Add(new BusObjPageItem("CodeEnforcementContactEdit.aspx", "Welririx.CDR.CodeEnforcement.Case", m_APCASE));
			return (Result.Success);
		}


		/// <summary>
		/// Setup the applet using the comparison key.
		/// </summary>
		/// <returns></returns>
		protected override Result InitialLoad()
		{
			//initialize result
			Result result = Result.Success;
			// The base load and the drop-down command are combined into one result. The page setup
			// below runs only when that combined result is a success.
			result += base.InitialLoad();
			
            // Queues a command that removes the "---" entry from the contact type drop-down, found
            // by its decorated name.
            result += Page.AddCommand(new CmdRemoveDropDownSelection(GetDecoratedName("ddbContactType"), "---"));

			if (result.IsSuccess)
			{
				// Setup is chosen by the page on top of the PageNav history: the contacts grid,
				// the single or multiple contact edit page, or the billing account change approval
				// page. Other pages get no setup in this block.
				string viewPage = GetCurrentPage(PageNav);

				if (viewPage.CompareTo("CaseChangeContacts.aspx") == 0)
				{
					//get the component from collection and make sure that value key is greater than 1.
					ICase csCase = (ICase) CompList.GetByID(m_APCASE);
					
					// Throughout this class, keys of 1 or less are treated as not set. The case is
					// reloaded only when it already points at a stored record.
					if (csCase != null && csCase.CaseKey > 1)
					{
						result = csCase.LoadByKey();
					}

                    string parentPage = (string)GetStateValue("parentPage");
					
					Grid gridContracts = (Grid) FindControl("gContacts");
					if (gridContracts != null)
					{
						string activityForSec = csCase.CaseType.CaseType;
						// Add, delete and edit rights each pass two access-right paths, one under
						// the case's type and one under its current status code. The grid actions
						// therefore depend on both the case type and the status the case is in.
						gridContracts.CanAdd = CurrentUser.HaveAccRight(string.Concat("CDR/Code Enforcement/Case Types/" , activityForSec , "/Case/View Case/Action Menu/Change Contacts/Add"),
							string.Concat("CDR/Code Enforcement/Status Codes/Case/View Case/Action Menu/Change Contacts/Add/Status/" , csCase.CaseInfoStatus.Code ));						
						gridContracts.CanDelete = CurrentUser.HaveAccRight(string.Concat("CDR/Code Enforcement/Case Types/" , activityForSec , "/Case/View Case/Action Menu/Change Contacts/Delete"),
							string.Concat("CDR/Code Enforcement/Status Codes/Case/View Case/Action Menu/Change Contacts/Delete/Status/" , csCase.CaseInfoStatus.Code ));						
						gridContracts.CanEdit = CurrentUser.HaveAccRight(string.Concat("CDR/Code Enforcement/Case Types/" , activityForSec ,  "/Case/View Case/Action Menu/Change Contacts/Update"),
							string.Concat("CDR/Code Enforcement/Status Codes/Case/View Case/Action Menu/Change Contacts/Update/Status/" , csCase.CaseInfoStatus.Code ));						
                        // When the case has a milestone, a Tab constraint for that process state
                        // governs the grid. Hidden hides it outright, any other setting falls back
                        // to the view-contacts right, and DisplayOnly also disables it. If no such
                        // constraint is found, Visible is left as it was.
                        if (csCase.ProcessState.ProcessStateKey > 1)
                        {
                            IConstraint csConstraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Constraint", null, CurrentUser);
                            if (csConstraint != null)
                            {
                                DBOperativeCollection coll = new DBOperativeCollection();
                                coll.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Constraint.ConstraintControlType", ComparisonOperator.Eq, CDRConstraintControlEnum.Tab));
                                coll.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Eq, csCase.ProcessState.ProcessStateKey));
                                result = csConstraint.Load(coll);
                                if (result.IsSuccess && (!result.IsNoDataFound))
                                {
                                    if (csConstraint.Setting == CDRConstraintsEnum.Hidden)
                                    {
                                        gridContracts.Visible = false;
                                    }
                                    else
                                    {
                                        gridContracts.Visible = CurrentUser.HaveAccRight(string.Concat("CDR/Code Enforcement/Case Types/" , activityForSec ,  "/Case/View Case/View Contacts/View Contacts"),
                                            string.Concat("CDR/Code Enforcement/Status Codes/Case/View Case/View Contacts/View/Status/" , csCase.CaseInfoStatus.Code ));						
                                    }
                                    if (csConstraint.Setting == CDRConstraintsEnum.DisplayOnly)
                                    {
                                        gridContracts.Enabled = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without a milestone, the view-contacts right alone decides whether
                            // the grid is visible.
                            gridContracts.Visible = CurrentUser.HaveAccRight(string.Concat("CDR/Code Enforcement/Case Types/" , activityForSec ,  "/Case/View Case/View Contacts/View Contacts"),
                                string.Concat("CDR/Code Enforcement/Status Codes/Case/View Case/View Contacts/View/Status/" , csCase.CaseInfoStatus.Code ));						
                        }
					}
                    // With the billing license, the responsible account holder column in the grid
                    // is shown or hidden according to the case's application type.
                    if (HasCDRBillingLicense)
                    {
                        ICommonApplication commApplication = CompList.GetById<ICommonApplication>(m_APCASE);
                        result += ShowHideRespAccountHolderGridColumn(gridContracts.State, commApplication.CommonApplicationType, PrimaryApplicantGridColumnId, RespAcctHolderGridColumnId);
                    }
				}
				else if (viewPage.CompareTo("CodeEnforcementContactEdit.aspx") == 0 ||
					viewPage == "CaseChangeMultiContact.aspx")
				{
					// The single and the multiple contact edit pages share this setup. Both need
					// the case contact component to be present.
					ICaseContact csCaseContact = (ICaseContact) CompList.GetByID(m_APPL);
					if (csCaseContact != null)
					{
						//add the control to this page
						string appletId = "";
						string contextName = "";
                        appletId = "Welririx.Resources.ContactControlApplet";
                        contextName = "CaseContact.Contact.ContactKey";

						// Any existing contact control child is removed first, so the re-add below
						// never leaves two instances in the uccContactSwap placeholder.
						VisualDelegate dele = FindChild(appletId);
						if (dele != null)
						{
							RemoveChild(dele.AppletID);
						}
						// Loads the contact control into the swap placeholder, bound to the
						// contact key and given the arguments true and false. CurrentSwap then
						// records the owner control as the one showing.
						result = AddChildAppletEx(null , appletId, "uccContactSwap", contextName , new object[] { true, false });
						SaveStateValue("CurrentSwap", "CodeEnforcementOwner.ascx");
						if (result.IsSuccess)
						{
							// IsLicensed is set on the new child only after it was added
							// successfully, because OnSelectContactType looks that child up by ID.
							OnSelectContactType();
						}
						// IsClean is cleared on every load of these edit pages.
						IsClean = false;
                        // On the multiple contact page, the change type defaults to Add, both on
                        // the drop-down and in state. The responsible account holder box follows
                        // the contact's own application type. The single edit page takes the type
                        // from the case instead, and a missing case component adds an error to the
                        // result.
                        if (viewPage == "CaseChangeMultiContact.aspx")
                        {
                            DropDownBox ddbChangeType = (DropDownBox)FindControl("ddbChangeType");
                            if (ddbChangeType != null)
                            {
                                ddbChangeType.DefaultValue = "Add";
                                SaveStateValue("ChangeType", "Add");
                            }
                            result += SetRespAccountHolderCheckBoxProperties(csCaseContact.CommonApplication.CommonApplicationType, RespAcctHolderCbCtrlId);
                        }
                        else
                        {
                            ICommonApplication commAppCase = CompList.GetById<ICommonApplication>(m_APCASE);
                            if (commAppCase != null)
                                result += SetRespAccountHolderCheckBoxProperties(commAppCase.CommonApplicationType, RespAcctHolderCbCtrlId);
                            else
                                result += new Result((long)ResultCodesApplet.NULLComponent, ResultSeverity.Error, "ICase component is null in InitialLoad()");
                        }
					}
				}
				else if (viewPage.CompareTo("CodeEnforcementPrimaryChkBillAcctChng.aspx") == 0 )
				{
                    // When no approval is needed, the supervisor fields are hidden, disabled and
                    // the user name is made optional, so page validation does not demand them.
                    if (!TransferRequiresApproval()) 
                    {
                        GroupBox gbPrimSupApprv = (GroupBox)FindControl("gbSupApproval");
                        if (gbPrimSupApprv != null)
                        {
                            gbPrimSupApprv.Visible = false;
                            EditBox ebSupervisorName = (EditBox)FindControl("ebsupusername");
                            if (ebSupervisorName != null)
                            {
                                ebSupervisorName.Visible = false;
                                ebSupervisorName.Required = false;
                                ebSupervisorName.Enabled = false;
                            }
                            EditBox ebSupervisorPassword = (EditBox)FindControl("ebSupPassword");
                            if (ebSupervisorPassword != null)
                            {
                                ebSupervisorPassword.Visible = false;
                                ebSupervisorPassword.Enabled = false;
                            }
                        }
                        GroupBox gbrbPrmInfBillAcctChngCmnts = (GroupBox)FindControl("gbComments");
                        if (gbrbPrmInfBillAcctChngCmnts != null)
                        {
                            // The comments box takes over the hidden supervisor box's top and left
                            // position, so no gap is left on the page.
                            gbrbPrmInfBillAcctChngCmnts.Style["Top"] = gbPrimSupApprv.Style["Top"];
                            gbrbPrmInfBillAcctChngCmnts.Style["Left"] = gbPrimSupApprv.Style["Left"];
                        }
                    }
                }
			}

            // This switch runs regardless of the branch above. The two confirmation pages get
            // their label text from the CodeEnforcement resource file, and a label keeps its text
            // when the resource is missing or empty.
            switch (Page.ViewPage)
            {
                case "RespAccountHolderCheck.aspx":
                    string strRespAccHldrMsg = "";
                    Label lblRespAccountHolderLabel = FindControl<Label>("RespAccountHolderLabel");
                    result = ServerApplication.Strings.LoadStringFromResourceFile(ref strRespAccHldrMsg, "RespAccountHolderLabelCheck", "Welririx.CDR.CodeEnforcement");
                    if (lblRespAccountHolderLabel != null && result.IsSuccess && (strRespAccHldrMsg.Length > 0))
                    {
                        lblRespAccountHolderLabel.Text = strRespAccHldrMsg;
                    }
                    break;
                case "ChangeApplicantCheck.aspx":
                    string strAccMsg = "";
                    System.Web.UI.WebControls.Label lblCbAccount = FindControl<System.Web.UI.WebControls.Label>("cbAccount");
                    result = ServerApplication.Strings.LoadStringFromResourceFile(ref strAccMsg, "ChangeApplicantCheck", "Welririx.CDR.CodeEnforcement");
                    if (lblCbAccount != null && result.IsSuccess && (strAccMsg.Length > 0))
                    {
                        lblCbAccount.Text = strAccMsg;
                    }
                    break;
            }
            return result;
		}

	
		#endregion  // Protected Methods

		#region ConView

		//OnView
		public Result InitView(object objKey, string page)
		{
			Result rResult = Result.Success;
			try
			{
				// objKey must be a boxed int. Any other type throws here and ends in the error box
				// below.
				int iCaseKey = ((int)objKey);

				// Open contact view
				ICase csCase = (ICase) CompList.GetByID(m_APCASE);
				// The shared case component is pointed at the key and reloaded. A failed load is
				// turned into an exception so the error box shows its description, and parentPage
				// is then not saved.
				csCase.CaseKey = iCaseKey;
				rResult = csCase.LoadByKey();
				if (rResult.IsSuccess)
				{
					// On success, the contacts page opens in an 800 by 636 window and is pushed
					// onto the navigation history. ChangeMode Single later steers
					// OnCaseContactEditSave and OpenFinalBillingAccountChangePrompt to their
					// single-case paths.
					rResult = OpenWindow(PagePath + "/CaseChangeContacts.aspx", 800, 636);
					AddCurrentPage(PageNav, "CaseChangeContacts.aspx");
					SaveStateValue("ChangeMode", "Single");
				}
				else
				{
					throw new Exception(rResult.Description);
				}
				SaveStateValue("parentPage",page);			
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return rResult;
		}

		/// <summary>
		/// Starts the multiple-case flow. The selected case keys are kept under MultiKeys for
		/// ChangeApplicantInfoForApplications and AddContactInfoForCases, and ChangeMode Multiple
		/// sends later saves and billing prompts down the multi-case paths.
		/// </summary>
		public Result InitView(ArrayList oKeys)
		{
			Result rResult = Result.Success;
            rResult = OpenWindow(PagePath + "/CaseChangeMultiContact.aspx", 800, 636);
			ICaseContact csCaseContact = (ICaseContact) CompList.GetByID(m_APPL);
	        if (csCaseContact != null)
            {
                // The shared contact defaults to a contractor, and the contact's case type is told
                // that the contractor is the responsible account holder. The contractor control is
                // recorded as the current swap.
                csCaseContact.ContactType = CaseContactType.Contractor;
                csCaseContact.Case.CaseType.RespAccountHolder = CDRRespAccountHolder.Contractor;
                SaveStateValue("CurrentSwap", "CodeEnforcementContractor.ascx");

            }
			AddCurrentPage(PageNav, "CaseChangeMultiContact.aspx");
			SaveStateValue("MultiKeys", oKeys);
            SaveStateValue("ChangeMode", "Multiple");

			return rResult;
		}

        public Result OnRespAccountCheckYesClick()
        {
            return RespAccountCheckYesClickHandler();
        }

        /// <summary>
        /// Lets the base handle the No answer for the applicant under "CaseContact", then cancels
        /// and closes. Any exception becomes an error result with code -1 instead of propagating.
        /// </summary>
        public Result OnRespAccountCheckNoClick()
        {
            Result result = Result.Success;
            try
            {
                ICommonApplicant commApplicant = CompList.GetById<ICommonApplicant>(m_APPL);
                result = base.OnRespAccountCheckNoClick(commApplicant);
                if (result.IsSuccess)
                {
                    result = CloseAndCancel();
                }
            }
            catch (Exception e)
            {
                result = new Result(-1, ResultSeverity.Error, e);
            }
            return result;
        }

        public Result OnPrimaryCheckYesClick()
        {
            return PrimaryCheckYesClickHandler();
        }

        /// <summary>
        /// Sets IsLicensed on the contact control child, true only for a Professional contact type.
        /// Without both the child and the contact component, nothing changes and success is
        /// returned.
        /// </summary>
        public Result OnSelectContactType()
		{
			Result result = Result.Success;
			//get the case component
			bool licensed = false;
			ICaseContact csCaseContact =(ICaseContact) CompList.GetByID(m_APPL);
            VisualDelegate dele = FindChild("Welririx.Resources.ContactControlApplet");
			if (dele != null && csCaseContact != null)
			{
                if (csCaseContact.ContactType == CaseContactType.Professional)
				{
					licensed = true;
				}
				SetDelegateProperty(dele, "IsLicensed", licensed);
			}
			return result;
		}

		//Called after a near contact is added or edited to reload the contact grid.
		public Result OnContactGridReload()
		{
			// The case is reloaded before the grid state is refreshed, so the grid shows the
			// contacts as they now stand in storage. If the case component is missing, nothing
			// happens.
			Result result = Result.Success;
			ICommonApplication csCase = CompList.GetById<ICommonApplication>(m_APCASE);
			if (csCase != null )
			{
                result = csCase.LoadByKey();
				GridState gridContacts = (GridState) GetControlValueContaining("gContacts");
				if (gridContacts != null)
				{
					gridContacts.Refresh(true);
				}
            }  
			return result;
		}

		/// <summary>
		/// Same pattern as OnRespAccountCheckNoClick, but for the primary contact prompt: handle No
		/// for the current applicant, then cancel and close, mapping exceptions to code -1.
		/// </summary>
		public Result OnPrimaryCheckNoClick()
		{
			Result result = Result.Success;
            try
            {
                ICommonApplicant commApplicant = CompList.GetById<ICommonApplicant>(m_APPL);
                result = OnPrimaryCheckNoClick(commApplicant);
                if (result.IsSuccess)
                {
                    result = CloseAndCancel();
                }
            }
            catch (Exception e)
            {
                result = new Result(-1, ResultSeverity.Error, e);
            }
			return result;
		}

        /// <summary>
        /// Runs the inherited continue check on the contact behind the current case contact.
        /// Without a case contact it returns success, and exceptions go to an error box instead of
        /// the result.
        /// </summary>
        protected override Result CheckContinue()
        {
            Result result = Result.Success;
            try
            {
                ICaseContact csCaseContact = (ICaseContact)CompList.GetByID(m_APPL);
                if (csCaseContact != null)
                {
                    result += CheckContinue(csCaseContact.Contact); 
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }
		
		//Called when the OK button is pressed on the multiple contact page
		public Result OnChangeMultipleApplicants()
		{
			Result result = Result.Success;
            ICommonApplicant csApplicant = CompList.GetById<ICommonApplicant>(m_APPL);

            // The drop-down text is mapped to the change action. Any other value, including none,
            // leaves the action at None, which no branch of ChangeApplicantInfoForApplications
            // handles, so nothing is changed.
            ApplicantChangeAction = CDRApplicantChangeAction.None;
			switch(GetControlValue<string>("ddbChangeType"))
			{
				case "Add":
					ApplicantChangeAction = CDRApplicantChangeAction.Add;
					break;
				case "Remove":
					ApplicantChangeAction = CDRApplicantChangeAction.Remove;
					break;
				case "Replace":
                    ApplicantChangeAction = CDRApplicantChangeAction.Replace;
                    // Replace marks the incoming applicant as primary before the multi-case update
                    // runs.
                    csApplicant.IsPrimary = true;                    
					break;
			}
            
			//Clear the local collection if there is one
			ICaseCollection csFailedColl = CompList.GetById<ICaseCollection>("FailedCases");
			// The failed-case list is created if missing and then emptied, so failures from an
			// earlier run are not shown again.
			if (csFailedColl == null)
			{
				csFailedColl = NewComponent<ICaseCollection>();
				CompList.Add(csFailedColl, "FailedCases");
			}
			csFailedColl.Clear();

			// The save path reads ChangeMode, which InitView set to Multiple, and so reaches
			// ChangeApplicantInfoForApplications.
			result = OnCaseContactEditSave();

			return result;
		}

        /// <summary>
        /// Build the contact info for the case and close the contact view.
        /// </summary>
        /// <returns></returns>
        public Result OnCaseContactEditSave()
		{
			Result rResult = Result.Success;
			//Grab the contact component to set stuff.
			ICaseContact csCaseContact = (ICaseContact) CompList.GetByID(m_APPL);
			// Nothing is saved unless the page controls validate; the method then returns success
			// without acting.
			if (ValidatePageControls())
			{
				//Store the control value temporarily, this SwapApplet control is not a true stateful control.
				//Value will be clobbered by clicking the "continue" button.
				string strChangeTypeDefaultValue = (string) GetControlValue("ddbChangeType");
				if (strChangeTypeDefaultValue != null)
				{
					// Saved only when the drop-down returned a value, so a page without it keeps
					// any earlier ChangeType.
					SaveStateValue("ChangeType", strChangeTypeDefaultValue);
				}

				// Work continues only on a successful contact validation of Info severity. Any
				// warning or error result is returned as it is.
				rResult = CallContactOnClose();
				if (rResult.IsSuccess &&  rResult.Severity == ResultSeverity.Info)
				{
					try
                    {
						//Check Multiple or Single record selected
						string changeMode = (string)GetStateValue("ChangeMode");
						// Without ChangeMode in state, nothing is saved and the validation result
						// is returned.
						if (changeMode != null)
						{
							//Change record only -- will have to use this page for
							//changing application info from main page.
							if (changeMode.CompareTo("Single") == 0)
							{
                                // In single mode, the check may open a confirmation page and
                                // return PromptForConfirmation. The direct save is then skipped,
                                // and the confirmation page's handlers finish the change.
                                rResult = CheckBeforeAddOrUpdate();
							    if (rResult.IsSuccess)
							    {
                                    // Finish is set to false so that any later OnContactInfoSave
                                    // returns to the contacts page instead of closing the applet.
                                    SaveStateValue("Finish", false);
                                    if (rResult.Code != (long)ResultCodesApplet.PromptForConfirmation)
                                    {
                                        // no issue with the change occur... just add/update contact link directly
                                        rResult = AddOrUpdateContactInfo();
                                        if (rResult.IsSuccess)
                                        {
                                            // After a direct save, the modal closes and
                                            // OnContactGridReload refreshes the grid.
                                            rResult = CloseModalView("OnContactGridReload");
                                        }
                                    }
							    }
                            }
							else
							{
								//Change multiple cases
								rResult = ChangeApplicantInfoForApplications();
							}
						}
					}
					catch (Exception ex)
					{
						OpenErrorBox(ex);
					}
				}
            }
			return rResult;
		}


		public Result OnContactModalClose()
		{
			// Closes the modal and returns no value to the caller.
			return CloseView(false);
		}

		public Result OnContactTypeSelect()
		{
			Result rResult = Result.Success;
			//get the case component
            ICaseContact csCaseContact = (ICaseContact)CompList.GetByID(m_APPL);
			if (csCaseContact != null)
			{	
				string strAppletId = "";
				string strContextName = "";

                strAppletId = "Welririx.Resources.ContactControlApplet";
                strContextName = "CaseContact.Contact.ContactKey";

				// Expects CurrentSwap in state. The contact control is swapped in only when the
				// contractor control is recorded as showing; the owner control is then recorded,
				// so a second call changes nothing.
				string currentSwap = (string)GetStateValue("CurrentSwap");

				if (currentSwap.CompareTo("CodeEnforcementContractor.ascx") == 0)
				{
					VisualDelegate dele = FindChild(strAppletId);
					if (dele != null)
					{
						RemoveChild(dele.AppletID);
					}
					rResult = AddChildAppletEx(null , strAppletId, "uccContactSwap", strContextName , new object[] { true, false });
					SaveStateValue("CurrentSwap", "CodeEnforcementOwner.ascx");
				}
			}

			return rResult;
		}

		public void OnContactOptionCancel()
		{
			// Returns to the contacts list page and pushes it onto the navigation history.
			SetViewPage(PagePath + "/CaseChangeContacts.aspx");
			AddCurrentPage(PageNav, "CaseChangeContacts.aspx");
		}

		public void OnContactCancel()
		{
			OnContactOptionCancel();
		}

		public void OnPropertyOwnerEditPrevious()
		{
            string strPreviousPage = "";
            string strPreviousPagePath = "";

            // Steps back one entry in the navigation history. When there is no previous page, the
            // view stays as it is.
            strPreviousPage = GetPreviousPage(PageNav);
            if (strPreviousPage.Length > 0)
            {
                strPreviousPagePath = PagePath + "/" + strPreviousPage;
                // Set the view page
                SetViewPage(strPreviousPagePath);
                // Set the next page
                AddCurrentPage(PageNav, strPreviousPage);
            }
		}

        /// <summary>
        /// Adds the Contact to the Case and also sets the billing account.  Used for first time contact add, and for updates.
        /// </summary>
        /// <returns></returns>
		public Result AddOrUpdateContactInfo()
		{
			Result rResult = Result.Success;

			//Checks to make sure it is not being added with another one making this one primary
			rResult = AddOrUpdateContactLinkInformation();
			if (rResult.IsSuccess)
			{
				ICommonApplication csCase = CompList.GetById<ICommonApplication>(m_APCASE);
				rResult = UpdateAccountKey(csCase);
            }
			return rResult;
		}

		/// <summary>
		/// Called when exiting the contact add/edit page happens.  Can either be for primary check or regular contact add/edit. Ok/Finished will not do this
		/// save.
		/// </summary>
        /// <param name="bFromPrimaryCheck">Boolean value to indicate Contact is a Primary Contact</param>
		/// <returns></returns>
        public Result OnContactInfoSave(bool bFromPrimaryCheck, bool bUnSetPrimaryFlag)
		{
			// Finish must already be in state as a bool. OnContactModalOK and OnContactModalFinish
			// set it before their close calls reach here.
			bool flag = (bool)GetStateValue("Finish");
			Result rResult = Result.Success;

            // Used to indicate when a contact was removed by someone, buys that it is only 
            // marked as removed and gets an END DATE applied, but is not truly permanently
            // deleted from the DB.   So we need to manually set the IsPrimary Flag.
            if (bUnSetPrimaryFlag)
            {
                ICaseContact csCaseContact = (ICaseContact)CompList.GetByID(m_APPL);
                if (csCaseContact != null)
                {
                    csCaseContact.IsPrimaryContact = false;
                }
            }
			// The follow-up navigation runs only when the save result is a success and its
			// severity is neither Error nor Fatal.
			rResult += AddOrUpdateContactInfo();
			if (rResult.IsSuccess && rResult.Severity != ResultSeverity.Error && rResult.Severity != ResultSeverity.Fatal)
			{
				// Outside the primary-check path, Finish decides between closing the whole applet
				// and returning to the contacts page. From the primary check, the modal closes and
				// the grid reloads.
				if (!bFromPrimaryCheck)
				{
					if (flag)
					{
                        OnCaseChangeContactsFinish();
					}
					else
					{
                        OnContactCancel();
					}
                }
                else
                {
                    CloseModalView("OnContactGridReload");
                }
            }
            return rResult;
		}

		public void OnOtherCaseContactEditPrevious()
		{
            string strPreviousPage = "";
            string strPreviousPagePath = "";

            // Same back navigation as OnPropertyOwnerEditPrevious.
            strPreviousPage = GetPreviousPage(PageNav);
            if (strPreviousPage.Length > 0)
            {
                strPreviousPagePath = PagePath + "/" + strPreviousPage;
                // Set the view page
                SetViewPage(strPreviousPagePath);
                // Set the next page
                AddCurrentPage(PageNav, strPreviousPage);
            }
		}

		#endregion // Contacts
		#region ContactLinks
		//Handle the AddContact link
		public void OnAddContact()
		{
			// The current contact is cleared and then replaced by a new CaseContact tied to the
			// case. The edit page therefore starts from an empty record already linked to this
			// case.
			ICaseContact csCaseContact = (ICaseContact) CompList.GetByID(m_APPL);
			if (csCaseContact != null)
			{
				csCaseContact.Clear();
			}
			Result rResult = Result.Success;
			try
			{
				//Get the case component
				ICase csCase = (ICase) CompList.GetByID(m_APCASE);
				//get the caseContact component
                csCaseContact = (ICaseContact)CompList.GetByID(m_APPL);
				if (csCase != null && csCaseContact != null)
				{
                    CompList.Remove(csCaseContact, m_APPL);
                    csCaseContact = (ICaseContact)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseContact", null, CurrentUser);
                    if (csCaseContact != null)
                    {
                        csCaseContact.Case = csCase;
                        CompList.Add((IComponent)csCaseContact, m_APPL);
                    }
					// With a case address on file, the edit page opens with bDisable=0 and an
					// OwnerName parameter, and the contact defaults to Owner. Without an address
					// it opens with bDisable=1 and defaults to Contractor.
					if (csCase.Address.AddressKey > 1)
					{
                        string strDisabled = "0";
                        string strOwnerName = "";
                        if (csCaseContact.Contact.ContactKey > 1)
                        {
                            // The owner name joins first and last name with no separator. It stays
                            // empty unless the contact already has a key above 1.
                            strOwnerName = csCaseContact.Contact.Identity.FirstName + csCaseContact.Contact.Identity.LastName;
                        }
                        string strQryString = "/CodeEnforcementContactEdit.aspx?bDisable=" + strDisabled + "&OwnerName=" + strOwnerName;
						OpenModalWindow(PagePath + strQryString, 800, 636, "Case Contact");
						AddCurrentPage(PageNav, "CodeEnforcementContactEdit.aspx");
                        csCaseContact.ContactType = CaseContactType.Owner;
 						// Both branches record the contractor control as the current swap, which
 						// lets OnContactTypeSelect swap in the contact control.
 						SaveStateValue("CurrentSwap", "CodeEnforcementContractor.ascx");
					}
					else
					{
                        string strDisabled = "1";
						string strQryString = "/CodeEnforcementContactEdit.aspx?bDisable=" + strDisabled;
						OpenModalWindow(PagePath + strQryString, 800, 636, "Case Contact");
						AddCurrentPage(PageNav, "CodeEnforcementContactEdit.aspx");
                        csCaseContact.ContactType = CaseContactType.Contractor;
						SaveStateValue("CurrentSwap", "CodeEnforcementContractor.ascx");
					}
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
		}

		//Handle the UpdateContact menu item
		public void OnUpdateContact(object key)
		{
			ICaseContact csCaseContact = (ICaseContact) CompList.GetByID(m_APPL);
			if (csCaseContact != null)
			{
				// A key above 1 loads that existing case contact into the shared component.
				// Otherwise the edit page opens on whatever the component already holds.
				if (((int)key) > 1)
				{
                    csCaseContact.CaseContactKey = (int)key;
                    csCaseContact.LoadByKey();
					SaveStateValue("CurrentSwap", "CodeEnforcementContractor.ascx");
				}
                string strQryString = "/CodeEnforcementContactEdit.aspx";
				OpenModalWindow(PagePath + strQryString, 800, 636, "Case Contact");
				AddCurrentPage(PageNav, "CodeEnforcementContactEdit.aspx");
			}
		}

		//Handle the DeleteContact menu item
        public Result OnDeleteContact()
        {
            Result rResult = Result.Success;
            ICase csCase = CompList.GetById<ICase>(m_APCASE);
            // Deletion is delegated with the case's contact collection and the grid ID. Only a
            // Fatal failure is turned into a validation message box; other failures are returned
            // silently.
            rResult = DeleteApplicants(csCase.CaseContacts, "gContacts");
            if (!rResult.IsSuccess && rResult.Severity == ResultSeverity.Fatal)
            {
                rResult = OpenMessageBox(GetValidationMessage(csCase as ICommonApplication, rResult));
            }
            return rResult;
        }

        public Result OnContactModalOK()
        {
            Result rResult = Result.Success;
            try
            {
                // Finish false means the save callback returns to the contacts page afterwards,
                // while OnContactModalFinish sets it true to close the applet instead. Both name
                // OnContactInfoSave with (false, false) as the callback.
                SaveStateValue("Finish", false);
                // Hint this is the call back for CodeEnforcementContactEdit.aspx OnContactInfoSave()
                rResult = CloseModalView("OnContactInfoSave", new object[] { false, false });
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return rResult;
        }
		
		public Result OnContactModalFinish()
		{
            Result rResult = Result.Success;
            try
            {
                SaveStateValue("Finish", true);
                // Hint this is the call back for CodeEnforcementContactEdit.aspx OnContactInfoSave()
                rResult = CloseModalView("OnContactInfoSave", new object[] { false, false });
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return rResult;
		}

		#endregion // ContactLinks
		#region Navigation

		public void OnCaseChangeContactsCancel()
		{
			// All components and the navigation history are dropped before closing, so nothing of
			// this change survives the cancel.
			CompList.Clear();
			SaveStateValue(PageNav, null);
			CloseView();
		}

		public void OnCaseChangeContactsFinish()
		{
			// The case is read before CompList is cleared, so its key can still be passed back.
			// The parent receives the key only when there is a parent and the key is above 1.
			ICase csCase = (ICase) CompList.GetByID(m_APCASE);
			CompList.Clear();
			SaveStateValue(PageNav, null);
			//Return back to the caller
			if (ParentDelegate != null && csCase.CaseKey > 1)
			{
				CloseView(csCase.CaseKey);
			}
			else
			{
				CloseView();
			}
		}
		#endregion // Navigation
		#region Private Methods


		private Result CallContactOnClose()
	    {
			Result rResult = Result.Success;
			// Contact validation runs only when a case contact component exists; otherwise success
			// is returned.
			ICaseContact csCaseContact = (ICaseContact) CompList.GetByID(m_APPL);
			if (csCaseContact != null)
			{
				//Check to see if the contact is being added and save the wanted person and company name.
				rResult += ValidateContact();
			}
			return rResult;
		}

		private Result GetContactDataFromGrid()
		{
			Result rResult = Result.Success;
			GridState gridState = GetControlValue("gContacts") as GridState;
			// Loads the grid's selected case contact into the shared component. Without a
			// selection the user is asked to pick a row and NoDataFound is returned. A selected
			// key of 1 or less leaves the component unchanged.
			if (gridState != null && gridState.SelectedKey != null)
			{
				int iCaseContactKey = 0;
				iCaseContactKey = (int)gridState.SelectedKey;
				ICaseContact csCaseContact = (ICaseContact) CompList.GetByID(m_APPL);
				if (csCaseContact != null && iCaseContactKey > 1)
				{
					csCaseContact.CaseContactKey = iCaseContactKey;
					rResult = csCaseContact.LoadByKey();
				}
			}
			else
			{
				OpenMessageBox("Select a row from the grid.");
				rResult = Result.NoDataFound;
			}
			return rResult;
		}

		//Handle the deletion of a contact
		private Result DeleteContactDataFromGrid()
		{
			Result rResult = Result.Success;
			GridState gridState = GetControlValue("gContacts") as GridState;
			// Only the first deleted key is handled. The matching contact is deleted in storage
			// and, only if that succeeded, removed from the in-memory collection. The loop breaks
			// right after the removal, so the collection is not enumerated after it changed.
			if (gridState != null && gridState.DeletedKeys != null)
			{
				int iCaseContactKey = 0;
				iCaseContactKey = (int)gridState.DeletedKeys[0];
				if (iCaseContactKey > 1)
				{
					//get the caseContactCollection info
					ICase csCaseContacts = (ICase) CompList.GetByID(m_APCASE);
					if (csCaseContacts != null)
					{
						foreach (ICaseContact csBld in csCaseContacts.CaseContacts)
						{
							if (csBld.CaseContactKey == iCaseContactKey)
							{
                                rResult = csBld.DeleteCaseContact(); 						
                                if (!rResult.IsSuccess)
								{
									break;
								}
								//clear local collection
								csCaseContacts.CaseContacts.Remove(csBld);
								break;
							}
						}
					}
				}
			}
			else
			{
				OpenMessageBox("Select a row from the grid.");
				rResult = Result.NoDataFound;
			}
			return rResult;
		}

		//This is the callback from OnContactInfoUpdate, this will save the information
		//to the database and refresh the contact grid upon closing.
		public Result OnCloseAndReload(bool isModal)
		{
			Result result = Result.Success;
			result = AddOrUpdateContactInfo();
			if (result.IsSuccess)
			{
                // isModal picks between closing a modal and a normal view. Both name
                // OnContactGridReload as the callback, and nothing closes if the save failed.
                if (isModal == true)
				    result = CloseModalView("OnContactGridReload");
		        else
                    result =  CloseView("OnContactGridReload");
            }
			return result;
		}

		protected override Result CheckBeforeAddOrUpdate()
		{
			Result rResult = Result.Success;
			ICaseContact csCaseContact = CompList.GetById<ICaseContact>(m_APPL);
			ICase csCase = CompList.GetById<ICase>(m_APCASE);

			// Starts empty so that a URL left over from an earlier check never opens a prompt.
			_ChangeApplicantURL = "";
			if (ValidatePageControls())
			{
				// Child applet failures and warnings are both reported as PromptForConfirmation
				// with Warning severity, which stops the direct save in OnCaseContactEditSave.
				rResult = ValidateChildApplets();
                if (!rResult.IsSuccess || rResult.Severity == ResultSeverity.Warning)
				{
                    return new Result((long)ResultCodesApplet.PromptForConfirmation,
                                       ResultSeverity.Warning,
                                       "ValidateChildApplet failed");
				}

				if (rResult.IsSuccess)
				{
					if (rResult.IsSuccess)
					{
						// The case is reloaded before validation, so the applicant rules see its
						// current contacts.
						rResult = csCase.LoadByKey();
					}
					
					// Validate the applicants.
					if (rResult.IsSuccess)
					{
                        // Validation runs with the Replace action, and its result code picks the
                        // follow-up page or action.
                        rResult = CDRUtils.ValidateApplicants(csCase, csCase.CommonApplicationType, csCaseContact, CDRApplicantChangeAction.Replace);
						if (rResult.IsSuccess)
						{
                            string strPromptTitle = string.Empty;
                            switch (rResult.Code)     
							{
                                case (long)CDRUtils.ValidateApplicantResults.PromptForPrimaryContactChange:
                                    // Primary contact changes use this applet's own
                                    // CodeEnforcementPrimaryCheck page.
                                    _ChangeApplicantURL = PagePath + "/CodeEnforcementPrimaryCheck.aspx";
                                    strPromptTitle = GetConfirmApplicantChangeWindowTitle(((long)CDRUtils.ValidateApplicantResults.PromptForPrimaryContactChange));
                                    break;
                                case (long)CDRUtils.ValidateApplicantResults.PromptForRespAccountHolderRemove:
                                    // The last segment of PagePath is replaced to reach the shared
                                    // CDRCommonApplet folder; for example, a/b/CaseApplet becomes
                                    // a/b/CDRCommonApplet/RespAccountHolderCheck.aspx. A PagePath
                                    // ending in a slash has no segment to match and comes back
                                    // unchanged.
                                    _ChangeApplicantURL = Regex.Replace(PagePath,"([^/]+)$","CDRCommonApplet/RespAccountHolderCheck.aspx");
                                    strPromptTitle = GetConfirmApplicantChangeWindowTitle(((long)CDRUtils.ValidateApplicantResults.PromptForRespAccountHolderRemove));
                                    break;
                                case (long)CDRUtils.ValidateApplicantResults.PromptForConfirmation:
                                    _ChangeApplicantURL = Regex.Replace(PagePath, "([^/]+)$", "CDRCommonApplet/ChangeApplicantCheck.aspx");
                                    strPromptTitle = GetConfirmApplicantChangeWindowTitle(((long)CDRUtils.ValidateApplicantResults.PromptForConfirmation));
                                    break;
                                case (long)CDRUtils.ValidateApplicantResults.PromptForPrimaryContactBillingAccountChange:
                                    // A billing account change opens the account change options
                                    // page only with the billing license, and then returns
                                    // PromptForConfirmation. Without the license the validation
                                    // result is returned as it is, and the caller saves directly.
                                    if (HasCDRBillingLicense)
                                    {
                                        rResult = ChangeAccount();
                                        if (rResult.IsSuccess)
                                        {
                                            rResult = new Result((long)ResultCodesApplet.PromptForConfirmation, ResultSeverity.Warning, "Prompt User");
                                        }
                                    }
                                    break;
                                default:
                                    // Any other code means no prompt is needed.
                                    rResult = Result.Success;
                                    break;
                            }

							// A prompt page is pushed onto the navigation history and opened in a
							// 600 by 236 modal. A successful open is reported as
							// PromptForConfirmation so the caller waits for the user.
							if (_ChangeApplicantURL.Length > 0)
							{
								AddCurrentPage(PageNav, _ChangeApplicantURL);
                                rResult = OpenModalWindow(_ChangeApplicantURL, 600, 236, strPromptTitle);
                                if (rResult.IsSuccess)
                                {
                                    rResult = new Result((long)ResultCodesApplet.PromptForConfirmation,
                                       ResultSeverity.Warning,
                                       "Displaying Change Applicant confirmation message box.");
                                }
							}
						}
					}
				}
			}
			return rResult;
		}

        private Result ClearPrimaryContact()
		{
			Result rResult = Result.Success;
			ICase csCase = (ICase) CompList.GetByID(m_APCASE);
			ICaseContact csCaseContact = (ICaseContact) CompList.GetByID(m_APPL);

			if (csCase != null && csCaseContact != null)
			{
				//Get the PrimaryContact
                ICaseContact csExistingCaseContact;
                rResult = csCase.CaseContacts.GetPrimaryContact(out csExistingCaseContact);
				if (rResult.IsSuccess)
				{
					// Only a different existing primary with a real key is demoted. If the current
					// contact already is the primary, nothing is updated.
					if (csExistingCaseContact.CaseContactKey > 1 && 
                        csExistingCaseContact.CaseContactKey != csCaseContact.CaseContactKey)
					{
						//Clear the flag and save.
                        csExistingCaseContact.IsPrimaryContact = false;
                        rResult = csExistingCaseContact.Update();
						// An UpdateFailed warning is explained from keywords in its description.
						// With both AutoFill and NextState present, and no other row for the same
						// contact under a different capacity, the text is "Required license
						// auto-fill and next milestone progression failed."; with only NextState
						// it is "Next milestone progression failed."
						if (rResult.Code == (long)ResultCodes.UpdateFailed && rResult.Severity == ResultSeverity.Warning)
						{
							string strFailed = "";
							if (rResult.Description.IndexOf("AutoFill") > -1)
							{
								bool bExists = false;
								//Check to see if the license is required for one it is about to be added for.
								foreach (ICaseContact csCont in csCase.CaseContacts)
								{
                                    // A row for the same contact under another capacity means the
                                    // auto-fill failure is not reported.
                                    if (csCont.Contact.ContactKey == csCaseContact.Contact.ContactKey && csCont.Capacity.Code != csCaseContact.Capacity.Code)
									{
										bExists = true;
										break;
									}
								}
								if (bExists == false)
								{
									strFailed += "Required license auto-fill";
								}
							}
							if (rResult.Description.IndexOf("NextState") > -1)
							{
								if (strFailed.Length > 0)
								{
									strFailed += " and n" ;
								}
								else
								{
									strFailed += "N";
								}
								strFailed += "ext milestone progression";
							}
							if (strFailed.Length > 0)
							{
								strFailed += " failed.";
								OpenMessageBox(strFailed);
							}
						}
					}
				}
			}
			return rResult;
		}

		/// <summary>
		/// Check to see if this change is propagated for multiple records in the gridview
		/// </summary>
		/// <returns></returns>
		private Result ChangeApplicantInfoForApplications()
        {
            Result rResult = Result.Success;
            ICommonApplicant csApplicant = (ICommonApplicant)CompList.GetByID(m_APPL);
            ICaseCollection csFailedColl = CompList.GetById<ICaseCollection>("FailedCases");
            if (csApplicant != null && csFailedColl != null)
            {
                // MultiKeys holds the case keys saved by InitView(ArrayList).
                ArrayList oCases = GetStateValue<ArrayList>("MultiKeys");

                switch (ApplicantChangeAction)
                {
                    case CDRApplicantChangeAction.Replace:
                        // For Replace and Add, a PromptForConfirmation from IsApprovalNeeded opens
                        // the account change options page and stops here. Otherwise each selected
                        // case is updated, and the failed-case list decides between showing
                        // failures and closing with "Save". A failed approval check stops without
                        // doing either.
                        rResult = IsApprovalNeeded<ICase>(csApplicant, oCases, ApplicantChangeAction);
                        if (!rResult.IsSuccess)
                            break;
                        else if (rResult.Code == (long)ResultCodesApplet.PromptForConfirmation)
                        {
                            rResult = ChangeAccount();
                            break;
                        }
                        else
                        {
                            rResult = UpdateMultipleApplications(csFailedColl);
                        }
                        if (csFailedColl.Count > 0)
                        {
                            rResult = ShowFailedApplications();
                        }
                        else
                        {
                            // No failures, close and update main form
                            CloseView(true, "Save");
                        }
                        break;
                    // Add runs the same steps as Replace. The two differ only in the primary flag
                    // set earlier in OnChangeMultipleApplications.
                    case CDRApplicantChangeAction.Add:
                        rResult = IsApprovalNeeded<ICase>(csApplicant, oCases, ApplicantChangeAction);
                        if (!rResult.IsSuccess)
                            break;
                        else if (rResult.Code == (long)ResultCodesApplet.PromptForConfirmation)
                        {
                            rResult = ChangeAccount();
                            break;
                        }
                        else
                        {
                            rResult = UpdateMultipleApplications(csFailedColl);
                        }
                        if (csFailedColl.Count > 0)
                        {
                            rResult = ShowFailedApplications();
                        }
                        else
                        {
                            // No failures, close and update main form
                            CloseView(true, "Save");
                        }
                        break;
                    case CDRApplicantChangeAction.Remove:
                        // Remove needs no approval check. It goes straight to removing the
                        // applicant from the selected cases and collects failures in the same
                        // list.
                        rResult = RemoveApplicants<ICase>(csApplicant, oCases, csFailedColl);
                        if (csFailedColl.Count > 0)
                        {
                            rResult = ShowFailedApplications();
                        }
                        else
                        {
                            // No failures, close and update main form
                            CloseView(true, "Save");
                        }
                        break;
                }
            }
            return rResult;
        }

        private Result ShowFailedApplications()
        {
            Result rResult = Result.Success;
            // Pushes the failed-cases page onto the navigation history and opens it in a 650 by
            // 616 modal. The method returns success whatever the open returned.
            string strTitle = "Failed Cases";
            LoadLocalString(ref strTitle, "CaseChangeContactsFailedCasesTitle");
            AddCurrentPage(PageNav, "CaseChangeContactsFailedCases.aspx");
            OpenModalWindow(PagePath + "/CaseChangeContactsFailedCases.aspx", 650, 616, strTitle);
            return rResult;
        }

        private Result UpdateMultipleApplications(IComponentCollection failedApplications)
        {
            Result result = Result.Success;
            ArrayList oMultiKeys = GetStateValue<ArrayList>("MultiKeys");
            ISupervisorApproval csApproval = (ISupervisorApproval)CompList.GetByID("SupervisorApproval");

            ICommonApplication csCase = CompList.GetById<ICase>(m_APCASE) as ICommonApplication;
            if (csCase == null)
                CompList.Add(m_APCASE);
            ICommonApplicant csApplicant = CompList.GetById<ICommonApplicant>(m_APPL);

            // The applicant's responsible account holder flag is captured once, before the loop
            // rewrites it for each case.
            bool isOldCaseRespAccountHolder = csApplicant.IsRespAccountHolder;

            //Iterate
            foreach (object objMultiKey in oMultiKeys)
            {
                // Each key gets a fresh Case component under the "Case" ID, so
                // AddOrUpdateContactInfo works on the case being processed. After the loop,
                // CompList holds the last case.
                CompList.RemoveByID(m_APCASE);
                csCase = NewComponent<ICase>() as ICommonApplication;
                CompList.Add(csCase, m_APCASE);
                csCase.PrimaryKey = objMultiKey;
                result = csCase.LoadByKey();
                // A case that fails to load or fails applicant validation is added to the failed
                // list and skipped.
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    // Validate the applicant we are trying to add to the application.
                    result = ValidateApplicant(csCase, csApplicant);
                }
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    csApplicant.CommonApplication = csCase;
                    // The applicant is attached to this case with its key reset to 1, the value
                    // this class treats as not set.
                    csApplicant.PrimaryKey = 1;

                    // Reset. Note, the updated status of the old record result was calculated and stored already in member.
                    csApplicant.IsRespAccountHolder = 
                        (csCase.CommonApplicationType.RespAccountHolder == CDRRespAccountHolder.PrimaryApplicant) &&
                        (csApplicant.IsPrimary) ? true : isOldCaseRespAccountHolder;

                    if (result.IsSuccess)
                    {
						// Is Billing Account being updated?
                        if (HasCDRBillingLicense && csApplicant.IsRespAccountHolder)
                        {
                            if (csApplicant.IsRespAccountHolder)
                            {
                                result = CDRUtils.SetRespAccountHolder(csCase, csApplicant, csCase.CommonApplicationType.AccountType);
                            }
                            if (result.IsSuccess)
                            {
								if (csCase.Application.Fees.Count == 0)
								{
									result = ChangeAccountAndUpdate(csCase, csApplicant);
								}
								else
								{
                                    result = OnFinalBillingAccountChangePrompt("Ok", true);
                                    if (result.IsSuccess)
                                        csApproval.SupervisorApprovalKey = 1;
								}
							}
                        }
                        else
                        {
                            // When billing is not involved, the contact link and the account key
                            // are saved directly.
                            result = AddOrUpdateContactInfo();
                        }
                        // Each failed case is collected, but the result returned reflects only the
                        // last case processed.
                        if (!result.IsSuccess)
                        {
                            failedApplications.Add(csCase);
                        }
                    }
                }
                else
                {
                    failedApplications.Add(csCase);
                }
            }
            return result;
        }

        private Result RemoveDisplayOnlyCases(ref ArrayList oCases)
		{
			// Don't update them, but make sure you do tell the user why ...
			Result rResult = Result.Success;
			// The shared Case component is reloaded for each key, so afterwards it holds the last
			// key in the list. Cases whose milestone has a Hidden or DisplayOnly Tab constraint
			// are collected first and removed only after the index loop, so removal cannot shift
			// the entries being walked.
			ArrayList aCaseKeysToRemove = new ArrayList();
			string strToRemove = "";
			for (int i = 0; i < oCases.Count; i++)
			{
				ICase csCase = (ICase) CompList.GetByID(m_APCASE);
				if (csCase != null)
				{
					csCase.CaseKey = Converter.CastToInt(oCases[i]);
					rResult = csCase.LoadByKey();
					if (rResult.IsSuccess && !rResult.IsNoDataFound && csCase.ProcessState.ProcessStateKey > 1)
					{
						IConstraint csConstraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Constraint", null, CurrentUser);
						if (csConstraint != null)
						{
							DBOperativeCollection coll = new DBOperativeCollection();
							coll.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Constraint.ConstraintControlType", ComparisonOperator.Eq, CDRConstraintControlEnum.Tab));
							coll.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Eq, csCase.ProcessState.ProcessStateKey));
							rResult = csConstraint.Load(coll);
							if (rResult.IsSuccess && (!rResult.IsNoDataFound))
							{
								if (csConstraint.Setting == CDRConstraintsEnum.Hidden || csConstraint.Setting == CDRConstraintsEnum.DisplayOnly)
								{
									aCaseKeysToRemove.Add(csCase.CaseKey);
									strToRemove += csCase.CaseNumber;
									strToRemove += "\n";
								}
							}
						}
					}
				}
			}
			// Each collected key removes its first matching entry from the caller's list. The
			// message then shows one case number per line.
			foreach(int nCaseKey in aCaseKeysToRemove)
			{
				oCases.Remove(nCaseKey);
			}
			if (aCaseKeysToRemove.Count > 0)
			{
				OpenMessageBox("Constraints doesn't allow the following case(s) to be updated: \n" + strToRemove);
			}
			// The result returned is that of the last load or constraint query.
			return rResult;
		}

        public void OpenChangeBillAccountApproval()
        {
            // Opens the billing account change approval page, which InitialLoad configures, and
            // pushes it onto the navigation history after opening.
            string strTitle = "Change Associated Account";
            LoadLocalString(ref strTitle, "CodeEnforcementPrimaryChkBillAcctChngTitle");
            OpenModalWindow(PagePath + "/CodeEnforcementPrimaryChkBillAcctChng.aspx", 650, 616, strTitle);
            AddCurrentPage(PageNav, "CodeEnforcementPrimaryChkBillAcctChng.aspx");
        }

		private bool HasBillingAccountChangeBeenApproved()
		{
			// Approval holds only when all of these pass: page validation; an approval component
			// exists; a user name other than empty or a single space was entered; that user loads
			// and is a supervisor; the entered password matches; and the user has the change
			// billing account right. Each failing step returns false, most with a validation
			// message on the matching field.
			bool bApproved = true;
			Result rResult = Result.Success;
			//get the case component
			ISupervisorApproval csApproval = (ISupervisorApproval)CompList.GetByID("SupervisorApproval");
			//loads the page controls to supervisor approval component
			if (ValidatePageControls())
			{
				if (csApproval != null)
				{
					if ((csApproval.Supervisor.UserName.Length > 0) && (csApproval.Supervisor.UserName.CompareTo(" ") != 0))
					{
						rResult = csApproval.Supervisor.Load();
						if (rResult.IsSuccess && !rResult.IsNoDataFound)
						{
							if (!csApproval.Supervisor.Employee.IsSupervisor)
							{
								string strInvalidSupervisorMsg = "This user name does not belong to a supervisor";
								LoadLocalString(ref strInvalidSupervisorMsg, "BillAcctChangeApprovalInvalidSupervisor");
								SetValidationMessage("ebSupUserName", strInvalidSupervisorMsg);
								bApproved = false;
							}
							else
							{
								IAccessUser csAccessUser = (IAccessUser)ServerApplication.NewComponent("Welririx.Core.AccessControl.AccessUser", null, CurrentUser);
								if (csAccessUser != null)
								{
									string strPassword = "";
									strPassword = (string)GetControlValue("ebSupPassword");
                                    csAccessUser.UserName = csApproval.Supervisor.UserName;
                                    rResult += csAccessUser.Load();
                                    bool validPassword = false;
                                    rResult += csAccessUser.ComparePassword(strPassword, ref validPassword); 
									if (rResult.IsSuccess)
									{
										//check the password
										if (validPassword)
										{
											// A correct password without the billing right shows a
											// critical message box instead of a field message.
											if (!csAccessUser.HaveAccRight("CDR/Code Enforcement/Supervisor Approval/CDR Billing/Change Billing Account"))
											{
												string strPermissionDeniedMsg = "This user does not have sufficient privileges to change the associated Billing Account" ;
												LoadLocalString(ref strPermissionDeniedMsg, "BillAcctChangeApprovalNoPermission");
												OpenMessageBox(strPermissionDeniedMsg, CmdShowMessageBox.MessageBoxType.Critical);
												bApproved = false;
											}
										}
										else
										{
											string strInvalidPwdMsg = "Invalid Password";
											LoadLocalString(ref strInvalidPwdMsg, "BillAcctChangeApprovalInvalidPassword");
											SetValidationMessage("ebSupPassword", strInvalidPwdMsg);
											bApproved = false;
										}
									}
									else
									{
										bApproved = false;
									}
								}
								else
								{
									bApproved = false;
								}
							}
						}
						else
						{
							// A user name that does not load gets the same "User name is required"
							// message as an empty one.
							string strInvalidSupervisorMsg = "User name is required" ;
							LoadLocalString(ref strInvalidSupervisorMsg, "BillAcctChangeApprovalUserNameRequired");
							SetValidationMessage("ebSupUserName", strInvalidSupervisorMsg);
							bApproved = false;
						}
					}
					else
					{
						string strInvalidSupervisorMsg = "User name is required";
						LoadLocalString(ref strInvalidSupervisorMsg, "BillAcctChangeApprovalUserNameRequired");
						SetValidationMessage("ebSupUserName", strInvalidSupervisorMsg);
						bApproved = false;
					}
				}
				else
				{
					bApproved = false;
				}
			}
			else
			{
				bApproved = false;
			}
			return bApproved;
        }

        public void OnPrimaryCheckAndBillingAccountChangeOk()
        {
            bool bApproved = false;

            // When change gives a customer a CHECKED resp. acct. holder
            // and has existing ChargeDetail (any PAID or UNPAID) we must check for-
            // if TransferRequiresApproval.  Approval via SUP usernam/Password required.
            //
            if (TransferRequiresApproval())
            {
                bApproved = HasBillingAccountChangeBeenApproved();
            }
            else
            {
                bApproved = true;
            }

            // If Approved close the prompt to OpenFinalBillingAccountChangePrompt() 
            // prompt.    
            if (bApproved)
            {
                // When approval fails, the modal stays open with its validation messages. On
                // approval it closes and OpenFinalBillingAccountChangePrompt runs as the callback.
                CloseModalView("OpenFinalBillingAccountChangePrompt");
            }
        }

        public void OnPrimaryCheckAndBillingAccountChangeCancel()
        {
            CloseAndCancel();
        }

        public void OpenFinalBillingAccountChangePrompt()
        {
            string strConfirmMsg = "";
            // ChangeMode picks the single or multiple wording and callback. Without ChangeMode no
            // prompt is shown.
            string strMode = (string)GetStateValue("ChangeMode");
            if (strMode != null)
            {
                if (strMode.CompareTo("Single") == 0)
                {
                    // Normal Cases
                    switch (ChangeAccountTransferType)
                    {
                        case BillingAccountChangeTransferType.Transfer:
                            strConfirmMsg = "You are about to change the account associated with this application. In addition, all fee transactions will be moved from the current account to the new account. This action cannot be undone. Are you sure you want to continue?";
                            // The text shown is the resource string loaded by key, which takes the
                            // place of the English text on the line before. If the transfer type
                            // matches no case, the message stays empty.
                            strConfirmMsg = LoadLocalString("SingleBillAcctChangeWithTransferConfirmPromptMsg");
                            break;

                        case BillingAccountChangeTransferType.NoTransfer:
                            strConfirmMsg = "You are about to change the account associated with this application. No fee transactions will be moved from the current account to the new account. Are you sure you want to continue?";
                            strConfirmMsg = LoadLocalString("SingleBillAcctChangeConfirmPromptMsg");
                            break;

                        case BillingAccountChangeTransferType.MoveUnpaidBalance:
                            strConfirmMsg = "You are about to change the account associated with this application. In addition, unpaid fee balances will be moved from the current account to the new account. This action cannot be undone. Are you sure you want to continue?";
                            strConfirmMsg = LoadLocalString("SingleBillAcctChangeMoveUnpdBalConfirmPromptMsg");
                            break;
                    }
                    // The message box reports the pressed button to
                    // OnFinalBillingAccountChangePrompt, which acts only on "Ok".
                    OpenMessageBox(strConfirmMsg, CmdShowMessageBox.MessageBoxType.Critical, new EventDelegate(OnFinalBillingAccountChangePrompt), CmdShowMessageBox.MessageBoxButton.Ok);
                }
                else
                {
                    // Multiple Applications
                    switch (ChangeAccountTransferType)
                    {
                        case BillingAccountChangeTransferType.Transfer:
                            strConfirmMsg = "You are about to change the account associated with the selected cases. In addition, all fee transactions will be moved from the current account to the new account. This action cannot be undone. Are you sure you want to continue?";
                            strConfirmMsg = LoadLocalString("MultipleBillAcctChangeWithTransferConfirmPromptMsg");
                            break;

                        case BillingAccountChangeTransferType.NoTransfer:
                            strConfirmMsg = "You are about to change the account associated with the selected cases. No fee transactions will be moved from the current account to the new account. Are you sure you want to continue?";
                            strConfirmMsg = LoadLocalString("MultipleBillAcctChangeConfirmPromptMsg");
                            break;

                        case BillingAccountChangeTransferType.MoveUnpaidBalance:
                            strConfirmMsg = "You are about to change the account associated with the selected cases. In addition, unpaid fee balances will be moved from the current account to the new account. This action cannot be undone. Are you sure you want to continue?";
                            strConfirmMsg = LoadLocalString("MultipleBillAcctChangeMoveUnpdBalConfirmPromptMsg");
                            break;
                    }
                    // Multiple mode uses OnFinalBillingAccountChangePromptMultiple, which runs the
                    // per-case update instead of a single transfer.
                    OpenMessageBox(strConfirmMsg, CmdShowMessageBox.MessageBoxType.Critical, new EventDelegate(OnFinalBillingAccountChangePromptMultiple), CmdShowMessageBox.MessageBoxButton.Ok);
                }
            }
        }

		public Result OnFinalBillingAccountChangePrompt(params object[] obj)
		{
            Result rResult = Result.Success;
            ICase csCase = (ICase) CompList.GetByID(m_APCASE);
            ICaseContact csCaseContact = (ICaseContact) CompList.GetByID(m_APPL);
			ISupervisorApproval csSupervApproval = (ISupervisorApproval) CompList.GetByID("SupervisorApproval");

            // Only an "Ok" first argument triggers the change; anything else returns success
            // untouched.
            if (obj.Length > 0 && obj[0].ToString().Equals("Ok"))
            {

                try
                {
                    // At this point we have to change the final account
                    if ((rResult.IsSuccess) && (csCase != null) && (csCaseContact != null))
                    {
						// The contact link update and the billing account transfer run in one
						// named transaction; both must succeed to commit, otherwise it rolls back.
						// Finish is set false first, so a later OnContactInfoSave returns to the
						// contacts page.
						string strTransName = "ChangePrimaryApplicantAccount";
						rResult = csCase.BeginTransaction(strTransName);
						if (rResult.IsSuccess)
						{
							SaveStateValue("Finish", false);
							rResult += AddOrUpdateContactLinkInformation();
							if (rResult.IsSuccess)
							{
								rResult += csCase.ProcessBillingAccountTransfer(csSupervApproval, ChangeAccountTransferType);
							}
							if (rResult.IsSuccess)
							{
								rResult += csCase.CommitTransaction(strTransName);
							}
							else
							{
								rResult += csCase.RollBackTransaction(strTransName);
							}
                        }
                    }
                }
                catch (Exception ex)
                {
                    OpenErrorBox(ex);
                }

                // A one-argument call closes the modal and reloads the grid. The two-argument call
                // from UpdateMultipleApplications does not close anything.
                if (rResult.IsSuccess && obj.Length == 1) //one is a refresh call base from Ok, Finished.  Two is multiple case billing call base
                {
                    CloseModalView("OnContactGridReload");
                }
            }
            return rResult;
		}

        public Result OnFinalBillingAccountChangePromptMultiple(params object[] obj) 
        {
			Result rResult = Result.Success;
			ICaseCollection csCaseCollFailed = CompList.GetById<ICaseCollection>("FailedCases");
            // Only "Ok" runs the multi-case update, but the failed list is checked either way:
            // earlier failures are shown, otherwise the view closes with "Save".
            if (obj.Length > 0 && obj[0].ToString().Equals("Ok"))
            {
				rResult = UpdateMultipleApplications(csCaseCollFailed);
            }
            if (csCaseCollFailed.Count > 0)
            {
                rResult = ShowFailedApplications();
            }
            else
            {
                // No failures, close and update main form
                CloseView(true, "Save");
            }
            return rResult;
        }

		private Result AddContactInfoForCases()
		{
			Result rResult = Result.Success;
			//temporary case collection to hold the selected cases
            ICaseCollection csCaseCollSelected = (ICaseCollection)NewComponent("Welririx.CDR.CodeEnforcement.CaseCollection");
			ICaseCollection csCaseCollFailed = (ICaseCollection) CompList.GetByID("FailedCases");
			ICaseContact csCaseContact = (ICaseContact) CompList.GetByID(m_APPL);
			ISupervisorApproval csSupervApp = (ISupervisorApproval) CompList.GetByID("SupervisorApproval");
			bool bFailedApps = true;
            ArrayList oCases = new ArrayList();
			// Proceeds only when the selection collection, the failed list, the contact and the
			// approval component are all present. The failed list is emptied first.
			if (oCases != null && csCaseCollSelected != null && csCaseCollFailed != null && csCaseContact != null && csSupervApp != null)
			{
				//clear the current case collection (if not cleared before)
				csCaseCollFailed.Clear();
				//get the session for multiple keys
				oCases = (ArrayList) GetStateValue("MultiKeys");
				//Check if we have any Multiple keys
				if (oCases.Count > 0)
				{
					// Constraint-blocked cases are removed from the keys before each remaining
					// case is loaded into the selection collection.
					rResult = RemoveDisplayOnlyCases(ref oCases);
					if (rResult.IsSuccess && (oCases.Count > 0))
					{
						foreach (int i in oCases)
						{
							ICase csCase = (ICase)NewComponent("Welririx.CDR.CodeEnforcement.Case");
							if (csCase != null)
							{
								csCase.CaseKey = i;
								csCase.LoadByKey();
								csCaseCollSelected.Add(csCase);
							}
						}
						if (csCaseCollSelected.Count > 0)
						{
							//good to call method to add the contact information
                            csCaseCollSelected.AddContactToAll(csCaseContact, csSupervApp, ChangeAccountTransferType, ref csCaseCollFailed);
                            
						}

						//check the collection of failed cases
						if (csCaseCollFailed.Count > 0)
						{
							//Add the FailedCases collection to Component List
							CompList.Add(csCaseCollFailed, "FailedCases");
							// The flag is cleared only when failures are shown. In every other
							// case, including a missing component or an empty key list, the view
							// closes with "Save".
							bFailedApps = false;
							//open the modal box for failed cases
							string strTitle = "Failed Cases";
							LoadLocalString(ref strTitle, "CaseChangeContactsFailedCasesTitle");
							AddCurrentPage(PageNav, "CaseChangeContactsFailedCases.aspx");
							OpenModalWindow(PagePath + "/CaseChangeContactsFailedCases.aspx", 650, 616, strTitle);
						}
					}
				}
			}
			if (bFailedApps)
			{
				CloseView(true, "Save");
			}
			return rResult;
		}

		public void OnCloseMultipleCases()
		{
			// Closes the applet view, passing true.
			CloseView(true);
		}

		public void OnCloseFailedCases()
		{
			// Closes the failed-cases modal, then closes the whole view through
			// OnCloseMultipleCases.
			CloseModalView("OnCloseMultipleCases");
		}

        public Result OnCantDeletePrimaryContactMessageOK(params object[] obj)
        {
            Result result = Result.Success;
            // Reacts only to "Ok", closing the modal with the same whole-view close as the
            // failed-cases page.
            if (obj.Length > 0 && obj[0].ToString().Equals("Ok"))
            {
                CloseModalView("OnCloseMultipleCases");
            }
            return result;
        }

        public override Result OnCheckApplicantOk()
        {
            return CheckApplicantOkHandler();
        }

        public override Result OnCheckApplicantCancel()
        {
            // Cancels the applicant check for the current case contact held under "CaseContact".
            ICommonApplicant commApplicant = CompList.GetById<ICommonApplicant>(m_APPL);
            return OnCheckApplicantCancel(commApplicant);
        }

        public override Result ChangeAccount()
        {
            // Pushes the account change options page onto the navigation history, opens it in a
            // 450 by 425 modal and returns the open result. CheckBeforeAddOrUpdate and
            // ChangeApplicantInfoForApplications call it when a billing account change needs the
            // user's choice.
            Result result = Result.Success;
            string strTitle = "Account Change Options";
            LoadLocalString(ref strTitle, "CaseBillAcctChngOptionPageTitle");
            AddCurrentPage(PageNav, "CaseBillAcctChngOptionPage.aspx");
            result = OpenModalWindow(PagePath + "/CaseBillAcctChngOptionPage.aspx", 450, 425, strTitle);
            return result;
        }
        #endregion // CDR Billing Methods

		#region Data Members
		/// <summary>
		/// CompList IDs for the case and the case contact. PageNav names the state value that holds
		/// the navigation history.
		/// </summary>
		private const string m_APCASE = "Case";
		private const string m_APPL = "CaseContact";
		private const string PageNav = "PageNav";

        /// <summary>
        /// Control IDs for the responsible account holder check box, and for the grid's responsible
        /// account holder and primary contact columns.
        /// </summary>
        private const string RespAcctHolderCbCtrlId = "cbRespAccountHolder";
        private const string RespAcctHolderGridColumnId = "gcRespAccountHolder";
        private const string PrimaryApplicantGridColumnId = "gcPrimaryContact";
		#endregion // Data Members
    }
}
