/*
 * Starts a code enforcement case from one of several sources: another case, a service request, an
 * incident, an asset, or an asset together with a case type name. Each InitView overload works on
 * the case component that SetDefaultValues places in CompList under m_CDRCASE. When that component
 * is missing, the copying steps are skipped. The overloads record where the flow came from in
 * state values such as FromServiceRequest, ServiceRequestNumber, IncidentNumber and IsModalPopup.
 * They then choose a primary site option and open or show a start page. RetrieveStateSettings and
 * SaveStateSettings carry m_strUnitID between requests through the same state key.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using System.Collections;
    using Welririx.Core;
    using Welririx.Core.Data;

    /// <summary>
    /// This AppLet is responsible for Starting a Code Enforcement Case from an existing 
    /// Request.
    /// </summary>
    public partial class CreateCodeEnforcementApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
    {
        #region Initiate methods

        /// <summary>
        /// This method initializes the CreateCodeEnforcement (empty Case initiation)
        /// called from the Codecase applet.
        /// </summary>
        /// <param name="isPopup">indicates if the view needs to be open in a modal popup</param>
        /// <param name="sourceCase">Source Case object</param> 
        /// <param name="copiedDetails">CaseDetails collection of the source Case</param>
        /// <returns>The result of this action.</returns>
        public Result InitView(
            bool isPopup, 
            ICase sourceCase,
            ICaseDetailCollection copiedDetails)
        {
            // Most later steps fold their results into res with +=. The two constraint loads and
            // SetInitPrimarySite assign to it instead, so the value returned reflects the steps
            // from that point on.
            Result res = Result.Success;
            this.IsPopup = isPopup;
            // Every entry point in this file sets DATAMINERFLAG to false before it starts a case.
            this.SaveStateValue(DATAMINERFLAG, false);
            // Marks the case being built as not yet saved for this start of the applet.
            this.CaseSaved = false;

                // Initialize variables.
                ICase cCase = (ICase)this.CompList.GetByID(m_CDRCASE);
                // If SetDefaultValues did not register a case, all copying below is skipped and
                // the flow goes straight to SetInitPrimarySite and the page switch.
                if (cCase != null)
                {
                    // Clears the detail collection before adding the copied details, so details
                    // left from an earlier start are not kept. When copiedDetails is null, the
                    // case keeps an empty detail collection.
                    cCase.Details.Clear();
                    if (copiedDetails != null)
                    {
                        foreach (ICaseDetail d in copiedDetails)
                        {
                            cCase.Details.Add(d);
                        }
                    }

                    // Takes the primary location values from the source case: address, parcel and
                    // property.
                    cCase.Address = sourceCase.Address;
                    cCase.Parcel = sourceCase.Parcel;
                    cCase.Property = sourceCase.Property;
                    // Asset-related fields are taken only when HasAsset is true, which the asset
                    // entry point sets. Otherwise the new case keeps its own asset, floor, room
                    // and linear values.
                    if (this.HasAsset == true)
                    {
                        cCase.Asset = sourceCase.Asset;
                        // Floor and room are set through their detail keys on the sub-objects the
                        // new case already holds. The sub-objects themselves are not replaced.
                        cCase.BuildingFloor.FloorDetailKey = sourceCase.BuildingFloor.FloorDetailKey;
                        cCase.BuildingRoom.RoomDetailKey = sourceCase.BuildingRoom.RoomDetailKey;
                        cCase.LinearFromFeet = sourceCase.LinearFromFeet;
                        cCase.LinearFromMeters = sourceCase.LinearFromMeters;
                        cCase.LinearToFeet = sourceCase.LinearToFeet;
                        cCase.LinearToMeters = sourceCase.LinearToMeters;
                    }

                    // Takes the remaining descriptive values from the source case: location text,
                    // type, group, property categories, affected-area flags, expiry, name and
                    // comments.
                    cCase.Location = sourceCase.Location;
                    cCase.CaseType = sourceCase.CaseType;
                    cCase.GroupKey = sourceCase.GroupKey;
                    cCase.PropertyConveyance = sourceCase.PropertyConveyance;
                    cCase.PropertyCraneDerrick = sourceCase.PropertyCraneDerrick;
                    cCase.PropertyEquipment = sourceCase.PropertyEquipment;
                    cCase.PropertyFacade = sourceCase.PropertyFacade;
                    cCase.PropertyMaterial = sourceCase.PropertyMaterial;
                    cCase.PropertyOccupancy = sourceCase.PropertyOccupancy;
                    cCase.PropertyVessel = sourceCase.PropertyVessel;
                    cCase.CaseGroup = sourceCase.CaseGroup;
                    cCase.Priority = sourceCase.Priority;
                    cCase.ResolutionCode = sourceCase.ResolutionCode;
                    cCase.Source = sourceCase.Source;
                    cCase.IsBuildingApplicationAffected = sourceCase.IsBuildingApplicationAffected;
                    cCase.IsCaseAffected = sourceCase.IsCaseAffected;
                    cCase.IsCaseAffected = sourceCase.IsCaseAffected;
                    cCase.IsLicenseAffected = sourceCase.IsLicenseAffected;
                    cCase.IsPlanningApplicationAffected = sourceCase.IsPlanningApplicationAffected;
                    cCase.IsProjectApplicationAffected = sourceCase.IsProjectApplicationAffected;
                    cCase.IsUseApplicationAffected = sourceCase.IsUseApplicationAffected;
                    cCase.ExpireDateTime = sourceCase.ExpireDateTime;
                    cCase.CaseName = sourceCase.CaseName;
                    cCase.Comments = sourceCase.Comments;

                    // Numbers the copied associated properties from 1 upward in the order they are
                    // copied. The increment sits inside the include branch, so skipped entries use
                    // no number. For example, with entries A (copied), B (skipped) and C (copied),
                    // A gets key 1 and C gets key 2.
                    int nPropKey = 1;
                    foreach (IAssociatedProperty associatedProperty in sourceCase.AssociatedProperties)
                    {
                        // Each associated property is rebuilt in a new component, so the source
                        // case's own entries are not added to the new case.
                        IAssociatedProperty copyProperty =
                            (IAssociatedProperty)this.NewComponent(
                            "Welririx.CDR.CodeEnforcement.AssociatedProperty");

                        // If the component factory returns null, that entry is left out without
                        // any error.
                        if (copyProperty != null)
                        {
                            // Only entries with isLinkedLocation false are copied here. Linked
                            // locations are left to FillLinkedProperties below.
                            if (associatedProperty.isLinkedLocation == false)
                            {
                                // Exclusion happens only for ASSET entries when this applet has no
                                // asset. With HasAsset false, an ASSET entry gives false and an
                                // ADDRESS entry gives true. With HasAsset true, every entry type
                                // gives true.
                                bool includeLocation = (this.HasAsset == false) && (associatedProperty.Type == ApplicationSiteOption.ASSET) ? false : true;

                                if (includeLocation == true)
                                {
                                    copyProperty.Address = associatedProperty.Address;
                                    copyProperty.Property = associatedProperty.Property;
                                    copyProperty.Parcel = associatedProperty.Parcel;
                                    copyProperty.Asset = associatedProperty.Asset;
                                    copyProperty.BuildingFloor.FloorDetailKey = associatedProperty.BuildingFloor.FloorDetailKey;
                                    copyProperty.BuildingRoom.RoomDetailKey = associatedProperty.BuildingRoom.RoomDetailKey;
                                    copyProperty.LinearFromFeet = associatedProperty.LinearFromFeet;
                                    copyProperty.LinearFromMeters = associatedProperty.LinearFromMeters;
                                    copyProperty.LinearToFeet = associatedProperty.LinearToFeet;
                                    copyProperty.LinearToMeters = associatedProperty.LinearToMeters;
                                    // Relationship and status are copied by their codes onto the
                                    // sub-objects of the new property, not as whole objects.
                                    copyProperty.SiteRelationship.Code = associatedProperty.SiteRelationship.Code;
                                    copyProperty.SiteStatus.Code = associatedProperty.SiteStatus.Code;
                                    copyProperty.StartDateTime = associatedProperty.StartDateTime;
                                    copyProperty.EndDateTime = associatedProperty.EndDateTime;
                                    copyProperty.Comments = associatedProperty.Comments;
                                    copyProperty.Type = associatedProperty.Type;
                                    // Post-increment: the current value of nPropKey becomes the
                                    // key, and the counter then moves on for the next copied
                                    // entry.
                                    copyProperty.AssociatedPropertyKey = nPropKey++;
                                    // Inside this branch the source flag is known to be false, so
                                    // every copied entry is marked as not linked.
                                    copyProperty.isLinkedLocation = associatedProperty.isLinkedLocation;

                                    cCase.AssociatedProperties.Add(copyProperty);
                                }
                            }
                        }
                    }

                    // Asks the new case to fill its linked properties after the plain associated
                    // properties have been added. The outcome is combined into res.
                    res += cCase.FillLinkedProperties();

                    // The detail collection is rebuilt from copiedDetails again after
                    // FillLinkedProperties. This leaves the case holding exactly the copied
                    // details at this point.
                    cCase.Details.Clear();
                    if (copiedDetails != null)
                    {
                        foreach (ICaseDetail d in copiedDetails)
                        {
                            cCase.Details.Add(d);
                        }
                    }

                    // Each source contact is copied into a freshly created contact through
                    // CopyFrom and then added to the new case.
                    foreach (ICaseContact cc in sourceCase.CaseContacts)
                    {
                        ICaseContact copyCC = this.NewComponent<ICaseContact>();

                        if (copyCC != null)
                        {
                            copyCC.CopyFrom(cc, false);
                            cCase.CaseContacts.Add(copyCC);
                        }
                    }

                    {
                        /* Get the Primary from the Case and use it. */
                        ICommonApplicant primary = null;
                        // The primary applicant is read from the new case, whose contacts were
                        // just copied. When one is found, it takes the place of the default
                        // primary contact that SetDefaultValues registered.
                        res += cCase.GetPrimaryApplicant(ref primary);
                        if (primary != null)
                        {
                            // The old entry is removed before the found applicant is added under
                            // the same id m_COMPID_PRIMARYCONTACT.
                            this.CompList.RemoveByID(m_COMPID_PRIMARYCONTACT);
                            this.CompList.Add(primary, m_COMPID_PRIMARYCONTACT);
                        }


                        // For each source attachment, only the attachment ID and key are carried
                        // over onto a new attachment component.
                        foreach (IApplicationAttachment att in sourceCase.Application.ApplicationAttachments)
                        {
                            /* AttachmentID needs to be kept otherwise will not appear in
                             * the list of Attachments.
                            */

                            IApplicationAttachment attCopy = (IApplicationAttachment)NewComponent("Welririx.CDR.ApplicationAttachment");
                            if (attCopy != null)
                            {
                                attCopy.Attachment.AttachmentID = att.Attachment.AttachmentID;
                                attCopy.Attachment.AttachmentKey = att.Attachment.AttachmentKey;
                                cCase.Application.ApplicationAttachments.Add(attCopy);
                            }
                        }

                        // The source case type key becomes APTypeKey. Both constraint queries
                        // below filter on it.
                        this.APTypeKey = sourceCase.CaseType.CaseTypeKey;

                        /* ---------------------------------------- *
                         * If the App type has a PrimarySite setting, look it up
                         * ---------------------------------------- */
                        IConstraint loc = (IConstraint)Welririx.Core.ServerApplication.NewComponent(
                            "Welririx.CDR.CodeEnforcement.Constraint",
                            null,
                            base.CurrentUser);

                        // If the constraint component cannot be created, both lookups are skipped
                        // and the four site flags keep whatever values they already had.
                        if (loc != null)
                        {
                            // The first query selects the PRIMARY_SITE constraint for this case
                            // type.
                            DBOperativeCollection dbClause = new DBOperativeCollection();
                            // Get the PrimarySite setting
                            dbClause.Add(
                                new IDOperativeByCommonID(
                                    "CDR.CodeEnforcement",
                                    "Constraint.ConstraintControlType",
                                    ComparisonOperator.EQUAL_TO,
                                        CDRConstraintControlEnum.PRIMARY_SITE));

                            // With same AppTypeKey
                            dbClause.Add(
                                new IDOperativeByCommonID(
                                    "CDR.CodeEnforcement",
                                    "Constraint.CaseTypeKey.CaseTypeKey",
                                    ComparisonOperator.EQUAL_TO,
                                    this.APTypeKey));

                            // Flags change only when the load succeeds and finds a row. A missing
                            // constraint leaves PrimarySiteRequired and PrimarySiteNoShow as they
                            // were.
                            res = loc.Load(dbClause);

                            if (res.IsSuccess && !res.IsNoDataFound)
                            {
                                // Only REQUIRED and NO_SHOW are acted on, and each only sets its
                                // flag to true. Any other setting changes nothing.
                                switch (loc.Setting)
                                {
                                    case CDRConstraintsEnum.REQUIRED:
                                        this.PrimarySiteRequired = true;
                                        break;

                                    case CDRConstraintsEnum.NO_SHOW:
                                        this.PrimarySiteNoShow = true;
                                        break;
                                }
                            }

                            // With CaseTypeKey
                            dbClause = new DBOperativeCollection();
                            // Get the AssociatedSite setting
                            dbClause.Add(
                                new IDOperativeByCommonID(
                                    "CDR.CodeEnforcement",
                                    "Constraint.ConstraintControlType",
                                    ComparisonOperator.EQUAL_TO,
                                        CDRConstraintControlEnum.ASSOC_SITE));

                            // With same AppTypeKey
                            dbClause.Add(
                                new IDOperativeByCommonID(
                                    "CDR.CodeEnforcement",
                                    "Constraint.CaseTypeKey.CaseTypeKey",
                                    ComparisonOperator.EQUAL_TO,
                                    this.APTypeKey));

                            // The same constraint component is loaded again, this time with the
                            // ASSOC_SITE clause for the same case type.
                            res = loc.Load(dbClause);
                            if (res.IsSuccess && !res.IsNoDataFound)
                            {
                                // REQUIRED sets AssocSitesRequired and DISPLAY_ONLY sets
                                // AssocSitesDisplayOnly. Other settings, or no row at all, leave
                                // both flags untouched.
                                switch (loc.Setting)
                                {
                                    case CDRConstraintsEnum.REQUIRED:
                                        this.AssocSitesRequired = true;
                                        break;

                                    case CDRConstraintsEnum.DISPLAY_ONLY:
                                        this.AssocSitesDisplayOnly = true;
                                        break;
                                }
                            }
                        }
                    }
                }

            // Set the default value for the PrimarySite option.
            res = this.SetInitPrimarySite(cCase);

            // Open the Modal window.
            this.AddCurrentPage("StartCase.aspx");
            // In this flow StartCase.aspx is shown in the current view through SetViewPage, not in
            // a new window. It is registered as the current page first.
            res += this.SetViewPage(this.PagePath + "/" + "StartCase.aspx");

            // Keeps FromServiceRequest as it was if an earlier step stored it, such as the service
            // request overload that saves true before delegating. Otherwise it stores false.
            this.SaveStateValue("FromServiceRequest", GetStateValue("FromServiceRequest") ?? false);
            // Stores the copied case type name as CurrentCaseType. SetDefaultValues reset this to
            // an empty string.
            this.SaveStateValue("CurrentCaseType", cCase.CaseType.CaseType);

            return res;
        }

        /// <summary>
        /// This method initiates the CreateCodeEnforcementApplet based on a CodeCase source.
        /// The source could be a Service Request or an Incident.
        /// </summary>
        /// <param name="sourceCase">Original Case object which contains all the data that must be copied.</param>
        /// <param name="nServiceRequestNumber">the ServiceRequestNumber serving as lock for this case</param>
        /// <returns>The result of this action.</returns>
        public Result InitView(ICase sourceCase, int nServiceRequestNumber)
        {
            // Save the fromSR in StateTable to be used in SaveStateValue.
            
            this.SaveStateValue("FromServiceRequest", true);
            // These values are saved before delegating, so the later read of FromServiceRequest in
            // the copy flow finds true and keeps it.
            this.SaveStateValue("ServiceRequestNumber", nServiceRequestNumber);

            // Delegates with the source case and a newly created detail collection. The source
            // case's own details are not passed on.
            return this.InitView(sourceCase, (ICaseDetailCollection)NewComponent("Welririx.CDR.CodeEnforcement.CaseDetailCollection"));
        }

        /// <summary>
        /// This method initiates the CreateCodeEnforcementApplet based on
        /// the ServiceRequest's key.
        /// </summary>
        /// <param name="comp">ServiceRequest that we want to retrieve information from</param>
        /// <returns>The result of this action.</returns>
        public Result InitView(Welririx.CRM.IServiceRequest comp)
        {
            // Starts as success, so a request type that allows cases returns whatever the int/bool
            // overload reports.
            Result res = Result.Success;

            // Check if SR allows to generate cases.
            if (comp.RequestType.AllowCase)
            {
                // Retrieve and copy the object's details.
                res = this.InitView(comp.ServiceRequestNumber, true);
            }
            else
            {
                // LoadLocalString fills strError by reference with the localized
                // CannotCreateCaseForSR text. That text is then shown to the user.
                string strError = "";
                res += Welririx.Core.ServerApplication.Strings.LoadLocalString(
                        ref strError,
                        this,
                        "CannotCreateCaseForSR");

                // Results of loading the string and opening the message box are combined into the
                // returned result.
                res += this.OpenMessageBox(strError);
            }

            return res;
        }

        /// <summary>
        /// This method initiates the CreateCodeEnforcementApplet based on
        /// the ServiceRequest's key.
        /// </summary>
        /// <param name="nServiceRequestNumber">ServiceRequest that we want to retrieve information from</param>
        /// <returns>The result of this action.</returns>
        public Result InitView(int nServiceRequestNumber)
        {
            // Resets DATAMINERFLAG and then opens the form in a normal window, not a modal one.
            this.SaveStateValue(DATAMINERFLAG, false);
            return this.InitView(nServiceRequestNumber, false);
        }

        /// <summary>
        /// This method initiates the CreateCodeEnforcementApplet based on
        /// the ServiceRequest's key.
        /// </summary>
        /// <param name="nServiceRequestNumber">ServiceRequest that we want to retrieve information from</param>
        /// <param name="bIsModalPopup">Flag to specify whether the page should open as a positional window or as a modal window.</param>
        /// <returns>The result of this action.</returns>
        public Result InitView(int nServiceRequestNumber, bool bIsModalPopup)
        {
            Result res = Result.Success;
            // Holds the case type keys chosen for this start, stored as strings in state under
            // m_State_Selected_CaseType.
            ArrayList selectedCaseTypes = new ArrayList();

            this.CaseSaved = false;
            
            // Any exception is shown through OpenErrorBox and not rethrown. The method then
            // returns res as it stood when the exception occurred.
            try
            {
                // Create the ServiceRequest object based on the key.
                Welririx.CRM.IServiceRequest oSR = (Welririx.CRM.IServiceRequest)
                        this.NewComponent(
                                "Welririx.CRM.ServiceRequest",
                               this.CurrentUser);

                // Only the request number is set on the new request component before it is handed
                // to the case's CopyFrom.
                if (oSR != null)
                {
                    oSR.ServiceRequestNumber = nServiceRequestNumber;

                    /* ---------------------------------------- *
                     * Copy the info from the SR coll to the Case component.
                     * ---------------------------------------- */

                    ICase cCase = (ICase)this.CompList.GetByID(m_CDRCASE);
                    if (cCase != null)
                    {
                        // The case copies its values from the request component, and the result is
                        // combined into res.
                        res += cCase.CopyFrom(oSR);

                        // A case type key greater than 1 is treated as a real selection and saved
                        // as a one-element list. A key of 1 or less leaves the stored selection
                        // untouched.
                        if (cCase.CaseType.CaseTypeKey > 1)
                        {
                            selectedCaseTypes.Add(
                                    cCase.CaseType.CaseTypeKey.ToString());
                            this.SaveStateValue(
                                m_State_Selected_CaseType,
                                selectedCaseTypes);
                        }

                        /* ---------------------------------------- *
                         * Attach the Primary Owner of the Primary Address as
                         * this Cases Primary Contact.
                         * ---------------------------------------- */
                        int primaryOwnerKey = 1;
                        // RefreshPropertyOwners is called for its effect on the applet; it returns
                        // nothing that is kept here.
                        this.RefreshPropertyOwners();

                        if (primaryOwnerKey > 1)
                        {
                            ICaseContact oCpc = (ICaseContact)this.CompList.GetByID(m_APCASEAPL);
                            if (oCpc != null)
                            {
                                oCpc.Contact.ContactKey = primaryOwnerKey;
                                oCpc.ContactType = CaseContactType.CASE_CONTACT;
                                oCpc.IsPrimaryContact = true;
                            }

                            ICaseContact oCporig = (ICaseContact)this.NewComponent("Welririx.CDR.CodeEnforcement.CaseContact", this.CurrentUser);
                            if (oCporig != null)
                            {
                                oCporig.Contact.ContactKey = oCpc.Contact.ContactKey;
                                oCporig.ContactType = CaseContactType.CASE_CONTACT;
                                oCporig.IsPrimaryContact = true;
                                cCase.CaseContacts.Add(oCporig);
                            }
                        }
                    }
                    else
                    {
                        // If the case component is missing, res becomes an error with code 100 and
                        // the localized MissingCaseFromCompList text. The window opening and state
                        // saving below check res.IsSuccess.
                        res = new Result(
                            100,
                            ResultSeverity.ERROR,
                            this.LoadLocalString("MissingCaseFromCompList"));
                    }

                    this.GetCurrentPage();
                    // Sets address as the primary site by default. The template setup below can
                    // change it to parcel or property.
                    this.PrimarySite = "address"; // Default to address
                    this.CaseSaved = false;

                    ITemplateSetup tsetup = (ITemplateSetup)Welririx.Core.ServerApplication.NewComponent(
                        "Welririx.CDR.TemplateSetup",
                        null,
                        base.CurrentUser);

                    // The code enforcement template setup is loaded by its product family key. Its
                    // PropertyOption maps ADDRESS, PARCEL and PROPERTY to lowercase site names.
                    // Any other option, or a failed component creation, keeps "address".
                    if (tsetup != null)
                    {
                        tsetup.PrimaryKey = CDRProductFamily.CODE_ENFROCEMENT;
                        tsetup.LoadByKey();
                        // Set the default to Address .
                        if (tsetup.PropertyOption.Equals(ApplicationSiteOption.ADDRESS))
                        {
                            this.PrimarySite = "address";
                        }
                        else if (tsetup.PropertyOption.Equals(ApplicationSiteOption.PARCEL))
                        {
                            this.PrimarySite = "parcel";
                        }
                        else if (tsetup.PropertyOption.Equals(ApplicationSiteOption.PROPERTY))
                        {
                            this.PrimarySite = "property";
                        }
                    }

                    // Set the default value for the PrimarySite option.
                    res += this.SetInitPrimarySite(cCase);

                    /* ---------------------------------------- *
                     * Open the Modal window.
                     * ---------------------------------------- */
                    if (res.IsSuccess)
                    {
                        // Both branches open CreateCodeEnforcementCaseExtra.aspx at 820 by 736.
                        // Only the modal branch passes the localized TabOrWindowTitle, and each
                        // branch registers the page afterwards.
                        if (bIsModalPopup)
                        {
                            res += this.OpenModalWindow(
                                this.PagePath + "/" + "CreateCodeEnforcementCaseExtra.aspx",
                                820,
                                736,
                                this.LoadLocalString("TabOrWindowTitle"));
                            this.AddCurrentPage("CreateCodeEnforcementCaseExtra.aspx");
                        }
                        else
                        {
                            res += this.OpenWindow(
                                this.PagePath + "/" + "CreateCodeEnforcementCaseExtra.aspx",
                                820,
                                736);
                            this.AddCurrentPage("CreateCodeEnforcementCaseExtra.aspx");
                        }
                    }

                    /* Save the fromSR in StateTable to be used in SaveStateValue.*/
                    if (res.IsSuccess)
                    {
                        // State values are written only when everything so far succeeded, so a
                        // failed start leaves no request number behind for later steps.
                        this.SaveStateValue("FromServiceRequest", true);
                        this.SaveStateValue("ServiceRequestNumber", nServiceRequestNumber);
                        this.SaveStateValue(DATAMINERFLAG, false);
                        this.SaveStateValue("IsModalPopup", bIsModalPopup);
                    }
                }
            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
            }

            return res;
        }

        /// <summary>
        /// This method initiates the CreateCodeEnforcementApplet based on
        /// the Incident's key.
        /// </summary>
        /// <param name="oIncident">Incident that we want to retrieve information from</param>
        /// <param name="bIsModalPopup">Flag to specify whether the page should open as a positional window or as a modal window.</param>
        /// <returns>The result of this action.</returns>
        public Result InitView(Welririx.Incident.IIncident oIncident, bool bIsModalPopup)
        {
            Result res = Result.Success;
            // selectedCaseTypes is created here but the incident flow never fills or stores it.
            ArrayList selectedCaseTypes = new ArrayList();

            CaseSaved = false;

            try
            {
                if (res.IsSuccess && res.Code != Result.NoDataFound.Code)
                {
                    /* ---------------------------------------- *
                     * Copy the info from the Incident coll to the Case component.
                     * ---------------------------------------- */
                    ICase cCase = (ICase)this.CompList.GetByID(m_CDRCASE);
                    if (cCase != null)
                    {
                        // Incident values are copied only when they are present. The address is
                        // copied only when its key is greater than 1, and location and comments
                        // only when they are non-empty. Otherwise the case keeps its own values.
                        if (oIncident.Address.AddressKey > 1)
                        {
                            cCase.Address.AddressKey = oIncident.Address.AddressKey;
                        }

                        if (oIncident.Location.Length > 0)
                        {
                            cCase.Location = oIncident.Location;
                        }

                        if (oIncident.Comments.Length > 0)
                        {
                            cCase.Comments = oIncident.Comments;
                        }
                    }

                    // PrimarySite starts as address and is then adjusted from the code enforcement
                    // template setup, following the same mapping as the service request flow.
                    this.GetCurrentPage();
                    this.PrimarySite = "address"; // Default to address
                    this.CaseSaved = false;

                    ITemplateSetup tsetup = (ITemplateSetup)Welririx.Core.ServerApplication.NewComponent(
                        "Welririx.CDR.TemplateSetup",
                        null,
                        base.CurrentUser);

                    if (tsetup != null)
                    {
                        tsetup.PrimaryKey = CDRProductFamily.CODE_ENFROCEMENT;
                        tsetup.LoadByKey();
                        // Set the default to Address .
                        if (tsetup.PropertyOption.Equals(ApplicationSiteOption.ADDRESS))
                        {
                            this.PrimarySite = "address";
                        }
                        else if (tsetup.PropertyOption.Equals(ApplicationSiteOption.PARCEL))
                        {
                            this.PrimarySite = "parcel";
                        }
                        else if (tsetup.PropertyOption.Equals(ApplicationSiteOption.PROPERTY))
                        {
                            this.PrimarySite = "property";
                        }
                    }

                    /* ---------------------------------------- *
                     * Open the Modal window.
                     * ---------------------------------------- */
                    if (bIsModalPopup)
                    {
                        // The incident flow opens StartCase.aspx at 932 by 736. It assigns res
                        // directly from opening the window, modal with a localized title or plain.
                        res = this.OpenModalWindow(
                            this.PagePath + "/" + "StartCase.aspx",
                            932,
                            736,
                            this.LoadLocalString("TabOrWindowTitle"));
                    }
                    else
                    {
                        res = this.OpenWindow(
                            this.PagePath + "/" + "StartCase.aspx",
                            932,
                            736);
                    }
                    // The page is registered as current whether or not the window opened
                    // successfully.
                    this.AddCurrentPage("StartCase.aspx");

                    /* ---------------------------------------- *
                     * Save the Incident number in the StateTable.
                     * ---------------------------------------- */
                    if (res.IsSuccess)
                    {
                        // The incident's key is stored under IncidentNumber, along with the popup
                        // choice, only when the window opened successfully.
                        this.SaveStateValue("IncidentNumber", oIncident.IncidentKey);
                        this.SaveStateValue("IsModalPopup", bIsModalPopup);
                        this.SaveStateValue(DATAMINERFLAG, false);
                    }
                }
            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
            }

            return res;
        }

        /// <summary>
        /// Sets the view to the StartCase page for the Code Enforcement Asset flow.
        /// </summary>
        /// <param name="bWndOpen">indicates how to open the page.</param>
        /// <param name="iAssetKey">Key of the asset from which the flow starts</param>
        /// <returns>Success if the forwarding to the StartCase page was successful</returns> 
        public Result InitView(bool bWndOpen, int iAssetKey)
        {
            Result res = Result.Success;

            this.SaveStateValue(DATAMINERFLAG, false);
            // A fresh TabPageState replaces any tab state stored earlier.
            TabPageState state = new TabPageState();
            this.SaveStateValue("TabPageState", state);

            // The asset flow fixes the primary site to asset, without consulting the template
            // setup.
            this.PrimarySite = "asset"; // Default to asset

            ICase cCase = (ICase)this.CompList.GetByID(m_CDRCASE);
            if (cCase != null)
            {
                // The asset key is written onto the case only if the case component exists. The
                // linked-location fill below runs either way.
                cCase.Asset.AssetKey = iAssetKey;
            }

            // Fill the linked locations of the asset.
            res = this.FillLinkedLocation(ApplicationSiteOption.ASSET, iAssetKey);

            // When bWndOpen is true, StartCase.aspx opens in a 932 by 736 window. When it is
            // false, the current view switches to that page.
            if (bWndOpen)
            {
                res = this.OpenWindow(this.PagePath + '/' + "StartCase.aspx", 932, 736);
            }
            else
            {
                res = this.SetViewPage(this.PagePath + "/" + "StartCase.aspx");
            }

            this.AddCurrentPage("StartCase.aspx");

            // IsPopup and HasAsset are set after the page is chosen. HasAsset true later makes the
            // case-copy overload carry over asset, floor, room and linear values.
            this.IsPopup = true;
            this.HasAsset = true;
            
            return res;
        }

        /// <summary>
        /// Inits the view with Asset Key from Asset Landing
        /// for applications starting from the Asset Landing page
        /// </summary>
        /// <param name="sAppType">The s app type.</param>
        /// <param name="iAssetKey">The i asset key.</param>
        /// <returns>The result of this action.</returns>
        public Result InitView(string sAppType, int iAssetKey)
        {
            Welririx.Core.Result res = Result.Success;

            this.SaveStateValue(DATAMINERFLAG, false);
            TabPageState state = new TabPageState();
            this.SaveStateValue("TabPageState", state);

            // Without a registered case this overload does nothing more and returns success.
            ICase cCase = this.CompList.GetById<ICase>(m_CDRCASE);
            if (cCase != null)
            {
                // Delegates to the asset overload with bWndOpen true, so the start page opens in a
                // window.
                res = this.InitView(true, iAssetKey);

                if (res.IsSuccess)
                {
                    // Looks up the case type by its name sAppType. The key is applied only when
                    // the lookup succeeds and finds a row. An unknown name leaves the case type as
                    // it was.
                    ICaseType caseType = this.NewComponent<ICaseType>();

                    if (caseType != null)
                    {
                        caseType.CaseType = sAppType;
                        res += caseType.LoadByID();
                        if (res.IsSuccess && !res.IsNoDataFound)
                        {
                            cCase.CaseType.CaseTypeKey = caseType.CaseTypeKey;
                            // Sets the asset key again alongside the case type, matching what the
                            // asset overload already wrote.
                            cCase.Asset.AssetKey = iAssetKey;
                        }
                    }
                }
            }
            return res;
        }
        #endregion Initiate methods

        #region Initialization

        /// <summary>
        /// This method sets default values.
        /// </summary>
        /// <returns>The result of this action.</returns>
        protected override Result SetDefaultValues()
        {
            Result res = Result.Success;

            // The base defaults are applied first. The settings below then name this applet's main
            // component, applicant grid and primary applicant id.
            res = base.SetDefaultValues();

            this.MainComponent = m_CDRCASE;
            this.ApplicantsGrid = "gContactGrid";
            this.PrimaryApplicantId = m_COMPID_PRIMARYCONTACT;
            this.ValidationType = "";

            // Resets per-start state: tab state, last and current case type, the stored property
            // key table, the group flag and pending group additions.
            TabPageState state = new TabPageState();
            this.SaveStateValue("TabPageState", state);

            this.SaveStateValue("LastAPType", string.Empty);
            this.BulkAddGridFlag = false;
            this.SaveStateValue("CurrentCaseType", "");

            this.SaveStateValue("htPropKeys", null);
            this.SaveStateValue("isGroup", false);
            this.GroupAddPending = false;
          
            // A new empty page stack is stored under m_PAGENAV for page navigation.
            Stack pageStack = new Stack();
            if (pageStack != null)
            {
                this.SaveStateValue(m_PAGENAV, pageStack);
            }

            /* ---------------------------------------- *
             * Initialize the Component list with the MainComponent 
             * for this applet.
             * ---------------------------------------- */

            this.CompList.Clear();

            // Each of the components below is created and registered only when nothing is already
            // stored under its id.
            if (this.CompList.GetByID(m_CDRCASE) == null)
            {
                ICase cCase = (ICase)Welririx.Core.ServerApplication.NewComponent(
                    "Welririx.CDR.CodeEnforcement.Case",
                    null,
                    this.CurrentUser);

                if (cCase != null)
                {
                    // The case is not loaded from storage and processes its collections
                    // recursively. Its contact collections have paging turned off.
                    cCase.AutoLoad = false;
                    cCase.ProcessCollectionsRecursively = true;
                    cCase.Application.ProcessCollectionsRecursively = true;
                    cCase.CaseContacts.AutoPage = false;
                    cCase.OtherContacts.AutoPage = false;
                    cCase.CaseKey = 1; /* Needed this so that initial calls in NewCAPView call CompList.GetByID *
                        * and does not fail. just needs to be >0*/
                    this.CompList.Add(cCase, m_CDRCASE);
                }
            }

            if (this.CompList.GetByID(m_APCASEAPL) == null)
            {
                // Registers an empty case contact under m_APCASEAPL. AutoLoad is turned off so it
                // is not loaded from storage.
                ICaseContact cAp = (ICaseContact)Welririx.Core.ServerApplication.NewComponent(
                    "Welririx.CDR.CodeEnforcement.CaseContact",
                    null,
                    this.CurrentUser);

                if (cAp != null)
                {
                    cAp.AutoLoad = false;
                    this.CompList.Add(cAp, m_APCASEAPL);
                }
            }

            if (this.CompList.GetByID(m_COMPID_PRIMARYCONTACT) == null)
            {
                // Registers the default primary contact with ContactType PRIMARY. The case-copy
                // flow replaces it with the source case's primary applicant when one is found.
                ICaseContact cAp = (ICaseContact)Welririx.Core.ServerApplication.NewComponent(
                    "Welririx.CDR.CodeEnforcement.CaseContact",
                    this.CurrentUser);

                if (cAp != null)
                {
                    cAp.AutoLoad = false;
                    cAp.ContactType = CaseContactType.PRIMARY;
                    this.CompList.Add(cAp, m_COMPID_PRIMARYCONTACT);
                }
            }

            if (this.CompList.GetByID(m_LINKEDAPPS) == null)
            {
                // Registers an empty collection of related application links under m_LINKEDAPPS.
                IApplicationRelatedLinkCollection ral = (IApplicationRelatedLinkCollection)base.NewComponent(
                    "Welririx.CDR.ApplicationRelatedLinkCollection");

                if (ral != null)
                {
                    this.CompList.Add(ral, m_LINKEDAPPS);
                }
            }

            // The code enforcement template setup is loaded and kept under m_TEMPLATESETUP. The
            // service request and incident flows load their own copy instead of reading this one.
            ITemplateSetup tsetup = (ITemplateSetup)Welririx.Core.ServerApplication.NewComponent(
                "Welririx.CDR.TemplateSetup",
                null,
                base.CurrentUser);

            if (tsetup != null)
            {
                tsetup.PrimaryKey = CDRProductFamily.CODE_ENFROCEMENT;
                tsetup.LoadByKey();
                this.CompList.Add(tsetup, m_TEMPLATESETUP);
            }
            
            return res;
        }

        /// <summary>
        /// When the Applet is saved, extra state data may need to be saved.
        /// </summary>
        /// <returns>The result of this action.</returns>
        protected override Result RetrieveStateSettings()
        {
            // m_strUnitID is read back only when the base class restored its state successfully.
            Result res = base.RetrieveStateSettings();

            if (res.IsSuccess)
            {
                // The cast leaves a null state value as null. A stored value that is not a string
                // makes the cast throw.
                this.m_strUnitID = (String)this.GetStateValue("m_strUnitID");
            }

            return res;
        }

        /// <summary>
        /// When the Applet is saved, extra state data needs to be saved
        /// when going away
        /// </summary>
        /// <param name="final">true when permanently going away</param>
        protected override void SaveStateSettings(bool final)
        {
            // The base state is saved first, then m_strUnitID under the same key that
            // RetrieveStateSettings reads. The final flag is passed only to the base class.
            base.SaveStateSettings(final);

            this.SaveStateValue("m_strUnitID", m_strUnitID);
        }

        #endregion Initialization
    }
}
