/*
 * Saves a new code enforcement case from its start page and keeps the case's linked locations in
 * step with the chosen primary site. OnSaveClick runs its checks in a fixed order: page controls,
 * start details, agency custom validation, child applets, associated sites, linked locations and
 * primary contact, then tab constraints. Only after all of them does it add the case, link an
 * incident and move to the after-save page. The site handlers (popup closes, asset ID change) all
 * go through FillLinkedLocation(type, key), which sets the site key, clears the linked-location
 * entries, refills them, refreshes property owners and reloads the site grids. The methods share
 * the case component in CompList and state values such as DATAMINERFLAG, TabPageState, LastAPType
 * and the primary site keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Welririx.Core;
using Welririx.Core.Configuration;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Data.Search;
using Welririx.Security;
using Welririx.Security.Authorization;
using Welririx.Security.Authorization.AgencyManagement;
using Welririx.Core.Business;
using Welririx.ExceptionManagement;
using Welririx.Naming;
using Welririx.Naming.Names;
using Welririx.Naming.Names.Denormalizing;
using Welririx.Office;
using Welririx.Office.Collections;
using Welririx.Resources;
using Welririx.Communication;
using Welririx.Notification;
using Welririx.Logging;
using Welririx.Workflow.Rules;
using Welririx.Document;
using Welririx.Document.Collections;
using Welririx.Incident;
using Welririx.Incident.Collections;
using Welririx.Incident.Data.Search;
using Welririx.Property;
using Welririx.Property.Collections;
using Welririx.Planning;
using Welririx.Planning.Collections;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Collections;
using Welririx.Licensing;
using Welririx.Inspection;
using Welririx.Inspection.Collections;
using Welririx.CDR;
using Welririx.UI.Framework;
using Welririx.UI.Framework.Internal;
using Welririx.UI.Web;
using Welririx.UI.Web.Applets;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Resources;
using Welririx.UI.Web.Events;

using Welririx.CDR.Workbench;
using Welririx.CDR.CodeEnforcement.Data.Search;

namespace Welririx.CDR.CodeEnforcement
{
    public partial class CreateCodeEnforcementApplet : CDRStartApplicationAppletBase , ILocationBasedStartProcess
    {
		/// <summary>
		/// On Save Button click event procedure
		/// </summary>
		public Result OnSaveClick()
		{
			// Every early return below ends the save without adding the case. Later stages work on
			// the case as the earlier stages left it.
			Result oResult = Result.Success;
			bool bIsValid = true;
			// This is set just before ValidatePageControls. OnCaseTypeChange sets the same
			// property to "TypeChange" before its own call.
			ValidationType = "Save";
			ICase oAPCase = (ICase)CompList.GetByID("Case");

			// When page controls fail, the method returns without saving, and the result is still
			// Success at this point.
			if (ValidatePageControls() == false)
			{
				return oResult;
			}

			// If the user never opened the Details tab, the save stops when any detail type would
			// be added at start, so those details are reviewed first.
			if (IsDetailTabClicked == false)
			{
				// if details not clicked
				// get all the types of details for this case 
				// if the type is effective add them to
				// the show Details page
				bool bAutoShowDetailsPage = false;
				foreach (ICaseDetailType oCDType in oAPCase.CaseType.CaseDetailTypes)
				{
					if (oCDType.IsShownInStartCase)
					{
						// A detail type qualifies only when all of these hold: it is shown at
						// start, it is tied to the initial process state or to a blank state code,
						// it is effective, and its condition formula handler key is above 1.
						if (oCDType.AddOnProcessState.IsInitialProcessState ||
							oCDType.AddOnProcessState.Code.Trim() == "")
						{
							if (oCDType.IsEffective && oCDType.AddOnConditionFormula.HandlerKey > 1)
							{
								bool bDetailExists = false;
								object oReturnValueForDup = null;
								// The handler gets the case as its only argument. Only a boolean
								// true return counts as an existing detail. A failed call, a null
								// or a non-boolean return leaves the flag false. oResult takes the
								// handler's result here.
								oResult = ServerApplication.InvokeSpecificEvent(
									oCDType.AddOnConditionFormula.HandlerKey,
									CurrentUser.UserInfo,
									ref oReturnValueForDup,
									new object[1] { oAPCase });
								if (oResult.IsSuccess && oReturnValueForDup != null && oReturnValueForDup.GetType() == typeof(System.Boolean))
								{
									bDetailExists = (bool)oReturnValueForDup;
								}
								if (bDetailExists == true)
								{
									bAutoShowDetailsPage = true;
									// One qualifying type is enough to stop the save, so the loop
									// ends at the first.
									break;
								}
							}
						}
					}
				}

				if (bAutoShowDetailsPage)
				{
					// The message box result ends this save, and the user has to save again.
					// Whether this check runs on the next save depends on IsDetailTabClicked.
					oResult = OpenMessageBox("Review details before saving");
					return oResult;
				}
			}

            Object oPackage = null;
            // Every agency handler registered for the case's CustomValidate event receives the
            // case. Any result that is not a plain success, including one with a warning or
            // information severity, stops the save.
            oResult = ServerApplication.InvokeAllAgencyEvents(
                "Welririx.CDR.CodeEnforcement.Case",
                "CustomValidate",
                CurrentUser,
                ref oPackage,
                new object[1] { oAPCase });

            if (!oResult.IsSuccess || oResult.Severity != ResultSeverity.Success)
            {
                return oResult;
            }

            // Here a failure or an Information severity stops the save, while other successful
            // severities let it go on.
            oResult = ValidateChildApplets();

            if (!oResult.IsSuccess || oResult.Severity == ResultSeverity.Information)
            {
                return oResult;
            }

            //Validate associated properties
            bool boolError = false;
            // The first associated property that fails ValidateAssociatedSite ends the loop. The
            // method then returns the result left by ValidateChildApplets.
            foreach (IAssociatedProperty oAssocProperty in oAPCase.AssociatedProperties)
            {
                if (!ValidateAssociatedSite(oAssocProperty))
                {
                    boolError = true;
                    break;
                }
            }

            if (boolError)
            {
                return oResult;
            }

            //Fill linked locations and primary contact
            oResult = FillLinkedLocation();
            if (oResult.IsSuccess == true)
            {
                oResult = SetPrimaryContact();
            }

            if (!oResult.IsSuccess)
            {
                return oResult;    
            }

			//Perform Constraint validation
			Hashtable[] hshAPCaseConstraintTexts = new Hashtable[] { new Hashtable(), new Hashtable(), new Hashtable() };
			if (!CheckConstraintOnSiteTab(hshAPCaseConstraintTexts, oAPCase, ref oResult))
				bIsValid = false;
			if (!CheckConstraintOnContactTab(hshAPCaseConstraintTexts, oAPCase, ref oResult))
				bIsValid = false;
			if (!CheckConstraintOnCaseInformationTab(hshAPCaseConstraintTexts, oAPCase, ref oResult))
				bIsValid = false;

			// When constraints fail but the result is still a success, the errors applet opens
			// with the primary site and the collected texts, and the save ends. When a check also
			// failed the result, the later IsSuccess tests skip every step and that failure is
			// returned.
			if (!bIsValid && oResult.IsSuccess)
			{
				oResult += CallChildApplet("Welririx.CDR.CodeEnforcement.StartCaseErrorsApplet", null, PrimarySite,hshAPCaseConstraintTexts);
				return oResult;
			}

			// Data miners run at most once per site choice. The flag is set here and cleared by
			// CaseTypeChanged, and by OnAddressPopupClosed when the site key changes. They also
			// need a primary site key above 1 and start details for the case type.
			if (oResult.IsSuccess && !(bool)GetStateValue(DATAMINERFLAG) && IsPrimarySiteValid(oAPCase) && HasStartDetails(oAPCase))
			{
				SaveStateValue(DATAMINERFLAG, true);
				Result oTmpResult   = oAPCase.ProcessesDataMiners("Welririx.CDR.CodeEnforcement.CreateCodeEnforcementApplet:BeforeWorkbench", "GIS");
				if (!oTmpResult.IsSuccess)
				{
					OpenErrorBox(oTmpResult);
					// A data miner failure is shown to the user, but the save goes on with a fresh
					// Success.
					oResult = Result.Success;  // reset Result
				}
			}

			TabPageState oTabState = (TabPageState)GetStateValue("TabPageState");
			// When the Details tab was never loaded, start details are added here. The details
			// rule then fills its child applet controls, so the detail records exist before the
			// case is added.
			if (oTabState != null && oTabState.DetailsIsLoaded == false && HasStartDetails(oAPCase) == true)
			{
                //The detail records must be filled in before the workbench launches.
                oResult = oAPCase.AddStartCaseDetails();

                object[] oEventArgs = new object[] { "tpgDetails" };
                // fill data into child applet controls
                oResult += CallEventProc(VContext, "Rule_swpDetails", null, oEventArgs);
			}

			if (oResult.IsSuccess)
			{
				// The application key is cleared before the add. After a successful add, the
				// incident link below reads the key back from the same component.
				oAPCase.Application.ApplicationKey = 0;

				bool bFromServiceRequest = false;
				int iServiceRequestNumber = 0;
				object oFromServiceRequest = GetStateValue("FromServiceRequest");
				object oServiceRequestNumber = GetStateValue("ServiceRequestNumber");
				// Both state values must be present. If either is missing, the case is added
				// without the service request number.
				if (oFromServiceRequest != null && oServiceRequestNumber != null)
				{
					bFromServiceRequest = (bool)oFromServiceRequest;
					iServiceRequestNumber = (int)oServiceRequestNumber;
				}

				if (bFromServiceRequest)
				{
					oResult = oAPCase.AddCase(iServiceRequestNumber);
				}
				else
				{
					oResult = oAPCase.AddCase();
				}

				if (oResult.IsSuccess)
				{
					// An incident number in state links the new application to that incident
					// through a new link component. The link's Add result is combined with the
					// save result.
					int? iIncidentNumber = GetStateValue("IncidentNumber") as int?;
					if (iIncidentNumber != null)
					{
						int iKey = Converter.CastToInt(iIncidentNumber);
						IApplicationIncidentLink oLink = (IApplicationIncidentLink)NewComponent("Welririx.CDR.ApplicationIncidentLink", CurrentUser);
						if (oLink != null)
						{
							oLink.Application.ApplicationKey = oAPCase.Application.ApplicationKey;
							oLink.Incident.IncidentKey = iKey;
							if (oResult.IsSuccess)
							{
								oResult += oLink.Add();
							}
						}
					}
					//The post process page is shown after the application is created.
					string url = "/CodeEnforcementAfterSave.aspx";
					// The after-save page is recorded as the current page and shown from under
					// PagePath.
					AddCurrentPage("CodeEnforcementAfterSave.aspx");
					SetViewPage(PagePath + url, false);
				}

				// One error code gets the initial milestone message with the result's description.
				// Two other codes replace the result with a warning box that shows the local
				// "AcctGenNumberSetup" string. Any other failure is returned unchanged.
				if (!oResult.IsSuccess && oResult.Code == 3463996)
				{
					OpenMessageBox("Application Create - Initial Milestone Failed: " + oResult.Description);
				}
				else if (!oResult.IsSuccess)
				{
					if (oResult.Code == 2432972 || oResult.Code == 2432971)
					{
						oResult = OpenMessageBox(ServerApplication.Strings.LoadLocalString("AcctGenNumberSetup", this), CmdShowMessageBox.MessageBoxType.WARNING);
					}
				}
			}
			return oResult;
		}

        /// <summary>
        /// The contact control applet is marked licensed only when the primary contact's type is
        /// Applicant, and false is set for any other type. Nothing is set when either the applet or
        /// the contact is missing. The method always returns Success.
        /// </summary>
        public Result OnSelectApplicantType()
        {
            Result oResult = Result.Success;
            bool bLicensed = false;

            ICaseContact oCaseContact = (ICaseContact)CompList.GetByID("PrimaryContact");
            VisualDelegate oVisual = FindChild("Welririx.Resources.ContactControlApplet");
            if (oVisual != null && oCaseContact != null)
            {
                if (oCaseContact.ContactType == CaseContactType.Applicant)
                {
                    bLicensed = true;
                }
                SetDelegateProperty(oVisual, "IsLicensed", bLicensed);
            }
            return oResult;
        }

        /// <summary>
        /// The PrimarySite string chooses which case key to test, and a key above 1 counts as a
        /// chosen site. Any other PrimarySite value, null included, gives false.
        /// </summary>
        private bool IsPrimarySiteValid(ICase oAPCase)
        {
            bool res = false;
            switch (PrimarySite)
            {
                case "address":
                    if (oAPCase.Address.AddressKey > 1)
                    {
                        res = true;
                    }
                    break;
                case "property":
                    if (oAPCase.Property.PropertyKey > 1)
                    {
                        res = true;
                    }
                    break;
                case "parcel":
                    if (oAPCase.Parcel.ParcelKey > 1)
                    {
                        res = true;
                    }
                    break;
                case "asset":
                    if (oAPCase.Asset.AssetKey > 1)
                    {
                        res = true;
                    }
                    break;
            }
            return res;
        }

        /// <summary>
        /// Grids loaded inside dynamic applets are found first by a partial id match among control
        /// values, and each one found is refreshed. Only when neither is found there does it look
        /// up applet controls by exact id, and then both must exist before either is refreshed.
        /// </summary>
        public Result LoadSitesGrids()
        {
            Result oResult = Result.Success;
            ICase oAPCase = (ICase)CompList.GetByID(m_CDRCASE);

            //locate the sites grids
            //loaded inside dynamic applets - need to use control value collection to locate them
            object gLinkedSites = GetControlValueContaining("grLinkSite");
            object gAssocProps = GetControlValueContaining("grAssocProp");
            if ((gLinkedSites != null) || (gAssocProps != null))
            {
                if (gLinkedSites != null) ((GridState)gLinkedSites).Refresh(true);
                if (gAssocProps != null) ((GridState)gAssocProps).Refresh(true);
            }
            else
            {
                //locate the sites grids
                //defined on the applet - can find by their defined ids.
                gLinkedSites = FindControl("grLinkSite");
                gAssocProps = FindControl("grAssocProp");

                if ((gLinkedSites != null) && (gAssocProps != null))
                {
                    ((Grid)gLinkedSites).State.Refresh(true);
                    ((Grid)gAssocProps).State.Refresh(true);
                }
            }
            
            return oResult;
        }
        /// <summary>
        /// The parameterless form passes true. The overload removes every associated property
        /// flagged as a linked location and then reloads the site grids.
        /// </summary>
        public Result ClearLinkedLocation()
        {
            return ClearLinkedLocation(true);
        }
        public Result ClearLinkedLocation(bool bUsedDecoratedCtl)
        {
            Result oResult = Result.Success;
            ICase oAPCase = (ICase)CompList.GetByID("Case"); //API_CASE
            if (oAPCase != null)
            {
                // Matching entries are gathered into a separate collection first, so the removal
                // loop does not change the collection it is enumerating.
                IAssociatedPropertyCollection oCol = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.CodeEnforcement.AssociatedPropertyCollection", CurrentUser);
                //Add all the components that shouldnt be on the linked locations to the collection
                foreach (IAssociatedProperty oAssociatedProperty in oAPCase.AssociatedProperties)
                {
                    if (oAssociatedProperty.isLinkedLocation)
                    {
                        oCol.Add(oAssociatedProperty);
                    }
                }

                //Now remove them from the actual component
                foreach (IAssociatedProperty oAssociatedProperty in oCol)
                {
                    // Only the result of the last Remove is kept. With no linked entries, the
                    // result stays Success.
                    oResult = oAPCase.AssociatedProperties.Remove(oAssociatedProperty);
                }
            }
            // Grids are reloaded even when no case component is found.
            LoadSitesGrids();
            return oResult;
        }
        
        /// <summary>
        /// Base method to create linked locations for an appplication. This method understands what the primary site is on the page and calls the 
        /// appropriate methods to link the locations to the application.
        /// </summary>
        /// <returns></returns>
        public Result FillLinkedLocation()
        {
            // The first key above 1 is chosen, checked in this order: address, property, parcel,
            // asset. For example, a case with address key 12 and parcel key 40 is linked from the
            // address only. With no key set, linked locations are cleared and property owners
            // refreshed.
            Result oResult = Result.Success;
            ICase oAPCase = (ICase)CompList.GetByID("Case");
            if (oAPCase != null)
            {
                if (oAPCase.Address.AddressKey > 1)
                {
                    oResult = FillLinkedLocation(ApplicationSiteOption.Address, oAPCase.Address.AddressKey);
                    if (oResult.IsSuccess)
                    {
                        //Set the primary contact again if the address is valid. 
                        //Make sure the primary contact is set to "NEW".
                        ICaseContact oCaseContact = CompList.GetById<ICaseContact>("PrimaryContact");
                        // Only a contact whose key is still 1 is set again after the address
                        // refill. A contact with a real key is kept as it is.
                        if (oCaseContact != null && oCaseContact.Contact.ContactKey == 1)
                        {
                            oResult = SetPrimaryContact();
                        }
                    }
                }
                else if (oAPCase.Property.PropertyKey > 1)
                {
                    oResult = FillLinkedLocation(ApplicationSiteOption.Property, oAPCase.Property.PropertyKey);
                }
                else if (oAPCase.Parcel.ParcelKey > 1)
                {
                    oResult = FillLinkedLocation(ApplicationSiteOption.Parcel, oAPCase.Parcel.ParcelKey);
                }
                else if (oAPCase.Asset.AssetKey > 1)
                {
                    oResult = FillLinkedLocation(ApplicationSiteOption.Asset, oAPCase.Asset.AssetKey);
                }
                else
                {
                    oResult = ClearLinkedLocation();
                    if (oResult.IsSuccess)
                    {
                        oResult = RefreshPropertyOwners();
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// A key above 1 is written into the case key that matches the type before the refill. A
        /// key of 1 or less leaves the case keys as they are, and the refill uses whatever keys the
        /// case already holds.
        /// </summary>
        public Result FillLinkedLocation(ApplicationSiteOption type, int key)
        {
            Result oResult = Result.Success;
            ICase oAPCase = (ICase)CompList.GetByID("Case");
            if (oAPCase != null)
            {
                oAPCase.AssociatedProperties.AutoPage = false;
                oAPCase.LinkedSites.AutoPage = false;

                // For example, FillLinkedLocation(Parcel, 55) sets ParcelKey to 55 but leaves any
                // address key in place. The parameterless FillLinkedLocation would still pick that
                // address first.
                if (key > 1)
                {
                    switch (type)
                    {
                        case ApplicationSiteOption.Address:
                            oAPCase.Address.AddressKey = key;
                            break;
                        case ApplicationSiteOption.Parcel:
                            oAPCase.Parcel.ParcelKey = key;
                            break;
                        case ApplicationSiteOption.Property:
                            oAPCase.Property.PropertyKey = key;
                            break;
                        case ApplicationSiteOption.Asset:
                            oAPCase.Asset.AssetKey = key;
                            break;
                    }
                }

                // Clearing first keeps linked locations from an earlier site from staying next to
                // the ones FillLinkedProperties adds for the new site.
                oResult = ClearLinkedLocation();

                if (oResult.IsSuccess)
                {
                    //use the common FillLinkedProperties
                    oResult = oAPCase.FillLinkedProperties();
                }
                
                if (oResult.IsSuccess)
                {
                    oResult = RefreshPropertyOwners();
                }

                // Grids are reloaded whatever the earlier steps returned, and the reload result is
                // combined with theirs.
                oResult += LoadSitesGrids();
            }
            return oResult;
        }

        //The process for selecting an asset id repeats the process for selecting a property,
        //so these methods are by and large the same as the concrete case counterparts.
        public Result OnAssetIDChanged()
        {
            Result oResult = Result.Success;

            // Child applets are validated first. Only when PrimarySite is "asset" does a changed
            // asset ID rebuild linked locations; for other sites nothing more happens.
            oResult = ValidateChildApplets();
            if (oResult.IsSuccess && oResult.Severity != ResultSeverity.Information)
            {
                if (PrimarySite == "asset")
                {
                    oResult = FillLinkedLocation();
                    if (oResult.IsSuccess)
                    {
                        oResult = LoadSitesGrids();
                    }
                }
            }
            return oResult;
        }

        public Result OnAssetPopupClosed(params object[] val)
        {
            Result oResult = Result.Success;
            // The popup passes its grid state as the first value, and its selected key becomes the
            // asset key. Any other first value, or none, does nothing.
            if (val.Length > 0 && val[0] is GridState)
            {
                oResult = FillLinkedLocation(ApplicationSiteOption.Asset, Converter.CastToInt(((GridState)val[0]).SelectedKey));

                if (oResult.IsSuccess)
                {
                    oResult = LoadSitesGrids();
                }
            }
            return oResult;
        }

        public Result OnAddressPopupClosed(int key)
        {
            Result oResult = Result.Success;
            TabPageState oTabState = (TabPageState)GetStateValue("TabPageState");
            if (oTabState != null)
            {
                //Refresh the tab state so that it fetches design time linked locations
                oTabState.ContactIsLoaded = false;
            }

            oResult = FillLinkedLocation(ApplicationSiteOption.Address, key);

            if (oResult.IsSuccess)
            {
                oResult = LoadSitesGrids();
            }

            // The key joins the site kind and the key, for example "address_42". When it differs
            // from LastSiteKey, DATAMINERFLAG is cleared so the next save runs the data miners for
            // the new site.
            PrimarySiteKey = PrimarySite + "_" + key.ToString();
            if (PrimarySiteKey != LastSiteKey)
            {
                SaveStateValue(DATAMINERFLAG, false);
                LastSiteKey = PrimarySiteKey;
            }
            return oResult;
        }

        public Result OnParcelPopup()
        {
            Result oResult = Result.Success;

	        object[] oParamValues = new object[] { true };
	        // The parcel search popup opens with true as its only parameter, and
	        // ParcelIDPopupClosed receives the selection.
	        oResult = CallChildApplet("Welririx.CDR.ParcelSearchPopupApplet", ParcelIDPopupClosed, oParamValues);
	
	        return oResult;
        }

        public Result ParcelIDPopupClosed(params object[] val)
        {
            Result oResult = Result.Success;
            ICase oAPCase = (ICase)CompList.GetByID("Case");
            // The parcel key is reset to 1 first, so a closed popup with no usable selection
            // leaves the case without a parcel. The "null" text test covers a popup that returns
            // that string instead of a grid state.
            oAPCase.Parcel.ParcelKey = 1;
            if (val != null && val.Length > 0 && val[0].ToString() != "null")
            {
                GridState oState = (GridState)val[0];
                int iKey = (int)oState.SelectedKey;
                if (iKey > 1)
                {
                    oAPCase.Parcel.ParcelKey = iKey;
                    // The parcel is loaded by key before linking. A failed load or no data found
                    // stops the refill, and the key stays set.
                    oResult = oAPCase.Parcel.LoadByKey();
                    if (oResult.IsSuccess && !oResult.IsNoDataFound)
                    {
                        oResult = FillLinkedLocation(ApplicationSiteOption.Parcel, iKey);
                        if (oResult.IsSuccess)
                        {
                            oResult = LoadSitesGrids();	
                        }				
                    }
                }
            }
            return oResult;        
        }

        /// <summary>
        /// obj[0] is an associated property key. The first matching entry opens the viewer for its
        /// site type. With no match, or no key passed, nothing opens and Success is returned.
        /// </summary>
        public Result OnLocationInfoViewer(params object[] obj)
        {
            Result oResult = Result.Success;
            if (obj != null && obj.Length >= 1)
            {
                int iKey = (int)obj[0];
                ICase oAPCase =  (ICase)CompList.GetByID("Case");
                if (oAPCase != null)
                {
                    foreach (IAssociatedProperty oProperty in oAPCase.AssociatedProperties)
                    {
                        if (oProperty.AssociatedPropertyKey == iKey)
                        {
                            switch (oProperty.Type)
                            {
                                case ApplicationSiteOption.Address:
                                    oResult = CallChildApplet("Welririx.Property.AddressViewerApplet", null, oProperty.Address.AddressKey, true);
                                    break;
                                case ApplicationSiteOption.Parcel:
                                    oResult = CallChildApplet("Welririx.Property.ParcelViewerApplet", null, oProperty.Parcel.ParcelKey, true);
                                    break;
                                case ApplicationSiteOption.Property:
                                    oResult = CallChildApplet("Welririx.Property.PropertyViewerApplet", null, oProperty.Property.PropertyKey, true);
                                    break;
                                case ApplicationSiteOption.Asset:
                                    // An asset entry with a positive from-foot or to-foot value
                                    // opens the roadway viewer with that range. Otherwise the
                                    // plain asset viewer opens.
                                    if (oProperty.LinearFromFeet <= 0 && oProperty.LinearToFeet <= 0)
                                    {
                                        oResult = CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", null, oProperty.Asset.AssetKey, true);
                                    }
                                    else
                                    {
                                        oResult = CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet",
                                            null, oProperty.Asset.AssetKey, oProperty.LinearFromFeet, oProperty.LinearToFeet, true, true);
                                    }
                                    break;
                            }
                            break;
                        }
                    }
                }
            }
            return oResult;        
        }
        
        public void OnAddressEditCancel()
        {
            // Cancelling the address edit goes back to the home page.
            OnHomeClick();
        }

        public Result OpenStartInstructions()
        {
            Result oResult = Result.Success;
            try
            {
                // The procedures page opens in a 600 by 536 window and is recorded as the current
                // page only when it opens. An exception is shown in an error box, and the result
                // stays Success.
                oResult = OpenWindow(PagePath + "/CaseStdOperatingProcedures.aspx", 600, 536);
                if (oResult.IsSuccess)
                {
                    AddCurrentPage("CaseStdOperatingProcedures.aspx");
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return oResult;
        }
        
        public Result OnCaseTypeChange(Object[] inValues)
        {
            Result oResult = Result.Success;
            ValidationType = "TypeChange";
            if (ValidatePageControls() == false)
            {
                // When validation fails, a single validation message for the case type control is
                // turned into a field-level message. The type change is not processed on the extra
                // page.
                oResult = SetSingleControlValidationMessage(GetDecoratedName("EBCaseType"));
            }
            else if (GetCurrentPage() != "CreateCodeEnforcementCaseExtra.aspx")
            {
                ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
                if (oCase != null)
                {
                    oResult = CaseTypeChanged(oCase);
                }
            }
            return oResult;
        }

        private Result SetSingleControlValidationMessage(string controlID)
        {
            Result oReturnResult = Result.Success;
            // Only set the validation message if there is only one validation message in the collection
            IEnumerable<CmdSetValidationMsg> validationCommands = Page.Commands.Items.Cast<Command>().OfType<CmdSetValidationMsg>();

            if (validationCommands.Count() == 1)
            {
                CmdSetValidationMsg cmd = validationCommands.ToList()[0];
                if (cmd.ControlId == controlID)
                {
                    cmd.FieldLevel = true;
                }
            }
            return oReturnResult;
        }

        private void SetInitialTab(ICase oCase)
        {
            // The template setup's start tab is mapped to a tab page, which is also stored under
            // m_CurrentTab. Details is chosen only when the case type has start details; otherwise
            // no tab is set. LocationInfo and any unknown value go to the sites tab.
            ITemplateSetup oTemplateSetup = (ITemplateSetup)CompList.GetByID(m_TEMPLATESETUP);
            switch (oTemplateSetup.StartTab)
            {
                case Welririx.CDR.CDRStartTab.ContactInfo:  
                    SetCurrentTab(GetDecoratedName("tpApplInfo"), "tpgContacts");
                    SaveStateValue(m_CurrentTab, "tpgContacts");
                    break;
                case Welririx.CDR.CDRStartTab.CaseInfo:
                    SetCurrentTab(GetDecoratedName("tpApplInfo"), "tpgCaseInformation");
                    SaveStateValue(m_CurrentTab, "tpgCaseInformation");
                    break;
                case Welririx.CDR.CDRStartTab.Details:
                    if (HasStartDetails(oCase))
                    {
                        SetCurrentTab(GetDecoratedName("tpApplInfo"), "tpgDetails");
                        SaveStateValue(m_CurrentTab, "tpgDetails");
                    }
                    break;
                case Welririx.CDR.CDRStartTab.LocationInfo:
                default:
                    SetCurrentTab(GetDecoratedName("tpApplInfo"), "tpgSites");
                    SaveStateValue(m_CurrentTab, "tpgSites");
                    break;
            }
        }

		public Result CaseTypeChanged(ICase oCase)
		{
			Result oResult = Result.Success;

			// Choosing the same case type again returns at once, so details, flags and tab state
			// are not reset.
			string sLastAPType = GetStateValue<string>("LastAPType");
			if (sLastAPType == oCase.CaseType.CaseType)
			{
				return oResult;
			}

			//save for next CaseType change
			SaveStateValue("LastAPType", oCase.CaseType.CaseType);

			string sAPType = GetDecoratedName("EBCaseType");

			// When no decorated name is found, the change is only logged. LastAPType has already
			// been saved, so choosing the same type again also skips the work.
			if (sAPType == null)
			{
                ServerApplication.LogEntry(ResultSeverity.ERROR, "EBCaseType does not exist in ControlValues collection");
			} 
			else
			{
				SetControlValue(GetDecoratedName("EBCaseType"), oCase.CaseType.CaseType);
				
				// check if we have a details for add on start
				bool bUseAPDetails = false;
				bool bEnableStartInfoButton = false;

				oResult += ValidateChildApplets();

				// Data miners are armed again and earlier details are dropped, because start
				// details depend on the case type.
				SaveStateValue(DATAMINERFLAG, false);
				oCase.Details.Clear();

				// Start details and the instructions button are only considered for a chosen type,
				// meaning a key above 1. Otherwise both stay off.
				if (oCase.CaseType.CaseTypeKey > 1)
				{
					bUseAPDetails = HasStartDetails(oCase);

					if (oCase.CaseType.StandardOperatingProcedure != null && oCase.CaseType.StandardOperatingProcedure.Trim() != "")
					{
						bEnableStartInfoButton = true;
					}
				}

				oResult += Page.AddCommand(new CmdSetInternalButtonDisabled("btnStartInfo", !(bEnableStartInfoButton)));

				// fill data into child applet controls
				object[] oEventArgs = new object[] { "tpgCaseInformation" };
				// The case information rule's result replaces the results gathered before it.
				oResult = CallEventProc(VContext, "Rule_swpCaseInformation", null, oEventArgs);

					if (bUseAPDetails)
					{
						oResult = oCase.AddStartCaseDetails();

						// fill data into child applet controls
						oEventArgs[0] = "tpgDetails";
						oResult += CallEventProc(VContext, "Rule_swpDetails", null, oEventArgs);
					}
					// The Details tab is shown only when the type has start details, and
					// SetActiveTab then chooses the tab to display.
					oResult += Page.AddCommand(new CmdShowTab(GetDecoratedName("tpApplInfo"), "Details", bUseAPDetails));
					oResult += SetActiveTab(oCase);

				//Reset the constraint info for tabs 
				TabPageState oTabState = (TabPageState) GetStateValue("TabPageState");
				// The tab state is reset so that the constraints for all three tabs are applied
				// again for the new type.
				if (oTabState != null)
				{
					oTabState.ResetTabPages();
				}
				ApplyConstraintOnCaseInformationTab();
				ApplyConstraintOnContactTab(true);
				ApplyConstraintOnSiteTab();
			}
			return oResult;
		}

        public Result RefreshCurrentGrid()
        {
            // The result starts as NoDataFound. It becomes the AddCommand result only when the
            // addresses grid is found directly. Otherwise every grid state among the control
            // values is refreshed, and NoDataFound is returned.
            Result oResult = Result.NoDataFound;
            object oShowGrid = GetControlValue("gAddressesGrid");

            if (oShowGrid is GridState)
            {
                ((GridState)oShowGrid).Refresh(true);
                oResult = Page.AddCommand(new CmdModifyGrid("gAddressesGrid"));
            }
            else
            {
                //loaded inside dynamic applets - need to use control value collection to locate them
                IDictionaryEnumerator iEnum = VContext.ControlValues.GetEnumerator();
                if (iEnum != null)
                {
                    while (iEnum.MoveNext())
                    {
                        if (iEnum.Value is GridState)
                        {
                            GridState oGrid = iEnum.Value as GridState;
                            //Refreash the grid with data from the database
                            oGrid.Refresh(true);
                        }
                    }
                }
            }
            return oResult;
        }

        #region Parcel Functions

        /// <summary>
        /// On Add button Click on the parcel Grid
        /// </summary>
        /// <returns>Result</returns>
        public Result OnParcelAdd()
        {
            Result oResult = Result.Success;

            // For each row added to the parcel grid, the ParcelID cell's value loads a parcel by
            // ID. That parcel is wrapped in a case parcel and added to the application's parcels.
            // The grid is refreshed after each one, and the cell loop stops at that column.
            ICase oAPCase = (ICase)CompList.GetByID(m_CDRCASE);

            if (oAPCase != null)
            {
                GridState oParcelGrid = (GridState)GetControlValueContaining("gParcelsGrid");

                if (oParcelGrid != null)
                {
                    foreach (GridState.GridRow oGridRow in oParcelGrid.AddedRows)
                    {
                        IApplicationParcel oApplicationParcel = null;
                        foreach (GridState.GridCell oGridCell in oGridRow.Cells)
                        {
                            if (oGridCell.Column.ID == "ParcelID")
                            {
                                IApplicationParcelCollection oApplicationParcelCollection = oAPCase.Application.ApplicationParcels;

                                oApplicationParcel = (IApplicationParcel)NewComponent("Welririx.CDR.CaseParcel");
                                oApplicationParcel.Parcel.ParcelID = oGridCell.Value.ToString();
                                oApplicationParcel.Parcel.LoadByID();

                                oApplicationParcelCollection.Add(oApplicationParcel);


                                oParcelGrid.Refresh(true);
                                break;
                            }
                        }
                    }
                }

            }

            return oResult;
        }

        #endregion

    }
}
