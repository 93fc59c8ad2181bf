/*
 * Runs the start-case screen for code enforcement cases. The InitView overloads set up state such
 * as the primary site, the popup flag, the pending group locations and the primary contact, and
 * then open StartCase.aspx in a window or as the view page. The ApplyConstraintOn... methods read
 * per-case-type settings through GetConstraintSetting, and use them to show, hide, require or
 * restrict controls and child applets. InitLoadDisplayAfterSave marks the view clean and ties the
 * case number, the zoom button and the pay-fee links to the user's access rights. The "isGroup"
 * and "htPropKeys" state values written by the property-list overload are read back there to
 * report how many locations are still pending.
 */
using System;
using System.Collections;
using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Property;
using Welririx.AssetManagement;
using CDRAddressControl;

namespace Welririx.CDR.CodeEnforcement {
	/// <summary>
	/// Implements component control.
	///	<br/>
	/// Component Name: Case
	/// </summary>
	public partial class CreateCodeEnforcementApplet: CDRStartApplicationAppletBase, ILocationBasedStartProcess {
		#region Private Methods

		/// <summary>
		/// Any exception thrown in the body is caught and returned as a Result with code -1 and
		/// Error severity, so callers must check the Result rather than expect an exception.
		/// </summary>
		private Result InitLoadDisplayAfterSave() {
			Result result = Result.Success;

			try {
				// The view is marked clean before any control is touched, so it stays clean even
				// when a control or the case component is missing.
				IsClean = true;
				Result r, rStatus, rPayFees, rPayFeesStatus;
				ICase component = base.CompList.GetByID(m_CDRCASE) as ICase;
				if (component != null) {
					TextTemplate tt = (TextTemplate)FindControl("ttGroupAdd");
					// check whether the user has the rights
					if (tt != null) {
						Label l = null;
						// If the user lacks the group-create access path, the first label of
						// ttGroupAdd loses its InfoViewer and so no longer acts as a link.
						int accID = CurrentUser.GetAccessId("CDR/Code Enforcement/Case/Group Add/Create Group Cases", out r);
						l = tt.Labels[0];
						if (l != null && !CurrentUser.HasAccess(accID)) {
							l.InfoViewer = null;
						}
						// The cast expects a boolean stored under "isGroup", which the
						// property-list InitView overload saves.
						if ((bool)GetStateValue("isGroup")) {
							int cnt = 0;
							Hashtable htPropKeys = (Hashtable)GetStateValue("htPropKeys");
							if (htPropKeys != null) {
								// The pending count is the total of the four per-site-type key
								// lists. For example, with 0 parcels, 2 addresses, 1 property and
								// 0 assets, cnt is 3.
								cnt = ((ArrayList)htPropKeys[ApplicationSiteOption.Parcel]).Count + ((ArrayList)htPropKeys[ApplicationSiteOption.Property]).Count + ((ArrayList)htPropKeys[ApplicationSiteOption.Address]).Count + ((ArrayList)htPropKeys[ApplicationSiteOption.Asset]).Count;
							}
							if (cnt > 0) {
								// The message is written only when at least one location is
								// pending, so with a count of zero the label keeps its existing
								// text.
								tt.Labels[1].Text = string.Format("({0} location(s) pending. Click Group Add to Create one permit per location)", cnt.ToString());
							}
						}
					}
					// Set Zoom Buttons
					Label caseNbr = null;
					TextTemplate tt1 = (TextTemplate)FindControl("ttTitle");
					TextTemplate tt2 = (TextTemplate)FindControl("Texttemplate3");
					TextTemplate tt3 = (TextTemplate)FindControl("Texttemplate4");
					Welririx.UI.Web.Controls.Button zoomBut = (Welririx.UI.Web.Controls.Button)FindControl("btCheckStatus");

					// Check if user has zoom rights
					int caseTypeViewAccId = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + component.CaseType.CaseType + "/Case/View Case/View Case", out r);
					int statusViewAccId = CurrentUser.GetAccessId("CDR/Code Enforcement/Status Codes/Case/View Case/View/Status/" + component.CaseInfoStatus.Code, out rStatus);
					int caseTypePayFeesAccId = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + component.CaseType.CaseType + "/Case/Start Case/Pay Fees", out rPayFees);
					int statusPayFeesAccId = CurrentUser.GetAccessId("CDR/Code Enforcement/Status Codes/Case/Start Case/Pay Fees/Status/" + component.CaseInfoStatus.Code, out rPayFeesStatus);

					// A failed access-path lookup forces the flag to false, whatever HasAccess
					// returned for the id.
					bool ctView = CurrentUser.HasAccess(caseTypeViewAccId);
					if (!r.IsSuccess) {
						ctView = false;
					}

					bool sView = CurrentUser.HasAccess(statusViewAccId);
					if (!rStatus.IsSuccess) {
						sView = false;
					}

					// Viewing needs both the case-type right and the status right. A user who
					// holds case-type view but not the right for the current status code gets
					// isVisible false.
					bool isVisible = false;
					if (ctView) {
						if (sView) {
							isVisible = true;
						}
					}

					if (tt1 != null) {
						caseNbr = tt1.Labels[1];
					}
					// Display Case ID					
					if (caseNbr != null) {
						caseNbr.Text = component.CaseNumber;
						// The case number label gets a zoom access id built from both the
						// case-type and the status view ids.
						caseNbr.ZoomAccessId = this.setZoomAccessID(caseTypeViewAccId, statusViewAccId);
						// If either lookup failed, the user sees a message, the zoom link is
						// removed and the number is emphasized. If the lookups succeeded but the
						// rights are missing, the number is only emphasized and the link stays.
						if (!r.IsSuccess || !rStatus.IsSuccess) {
							OpenMessageBox("Unable to find access path on View Case.");
							caseNbr.InfoViewer = null;
							caseNbr.CssClass = "LabelEmphasized";
						} else {
							if (!isVisible) {
								caseNbr.CssClass = "LabelEmphasized";
							}
						}
					} else {
						OpenMessageBox("Unable to find label control.");
					}
					if (tt3 != null) {
						// Each label in Texttemplate4 gets the same view zoom id as the case
						// number, and loses its link when a lookup failed.
						foreach (Label l in tt3.Labels) {
							l.ZoomAccessId = this.setZoomAccessID(caseTypeViewAccId, statusViewAccId);
							if (!r.IsSuccess || !rStatus.IsSuccess) {
								l.InfoViewer = null;
							}
						}
					}

					// Disable zoom button if no rights to view
					if (zoomBut != null && !isVisible) {
						// The button is only disabled here and is never re-enabled in this method.
						zoomBut.Enabled = false;
					}

					// Hide Make Payment link if no rights to Pay Fees
					if (tt2 != null) {
						// The pay-fee labels use the Pay Fees ids instead of the view ids. When a
						// lookup fails, a message box opens once for each label in the template.
						foreach (Label l in tt2.Labels) {
							l.ZoomAccessId = this.setZoomAccessID(caseTypePayFeesAccId, statusPayFeesAccId);
							if (!rPayFees.IsSuccess || !rPayFeesStatus.IsSuccess) {
								OpenMessageBox("Unable to find access path on Pay Fees.");
								l.InfoViewer = null;
							}
						}
					} else {
						OpenMessageBox("Unable to find label control.");
					}
				} else {
					OpenMessageBox("Unable to load Case component.");
				}
			} catch (Exception e) {
				result = new Result(-1, ResultSeverity.Error, e);
			}

