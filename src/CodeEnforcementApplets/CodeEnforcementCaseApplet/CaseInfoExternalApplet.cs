/*
 * Fills a tab with a grid of cases tied to an address or a contractor. Each DMTab method queues a
 * command that loads CaseInfoExternal.ascx into the named tab and preloads its controls. It then
 * prepares a case or case-contact component and calls the matching LoadAPGrid overload. Both
 * overloads put the first returned table into the grid, or into its stored GridState. The
 * contractor path first runs FilterOpenCases to drop cases whose status the user may not view.
 */
using System.Text;
namespace Welririx.CDR.CodeEnforcement {
	using System;
	using System.Data;
	using System.Text;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.Core.Enums;
	using Welririx.Core.Data.Paging;
	using Welririx.Core.Collections;
	using Welririx.Exceptions;
	using Welririx.Messaging;
	using Welririx.EventLog;

	using Welririx.Resources;
	using Welririx.Finance;
	using Welririx.Property;
	using Welririx.User;
	using Welririx.Specification;
	using Welririx.Utility;
	using Welririx.Validation;
	using Welririx.FactorGroup;

	using Welririx.UI.Web;
	using Welririx.UI.Web.Validation;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	public class CaseInfoExternalApplet : ContainedVisualApplet {
		public CaseInfoExternalApplet() {
		}

		/// <summary>
		/// Registers a case component named Case, which DMTabCaseAddr reuses and recreates only if
		/// it is missing.
		/// </summary>
		protected override Result SetDefaultValues() {
			Result result = base.SetDefaultValues();
			if (result.IsSuccess) {
				CompList.Add("Welririx.CDR.CodeEnforcement.Case", "Case");
			}
			return result;
		}

		/// <summary>
		/// When strGridID names a control found on the page, the first table goes straight into
		/// that grid; otherwise it goes into the GridState from GetControlValue. Any later tables
		/// are ignored, and a failed load leaves the grid untouched.
		/// </summary>
		private Result LoadAPGrid(ICase paramAP, string strGridID) {
			Result result = Result.Success;
			DataSetPager aLookupData;

			result = paramAP.LoadAPInfoByAddressKey(out aLookupData);

			if (result.IsSuccess) {
				Grid gr = (Grid)FindControl(strGridID);
				if (gr != null) {
					if (aLookupData.Tables.Count > 0) {
						DataTablePager locTable = aLookupData.Tables[0];
						gr.AddData(locTable);
					}
				} else {
					GridState aGridState = (GridState) GetControlValue(strGridID);
					if (aGridState != null && aLookupData.Tables.Count > 0 ) {
						DataTablePager locTable = aLookupData.Tables[0];
						aGridState.AddData(locTable);
					}
				}
			}
			return result;
		}

		//************************************************************************
		protected void FilterOpenCases(ref DataSetPager LookupData) {
			// Keeps, in their original order, only the rows whose CASEINFOSTATUS is non-empty and
			// whose status right the user holds. Example: statuses Open, empty and Closed, with
			// only the right ending "/Status/Open", leave one row. Tables[0] must exist. If the
			// status codes fail to load or return nothing, the data is left unfiltered.
			Result result = Result.Success;
			// create a data table to which you will add any rows to keep in the order
			DataTablePager loFilteredTable = new DataTablePager(LookupData.Tables[0].DataTable.Clone());
			
			IStatusCodeCollection scComp = 
				(IStatusCodeCollection)NewComponent("Welririx.CDR.CodeEnforcement.StatusCodeCollection", CurrentUser);
			if(scComp != null)	{						
				result = scComp.Load();	// load no filter
				if (result.IsSuccess  && !result.IsNoDataFound)
				{
					StringBuilder rightBuilder;
					string caseStatus;
					foreach (DataRow row in LookupData.Tables[0].Rows) { 
						caseStatus = "";
						if(row["CASEINFOSTATUS"] != System.DBNull.Value)
							caseStatus = (string)row["CASEINFOSTATUS"];

						if(caseStatus.Length > 0) 	{						
							//check the right is granted						
							rightBuilder = new StringBuilder();
							rightBuilder.Append(
								"CDR/Code Enforcement/Status Codes/Case/View Case/View/Status/"
							);
							rightBuilder.Append(
								caseStatus
							);
							if(CurrentUser.HaveAccRight(rightBuilder.ToString()))
								loFilteredTable.DataTable.ImportRow(row);
						}
					}
					// The kept rows are copied back into the caller's table, so the ref parameter
					// carries the filtered result.
					LookupData.Tables[0].DataTable.Clear();
					foreach (DataRow keptRow in loFilteredTable.DataTable.Rows)
						LookupData.Tables[0].DataTable.ImportRow(keptRow);
				}
			}
		} 

		//*********************

		private Result LoadAPGrid(ICaseContact paramCaseContact, string strGridID) {
			Result result = Result.Success;
			DataSetPager aLookupData;

			// Works like the address overload, except that it looks up cases by the contact's
			// contractor ID and filters them by status right before filling the grid.
			result = paramCaseContact.LoadCaseInfoByContractorID(out aLookupData);

			if (result.IsSuccess) {

				// filter out all cases either none access right granted with respect to Status
				FilterOpenCases(/*in/out*/ref aLookupData);

				Grid gr = (Grid)FindControl(strGridID);
				if (gr != null) {
					if (aLookupData.Tables.Count > 0) {
						DataTablePager locTable = aLookupData.Tables[0];
						gr.AddData(locTable);
					}
				} else {
					GridState aGridState = (GridState) GetControlValue(strGridID);
					if (aGridState != null && aLookupData.Tables.Count > 0 ) {
						DataTablePager locTable = aLookupData.Tables[0];
						aGridState.AddData(locTable);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// keys[1] is both the address key and the load switch: numKeys is that key, or 1 when it
		/// is absent, and the grid is filled only above 1. Example: ("Cases", 57) loads address 57,
		/// while ("Cases") shows an empty tab. The grid's result is added to the tab-fill result.
		/// </summary>
		public Result DMTabCaseAddr(params object[] keys) {	
			// keys[0] = tab name
            // keys[1] = Address key
            CmdFillTab aCmd = new CmdFillTab(VContext.SourceID, (string)keys[0],  PagePath + "/CaseInfoExternal.ascx", false, "");
			Result result = Page.AddCommand(aCmd);

			Grid gr = null;
			int numKeys;
			if (keys.Length > 1)
				numKeys = (int)keys[1];
			else numKeys = 1;

			// Controls must be preloaded before FindControl can see gCaseInfoExternal in the added
			// tab.
			if (result.IsSuccess)
				result = aCmd.PreloadChildControls();

			if (result.IsSuccess) {
				gr	= (Grid) FindControl("gCaseInfoExternal");
			}

			if (gr != null) {
				gr.UseBindForId = true;
				if (numKeys > 1) {
					ICase aAppl = (ICase) CompList.GetByID("Case");
					if (aAppl == null) {
						CompList.Add("Welririx.CDR.CodeEnforcement.Case", "Case");
						aAppl = (ICase)CompList.GetByID("Case");
					}

					if (aAppl != null) {
						aAppl.Clear();
						if (aAppl.Address == null) {
							IAddress aAddr = (IAddress) NewComponent("Welririx.Property.Address", CurrentUser);
							aAddr.AddressKey = (int)keys[1];
							aAppl.Address = aAddr;
						} else {
							aAppl.Address.AddressKey = (int)keys[1];
						}

						if (gr.ClientID.Length > 0) {
							result += LoadAPGrid(aAppl, gr.ClientID);
						}
					}
				}
			} // if gr != null
			return result;
		}

		/// <summary>
		/// A single space stands for "no contractor", just as an empty ID does, so only the empty
		/// tab is shown. Unlike DMTabCaseAddr, the grid's result replaces the tab-fill result.
		/// </summary>
		public Result DMTabCaseContractor(params object[] keys) {	
			// keys[0] = tab name
			// keys[1] = Contractor Id
			CmdFillTab aCmd = new CmdFillTab(VContext.SourceID, (string)keys[0],  PagePath + "/CaseInfoExternal.ascx", false, "");
			Result result = Page.AddCommand(aCmd);

			Grid gr = null;

			string conID = "";
			if(keys != null && keys.Length > 1)
				conID = (string)keys[1];
			else
				conID = " ";

			if (result.IsSuccess)
				result = aCmd.PreloadChildControls();

			if (result.IsSuccess) {
				gr	= (Grid) FindControl("gCaseInfoExternal");
			}

			if (gr != null) {
				gr.UseBindForId = true;
				if (conID.Length > 0 && conID.CompareTo(" ") != 0) {
					ICaseContact aCaseContact = (ICaseContact) Welririx.Core.ServerApplication.NewComponent(
						"Welririx.CDR.CodeEnforcement.CaseContact", null, CurrentUser) ;
					if (aCaseContact != null) {
						aCaseContact.Contact.Identity.ContractorId = conID;

						if (gr.ClientID.Length > 0) {
							result = LoadAPGrid(aCaseContact, gr.ClientID);
						}
					}
				}
			} // if gr != null
			return result;
		}
	}
}
