/*
 * Decides, for each area of a case viewer page, which grids, links and fields the current user may
 * see or change. Each area method fetches the case component from the page's component list by
 * m_CASE and reads its case type code and current info status code. It builds access right paths
 * from those values and turns the results into grid Add, Edit and Delete flags, link attributes
 * and visibility. Milestone constraints for the case's process state, read through GetConstraint,
 * further hide fields, make them required or make them read only once the process state key is
 * above 1. Outcomes of ShowControl and the other calls that return a Result are folded into the
 * Result each method returns.
 */
using System;
using System.Collections;
using Welririx.CDR;
using Welririx;
using Welririx.Core;
using Welririx.Implementations.CDR;
using Welririx.Implementations.CDRCommon;
using Welririx.Implementations.Common;
using Welririx.Implementations.Search;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Implementations;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.CDR.Constraints;
using System.Linq;
using Welririx.Implementations.CDR.ConstraintCollections;
using Welririx.Implementations.CDR.Constraints;
using Welririx.CDR.ConstraintCollections;

namespace Welririx.CDR.CodeEnforcement
{



	/// <summary>
	/// Applet to handle the Viewer service 
	/// for the Case Business object.
	/// </summary>
	public partial class CaseViewerApplet : Welririx.CDR.ApplicationViewerBaseApplet
	{
		/// <summary>
		/// Set Access on Prof License area
		/// </summary>
		private Result SetAccessOnProfLicenseArea(string NextPrevOrInitialLoad)
		{
			// Starts as success; only the ShowControl calls below add to it, so the returned value
			// reflects their outcomes alone.
			Result result = Result.Success;

			// Stays empty unless the case component is found; the area block below is skipped when
			// the code read from the case type is null.
			string caseTypeCode = "";

			//Check whether the grid controls inside the area have changed during 
			//next/prev or postback and if yes refresh.  This is required as next/prev
			//can perform redirects on this page and in this case the grids get recreated
			//as blank with the generic names.  The state must still be refreshed for these
			//cases
			ICase caseBusinessProc = (ICase) this.CompList.GetByID(m_CASE);
			if (caseBusinessProc != null)
			{
				// The case type code becomes the variable segment of every case-type right path
				// below, e.g. a code X gives a path running .../Application
				// Types/X/Application/....
				caseTypeCode = caseBusinessProc.CaseType.CaseType;
			}

			//Process controls in the data entry portion of the screen
			if (caseTypeCode != null)
			{
				//Check whether this is next/prev or initial load as required license and associated license 
				//grids are decorated on initial load
				if (NextPrevOrInitialLoad == "I")
				{
					//Set up Required Licenses

					Grid RLGrid = (Grid)this.FindControl(this.GetDecoratedName("gRequiredLicenses"));
					// On initial load ("I") the flags go straight onto the live Grid controls
					// found by decorated name; any other value, including null, takes the else
					// branch, which writes the same flags to stored GridState instead. A grid that
					// is not found is left alone and its ShowControl call is skipped.
					if (RLGrid != null)
					{
						// Each flag comes from HaveAccRight with two paths: one under the case
						// type and one under Status Codes ending in the case's current info status
						// code, so the outcome can change as the case status changes.
						RLGrid.CanAdd = CurrentUser.HaveAccRight("CDR/Code Enforcement/Application Types/" + caseTypeCode +
							"/Application/View Application/View Professional Licenses/View Required Licenses/Add",
							"CDR/Code Enforcement/Status Codes/View Professional Licenses/View Required Licenses/Add/Status/" +
												caseBusinessProc.CaseInfoStatus.Code);
						RLGrid.CanEdit = CurrentUser.HaveAccRight("CDR/Code Enforcement/Application Types/" + caseTypeCode +
							"/Application/View Application/View Professional Licenses/View Required Licenses/Update",
							"CDR/Code Enforcement/Status Codes/View Professional Licenses/View Required Licenses/Update/Status/" +
								caseBusinessProc.CaseInfoStatus.Code);
						RLGrid.CanDelete = CurrentUser.HaveAccRight("CDR/Code Enforcement/Application Types/" + caseTypeCode +
							"/Application/View Application/View Professional Licenses/View Required Licenses/Delete",
							"CDR/Code Enforcement/Status Codes/View Professional Licenses/View Required Licenses/Delete/Status/" +
								caseBusinessProc.CaseInfoStatus.Code);
						// Visibility is applied to the wrapper control named with the _Outer
						// suffix rather than to the grid itself, and the call's outcome is folded
						// into result.
						result += ShowControl((this.GetDecoratedName("gRequiredLicenses") + "_Outer"),
							CurrentUser.HaveAccRight("CDR/Code Enforcement/Application Types/" + caseTypeCode +
							"/Application/View Application/View Contacts/View Required Licenses/View Required Licenses",
							"CDR/Code Enforcement/Status Codes/View Professional Licenses/View Required Licenses/View/Status/" +
								caseBusinessProc.CaseInfoStatus.Code));
					} //end (RLGrid != null)

					//Set up Associated Licenses
					Grid ALGrid = (Grid)this.FindControl(this.GetDecoratedName("gContractorLicenses"));
					// Associated licenses use the gContractorLicenses grid with the same Add,
					// Update, Delete and View sequence as the required licenses grid.
					if (ALGrid != null)
					{
						ALGrid.CanAdd = CurrentUser.HaveAccRight("CDR/Code Enforcement/Application Types/" + caseTypeCode +
							"/Application/View Application/View Professional Licenses/View Associated Licenses/Add",
							"CDR/Code Enforcement/Status Codes/View Professional Licenses/View Required Licenses/Add/Status/" +
									caseBusinessProc.CaseInfoStatus.Code);
						ALGrid.CanEdit = CurrentUser.HaveAccRight("CDR/Code Enforcement/Application Types/" + caseTypeCode +
							"/Application/View Application/View Professional Licenses/View Associated Licenses/Update",
							"CDR/Code Enforcement/Status Codes/View Professional Licenses/View Required Licenses/Update/Status/" +
								caseBusinessProc.CaseInfoStatus.Code);
						ALGrid.CanDelete = CurrentUser.HaveAccRight("CDR/Code Enforcement/Application Types/" + caseTypeCode +
							"/Application/View Application/View Professional Licenses/View Associated Licenses/Delete",
							"CDR/Code Enforcement/Status Codes/View Professional Licenses/View Required Licenses/Delete/Status/" +
								caseBusinessProc.CaseInfoStatus.Code);
						result += ShowControl((this.GetDecoratedName("gContractorLicenses") + "_Outer"),
							CurrentUser.HaveAccRight("CDR/Code Enforcement/Application Types/" + caseTypeCode + 
							"/Application/View Application/View Contacts/View Required Licenses/View Associated Licenses",
							"CDR/Code Enforcement/Status Codes/View Professional Licenses/View Associated Licenses/View/Status/" +
								caseBusinessProc.CaseInfoStatus.Code));
					} //end (ALGrid != null)
				}
				else
				{
					//Set up Required Licenses
					GridState state;
					// GetControlValueContaining finds the stored value by a control name that
					// contains the given text rather than by the exact decorated name; the value
					// is cast to GridState, and null means the grid is skipped.
					state = state = (GridState)GetControlValueContaining("gRequiredLicenses");

					if (state != null)
					{
						// The same right paths as in the initial-load branch are used, so both
						// branches yield identical permissions for the same user and status.
						state.CanAdd = CurrentUser.HaveAccRight("CDR/Code Enforcement/Application Types/" + caseTypeCode +
							"/Application/View Application/View Professional Licenses/View Required Licenses/Add",
							"CDR/Code Enforcement/Status Codes/View Professional Licenses/View Required Licenses/Add/Status/" +
						                        caseBusinessProc.CaseInfoStatus.Code);
						state.CanEdit = CurrentUser.HaveAccRight("CDR/Code Enforcement/Application Types/" + caseTypeCode +
							"/Application/View Application/View Professional Licenses/View Required Licenses/Update",
							"CDR/Code Enforcement/Status Codes/View Professional Licenses/View Required Licenses/Update/Status/" +
								caseBusinessProc.CaseInfoStatus.Code);
						state.CanDelete = CurrentUser.HaveAccRight("CDR/Code Enforcement/Application Types/" + caseTypeCode +
							"/Application/View Application/View Professional Licenses/View Required Licenses/Delete",
							"CDR/Code Enforcement/Status Codes/View Professional Licenses/View Required Licenses/Delete/Status/" +
								caseBusinessProc.CaseInfoStatus.Code);
						// Visibility still goes through ShowControl with the decorated _Outer
						// name, even though the flags in this branch are written to state.
						result += ShowControl((this.GetDecoratedName("gRequiredLicenses") + "_Outer"),
							CurrentUser.HaveAccRight("CDR/Code Enforcement/Application Types/" + caseTypeCode +
							"/Application/View Application/View Contacts/View Required Licenses/View Required Licenses",
							"CDR/Code Enforcement/Status Codes/View Professional Licenses/View Required Licenses/View/Status/" +
								caseBusinessProc.CaseInfoStatus.Code));
					}
					//Set up Associated Licenses
					state = state = (GridState)GetControlValueContaining("gContractorLicenses");

					// The same variable is reused for the associated licenses state, and the same
					// null rule applies.
					if (state != null)
					{
						state.CanAdd = CurrentUser.HaveAccRight("CDR/Code Enforcement/Application Types/" + caseTypeCode +
							"/Application/View Application/View Professional Licenses/View Associated Licenses/Add",
							"CDR/Code Enforcement/Status Codes/View Professional Licenses/View Required Licenses/Add/Status/" +
									caseBusinessProc.CaseInfoStatus.Code);
						state.CanEdit = CurrentUser.HaveAccRight("CDR/Code Enforcement/Application Types/" + caseTypeCode +
							"/Application/View Application/View Professional Licenses/View Associated Licenses/Update",
							"CDR/Code Enforcement/Status Codes/View Professional Licenses/View Required Licenses/Update/Status/" +
								caseBusinessProc.CaseInfoStatus.Code);
						state.CanDelete = CurrentUser.HaveAccRight("CDR/Code Enforcement/Application Types/" + caseTypeCode +
							"/Application/View Application/View Professional Licenses/View Associated Licenses/Delete",
							"CDR/Code Enforcement/Status Codes/View Professional Licenses/View Required Licenses/Delete/Status/" +
								caseBusinessProc.CaseInfoStatus.Code);
						result += ShowControl((this.GetDecoratedName("gContractorLicenses") + "_Outer"),
							CurrentUser.HaveAccRight("CDR/Code Enforcement/Application Types/" + caseTypeCode +
							"/Application/View Application/View Contacts/View Required Licenses/View Associated Licenses",
							"CDR/Code Enforcement/Status Codes/View Professional Licenses/View Associated Licenses/View/Status/" +
								caseBusinessProc.CaseInfoStatus.Code));
					}
				}
			} //end if (caseTypeCode != null)

			// Only ShowControl outcomes can have changed result by this point.
			return result;
		}

