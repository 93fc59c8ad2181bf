namespace Welririx.CDR.CodeEnforcement
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Welririx.Core;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.App;
	using Welririx.Core.Security;
	using Welririx.UI.Web.Controls;
	using Welririx.Core.Business;

	public partial class CaseViewerApplet : ApplicationViewerBaseApplet
	{
		/// <summary>
		/// Filters the pending deletes on the case details grid so only details the user may delete
		/// reach the base delete. Other grids go straight to the base implementation.
		/// </summary>
		protected override Result DeleteGridRows(GridState gs)
		{
			Result res = Result.Success;
			
			// A substring match, so any grid whose ID contains "gridCaseDetails" takes this path,
			// including decorated IDs.
			if (gs.ID.IndexOf("gridCaseDetails") != -1)
			{
				// Loops over a copy because keys are removed from DeletedKeys inside the loop, and
				// changing a list while enumerating it throws.
				foreach (int caseDetailKey in new ArrayList(gs.DeletedKeys))
				{
					ICaseDetail cd = (ICaseDetail)NewComponent(typeof(CodeEnforcement.CaseDetail).FullName);
					cd.CaseDetailKey = caseDetailKey;
					// A detail that fails to load keeps its key in DeletedKeys and is passed on to
					// the base delete.
					res = cd.LoadByKey();
					if (res.IsSuccess)
					{
						int accessId = cd.CaseDetailType.AccessItem.AccessId;
						// Access ids 0 and 1 are refused, the same as a failed permission check.
						if(accessId != 0 && accessId != 1)
						{
							IList<string> accessPath;
							Result res2 = CurrentUser.GetAccessPath(accessId, out accessPath);
							if(res2.IsSuccess)
							{
								// Swaps the last path segment for "Delete", so a path [A, B, C] is
								// checked as [A, B, Delete]. The path is assumed to be non-empty.
								int pos = accessPath.Count - 1;
								accessPath.RemoveAt(pos);

								accessPath.Add("Delete");

								// Both the type-level delete right and the status-level right for
								// the case's current status code must pass for the key to stay.
								if(CurrentUser.HasAccess(accessPath))
								{
									if(CurrentUser.HasAccess("CDR", "Code Enforcement", "Status Codes", "Case Detail", "Delete", "Status", cd.Case.CaseInfoStatus.Code))
									{
										// Skips the removal below, so the key stays queued for
										// deletion.
										continue;
									}
								}

								this.SetValidationMessage(gs.ID, "User does not have access to delete " + cd.CaseDetailType.Description + " case details.");
								gs.DeletedKeys.Remove(caseDetailKey);
							}
							else
							{
								OpenMessageBox("There was an error getting the access path from the access id.");
								gs.DeletedKeys.Remove(caseDetailKey);
							}
						}
						else
						{
							//error
							this.SetValidationMessage(gs.ID, "User does not have access to delete " + cd.CaseDetailType.Description + " case details.");
							gs.DeletedKeys.Remove(caseDetailKey);
						}
					}
				}
				// Runs only after filtering, so the base deletes just the keys that are left. The
				// refresh then shows the rows that were refused again.
				res += base.DeleteGridRows(gs);
				gs.Refresh(true);
			}
			else
			{
				res = base.DeleteGridRows (gs);
			}
			
			return res;
		}


		/// <summary>
		/// Reloads the case details and the case after the detail zoom window is closed.
		/// </summary>
		/// <returns>A <see cref="Result"/> object.</returns>
		
		public Result DetailZoomClosed(params Object[] val)
		{
			Result result = Result.Success;
		
			ICase caseRef = (ICase) CompList.GetByID(m_CASE);
			if(caseRef != null)
			{
				result = caseRef.Details.Load();
				if(result.IsSuccess)
				{
					result += this.OnCaseReload(null);
				}
			}
		
			return result;
		}

		/// <summary>
		/// Adds a CaseDetailType and updates the <see cref="Case"/>.
		/// </summary>
		/// <param name="val">() index 0 = name of the grid in the popup window.
		/// (1) index 1 of the popup grid to get the <see cref="CaseDetailType"/>,
		/// (2) index 2 based on the primary column in popup grid, that is the <see cref="CaseDetailType.CaseDetailTypeKey"/>.
		/// </param>
		/// <returns>A <see cref="Result"/> object.</returns>
		
		public Result DetailPopupClosed(params Object[] val)
		{
			Result res = Result.Success;
			
			GridState caseDetailsGrid = this.FindGridState("gridCaseDetails");
			// val[2] must hold the type key as text. A missing or empty key means nothing was
			// picked, and nothing is added.
			if (caseDetailsGrid != null && val.Length > 2 && val[2].ToString().Length > 0)
			{
				bool found = false;
				int key = int.Parse(val[2].ToString());

				ICase cse = (ICase) CompList.GetByID(m_CASE);
				// Only one detail per type: a match on the type key ends the search and nothing is
				// added.
				foreach (ICaseDetail cd in cse.Details)
				{
					if(cd.CaseDetailType.CaseDetailTypeKey == key)
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					ICaseDetail tmpCaseDetail = (ICaseDetail) NewComponent(typeof(CodeEnforcement.CaseDetail).FullName);
					// Type and case keys must be set before AddCaseDetail. The in-memory list and
					// grid change only after the add succeeds.
					tmpCaseDetail.CaseDetailType.CaseDetailTypeKey = key;
					tmpCaseDetail.Case.CaseKey = cse.CaseKey;

					res = tmpCaseDetail.AddCaseDetail();
					if (res.IsSuccess)
					{
						cse.Details.Add(tmpCaseDetail);
						caseDetailsGrid.Refresh(true);
					}
				}
			};

			return res;
		}


		
		/// <summary>
		/// Opens the case detail updateview window, and preloads the information
		/// for the currently selected case detail.
		/// </summary>
		/// <returns>A <see cref="Result"/> object.</returns>
		public Result OnEditDetail()
		{
			Result result = Result.Success;

			ICase cse = (ICase) this.CompList.GetByID(m_CASE);
			if (cse != null)
			{
				CallChildApplet(typeof(CaseDetailApplet).FullName, new EventDelegate(UpdateDetailsGrid), cse);
			}

			return result;
		}

		
		/// 
		/// <summary>
		/// Opens the case event log updateview window, and clears any values already preloaded.
		/// </summary>
		/// <returns>A <see cref="Result"/> object.</returns>
		
		public Result OnEventLogRowAdd()
		{
			Result res = Result.Success;

			ILog caseEventLog = (ILog) CompList.GetByID(m_COMPID_EventLog);
			if (caseEventLog != null)
			{
				// Clears the shared event log component so the add window opens empty and not with
				// the last row's values.
				res += caseEventLog.Clear();
				// OnClickSaveEventLog reads this flag to choose between add and update.
				SaveStateValue(m_IsAddNotUpdate, true);
				res += OpenModalWindow(this.PagePath + "/CaseInformationViewerEventLogGridUpdate.aspx", 620, 436, "Event Log");	
			}

			return res;
		}
		
/// <summary>
		/// Opens the case event log updateview window, and preloads the information
		/// for the currently selected event log row.
		/// </summary>
		/// <param name="obj">an Integer for the <see cref="CaseEventLogKey"/></param>
		/// <returns>A <see cref="Result"/> object.</returns>
		public Result OnEventLogRowChange(params Object[] obj)
		{
			Result res = Result.Success;

			ILog caseEventLog = (ILog) CompList.GetByID(m_COMPID_EventLog);
			if (caseEventLog != null)
			{
				// Cleared before loading so fields the load does not set are not carried over from
				// the row shown before.
				res += caseEventLog.Clear();
				if (res.IsSuccess)
				{
					// obj[0] must be a boxed int, or the cast throws.
					caseEventLog.CaseEventLogKey = (int) obj[0];
					res += caseEventLog.Load();
				};
				if (res.IsSuccess)
				{
					SaveStateValue(m_IsAddNotUpdate, false);
					res += OpenModalWindow(this.PagePath + "/CaseInformationViewerEventLogGridUpdate.aspx", 620, 436, "Event Log");	
				}
			}

			return res;
		}
		
		/// <summary>
		/// Saving the Event Log details.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public Result OnClickSaveEventLog(params Object[] obj)
		{
			Result res = Result.Success;

			// make sure the fields min/max length restrictions are fulfilled
			if(ValidatePageControls())
			{
			
			ILog caseEventLog = (ILog) CompList.GetByID( m_COMPID_EventLog );
			if ( caseEventLog != null )
			{
				ICase cse = (ICase) CompList.GetByID( m_CASE );
				if ( cse != null )
				{
					if(GetStateValue(m_IsAddNotUpdate) != null)
						{
							bool isAdd = (bool)GetStateValue(m_IsAddNotUpdate);
							if (!isAdd)
								{
								res += UpdateEventLog( caseEventLog, cse );
								}
							else
								{
								res += AddEventLog( caseEventLog, cse );
								}

							if ( res.IsSuccess )
							{
								res += cse.ProcessNextState();
								if( res.IsSuccess )
								{
									// The flag is cleared and the window closed only after the
									// save and ProcessNextState both succeed, so a failure leaves
									// the window open with its mode kept.
									ClearStateValue(m_IsAddNotUpdate);
									res += CloseModalView("UpdateEventLogGrid");
								}
							}
						}
					}
				}
			}
			return res;
		}


		/// <summary>
		/// Checks the case to see if the grid for case information viewer page 
		/// needs to be updated, then updates it if so.
		/// </summary>
		/// <param name="obj">An Integer containing the <see cref="CaseKey"/>.</param>
		/// <returns>A <see cref="Result"/> object.</returns>
		public Result UpdateEventLogGrid(params Object[] obj)
		{
			Result res = Result.Success;

			ICase caseRef = (ICase) CompList.GetByID(m_CASE);
			if(caseRef != null)
			{
				// Reloads the case before the grid refresh so the refreshed grid and the reloaded
				// application show the same data.
				res += caseRef.LoadByKey();
				GridState gsLog = (GridState) GetControlValueContaining("gEventLog");
				if(gsLog != null)
				{
					res += gsLog.Refresh(true);

					if(res.IsSuccess)
					{
						res += this.ReloadApplication();
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Adding the Event Log details.
		/// </summary>
		/// <param name="eventlog"></param>
		/// <param name="app"></param>
		/// <returns></returns>
		public Result AddEventLog(ILog eventlog, ICase app)
		{
			Result res = Result.Success;
			eventlog.Case.CaseKey = app.CaseKey;
			res += eventlog.AddLog();
			return res;
		}

		/// <summary>
		/// Updating the Event Log Details.
		/// </summary>
		/// <param name="eventlog"></param>
		/// <param name="app"></param>
		/// <returns></returns>
		public Result UpdateEventLog(ILog eventlog, ICase app)
		{
			Result res = Result.Success;
			res += eventlog.UpdateLog();
			return res;
		}

		/// <summary>
		/// Assigns case inspections to the proper applet and opens that applet.
		/// </summary>
		/// <returns>
		/// A <see cref="Result"/> result.
		/// </returns>
		public Result OnRecordInspectionResults()
		{
			Result res = Result.Success;
			int[] inspectionKeys = GetMultipleInspectionKeys();
			// Null means no inspection rows are selected.
			if (inspectionKeys != null)
			{
				// One key opens the single result applet with an int. Two or more open the group
				// applet with the whole array.
				if (inspectionKeys.Length == 1)
				{
					CallChildApplet(
						typeof(CaseInspectionRecordResultApplet).FullName,
						new EventDelegate(OnUpdateInspectionGrid),
						inspectionKeys[0]);
				}
				else
				{
					CallChildApplet(
						typeof(CaseInspectionRecordResultGroupApplet).FullName,
						new EventDelegate(OnUpdateInspectionGrid),
						inspectionKeys);
				}
			}
			else
			{
				OpenMessageBox(LoadLocalString("NoRowsSelectedInGrid"));
			}
			return res;
		}

		/// <summary>
		/// Refreshes the inspection grid after selecting inspections and sending them to the 
		/// inspection result applet by updating the grid.
		/// </summary>
		/// <param name="vals">boolean, true if the grid needs to be refreshed.</param>
		/// <returns>
		/// A <see cref="Result"/> result.
		/// </returns>
		public Result OnUpdateInspectionGrid(params object[] vals)
		{
			Result res = Result.Success;
			// vals[0] must be a bool. False or no argument leaves the grid as it is.
			if (vals.Length > 0 && (bool)vals[0] && res.IsSuccess)
			{
				GridState gsInspections =
					(GridState)GetControlValContaining(GetDecoratedName("gInspections"));
				if (gsInspections != null)
				{
					// Clears the selections before the reload so the refreshed grid does not keep
					// selections of rows that may have changed.
					res = gsInspections.ClearSelections();
					ICase cse = (ICase) CompList.GetByID(m_CASE);
					cse.Inspections.Load();
					res = gsInspections.Refresh(true);
				}
				if (res.IsSuccess)
				{
					res += OnApplicationReload();
				}
			}
			return res;
		}

		/// <summary>
		/// Returns the CaseInspectionKey of each selected row, or null when nothing is selected.
		/// The array has one slot per selected row, and a row with no bound CaseInspectionKey cell
		/// leaves 0 in its slot.
		/// </summary>
		private int[] GetMultipleInspectionKeys()
		{
			int[] inspectionKeys = null;
			int index = 0;
			String decoratedName = GetDecoratedName("gInspections");
			if (decoratedName != null)
			{
				GridState gsInspections =
					GetControlValue(decoratedName) as GridState;
				if (gsInspections != null && gsInspections.SelectedRows.Count > 0)
				{
					inspectionKeys = new int[gsInspections.SelectedRows.Count];
					foreach (GridState.GridRow gridRow in gsInspections.SelectedRows)
					{
						foreach (GridState.GridCell cell in gridRow.Cells)
						{
							if ((cell.Column.ID != null) &&
								(cell.Column.Bind.CompareTo("CaseInspectionKey") == 0))
							{
								// The cell value must parse as an int, or this throws.
								inspectionKeys[index] = int.Parse(cell.Value.ToString());
								index++;
								break;
							};
						};
					};
				};
			}
			return inspectionKeys;
		}

		/// <summary>
		/// Assigns case reviews to the proper applet and opens that applet.
		/// </summary>
		/// <returns>
		/// A <see cref="Result"/> result.
		/// </returns>
		public Result OnRecordReviewResults()
		{
			Result res = Result.Success;
			int[] reviewKeys = GetMultipleReviewKeys();
			// Null means no review rows are selected.
			if (reviewKeys != null)
			{
				// One key opens the single result applet. Two or more open the group applet.
				if (reviewKeys.Length == 1)
				{
					CallChildApplet(
						typeof(CaseReviewRecordResultApplet).FullName,
						new EventDelegate(OnUpdateReviewGrid),
						reviewKeys[0]);
				}
				else
				{
					CallChildApplet(
						typeof(CaseReviewRecordResultGroupApplet).FullName,
						new EventDelegate(OnUpdateReviewGrid),
						reviewKeys);
				}
			}
			else
			{
				OpenMessageBox(LoadLocalString("NoRowsSelectedInGrid"));
			}
			return res;
		}

		/// <summary>
		/// Refreshes the review grid after selecting reviews and sending them to the 
		/// review result applet by updating the grid.
		/// </summary>
		/// <param name="vals">boolean, true if the grid needs to be refreshed.</param>
		/// <returns>
		/// A <see cref="Result"/> result.
		/// </returns>
		public Result OnUpdateReviewGrid(params object[] vals)
		{
			Result res = Result.Success;
			// vals[0] must be a bool. False or no argument leaves the grid as it is.
			if (vals.Length > 0 && (bool)vals[0] && res.IsSuccess)
			{
				GridState gsReviews =
					(GridState)GetControlValContaining(GetDecoratedName("gReviews"));
				if (gsReviews != null)
				{
					res = gsReviews.ClearSelections();
					ICase cse = (ICase) CompList.GetByID(m_CASE);
					cse.Reviews.Load();
					res = gsReviews.Refresh(true);
				}
				if (res.IsSuccess)
				{
					res += OnApplicationReload();
				}
			}
			return res;
		}

		/// <summary>
		/// Returns the ReviewKey of each selected row, or null when nothing is selected. A row with
		/// no bound ReviewKey cell leaves 0 in its slot.
		/// </summary>
		private int[] GetMultipleReviewKeys()
		{
			int[] reviewKeys = null;
			int index = 0;
			String decoratedName = GetDecoratedName("gReviews");
			if (decoratedName != null)
			{
				GridState gsReviews =
					GetControlValue(decoratedName) as GridState;
				if (gsReviews != null && gsReviews.SelectedRows.Count > 0)
				{
					reviewKeys = new int[gsReviews.SelectedRows.Count];
					foreach (GridState.GridRow gridRow in gsReviews.SelectedRows)
					{
						foreach (GridState.GridCell cell in gridRow.Cells)
						{
							if ((cell.Column.ID != null) &&
								(cell.Column.Bind.CompareTo("ReviewKey") == 0))
							{
								reviewKeys[index] = int.Parse(cell.Value.ToString());
								index++;
								break;
							};
						};
					};
				}
			}
			return reviewKeys;
		}

		/// <summary>
		/// Swaps out the grid and displays a grid of fee payments for review.
		/// </summary>
		/// <returns>A <see cref="Result"/> result.</returns>
		public Result OnReviewAllPayments()
		{
			Result res = Result.Success;
			res = SwapView(this.DecoratorTabPane + "uccActFeePaymentSwap", this.PagePath + "/CaseViewerFeePaymentGrid.ascx");
			ICase cse = (ICase) CompList.GetByID(m_CASE);
			if (cse != null)
			{
				// The confirm link is enabled only when the user holds both the case-type right
				// and the right for the case's current status code.
				bool hasPermission = CurrentUser.HaveAccRight(
					"CDR/Code Enforcement/Application Types/" + 
					cse.CaseType.CaseType +
					"/Application/View Application/Action Menu/Confirm Payment",
					"CDR/Code Enforcement/Status Codes/Application/View Application/Action Menu/Confirm Payment/Status/" +
					cse.CaseInfoStatus.Code
					);
				SetControlAttribute(this.DecoratorTabPane + "labelConfirmPaymentLink", "InfoViewerEnabled", "InfoViewerEnable", hasPermission);
			}
			return res;
		}

		public Result OnFeeCreateReturn(params Object[] keys)
		{
			Result res = Result.Success;

			String select = "";
			// No arguments or a "Close" result means the fee window was dismissed, so nothing is
			// reloaded.
			if ( keys == null || keys.Length == 0 ) return res;
			select = (keys[0]).ToString();
			if ( select.CompareTo ( "Close" ) == 0 ) return res;
			
			ICase cse = (ICase) CompList.GetByID(m_CASE);
			if (cse != null)
			{
				if (cse.Application.ApplicationKey > 1)
				{
					this.ReloadApplication();
				}
			}

			return res;
		}

		/// <summary>
		/// Takes a condition action, fills in the parameter component with information from a grid,
		/// then performs that action.
		/// </summary>
		/// <param name="nAction">A <see cref="UpdateView.UPDATEVIEW_MethodType"/>
		/// for the action to take on the <see cref="Condition"/> component.</param>
		/// <returns>A <see cref="Result"/> result.</returns>
		private Result DoAddOrUpdateCondition(int nAction)
		{
			Result res = Result.Success;
		
			IConditionType conditionCompType = 
				(IConditionType) NewComponent(typeof(ConditionType).FullName);
			ICondition conditions =
				(ICondition) NewComponent(typeof(Condition).FullName);
			string grid = "gConditions";

			string sKey;
		
			ICase cse = (ICase) CompList.GetByID(m_CASE);
			if(cse != null)
			{
				string sConditionTypeKey = GetGridCellData ( "ConditionType.ConditionTypeKey" , grid, nAction);
				// The converter throws if the grid cell does not hold an integer.
				int conditionTypeKey = ( int ) TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(sConditionTypeKey);
				
				// An update loads the existing condition first. An add only attaches it to the
				// case.
				if (nAction == m_nActionUpd)
				{
					string sCaseConditionKey = GetGridCellData("CaseConditionKey", grid, nAction);
					conditions.CaseConditionKey = (int) TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(sCaseConditionKey);
					conditions.LoadByKey();
				}
				else
				{
					conditions.Case = cse;
				}
				conditions.ConditionType.Code = GetGridCellData( "CaseConditionType.Code" , grid, nAction);
				conditions.ConditionType.CaseConditionTypeKey = conditionTypeKey;
				conditions.ApprovalCode.Code				= GetGridCellData("ApprovalCode.Code", grid, nAction);
				String tempVal = GetGridCellData("ApprovedDateTime", grid, nAction);
				try
				{
					conditions.ApprovedDateTime				= (DateTime) TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(tempVal);
				}
				catch (Exception ex)
				{
					res = new Result(1004, ResultSeverity.Fatal, ex.Message, ex);
				};
				if (res.IsSuccess)
				{
					conditions.ApprovedBy.EmployeeID			= GetGridCellData("ApprovedBy.EmployeeID", grid, nAction);
					conditions.AppliedBy.EmployeeID				= GetGridCellData("AppliedBy.EmployeeID", grid, nAction);
				};
				if (res.IsSuccess)
				{
					tempVal = GetGridCellData("AppliedDateTime", grid, nAction);
					try 
					{
						conditions.AppliedDateTime					= (DateTime) TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(tempVal);
					}
					catch (Exception ex)
					{
						res = new Result(1004, ResultSeverity.Fatal, ex.Message, ex);
					}
				}
				string sIsSupervisorRequired = GetGridCellData("IsSupervisorRequired", grid, nAction);
				// Only the exact text "Y" counts as true. Any other value, including empty, is
				// false.
				conditions.IsSupervisorRequired				= (sIsSupervisorRequired.ToString() == "Y")? true : false;
				if (res.IsSuccess)
				{
					conditions.AssignedTo.EmployeeID			= GetGridCellData("AssignedTo.EmployeeID", grid, nAction);
				};
				if (res.IsSuccess)
				{
					conditions.Comments = GetGridCellData("Comments", grid, nAction);
				};
			
				if (nAction == m_nActionUpd && res.IsSuccess)
				{
					sKey = GetGridCellData("ConditionKey", grid, nAction);
					conditions.CaseConditionKey = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(sKey);
					res = cse.UpdateCondition(conditions);
				}
				else if (res.IsSuccess)
					res = cse.AddCondition(conditions);

				// Reloads whenever the case key is above 1, whether or not the save succeeded.
				if (cse.CaseKey > 1)
					this.ReloadApplication();
			}

			return res;
		}

		/// <summary>
		/// Displays the condition popup window, used to add a condition.
		/// </summary>
		/// <returns>A <see cref="Result"/> result.</returns>
		public Result OnConditionAdd()
		{
			Result res = Result.Success;
		
			ICase cse = (ICase) this.CompList.GetByID(m_CASE);
			if(cse != null)
			{
			
				res = CallChildApplet(typeof(CaseConditionApplet).FullName, new EventDelegate(OnCaseReload), 1, cse.CaseKey, "Add");
			}
			else
			{
				res = new Result(this, 1, ResultSeverity.Error, "Case came from CompList as null.");
			}

			return res;
		}

		
		/// <summary>
		/// Updates the Condition UpdateView applet if the UpdateView
		/// returns true.
		/// </summary>
		/// <param name="obj">boolean, true if grid needs to be refreshed</param>
		/// <returns>
		/// A <see cref="Result"/> result.
		/// </returns>
		public Result UpdateConditions(params object[] obj)
		{
			Result res = Result.Success;
			ICase cse = (ICase) this.CompList.GetByID(m_CASE);

			if ( cse != null )
			{
				res += cse.LoadByKey();
			}
			
			GridState gs = (GridState) GetControlValueContaining("gConditions");
			if (gs != null)
			{
				gs.Refresh(true);
			}
			return res;
		}

		/// <summary>
		/// Displays the condition popup window, used to edit an existing condition.
		/// </summary>
		/// <returns>A <see cref="Result"/> result.</returns>
		public Result OnConditionChange(object key)
		{
			Result res = Result.Success;

			ICase cse = (ICase) CompList.GetByID(m_CASE);
			if ( cse != null )
			{
				res = CallChildApplet(typeof(CaseConditionApplet).FullName, new EventDelegate(OnCaseReload), key, cse.CaseKey, "Update");
			}
			else
			{
				res = new Result(this, 1, ResultSeverity.Error, "Case came from CompList as null.");
			}

			return res;
		}

		/// <summary>
		/// Two or more selected conditions open the multi-approval applet. Exactly one opens the
		/// single-condition editor. None shows a message.
		/// </summary>
		public Result OnMultiCondApprv()
		{
			Result res = Result.Success;
			ArrayList conKeys = new ArrayList();
			GridState grCaseCondition = (GridState) GetControlValueContaining("gConditions");

			if ( grCaseCondition != null )
			{
				foreach ( GridState.GridRow row in grCaseCondition.SelectedRows )
				{	
					String f_KeyVal = row.Cells[grCaseCondition.PrimaryColumn].Value.ToString();	
					// Rows with an empty key cell are skipped and do not count toward the
					// selection.
					if ( f_KeyVal.Length > 0 )
					{
						int key = int.Parse ( f_KeyVal );
						conKeys.Add ( key );
					}
				}
			}

			ICase cse = (ICase) this.CompList.GetByID(m_CASE);

			if ( conKeys.Count > 1 )
			{
				if ( cse != null && conKeys.Count > 0 )
				{
					res = this.CallChildApplet ( typeof(CaseConditionMultiApprovalApplet).FullName, new EventDelegate ( OnCaseReload ), conKeys, cse.CaseKey );
				}
			}
			else if ( conKeys.Count == 1 )
			{
				res = this.OnConditionChange ( conKeys[0] );
			}
			else
			{
				OpenMessageBox("At least one condition must be selected."); 
			}

			return res;
		}

		/// <summary>
		/// Displays the change case info applet.
		/// </summary>
		/// <returns>A <see cref="Result"/> result.</returns>
		public Result OnChangeCaseInfo()
		{
			Result res = Result.Success;
			ICase cse = (ICase) CompList.GetByID(m_CASE);
			if ( cse != null )
			{
				if ( cse.CaseKey > 1 )
				{
					res += this.CallChildApplet ( typeof(CaseChangeAPInfoApplet).FullName, new EventDelegate ( OnCaseReload ), cse.CaseKey );
				}
			}
			else
			{
				res = new Result(this, 1, ResultSeverity.Error, "Case was null from CompList in OnChangeCaseInfo.");
			}
			return res;
		}

		/// <summary>
		/// Checks the case to see if the grid for case information viewer page 
		/// needs to be updated, then updates it if so.
		/// </summary>
		/// <param name="obj">A CaseKey from the AddressApplet if there was a CaseKey.</param>
		/// <returns>A <see cref="Result"/> result.</returns>
		public Result UpdateCaseInfo(params object[] obj)
		{
			Result result = Result.Success;

			ICase cse = (ICase) this.CompList.GetByID(m_CASE);

			if(cse != null)
			{
				result += cse.LoadByKey();
			}
		
			return result;
		}

		/// <summary>
		/// Loads the specified Case Condition based on the key or a grid.
		/// </summary>
		/// <param name="keys">String or Object array. If a String an integer value,
		/// if an Object a reloadGridOnSuccess boolean value.</param>
		/// <returns></returns>
		public Result LoadCondition(params object[] keys)
		{
			Result result = Result.Success;
			
			// keys[0] must be a bool, or the cast throws.
			bool reloadGridOnSuccess = (bool) keys[0];
			if (reloadGridOnSuccess)
			{
				GridState gsConditions = (GridState)GetControlValueContaining("gConditions");
				if (gsConditions != null)
				{
					ICase theCase = (ICase) CompList.GetByID(m_CASE);
					theCase.Conditions.Load();
					gsConditions.Refresh(true);
				}
			}

			return result;
		}

		/// <summary>
		/// Deletes a condition based on the grid selection, using the DeletedKeys property.
		/// </summary>
		/// <returns></returns>
		public Result OnConditionDelete()
		{
			Result res = Result.Success;

			ICondition conditions = (ICondition)NewComponent(typeof(Condition).FullName);
			ICase cse = (ICase) this.CompList.GetByID(m_CASE);

			Object answer = GetControlValueContaining("gConditions");
			GridState gsConditions = answer as GridState;
			if (gsConditions != null)
			{
				ArrayList arKeys = gsConditions.DeletedKeys;
				// Acts only when exactly one key is queued for deletion, and only on keys above 1.
				if (arKeys.Count == 1)
				{
					String stKey = arKeys[0].ToString();
					conditions.CaseConditionKey = Int32.Parse(stKey);
					if(res.IsSuccess && conditions.CaseConditionKey > 1)
					{
						if (cse != null)
							res = cse.DeleteCondition(conditions);
					}
				}
			}

			if(res.IsSuccess && cse != null && cse.CaseKey > 1)
				OnCaseReload();

			return res;
		}


	


		/// <summary>
		/// Opens the CaseConditionTypePopup applet.
		/// </summary>
		/// <returns>
		/// A <see cref="Result"/> result.
		/// </returns>
		public Result CaseConditionTypePopup()
		{
			Result res = Result.Success;
			// args[0] is true. args[1] is the case type key, or null when there is no case.
			object[] args = new object[] { true, null };
			ICase cse = (ICase)CompList.GetByID(m_CASE);
			if (cse != null)
			{
				// Loads the case first so CaseType is filled before its key is read.
				if(!cse.IsLoaded)
				cse.LoadByKey();
				args[1] = cse.CaseType.CaseTypeKey;
			}
			
			// Stores the calling control's ID in the session so ConditionPopupClosed knows which
			// control gets the chosen code.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			res = CallChildApplet(
				typeof(CaseConditionTypePopupApplet).FullName,
				new EventDelegate(ConditionPopupClosed),
				args);
			return res;
		}

		/// <summary>
		/// For the CaseApplet, this method receives data from the popup window.
		/// </summary>
		/// <returns>
		/// A <see cref="Result"/> result.
		/// </returns>
		public Result ConditionPopupClosed(params object[] info)
		{
			GridState gsData =
				FindGridState("gConditions");

			if (info != null && info.Length > 0 &&
				(info[0] is GridState) &&
				(VContext.Session[SessionPopupSource] != null))
			{
				string decodName = (string)VContext.Session[SessionPopupSource];
				// Removed once read, so a later close without a new popup does nothing.
				VContext.Session.Remove(SessionPopupSource);
				GridState gsTmp = info[0] as GridState;
				if (gsTmp != null && gsTmp.SelectedRows.Count > 0)
				{
					foreach (GridState.GridRow row in gsTmp.SelectedRows)
					{
						foreach (GridState.GridCell cell in row.Cells)
						{
							if (cell.Column.ID != null)
							{
								if (cell.Column.Bind.CompareTo("ConditionType.ConditionTypeKey") == 0)
								{
									int key = int.Parse(cell.Value.ToString());
									// Only keys above 1 are written. Column 10 of the editor
									// record is assumed to hold the condition type key.
									if (key > 1 && gsData != null)
									{
										gsData.SetCellValue(
											"_EDITOR_RECORD_",
											gsData.Columns[10],
											key);
										SaveStateValue(m_KeyFromPopup, true);
									}
								}
								else if (cell.Column.Bind.CompareTo("ConditionType.Code") == 0)
								{
									SetControlValue(
										decodName,
										cell.Value.ToString());
								}
							}
						}
					}
				};
			}

			return Result.Success;
		}
		
		
		/// <summary>
		/// Grabs selected case and displays Public Site Notification Applet
		/// </summary>
		/// <returns></returns>
		public Result OnGenerateNotification()
		{
			Result res = Result.Success;

			ICase cse = (ICase) CompList.GetByID(m_CASE);

			if ( cse != null )
			{
				if ( cse.CaseKey > 1 )
				{
					// The applet is named by its type string and has no callback, so the case is
					// not reloaded when it closes.
					res = this.CallChildApplet("Welririx.MapDrawer.CaseElectronicNotificationsApplet", null, cse.CaseNumber);
				}
			}
			return res;
		}

		/// <summary>
		/// Updates the Case UpdateView applet, as well as associated and
		/// linked grids and address applets on the page when the UpdateView
		/// returns true.
		/// </summary>
		/// <param name="obj">boolean, true if grid needs to be refreshed</param>
		/// <returns>
		/// A <see cref="Result"/> result.
		/// </returns>
		public Result UpdateAddress(params object[] obj)
		{
			Result res = Result.Success;
			ICase cse = (ICase) this.CompList.GetByID(m_CASE);

			if ( cse != null )
				res += cse.LoadByKey();

			//Update the link and associate location grids
			res += this.RefreshAssociatedLocations();
			res += this.RefreshLinkedLocations();

			res += ReloadAddressApplets();
			return res;
		}

		/// <summary>
		/// Displays the case change address/site & property applet.
		/// </summary>
		/// <returns>
		/// A <see cref="Result"/> result.
		/// </returns>
		public Result OnChangeAddress()
		{
			Result res = Result.Success;
			ICase cse = (ICase) CompList.GetByID(m_CASE);
			if(cse != null)
			{	
				if (cse.CaseKey > 1)
				{
					res = CallChildApplet(typeof(CaseChangeSitePropertyApplet).FullName, new EventDelegate(OnCaseReload), cse.CaseKey);
				};
			}
			else
			{
				res = new Result(this, 1, ResultSeverity.Error, "CodeEnforcement Application came from CompList as null.");
			}

			return res;
		}

		/// <summary>
		/// Opens the Case Bulk Add applet.
		/// </summary>
		/// <returns>A <see cref="Result"/> result.</returns>
		public Result OnGroupAdd()
		{
			Result res = Result.Success;

			ICase cse = (ICase)this.CompList.GetByID(m_CASE);
			res = cse.LoadByKey();
			if (cse != null)
			{
				// Opens the bulk add applet only for case keys above 1.
				if (cse.CaseKey > 1)
					res = CallChildApplet(typeof(CaseBulkAddApplet).FullName, new EventDelegate(OnCaseReload), cse.CaseKey);
			}
			return res;
		}

		/// <summary>
		/// Opens the CaseViewDepositsApplet.
		/// </summary>
		/// <returns>
		/// A <see cref="Result"/> result.
		/// </returns>
		public Result OnViewAllDeposits()
		{
			Result res = Result.Success;

			ICase cse = (ICase)CompList.GetByID(m_CASE);
			if ((cse != null) && (cse.CaseKey > 1))
			{
				res = CallChildApplet(
					typeof(CaseViewDepositsApplet).FullName,
					null,
					cse.CaseKey);
			}
			return res;
		}
	}
}
