using System;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;
using Welririx.Property;
using Welririx.CDR;
using Welririx.CDR.ApplicationDataSource.SubTabFactory;
using Welririx.CDR.ApplicationDataSource.TabFactory;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.UI.Controls.Tab;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Case Viewer Applet
	/// </summary>
	public partial class CaseViewerApplet : ApplicationViewerBaseApplet
	{
		#region Custom Button Events

		/// <summary>
		/// Handle Reverse Last Payment Request
		/// </summary>
		/// <returns>Result of operation</returns>
		public Result OnReverseLastPayment()
		{
			Result		nResult = Result.Success;
			int			nLastPaymentKey;
            bool        bReverse;
            bool        bVoid;
			ICase		oCase = (ICase)CompList.GetByID(m_CASE);

			// must have been looked up
			if ((object)oCase != null && oCase.CaseKey > 1)
			{
				// find the last payment
				nLastPaymentKey = GetLastPayment(oCase, out bReverse, out bVoid);
				if (nLastPaymentKey > 1)
				{
                    // Only a Paid last payment can be reversed. UpdateFees runs when the reverse
                    // applet returns.
                    if (bReverse)
                    {
                        nResult = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeReverseApplet", new EventDelegate(UpdateFees),
                            oCase.CaseKey, nLastPaymentKey);
                    }
                    else
                    {
                        nResult = DisplayMessage("ReversePaidStatusPaymentOnly");
                    }
				}
			}
			return nResult;
		}
		
		/// <summary>
		/// Returns the highest PaymentKey, or 0 when there are no payments. The flags describe only
		/// that payment. For example, keys 5 (Paid) and 9 (Awaiting) give 9 with bVoid true and
		/// bReverse false.
		/// </summary>
		private int GetLastPayment(ICase oCase, out bool bReverse, out bool bVoid)
		{
			int	nResult = 0;
			bReverse = false;
			bVoid = false;

            if ((object)oCase != null && oCase.Application.FeePayments != null)
            {
                // Find the highest value FeePaymentKey for the Code Enf case
                foreach (IFeePayment oFP in oCase.Application.FeePayments)
                {
                    // The comparison is strict, so for equal keys the first one enumerated keeps
                    // the flags.
                    if (nResult < oFP.PaymentKey)
                    {
                        nResult = oFP.PaymentKey;

                        if (oFP.PaymentStatus == PaymentStatus.Awaiting)
                        {
                            bVoid = true;
                        }
                        else
                        {
                            bVoid = false;
                        }
                        // A status other than Awaiting or Paid leaves both flags false, and both
                        // callers then show their message.
                        if (oFP.PaymentStatus == PaymentStatus.Paid)
                        {
                            bReverse = true;
                        }
                        else
                        {
                            bReverse = false;
                        }
                    }
                }
            }
			return nResult;
		}
		
		/// <summary>
		/// Void Last Payment
		/// </summary>
		/// <returns>Result of operation</returns>
		public Result OnVoidLastPayment()
		{
			Result		nResult = Result.Success;
			int			nLastPaymentKey;
			bool 		bReverse, bVoid;
			ICase		oCase = (ICase)CompList.GetByID(m_CASE);

			// must have been looked up
			if (oCase != null && oCase.CaseKey > 1)
			{
				// find the last payment
				nLastPaymentKey = GetLastPayment(oCase, out bReverse, out bVoid);
					
				// A key of 1 or less is treated as no payment found, and nothing happens.
				if (nLastPaymentKey > 1)
				{
					// make sure the payment may be voided
					if (bVoid)
					{
						// call void last payments
						nResult = VoidLastPayment(oCase, nLastPaymentKey);
					}
					else
					{
                        nResult = DisplayMessage("VoidAwaitingStatusPaymentOnly");
					}
				}
			}
			return nResult;
		}

		/// <summary>
		/// Void Last Payment
		/// </summary>
		/// <param name="oCase">Case component</param>
		/// <param name="nLastPaymentKey">Last Payment Key</param>
		/// <returns>Result of operation</returns>
		private Result VoidLastPayment(ICase oCase, int nLastPaymentKey)
		{
			Result		nResult = Result.Success;
			IFeePayment	oFeePayment = (IFeePayment)ServerApplication.NewComponent("Welririx.CDR.FeePayment", null, CurrentUser);

			if (oCase != null && oFeePayment != null)
			{
				// Only the key is set; the payment is not loaded before it is passed to
				// VoidPayment.
				oFeePayment.PaymentKey = nLastPaymentKey;
					
				// make sure the Fee holds a value
				if (oFeePayment.PaymentKey > 1)
				{
					// void the payment
					nResult = oCase.VoidPayment(oFeePayment);

					// The fee display is refreshed only when the void succeeded.
					if (nResult.IsSuccess)
					{
						// update the display
						UpdateFees(true);
					}
				}
			}
			return nResult;
		}
		#endregion

		#region Update/Delete Buttons

		/// <summary>
		/// Handle Change AP Info button
		/// </summary>
		public void OnChangeAPInfo()
		{
			ICase oCase = (ICase)CompList.GetByID(m_CASE);

			// must have been looked up
			if (oCase != null && oCase.CaseKey > 1)
			{
				// Every change applet reports back through OnCaseReload, which reloads the case
				// and redraws the viewer.
				CallChildApplet("Welririx.CDR.CodeEnforcement.CaseChangeAPInfoApplet", new EventDelegate(OnCaseReload),
					oCase.CaseKey);
			}
		}

		/// <summary>
		/// Handle Change Site/Property Info button
		/// </summary>
		public void OnChangeSitePropertyInfo()
		{
			ICase oCase = (ICase)CompList.GetByID(m_CASE);

			// must have been looked up
			if (oCase != null && oCase.CaseKey > 1)
			{
				CallChildApplet("Welririx.CDR.CodeEnforcement.CaseChangeSitePropertyApplet", new EventDelegate(OnCaseReload),
					oCase.CaseKey);
			}
		}

		/// <summary>
		/// Handle Change Contacts button
		/// </summary>
		public void OnChangeContacts()
		{
			ICase oCase = (ICase)CompList.GetByID(m_CASE);

			// must have been looked up
			if (oCase != null && oCase.CaseKey > 1)
			{
                // The extra "CASEVIEWER" argument is passed to the contacts applet along with the
                // case key.
                CallChildApplet("Welririx.CDR.CodeEnforcement.CaseChangeContactsApplet", new EventDelegate(OnCaseReload),
					oCase.CaseKey, "CASEVIEWER");
			}
		}
		
		/// <summary>
		/// Handle Change Status/State button
		/// </summary>
		public void OnChangeStatusState()
		{
			ICase oCase = (ICase)CompList.GetByID(m_CASE);

			// must have been looked up
			if (oCase != null && oCase.CaseKey > 1)
			{
				CallChildApplet("Welririx.CDR.CodeEnforcement.CaseChangeStatusStateApplet", new EventDelegate(OnCaseReload),
					oCase.CaseKey);
			}
		}
		
		/// <summary>
		/// Handle Contractor License button
		/// </summary>
		public void OnChangeContractorLicense()
		{
			ICase oCase = (ICase)CompList.GetByID(m_CASE);

			// must have been looked up
			if (oCase != null && oCase.CaseKey > 1)
			{
				CallChildApplet("Welririx.CDR.CodeEnforcement.CaseChangeContractorLicenseApplet", new EventDelegate(OnCaseReload),
					oCase.CaseKey);
			}
		}
		
		/// <summary>
		/// Handle Create Review button
		/// </summary>
		/// <returns>Result of operation</returns>
		public Result OnCreateReview()
		{
			Result	nResult = Result.Success;
			ICase	oCase = (ICase)CompList.GetByID(m_CASE);

			// must have been looked up
			if (oCase != null && oCase.CaseKey > 1)
			{
				// launch the create review request
				CallChildApplet("Welririx.CDR.CodeEnforcement.CreateCaseReviewApplet", new EventDelegate(OnCaseReload),
					oCase.CaseNumber);
			}
			return nResult;
		}
		
		/// <summary>
		/// Handle Zoom Request
		/// </summary>
		/// <returns>Result of operation</returns>
		public Result OnZoomReview()
		{
			Result			nResult = Result.Success;
			// Finds the grid by a partial id. The child applet receives whichever row is selected.
			GridState		gsGrid = (GridState)GetControlValueContaining("gReviews");

			if (gsGrid != null)
			{
				nResult = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseReviewViewerApplet", new EventDelegate(OnCaseReload),
					gsGrid.SelectedKey);
			}
			return nResult;
		}
		
		/// <summary>
		/// Handle Zoom Inspection Request
		/// </summary>
		/// <returns>Result of operation</returns>
		public Result OnZoomInspection()
		{
			Result			nResult = Result.Success;
			GridState		gsGrid = (GridState)GetControlValueContaining("gInspections");

			if (gsGrid != null)
			{
				nResult = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseInspectionViewerApplet", new EventDelegate(OnCaseReload),
					gsGrid.SelectedKey);
			}
			return nResult;
		}
		
		/// <summary>
		/// Handle Create Inspection button
		/// </summary>
		/// <returns>Result of operation</returns>
		public Result OnCreateInspection()
		{
			Result	nResult = Result.Success;
			ICase	oCase = (ICase)CompList.GetByID(m_CASE);

			// must have been looked up
			if (oCase != null && oCase.CaseKey > 1)
			{
				// launch the create inspection request
				CallChildApplet("Welririx.CDR.CodeEnforcement.CreateCaseInspectionApplet", new EventDelegate(OnCaseReload),
					oCase.CaseNumber);
			}
			return nResult;
		}

		/// <summary>
		/// Refresh the Hearing Grid
		/// </summary>
		/// <param name="oParams">Calling Parameters</param>
		/// <returns>Result of operation</returns>
		public Result RefreshHearingGrid(params object[] oParams)
		{
			// Hearing creation reloads the whole applet rather than a single grid.
			return ReloadApplication();
		}

		/// <summary>
		/// Handle Zoom Request
		/// </summary>
		/// <returns>Result of operation</returns>
		public Result OnZoomHearing()
		{
			Result			nResult = Result.Success;
			GridState		gsGrid = (GridState)GetControlValueContaining("gHearings");

			if (gsGrid != null)
			{
				nResult = this.CallChildApplet("Welririx.CDR.CodeEnforcement.HearingInfoViewerApplet", new EventDelegate(OnCaseReload),
					gsGrid.SelectedKey);
			}
			return nResult;
		}
		
		/// <summary>
		/// Handle Create Hearing button
		/// </summary>
		/// <returns>Result of operation</returns>
		public Result OnCreateHearing()
		{
			Result	nResult = Result.Success;
			ICase	oCase = (ICase)CompList.GetByID(m_CASE);

			// must have been looked up
			if (oCase != null && oCase.CaseKey > 1)
			{
				// launch the create hearing request
				nResult = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CreateHearingApplet", new EventDelegate(RefreshHearingGrid), 0,
					oCase.CaseKey);
			}
			return nResult;
		}
		#endregion

		#region Bind Bound Controls
		
		/// <summary>
		/// Handle Check Status Button
		/// </summary>
		/// <returns>Result of operation</returns>
		public Result OnCheckStatus()
		{
			Result	nResult = Result.Success;
			ICase	oCase = (ICase)CompList.GetByID(m_CASE);

			//must have been looked up
			if (oCase != null && oCase.CaseKey > 1)
			{
				nResult = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseCheckApplicationStatusApplet",
					new EventDelegate(OnCaseReload), true, oCase.CaseKey);
			}
			return nResult;
		}

		/// <summary>
		/// Handle Reload
		/// </summary>
		/// <param name="keys">new Case key</param>
		/// <returns>Result of operation</returns>
		public Result OnCaseReload(params object[] keys)
		{
			Result	nResult = Result.Success;
			ICase	oCase = (ICase)CompList.GetByID(m_CASE);

			// Children may return nothing, an int case key, or a bool. With no usable key, only
			// the plain reload below runs.
			if ((keys != null) && (keys.Length > 0) && (oCase != null) && (keys[0] != null))
			{
				// An int result is a case key. The case is pointed at it and its next state is
				// processed.
				if (keys[0] is Int32)
				{
					oCase.CaseKey = (Int32)keys[0];
					nResult = oCase.ProcessNextState();
				}

                // A single false result, or any count other than two, reloads the associated
                // properties. For example, (false) reloads them, but (false, x) does not.
                if ((keys.Length != 2) && (keys[0] is Boolean && ((Boolean)keys[0]) == false))
				{
					nResult += oCase.AssociatedProperties.Clear();
					oCase.AssociatedProperties.Case = oCase.CaseKey;
					nResult += oCase.AssociatedProperties.Load();
				}
			}

			// A failure above skips both the reload and the redisplay.
			if (nResult.IsSuccess && oCase != null)
			{
				// The key is saved before Clear and written back afterwards, so the reload targets
				// the same case whatever Clear does to it.
				Int32	nCaseKey = oCase.CaseKey;

				//Clear out the current value
				nResult = oCase.Clear();

				//Reset the search key and reload the case
				if (nResult.IsSuccess)
				{
					oCase.CaseKey = nCaseKey;
					nResult += oCase.LoadByKey();
				}
			}

			if (nResult.IsSuccess)
			{
				nResult = DisplayInfo();
			}
			return nResult;
		}
		
		/// <summary>
		/// Use to reload the contacts applet
		/// </summary>
		/// <returns>Result of operation</returns>
		private Result ReloadContactsApplet()
		{
			IContact oContact;
			Result	nResult = Result.Success;
			ICase	oCase = (ICase)CompList.GetByID(m_CASE);

			if (oCase != null)
			{
				// set the primary contact
				nResult = SetPrimaryContact();
				
				if (nResult.IsSuccess)
				{
					// load the primary contact read-only applet
					oContact = (IContact)CompList.GetByID(m_COMPID_PRIMARYCONTACT);

					if (oContact != null)
					{
						// Only child applets with the ContactInfoApplet moniker receive the
						// primary contact key.
						foreach (VisualDelegate vsd in ChildDelegates)
						{
							if (vsd.Moniker == "Welririx.Resources.ContactInfoApplet")
							{
								nResult += this.CallChildApplet(vsd, "LoadPrimaryKey", 
									oContact.ContactKey);
							}
						}
					}
				}
			}
			return nResult;
		}
		
		/// <summary>
		/// To Set the Primary Contact from the Contacts ArrayList
		/// </summary>
		/// <returns>Result of operation</returns>
		private Result SetPrimaryContact()
		{
			Result		nResult = Result.Success;
			ICase		oCase = (ICase)CompList.GetByID(m_CASE);
			IContact	oPrimaryContact = (IContact)CompList.GetByID(m_COMPID_PRIMARYCONTACT);
			IContact	oContact = (IContact)CompList.GetByID("Info");

			if (oCase != null && oPrimaryContact != null)
			{
				int nContactKey = 0;

				// set the primary contact
				foreach (Welririx.CDR.CodeEnforcement.ICaseContact caseContact in oCase.CaseContacts)
				{
					if (caseContact.IsPrimaryContact)
					{
						nContactKey = caseContact.Contact.ContactKey;
						break;
					}
				}
				// could only be one
				if (nContactKey != 0)
				{
					// set the primary contact component
					oPrimaryContact.ContactKey = nContactKey;
					nResult += oPrimaryContact.LoadByKey();
				}
				else
				{
					// With no primary contact, the component is cleared so that a previous case's
					// contact is not shown.
					nResult += oPrimaryContact.Clear();
				}

				if (nResult.IsSuccess)
				{
					// The primary contact is copied into the "Info" component that the page binds
					// to.
					nResult = oContact.CopyFrom(oPrimaryContact);
				}
			}
			else
			{
				// Raised when either the case or the primary contact component is missing from
				// CompList.
				nResult = new Result(this, 1L, ResultSeverity.Severe, "Components came from CompList as null.");
			}
			return nResult;
		}
		
		/// <summary>
		/// Handle PropertyInfoViewer Request
		/// </summary>
		/// <returns>Result of operation</returns>
		public Result OnPropertyInfoViewer()
		{
			Result	nResult = Result.Success;
            object nPropertyKey;
			ICase oCase = (ICase)CompList.GetByID(m_CASE);

			// must have been looked up
			if (oCase == null)
				return nResult;

			//must be loaded
			if (oCase.IsLoaded == false)
				oCase.LoadByKey();

			nPropertyKey = oCase.Property.PropertyKey;
		
			//make sure the propertykey is valid
			if (ParseKey(nPropertyKey) <= 1)
				return nResult;

            // The following sets us up to be able to return to the correct tab after zooming 
            VContext.Session[SessionPopupSource] = VContext.SourceID;

			nResult = this.CallChildApplet("Welririx.Property.PropertyViewerApplet", null, nPropertyKey);

			return nResult;
		}
		
		/// <summary>
		/// Handle ParcelInfoViewer Request
		/// </summary>
		/// <returns>Result of operation</returns>
		public Result OnParcelInfoViewer()
		{
			Result	nResult = Result.Success;
            object nParcelKey;
			ICase oCase = (ICase)CompList.GetByID(m_CASE);

			// must have been looked up
			if (oCase == null)
				return nResult;

			//must be loaded
			if (oCase.IsLoaded == false)
				oCase.LoadByKey();

			nParcelKey = oCase.Parcel.ParcelKey;
		
			//make sure the ParcelKey is valid
			if (ParseKey(nParcelKey) <= 1)
				return nResult;

            // The following sets us up to be able to return to the correct tab after zooming 
            VContext.Session[SessionPopupSource] = VContext.SourceID;

			nResult = this.CallChildApplet("Welririx.Property.ParcelViewerApplet", null, nParcelKey);

			return nResult;
		}
		
		/// <summary>
		/// Handle AddressInfoViewer Request
		/// </summary>
		/// <returns>Result of operation</returns>
		public Result OnAddressInfoViewer()
		{
			Result	nResult = Result.Success;
            int nAddressKey;
			ICase oCase = (ICase)CompList.GetByID(m_CASE);

			// must have been looked up
			if (oCase == null)
				return nResult;

			//must be loaded
			if (oCase.IsLoaded == false)
				oCase.LoadByKey();

			nAddressKey = oCase.Address.AddressKey;
		
			//make sure the AddressKey is valid
            if (nAddressKey <= 1)
				return nResult;

            // The following sets us up to be able to return to the correct tab after zooming 
            VContext.Session[SessionPopupSource] = VContext.SourceID;

			// The address viewer receives true as well as the key.
			nResult = this.CallChildApplet("Welririx.Property.AddressViewerApplet", null,
				nAddressKey, true);

			return nResult;
		}
		
		/// <summary>
		/// Parse the key to an int - key can come in several ways
		/// </summary>
		/// <param name="key">the key to parse</param>
		/// <returns>the integer value</returns>
		private static int ParseKey(object key)
		{
			int nResult;

			// Accepts a numeric string or a boxed int; "42" and 42 both give 42. Int32.Parse
			// throws on a non-numeric string.
			if (key.GetType() == typeof(String))
				nResult = Int32.Parse((String)key);
			else if (key.GetType() == typeof(Int32))
				nResult = (Int32)key;
			else
				nResult = (int)key;

			return nResult;
		}
		
		/// <summary>
		/// Update the groupbox title to have the number of results
		/// </summary>
		/// <param name="count">Count of results</param>
		/// <returns>Result of operation</returns>
		private Result SetSearchText(int count)
		{
			Result				nResult = Result.Success;
			String				sInfoText = null;

			//Get the search result count text
			nResult += LoadLocalString(ref sInfoText, "NumRecsFound");
			// The local string is used as a format with the count as argument {0}. A missing or
			// empty string is set as the title unformatted.
			if (sInfoText != null && sInfoText.Length > 0)
				sInfoText = String.Format(sInfoText, count);

			//Update the groupbox text 
			CmdSetGroupTitle oCmd = new CmdSetGroupTitle("GBSearch", sInfoText);
			nResult += Page.AddCommand(oCmd);
			return nResult;
		}

		
		/// <summary>
		/// Set the title of the GB to the given text
		/// </summary>
		/// <param name="sInfoText">what text to display in the info</param>
		/// <param name="bFromSwap">called from the SwapView event</param>
		/// <returns>Result of operation</returns>
		private Result SetBlankGBTitle(String sInfoText, bool bFromSwap)
		{
			Result			nResult = Result.Success;
			String			sCaseBlank;
			sCaseBlank = GetDecoratedName("labelNoAccess");

			// Outside a swap, a client command is sent to the GBInformationID recorded earlier.
			// During a swap the server control is set directly and its ClientID is recorded for
			// later commands.
			if (!bFromSwap)
			{
				CmdSetGroupTitle oCmd = new CmdSetGroupTitle(GBInformationID, sInfoText);
				
				//Update the groupbox text 
				Page.AddCommand(oCmd);
			}
			else
			{
				GroupBox oGB = (GroupBox)FindControl("GBInformation");

				if (oGB != null)
				{
					oGB.GroupBoxTitle = sInfoText;	
					GBInformationID = oGB.ClientID;	
				}
			}
			return nResult;
		}
		
		/// <summary>
		/// Disable or Enable the next and previous button
		/// </summary>
		/// <param name="Disable">To disable or enable</param>
		/// <returns>Result of operation</returns>
		private Result DisableNextAndPreviousButton(bool Disable)
		{
			Result nResult = Result.Success;
				
			nResult += Page.AddCommand(new CmdSetInternalButtonDisabled(m_CTRLID_NavBarID, m_CTRLID_Previous, Disable));
			nResult += Page.AddCommand(new CmdSetInternalButtonDisabled(m_CTRLID_NavBarID, m_CTRLID_Next, Disable));

			return nResult;
		}

		/// <summary>
		/// Set the title of the GB
		/// </summary>
		/// <param name="bFromInitialLoad">If called for the Initial Load event</param>
		/// <returns>Result of operation</returns>
		private Result SetViewerTitle(bool bFromInitialLoad)
		{
			Result	nResult = Result.Success;
			ICase oCode = (ICase)CompList.GetByID(m_CASE);

			if (oCode != null)
			{
				string sInfoText = null;
				
				nResult += LoadLocalString(ref sInfoText, "GBInfoTitle");
				if (sInfoText != null && sInfoText.Length > 0)
					sInfoText = String.Format(sInfoText, oCode.CaseNumber);

                // On initial load the server control exists and is set directly. Later calls send
                // a client command addressed through the header's decorated id.
                if (bFromInitialLoad)
                {
                    GroupBox oGB = (GroupBox)FindControl("GBInformation");

                    if (oGB != null)
                    {
                        oGB.GroupBoxTitle = sInfoText;
                        GBInformationID = oGB.ClientID;
                    }
                }
                else
                {
                    nResult += Page.AddCommand(new CmdSetGroupTitle(uccHeaderDecoratedID + "GBInformation", sInfoText));
                }
			}
			return nResult;
		}

		/// <summary>
		/// Update the grid if the Linked Locations Button has been pressed.
		/// </summary>
		/// <returns>Result of this operation.</returns>
		public Result OnReviewLinkedLocations()
		{
			Result nResult = Result.Success;
			nResult = RefreshLinkedLocations();
			nResult += RefreshAssociatedLocations();
			return nResult;
		}

		/// <summary>
		/// Refresh the Site Grid.
		/// </summary>
		/// <returns>Result of this operation.</returns>
		private Result RefreshAssociatedLocations()
		{
			Result nResult = Result.Success;
			GridState gReg = (GridState)GetControlValueContaining("grAssocProp");
			if (gReg != null)
				gReg.Refresh(true);
			
			return nResult;
		}

		/// <summary>
		/// Refresh the LinkedSite Grid.
		/// </summary>
		/// <returns>Result of this operation.</returns>
		private Result RefreshLinkedLocations()
		{
			Result nResult = Result.Success;
			GridState gReg = (GridState)GetControlValueContaining("grLinkSite");
			if (gReg != null)
				gReg.Refresh(true);

			return nResult;
		}

		/// <summary>
		/// SOP button click event handler.
		/// Function to fetch full definition for StandardOperatingProcedure,
		/// and display it to the user, using CaseViewerSOP.aspx.
		/// </summary>
		/// <returns>Result of operation</returns>
		public Result OpenSOP()
		{
			Result nResult = Result.Success;
			
			nResult = base.OpenWindow(PagePath + "/CaseViewerSOP.aspx", 600, 436);
			
			return nResult;
		}

		/// <summary>
		/// Function to reset and disable the Report button.
		/// </summary>
		/// <returns>Result of operation</returns>
		private Result SetReportButton()
		{
			return Page.AddCommand(new CmdSetInternalButtonDisabled("btReports", !HasViewAccess));
		}

		/// <summary>
		/// Function to reset and disable the Check Status button.
		/// </summary>
		/// <returns>Result of operation</returns>
		private Result SetCheckStatusButton()
		{
			return Page.AddCommand(new CmdSetInternalButtonDisabled("btnCheckStatus", !HasViewAccess));
		}

		/// <summary>
		/// Function to reset and disable the SOP button. 
		/// Should always be called when case has been loaded.
		/// </summary>
		/// <returns>Result of operation</returns>
		private Result SetSOPButton()
		{
			Result nResult = Result.Success;

			// Without view access the SOP button is always disabled.
			if (HasViewAccess == false)
				return Page.AddCommand(new CmdSetInternalButtonDisabled("btnInformation", true));
			
			ICase oCase = (ICase)CompList.GetByID("Case");
			if (oCase != null)
			{
				bool bNotUsed = true;
				string sProc = oCase.CaseType.StandardOperatingProcedure;
				// The button is enabled only when the case type has a non-blank procedure;
				// whitespace alone counts as blank.
				if ((sProc!=null)&&(sProc.Trim()!=""))
					bNotUsed = false;
				nResult += Page.AddCommand(new CmdSetInternalButtonDisabled("btnInformation", bNotUsed));
			}
			else
			{
				nResult = new Result(this, 1L, ResultSeverity.Severe, "CodeEnforcement Application is null in IntialLoad.");
			}

			return nResult;
		}

		/// <summary>
		/// Grid parameters for cell details.
		/// </summary>
		/// <param name="sBind">bind of cell</param>
		/// <param name="sGridName">grid name</param>
		/// <param name="nActionFlag">Action date flag</param>
		/// <returns>desired cell value</returns>
		private string GetGridCellData(String sBind, String sGridName, Int32 nActionFlag)
		{
			string sCellData = "";
			string sFullGridName = "";
			if (sGridName != null && sGridName.Length > 0 && sGridName != null)
			{
				sFullGridName = GetGridName(sGridName);
				if (sFullGridName.Length > 0)
				{
					GridState oGridState = GetControlValue(sFullGridName) as GridState;
					if (oGridState != null)
					{
						GridState.GridRowCollection aRows = null;
						// The action flag selects between added and updated rows. Any other flag
						// than m_nActionAdd reads the updated rows.
						if (nActionFlag == m_nActionAdd)
							aRows = oGridState.AddedRows;
						else
							aRows = oGridState.UpdatedRows;
					
						// Data is read only when exactly one row was added or updated; otherwise
						// "" is returned.
						if (aRows.Count == 1)
						{
							foreach (GridState.GridCell gc in aRows[0].Cells)
							{
								if (gc.Column.ID != null)
								{
									if (gc.Column.Bind.CompareTo(sBind) == 0)
									{
										// Appending "" turns a null cell value into "".
										sCellData = gc.Value + "";
										break;
									}
								}
							}
						}
					}
				}
			}
			return sCellData;
		}

		/// <summary>
		/// Get the full grid name from the parital name.
		/// </summary>
		/// <param name="sName">grid name</param>
		/// <returns>desired full grid name</returns>
		private String GetGridName(string sName)
		{
			// Control value keys carry a prefix, so the first key that ends with the short name is
			// returned, or "" when none does.
			string sFullGridName = "";
			string sBuff;
			IDictionaryEnumerator de = VContext.ControlValues.GetEnumerator();
			if (de != null)
			{
				while (de.MoveNext())
				{
					sBuff = de.Key.ToString();
					if (sBuff.EndsWith(sName))
					{
						sFullGridName = sBuff;
						break;
					}
				}
			}
			return sFullGridName;
		}//end GetGridName()

		/// <summary>
		/// Refresh grids.
		/// </summary>
		/// <returns>Result of operation</returns>
		private Result SetBoundDataUpdateForGrids()
		{
			Result	nResult = Result.Success;
			string sGridName;
			GridState oGridState;

			sGridName = GetGridName("grCodeEnforcements");
			oGridState = (GridState)GetControlValue(sGridName);
			if (oGridState != null)
				oGridState.Refresh(true);
			
			sGridName = GetGridName("gContacts");
			oGridState = (GridState)GetControlValue(sGridName);
			if (oGridState != null)
				oGridState.Refresh(true);

			sGridName = GetGridName("gInspections");
			oGridState = (GridState)GetControlValue(sGridName);
			if (oGridState != null)
				oGridState.Refresh(true);

			sGridName = GetGridName("gReviews");
			oGridState = (GridState)GetControlValue(sGridName);
			if (oGridState != null)
				oGridState.Refresh(true);

			sGridName = GetGridName("gConditions");
			oGridState = (GridState)GetControlValue(sGridName);
			if (oGridState != null)
				oGridState.Refresh(true);

			sGridName = GetGridName("gAddressesGrid");
			oGridState = (GridState)GetControlValue(sGridName);
			if (oGridState != null)
				oGridState.Refresh(true);

			sGridName = GetGridName("gParcelsGrid");
			oGridState = (GridState)GetControlValue(sGridName);
			if (oGridState != null)
				oGridState.Refresh(true);

			sGridName = GetGridName("gStatus");
			oGridState = (GridState)GetControlValue(sGridName);
			if (oGridState != null)
				oGridState.Refresh(true);

			// The fee grids are refreshed through their own helper.
			RefreshFeeGrids();

			sGridName = GetGridName("gContractorLicenses");
			oGridState = (GridState)GetControlValue(sGridName);
			if (oGridState != null)
				oGridState.Refresh(true);

			sGridName = GetGridName("gRequiredLicenses");
			oGridState = (GridState)GetControlValue(sGridName);
			if (oGridState != null)
				oGridState.Refresh(true);

			return nResult;
		}
		
		/// <summary>
		/// Use to display the client message held in the local string file
		/// </summary>
		/// <param name="sMsgID">The message id to look for</param>
		/// <returns>Result of operation.</returns>
		private Result DisplayMessage(string sMsgID)
		{
			Result nResult = Result.Success;
			string sShow = null;

			if(ServerApplication.Strings != null)
			{
				nResult = LoadLocalString(ref sShow, sMsgID);
			}
			// No message box appears when the strings are unavailable, the lookup failed, or the
			// text is empty.
			if(nResult.IsSuccess && sShow != null && sShow.Length > 0)
			{
				OpenMessageBox(sShow);
			}
			return nResult;
		}
		
		/// <summary>
		/// To reload the Address Applets
		/// </summary>
		/// <returns>Result of operation</returns>
		private Result ReloadAddressApplets()
		{
			Result	nResult = Result.Success;
			ICase	oCase = (ICase)CompList.GetByID(m_CASE);

			if (oCase != null)
			{
				foreach (VisualDelegate vsd in ChildDelegates)
				{
					if (vsd.Moniker == "Welririx.Property.AddressPrimaryReadOnlyApplet")
					{
						nResult += this.CallChildApplet(vsd, "LoadPrimaryKey", 
							oCase.Address.AddressKey);
					}
				}
			}
			return nResult;
		}

		/// <summary>
		/// To reload all the grids
		/// </summary>
		/// <returns>Result of operation</returns>
		private Result ReloadAllGrids()
		{
			Result nResult = Result.Success;
			GridState	gsGrid;
			// Every grid state in the control values is refreshed, not only those listed in
			// SetBoundDataUpdateForGrids.
			foreach (Object control in base.VContext.ControlValues.Values)
			{
				if (control is GridState)
				{
					gsGrid = (GridState)control;

					//Reload each of the grids
					gsGrid.Refresh(true);
				}
			}
			return nResult;
		}
		
		/// <summary>
		/// To Reload The Entire Applet
		/// </summary>
		/// <returns>Result of operation</returns>
		public Result ReloadApplication()
		{
			Result	nResult = Result.Success;
			ICase	oCase = (ICase)CompList.GetByID(m_CASE);

			if (oCase != null)
			{
                // Get the current Subtab (Specific Applet) of the Application Fees Tab
                string feeTabID = GetDecoratedName("tpApplicationFees");
                if (feeTabID != null)
                    CurrentFeesSubtab = GetControlValContaining<string>(GetDecoratedName("tpApplicationFees"));

				nResult = SetHeaderAreaText();
				// Set the Refresh flag for Code Enforcement
				nResult += SetBoundDataUpdateForGrids();

				// The case reload comes after the grids are flagged, so the refreshed grids bind
				// to fresh data.
				nResult += oCase.LoadByKey();
				
				if (nResult.IsSuccess)
				{
					nResult += ReloadAllGrids();
				}
                if (nResult.IsSuccess)
                {
                    // The child applets' result replaces the accumulated result.
                    nResult = ToChildApplets();
                }
            }
			return nResult;
		}

		/// <summary>
		/// This function is used to find a given Grid State object
		/// </summary>
		/// <param name="sGridID">The grid key</param>
		/// <returns>The grid state found, or null</returns>
		private GridState FindGridState(string sGridID)
		{
			// Matches the exact id or any key containing "_" plus the id. The type check is by
			// full name, so only an exact GridState is returned.
			string sFind = "_" + sGridID;
			
			IDictionaryEnumerator ide = VContext.ControlValues.GetEnumerator();
			while(ide.MoveNext())
			{
				if(ide.Key.ToString() == sGridID || ide.Key.ToString().IndexOf(sFind) != -1)
				{
					if(ide.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
					{
						return (GridState)ide.Value;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Display the information about the Case
		/// </summary>
		/// <returns>Result of operation</returns>
		private Result DisplayInfo()
		{
			Result	nResult = Result.Success;
			ICase	oCase = (ICase)CompList.GetByID(m_CASE);

			if (oCase != null)
			{
				// View access is checked against a right built from the case type and another
				// built from the status code. The result decides which views are swapped in below.
				HasViewAccess = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + oCase.CaseType.CaseType + "/Case/View Case/View Case",
					"CDR/Code Enforcement/Status Codes/Case/View Case/View/Status/" + oCase.CaseInfoStatus.Code);

				nResult += SetViewerTitle(false);
                SetNavBarButtonAccess().Assert();
				if (HasViewAccess)
				{
                    // Parent and child grid titles are set only when the applet is shown on a
                    // parent tab.
                    if (GetStateValue("BoolOnParentTab") != null && (bool)GetStateValue("BoolOnParentTab"))
                    {
                        nResult += SetParentChildGridTitles();
                    }

					nResult += RefreshServiceRequestList();
					nResult += SetPrimaryContact();
					nResult += SwapView("uccHeader", PagePath + "/CaseViewerHeader.ascx");
					nResult += SwapView("uccTabPages", PagePath + "/CaseViewerTabPages.ascx");

					if (nResult.IsSuccess)
					{
						nResult += SetHeaderAreaText();
					}
					// Records whether the full views were shown last.
					WasLastShown = true;
				}
				else
				{
					nResult += SwapView("uccHeader", PagePath + "/CaseApplicationViewerHeaderNo.ascx");
					nResult += SwapView("uccTabPages", PagePath + "/CaseBlank.ascx");
					WasLastShown = false;
				}
			}
			return nResult;
		}
		#endregion

		/// <summary>
		/// Handle next button within Information Viewer group box 
		/// </summary>
		/// <param name="val">Value being displayed</param>
		/// <param name="windowClosed">Boolean to determine if different applet loaded</param>
		public override Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			// The base call moves to the next record; DisplayInfo then redraws the viewer for the
			// new case.
			Result	nResult = base.InfoNextButtonClicked(val, windowClosed);

			// Update the display
			nResult += DisplayInfo();
			return nResult;
		}

		/// <summary>
		/// Handle previous button within Information Viewer group box 
		/// </summary>
		/// <param name="val">Value being displayed</param>
		/// <param name="windowClosed">Boolean to determine if different applet loaded</param>
		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			// The base call moves to the previous record; DisplayInfo then redraws the viewer for
			// the new case.
			Result	nResult = base.InfoPreviousButtonClicked(val, windowClosed);

			// Update the display
			nResult += DisplayInfo();
			return nResult;
		}
	}
}