		/// <summary>
		/// Set Access on Fees area
		/// </summary>
		protected override Result SetAccessOnFeesArea()
		{
			// Only the template setup load and the hide-Confirm-Payment command add to result
			// here; every access check sets controls directly.
			Result result = Result.Success;

			string caseTypeCode = "";
			// allowed is recomputed from each link's own pair of right paths before the
			// SetControlAttribute call for that link, so no value carries over between links.
			bool allowed;

			// m_CASE is used both as the component ID for fetching the case here and as a segment
			// in the HasAccess path arrays below.
			ICase caseBusinessProc = (ICase) this.CompList.GetByID(m_CASE);
			if (caseBusinessProc != null)
			{
				caseTypeCode = caseBusinessProc.CaseType.CaseType;
			}

			//Process controls in Fees area of screen
			if (caseTypeCode != null)
			{
				//Handle Pay Fee link
				allowed = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseTypeCode +
						"/Case/View Case/View Fees/Pay Fee",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Fees/Pay Fee/Status/" +
						caseBusinessProc.CaseInfoStatus.Code);
				// Each fee link is handled by passing allowed to SetControlAttribute under the
				// InfoViewerEnabled attribute, not by changing its Visible property.
				SetControlAttribute(GetDecoratedName("labelActFeesPayFeesLink"), "InfoViewerEnabled", "InfoViewerEnable", allowed);

				//Handle Fee Maintenance grid
				Grid feeGrid = (Grid) this.FindControl("gAllFees");
				if (feeGrid != null)
				{
					// Add requires both HasAccess checks to pass, joined with &&: one path under
					// the case type and one under Status Codes ending in the current status code.
					// A user with only the case-type right therefore cannot add.
					feeGrid.CanAdd = CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Case Types", caseTypeCode,
						                                   m_CASE, "View Case", "View Fees", "Add" }) &&
									 CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Status Codes", m_CASE,
															"View Case", "View Fees", "Add", "Status",
					                                        caseBusinessProc.CaseInfoStatus.Code });
					// Edit on the fee grid is governed by the Adjust Fees right. CanDelete is not
					// set here, so the grid keeps whatever delete setting it already had.
					feeGrid.CanEdit =
						CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Case Types", caseTypeCode,
						                      m_CASE, "View Case", "View Fees", "Adjust Fees" }) &&
						CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Status Codes", m_CASE,
							"View Case", "View Fees", "Adjust Fees", "Status",
							caseBusinessProc.CaseInfoStatus.Code });
				}

				//Handle Refund Fee link
				allowed = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseTypeCode +
						"/Case/View Case/View Fees/Refund Fee",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Fees/Refund Fee/Status/" +
						caseBusinessProc.CaseInfoStatus.Code);
				SetControlAttribute(GetDecoratedName("labelActFeesRefundFeeLink"), "InfoViewerEnabled", "InfoViewerEnable", allowed);

				//Handle Refund Overpayment link
				allowed = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseTypeCode +
						"/Case/View Case/View Fees/Refund Overpayment",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Fees/Refund Overpayment/Status/" +
						caseBusinessProc.CaseInfoStatus.Code);
				SetControlAttribute(GetDecoratedName("labelActFeesRefundOverpaymentLink"), "InfoViewerEnabled", "InfoViewerEnable", allowed);

				//Handle Transfer Overpayment link
				allowed = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseTypeCode +
						"/Case/View Case/View Fees/Transfer Overpayment",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Fees/Transfer Overpayment/Status/" +
						caseBusinessProc.CaseInfoStatus.Code);
				SetControlAttribute(GetDecoratedName("labelActFeesTransferOverpaymentLink"), "InfoViewerEnabled", "InfoViewerEnable", allowed);

				//Handle Manage Account link
				allowed = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseTypeCode +
						"/Case/View Case/View Fees/Manage Account",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Fees/Manage Account/Status/" +
						caseBusinessProc.CaseInfoStatus.Code);
				SetControlAttribute(GetDecoratedName("labelManageAccountLink"), "InfoViewerEnabled", "InfoViewerEnable", allowed);

				//Handle Waive Fee link
				allowed = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseTypeCode +
						"/Case/View Case/View Fees/Waive Fees",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Fees/Waive Fees/Status/" +
						caseBusinessProc.CaseInfoStatus.Code);
				SetControlAttribute(GetDecoratedName("labelMaintWaiveFeeLink"), "InfoViewerEnabled", "InfoViewerEnable", allowed);

				//Handle Recalculate Fee link
				allowed = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseTypeCode +
						"/Case/View Case/View Fees/Recalculate Fees",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Fees/Recalculate Fees/Status/" +
						caseBusinessProc.CaseInfoStatus.Code);
				SetControlAttribute(GetDecoratedName("labelMaintRecalcFeeLink"), "InfoViewerEnabled", "InfoViewerEnable", allowed);

				//Handle Reverse Payment link
				allowed = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseTypeCode +
						"/Case/View Case/View Fees/Reverse Payment",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Fees/Reverse Payment/Status/" +
						caseBusinessProc.CaseInfoStatus.Code);
				SetControlAttribute(GetDecoratedName("labelReverseLastPaymentLink"), "InfoViewerEnabled", "InfoViewerEnable", allowed);

				//Handle Void Payment link
				allowed = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseTypeCode +
						"/Case/View Case/View Fees/Void Payment",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Fees/Void Payment/Status/" +
						caseBusinessProc.CaseInfoStatus.Code);
				SetControlAttribute(GetDecoratedName("labelVoidLastPaymentLink"), "InfoViewerEnabled", "InfoViewerEnable", allowed);

				ITemplateSetup templateSetup;
				// Nothing earlier in this method has added to result, so this check passes
				// whenever the starting value counts as success.
				if (result.IsSuccess)
				{
					// The setup component is created by its registered type name for the current
					// user; a null component skips the whole automatic confirmation check.
					templateSetup = (ITemplateSetup)ServerApplication.NewComponent("Welririx.CDR.TemplateSetup",
						                                                               null, this.CurrentUser);
					if (templateSetup != null)
					{
						// The key selects the Code Enforcement product family's setup record.
						templateSetup.PrimaryKey = CDRProductFamily.CodeEnforcement;
						result += templateSetup.LoadByKey();
						// A failed load or a no-data-found outcome leaves the Confirm Payment
						// link's visibility unchanged.
						if (result.IsSuccess && !result.IsNoDataFound)
						{
							if (templateSetup.IsAutomaticConfirmationOn)
							{
								// When automatic confirmation is on, a page command sets the
								// Confirm Payment label's Visible attribute to false, and the
								// command's outcome is added to result.
								result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("labelConfirmPaymentLink"), "Visible", false));
							}
						}
					}
				}
			
				//Handle Confirm Payment link
				allowed = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseTypeCode +
						"/Case/View Case/View Fees/Confirm Payment",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Fees/Confirm Payment/Status/" +
						caseBusinessProc.CaseInfoStatus.Code);
				// The Confirm Payment enabled attribute is still set afterwards from its own
				// rights, whether or not the link was hidden above.
				SetControlAttribute(GetDecoratedName("labelConfirmPaymentLink"), "InfoViewerEnabled", "InfoViewerEnable", allowed);

				//Handle Refund Deposits link
				allowed = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseTypeCode +
						"/Case/View Case/View Fees/Refund Deposits",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Fees/Refund Deposits/Status/" +
						caseBusinessProc.CaseInfoStatus.Code);
				SetControlAttribute(GetDecoratedName("labelActFeesRefundDepositsLink"), "InfoViewerEnabled", "InfoViewerEnable", allowed);

				//Handle Clear Deposits link
				allowed = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseTypeCode +
						"/Case/View Case/View Fees/Clear Deposits",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Fees/Clear Deposits/Status/" +
						caseBusinessProc.CaseInfoStatus.Code);
				SetControlAttribute(GetDecoratedName("labelActFeesClearDepositsLink"), "InfoViewerEnabled", "InfoViewerEnable", allowed);

				//Handle Fee Transactions grid
				bool visible = false;
				// Each of the three grids below starts from visible = false and becomes visible
				// only when both nested HasAccess checks pass. For example, a user holding the
				// case-type right but lacking the status right for the current status gets the
				// grid hidden.
				Grid gridControl = (Grid) this.FindControl(GetDecoratedName("gFeeTransactions"));
				if (gridControl != null)
				{
					// The case-type path repeats the right name as its last two segments, while
					// the status path ends in View, Status and the status code.
					if (CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Case Types", caseTypeCode, m_CASE,
					                          "View Case", "View Fees", "View Fee Transactions", "View Fee Transactions" }))
					{
						if (CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Status Codes", m_CASE,
						                          "View Case", "View Fees",
						                          "View Fee Transactions", "View",
					                              "Status", caseBusinessProc.CaseInfoStatus.Code }))
						{
							visible = true;
						}
					}
					// Visible is assigned on every pass, so a grid shown earlier is hidden again
					// once the rights no longer match.
					gridControl.Visible = visible;
				}

				//Handle Fee Accounts grid
				visible = false;
				// Resetting visible before this lookup keeps the previous grid's true from
				// carrying over to gDepositAccts.
				gridControl = (Grid) this.FindControl(GetDecoratedName("gDepositAccts"));
				if (gridControl != null)
				{
					if (CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Case Types", caseTypeCode, m_CASE,
					                          "View Case", "View Fees", "View Fee Deposits", "View Fee Deposits" }))
					{
						if (CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Status Codes", m_CASE,
						                          "View Case", "View Fees",
						                          "View Fee Deposits", "View",
					                              "Status", caseBusinessProc.CaseInfoStatus.Code }))
						{
							visible = true;
						}
					}
					gridControl.Visible = visible;
				}

				//Handle Fee Payments grid
				visible = false;
				// Fee Payments follows the same two-check pattern, using its own right name.
				gridControl = (Grid)this.FindControl(GetDecoratedName("gFeePayments"));
				if (gridControl != null)
				{
					if (CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Case Types", caseTypeCode, m_CASE,
											  "View Case", "View Fees", "View Fee Payments", "View Fee Payments" }))
					{
						if (CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Status Codes", m_CASE,
												  "View Case", "View Fees",
												  "View Fee Payments", "View",
													  "Status", caseBusinessProc.CaseInfoStatus.Code }))
						{
							visible = true;
						}
					}
					gridControl.Visible = visible;
				}

			}//end if Case Type Code is not null

			// Carries only the template setup load and hide command outcomes.
			return result;
		}

		//Get the constraint control setting for a given milestone and control
		private CDRConstraintsEnum GetConstraint(int milestoneKey, CDRConstraintControlEnum control)
		{
			// Optional is the fallback when the collection has no constraint for the requested
			// control. In that case callers neither hide nor require the field.
			CDRConstraintsEnum setting = CDRConstraintsEnum.Optional;

			// The milestone's constraint collection is treated as a non-generic IEnumerable, cast
			// to IConstraint and searched for the first entry whose ConstraintControlType equals
			// control; any later entries for the same control are ignored. Cast throws if an
			// element is not an IConstraint.
			IConstraint constraint =
				((IEnumerable)GetConstraints<IConstraintCollection>(milestoneKey)).
					Cast<IConstraint>().
					FirstOrDefault(x => x.ConstraintControlType == control);
			
			if (constraint != null)
			{
				// Setting is returned as stored, so values other than AlwaysHide, Required and
				// ReadOnly pass through unchanged to the callers.
				setting = constraint.Setting;
			}
			return setting;
		}

		/// <summary>
		/// Set Access on Case Description area
		/// </summary>
		private Result SetAccessOnCaseDescriptionArea()
		{
			// Nothing here adds to result; the method returns Result.Success and works only by
			// changing control properties.
			Result result = Result.Success;

			//Get the Case Milestone Constraints for this applet
			ICase caseBusinessProc = (ICase)this.CompList.GetByID(m_CASE);
			// Constraints apply only after the process has started. A missing case, or a
			// ProcessStateKey of 1 or below, leaves every field as the page defines it.
			if (caseBusinessProc != null && caseBusinessProc.ProcessState.ProcessStateKey > 1)
			{
				// The same milestone key is queried once per control type. AlwaysHide hides the
				// control, Required marks it required, and any other setting, such as Optional or
				// ReadOnly, leaves it unchanged.
				CDRConstraintsEnum control = GetConstraint(caseBusinessProc.ProcessState.ProcessStateKey, 
					CDRConstraintControlEnum.ExpirationDate);
				if (control == CDRConstraintsEnum.AlwaysHide)
				{
					// Each control is looked up by decorated name, and a control missing from the
					// page is simply skipped.
					EditBox EMControl = (EditBox)this.FindControl(this.GetDecoratedName("EBExpireDateTime"));
					if (EMControl != null) EMControl.Visible = false;
				}
				else if (control == CDRConstraintsEnum.Required)
				{
					EditBox EMControl = (EditBox)this.FindControl(this.GetDecoratedName("EBExpireDateTime"));
						if (EMControl != null) EMControl.Required = true;
				}
				// Group, resolution code, name and source follow the same hide-or-require pattern
				// on their own edit boxes.
				control = GetConstraint(caseBusinessProc.ProcessState.ProcessStateKey, 
					CDRConstraintControlEnum.Group);
				if (control == CDRConstraintsEnum.AlwaysHide)
				{
					EditBox EMControl = (EditBox) this.FindControl(this.GetDecoratedName("ebCaseGroup"));
					if (EMControl != null) EMControl.Visible = false;
				}
				else if (control == CDRConstraintsEnum.Required)
				{
					EditBox EMControl = (EditBox) this.FindControl(this.GetDecoratedName("ebCaseGroup"));
					if (EMControl != null) EMControl.Required = true;
				}
				control = GetConstraint(caseBusinessProc.ProcessState.ProcessStateKey, 
					CDRConstraintControlEnum.ResolutionCode);
				if (control == CDRConstraintsEnum.AlwaysHide)
				{
					EditBox EMControl = (EditBox) this.FindControl(this.GetDecoratedName("ebResolutionCode"));
					if (EMControl != null) EMControl.Visible = false;
				}
				else if (control == CDRConstraintsEnum.Required)
				{
					EditBox EMControl = (EditBox) this.FindControl(this.GetDecoratedName("ebResolutionCode"));
					if (EMControl != null) EMControl.Required = true;
				}
				control = GetConstraint(caseBusinessProc.ProcessState.ProcessStateKey, 
					CDRConstraintControlEnum.Name);
				if (control == CDRConstraintsEnum.AlwaysHide)
				{
					EditBox EMControl = (EditBox) this.FindControl(this.GetDecoratedName("ebCaseName"));
					if (EMControl != null) EMControl.Visible = false;
				}
				else if (control == CDRConstraintsEnum.Required)
				{
					EditBox EMControl = (EditBox) this.FindControl(this.GetDecoratedName("ebCaseName"));
					if (EMControl != null) EMControl.Required = true;
				}
				control = GetConstraint(caseBusinessProc.ProcessState.ProcessStateKey, 
					CDRConstraintControlEnum.Priority);
				if (control == CDRConstraintsEnum.AlwaysHide)
				{
					// For Priority, hiding affects both the code box and its description box, each
					// checked for null separately, while Required is set only on the code box.
					EditBox ebPriority = (EditBox)this.FindControl(this.GetDecoratedName("ebPriority"));
					if (ebPriority != null) ebPriority.Visible = false;
					EditBox ebPriorityDesc = (EditBox)this.FindControl(this.GetDecoratedName("ebPriorityDesc"));
					if (ebPriorityDesc != null) ebPriorityDesc.Visible = false;
				}
				else if (control == CDRConstraintsEnum.Required)
				{
					EditBox EMControl = (EditBox)this.FindControl(this.GetDecoratedName("ebPriority"));
					if (EMControl != null) EMControl.Required = true;
				}
				control = GetConstraint(caseBusinessProc.ProcessState.ProcessStateKey, 
					CDRConstraintControlEnum.Source);
				if (control == CDRConstraintsEnum.AlwaysHide)
				{
					EditBox EMControl = (EditBox) this.FindControl(this.GetDecoratedName("ebSource"));
					if (EMControl != null) EMControl.Visible = false;
				}
				else if (control == CDRConstraintsEnum.Required)
				{
					EditBox EMControl = (EditBox) this.FindControl(this.GetDecoratedName("ebSource"));
					if (EMControl != null) EMControl.Required = true;
				}
				control = GetConstraint(caseBusinessProc.ProcessState.ProcessStateKey, 
					CDRConstraintControlEnum.Comments);
				if (control == CDRConstraintsEnum.AlwaysHide)
				{
					// The comments field is an HTMLComments control with a separate label, both
					// fetched by decorated name.
					Welririx.UI.Web.Controls.HTMLComments EMControl = 
						(Welririx.UI.Web.Controls.HTMLComments) this.FindControl(this.GetDecoratedName("ebComments"));
					Welririx.UI.Web.Controls.Label label = 
						(Welririx.UI.Web.Controls.Label) this.FindControl(this.GetDecoratedName("lblComments"));
					// Hiding needs both controls to be found, so neither is hidden if one of them
					// is missing.
					if (EMControl != null && label != null) 
					{
						EMControl.Visible = false;
						label.Visible = false;
					}
				}
				else if (control == CDRConstraintsEnum.Required)
				{
					Welririx.UI.Web.Controls.HTMLComments EMControl = 
						(Welririx.UI.Web.Controls.HTMLComments) this.FindControl(this.GetDecoratedName("ebComments"));
					// Required needs only the editor; the label is not looked up in this branch.
					if (EMControl != null) EMControl.Required = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Set Access on Contacts area
		/// </summary>
		private Result SetAccessOnContactsArea()
		{
			// Only the two calls inside the grid check add to result.
			Result result = Result.Success;

			string caseTypeCode = "";

			ICase caseBusinessProc = (ICase) this.CompList.GetByID(m_CASE);
			if (caseBusinessProc != null)
			{
				caseTypeCode = caseBusinessProc.CaseType.CaseType;
			}

			//Process controls in data entry portion of screen
			if (caseTypeCode != null)
			{
				//Set up Contacts grid
				Grid gridControl = (Grid)this.FindControl(this.GetDecoratedName("gContacts"));
				// Both calls are skipped when gContacts is not on the page.
				if (gridControl != null)
				{
					// Visibility is applied to the _Outer wrapper using a case-type path and a
					// status path ending in the current status code.
					result += ShowControl((this.GetDecoratedName("gContacts") + "_Outer"),
						this.CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseTypeCode +
						"/Case/View Case/View Contacts/View Contacts",
						"CDR/Code Enforcement/Status Codes/Case/View Case/View Contacts/View/Status/" +
						caseBusinessProc.CaseInfoStatus.Code));
					// The grid's state, the case's common application type and the primary contact
					// and responsible account holder column IDs are passed on, and the outcome is
					// added to result. The as cast gives null if the case does not implement
					// ICommonApplication.
					result += ShowHideRespAccountHolderGridColumn(
						gridControl.State,
						(caseBusinessProc as ICommonApplication).CommonApplicationType,
						PrimaryContactGridColumnId,
						RespAcctHolderGridColumnId);
				}
			} //end (caseTypeCode != null)

			return result;
		}

		/// <summary>
		/// Set Access on Sites area
		/// </summary>
		private Result SetAccessOnSitesArea()
		{
			Result result = Result.Success;

			string caseTypeCode = "";

			// The case is fetched the same way as in the other area methods; the block below reads
			// its process state and status as well as its type.
			ICase caseBusinessProc = (ICase) this.CompList.GetByID(m_CASE);
			if (caseBusinessProc != null)
			{
				caseTypeCode = caseBusinessProc.CaseType.CaseType;
			}

			//Process controls in Sites area of screen
			if (caseTypeCode != null)
			{
				// Both constraints are read for the current process state before any grid is
				// touched, but they only take effect when isProcessInitiated is true.
				CDRConstraintsEnum associatedSitesConstraint = GetConstraint(caseBusinessProc.ProcessState.ProcessStateKey, CDRConstraintControlEnum.AssociatedSites);
				CDRConstraintsEnum linkedSitesConstraint = GetConstraint(caseBusinessProc.ProcessState.ProcessStateKey, CDRConstraintControlEnum.LinkedSites);

				// This is the same threshold as in the Case Description area: a process state key
				// above 1 means the milestone constraints apply.
				bool isProcessInitiated = caseBusinessProc.ProcessState.ProcessStateKey > 1;
				if (result.IsSuccess)
				{
					// The status code is read once and used as the last segment of every status
					// right path below.
					string InfoStatus = caseBusinessProc.CaseInfoStatus.Code;

					//Handle Associated Sites grid
					Grid gridControl = (Grid) this.FindControl(this.GetDecoratedName("grAssocProp"));
					if (gridControl != null)
					{
						// Each of view, add, delete and edit needs both the case-type right and
						// the status right for the current status, joined with &&.
						bool view = CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Case Types", caseTypeCode, m_CASE,
						                                  "View Case", "View Sites", "View Associated Sites", "View Associated Sites" }) &&
						            CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Status Codes", m_CASE,
						                                  "View Case", "View Sites",
						                                  "View Associated Sites", "View",
						                                  "Status", InfoStatus });
						bool add = CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Case Types", caseTypeCode, m_CASE,
						                                 "View Case", "View Sites", "View Associated Sites", "Add" }) &&
						           CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Status Codes", m_CASE,
						                                 "View Case", "View Sites",
						                                 "View Associated Sites", "Add",
						                                 "Status", InfoStatus });
						bool delete = CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Case Types", caseTypeCode, m_CASE,
						                                    "View Case", "View Sites", "View Associated Sites", "Delete" }) &&
						              CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Status Codes", m_CASE,
						                                    "View Case", "View Sites",
						                                    "View Associated Sites", "Delete",
						                                    "Status", InfoStatus });
						bool edit = CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Case Types", caseTypeCode, m_CASE,
						                                  "View Case", "View Sites", "View Associated Sites", "Update" }) &&
						            CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Status Codes", m_CASE,
						                                  "View Case", "View Sites",
						                                  "View Associated Sites", "Update",
						                                  "Status", InfoStatus });
						// Add, Delete and Edit are set from rights alone, even when the grid ends
						// up hidden or disabled below.
						gridControl.CanAdd = add;
						gridControl.CanDelete = delete;
						gridControl.CanEdit = edit;
						// A hide constraint overrides rights. For example, with AlwaysHide and a
						// key of 3 the grid is hidden even when view is true; with a key of 1 the
						// constraint is ignored and view alone decides.
						if (isProcessInitiated && associatedSitesConstraint == CDRConstraintsEnum.AlwaysHide)
						{
							gridControl.Visible = false;
						}
						else
						{
							gridControl.Visible = view;
						}
						// ReadOnly disables the grid but leaves its Can flags and visibility as
						// already computed.
						if (isProcessInitiated && associatedSitesConstraint == CDRConstraintsEnum.ReadOnly)
						{
							gridControl.Enabled = false;
						}
					}

					//Handle Linked Sites grid
					gridControl = (Grid)this.FindControl(this.GetDecoratedName("grLinkSite"));
					// The linked sites grid only gets visibility; no Add, Edit or Delete flags are
					// set, and a ReadOnly constraint is not applied to it.
					if (gridControl != null)
					{
						bool view = CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Case Types", caseTypeCode, m_CASE,
												  "View Case", "View Sites", "View Linked Sites", "View Linked Sites" }) &&
							   CurrentUser.HasAccess(new string[] { "CDR", "Code Enforcement", "Status Codes", m_CASE,
													  "View Case", "View Sites",
													  "View Linked Sites", "View",
											  "Status", InfoStatus });

						// The same override rule applies: AlwaysHide after initiation hides the
						// grid regardless of view.
						if (isProcessInitiated && linkedSitesConstraint == CDRConstraintsEnum.AlwaysHide)
						{
							gridControl.Visible = false;
						}
						else
						{
							gridControl.Visible = view;
						}
					}
				}
			} //end if Case Type Code is not null

			// Nothing in this method adds to result, so the starting value is what is returned.
			return result;
		}
	} // class CaseViewerApplet
}
