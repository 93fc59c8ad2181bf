/*
 * Drives the start of a code enforcement case as a wizard applet whose progress lives in applet
 * state values and in a component list that holds the case and its contacts under fixed IDs. Child
 * popups (address, contact and associated-property selection) are opened through CallChildApplet
 * with a callback. When a popup returns, or a child-applet validation finishes, Continue reads
 * ValidationType and replays the action that started the validation. Associated properties are
 * added, changed and deleted against the case's in-memory collection, or against the database once
 * the case exists. The grid is reloaded after each of these changes. The Home and Clear handlers
 * reset the shared state so a new case can start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Runtime;
using Welririx.Core.Search.ViewLayout;
using Welririx.Core.Search.Grid;
using Welririx.UI.Web.ViewLayout;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Search;
using Welririx.Property;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Building;
using Welririx.Edc;
using Welririx.Query;
using Welririx.Search;
using Welririx.Workflow;
using Welririx.EP.Searches;
using Welririx.Property.Searches;
using Welririx.CRM;
using Welririx.CRM.Component;
using Welririx.CRM.Searches;
using Welririx.Security;
using Welririx.Resource;
using Welririx.CRM.Applet;

namespace Welririx.CDR.CodeEnforcement
{		
	public partial class CreateCodeEnforcementApplet :  CDRStartApplicationAppletBase, ILocationBasedStartProcess
	{
		#region Start Permit Navigation Methods
		/// <summary>
		/// Clears the State information
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			// The base class clears its own state first. Each key below is independent, so their
			// order does not matter; keys held in fields or constants are cleared through the same
			// members used when they were saved, so the names match.
			base.CleanUpStateSettings();
			ClearStateValue("IsDetailTabClicked");
			ClearStateValue("SiteTabDecorator");
			ClearStateValue("ContactTabDecorator");
			ClearStateValue("TabPageState");
			ClearStateValue("PrimarySiteKey");
			ClearStateValue("LastSiteKey");
			ClearStateValue("NextTab");
			ClearStateValue("ValidateType");
			ClearStateValue("LastEnteredSite");			
			ClearStateValue("LastAPType");
			ClearStateValue("TabPageState");
			ClearStateValue(DATAMINERFLAG);
			ClearStateValue("SAVED");
			ClearStateValue("Contact_Options");
			ClearStateValue(m_PAGENAV);
			ClearStateValue(m_EditFlag);
			ClearStateValue("CurrentSwap");
			ClearStateValue("PrimarySite");
			ClearStateValue("FromServiceRequest");
			ClearStateValue("ServiceRequestNumber");
			ClearStateValue("IncidentNumber");
			ClearStateValue("m_strUnitID");
			ClearStateValue("CurrentCaseType");
			ClearStateValue("DetailCollection");
			ClearStateValue("iAddressKey");
			ClearStateValue("sParcelID");
			ClearStateValue("sPropertyID");
			ClearStateValue("isGroup");
			ClearStateValue("GroupAddPending");
			ClearStateValue("htPropKeys");
			ClearStateValue("PrimarySiteRequired");
			ClearStateValue("PrimarySiteNoShow");
			ClearStateValue("AssocSitesRequired");
			ClearStateValue("AssocSitesDisplayOnly");
			ClearStateValue("ContactRequired");
			ClearStateValue("CaseTypeKey");
			ClearStateValue(m_BULKADDGRIDFLAG);
			ClearStateValue("CurrentPrimarySwap");
			ClearStateValue("ContactConstraint");
			ClearStateValue("IsModalPopup");
            ClearStateValue(m_State_Selected_CaseType);
            ClearStateValue(m_CurrentTab);
            ClearStateValue(m_ValidationInProgress);
            ClearStateValue(m_PrimaryFromEntry);
            ClearStateValue(m_ReturnFromSummary);
            ClearStateValue(m_ValidationErrorList);
            ClearStateValue(m_CaseTypeChange);
            ClearStateValue(m_FinishTypeChangeTab);
            ClearStateValue("IsPopup");
	        ClearStateValue("HasAsset");
            ClearStateValue("Param");            
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Use this method to control pagenavigation pages
		/// </summary>
		/// <param name="sCurrentPageUrl"></param>
		private void AddCurrentPage(  string  sCurrentPageUrl )  
		{
			// Only pushes onto a stack that is already in state; if nothing is stored under
			// m_PAGENAV (for example after OnHomeClick sets it to null), the URL is silently
			// dropped.
			Stack pageNav = (Stack) GetStateValue( m_PAGENAV );
			if( pageNav != null )
				pageNav.Push( sCurrentPageUrl );
		}

		/// <summary>
		/// Used to Pop up the  url off of the stack
		/// </summary>
		/// <returns></returns>
		private  string GetPreviousPage()
		{
			// Removes the current page and returns the one beneath it without removing it. With
			// stack [A, B, C] and C on top, C is popped and "B" is returned, leaving B on top.
			// With one entry the stack ends empty and "" is returned; with no stack, "" is
			// returned and nothing changes.
			string sPreviousPageUrl = "";

			Stack pageNav = (Stack) GetStateValue( m_PAGENAV );
			if( pageNav != null )
			{
				if( pageNav.Count > 0 )
					pageNav.Pop();

				if( pageNav.Count > 0 )
					sPreviousPageUrl = (string) pageNav.Peek();
			}
			return sPreviousPageUrl; 
		}

		/// <summary>
		/// Returns Current page
		/// </summary>
		/// <returns></returns>
		private  string GetCurrentPage()
		{
			// Peeks without removing, so repeated calls return the same URL; "" when the stack is
			// missing or empty.
			string sCurrentPageUrl = "";

			Stack pageNav = (Stack) GetStateValue( m_PAGENAV );
			if( pageNav != null )
			{
				if( pageNav.Count > 0 )
					sCurrentPageUrl = (string) pageNav.Peek();
			}
			return sCurrentPageUrl; 
		}

		#endregion

		#region Code Enforcement specific methods
		/// <summary>
		/// Opens the code enforcement popup
		/// </summary>
		/// <returns></returns>
		public Result CodeEnforcementPopup()
		{
			Result rs = Result.Success;
            // The single true value is handed to PopupClosed when the popup applet returns.
            object[] eventProcParams = new object[1];
            eventProcParams[0] = true;            

            // Records the current source ID in session under SessionPopupSource before the child
            // applet is opened.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            rs = CallChildApplet("Welririx.CDR.CodeEnforcement.CodeEnforcementPopupApplet", new EventDelegate(PopupClosed), eventProcParams);
			return rs;
		}

		/// <summary>
		/// Builds a new detail collection from copies of the given details rather than storing the
		/// passed collection. Copying stops at the first failed CopyFrom or Add. The collection is
		/// saved to state as "DetailCollection" only when the final result is a success. Failure to
		/// create the collection returns code 5 without touching state.
		/// </summary>
		private Result CopyDetails(ICaseDetailCollection details)
		{
			Result result = Result.Success;
            ICaseDetailCollection detailCollection = (ICaseDetailCollection)NewComponent("Welririx.CDR.CodeEnforcement.CaseDetailCollection");
			if (detailCollection != null)
			{
                if (result.IsSuccess)
                {
                    foreach (ICaseDetail srcDetail in details)
                    {
                        ICaseDetail detail = (ICaseDetail)NewComponent("Welririx.CDR.CodeEnforcement.CaseDetail");
                        if (detail != null)
                        {
                            result = detail.CopyFrom(srcDetail, false, false);
                            if (!result.IsSuccess)
                                break;
                            result = detailCollection.Add(detail);
                            if (!result.IsSuccess)
                                break;
                        }
                        else
                        {
                            // A detail component that cannot be created yields a severe result
                            // with code 4.
                            result = new Result(4, ResultSeverity.Severe, DetailCreateErrorMsg);
                        }
                    }
                }
			}
			else
			{
				result = new Result(5, ResultSeverity.Severe, DetailCollectionCreateErrorMsg);
			}

			if (result.IsSuccess)
			{
				SaveStateValue("DetailCollection", detailCollection);
			}

			return result;
		}

        /// <summary>
        /// Clears the case, applicant and primary contact when each is present in the component
        /// list. The primary contact then has its type set back to Reporter, so a cleared form
        /// still starts with a reporter contact.
        /// </summary>
        private void ClearAllComponents()
        {
            ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
            ICaseContact appl = (Welririx.CDR.CodeEnforcement.ICaseContact)CompList.GetByID(m_APCASEAPL);
            Welririx.CDR.CodeEnforcement.ICaseContact primaryContact = (Welririx.CDR.CodeEnforcement.ICaseContact)CompList.GetByID(m_COMPID_PRIMARYCONTACT);

            if (oCase != null) oCase.Clear();
            if (appl != null) ((IReadOnlyComponent)appl).Clear();
            if (primaryContact != null)
            {
                primaryContact.Clear();
                primaryContact.ContactType = CaseContactType.Reporter;
            }
        }

        /// <summary>
        /// Checks to see if we have a license contact type and changes to UI accodingly
        /// </summary>
        /// <returns></returns>
        public Result OnSelectContactType()
        {
            // The dropdown value may come back either as a string or as a CaseContactType value,
            // so both forms are compared against LicensedContact. IsLicensed is pushed to the
            // contact applet as true or false in either case. If the contact applet is not found,
            // or the value is neither type, nothing is set. The method always returns Success.
            Result rs = Result.Success;
            bool isLicensed = false;
            VisualDelegate visualDelegate = FindChild("Welririx.Resources.ContactControlApplet");

            // make sure we found the applet
            if (visualDelegate != null)
            {
                // Get the Selected Value
                if ((GetControlValue(GetDecoratedName("ddbContactType")) is String))
                {
                    if (((string)GetControlValue(GetDecoratedName("ddbContactType"))) == CaseContactType.LicensedContact.ToString())
                    {
                        // It is a License, Change the UI
                        isLicensed = true;
                    }
                    SetDelegateProperty(visualDelegate, "IsLicensed", isLicensed);
                }
                else if ((GetControlValue(GetDecoratedName("ddbContactType")) is CaseContactType))
                {
                    if (((CaseContactType)GetControlValue(GetDecoratedName("ddbContactType"))) == CaseContactType.LicensedContact)
                    {
                        // It is a License, Change the UI
                        isLicensed = true;
                    }
                    SetDelegateProperty(visualDelegate, "IsLicensed", isLicensed);
                }
            }
            return rs;
        }

		//handle after a popup closes
		public Result Continue()
		{
            // Callback after a popup closes and after child validation completes. It first handles
            // the returning applet and then replays the pending action named by ValidationType.
            // Results from both parts are combined with +, so an error from either is returned.
            Result er = Result.Success;
            int addressKey;

            // See if the Address Applet was the one we are comming back from.
            if(VContext.SourceID.Contains("Welririx.Property.AddressFullApplet"))
            {
                // This value is overwritten by the out parameter of GetPrimaryKey.
                addressKey = 1;
                er = GetPrimaryKey("Welririx.Property.AddressFullApplet", out addressKey);
                // The site key joins PrimarySite and the address key; with PrimarySite "Address"
                // and key 42 it becomes "Address_42". A key different from LastSiteKey means a new
                // site was chosen, so DATAMINERFLAG is reset to false and LastSiteKey is updated.
                PrimarySiteKey = PrimarySite + "_" + addressKey.ToString(); 
                if (PrimarySiteKey != LastSiteKey)
                {
                    SaveStateValue(DATAMINERFLAG, false);
                    LastSiteKey = PrimarySiteKey;
                }
                er = er + OnAddressPopupClosed(addressKey);
            }
            // See if the Contact Applet was the one we are comming back from.
            else if(VContext.SourceID.Contains("Welririx.Resources.ContactControlApplet"))
            {
                // After the contact applet returns, the primary contact is set and then MakeKey
                // runs, in that order.
                er = SetPrimaryContact();
                MakeKey();
            }
            // Now we need to validate some more
            switch (ValidationType) // Validation returns to here after completion
            {
                // Do This when we are doing a Type Change
                case "TypeChange":
                    {
                        // we don't want to go back to the Details page, let them pick their own tab.                        
                        break;
                    }
                // If return from Validation with successful case, finish save process
                case "Save":
                    {
                        // Raises OnSaveClick through the event-procedure mechanism, as if the save
                        // button had been clicked, now that validation has passed.
                        er = er + Welririx.UI.Web.VisualApplet.CallEventProc(this.VContext, "OnSaveClick", null, null);
                        break;
                    }
                // Do this when we are doing a Tab Change
                case "Tab":
                    {
                        // Moves from the application info tab to the NextTab value stored before
                        // validation began.
                        er = er + SetCurrentTab("tpApplInfo", NextTab);
                        break;
                    }
                case "AddAssocProp":
                    {
                        // Re-enters the add handler, which validates again and then opens the
                        // selection popup.
                        er = er + OnAssocPropAdd();
                        break;
                    }
                case "ChangeAssocProp":
                    {
                        // Param holds the arguments saved by OnAssocPropChange, so the change
                        // resumes for the same associated property.
                        er = er + OnAssocPropChange(this.Param);
                        break;
                    }
            }
            return er;
        }
        public Result RefreshAssocPropGrid()
        {
            // The NoDataFound starting value is always replaced by the result of LoadSitesGrids.
            Result rs = Result.NoDataFound;
            rs = LoadSitesGrids();
            return rs;
        }
		/// <summary>
        /// Fills the associated properties of the case from its primary site
		/// </summary>
		/// <returns></returns>
	    public Result OnFillAssociatedProperties()
	    {
	        // "CHECKCONTINUECAMEFROM" is written before validation and cleared only when
	        // validation passes with a severity other than VeryHigh, so the marker stays set
	        // whenever validation stops the fill.
	        var result = Result.Success;

           SaveStateValue("CHECKCONTINUECAMEFROM", "OnFillAssociatedProperties");
	        result = ValidateChildApplets();
	        if((result.Severity != ResultSeverity.VeryHigh) && result.IsSuccess)
	        {
                ClearStateValue("CHECKCONTINUECAMEFROM");
                ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
                if (oCase != null)
                {
                    // Turns off AutoLoad on the associated properties and enables recursive
                    // collection processing before FillAssociatedProperties runs.
                    oCase.AssociatedProperties.AutoLoad = false;
                    oCase.ProcessCollectionsRecursively = true;
                    if (result.IsSuccess)
                        result = oCase.FillAssociatedProperties();
                }
	            if (result.IsSuccess)
                {
                    RefreshAssocPropGrid();
                }
                else if(result.Description.Equals("No primary sites found. Unable to load associated properties.") || result.Description.Equals("More than one primary site found. Unable to load associated properties."))
                {
                    OpenMessageBox(result.Description);
                    result = Result.Success;
                }
	        }
	        return result;
	    }

        /// <summary>
        /// Applies the grid's DeletedKeys to the case. CheckInDatabase decides the path: for a case
        /// already loaded from the database, each key is deleted through a new AssociatedProperty
        /// component and the collection is reloaded by CaseKey after every successful delete.
        /// Otherwise the keys are only removed from the in-memory collection. The returned result
        /// reflects the last delete attempted. The grid is refreshed on every path, including the
        /// message-box error paths.
        /// </summary>
        public Result OnAssocPropDelete()
        {
            Result rs = Result.Success;
            ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);

            if (oCase != null)
            {
                GridState gridState = (GridState)GetControlValue(GetDecoratedName("grAssocProp"));
                if (gridState != null)
                {
                    oCase.CheckInDatabase();

                    // Equivalent to oCase.IsLoaded.
                    bool found = oCase.IsLoaded ? true : false;

                    if (found)
                    {
                        foreach (int rowKey in gridState.DeletedKeys)
                        {
                            IAssociatedProperty appdRow = (Welririx.CDR.CodeEnforcement.IAssociatedProperty)NewComponent("Welririx.CDR.CodeEnforcement.AssociatedProperty");
                            appdRow.AssociatedPropertyKey = rowKey;
                            rs = appdRow.DeleteAssociatedProperty();
                            if (rs.IsSuccess)
                            {
                                oCase.AssociatedProperties.Clear();
                                oCase.AssociatedProperties.Case = oCase.CaseKey;
                                oCase.AssociatedProperties.Load();
                            }
                        }
                    }
						else
                        {
                            foreach (int rowKey in gridState.DeletedKeys)
                            {
                                oCase.AssociatedProperties.RemoveByKey(rowKey);
                            }
                        }
                }
                else
                {
                    OpenMessageBox("Could not get GridState.");
                }
            }
            else
            {
                OpenMessageBox("Could not get Case from CompList.");
            }
            RefreshAssocPropGrid();
            return rs;
        }
        /// <summary>
        /// Checks that the associated site is neither a duplicate nor the primary site
        /// </summary>
        /// <param name="oProp"></param>
        /// <returns></returns>
        private bool ValidateAssociatedSite(IAssociatedProperty oProp)
        {
            // Returns true only when the case is found, isAssocPropADuplicate reports NoDataFound,
            // and the site differs from the case's primary site of the same type. Address, parcel
            // and property compare by key alone. AssetGIS also requires equal floor and room keys
            // and equal linear measures after rounding to 4 decimals, so 12.34561 and 12.34564
            // both become 12.3456 and match. Site types not listed never count as primary. A
            // missing case returns false with no message.
            bool retVal = false;
            const string sAssocLinked = "AssocLinked";
            const string sAssocAsPrimary = "AssocAsPrimary";
            ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
            if (oCase != null)
            {
                if (oCase.isAssocPropADuplicate(oProp).IsNoDataFound)
                {
                    bool bPrime = false;
                    switch (oProp.Type)
                    {
                        case ApplicationSiteOption.Address:
                            {
                                if (oCase.Address.AddressKey == oProp.Address.AddressKey)
                                    bPrime = true;
                                break;
                            }
                        case ApplicationSiteOption.Parcel:
                            {
                                if (oCase.Parcel.ParcelKey == oProp.Parcel.ParcelKey)
                                    bPrime = true;
                                break;
                            }
                        case ApplicationSiteOption.Property:
                            {
                                if (oCase.Property.PropertyKey == oProp.Property.PropertyKey)
                                    bPrime = true;
                                break;
                            }
                        case ApplicationSiteOption.AssetGIS:
                            {
                                if (oCase.Asset.AssetKey == oProp.Asset.AssetKey && oCase.BuildingFloor.FloorDetailKey == oProp.BuildingFloor.FloorDetailKey && oCase.BuildingRoom.RoomDetailKey == oProp.BuildingRoom.RoomDetailKey && Math.Round(oCase.LinearFromFeet, 4) == Math.Round(oProp.LinearFromFeet, 4) && Math.Round(oCase.LinearFromMeters, 4) == Math.Round(oProp.LinearFromMeters, 4) && Math.Round(oCase.LinearToFeet, 4) == Math.Round(oProp.LinearToFeet, 4) && Math.Round(oCase.LinearToMeters, 4) == Math.Round(oProp.LinearToMeters, 4))
                                    bPrime = true;
                                break;
                            }
                    }
                    if (bPrime == false)
                        retVal = true;
                    else
                        OpenMessageBox(LoadLocalString(sAssocAsPrimary));
                }
                else
                    OpenMessageBox(LoadLocalString(sAssocLinked));
            }
            return retVal;
        }

        public Result OnAssocPropChange(params object[] obj)
        {
            ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
            Result rs = Result.Success;

            // ValidationType and Param are stored before validation so that Continue can call this
            // method again with the same arguments. obj[0] is used as the key of the associated
            // property to edit.
            ValidationType = "ChangeAssocProp";
            this.Param = obj;
            rs = ValidateChildApplets();

            // The popup opens only when validation succeeded and its severity is not VeryHigh.
            if (rs.IsSuccess)
            {
                if (rs.Severity != ResultSeverity.VeryHigh)
                {
                    if (oCase != null)
                    {
                        IAssociatedProperty myAssocProp = NewComponent<IAssociatedProperty>();
                        rs = oCase.AssociatedProperties.FindByKey(obj[0], ref myAssocProp);
                        // The popup receives a copy, so edits made there do not reach the
                        // collection entry until OnAssocChangeClosed accepts them.
                        IAssociatedProperty copyAssocProp = NewComponent<IAssociatedProperty>();
                        rs = rs + copyAssocProp.CopyFrom(myAssocProp);
                        rs = rs + CallChildApplet("Welririx.CDR.CodeEnforcement.CaseAssociatedPropertySelectApplet", new EventDelegate(OnAssocChangeClosed), copyAssocProp);
                    }
                }
            }
            return rs;
        }

        /// <summary>
        /// An empty argument list or a null property returns Success with no change. An accepted
        /// property replaces the entry with the same AssociatedPropertyKey by removing it and then
        /// adding the returned object. The grid is refreshed only on that path.
        /// </summary>
        public Result OnAssocChangeClosed(params object[] obj)
        {
            Result rs = Result.Success;

            if (obj.Length > 0)
            {
                IAssociatedProperty oProp = (IAssociatedProperty)obj[0];

                if (oProp != null)
                {
                    ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);

                    if ((oCase != null) && ValidateAssociatedSite(oProp))
                    {
                        IAssociatedProperty newAssocProp = NewComponent<IAssociatedProperty>();
                        rs = oCase.AssociatedProperties.RemoveByKey(oProp.AssociatedPropertyKey);
                        rs += oCase.AssociatedProperties.Add(oProp);
                        rs += RefreshAssocPropGrid();
                    }
                }
            }
            return rs;
        }

        /// <summary>
        /// Records "AddAssocProp" as the pending action before validation so that Continue can
        /// reopen the selection popup afterwards.
        /// </summary>
        public Result OnAssocPropAdd()
        {
            Result rs = Result.Success;
            // Show Case Associated Property Select Applet
            ValidationType = "AddAssocProp";
            rs = ValidateChildApplets();
            if (rs.IsSuccess)
            {
                if (rs.Severity != ResultSeverity.VeryHigh)
                {
                    rs = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseAssociatedPropertySelectApplet", new EventDelegate(OnAssocPopupClosed), null);
                }
            }
            return rs;
        }

        /// <summary>
        /// We need to Validate against the Case
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public Result OnAssocPopupClosed(params object[] obj)
        {
            // A selection is accepted only when the key matching its Type is greater than 1; a key
            // of 1 or less is treated as nothing chosen. Accepted sites get the collection's next
            // available key and are marked as not linked before the duplicate and primary checks.
            // The returned result comes from the grid refresh, not from Add.
            Result rs = Result.Success;

            if (obj.Length > 0)
            {
                IAssociatedProperty oProp = (IAssociatedProperty)obj[0];

                if (oProp != null)
                {
                    if ((oProp.Type == ApplicationSiteOption.Address && oProp.Address.AddressKey > 1) || (oProp.Type == ApplicationSiteOption.AssetGIS && oProp.Asset.AssetKey > 1) || (oProp.Type == ApplicationSiteOption.Parcel && oProp.Parcel.ParcelKey > 1) || (oProp.Type == ApplicationSiteOption.Property && oProp.Property.PropertyKey > 1))
                    {
                        ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);

                        if (oCase != null)
                        {
                            oProp.AssociatedPropertyKey = oCase.AssociatedProperties.NextAvailableKey;
                            oProp.isLinkedLocation = false;

                            if (ValidateAssociatedSite(oProp))
                            {
                                oCase.AssociatedProperties.Add(oProp);
                                rs = RefreshAssocPropGrid();
                            }
                        }
                    }
                }
            }
            return rs;
        }
        #endregion

		#region Event procedure methods

		/// <summary>
		/// Handles the status close by returning home
		/// </summary>
		public void OnAPStatusClose()
		{
			// Closing the status view follows the same path as the Home button.
			OnHomeClick();
		}

		public void OnHomeClick()
		{
			// The case is read before CompList is cleared so that it can still be passed to
			// CloseView. After m_PAGENAV is set to null, AddCurrentPage does nothing until a stack
			// is saved again. When a service request number is in state, the case and a service
			// request with that number are returned to the caller. A plain popup just closes.
			// Otherwise the applet returns to the home page.
			ICase oCase = CompList.GetByID(m_CDRCASE) as ICase;

			// clear the local component list
			if( CompList != null )
				CompList.Clear();            

			//Clear the pagenav stack
			SaveStateValue( m_PAGENAV, null );

			// Yields null both when the key is missing and when the stored value is not an int.
			int? iServiceRequestKey = GetStateValue( "ServiceRequestNumber" ) as int?;

			if( iServiceRequestKey != null )
			{
			    var serviceRequest = NewComponent("Welririx.CRM.ServiceRequest", CurrentUser) as IServiceRequest;
			    serviceRequest.ServiceRequestNumber = iServiceRequestKey.Value;

                bool? bIsModalPopup = GetStateValue("IsModalPopup") as bool?;
                // The modal close is used only when "IsModalPopup" holds true; a missing or
                // non-bool value falls back to the normal close.
                if (bIsModalPopup != null && (bool)bIsModalPopup)
                {
                    // hide the applet from a popup
                    CloseModalView(true, oCase, serviceRequest);
                }
                else
                {
                    // normal close.
                    CloseView(true, oCase, serviceRequest);
                }

				return;
			}
            if (IsPopup)
            {
                // close the view if the applet is in a popup
                CloseView();
                return;
            }

            // return to homepage
            ReturnToHomePage();
		}

		/// <summary>
		/// Sets the initial tab when the details tab is active
		/// </summary>
		/// <param name="oCase"></param>
        private Result SetActiveTab(ICase oCase)
        {
            // Acts only when the current tab is "tpgDetails". SetInitialTab runs when the case
            // type is empty, or when a type is set but HasStartDetails is false. Every other tab
            // is a no-op, and the result is always Success.
            Result rs = Result.Success;

            //Set Tab to have Control Visibility
            String ActiveTab = (String)GetStateValue(m_CurrentTab);
            switch (ActiveTab)
            {
                case "tpgDetails":
                    {
                        if ((oCase.CaseType.CaseType).Length > 0)
                        {
                            if (!(HasStartDetails(oCase)))
                                SetInitialTab(oCase); 
                        }
                        else
                        {
                            SetInitialTab(oCase); 
                        }
                        
                        break;
                    }
            }

            return rs; 
        }

	/// <summary>
	/// Use this to clear all wizard components. Used mainly by the Clear button.
	/// </summary>
	/// <returns></returns>
	public Result OnClearClick() 
	{
		// Resets the whole wizard to an empty case. A missing case, contact, or TabPageState
		// raises an exception that is shown in an error box and turned into Success, so the caller
		// carries on.
		Result rs = Result.Success;
		try
		{
            IsDetailTabClicked = false;
			ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
			ICaseContact appl = (ICaseContact)CompList.GetByID(m_APCASEAPL);
			ICaseContact primaryContact = (ICaseContact)CompList.GetByID(m_COMPID_PRIMARYCONTACT);
            ICaseDetailCollection detailCollection = (ICaseDetailCollection)GetStateValue("DetailCollection");

            SetControlValue(GetDecoratedName("EBCaseType"), "");

            rs = oCase.Clear();
            // After Clear, the case key is set to 1, the same value the site-key logic uses for no
            // selection.
            oCase.CaseKey = 1;
            rs = rs + oCase.ClearAgencyChildren();
            rs = rs + appl.Clear();
            rs = rs + primaryContact.Clear();
            primaryContact.ContactType = CaseContactType.Reporter;
            if (detailCollection != null)
            {
                rs = rs + detailCollection.Clear();
            }
            rs = rs + oCase.AssociatedSites.Clear();
            rs = rs + oCase.LinkedSites.Clear();
            rs = rs + oCase.CaseContacts.Clear();
            SaveStateValue(DATAMINERFLAG, false);
            SaveStateValue("CurrentCaseType", "");

            TabPageState tabPageState = (TabPageState)GetStateValue("TabPageState");
            // Tab reset runs after the components are cleared, so SetActiveTab sees an empty case
            // type and selects the initial tab.
            tabPageState.ResetTabPages();

            rs = rs + Page.AddCommand(new CmdShowTab(GetDecoratedName("tpApplInfo"), "Details", false));

            rs = rs + SetActiveTab(oCase);

            // Uses the same "PrimarySite_key" format as Continue with key 1. LastSiteKey is set
            // equal, so the next real address chosen is seen as a change.
            PrimarySiteKey = PrimarySite + "_1";
            LastSiteKey = PrimarySiteKey;
            SaveStateValue(DATAMINERFLAG, false);
            // Remove any asset control child applets

            ArrayList lstKeys = new ArrayList(); 
            // Asset control applet IDs are collected first and removed in a second loop, because
            // removing children inside the foreach over ChildDelegates would change that
            // collection while it is being enumerated.
            foreach (VisualDelegate oVD in ChildDelegates)
            {
                if (oVD.AppletID.Contains("Welririx.AssetManagement.AssetControl"))
                {
                    lstKeys.Add(oVD.AppletID); 
                }
            }
            
            foreach(string oKey in lstKeys)
            {
                RemoveChild(oKey); 
            }
            String sActiveTab = (String)GetStateValue(m_CurrentTab);
            // Site constraints are applied again only when the sites tab is the one showing.
            if (sActiveTab == "tpgApplSites")
            {
                ApplyConstraintOnSiteTab(); 
            }
            
            VisualDelegate visualDelegate = FindChild("Welririx.Resources.ContactControlApplet");
            if (visualDelegate != null)
            {
                rs = rs + CallChildApplet(visualDelegate, "LoadContact", 0);
            }
            // Contact constraints are applied with false whenever the contacts tab is not the
            // current tab.
            if ((String)GetStateValue(m_CurrentTab) != "tpgContacts")
            {
                ApplyConstraintOnContactTab(false); 
            }
            
            GridState grSite = (GridState)GetControlValContaining("gContactGrid");
            if (grSite != null)
            {
                grSite.Refresh(true);
            }

            ClearStateValue("LastEnteredSite");
            rs = rs + ClearAllSiteInformation();
            // Case-type change handling runs for the now-cleared case after the site information
            // has been cleared.
            CaseTypeChanged(oCase);

            VisualDelegate oVD2 = FindChild("Welririx.Component.Venue.VenueApplet`1");
            if (oVD2 != null)
            {
                SetDelegateProperty(oVD2, "Select", true); 
            }
         
            // The save button is disabled after clearing, since there is nothing to save yet.
            rs = rs + Page.AddCommand(new CmdSetActionButtonAttribute("btnSave", true, "enabled", "false"));

            PerformToWindow = true; 

        }
        catch (Exception e)
        {
            OpenErrorBox(e);
            rs = Result.Success;
        }
        return rs;
	}
		#endregion
	}
}
