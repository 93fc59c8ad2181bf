/*
 * Manages the site (address, parcel, property or asset) and the detail records of a code
 * enforcement case while it is being started. Every method reads the same case component from
 * CompList under m_CDRCASE, and the template setup under m_TEMPLATESETUP. The PrimarySite string
 * chooses which site components the case keeps and which info view is swapped in. PrimarySiteKey
 * and LastSiteKey are compared so that DATAMINERFLAG is reset only when the site actually changes.
 * The detail methods pick the detail types to show, then pair each page extension with a case
 * detail by position before swapping the extensions into uccDetailSwap.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Property;
using Welririx.AssetManagement;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.DetailPages;
using Welririx.CDR;

namespace Welririx.CDR.CodeEnforcement
{
	public partial class CreateCodeEnforcementApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
	{
		#region function callbacks
		//------------------------------------------------------------------------------------
		public Result NewAppSameInfo()
		{
			Result result = Result.Success;
			// A CaseKey of 1 or less is treated as no saved case, so nothing is started and
			// Success is returned.
			ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
			if (oCase != null && oCase.CaseKey > 1)
			{
				result = oCase.LoadByKey();
				if (result.IsSuccess && !result.IsNoDataFound)
				{
					// The FromServiceRequest state value chooses among three paths: start from a
					// service request, copy the case details, or pass the stored detail collection
					// unchanged when the flag is absent.
					if (GetStateValue("FromServiceRequest") != null)
					{
						bool FromServiceRequest = (bool)GetStateValue("FromServiceRequest");
						if (FromServiceRequest)
						{
							// The service request number from state is converted with
							// Converter.CastToInt and passed to a new instance of this same applet
							// along with the loaded case.
							int iServiceRequestKey = Converter.CastToInt(GetStateValue("ServiceRequestNumber"));
							result = CallChildApplet("Welririx.CDR.CodeEnforcement.CreateCodeEnforcementApplet", null, oCase, iServiceRequestKey);
						}
						else
						{
							//COPY CASE AND CASE EXTENSION
							ICaseDetailCollection oCaseDetailColl = (ICaseDetailCollection)NewComponent("Welririx.CDR.CodeEnforcement.CaseDetailCollection");
							// A detail collection saved in state replaces the newly created one,
							// so it is the stored collection that is cleared and refilled.
							if (GetStateValue("DetailCollection") != null)
							{
								oCaseDetailColl = (ICaseDetailCollection)GetStateValue("DetailCollection");
							}
							result += oCaseDetailColl.Clear();
							CopyEnhancedCompDetails oCopyDetails = new CopyEnhancedCompDetails(this);
							// Copies oCase.Details into the emptied collection, which is then
							// handed with the case to a new instance of this applet.
							result = oCopyDetails.CopyStartDetails<ICaseDetailTypeCollection>(oCaseDetailColl, oCase.Details, true);
							result = CallChildApplet("Welririx.CDR.CodeEnforcement.CreateCodeEnforcementApplet", null, IsPopup, oCase, oCaseDetailColl);
						}
					}
					else
					{
						ICaseDetailCollection oCaseDetailColl = (ICaseDetailCollection)NewComponent("Welririx.CDR.CodeEnforcement.CaseDetailCollection");
						if (GetStateValue("DetailCollection") != null)
						{
							oCaseDetailColl = (ICaseDetailCollection)GetStateValue("DetailCollection");
						}
						// Unlike the copy path, the collection here is passed as found, without
						// clearing or copying.
						result = CallChildApplet("Welririx.CDR.CodeEnforcement.CreateCodeEnforcementApplet", null, IsPopup, oCase, oCaseDetailColl);
					}
				}
			}
			return result;
		}
		//------------------------------------------------------------------------------------
		public void OnSelectSiteRule()
		{
			Result result = Result.Success;
			// PrimarySite comes from the site type dropdown; a value other than the four handled
			// below clears no site components.
			PrimarySite = (string)GetControlValue(GetDecoratedName("ddbSiteType"));
			ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
			if (oCase != null)
			{
				// The case keeps only the chosen site and clears the other three; for example,
				// choosing "parcel" keeps oCase.Parcel and clears Address, Property and Asset.
				result = ClearLinkedLocation();
				switch (PrimarySite)
				{
					case "property":
						oCase.Address.Clear();
						oCase.Parcel.Clear();
						oCase.Asset.Clear();
						break;
					case "parcel":
						PrimarySite = "parcel";
						oCase.Address.Clear();
						oCase.Property.Clear();
						oCase.Asset.Clear();
						break;
					case "address":
						oCase.Asset.Clear();
						oCase.Parcel.Clear();
						oCase.Property.Clear();
						break;
					case "asset":
						oCase.Parcel.Clear();
						oCase.Address.Clear();
						oCase.Property.Clear();
						break;
				}
				// Building floor and room are kept only for an asset site, so every other choice
				// also clears them.
				if (!string.Equals(PrimarySite, "asset"))
				{
					oCase.BuildingFloor.Clear();
					oCase.BuildingRoom.Clear();
				}
				// Child applets from the previous site view are removed: the full address applet,
				// and every child whose AppletID contains the asset control name.
				VisualDelegate delegCtl = FindChild("Welririx.Property.AddressFullApplet");
				if (delegCtl != null)
					RemoveChild(delegCtl.AppletID);


				// IDs are collected first and removed afterwards, so that ChildDelegates is not
				// changed while the foreach walks it.
				ArrayList oRemoveCtrl = new ArrayList();
				foreach (VisualDelegate childCtrl in ChildDelegates)
				{
					if (childCtrl.AppletID.Contains("Welririx.AssetManagement.AssetControl"))
					{
						oRemoveCtrl.Add(childCtrl.AppletID);
					}
				}
				foreach (object o in oRemoveCtrl)
				{
					RemoveChild((string)o);
				}

				TabPageState oState;

				result += RefreshPropertyOwners();

				// The tab state's site is flagged as not loaded before the sites tab is selected
				// again; a missing state object is skipped.
				oState = (TabPageState)GetStateValue("TabPageState");
				if (oState != null)
				{
					oState.SiteIsLoaded = false;
				}
				result += OnSelectSitesTab();
			}
			else
			{
				// Only this message is raised when the case is missing; results from the other
				// branch are not returned because the method is void.
				OpenMessageBox("Unable to get case Component from the CompList.");
			}
		}

		/// <summary>
		/// Swaps the site info view into SiteTabDecorator + "ctlInfo" according to PrimarySite. Any
		/// constraint other than None shows the site type dropdown, and the site's ID field is
		/// required only when the constraint is Mandatory. A None constraint shows the blank page
		/// and hides the dropdown.
		/// </summary>
		private Result SwapInfoControl(CDRConstraintsEnum constraint)
		{
			Result result = Result.Success;
			if (constraint != CDRConstraintsEnum.None)
			{
				VisualDelegate oChildApplet;
				AddressControl ccAddress;

				switch (PrimarySite)
				{
					case "address":
					// An unrecognised PrimarySite falls through to the address view.
					default:
						oChildApplet = FindChild("Welririx.Property.AddressFullApplet");
						if (oChildApplet != null)
							RemoveChild(oChildApplet.AppletID);
						result = SwapView(SiteTabDecorator + "ctlInfo", PagePath + "/CodeEnforcementInfoAddress.ascx");
						result += base.Page.AddCommand(new CmdSetMapDrawerID("mdAddressGIS", "CDR.CodeEnforcement.CreateCodeEnforcementApplet:" + "mdCreateCodeEnforcement-Address", CurrentUser));
						result += base.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"), "Visible", true));
						// For an address, the required flag is set directly on the control if it
						// is found; property and parcel set it through page commands instead.
						ccAddress = (AddressControl)FindControl(GetDecoratedName("uccAddress"));
						if (ccAddress != null)
							ccAddress.Required = (constraint == CDRConstraintsEnum.Mandatory);
						break;

					case "property":
						result = SwapView(SiteTabDecorator + "ctlInfo", PagePath + "/CodeEnforcementInfoProperty.ascx");
						result += base.Page.AddCommand(new CmdSetMapDrawerID("mdAddressGIS", "CDR.CodeEnforcement.CreateCodeEnforcementApplet:" + "mdCreateCodeEnforcement-Property", CurrentUser));
						result += base.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"), "Visible", true));
						result += base.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("hebPropertyID"), "Required", constraint == CDRConstraintsEnum.Mandatory));
						break;

					case "parcel":
						result = SwapView(SiteTabDecorator + "ctlInfo", PagePath + "/CodeEnforcementInfoParcel.ascx");
						result += base.Page.AddCommand(new CmdSetMapDrawerID("mdAddressGIS", "CDR.CodeEnforcement.CreateCodeEnforcementApplet:" + "mdCreateCodeEnforcement-Parcel", CurrentUser));
						result += base.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"), "Visible", true));
						result += base.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcelID"), "Required", constraint == CDRConstraintsEnum.Mandatory));
						break;

					case "asset":
						result = SwapView(SiteTabDecorator + "ctlInfo", PagePath + "/InfoAsset.ascx");
						result += base.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"), "Visible", true));

						// The asset view sets no map drawer ID; its required flag is set on the
						// asset control only if that control is found.
						AssetControl oCtrlAsset = (AssetControl)FindControl(GetDecoratedName("AssetControl1"));
						if (oCtrlAsset != null)
						{
							oCtrlAsset.AssetRequired = (constraint == CDRConstraintsEnum.Mandatory);
						}
						break;
				}
			}
			else
			{
				result += SwapView(SiteTabDecorator + "ctlInfo", PagePath + "/CaseDetailBlankPage.ascx");
				result += base.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"), "Visible", false));
			}

			return result;
		}

		/// <summary>
		/// Writes the template's site option into propType as a lowercase site name. If the
		/// template setup is missing, or its option matches none of the four, propType keeps its
		/// incoming value. Always returns Success.
		/// </summary>
		private Result SetPrimarySite(ref string propType)
		{
			Result result = Result.Success;
			ITemplateSetup var_template_setup = (ITemplateSetup)CompList.GetByID(m_TEMPLATESETUP);
			if (var_template_setup != null)
			{
				if (var_template_setup.PropertyOption == ApplicationSiteOption.Address)
				{
					propType = "address";
				}
				else if (var_template_setup.PropertyOption == ApplicationSiteOption.Parcel)
				{
					propType = "parcel";
				}
				else if (var_template_setup.PropertyOption == ApplicationSiteOption.Property)
				{
					propType = "property";
				}
				else if (var_template_setup.PropertyOption == ApplicationSiteOption.Asset)
				{
					propType = "asset";
				}
			}

			return result;
		}
		/// <summary>
		/// Picks the first site whose key is above 1, in the order address, parcel, property,
		/// asset; asset is picked only when HasAsset is set. For example, with AddressKey 1 and
		/// ParcelKey 57 the result is PrimarySite "parcel" and PrimarySiteKey "parcel_57".
		/// </summary>
		private Result SetInitPrimarySite(ICase oCase)
		{
			Result result = Result.Success;
			//WHEN LOADING A CASE from start case which the case hasn't been saved or from a listing search
			SiteStruct site = new SiteStruct();

			//sites scenarios
			if (oCase.Address.AddressKey > 1)
			{
				PrimarySite = "address";
				PrimarySiteKey = PrimarySite + "_" + oCase.Address.AddressKey;
				site.SiteOption = ApplicationSiteOption.Address;
				site.Key = oCase.Address.AddressKey;
			}
			else if (oCase.Parcel.ParcelKey > 1)
			{
				PrimarySite = "parcel";
				PrimarySiteKey = PrimarySite + "_" + oCase.Parcel.ParcelKey;
				site.SiteOption = ApplicationSiteOption.Parcel;
				site.Key = oCase.Parcel.ParcelKey; ;
			}
			else if (oCase.Property.PropertyKey > 1)
			{
				PrimarySite = "property";
				PrimarySiteKey = PrimarySite + "_" + oCase.Property.PropertyKey;
				site.SiteOption = ApplicationSiteOption.Property;
				site.Key = oCase.Property.PropertyKey;
			}
			else if (oCase.Asset.AssetKey > 1 && HasAsset)
			{
				PrimarySite = "asset";
				PrimarySiteKey = PrimarySite + "_" + oCase.Asset.AssetKey;
				site.SiteOption = ApplicationSiteOption.Asset;
				site.Key = oCase.Asset.AssetKey;
			}
			else
			{
				// When the case has no site, the template option picks the type, defaulting to
				// address, and the key suffix is "1".
				ITemplateSetup templateSetup = CompList.GetById<ITemplateSetup>(m_TEMPLATESETUP);
				PrimarySite = "address";
				if (templateSetup.PropertyOption == ApplicationSiteOption.Address)
				{
					PrimarySite = "address";
				}
				else if (templateSetup.PropertyOption == ApplicationSiteOption.Parcel)
				{
					PrimarySite = "parcel";
				}
				else if (templateSetup.PropertyOption == ApplicationSiteOption.Property)
				{
					PrimarySite = "property";
				}
				else if (templateSetup.PropertyOption == ApplicationSiteOption.Asset)
				{
					PrimarySite = "asset";
				}
				PrimarySiteKey = PrimarySite + "_" + "1";
			}

			// LastSiteKey is synced so that later ID changes compare against it; LastEnteredSite
			// is stored only for a real site key, and otherwise its state is cleared.
			LastSiteKey = PrimarySiteKey;
			if (site.Key > 1)
			{
				LastEnteredSite = site;
			}
			else
			{
				ClearStateValue("LastEnteredSite");
			}

			return result;
		}

		public Result PropertyIDPopupSearch()
		{
			Result result = Result.Success;

			// PropertyIDPopupClosed is registered as the callback that runs when the search popup
			// closes.
			result = CallChildApplet("Welririx.CDR.PropertySearchPopupApplet", new EventDelegate(PropertyIDPopupClosed), true);

			return result;
		}

		public Result PropertyIDPopupClosed(params object[] val)
		{
			Result result = Result.Success;
			ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
			// The property key is reset to 1 first, so a popup closed with no value, an empty
			// array or the text "null" leaves the case without a property.
			oCase.Property.PropertyKey = 1;
			if (val != null && val.Length > 0 && val[0].ToString() != "null")
			{
				// The grid state's SelectedKey is cast to int; only keys above 1 are loaded. Each
				// following step runs only if the one before it succeeded.
				int selectedPropertyKey = (int)((GridState)val[0]).SelectedKey;

				if (selectedPropertyKey > 1)
				{
					oCase.Property.PropertyKey = selectedPropertyKey;
					result = oCase.Property.LoadByKey();

					if (result.IsSuccess && !result.IsNoDataFound)
					{
						result = FillLinkedLocation(ApplicationSiteOption.Property, selectedPropertyKey);
						if (result.IsSuccess)
						{
							result = LoadSitesGrids();
						}
					}
				}
			}

			return result;
		}

		//on property or parcel id change rule
		public Result OnPropertyIDChanged()
		{
			// There are three outcomes. A found ID sets the property key, fills the linked
			// location and reloads the grids. A non-blank unknown ID sets a validation message and
			// returns without changing the case. A blank ID clears the property and refills the
			// linked location.
			Result result = Result.Success;
			string propertyID = (string)GetControlValueContaining("hebPropertyID");
			IPropertyInformation oPropertyInfo = (IPropertyInformation)ServerApplication.NewComponent("Welririx.Property.PropertyInformation", null, CurrentUser);
			oPropertyInfo.PropertyID = propertyID;
			result = (oPropertyInfo).LoadByID();
			if (result.IsSuccess && !result.IsNoDataFound)
			{
				ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
				oCase.Property.PropertyKey = 1;
				if (oPropertyInfo.PropertyKey > 1)
				{
					oCase.Property.PropertyKey = oPropertyInfo.PropertyKey;
				}
				PrimaryFromEntry = true;

				result = FillLinkedLocation(ApplicationSiteOption.Property, oPropertyInfo.PropertyKey);

				if (result.IsSuccess)
				{
					result = LoadSitesGrids();
				}

				//Check the site change to remove data miner wait
				PrimarySiteKey = PrimarySite + "_" + oPropertyInfo.PropertyKey;
				// With PrimarySite "property" and key 1042, PrimarySiteKey is "property_1042";
				// re-entering the same ID matches LastSiteKey, so DATAMINERFLAG is left untouched.
				if (PrimarySiteKey != LastSiteKey)
				{
					SaveStateValue(DATAMINERFLAG, false);
					LastSiteKey = PrimarySiteKey;
				}
			}
			else if (result.IsSuccess)
			{
				// This branch is reached when the load succeeded but found no data; a failed load
				// skips both branches and returns the failed result.
				if (propertyID.Trim() != "")
				{
					SetValidationMessage(GetDecoratedName("hebPropertyID"), propertyID + " is an invalid value for Property");
					result = SetSingleControlValidationMessage(GetDecoratedName("hebPropertyID"));
					return result;
				}

				ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
				if (oCase != null)
				{
					oCase.Property.Clear();
				}

				result = FillLinkedLocation(ApplicationSiteOption.Property, oPropertyInfo.PropertyKey);

				//Check the site change to remove data miner wait
				PrimarySiteKey = PrimarySite + "_" + oPropertyInfo.PropertyKey;
				if (PrimarySiteKey != LastSiteKey)
				{
					SaveStateValue(DATAMINERFLAG, false);
					LastSiteKey = PrimarySiteKey;
				}
			}

			return result;
		}

		public Result OnParcelIDChanged()
		{
			// Works the same way as OnPropertyIDChanged, but for the parcel ID field, the case's
			// Parcel and ApplicationSiteOption.Parcel.
			Result result = Result.Success;
			string parcelID = (string)GetControlValueContaining("ebParcelID");
			IParcel oParcel = (IParcel)ServerApplication.NewComponent("Welririx.Property.Parcel", null, CurrentUser);
			oParcel.ParcelID = parcelID;
			result = oParcel.LoadByID();
			if (result.IsSuccess && !result.IsNoDataFound)
			{
				ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
				oCase.Parcel.ParcelKey = 1;
				if (oParcel.ParcelKey > 1)
				{
					oCase.Parcel.ParcelKey = oParcel.ParcelKey;
				}
				PrimaryFromEntry = true;
				result = FillLinkedLocation(ApplicationSiteOption.Parcel, oParcel.ParcelKey);
				if (result.IsSuccess)
				{
					result = LoadSitesGrids();
				}

				//Check the site change to remove data miner wait
				PrimarySiteKey = PrimarySite + "_" + oParcel.ParcelKey;
				if (PrimarySiteKey != LastSiteKey)
				{
					SaveStateValue(DATAMINERFLAG, false);
					LastSiteKey = PrimarySiteKey;
				}
			}
			else if (result.IsSuccess)
			{
				// A non-blank parcel ID that finds no record only sets a validation message and
				// returns early, leaving the case's parcel as it was.
				if (parcelID.Trim() != "")
				{
					SetValidationMessage(GetDecoratedName("ebParcelID"), parcelID + " is an invalid value for Parcel");
					result = SetSingleControlValidationMessage(GetDecoratedName("ebParcelID"));
					return result;
				}

				ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);
				if (oCase != null)
				{
					oCase.Parcel.Clear();
				}

				result = FillLinkedLocation(ApplicationSiteOption.Parcel, oParcel.ParcelKey);


				//Check the site change to remove data miner wait
				PrimarySiteKey = PrimarySite + "_" + oParcel.ParcelKey;
				if (PrimarySiteKey != LastSiteKey)
				{
					SaveStateValue(DATAMINERFLAG, false);
					LastSiteKey = PrimarySiteKey;
				}
			}

			return result;
		}

		/// <summary>
		/// Walks the case details in display order. Each detail shown at start with a non-empty
		/// ClassName adds its class name and itself to two parallel lists. Extension i then gets
		/// detail i as its parent, so the pairing holds only when the returned collection matches
		/// oStateIdList in order and count.
		/// </summary>
		public Result AddAgencyDetailRecords()
		{

			Result result = Result.Success;

			AgencyPageExtensionColl oAgencyPageExtnColl = null;

			ArrayList oStateIdList = new ArrayList();

			ArrayList oCaseDetailList = new ArrayList();

			ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);

			if (oCase != null)
			{
				Boolean bPageExtensionFound = false;

				oCaseDetailList = new ArrayList();

				ICaseDetailCollection oCaseDetailColl;

				result = oCase.Details.GetSortedListByDisplayOrder(out oCaseDetailColl);

				if (result.IsSuccess && oCaseDetailColl != null)
				{
					//iterate thru the case type detail 
					foreach (ICaseDetail oCaseDetail in oCaseDetailColl)
					{
						if (oCaseDetail.CaseDetailType.IsShownInStartCase && oCaseDetail.CaseDetailType.ClassName.Length > 0)
						{
							oStateIdList.Add(oCaseDetail.CaseDetailType.ClassName);
							oCaseDetailList.Add(oCaseDetail);
							bPageExtensionFound = true;
						}
					}
					if (bPageExtensionFound)
					{
						result = ServerApplication.GetPageExtensionCollection(oStateIdList, out oAgencyPageExtnColl);
						if (result.IsSuccess && oAgencyPageExtnColl != null)
						{
							int iCollectionIndex = 0;
							foreach (AgencyPageExtension oPExt in oAgencyPageExtnColl)
							{
								oPExt.ParentComponent = (IComponent)oCaseDetailList[iCollectionIndex++];
							}
							result += ServerControlUtils.SwapPageExtension(oAgencyPageExtnColl, VContext, GetDecoratedName("uccDetailSwap"), out CmdSwapAgencyView cmdSwap);
						}
					}
				}
			}
			else
			{
				// A missing case yields an error Result with code 6 instead of Success.
				result = new Result(this, 6, ResultSeverity.Error, "Case missing from component list");
			}

			return result;
		}

		public Result ReloadAgencyDetailRecords(bool bFirstLoadedFromRuleSwp)
		{

			Result result = Result.Success;

			ICase oCase = (ICase)CompList.GetByID(m_CDRCASE);

			if (oCase != null)
			{
				AgencyPageExtensionColl oAgencyPageExtnColl = null;

				ArrayList oStateIdList = new ArrayList();

				ArrayList oCaseDetailList = new ArrayList();

				bool bPageExtensionFound = false;

				object o = null;

				ICaseDetailTypeCollection detailTypes = (ICaseDetailTypeCollection)this.NewComponent("Welririx.CDR.CodeEnforcement.CaseDetailTypeCollection");
				// A detail type qualifies when it is shown at start, its add-on process state is
				// initial or has a blank code, it is effective, and it has either no condition
				// formula (HandlerKey of 1 or less) or a formula that returns a bool true. A
				// failed call or a non-bool result counts as false.
				foreach (ICaseDetailType detailType in oCase.CaseType.CaseDetailTypes)
				{
					if (detailType.IsShownInStartCase)
					{
						if (detailType.AddOnProcessState.IsInitialProcessState || detailType.AddOnProcessState.Code.Trim() == "")
						{
							if (detailType.IsEffective)
							{
								if (detailType.AddOnConditionFormula.HandlerKey > 1)
								{
									bool bCondition = false;
									// The handler receives the case as its only argument and
									// writes its answer into o by reference.
									result = ServerApplication.InvokeSpecificEvent(detailType.AddOnConditionFormula.HandlerKey,
													CurrentUser.UserInfo, ref o, new object[] { oCase });
									if (result.IsSuccess && o != null && o.GetType() == typeof(bool))
									{
										bCondition = (bool)o;
									}

									if (bCondition)
										detailTypes.Add(detailType);
								}
								else
								{
									detailTypes.Add(detailType);
								}
							}
						}
					}
				}

				bool bUpdated = false;

				// The sync stage runs only if result is still successful after the type scan.
				if (result.IsSuccess)
				{
					foreach (ICaseDetailType detailType in detailTypes)
					{
						// A new empty detail is added for each qualifying type the case lacks; the
						// loop stops at the first failed Add.
						bool bCreateNew = true;
						foreach (ICaseDetail detail in oCase.Details)
						{
							if (detail.CaseDetailType.CaseDetailTypeKey == detailType.CaseDetailTypeKey)
							{
								bCreateNew = false;
								break;
							}
						}

						//Insert new empty detail
						if (bCreateNew)
						{
							ICaseDetail detail = (ICaseDetail)this.NewComponent("Welririx.CDR.CodeEnforcement.CaseDetail");
							if (detail != null)
							{
								detail.Case = oCase;
								detail.CaseDetailType.CaseDetailTypeKey = detailType.CaseDetailTypeKey;
								if (result.IsSuccess)
								{
									result = oCase.Details.Add(detail);
								}
								if (result.HasFailed)
								{
									break;
								}
								bUpdated = true;
							}
						}
					}

					//Rearrange keys
					if (!bFirstLoadedFromRuleSwp)
					{
						// When not first loaded from a rule swap, the details are renumbered in
						// enumeration order starting at 2; for example, three details get keys 2,
						// 3 and 4.
						int idCount = 1;
						foreach (ICaseDetail detail in oCase.Details)
						{
							idCount++;
							detail.CaseDetailKey = idCount;
						}
					}

					//Cleanup redundant empty detail
					ArrayList removeList = new ArrayList();
					foreach (ICaseDetail detail in oCase.Details)
					{
						bool bRedundant = true;
						foreach (ICaseDetailType detailType in detailTypes)
						{
							if (detail.CaseDetailType.CaseDetailTypeKey == detailType.CaseDetailTypeKey)
							{
								bRedundant = false;
								break;
							}
						}

						if (bRedundant)
						{
							bUpdated = true;
							removeList.Add(detail.CaseDetailKey);
						}
					}
					foreach (object key in removeList)
					{
						if (key is int)
						{
							int removeKey = Converter.CastToInt(key);
							oCase.Details.RemoveByKey(removeKey);
						}
					}

					//if any detail type changes are found, reload the case detail swap tab
					if (bUpdated || bFirstLoadedFromRuleSwp)
					{
						// The details tab is refilled only on a later reload. On a first load from
						// a rule swap, only the swap controls are refreshed.
						if (!bFirstLoadedFromRuleSwp)
						{
							result = FillTab(GetDecoratedName("tpApplInfo"), "tpgDetails", PagePath + "/StartCaseDetailsTab.ascx");
						}

						//Refresh the case swap controls
						ArrayList beanList = new ArrayList();
						result = oCase.Details.GetSortedListByDisplayOrder(out ICaseDetailCollection oCaseDetailColl);
						if (result.IsSuccess && oCaseDetailColl != null)
						{
							//iterate thru the case type detail 
							foreach (ICaseDetail oCaseDetail in oCaseDetailColl)
							{
								if (oCaseDetail.CaseDetailType.IsShownInStartCase && oCaseDetail.CaseDetailType.ClassName.Length > 0)
								{
									oStateIdList.Add(oCaseDetail.CaseDetailType.ClassName);
									beanList.Add(oCaseDetail);
									bPageExtensionFound = true;
								}
							}
							if (bPageExtensionFound)
							{
								result = ServerApplication.GetPageExtensionCollection(oStateIdList, out oAgencyPageExtnColl);
								if (oAgencyPageExtnColl != null && result.IsSuccess)
								{
									int iCollectionIndex = 0;
									foreach (AgencyPageExtension oPExt in oAgencyPageExtnColl)
									{
										// Uses the same positional pairing of extensions to
										// details as AddAgencyDetailRecords, here against
										// beanList.
										oPExt.ParentComponent = (IComponent)beanList[iCollectionIndex++];
									}
									result += ServerControlUtils.SwapPageExtension(oAgencyPageExtnColl, VContext, GetDecoratedName("uccDetailSwap"), out CmdSwapAgencyView cmdSwap);
								}
							}
						}
					}
				}
			}
			else
			{
				// As in AddAgencyDetailRecords, a missing case returns an error Result with code
				// 6.
				result = new Result(this, 6, ResultSeverity.Error, "Case missing from component list");
			}
			return result;
		}
		#endregion function callbacks

	}
}
