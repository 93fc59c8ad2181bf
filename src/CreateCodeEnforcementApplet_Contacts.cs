/*
 * Manages the contacts and parcels of a code enforcement case through components kept in CompList:
 * the case under m_CDRCASE, the contact being edited under m_APCASEAPL and the primary contact
 * under m_COMPID_PRIMARYCONTACT. Grid handlers read a GridState from the page's control values,
 * apply changed or deleted rows to the case's collections and then refresh the grid. MakeKey
 * numbers contacts from 2 upward, and a key of 1 or less is treated throughout as no real record.
 * The add and change handlers open the contact edit child applet and pass it save callbacks. The
 * next and finish handlers validate the case and add any errors to three parallel hashtables held
 * in state.
 */
using IComponent = Welririx.Core.Business.IComponent;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.Resources;
using Welririx.CDR;
using Welririx.Core.Data.Paging;
using Welririx.CDR.CommonComponentDecoratorExtensions;
using System.Linq;


namespace Welririx.CDR.CodeEnforcement
{
    public partial class CreateCodeEnforcementApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
    {
        #region Applet Event Handlers

        /// <summary>
        /// Event handler for the Parcel Change Grid save event
        /// The DataKey selected will change the associated parcel
        /// </summary>
        public Result OnParcelChange()
        {
            // The handler reports success whether or not any row changed. A missing case or grid
            // leaves everything as it was.
            var msg = Result.Success;

            ICase objCase = (ICase)CompList.GetByID(m_CDRCASE);
            if (objCase != null)
            {
                // The grid is found by a control value whose name contains gParcelsGrid, so the
                // full control ID is not needed here.
                GridState grdActivityStatus = (GridState)GetControlValueContaining("gParcelsGrid");
                if (grdActivityStatus != null)
                {
                    // parcel is declared outside the row loop, so it keeps the last application
                    // parcel matched by a ParcelKey cell until a new match replaces it.
                    IApplicationParcel parcel = null;
                    foreach (GridState.GridRow row in grdActivityStatus.UpdatedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {

                            // The ParcelKey cell is parsed as an int and selects the matching
                            // application parcel. For a value of 57, the search stops at the first
                            // parcel whose Parcel.ParcelKey is 57.
                            if (cell.Column.ID == "ParcelKey")
                            {
                                foreach (IApplicationParcel parcelLooper in objCase.Application.ApplicationParcels)
                                {
                                    if (parcelLooper.Parcel.ParcelKey == int.Parse(cell.Value.ToString()))
                                    {
                                        parcel = parcelLooper;
                                        break;
                                    }
                                }
                            }

                            // A ParcelID cell applies the new ID to the parcel chosen by a
                            // ParcelKey cell, so the ParcelKey cell has to come before it for this
                            // row's parcel to be used.
                            if (cell.Column.ID == "ParcelID")
                            {
                                // When no parcel has been matched yet, the rest of this row's
                                // cells are skipped.
                                if (parcel == null)
                                    break; ;

                                // Setting ParcelID and then calling LoadByID reloads the parcel
                                // record by its new ID, so the application parcel now refers to a
                                // different parcel.
                                parcel.Parcel.ParcelID = cell.Value.ToString();
                                ((IComponent)parcel.Parcel).LoadByID();
                                // The grid is refreshed after each change, and the break ends work
                                // on this row once its ParcelID has been applied.
                                grdActivityStatus.Refresh();
                                break;
                            }

                        }
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Event handler for the Parcel Change Grid event that deletes a parcel
        /// </summary>
        public Result OnParcelDelete()
        {
            // Success is returned even when no deleted key matched a parcel.
            var msg = Result.Success;

            ICase objCase = (ICase)CompList.GetByID(m_CDRCASE);
            if (objCase != null)
            {
                GridState grdActivityStatus = (GridState)GetControlValueContaining("gParcelsGrid");
                if (grdActivityStatus != null)
                {
                    // Each deleted grid key is parsed as an int and compared with the case's
                    // application parcels. The first match is removed through
                    // IComponentCollection, and keys with no match are ignored.
                    foreach (object key in grdActivityStatus.DeletedKeys)
                    {
                        int nParcelKey = int.Parse(key.ToString());
                        foreach (IApplicationParcel parcelLooper in objCase.Application.ApplicationParcels)
                        {
                            if (parcelLooper.Parcel.ParcelKey == nParcelKey)
                            {
                                ((IComponentCollection)objCase.Application.ApplicationParcels).Remove(parcelLooper);
                                grdActivityStatus.Refresh();
                                // The break comes right after Remove, so the collection is not
                                // enumerated any further once it has changed.
                                break;
                            }
                        }
                    }
                }
            }

            return msg;
        }
        #endregion

        #region Event Handler Delegates

        /// <summary>
        /// Finds the case contact with the same contact key and sets the static data
        /// </summary>
        /// <param name="nSelectedKey"></param>
        private void GetSelectedGridItem(int nSelectedKey)
        {
            ICase objCase = (ICase)CompList.GetByID(m_CDRCASE);
            // Only keys above 1 are searched, because MakeKey numbers contacts from 2. The first
            // contact with that key is copied into the edit slot by SetContactInfo.
            if (nSelectedKey > 1 && objCase != null)
            {
                foreach (ICaseContact caseContact in objCase.CaseContacts)
                {
                    if (caseContact.CaseContactKey == nSelectedKey)
                    {
                        SetContactInfo(caseContact);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Assigns sequential keys to the case contacts.
        /// </summary>
        private void MakeKey()
        {
            ICase objCase = (ICase)CompList.GetByID(m_CDRCASE);
            // The counter starts at 1 and is raised before each assignment, so contacts get keys
            // in collection order. For example, three contacts end up with 2, 3 and 4. Calling
            // this again after an add or a removal renumbers every contact, so these keys follow
            // position in the collection.
            int nContactKey = 1;
            foreach (ICaseContact caseContact in objCase.CaseContacts)
            {
                nContactKey++;
                caseContact.CaseContactKey = nContactKey;
            }
        }

        /// <summary>
        /// Refreshes the contact grid
        /// </summary>
        private void OnLoadGrid()
        {
            GridState grdEnfContacts = (GridState)GetControlValueContaining("gContactGrid");
            if (grdEnfContacts != null)
            {
                // Refresh makes the contact grid re-read its data after contacts were added,
                // edited or renumbered.
                grdEnfContacts.Refresh();
            }
        }

        protected void GetContactInfo(ICaseContact anAPPL)
        {
            // Copies the contact held in the edit slot m_APCASEAPL into anAPPL. It then sets the
            // nested contact key explicitly and reloads that contact by key, so anAPPL carries a
            // freshly loaded contact record.
            ICaseContact curAnpl = (ICaseContact)CompList.GetByID(m_APCASEAPL);
            ((IComponent)anAPPL).CopyFrom((IComponent)curAnpl, false, false);
            anAPPL.Contact.ContactKey = curAnpl.Contact.ContactKey;
            anAPPL.Contact.LoadByKey();
            // The case contact key is copied only when it is above 1, so a new entry keeps its own
            // key instead of taking the unset value.
            if (curAnpl.CaseContactKey > 1)
            {
                anAPPL.CaseContactKey = curAnpl.CaseContactKey;
            }
        }

        protected void SetContactInfo(ICaseContact anAPPL)
        {
            // Does the opposite of GetContactInfo: it copies anAPPL into the edit slot, reloads
            // its contact by key and copies its CaseContactKey.
            ICaseContact curAnpl = (ICaseContact)CompList.GetByID(m_APCASEAPL);
            ((IComponent)curAnpl).CopyFrom((IComponent)anAPPL);
            curAnpl.Contact.ContactKey = anAPPL.Contact.ContactKey;
            curAnpl.Contact.LoadByKey();
            curAnpl.CaseContactKey = anAPPL.CaseContactKey;
            // Setting m_bEditContact makes AddToCollection replace the matching entry instead of
            // appending a new one. It also changes how CheckDuplicateContact treats a contact that
            // matches itself.
            m_bEditContact = true;
        }

        protected void UpdateContactList(ICaseContact appl)
        {
            ICase objCase = (ICase)CompList.GetByID(m_CDRCASE);
            if (objCase != null)
            {
                foreach (ICaseContact caseContact in objCase.CaseContacts)
                {
                    // The entry whose CaseContactKey equals appl's is removed and appl is added in
                    // its place. The break stops enumeration right after the collection changes.
                    if (caseContact.CaseContactKey == appl.CaseContactKey)
                    {
                        ((IComponentCollection)objCase.CaseContacts).Remove(caseContact);
                        ((IComponentCollection)objCase.CaseContacts).Add(appl);
                        break;
                    }
                }
            }
        }

        public bool OnPrimaryApplCheck(bool bCheckDuplicate)
        {
            // The result is true when another primary contact would conflict with the contact in
            // the edit slot.
            bool bReturn = false;

            ICase objCase = (ICase)CompList.GetByID(m_CDRCASE);
            ICaseContact newAnpl = (ICaseContact)CompList.GetByID(m_APCASEAPL);

            // With bCheckDuplicate, any other primary contact with a different ContactKey counts
            // as a conflict. Without it, the check only runs for a primary candidate that
            // CheckDuplicateContact does not report as a duplicate.
            if (bCheckDuplicate)
            {
                if (objCase != null && newAnpl != null)
                {
                    foreach (ICaseContact caseAppl in objCase.CaseContacts)
                    {
                        ((IReadOnlyComponent)caseAppl).Load();
                    }
                }

                // Each case contact is loaded before its flags are read. The result becomes true
                // at the first contact that is primary while the candidate is also primary with a
                // different ContactKey.
                foreach (ICaseContact caseAppl in objCase.CaseContacts)
                {
                    ((IReadOnlyComponent)caseAppl).Load();

                    if (newAnpl.IsPrimaryContact && caseAppl.IsPrimaryContact && newAnpl.Contact.ContactKey != caseAppl.Contact.ContactKey)
                    {
                        bReturn = true;
                        break;
                    }
                }
            }
            else
            {
                if (newAnpl != null && objCase != null)
                {
                    if (newAnpl.IsPrimaryContact == true)
                    {
                        // Ignore duplicates of same contactKey because will be ignored during add
                        if (CheckDuplicateContact(newAnpl) == false)
                        {
                            // A conflict is the first other primary contact, found by a different
                            // CaseContactKey, so the contact being edited is not counted against
                            // itself.
                            foreach (ICaseContact caseAppl in objCase.CaseContacts)
                            {
                                if (caseAppl.IsPrimaryContact == true && caseAppl.CaseContactKey != newAnpl.CaseContactKey)
                                {
                                    bReturn = true;
                                    break;
                                }

                            }
                        }
                    }
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Clears the primary flag on all case contacts so that a newly chosen primary contact can
        /// take it.
        /// </summary>
        private void UncheckPrimaryAppl(ICaseContact curAppl, bool bDuplicate)
        {
            ICase objCase = (ICase)CompList.GetByID(m_CDRCASE);

            bool bDup = CheckDuplicateContact(curAppl);

            // Flags are cleared unless curAppl is a duplicate and bDuplicate is false. For
            // example, a duplicate with bDuplicate false leaves every flag as it was, while a
            // non-duplicate clears the flags whatever bDuplicate is.
            if (bDup == false || (bDup == true && bDuplicate != false))
            {
                foreach (ICaseContact caseAppl in objCase.CaseContacts)
                {
                    if (caseAppl.IsPrimaryContact == true)
                        caseAppl.IsPrimaryContact = false;
                }
            }
        }

        /// <summary>
        /// Saves every case contact and combines each Add result into msg with +=, so one failure
        /// does not stop the remaining contacts.
        /// </summary>
        public Result AddCASEContacts()
        {
            var msg = Result.Success;

            ICase objCase = (ICase)CompList.GetByID(m_CDRCASE);

            foreach (ICaseContact caseAppl in objCase.CaseContacts)
            {
                if (caseAppl != null)
                {
                    try
                    {
                        // Each contact is linked to objCase.CaseKey and stamped with the current
                        // user and the server's date and time just before Add. The case key
                        // therefore has to be set before this method is called.
                        caseAppl.Case.CaseKey = objCase.CaseKey;
                        caseAppl.AddedBy = CurrentUser.UserName;
                        caseAppl.AddedDateTime = ServerApplication.GetDateNow();
                        msg += caseAppl.Add();
                    }
                    catch (Exception ex)
                    {
                        // An exception on one contact becomes an exception-severity result added
                        // to msg, and the loop goes on with the next contact.
                        msg += new Result(3461999, ResultSeverity.Exception, ex);
                    }
                }
            }
            return msg;
        }

        /// <summary>
        /// Returns false when the new entry has no contact, or when it duplicates an existing one,
        /// in which case a message box is shown first. Otherwise the entry is filled from the edit
        /// slot and either appended or, in edit mode, swapped in for the matching entry.
        /// </summary>
        private bool AddToCollection(ICaseContact objNewAPL)
        {
            bool bLicensed = true;
            ICase objCase = (ICase)CompList.GetByID(m_CDRCASE);

            if (objNewAPL.Contact != null)
            {
                // GetContactInfo runs before the duplicate check, so the check sees the contact
                // and capacity taken from the edit slot.
                GetContactInfo(objNewAPL);

                if (CheckDuplicateContact(objNewAPL) == false)
                {
                    if (m_bEditContact == false)
                    {
                        // Outside edit mode, only an entry whose ContactKey is above 1 is
                        // appended, because 1 or less means no contact was chosen.
                        if (objNewAPL.Contact.ContactKey > 1)
                        {
                            objCase.CaseContacts.Add(objNewAPL);
                        }
                    }
                    else
                    {
                        UpdateContactList(objNewAPL);
                    }
                }
                else
                {
                    OpenMessageBox("Duplicate Item Found");
                    bLicensed = false;
                }
            }
            else
            {
                bLicensed = false;
            }

            return bLicensed;
        }

        /// <summary>
        /// Reports whether curAppl duplicates a case contact. A duplicate needs the same trimmed
        /// capacity code and the same ContactKey above 1, with curAppl marked primary and the
        /// primary slot holding a real contact.
        /// </summary>
        private bool CheckDuplicateContact(ICaseContact curAppl)
        {
            bool b = false;
            ICase objCase = (ICase)CompList.GetByID(m_CDRCASE);

            if (curAppl != null && objCase != null)
            {
                foreach (ICaseContact objAPPL in objCase.CaseContacts)
                
                {
                    // Capacity codes are trimmed before comparison, so trailing padding in a code
                    // does not hide a match.
                    string sPrimaryContact = ((IComponentCode)curAppl.Capacity).Code.Trim(); ;
                    string sCaseContact = ((IComponentCode)objAPPL.Capacity).Code.Trim();

                    if (curAppl.Contact.ContactKey > 1)
                    {
                        if (sCaseContact == sPrimaryContact && objAPPL.Contact.ContactKey == curAppl.Contact.ContactKey)
                        {
                            // thisAnPl is the primary contact slot. A match only counts when that
                            // slot has a contact key above 1.
                            ICaseContact thisAnPl = (ICaseContact)CompList.GetByID(m_COMPID_PRIMARYCONTACT);
                            if (curAppl.IsPrimaryContact && thisAnPl.Contact.ContactKey > 1)
                            {
                                // In edit mode, a match with a different CaseContactKey is a
                                // duplicate. A match with the same key is the edited contact
                                // itself, which ends the search with false, so later entries are
                                // not checked. Outside edit mode, the first match is a duplicate.
                                if (m_bEditContact == true && curAppl.CaseContactKey != objAPPL.CaseContactKey)
                                {
                                    b = true;
                                    break;
                                }
                                else if (m_bEditContact == true)
                                {
                                    break;
                                }
                                else
                                {
                                    b = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return b;
        }

        /// <summary>
        /// Puts the first case contact marked primary into the m_COMPID_PRIMARYCONTACT slot,
        /// replacing any earlier occupant. It then loads that contact into the ContactControlApplet
        /// child and sets the contact type dropdown.
        /// </summary>
        protected Result RefreshPrimaryOwner()
        {
            var msg = Result.Success;

            ICase objCase = (ICase)CompList.GetByID(m_CDRCASE);
            if (objCase != null)
            {
                objCase.CaseContacts.DisableAutoPage();

                bool hasPrimaryContact = false;
                foreach (ICaseContact caseContact in objCase.CaseContacts)
                {
                    if (caseContact.IsPrimaryContact)
                    {
                        // An existing slot entry is removed before the new one is added, so the
                        // slot holds exactly one component under that ID.
                        if (CompList.GetByID(m_COMPID_PRIMARYCONTACT) != null)
                        {
                            ICaseContact primaryContact = (ICaseContact)CompList.GetByID(m_COMPID_PRIMARYCONTACT);
                            CompList.RemoveByID(m_COMPID_PRIMARYCONTACT);
                            CompList.Add(caseContact, m_COMPID_PRIMARYCONTACT);
                        }
                        else
                        {
                            CompList.Add(caseContact, m_COMPID_PRIMARYCONTACT);
                        }

                        hasPrimaryContact = true;

                        VisualDelegate visDel = FindChild("Welririx.Resources.ContactControlApplet");
                        if (visDel != null)
                        {
                            msg = CallChildApplet(visDel, "LoadContact", caseContact.Contact.ContactKey);

                            // Licensed and Other each select their own dropdown value and mark the
                            // child as licensed. Any other type, including PropertyOwner, selects
                            // PropertyOwner and sets IsLicensed to false.
                            switch (caseContact.ContactType)
                            {
                                case CaseContactType.Licensed:
                                    SetControlValueContaining("ddbContactType", "LicensedContact");
                                    SetDelegateProperty(visDel, "IsLicensed", true);
                                    break;

                                case CaseContactType.Other:
                                    SetControlValueContaining("ddbContactType", "OtherContact");
                                    SetDelegateProperty(visDel, "IsLicensed", true);
                                    break;

                                default:
                                    SetControlValueContaining("ddbContactType", "PropertyOwner");
                                    SetDelegateProperty(visDel, "IsLicensed", false);
                                    break;
                            }
                        }

                        // Only the first primary contact is used. Later contacts marked primary
                        // are not looked at.
                        break;
                    }
                }

                // With no primary contact, a new PropertyOwner case contact fills the slot and the
                // child applet is asked to load contact key 1, the value used here for no real
                // record.
                if (!hasPrimaryContact)
                {
                    if (CompList.GetByID(m_COMPID_PRIMARYCONTACT) != null) CompList.RemoveByID(m_COMPID_PRIMARYCONTACT);
                    ICaseContact newApplicant = (ICaseContact)NewComponent(typeof(CaseContact).FullName);
                    newApplicant.ContactType = CaseContactType.PropertyOwner;
                    CompList.Add(newApplicant, m_COMPID_PRIMARYCONTACT);

                    VisualDelegate visDel = FindChild("Welririx.Resources.ContactControlApplet");
                    if (visDel != null)
                    {
                        msg = CallChildApplet(visDel, "LoadContact", 1);
                    }
                }

                // Contacts are renumbered on both paths, so the grid shows keys from 2 after a
                // refresh.
                MakeKey();
            }

            return msg;
        }

        /// <summary>
        /// Reloads the case's parcel or property according to PrimarySite. The owner refresh only
        /// runs when the case's site differs from the remembered LastEnteredSite, or when no site
        /// is remembered.
        /// </summary>
        protected Result RefreshPropertyOwners()
        {
            var msg = Result.Success;

            ICase objCase = (ICase)CompList.GetByID(m_CDRCASE);

            if (PrimarySite == "parcel")
            {
                objCase.Parcel.LoadByID();
            }
            else if (PrimarySite == "property")
            {
                objCase.Property.LoadByID();
            }

            ApplicationSiteOption nSiteOption = ApplicationSiteOption.BlankValue;
            int nKey = 1;

            bool isDifferentPrimarySite = false;
            // The remembered site is compared with the case's key of the same kind. For example,
            // LastEnteredSite {Parcel, 120} with a case parcel key of 120 skips the refresh, while
            // 130 triggers it. A remembered option other than these three kinds leaves the flag
            // false.
            if (LastEnteredSite != null)
            {
                if (LastEnteredSite.SiteOption == ApplicationSiteOption.Address)
                {
                    if (LastEnteredSite.Key != objCase.Address.AddressKey)
                        isDifferentPrimarySite = true;
                }
                else if (LastEnteredSite.SiteOption == ApplicationSiteOption.Parcel)
                {
                    if (LastEnteredSite.Key != objCase.Parcel.ParcelKey)
                        isDifferentPrimarySite = true;
                }
                else if (LastEnteredSite.SiteOption == ApplicationSiteOption.Property)
                {
                    if (LastEnteredSite.Key != objCase.Property.PropertyKey)
                        isDifferentPrimarySite = true;
                }
            }
            else
                isDifferentPrimarySite = true;

            if (isDifferentPrimarySite)
            {
                // The option and key passed to FillPrimarySiteCurrentOwners come from the
                // remembered site. With nothing remembered, BlankValue and key 1 are used.
                if (LastEnteredSite != null)
                {
                    nSiteOption = LastEnteredSite.SiteOption;
                    nKey = LastEnteredSite.Key;
                }

                // SetPrimaryContact runs before the owners are filled, and both results are added
                // into msg.
                msg += SetPrimaryContact();
                msg += objCase.FillPrimarySiteCurrentOwners(nSiteOption, nKey);

                SiteStruct currentSite = new SiteStruct();

                ICommonApplicant primaryOwner = CompList.GetById<ICommonApplicant>(m_COMPID_PRIMARYCONTACT);
                if (primaryOwner != null)
                {
                    ICommonApplicant owner = null;
                    // The case's primary applicant replaces the slot's component and keeps the
                    // responsible account holder flag of the applicant it replaces. It is also
                    // loaded into the contact child applet.
                    msg = ((ICommonApplication)objCase).GetPrimaryApplicant(ref owner);
                    if (msg.IsSuccess && owner != null)
                    {
                        owner.IsRespAccountHolder = primaryOwner.IsRespAccountHolder;
                        VisualDelegate visDel = FindChild("Welririx.Resources.ContactControlApplet");
                        if (visDel != null)
                        {
                            msg = CallChildApplet(visDel, "LoadContact", owner.Contact.ContactKey);
                        }
                        CompList.RemoveByID(m_COMPID_PRIMARYCONTACT);
                        CompList.Add(owner, m_COMPID_PRIMARYCONTACT);
                    }
                }

                MakeKey();

                // Address takes priority over parcel, and parcel over property. For example,
                // address key 1 and parcel key 88 record {Parcel, 88}.
                if (objCase.Address.AddressKey > 1 || objCase.Parcel.ParcelKey > 1 || objCase.Property.PropertyKey > 1)
                {
                    if (objCase.Address.AddressKey > 1)
                    {
                        currentSite.SiteOption = ApplicationSiteOption.Address;
                        currentSite.Key = objCase.Address.AddressKey;
                    }
                    else if (objCase.Parcel.ParcelKey > 1)
                    {
                        currentSite.SiteOption = ApplicationSiteOption.Parcel;
                        currentSite.Key = objCase.Parcel.ParcelKey;
                    }
                    else if (objCase.Property.PropertyKey > 1)
                    {
                        currentSite.SiteOption = ApplicationSiteOption.Property;
                        currentSite.Key = objCase.Property.PropertyKey;
                    }
                }

                // With no site key above 1, the remembered site is cleared, so the next call
                // treats the site as different and refreshes again.
                if (currentSite.Key > 1)
                    LastEnteredSite = currentSite;
                else
                    ClearStateValue("LastEnteredSite");
            }

            return msg;
        }

        private void RemoveApplicantChildApplets()
        {
            RemoveApplicantChildApplets(false);
        }

        /// <summary>
        /// Removes the ContactControlApplet child only when its Bind starts with the edit slot ID,
        /// or with the primary slot ID when bPrimary is true. A child bound to the other slot is
        /// left in place.
        /// </summary>
        private void RemoveApplicantChildApplets(bool bPrimary)
        {
            string siteBind = m_APCASEAPL;

            if (bPrimary == true)
                siteBind = m_COMPID_PRIMARYCONTACT;

            VisualDelegate visDel = FindChild("Welririx.Resources.ContactControlApplet");
            if (visDel != null)
            {
                if (visDel.Bind.StartsWith(siteBind))
                {
                    RemoveChild(visDel.AppletID);
                }
            }
        }
        #endregion

        #region UI Registered Event Handlers

        protected override Result HasResponsibleAccountHolderChanged(ref bool hasRespAccountHolderChanged)
        {
            var msg = Result.Success;
            // The flag starts false and stays false when the primary slot is empty, the lookup
            // fails or no responsible account holder is found.
            hasRespAccountHolderChanged = false;
            
            ICaseContact respAccountHolder;
            ICommonApplicant primaryOwner = CompList.GetById<ICommonApplicant>(m_COMPID_PRIMARYCONTACT);
            ICase cecase = CompList.GetById<ICase>(m_CDRCASE);
            if (primaryOwner != null)
            {
                msg += cecase.CaseContacts.GetRespAccountHolder(out respAccountHolder);
                if (msg.IsSuccess && !msg.IsNoDataFound)
                {
                    // The flag is true when CompareApplicant finds that the primary slot's
                    // applicant differs from the case's responsible account holder.
                    hasRespAccountHolderChanged = !primaryOwner.CompareApplicant(respAccountHolder as ICommonApplicant);
                }
            }

            return msg;
        }
        
        public Result OnContactModalClose()
        {
            // The CloseView result is what gets returned. Removing the edit-slot child applet and
            // refreshing the grid do not change it.
            var msg = CloseView(false);
            RemoveApplicantChildApplets();
            OnLoadGrid();
            return msg;
        }

        /// <summary>
        /// Returns false if any control value whose key contains UCCCONTACTSWAP, compared in upper
        /// case, holds something other than an empty string or a single space. With no such
        /// control, it returns true.
        /// </summary>
        private bool EmptyPrimaryContact()
        {
            bool bReturn = true;
            IDictionaryEnumerator varIE = VContext.ControlValues.GetEnumerator();
            if (varIE != null)
            {
                while (varIE.MoveNext())
                {
                    string sKeyF = varIE.Key.ToString();
                    sKeyF = sKeyF.ToUpper();
                    if (sKeyF.ToUpper().Contains("UCCCONTACTSWAP"))
                    {
                        string sValue = varIE.Value.ToString();
                        if (sValue.Length > 0 && sValue != " ")
                        {
                            bReturn = false;
                        }
                    }
                }
            }
            return bReturn;
        }

        /// <summary>
        /// Event handle for grid add button
        /// </summary>
        public Result OnContactRowAdd()
        {
            var msg = Result.Success;

            msg = ValidateChildApplets();

            // A failed validation, or a result at message severity, stops the add and is returned
            // to the page.
            if (!msg.IsSuccess || msg.Severity == ResultSeverity.Message)
                return msg;

            try
            {
                ICase objCase = (ICase)CompList.GetByID(m_CDRCASE);
                msg = SetPrimaryContact();
                if (msg.IsSuccess)
                {
                    // Contacts are renumbered before the edit applet opens. The applet gets the
                    // case plus the OnCaseContactEditSave and SaveContactValues callbacks.
                    MakeKey();
                    msg = CallChildApplet("Welririx.CDR.CodeEnforcement.CodeEnforcementContactEditApplet", new EventDelegate(OnCaseContactEditSave), objCase, new EventDelegate(SaveContactValues));
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes an error result, which the page receives instead of
                // success.
                msg = new Result(1, ResultSeverity.Error, ex);
            }

            return msg;
        }

        /// <summary>
        /// Event handler for grid row change event
        /// </summary>
        public Result OnContactRowChange(object key)
        {
            var msg = Result.Success;

            try
            {
                msg = ValidateChildApplets();
                // Only a message-severity validation result stops here. Other validation results
                // are replaced by the SetPrimaryContact result.
                if (msg.Severity == ResultSeverity.Message)
                    return msg;

                msg = SetPrimaryContact();
                if (msg.IsSuccess)
                {
                    ICase objCase = (ICase)CompList.GetByID(m_CDRCASE);
                    if (objCase != null)
                    {
                        ICaseContact curAppl = null;
                        // The grid key is looked up with FindByKey. The edit applet opens only
                        // when a contact is found, and it receives that contact as well as the
                        // case.
                        msg = ((IComponentCollection)objCase.CaseContacts).FindByKey(key, ref curAppl);
                        if (curAppl != null)
                        {
                            msg = CallChildApplet("Welririx.CDR.CodeEnforcement.CodeEnforcementContactEditApplet", new EventDelegate(OnCaseContactEditSave), curAppl, objCase, new EventDelegate(SaveContactValues));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception is shown in an error box, and msg keeps whatever it held before the
                // throw.
                OpenErrorBox(ex);
            }

            return msg;
        }

        /// <summary>
        /// Event handle for Next button click
        /// </summary>
        public Result OnNextFromCaseWB()
        {
            Result msg = Result.Success;

            // Errors are only recorded while a validation pass is in progress. The state holds
            // three hashtables that share one key: the error kind, the tab or message, and the
            // detail text. The next key is the first table's count, so with two entries the new
            // one goes under key 2.
            if (!ValidatePageControls() && ValidationInProgress == true)
            {
                var validationErrorList = (Hashtable[])GetStateValue(m_ValidationErrorList);

                int key = validationErrorList[0].Count;
                validationErrorList[0].Add(key, eValidationErrors.ValueError);
                validationErrorList[1].Add(key, "Details Tab");
                validationErrorList[2].Add(key, "");
            }

            ICase cecase = (ICase)CompList.GetByID(m_CDRCASE);
            if (cecase != null)
            {
                object result = null;
                // Agency-specific CustomValidate events for the case type run with the current
                // user and the case. A failed result adds an AgencyError that carries its
                // description.
                msg = ServerApplication.InvokeAllAgencyEvents(typeof(Welririx.CDR.CodeEnforcement.Case).FullName,
                       "CustomValidate", CurrentUser, ref result, cecase);
                if (!msg.IsSuccess && ValidationInProgress == true)
                {
                    var validationErrorList = (Hashtable[])GetStateValue(m_ValidationErrorList);
                    int key = validationErrorList[0].Count;
                    validationErrorList[0].Add(key, eValidationErrors.AgencyError);
                    validationErrorList[1].Add(key, "Details");
                    validationErrorList[2].Add(key++, msg.Description);
                }
            }
            
            return msg;
        }

        /// <summary>
        /// Event handler for grid delete button
        /// </summary>
        public void OnContactRowDelete()
        {
            ICase objCase = CompList.GetById<ICase>(m_CDRCASE);
            // DeleteApplicant applies the deletions from the grid named gContactGrid to the case
            // contacts.
            DeleteApplicant<ICaseContactCollection>(objCase.CaseContacts, "gContactGrid");
        }

        /// <summary>
        /// Validates currently entered data
        /// </summary>
        public Result OnContactFinishClick()
        {
            var msg = Result.Success;

            if (!ValidatePageControls() && ValidationInProgress == true)
            {
                var validationErrorList = (Hashtable[])GetStateValue(m_ValidationErrorList);

                int key = validationErrorList[0].Count;
                validationErrorList[0].Add(key, eValidationErrors.ValueError);
                validationErrorList[1].Add(key, "Applicant Tab");
                validationErrorList[2].Add(key, "");
            }

            ICase objCase = (ICase)CompList.GetByID(m_CDRCASE);
            if (objCase != null)
            {
                // A successful ValidatePrimaryContact can still carry a message-severity result
                // described as Duplicate Contact. That result is turned into a validation message
                // on the capacity field.
                msg = ValidatePrimaryContact();

                if (msg.IsSuccess)
                {
                    if (msg.Severity == ResultSeverity.Message && msg.Description == "Duplicate Contact")
                    {
                        string sMessage = "";
                        // The localized string is used when it is found. When the lookup reports
                        // no data, a built-in English text is used instead.
                        Result res = LoadLocalString(ref sMessage, "PriCaseDuplicate");

                        if (res.IsNoDataFound)
                            sMessage = "Primary contact duplicate";

                        SetValidationMessage("ebCapacityType", sMessage);
                        if (ValidationInProgress == true)
                        {
                            var validationErrorList = (Hashtable[])GetStateValue(m_ValidationErrorList);
                            int key = validationErrorList[0].Count;
                            validationErrorList[0].Add(key, eValidationErrors.ContactError);
                            validationErrorList[1].Add(key, sMessage);
                            validationErrorList[2].Add(key, "");
                        }
                    }

                    object result = null;
                    // msg is replaced by the agency validation result, so the value returned
                    // reflects CustomValidate rather than the primary contact check.
                    msg = ServerApplication.InvokeAllAgencyEvents(typeof(Welririx.CDR.CodeEnforcement.Case).FullName,
                           "CustomValidate", CurrentUser, ref result, objCase);

                    if (ValidationInProgress == true && !msg.IsSuccess)
                    {
                        var validationErrorList = (Hashtable[])GetStateValue(m_ValidationErrorList);
                        int key = validationErrorList[0].Count;
                        validationErrorList[0].Add(key, eValidationErrors.AgencyError);
                        validationErrorList[1].Add(key, "Contact");
                        validationErrorList[2].Add(key, msg.Description);
                    }

                    // When contacts are required, an empty list records a ContactError. Otherwise,
                    // and only if the CDR Billing server license was purchased, a primary slot
                    // with ContactKey of 1 or less records that a primary contact is required.
                    if (this.ContactRequired)
                    {
                        if (objCase.CaseContacts.Count <= 0)
                        {
                            if (ValidationInProgress == true)
                            {
                                string sMessage = "";
                                Result res = LoadLocalString(ref sMessage, "ReqdContact");

                                if (res.IsNoDataFound)
                                    sMessage = "Contact is required";

                                var validationErrorList = (Hashtable[])GetStateValue(m_ValidationErrorList);
                                int key = validationErrorList[0].Count;
                                validationErrorList[0].Add(key, eValidationErrors.ContactError);
                                validationErrorList[1].Add(key, sMessage);
                                validationErrorList[2].Add(key, "");
                            }
                        }
                        else if (CurrentUser.HasPurchasedServerLicense(@"CDR Billing"))
                        {
                            ICaseContact primaryContact = (ICaseContact)CompList.GetByID(m_COMPID_PRIMARYCONTACT);
                            if (primaryContact.Contact.ContactKey <= 1
                                && ValidationInProgress == true)
                            {
                                string sMessage = "";
                                Result res = LoadLocalString(ref sMessage, "PriContactReqd");

                                if (res.IsNoDataFound)
                                    sMessage = "Primary contact is required";

                                var validationErrorList = (Hashtable[])GetStateValue(m_ValidationErrorList);
                                int key = validationErrorList[0].Count;
                                validationErrorList[0].Add(key, eValidationErrors.ContactError);
                                validationErrorList[1].Add(key, sMessage);
                                validationErrorList[2].Add(key, "");
                            }
                        }
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Called back by the contact edit applet. It copies the current case contacts into a new
        /// collection stored under m_COMPID_TEMPAPPLICANTS, which keeps a separate set of the
        /// contacts as they were at that point.
        /// </summary>
        public Result SaveContactValues(params Object[] args)
        {
            var msg = Result.Success;

            ICase objCase = CompList.GetById<ICase>(m_CDRCASE);
            if (objCase != null)
            {
                ICaseContactCollection tempApplicantCol = NewComponent<ICaseContactCollection>();
                if (tempApplicantCol != null)
                {
                    ((IComponent)tempApplicantCol).CopyFrom((IComponent)objCase.CaseContacts);
                    CompList.Add(tempApplicantCol, m_COMPID_TEMPAPPLICANTS);
                }
            }

            return msg;
        }
        #endregion
    }
}