			return result;
		}

		/// <summary>
		/// If setting is required, add the child applet as required or set the existing one required.
		/// If setting is hidden, load blank.
		/// Otherwise add the child applet as not required or set the existing one not required.
		/// </summary>
		/// <returns></returns>
		private Result ApplyConstraintOnContactTab(bool hasTypeChanged = false) {
			// Each branch either assigns or adds to result, so a later assignment drops any
			// earlier messages.
			Result result = Result.Success;
			string strChildAppletName = "Welririx.Resources.ContactControlApplet";
			string strInitiationParameter = "PrimaryContact.Contact.ContactKey";
			CDRConstraintsEnum cd = (CDRConstraintsEnum)0;

			// GetConstraintSetting leaves cd at its zero value when no constraint row exists, and
			// that value falls to the default branches below.
			result = GetConstraintSetting(CDRConstraintControlEnum.ContactSection, out cd);

			if (result.IsSuccess) {
				VisualDelegate vdChild = FindChild("Welririx.Resources.ContactControlApplet");
				// With no contact child applet loaded yet, Required or any other non-hidden
				// setting adds the applet, passing the required flag as true or false. Hidden
				// swaps in the blank case page instead.
				if (vdChild == null) {
					switch (cd) {
						case CDRConstraintsEnum.Required:
							result = AddChildAppletEx(null, strChildAppletName, ContactTabDecorator + "uccContactSwap", strInitiationParameter, true, false);
							break;

						case CDRConstraintsEnum.Hidden:
							result += SwapView(ContactTabDecorator + "uccContactSwap", PagePath + "/CaseBlank.ascx");
							break;

						default:
							result = AddChildAppletEx(null, strChildAppletName, ContactTabDecorator + "uccContactSwap", strInitiationParameter, false, false);
							break;
					}
				} else {
					switch (cd) {
						case CDRConstraintsEnum.Required:
							result += CallChildApplet(vdChild, "SetRequired", true);
							break;

						case CDRConstraintsEnum.Hidden:
							// For an existing child applet, Hidden first calls LoadContact with 1
							// and then swaps in the blank page. The assignment replaces the
							// earlier result.
							result = CallChildApplet(vdChild, "LoadContact", 1);
							result += SwapView(ContactTabDecorator + "uccContactSwap", PagePath + "/CaseBlank.ascx");
							break;

						default:
							result += CallChildApplet(vdChild, "SetRequired", false);
							break;
					}
				}
			}

			//set required here 
			ICommonApplication comApp = base.CompList.GetById<ICommonApplication>(m_CDRCASE);
			ICommonApplicant comAppPrimary = base.CompList.GetById<ICommonApplicant>(m_COMPID_PRIMARYCONTACT);
			if (comApp != null && comAppPrimary != null) {
				// The primary applicant is linked to the case before the
				// responsible-account-holder check box is configured, since that call receives the
				// applicant and the case's application type.
				comAppPrimary.CommonApplication = comApp;
				result += SetRespAccountHolderCheckBoxProperties(comApp.CommonApplicationType, comAppPrimary, RespAccountHolderCBCtrlId, hasTypeChanged);
			} else {
				result = result + new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Case/Primary Applicant component is null in ApplyConstraintOnContactTab()");
			}

			// These steps run whether or not the constraint lookup succeeded.
			result += OnSelectContactType();

			// load the contact grid for view case mode
			result += LoadContactsGrid();

			return result;
		}

		private Result LoadContactsGrid() {
			Result result = Result.Success;
			ICommonApplication comApp = base.CompList.GetById<ICommonApplication>(m_CDRCASE);
			// The application type is loaded before the grid columns are shown or hidden based on
			// it.
			result += comApp.CommonApplicationType.Load();
			result += ShowHideRespAccountHolderGridColumn("gContactGrid", comApp.CommonApplicationType, PrimaryApplicantGridColumnId, RespAcctHolderGridColumnId);

			return result;
		}

		/// <summary>
		/// set constraint for the site tab.
		/// </summary>
		/// <returns>Result</returns>
		private Result ApplyConstraintOnSiteTab() {
			Result result = Result.Success;
			CDRConstraintsEnum cdLocAddr = (CDRConstraintsEnum)0;
			CDRConstraintsEnum cdAssoProp = (CDRConstraintsEnum)0;

			// The site-type drop-down is preset to PrimarySite, which InitView sets to "address",
			// "parcel", "property" or "asset".
			if (GetDecoratedName("ddbSiteType") != null) {
				SetControlValue(GetDecoratedName("ddbSiteType"), PrimarySite);
			}

			// get constraint settings for Location/Address
			result = GetConstraintSetting(CDRConstraintControlEnum.Sections, out cdLocAddr);
			if (result.IsSuccess) {
				VisualDelegate vdChild;
				// In C# a default label is used only when no case matches, so Hidden is still
				// handled by its own branch even though it is listed after default.
				switch (cdLocAddr) {
					case CDRConstraintsEnum.Required:
						vdChild = FindChild("Welririx.Property.AddressFullApplet");
						if (vdChild != null) {
							result += this.CallChildApplet(vdChild, "SetRequired", new object[] { true });
						} else {
							// When the address applet is not loaded, SwapInfoControl receives the
							// setting itself, and its result is not collected.
							this.SwapInfoControl(cdLocAddr);
						}
						// Set Dropdown Visible 
						result += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"), "Visible", true));
						break;

					default:
						vdChild = FindChild("Welririx.Property.AddressFullApplet");
						if (vdChild != null) {
							result += this.CallChildApplet(vdChild, "SetRequired", new object[] { false });
						} else {
							this.SwapInfoControl(cdLocAddr);
						}
						break;

					case CDRConstraintsEnum.Hidden:
						// Hidden clears every piece of site information before swapping in the
						// blank detail page and hiding the drop-down.
						result += ClearAllSiteInformation(true);
						result += SwapView(SiteTabDecorator + "ctlInfo", PagePath + "/CaseDetailBlankPage.ascx");
						// Set Dropdown Invisible
						result += this.Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"), "Visible", false));
						break;
				}
			}

			// get constraint settings for Related Properties
			result = GetConstraintSetting(CDRConstraintControlEnum.RelatedProperties, out cdAssoProp);
			// The grid's stored state is preferred over the grid control. Only the state path
			// calls Refresh, so the control path changes flags alone.
			var g = GetControlValue(GetDecoratedName("grAssocProp")) as GridState;
			if (result.IsSuccess) {
				if (g != null) {
					switch (cdAssoProp) {
						// Restricted makes the related-properties grid read-only. Every other
						// setting, including the zero value, allows add, edit and delete.
						case CDRConstraintsEnum.Restricted:
							g.CanAdd = false;
							g.CanEdit = false;
							g.CanDelete = false;
							break;

						case CDRConstraintsEnum.Optional:
						case CDRConstraintsEnum.Required:
						default:
							g.CanAdd = true;
							g.CanEdit = true;
							g.CanDelete = true;
							break;
					}
					result += g.Refresh(true);
				} else {
					var gr = FindControl<Grid>(GetDecoratedName("grAssocProp"));
					if (gr != null) {
						switch (cdAssoProp) {
							case CDRConstraintsEnum.Restricted:
								gr.CanAdd = false;
								gr.CanEdit = false;
								gr.CanDelete = false;
								break;

							case CDRConstraintsEnum.Optional:
							case CDRConstraintsEnum.Required:
							default:
								gr.CanAdd = true;
								gr.CanEdit = true;
								gr.CanDelete = true;
								break;
						}
					}
				}
			}

			// load completed section grids
			result += LoadSitesGrids();

			return result;
		}

		/// <summary>
		/// Set constraints on Case Information tab
		/// </summary>
		/// <returns>Result</returns>
		private Result ApplyConstraintOnCaseInformationTab() {
			Result result = Result.Success;
			CDRConstraintsEnum cd = (CDRConstraintsEnum)0;

			// get and set Case Info Section constraints
			result = GetConstraintSetting(CDRConstraintControlEnum.CaseInfoExpDate, out cd);
			// SetEditBoxConstraint changes nothing for settings other than Required, Restricted
			// and Hidden, so those boxes keep their current state.
			result += SetEditBoxConstraint(GetDecoratedName("EBExpireDateTime"), cd);

			result += GetConstraintSetting(CDRConstraintControlEnum.CaseInfoCaseGroup, out cd);
			result += SetEditBoxConstraint(GetDecoratedName("EBCaseGroup"), cd);

			result += GetConstraintSetting(CDRConstraintControlEnum.CaseInfoPriority, out cd);
			result += SetEditBoxConstraint(GetDecoratedName("EBPriority"), cd);

			result += GetConstraintSetting(CDRConstraintControlEnum.CaseInfoResCode, out cd);
			result += SetEditBoxConstraint(GetDecoratedName("EBResolutionCode"), cd);

			result += GetConstraintSetting(CDRConstraintControlEnum.CaseInfoSource, out cd);
			result += SetEditBoxConstraint(GetDecoratedName("EBSource"), cd);

			result += GetConstraintSetting(CDRConstraintControlEnum.CaseInfoCaseName, out cd);
			result += SetEditBoxConstraint(GetDecoratedName("EBCaseName"), cd);

			result += GetConstraintSetting(CDRConstraintControlEnum.CaseInfoComment, out cd);
			switch (cd) {
				case CDRConstraintsEnum.Required:
					SetControlAttribute(GetDecoratedName("hcComments"), "Required", true);
					SetControlAttribute(GetDecoratedName("hcComments"), "Enabled", true);
					SetControlAttribute(GetDecoratedName("hcComments"), "Visible", true);
					break;

				case CDRConstraintsEnum.Restricted:
					SetControlAttribute(GetDecoratedName("hcComments"), "Required", false);
					SetControlAttribute(GetDecoratedName("hcComments"), "Enabled", false);
					SetControlAttribute(GetDecoratedName("hcComments"), "Visible", true);
					// Clear the value
					SetControlValue(GetDecoratedName("hcComments"), "");
					break;

				case CDRConstraintsEnum.Hidden:
					// Hidden hides the whole description group box, and blanks Comments on the
					// case component rather than on the control.
					SetControlAttribute(GetDecoratedName("GBCaseDescription"), "Visible", false);
					ICase component = base.CompList.GetByID(m_CDRCASE) as ICase;
					if (component != null) {
						// Reset Comments
						component.Comments = "";
					}
					break;

				default:
					SetControlAttribute(GetDecoratedName("hcComments"), "Required", false);
					SetControlAttribute(GetDecoratedName("hcComments"), "Enabled", true);
					SetControlAttribute(GetDecoratedName("hcComments"), "Visible", true);
					break;
			}
			return result;
		}

		/// <summary>
		/// Required shows, enables and requires the box. Restricted shows it disabled, not required
		/// and emptied. Hidden hides it and empties it. Any other setting leaves the control
		/// untouched. The return value is always Success.
		/// </summary>
		private Result SetEditBoxConstraint(string ctlId, CDRConstraintsEnum setting) {
			Result result = Result.Success;

			switch (setting) {
				case CDRConstraintsEnum.Required:
					SetControlAttribute(ctlId, "Required", true);
					EnableControl(ctlId, true);
					SetControlAttribute(ctlId, "Visible", true);
					break;

				case CDRConstraintsEnum.Restricted:
					SetControlAttribute(ctlId, "Required", false);
					EnableControl(ctlId, false);
					SetControlAttribute(ctlId, "Visible", true);
					//clear value
					SetControlValue(ctlId, "");
					break;

				case CDRConstraintsEnum.Hidden:
					SetControlAttribute(ctlId, "Visible", false);
					// Clear value
					SetControlValue(ctlId, "");
					break;
			}
			return result;
		}

		/// <summary>
		/// The setting starts at the zero value and is only replaced when a matching constraint row
		/// is loaded. The returned Result reflects the Load call, or Success when no lookup
		/// happens.
		/// </summary>
		private Result GetConstraintSetting(CDRConstraintControlEnum ctl, out CDRConstraintsEnum setting) {
			Result result = Result.Success;
			setting = (CDRConstraintsEnum)0;

			ICase component = base.CompList.GetByID(m_CDRCASE) as ICase;
			IConstraint constraint = ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Constraint", null, CurrentUser) as IConstraint;
			// if constraint is null or case is null or case type key is -1 => no case type selected => no constraints based on case type => set and return  

			// constraints are only loaded for case type keys greater than 1
			if (constraint != null && component != null && component.CaseType.CaseTypeKey > 1) {
				DBOperativeCollection collOper = new DBOperativeCollection();
				// The query matches on both the requested control type and the case's current case
				// type key.
				collOper.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Constraint.ConstraintControlType", ComparisonOperator.Equal, ctl));
				collOper.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Constraint.CaseTypeKey.CaseTypeKey", ComparisonOperator.Equal, component.CaseType.CaseTypeKey));

				result = constraint.Load(collOper);
				// A successful load that finds no data keeps the zero value, so callers treat this
				// the same as having no constraint.
				if (result.IsSuccess && !result.IsNoDataFound) {
					setting = constraint.Setting;
				}
			}
			return result;
		}

		//This method is needed to ensure custom page extension where a different child component
		// is used has the right child component to handle events triggered by these custom child components.
		private Result SetEnhancedComponents(AgencyPageExtensionColl coll) {
			Result result = Result.Success;
			foreach (AgencyPageExtension ape in coll) {
				Component c = ape.ParentComponent as Component;
				if (c != null && ape.ChildComponent == null) {
					foreach (DictionaryEntry entry in c.Children) {
						if (entry.Value is IEnhancedComponent) {
							ape.ChildComponent = (IComponent)entry.Value;
						}
					}
					// The agency children are removed from the parent once the child component has
					// been captured.
					c.RemoveAgencyChildren();
				}
			}
			return result;
		}

		#endregion  private methods

		#region public methods
		/// <summary>
		/// Base override function.  Run when applet is loaded.  Use this to establish initial page and variables.
		/// </summary>
		public override Result InitView() {
			Result r = Result.Success;
			// Datamining starts switched off, the case starts unsaved and the site defaults to
			// "address" before the template setup is checked.
			GetCurrentPage();

			// By Default Datamining is off during Startcase.
			SaveStateValue(DATAMINERFLAG, false);

			CaseSaved = false;

			PrimarySite = "address";
			//if novalues in state, set address tab selected
			ITemplateSetup setup = base.CompList.GetByID(m_TEMPLATESETUP) as ITemplateSetup;
			if (setup != null) {
				// A PropertyOption outside the four listed values keeps "address".
				switch (setup.PropertyOption) {
					case ApplicationSiteOption.Parcel:
						PrimarySite = "parcel";
						break;

					case ApplicationSiteOption.Property:
						PrimarySite = "property";
						break;

					case ApplicationSiteOption.Asset:
						PrimarySite = "asset";
						break;

					case ApplicationSiteOption.Address:
						PrimarySite = "address";
						break;
				}
			}

			// IsPopup decides whether StartCase.aspx opens in a 932 by 736 window or replaces the
			// current view.
			if (IsPopup) {
				r = OpenWindow(PagePath + "/StartCase.aspx", 932, 736);
			} else {
				r = SetViewPage(PagePath + "/StartCase.aspx");
			}
			AddCurrentPage("StartCase.aspx");
			// A start through this overload is recorded as not coming from a service request.
			SaveStateValue("FromServiceRequest", false);

			return r;
		}

		/// <summary>
		/// Init Start Case Applet based on Location Click coordinates from the MapTask
		/// Unlike the base InitView() method which is used when there are no provisions for
		/// passing parameters, this method allows passing of parameters like X and Y location
		/// which could be used in the INitView at a later point.
		/// Returns a Result Type Object
		/// </summary>
		/// <param name="xCoordinate">X Coordinate of Map Drawer Selected Event or Map Task value</param>
		/// <param name="yCoordinate">Y Coordinate of Map Drawer Selected Event or Map Task value</param>
		/// <returns>Result</returns>
		public Result InitView(double xCoordinate, double yCoordinate) {
			Result r = Result.Success;
			// The map location is stored first, and the screen opens as a popup only when that
			// succeeds.
			r = r + OnMapDrawerSetLocationXY(xCoordinate, yCoordinate);
			if (r.IsSuccess) {
				r = r + InitView(true);
			}
			return r;
		}

		/// <summary>
		/// PageExtender function to set isPopup
		/// </summary>
		public Result InitView(bool isPopup) {
			// IsPopup has to be set before calling the parameterless InitView, because that method
			// reads it to choose between a window and the view page.
			IsPopup = isPopup;

			return InitView();
		}

		/// <summary>
		/// PageExtender function to set action parameters for Create Multiple Permits Grid action
		///		propList: add to table CommonApplication.CommonApplicationLocation
		///		isCreateMultiple: if true, set action params for group context use and for creating multiple 
		///		permits
		/// </summary>
		/// <param name="propList"></param>
		/// <param name="isCreateMultiple"></param>
		/// <returns></returns>
		public Result InitView(ComponentList propList, bool isCreateMultiple) {
			// Forwards with openNewWindow false, so the page replaces the current view.
			return InitView(propList, isCreateMultiple, false);
		}

		/// <summary>
		/// PageExtender function to set action parameters for Create Multiple Permits Grid action
		///		propList: add to table CommonApplication.CommonApplicationLocation
		///		isCreateMultiple: if true, set action params for group context use and for creating multiple 
		///		permits
		/// </summary>
		/// <param name="propList"></param>
		/// <param name="isCreateMultiple"></param>
		/// <param name="openNewWindow"></param>
		/// <returns></returns>
		public Result InitView(ComponentList propList, bool isCreateMultiple, bool openNewWindow) {
			Result result = Result.Success;

			// This local variable shadows the PrimarySite property. The property is updated only
			// near the end, after the case data has been filled.
			string PrimarySite = "address";
			bool isPrimaryKeySelected = false;
			// Associated property keys are numbered from 1 in list order.
			int count = 1;
			Hashtable htPropKeys = new Hashtable();
			ArrayList parcelKeys = new ArrayList();
			ArrayList addrKeys = new ArrayList();
			ArrayList propKeys = new ArrayList();
			ArrayList assetKeys = new ArrayList();

			this.SaveStateValue(DATAMINERFLAG, false);

			this.SaveStateValue("TabPageState", new TabPageState());

			ICase caseComponent = base.CompList.GetByID(m_CDRCASE) as ICase;

			// Several locations without group creation become associated properties of a single
			// case. For example, three addresses get keys 1, 2 and 3, and PrimarySiteKey becomes
			// "address_1" when the template option is Address.
			if (propList.Count > 1 && !isCreateMultiple) {
				ITemplateSetup setup = base.CompList.GetByID(m_TEMPLATESETUP) as ITemplateSetup;
				if (setup != null) {
					PrimarySite = "address";
					if (setup.PropertyOption == ApplicationSiteOption.Address) {
						PrimarySite = "address";
					} else if (setup.PropertyOption == ApplicationSiteOption.Parcel) {
						PrimarySite = "parcel";
					} else if (setup.PropertyOption == ApplicationSiteOption.Property) {
						PrimarySite = "property";
					} else if (setup.PropertyOption == ApplicationSiteOption.Asset) {
						PrimarySite = "asset";
					}
				}

				foreach (DictionaryEntry de in propList) {
					IAssociatedProperty assocProp = NewComponent<IAssociatedProperty>();
					if (assocProp != null) {
						if (de.Value is IParcel) {
							assocProp.Parcel.ParcelKey = ((IParcel)de.Value).ParcelKey;
							assocProp.Type = ApplicationSiteOption.Parcel;
						} else if (de.Value is IAddress) {
							assocProp.Address.AddressKey = ((IAddress)de.Value).AddressKey;
							assocProp.Type = ApplicationSiteOption.Address;
						} else if (de.Value is IPropertyInformation) {
							assocProp.Property.PropertyKey = ((IPropertyInformation)de.Value).PropertyKey;
							assocProp.Type = ApplicationSiteOption.Property;
						} else if (de.Value is IAsset) {
							assocProp.Asset.AssetKey = ((IAsset)de.Value).AssetKey;
							assocProp.Type = ApplicationSiteOption.Asset;
						}
						assocProp.AssociatedPropertyKey = count;
						assocProp.isLinkedLocation = false;
						count++;

						caseComponent.AssociatedProperties.Add(assocProp);
					}

				}
				// This key is built from the setup-derived site type and the fixed number 1, not
				// from any entity key.
				PrimarySiteKey = PrimarySite + "_" + 1;
			} else {
				// In this branch the first entry becomes the case's primary site. Keys from later
				// entries go into per-type lists that count as pending group locations. For
				// example, a parcel with key 5 followed by two addresses gives "parcel_5" and an
				// address list of two keys.
				foreach (DictionaryEntry de in propList) {
					if (de.Value is IParcel) {
						if (isPrimaryKeySelected) {
							parcelKeys.Add(((IParcel)de.Value).ParcelKey);
						} else {
							PrimarySite = "parcel";
							caseComponent.Parcel = (IParcel)de.Value;
							PrimarySiteKey = PrimarySite + "_" + caseComponent.Parcel.ParcelKey;
						}
					} else if (de.Value is IAddress) {
						if (isPrimaryKeySelected) {
							addrKeys.Add(((IAddress)de.Value).AddressKey);
						} else {
							PrimarySite = "address";
							caseComponent.Address = (IAddress)de.Value;
							PrimarySiteKey = PrimarySite + "_" + caseComponent.Address.AddressKey;
						}
					} else if (de.Value is IPropertyInformation) {
						if (isPrimaryKeySelected) {
							propKeys.Add(((IPropertyInformation)de.Value).PropertyKey);
						} else {
							PrimarySite = "property";
							caseComponent.Property = (IPropertyInformation)de.Value;
							PrimarySiteKey = PrimarySite + "_" + caseComponent.Property.PropertyKey;
						}
					} else if (de.Value is IAsset) {
						if (isPrimaryKeySelected) {
							assetKeys.Add(((IAsset)de.Value).AssetKey);
						} else {
							PrimarySite = "asset";
							caseComponent.Asset = (IAsset)de.Value;
							PrimarySiteKey = PrimarySite + "_" + caseComponent.Asset.AssetKey;
						}
					}

					// The flag is set after the first entry whatever its type, so an unrecognised
					// first entry still leaves every later entry as pending.
					if (!isPrimaryKeySelected) {
						isPrimaryKeySelected = true;
					}
				}
			}

			if (result.IsSuccess) {
				// The linked properties are filled, then the current owners of the primary site.
				// The page opens only if each step succeeds.
				result = caseComponent.FillLinkedProperties();
				if (result.IsSuccess) {
					result = caseComponent.FillPrimarySiteCurrentOwners();

					if (result.IsSuccess) {
						ICaseContact cc = base.CompList.GetByID(m_COMPID_PRIMARYCONTACT) as ICaseContact;
						if (cc != null) {
							// The shared primary contact component is cleared and defaulted to
							// Applicant. It then takes the fields of a case contact flagged as
							// primary; if several are flagged, the last one wins.
							cc.Clear();
							cc.ContactType = CaseContactType.Applicant;
						}
						foreach (ICaseContact c1 in caseComponent.CaseContacts) {
							if (c1.IsPrimaryContact) {
								cc.ContactType = c1.ContactType;
								cc.Capacity = c1.Capacity;
								cc.Comments = c1.Comments;
								cc.Contact = c1.Contact;
								cc.EffectiveDate = c1.EffectiveDate;
								cc.ExpireDate = c1.ExpireDate;
								cc.IsPrimaryContact = c1.IsPrimaryContact;
								cc.IsRespAccountHolder = c1.IsRespAccountHolder;
							}
						}
						// All four lists are stored even when they are empty, which is why
						// InitLoadDisplayAfterSave can index each site type without a missing-key
						// check.
						htPropKeys.Add(ApplicationSiteOption.Parcel, parcelKeys);
						htPropKeys.Add(ApplicationSiteOption.Address, addrKeys);
						htPropKeys.Add(ApplicationSiteOption.Property, propKeys);
						htPropKeys.Add(ApplicationSiteOption.Asset, assetKeys);

						this.SaveStateValue("htPropKeys", htPropKeys);
						// "isGroup" holds the caller's flag, which is always false in the
						// associated-property branch.
						this.SaveStateValue("isGroup", isCreateMultiple);

						this.PrimarySite = PrimarySite;
						// LastSiteKey starts equal to the primary site key chosen above.
						this.LastSiteKey = this.PrimarySiteKey;

						this.AddCurrentPage("StartCase.aspx");

						if (openNewWindow) {
							result = OpenWindow(PagePath + "/StartCase.aspx", 932, 736);
						} else {
							result = SetViewPage(PagePath + "/StartCase.aspx");
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// PageExtender function to start a case from a source case and its copied details.
		/// </summary>
		/// <param name="sourceCase"></param>
		/// <param name="copiedDetails"></param>
		/// <returns></returns>
		public Result InitView(ICase sourceCase, ICaseDetailCollection copiedDetails) {
			// Forwards to the three-argument overload with false as the first argument.
			return InitView(false, sourceCase, copiedDetails);
		}

		#endregion public methods
	}
}
