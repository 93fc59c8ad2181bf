using System;
using Welririx.CDR;

using Welririx.Core;
using static Welririx.Core.ServerApplication;
using Welririx.Core.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.VisualApplets;
using Welririx.UI.Web.Events;
using Welririx.CDR.CodeEnforcement;

namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>
    /// Modal editor for one case contact. The contact is held in CompList under "CaseContact" and
    /// its case under "Case". Edit, LastContactKey, Capacity and CurrentPage live in state until
    /// CleanUpStateSettings clears them.
    /// </summary>
    public class CodeEnforcementContactEditApplet : CDRChangeApplicantsAppletBase
    {
        const string m_CaseContact = "CaseContact";
        const string m_PRIMARY = "Primary";
        const string m_CASE = "Case";
        const string m_EDIT = "Edit";
        const string m_LASTCONTACTKEY = "LastContactKey";
        const string m_CAPACITY = "Capacity";
        protected string CurrentPage
        {
            get { return (string)GetStateValue("CurrentPage"); }
            set { SaveStateValue("CurrentPage", value); }
        }

        const string RespAcctHolderCBCtrlId = "cbRespAccountHolder";
        const string PrimaryApplicantCBCtrlId = "PrimaryApplCheckBox";

        #region Properties
        protected string CapacityCode
        {
            get { return (string)GetStateValue(m_CAPACITY); }
            set { SaveStateValue(m_CAPACITY, value); }
        }
        /// <summary>
        /// The getter unboxes state into int, so it throws if SetDefaultValues has not stored a
        /// value first.
        /// </summary>
        protected int LastContactKey
        {
            get { return (int)GetStateValue(m_LASTCONTACTKEY); }
            set { SaveStateValue(m_LASTCONTACTKEY, value); }
        }
        protected override string PageUrl
        {
            get { return (base.PagePath + "/CodeEnforcementContactEdit.aspx"); }
        }
        /// <summary>
        /// True when InitView opened an existing contact and false when it opened a new one.
        /// ApplicantEditSave passes it on.
        /// </summary>
        protected bool Edit
        {
            get { return (bool)GetStateValue(m_EDIT); }
            set { SaveStateValue(m_EDIT, value); }
        }
        #endregion
        #region Methods


        // IA OK to resume processing after confirmation to change primary contact
        public override Result OnCheckApplicantOk()
        {
            Result result = Result.Success;

            // Unlike the No handlers, this has no try/catch, so an exception here reaches the
            // caller.
            ICommonApplication commonApp = this.CompList.GetById<ICommonApplication>(m_CASE);
            ICommonApplicant contact = this.CompList.GetById<ICommonApplicant>(m_CaseContact);

            result = OnCheckApplicantOk(commonApp, contact, commonApp.CommonApplicationType.AccountType);

            if (result.IsSuccess)
            {
                result = CloseModalView("ApplicantEditSave", false);
            }

            return result;
        }

        // IA - Cancel all operations if Primary Contact was changed and did not confirm the change.
        public override Result OnCheckApplicantCancel()
        {
            ICommonApplicant commonApplicant = CompList.GetById<ICommonApplicant>(m_CaseContact);
            return OnCheckApplicantCancel(commonApplicant);
        }

        /// <summary>
        /// Cleans up the session state settings for this applet. This method is
        /// called when the applet name changes during page navigation.
        /// 
        /// Any session state that is an instance of a component or applet-derived
        /// class MUST be cleaned up here, or it will hang around the session
        /// until the session dies.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // The literal "CurrentPage" must match the key used by the CurrentPage property, or
            // that value stays in the session.
            ClearStateValue(m_EDIT);
            ClearStateValue(m_LASTCONTACTKEY);
            ClearStateValue(m_CAPACITY);
            ClearStateValue("CurrentPage");

            base.CleanUpStateSettings();
        }

        protected override Result SetDefaultValues()
        {
            Edit = false;
            LastContactKey = 1;
            CapacityCode = "";

            // The base class finds its components by these IDs, so they must match the keys given
            // to CompList.Add in InitView.
            ApplicationComponentId = m_CASE;
            ApplicantComponentId = m_CaseContact;

            return base.SetDefaultValues();
        }

        public Result InitView(ICaseContact caseContact, ICase objCase, EventDelegate SetValues)
        {
            // The delegate is stored before the window opens, so it is already set when the dialog
            // calls back.
            SetParentValues = SetValues;
            return InitView(caseContact, objCase);
        }

        /// <summary>
        /// Code Enforcement specific InitView. Owerloaded inorder to
        /// ensure correct seton component.
        /// </summary>
        /// <param name="oContact"></param>
        /// <param name="oCase"></param>
        /// <returns></returns>
        public Result InitView(ICaseContact oContact, ICase oCase)
        {
            Result result = Result.Success;
            Edit = true;
            // Passed to CDRUtils.ValidateApplicants on save, so modified and added contacts are
            // checked differently.
            ApplicantChangeAction = CDRApplicantChangeAction.Modified;

            ICaseContact objCaseContact = (ICaseContact)NewComponent(typeof(CaseContact).FullName);

            objCaseContact.CopyFrom((Welririx.Core.Business.IComponent)oContact);
            // Case is assigned after CopyFrom, so the contact points at oCase whatever CopyFrom
            // carried over.
            objCaseContact.Case = oCase;

            CompList.Add(m_CaseContact, objCaseContact);
            CompList.Add(m_CASE, oCase);

            result = InitView();
            return result;
        }

        public Result InitView(ICase objCase, EventDelegate SetValues)
        {

            SetParentValues = SetValues;
            return InitView(objCase);
        }

        /// <summary>
        /// Code Enforcement specific AddButtonClick method. Open contact
        /// reimplemented to get correct ref to component.
        /// </summary>
        /// <returns></returns>
        public Result InitView(ICase oCase)
        {
            Result result = Result.Success;
            Edit = false;

            ICaseContact objCaseContact = (ICaseContact)NewComponent(typeof(CaseContact).FullName);

            objCaseContact.Case = oCase;
            // A new contact starts as an Applicant with key 0. MakeKey renumbers keys in
            // SaveCaseContacts.
            ApplicantChangeAction = CDRApplicantChangeAction.Added;

            objCaseContact.CaseContactKey = 0;

            objCaseContact.ContactType = CaseContactType.Applicant;

            CompList.Add(m_CaseContact, objCaseContact);
            CompList.Add(m_CASE, oCase);
            result = InitView();

            return result;
        }

        public override Result InitView()
        {
            // Resets CurrentPage from "PrimaryCheck", so the next InitialLoad adds the contact
            // child applet again.
            CurrentPage = PageUrl;

            return OpenModalWindow(PageUrl, 800, 636, "Case Contact");
        }


        /// <summary>
        /// Code Enforcement specific InitialLoad implementation. Added
        /// support for resp account holder control property initialization.
        /// </summary>
        /// <returns></returns>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            ICommonApplication commonApp = this.CompList.GetById<ICommonApplication>(m_CASE);
            ICommonApplicant contact = this.CompList.GetById<ICommonApplicant>(m_CaseContact);

            // If either component is missing, the checkbox and RespAccountHolder setup is skipped,
            // but the rest of the load still runs.
            if (commonApp != null && contact != null)
            {
                // set the ResponsibleAccountHolder check box
                if (this.HasCDRBillingLicense)
                {
                    result = SetRespAccountHolderCheckBoxProperties(commonApp.CommonApplicationType, RespAcctHolderCBCtrlId);
                }

                // Set on every initial load in which both components exist, after the checkbox
                // properties are applied.
                contact.CommonApplication.CommonApplicationType.RespAccountHolder = CDRRespAccountHolder.Capacity;
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Case component is null in InitialLoad()");
            }

            // initialize the contact type dropdownbox (new contactapplet)

            if (CurrentPage != "PrimaryCheck" && CurrentPage != "AccountCheck")
            {
                ICaseContact objCaseContact = (ICaseContact)CompList.GetByID(m_CaseContact);

                if (objCaseContact != null)
                {
                    string strChildAppletName = "Welririx.Resources.ContactControlApplet";
                    string strCtrlPrefix = "CaseContact.Contact.ContactKey";
                    result = AddChildAppletEx(null, strChildAppletName, "uccContactSwap", strCtrlPrefix, true, false);

                }
            }

            // Load language data for the messaging strings
            result += base.InitialLoad();

            // Each label keeps its markup text unless the control is found, the resource loads and
            // the string is not empty.
            switch (Page.ViewPage)
            {

                case "RespAccountHolderCheck.aspx":
                    {

                        string strLabel = "";

                        Welririx.UI.Web.Controls.Label label2 = base.FindControl<Welririx.UI.Web.Controls.Label>("RespAccountHolderLabel");
                        result = Strings.LoadStringFromResourceFile(ref strLabel, "RespAccountHolderLabelCheck", "Welririx.CDR.CodeEnforcement");

                        if (label2 != null && result.IsSuccess && strLabel.Length > 0)
                        {
                            label2.Text = strLabel;
                        }

                        break;
                    }
                case "ChangeApplicantCheck.aspx":
                    {

                        string strLabel = "";

                        System.Web.UI.WebControls.Label label2 = base.FindControl<System.Web.UI.WebControls.Label>("cbAccount");
                        result = Strings.LoadStringFromResourceFile(ref strLabel, "ChangeApplicantCheck", "Welririx.CDR.CodeEnforcement");

                        if (label2 != null && result.IsSuccess && strLabel.Length > 0)
                        {
                            label2.Text = strLabel;
                        }

                        break;
                    }
            }

            // Runs on every initial load whatever page is shown, and strips the "---" entry from
            // the contact-type dropdown.
            result += Page.AddCommand(new Welririx.UI.Web.Controls.CmdRemoveDropDownSelection(GetDecoratedName("ddbContactType"), "---"));

            return result;
        }

        /// <summary>
        /// Needed to create new keys in order to get insert on save of new Contact.
        /// </summary>
        /// <param name="contacts">Collecton where new key should be assigned.</param>
        private void MakeKey(ICaseContactCollection contacts)
        {
            // Keys start at 2 because the counter is incremented before each assignment. Three
            // contacts get keys 2, 3 and 4, and an empty collection is left untouched.
            int nextKey = 1;
            foreach (ICaseContact oContact in contacts)
            {
                nextKey++;
                oContact.CaseContactKey = nextKey;
            }
        }

        /// <summary>
        /// Close modal window without saving the changes 
        /// and returning false to presentation layer
        /// 
        /// Note: AR 6062 resource entry cannot contain "'".
        /// </summary>
        /// <returns>true if success; otherwise, false</returns>
        public Result OnPrimaryCheckNoClick()
        {
            Result result = Result.Success;
            try
            {
                ICommonApplicant objCaseContact = this.CompList.GetById<ICommonApplicant>(m_CaseContact);
                result = OnPrimaryCheckNoClick(objCaseContact);

                if (result.IsSuccess)
                {
                    result = CloseAndCancel();
                }
            }
            // General error
            catch (Exception e)
            {
                // Any exception becomes an error Result with code -1 instead of propagating.
                result = new Result(-1, ResultSeverity.Error, e);
            }

            return result;
        }

        /// <summary>
        /// Close modal window without saving the changes and returning true to presentation layer.
        /// 
        /// Note: AR 6062 resource entry cannot contain "'".
        /// </summary>
        /// <returns>true if success; otherwise, false</returns>
        public Result OnPrimaryCheckYesClick()
        {
            Result result = Result.Success;
            try
            {
                ICommonApplication objCase = this.CompList.GetById<ICommonApplication>(m_CASE);
                ICommonApplicant caseContact = this.CompList.GetById<ICommonApplicant>(m_CaseContact);

                result = OnPrimaryCheckYesClick(objCase, caseContact);

                if (result.IsSuccess)
                {
                    result = CloseModalView("ApplicantEditSave", true);
                }
            }

            // General error
            catch (Exception e)
            {
                result = new Result(-1, ResultSeverity.Error, e);
            }

            return result;
        }

        /// <summary>
        /// Close modal window without saving the changes and returning true to 
        /// presentation layer
        /// 
        /// Note: AR 6062 resource entry cannot contain "'".
        /// </summary>
        /// <returns>true if success; otherwise, false</returns>
        public Result OnRespAccountCheckYesClick()
        {
            Result result = Result.Success;
            ICommonApplication objCase = this.CompList.GetById<ICommonApplication>(m_CASE);
            ICommonApplicant caseContact = this.CompList.GetById<ICommonApplicant>(m_CaseContact);

            // Unlike the No handlers, this has no try/catch.
            result = OnRespAccountCheckYesClick(objCase, caseContact, objCase.CommonApplicationType.AccountType);

            if (result.IsSuccess)
            {
                result = CloseModalView("ApplicantEditSave", false);
            }

            return result;
        }


        /// <summary>
        /// Close modal window without saving the changes and return false to
        /// presentation layer. Also reset Responsible Account holder checkkbox.
        /// 
        /// Note: AR 6062 resource entry cannot contain "'".
        /// </summary>
        /// <returns>true if success; otherwise, false</returns>
        public Result OnRespAccountCheckNoClick()
        {
            Result result = Result.Success;
            try
            {
                ICommonApplicant commonApplicant = this.CompList.GetById<ICommonApplicant>(m_CaseContact);
                result = OnRespAccountCheckNoClick(commonApplicant);

                if (result.IsSuccess)
                {
                    result = CloseAndCancel();
                }

            }

            // General error
            catch (Exception e)
            {
                result = new Result(-1, ResultSeverity.Error, e);
            }

            return result;
        }

        /// <summary>
        /// Overloaded method.
        /// Determines if a message window should be opened to ask
        /// the applicant is they are certain they wish to change the
        /// primary account contact. Check to see if the contact is the
        /// primary contact before prompting.
        /// </summary>
        /// <returns>true if success; otherwise, false</returns>
        private bool NeedConfirmation()
        {
            // Returns true only when the edited contact is primary and the case has at least one
            // primary contact. The edited one counts if it is in the collection. No case, no
            // contact or an empty collection gives false.
            bool flag = false;

            ICaseContact caseContact = (ICaseContact)this.CompList.GetByID(m_CaseContact);
            ICase objCase = (ICase)this.CompList.GetByID(m_CASE);

            if (objCase != null && caseContact != null)
            {
                if (caseContact.IsPrimaryContact)
                {
                    // Auto-paging is switched off before the collection is scanned.
                    objCase.CaseContacts.DisableAutoPage();
                    foreach (ICaseContact oContact in objCase.CaseContacts)
                    {
                        if (oContact.IsPrimaryContact)
                        {
                            // found primary contact
                            // need confirmation to change primary
                            flag = true;
                            break;
                        }
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// Code Enforcement specific SaveButtonClick method. Solves problem 
        /// with new contact.
        /// 
        /// Initiates the sequence of modal window openings necessary to perform
        /// the check of the contact being edited to determine whether or not
        /// a primary contact is being modified, the applicant has a responsible
        /// account holder flag set but there are no primary contacts set or
        /// there is a responsible account holder flag set but failing requirements
        /// regarding the contact being set to primary.
        /// </summary>
        /// <returns></returns>
        public Result OnCaseContactEditSave()
        {
            Result result = Result.Success;
            ICommonApplicant commonApplicant = CompList.GetById<ICommonApplicant>(m_CaseContact);
            ICommonApplication commonApplication = CompList.GetById<ICommonApplication>(m_CASE);
            // Reset on every save, so a URL left from an earlier save cannot reopen a confirmation
            // window.
            _ChangeApplicantURL = "";

            // Step 1: Run the page control validation routines and display any errors.
            if (ValidatePageControls())
            {
                result = ValidateChildApplets();
                //if child validation failed, send the result message
                if ((!result.IsSuccess) || (result.Severity == ResultSeverity.Information))
                {
                    return new Result((long)ResultCodesApplet.InvalidChildData, ResultSeverity.Information, "ValidateChildApplet failed");
                }

                // The checks and the save run only when ContactKey is above 1. Otherwise the child
                // validation result is returned as it is.
                if (result.IsSuccess && ((IContactBase)commonApplicant.Contact).ContactKey > 1 && result.Code != 1274994L)
                {
                    result = CDRUtils.ValidateApplicants(commonApplication, commonApplication.CommonApplicationType, commonApplicant, this.ApplicantChangeAction);

                    if (result.IsSuccess)
                    {

                        // Step 2: check for changes of the Primary Contact or changes in Responsible
                        //			   Account Holder Status

                        string windowTitle = string.Empty;

                        switch (result.Code)
                        {
                            case (long)ResultCodesCDR.ApplicantPrimaryConfirm:

                                {
                                    _ChangeApplicantURL = PagePath + "/CodeEnforcementPrimaryCheck.aspx";
                                    windowTitle = GetConfirmApplicantChangeWindowTitle((long)ResultCodesCDR.ApplicantPrimaryConfirm);
                                    break;
                                }
                            case (long)ResultCodesCDR.ApplicantRespAccountHolderConfirm:
                                {
                                    // The regex swaps the last segment of PagePath. "x/y/Applet"
                                    // becomes "x/y/CDRCommonApplet/RespAccountHolderCheck.aspx". A
                                    // PagePath ending in '/' has no match and comes back
                                    // unchanged.
                                    _ChangeApplicantURL = _ChangeApplicantURL = System.Text.RegularExpressions.Regex.Replace(base.PagePath, @"([^/]+)$", "CDRCommonApplet/RespAccountHolderCheck.aspx");
                                    windowTitle = GetConfirmApplicantChangeWindowTitle((long)ResultCodesCDR.ApplicantRespAccountHolderConfirm);
                                    break;
                                }

                            case (long)ResultCodesCDR.ApplicantRespAccountHolderandPrimaryConfirm:
                                {
                                    _ChangeApplicantURL = System.Text.RegularExpressions.Regex.Replace(base.PagePath, @"([^/]+)$", "CDRCommonApplet/ChangeApplicantCheck.aspx");
                                    windowTitle = GetConfirmApplicantChangeWindowTitle((long)ResultCodesCDR.ApplicantRespAccountHolderandPrimaryConfirm);
                                    break;
                                }
                        } // switch (result.Code)

                        // Step 3: if change was detected, open change applicant message box

                        if (_ChangeApplicantURL.Length > 0)
                        {
                            // Setting "PrimaryCheck" makes InitialLoad skip the contact child
                            // applet on the confirmation page.
                            CurrentPage = "PrimaryCheck";
                            result = OpenModalWindow(_ChangeApplicantURL, 600, 236, windowTitle);
                            if (result.IsSuccess)
                            {
                                // This code stops Step 4 from saving. The save resumes from the
                                // confirmation handlers once the user answers.
                                result = new Result((long)ResultCodesApplet.CourtesyInformationOperationInProgress, ResultSeverity.Information, "Displaying Change Applicant confirmation message box for EditApplicants.");
                            }

                        }

                        //Step 4: no change detected, proceed to save the contact.

                        // if the user has chosen to met some of the message boxes, don't save
                        // just return. The IA logic will pick it up from there.
                        if (result.IsSuccess && result.Code != (long)ResultCodesApplet.CourtesyInformationOperationInProgress)
                        {
                            // Reached only when no confirmation window was needed. A failed
                            // OpenModalWindow leaves the result unsuccessful, so no save happens.
                            result = ApplicantEditSave();
                        }
                    }

                }
            }

            return result;
        }

        //IA This method will save the Applicant info. It's called from IA after the applicant data change has been confirmed..
        public Result ApplicantEditSave()
        {
            // Edit comes from the InitView overload that was used: true for an existing contact
            // and false for a new one.
            return ApplicantEditSave(Edit);
        }


        public Result OnContactModalClose()
        {
            Result result = Result.Success;
            result = CloseModalView();
            return result;
        }

        /// <summary>
        /// Code Enforcement specific contact type dropdown handler invoked
        /// by the presentation method.
        /// </summary>
        /// <returns></returns>
        public Result OnSelectContactType()
        {
            Result result = Result.Success;
            bool license = false;

            ICaseContact objCaseContact = (ICaseContact)CompList.GetByID(m_CaseContact);

            VisualDelegate contactCtrl = FindChild("Welririx.Resources.ContactControlApplet");
            if (contactCtrl != null && objCaseContact != null)
            {
                // IsLicensed is true only for Account contacts. If the child applet or the contact
                // is missing, nothing is set and Success is still returned.
                if (objCaseContact.ContactType == CaseContactType.Account)
                {
                    license = true;
                }

                //set License Applet State
                SetDelegateProperty(contactCtrl, "IsLicensed", license);
            }

            return result;
        }

        /// <summary>
        /// Adds caseContact to compList and refreshes list by adding a new page
        /// to caseContacts.
        /// </summary>
        /// <param name="objCase"></param>
        /// <param name="caseContact"></param>
        /// <returns></returns>
        private Result SaveCaseContacts(ICase objCase, ICaseContact caseContact)
        {
            Result result = Result.Success;

            // Only a new contact is added. In both cases every key in the collection is renumbered
            // by MakeKey.
            if (!Edit)
            {
                result = objCase.CaseContacts.Add(caseContact);
            }
            if (result.IsSuccess)
            {
                //make a key for customer
                MakeKey(objCase.CaseContacts);

                // Combined with += so an add or renumber result is not lost when the window
                // closes.
                result += CloseModalView(true, false);
            }

            return result;
        }

        #endregion

    }




}
