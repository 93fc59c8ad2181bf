/*
 * Shows the conditions grid for one code enforcement case. The case is registered in the component
 * list under "Case" and is loaded from an integer key in InitView or InitViewEx. Grid rights (add,
 * edit, delete and view) come from permission paths built from the parent delegate's
 * BaseAccessPath and AccessType plus the case status code. Client IDs of grids found in the
 * container, and of gConditions, are collected into a list that survives requests through state;
 * GetGridID resolves short grid names against that list. Adds and changes go through the
 * CaseConditionApplet child applet and deletes read the grid state's DeletedKeys; after a change
 * the grid state is refreshed and the case reloaded.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.Security.Authentication;
using Welririx.CDR;
using Welririx.CDR.CodeEnforcement;

namespace Welririx.CDR.CodeEnforcement
{
	public class CaseConditionGridApplet : Welririx.UI.Web.ContainedVisualApplet
	{
		#region Components
		/// <summary>
		/// Component-list ID for the case object; it is registered in SetDefaultValues and fetched
		/// again by the handlers below.
		/// </summary>
		private const string m_Case = "Case";
		/// <summary>
		/// Action flags. In GetGridCellData, 1 reads the grid state's AddedRows and any other value
		/// reads UpdatedRows. OnConditionAdd also passes 1 to the child applet as its first
		/// argument.
		/// </summary>
		private const int m_nActionAdd = 1;
		private const int m_nActionUpd = 2;
		#endregion
		#region Session Names
		/// <summary>
		/// State key under which m_GridNamesList is saved between requests.
		/// </summary>
		private const string m_GridNames = "GridNames";
		#endregion
		#region Local Variables
		/// <summary>
		/// Client IDs of the grids seen on this applet's page, searched by suffix in GetGridID. It
		/// is null until SetDefaultValues creates it or RetrieveStateSettings restores it.
		/// </summary>
		private ArrayList m_GridNamesList;
		/// <summary>
		/// State key for a flag that PopupClosed sets true after it writes a condition type key
		/// from the popup into the grid. SetDefaultValues resets the flag to false.
		/// </summary>
		private String m_KeyFromPopup = "KeyFromPopup";
		#endregion
		#region Constructor
		public CaseConditionGridApplet()
		{
		}
		#endregion
		#region Misc Applet Overrides
		protected override string PageUrl
		{
			get
			{
				return PagePath + @"/CaseConditionGrid.ascx";
			}
		}
		protected string SessionPopupSource
		{
			// The key is prefixed with this applet instance's ID, so each instance keeps its own
			// popup source entry in the shared session.
			get { return VContext.InstanceId + "_SOURCE"; }
		}
		protected override Result SetDefaultValues()
		{
			Result r = base.SetDefaultValues();
			this.SaveStateValue(this.m_KeyFromPopup, false);
			// A new empty list on first setup; on later requests RetrieveStateSettings replaces it
			// with the saved list.
			m_GridNamesList = new ArrayList();
   
			if (r.IsSuccess)
			{
				if(CompList != null)
				{
					CompList.Clear();
				}
				// Registers the case component under m_Case so that InitView and InitViewEx can
				// fill it by key.
				CompList.Add("Welririx.CDR.CodeEnforcement.Case", m_Case);
			}

			return r;
		}
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();
			this.ClearStateValue(m_GridNames);
			this.ClearStateValue(this.m_KeyFromPopup);
			// InitViewEx sets ExtCond and InitialLoad reads it, so it is cleared together with the
			// other state values.
			this.ClearStateValue("ExtCond");
		}
		protected override Result RetrieveStateSettings()
		{
			Result r = base.RetrieveStateSettings ();
			// Restores the list saved by SaveStateSettings. The result is null if nothing was
			// saved, which the null checks in InitViewEx and InitialLoad allow for.
			m_GridNamesList = (ArrayList)GetStateValue(m_GridNames);
			return r;
		}
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
			this.SaveStateValue(m_GridNames, m_GridNamesList);
		}
		public override Result InitView(object key) 
		{
			Result r = Result.Success;
			r = base.InitView(key);
			if (r.IsSuccess)
			{
				// Only int keys greater than 1 load a case. For example, key 42 sets CaseKey to 42
				// and calls LoadByKey, while null, a string key or 1 leave the case unloaded.
				if (key != null && key is int && (int)key > 1)
				{
					ICase caseVal = (ICase) CompList.GetByID(m_Case);
					// Cleared before the key is set so that no fields from an earlier load stay on
					// the component.
					caseVal.Clear();
					caseVal.CaseKey = (int)key;
					r = caseVal.LoadByKey();
				}
			}
			return r;
		}
		public override Welririx.Core.Result InitViewEx(object key, UserControlContainer ucc)
		{
			Result r = Result.Success;
			r = base.InitViewEx(key, ucc);
			if (r.IsSuccess)
			{
				if (ucc.Controls.Count > 0)
				{
					// Walks two levels: each direct child of the container, then that child's
					// children. The client ID of every Grid found there is recorded for GetGridID.
					foreach (Control gparent in ucc.Controls)
					{
						// Any child in the container sets ExtCond to true. InitialLoad reads this
						// flag to make gConditions follow the bottom and right edges.
						this.SaveStateValue("ExtCond", true);
						foreach (Control c in gparent.Controls)
						{
							if (c != null)
							{
								Grid tmpGrid = c as Grid;
								if (tmpGrid != null && m_GridNamesList != null)
								{
									if(tmpGrid.ClientID.Length > 0)
									{
										m_GridNamesList.Add(tmpGrid.ClientID.ToString());
									}
								}
							}
						}
					}
				}

				// Same key rule as InitView: only an int above 1 loads the case.
				if (key != null && key is int && (int)key > 1)
				{
					ICase caseVal = (ICase) CompList.GetByID(m_Case);
					caseVal.Clear();
					caseVal.CaseKey = (int)key;
					r = caseVal.LoadByKey();
				}
			}
			return r;
		}
		protected override Result InitialLoad()
		{
			Result r = base.InitialLoad();

			Grid gConditions = (Grid)FindControl("gConditions");
			if (gConditions != null) 
			{
				// GetStateValue returns null when InitViewEx never ran, so the null test must come
				// before the cast to bool.
				if (this.GetStateValue("ExtCond") != null && (bool)this.GetStateValue("ExtCond"))
				{
					gConditions.FollowsBottomEdge = true;
					gConditions.FollowsRightEdge = true;
				}
				r += SetAccessFromType();
				if (m_GridNamesList != null)
				{
					if(gConditions.ClientID.Length > 0)
					{
						// Records the grid's own client ID so that GetGridID("gConditions") can
						// find its state later.
						m_GridNamesList.Add(gConditions.ClientID.ToString());
					}
				}
			}
			return r;
		}
		public override Result OnValidate()
		{
			Result r = Result.Success;
			r = base.OnValidate();

			return r;
		}
		#endregion
		#region Applet Methods
		/// <summary>
		/// Builds a condition from the single added or updated row of gConditions and saves it
		/// through the case. An update first loads the existing condition by the row's key, then
		/// copies in the type, approval, approver, applier, dates and supervisor flag. An add only
		/// attaches the case. A date that fails to convert sets an INPUT_INVALID error, which skips
		/// the later guarded assignments and the save. If the case key is above 1, the grid is
		/// refreshed and the case reloaded whatever the save result.
		/// </summary>
		private Result DoAddOrUpdateCondition(int nAction)
		{
			Result r = Result.Success;
			ICondition condVal = (ICondition) NewComponent("Welririx.CDR.CodeEnforcement.Condition");

			String gridName = "gConditions";
			ICase caseVal = (ICase) CompList.GetByID(m_Case);
			if(caseVal != null)
			{
				String condTypeKey = GetGridCellData("ConditionType.CaseConditionTypeKey", gridName, nAction);
				// The type key is read from the same row as every other cell; nAction chooses
				// whether that is the added row or the updated row.
				int condTypeKeyValue = (int)TypeDescriptor.GetConverter(typeof(Int32)).ConvertFromString(condTypeKey);

				

				if(nAction == m_nActionUpd)
				{
					String key = GetGridCellData("CaseConditionKey", gridName, nAction);
					condVal.CaseConditionKey = (int)TypeDescriptor.GetConverter(typeof(Int32)).ConvertFromString(key);
					condVal.LoadByKey();
				}
				else
				{
					condVal.Case = caseVal;
				}
					
				

				condVal.ConditionType.Code = GetGridCellData("ConditionType.Code", gridName, nAction);
				condVal.ConditionType.CaseConditionTypeKey = condTypeKeyValue;
				condVal.ApprovalCode.Code = GetGridCellData("ApprovalCode.Code", gridName, nAction);
				//handle updates.. 
				if(nAction == m_nActionUpd)
				{
					String val = GetGridCellData("ApprovedDateTime", gridName, nAction);
					try
					{
						// A converter exception becomes an INPUT_INVALID error that carries the
						// exception text. The r.IsSuccess checks that follow then skip the
						// remaining fields and the save.
						condVal.ApprovedDateTime = (System.DateTime) TypeDescriptor.GetConverter(typeof(System.DateTime)).ConvertFromString(val);
					} 
					catch (Exception e)
					{
						r = new Result(ResultValues.INPUT_INVALID, ResultSeverity.SEVERITY_ERROR, e.ToString());
					}
					if(r.IsSuccess)
					{
						condVal.ApprovedBy.EmployeeID = GetGridCellData("ApprovedBy.EmployeeID", gridName, nAction);
						condVal.AppliedBy.EmployeeID = GetGridCellData("AppliedBy.EmployeeID", gridName, nAction);
					}
					if (r.IsSuccess)
					{
						val = GetGridCellData("AppliedDateTime", gridName, nAction);
						try
						{
							condVal.AppliedDateTime = (System.DateTime) TypeDescriptor.GetConverter(typeof(System.DateTime)).ConvertFromString(val);
						} 
						catch (Exception e)
						{
							r = new Result(ResultValues.INPUT_INVALID, ResultSeverity.SEVERITY_ERROR, e.ToString());
						}
					}
					string b = GetGridCellData("IsSupervisorRequired", gridName, nAction);
					// Only the exact string "Y" sets the flag; any other value, including an empty
					// string, clears it.
					condVal.IsSupervisorRequired = ((b.ToString()) == "Y" ? true : false);
				}
				if (r.IsSuccess)
				{
					condVal.AssignedTo.EmployeeID = GetGridCellData("AssignedTo.EmployeeID", gridName, nAction);
				}
				if(r.IsSuccess)
				{
					condVal.Comments = GetGridCellData("Comments", gridName, nAction);
				}
				if(nAction == m_nActionUpd)
				{

					String key = GetGridCellData("CaseConditionKey", gridName, nAction);
					condVal.CaseConditionKey = (int)TypeDescriptor.GetConverter(typeof(Int32)).ConvertFromString(key);
					if (r.IsSuccess)
					{
						r = caseVal.UpdateCondition(condVal);
					}

				}
				else
				{
					if (r.IsSuccess)
					{
						r = caseVal.AddCondition(condVal);
					}
				}
				// Case keys of 1 or less skip the grid refresh and the reload.
				if(caseVal.CaseKey > 1)
				{
					string gstateName = GetGridID(gridName);
					GridState gs = (GridState) GetControlValue(gstateName);
					if (gs != null)
					{
						gs.Refresh(true);
					}
					caseVal.LoadByKey();
				}
			}
			return r;
		}
		/// <summary>
		/// Opens the CaseConditionApplet child with the add flag, the case key and "Add";
		/// LoadCondition is the callback. If an exception is thrown before the child call returns,
		/// an error box opens and Success is returned.
		/// </summary>
		public Result OnConditionAdd()
		{
			Result r = Result.Success;
			try 
			{
				ICase caseVal = (ICase) CompList.GetByID(m_Case);
				if (caseVal != null)
				{
					r = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseConditionApplet", new EventDelegate(LoadCondition),
						new object[] {m_nActionAdd, caseVal.CaseKey, "Add"});
				}
			} 
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return r;
		}
		/// <summary>
		/// Callback from the condition child applet. Its arguments are ignored; it reloads the
		/// case's condition collection and refreshes the grid state whose key contains
		/// "gConditions". If no such grid state exists, it does nothing.
		/// </summary>
		public Result LoadCondition(params object[] keys)
		{
			Result r = Result.Success;
			GridState gsConditions = (GridState) GetControlValueContaining("gConditions");
			if (gsConditions != null)
			{
				ICase caseVal = (ICase) CompList.GetByID(m_Case);
				caseVal.Conditions.Load();
				gsConditions.Refresh(true);
			}
			return r;
		}
		/// <summary>
		/// Same flow as OnConditionAdd, but passes the row key it is given and "Update" to the
		/// child applet.
		/// </summary>
		public Result OnConditionChange(object key)
		{
			Result r = Result.Success;
			try 
			{
				ICase caseVal = (ICase) CompList.GetByID(m_Case);
				if (caseVal != null)
				{
					r = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseConditionApplet", new EventDelegate(LoadCondition),
					new object[] {key, caseVal.CaseKey, "Update"});
				}
			} 
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return r;
		}
		/// <summary>
		/// Deletes the condition whose key is the only entry in the grid's DeletedKeys. With zero
		/// or several deleted keys nothing is deleted, but the grid is still refreshed and the case
		/// reloaded when the case key is above 1. A key that fails to convert gives INPUT_INVALID,
		/// and keys of 1 or less are never passed to DeleteCondition.
		/// </summary>
		public Result OnConditionDelete()
		{
			Result r = Result.Success;
			ICondition condVal = (ICondition)this.NewComponent("Welririx.CDR.CodeEnforcement.Condition");
			ICase caseVal = (ICase)CompList.GetByID(m_Case);
			string gridName = this.GetGridID("gConditions");
			if(gridName != null)
			{
				object v = this.GetControlValue(gridName);
				if(v is GridState)
				{
					ArrayList deletedArray = ((GridState)(v)).DeletedKeys;
					//should be 1, this is a single selection grid.. 
					if(deletedArray.Count == 1)
					{
						String key = deletedArray[0].ToString();
						try
						{
							condVal.CaseConditionKey = (int) TypeDescriptor.GetConverter(typeof(Int32)).ConvertFromString(key);
						} 
						catch (Exception e)
						{
							r = new Result(ResultValues.INPUT_INVALID, ResultSeverity.SEVERITY_ERROR, e.ToString());
						}
						if(r.IsSuccess && condVal.CaseConditionKey > 1)
						{
							r = caseVal.DeleteCondition(condVal);
						}
					}
					if(caseVal != null && caseVal.CaseKey > 1)
					{
						GridState gs = (GridState) GetControlValue(gridName);
						if (gs != null)
						{
							gs.Refresh(true);
						}
						caseVal.LoadByKey();
					}
				}
			}
			return r;
		}
		/// <summary>
		/// Opens the condition type popup with two arguments: true and the case type key. The case
		/// is loaded first if it isn't already, so the key can be read. These arguments match the
		/// popup applet's InitView(modal, case type key). PopupClosed is the callback.
		/// </summary>
		public Result CaseConditionTypePopup ()
		{
			Result r = Result.Success;
			Object[] data = new Object[2];
			data[0] = true;
			ICase caseVal = (ICase)CompList.GetByID(m_Case);
			if(caseVal != null)
			{
				if (!caseVal.IsLoaded)
				{
					caseVal.LoadByKey();
				}
				data[1] = caseVal.CaseType.CaseTypeKey;
			}
			// need this to get value on popup close
			this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
			r = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseConditionTypePopupApplet", 
				new EventDelegate(this.PopupClosed), data);
			return r;
		}
		/// <summary>
		/// Callback from the type popup, which passes its search GridState as the first argument.
		/// For each cell of each selected row, a bound type key above 1 is written into the
		/// "_EDITOR_RECORD_" row of gConditions and the popup flag is set. A bound type code is
		/// written to the control whose ID was stored in session. That session entry is removed
		/// when read, so a repeat call with no new popup changes nothing. Always returns Success.
		/// </summary>
		public Result PopupClosed(params object[] info)
		{
			Welririx.UI.Web.Controls.GridState gs = FindGridState("gConditions");
			if (info != null && info.Length > 0 && info[0] is Welririx.UI.Web.Controls.GridState)
			{
				if(VContext.Session[SessionPopupSource] != null)
				{
					string sourceID = (string)VContext.Session[SessionPopupSource] ;
					VContext.Session.Remove(SessionPopupSource);

					Welririx.UI.Web.Controls.GridState searchGrid = info[0] as Welririx.UI.Web.Controls.GridState;
					if (searchGrid != null && searchGrid.SelectedRows.Count > 0)
					{
						foreach (Welririx.UI.Web.Controls.GridState.GridRow gridRow in searchGrid.SelectedRows)
						{
							foreach (Welririx.UI.Web.Controls.GridState.GridCell cell in gridRow.Cells)
							{
								if (cell.Column.ID != null)
								{
									//Store the Case Condition Type Key
									if (cell.Column.Bind.CompareTo("ConditionType.CaseConditionTypeKey") == 0)
									{
										int itemValue = int.Parse(cell.Value.ToString());
										// Type keys of 1 or less are ignored, and so is any key
										// when no gConditions grid state was found.
										if (itemValue > 1 && gs != null)
										{
											gs.SetCellValue("_EDITOR_RECORD_", gs.Columns[10], itemValue);
											this.SaveStateValue(this.m_KeyFromPopup, true);
										}
									}
									//Store the Requirement Code
									else if (cell.Column.Bind.CompareTo("ConditionType.Code") == 0)
									{
										SetControlValue(sourceID, cell.Value.ToString()); 
									}
								}
							}
						}
					}
				}
			}
			return Result.Success;
		}
		#endregion
		#region Misc Private Methods
		/// <summary>
		/// Returns the text of the cell bound to sBind in the grid's single added row (flag 1) or
		/// single updated row (any other flag). For example, ("Comments", "gConditions", 2) with
		/// one updated row returns that row's Comments text. The result is "" when the grid name is
		/// empty, the control value isn't a GridState, the collection doesn't hold exactly one row,
		/// or no column has that bind.
		/// </summary>
		private string GetGridCellData(string sBind, string sGridName, int nActionFlag)
		{
			string rValue = "";
			string gridName = "";
			if(sGridName != null && sGridName.Length > 0)
			{
				gridName = GetGridID(sGridName);
				if(gridName != null)
				{
					GridState gs = GetControlValue(gridName) as GridState;
					if (gs != null)
					{
						GridState.GridRowCollection grc = null;
						if(nActionFlag == m_nActionAdd)
						{
							grc = gs.AddedRows;
						}
						else
						{
							grc = gs.UpdatedRows;
						}
						if (grc.Count == 1)
						{
							foreach (GridState.GridCell cell in grc[0].Cells)
							{
								if (cell.Column.ID != null && cell.Column.Bind.CompareTo(sBind) == 0)
								{
									rValue = cell.Value.ToString();
									break;
								}
							}
						}
					}
				}
			}
			return rValue;
		}

		/// <summary>
		/// Returns the first recorded client ID that ends with sGridID, such as "x_gConditions" for
		/// "gConditions". If nothing matches, it returns the last ID scanned; an empty list returns
		/// "".
		/// </summary>
		private string GetGridID(string sGridID)
		{
			string rValue = "";
			foreach (object o in m_GridNamesList)
			{
				rValue = (string)o;
				if (rValue.EndsWith(sGridID))
				{
					break;
				}
			}
			return rValue;
		}

		/// <summary>
		/// Scans every control value for a key that equals sGridID or contains "_" followed by
		/// sGridID. It returns the first whose runtime type name is exactly GridState, so
		/// subclasses don't match; otherwise it returns null.
		/// </summary>
		private Welririx.UI.Web.Controls.GridState FindGridState(string sGridID)
		{
			string aG = "_" + sGridID;
			IDictionaryEnumerator ie = this.VContext.ControlValues.GetEnumerator();
			while (ie.MoveNext())
			{
				if (ie.Key.ToString() == sGridID || ie.Key.ToString().IndexOf(aG) != -1)
				{
					if (ie.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
					{
						return (Welririx.UI.Web.Controls.GridState)ie.Value;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Sets add, edit and delete rights on the gConditions control and shows or hides it by the
		/// view right. Each check passes two paths to HaveAccRight: the parent's base path plus a
		/// section chosen by AccessType, and a fixed path ending in the case status code. For
		/// example, InfoViewer with status S checks the base path plus "View Activities/View
		/// Conditions/Add" together with ".../Add/Status/S". An AccessType not listed leaves both
		/// prefixes empty.
		/// </summary>
		private Result SetAccessFromType()
		{
			Result r = Result.Success;
			ICase caseVal = (ICase) CompList.GetByID(m_Case);
			if(ParentDelegate != null && caseVal != null)
			{
			
			
				string BaseAccessPath = (string)GetDelegateProperty(ParentDelegate, "BaseAccessPath");
				string AccessType = (string)GetDelegateProperty(ParentDelegate, "AccessType");
				string permissionPath = "";
				string permissionPath2 = "";

				if(BaseAccessPath != null && AccessType != null)
				{
					Grid gConditions = (Grid)FindControl(GetDecoratedName("gConditions"));
					if(gConditions != null)
					{
						switch (AccessType)
						{
							case "InfoViewer" :
								permissionPath = BaseAccessPath + "View Activities/View Conditions/";
								permissionPath2 = "CDR/Code Enforcement/Status Codes/Case/View Case/View Activities/View Conditions/";
								break;
							case "ReviewRecordResult" :
								permissionPath = BaseAccessPath + "View Conditions/View Conditions/";
								permissionPath2 = "CDR/Code Enforcement/Status Codes/Review/Record Review Results/View Conditions/View Conditions/";
								break;
							case "RecordResult" :
								permissionPath = BaseAccessPath + "View Conditions/View Conditions/";
								permissionPath2 = "CDR/Code Enforcement/Status Codes/Inspection/Record Inspection Results/View Conditions/View Conditions/";
								break;
							case "InspectionViewer" :
								permissionPath = BaseAccessPath + "View Activities/View Conditions/";
								permissionPath2 = "CDR/Code Enforcement/Status Codes/Inspection/View Inspection/View Activities/View Conditions/";
								break;
						}

						//Check add Applet Permissions
						gConditions.CanAdd = CurrentUser.HaveAccRight(permissionPath + "Add", permissionPath2 + "Add/Status/" + caseVal.CaseInfoStatus.Code);
						gConditions.CanEdit = CurrentUser.HaveAccRight(permissionPath + "Update", permissionPath2 + "Update/Status/" + caseVal.CaseInfoStatus.Code);
						gConditions.CanDelete = CurrentUser.HaveAccRight(permissionPath + "Delete", permissionPath2 + "Delete/Status/" + caseVal.CaseInfoStatus.Code);

						//Check view Applet permissions
						bool bAccess = CurrentUser.HaveAccRight(permissionPath + "View Conditions", permissionPath2 + "View/Status/" + caseVal.CaseInfoStatus.Code);
						r += ShowControl(this.GetDecoratedName("gConditions"), bAccess);
					}
				}
			} 
			return r;
		}
		/// <summary>
		/// Applies the same rights as SetAccessFromType, but sets them on the grid's state and
		/// shows or hides the "_Outer" wrapper. ReviewRecordResult and RecordResult share one
		/// branch. Its fixed path is chosen by whether the parent applet ID contains
		/// CASEINSPECTIONRECORDRESULT or CASEREVIEWRECORDRESULT, ignoring case; if it contains
		/// neither, the path stays empty. A null AccessType matches no case and leaves both
		/// prefixes empty.
		/// </summary>
		protected override Result LoadPrimaryComponent()
		{
			Result r = base.LoadPrimaryComponent();

			ICase caseVal = (ICase) CompList.GetByID(m_Case);
			if(ParentDelegate != null && caseVal != null)
			{
				string BaseAccessPath = (string)GetDelegateProperty(ParentDelegate, "BaseAccessPath");
				string AccessType = (string)GetDelegateProperty(ParentDelegate, "AccessType");
				string permissionPath = "";
				string permissionPath2 = "";

				if(BaseAccessPath != null)
				{
					GridState gConditions = (GridState)GetControlValueContaining("gConditions");
					if(gConditions != null)
					{
						switch (AccessType)
						{
							case "InfoViewer" :
								permissionPath = BaseAccessPath + "View Activities/View Conditions/";
								permissionPath2 = "CDR/Code Enforcement/Status Codes/Case/View Case/View Activities/View Conditions/";
								break;
							case "ReviewRecordResult" :
							case "RecordResult" :
								string popupName = ParentDelegate.AppletID;
								permissionPath = BaseAccessPath + "View Conditions/View Conditions/";
								if(popupName.ToUpper().IndexOf("CASEINSPECTIONRECORDRESULT") != -1)
								{
									permissionPath2 = "CDR/Code Enforcement/Status Codes/Inspection/Record Inspection Results/View Conditions/View Conditions/";
								}
								else if(popupName.ToUpper().IndexOf("CASEREVIEWRECORDRESULT") != -1)
								{
									permissionPath2 = "CDR/Code Enforcement/Status Codes/Review/Record Review Results/View Conditions/View Conditions/";
								}
								break;
							case "InspectionViewer" :
								permissionPath = BaseAccessPath + "View Activities/View Conditions/";
								permissionPath2 = "CDR/Code Enforcement/Status Codes/Inspection/ViewInspection/View Activities/View Conditions/";
								break;
						}
				
						//Check add Applet Permissions
						gConditions.CanAdd = CurrentUser.HaveAccRight(permissionPath + "Add", permissionPath2 + "Add/Status/" + caseVal.CaseInfoStatus.Code);
						gConditions.CanEdit = CurrentUser.HaveAccRight(permissionPath + "Update", permissionPath2 + "Update/Status/" + caseVal.CaseInfoStatus.Code);
						gConditions.CanDelete = CurrentUser.HaveAccRight(permissionPath + "Delete", permissionPath2 + "Delete/Status/" + caseVal.CaseInfoStatus.Code);

						//Check view Applet permissions
						bool bAccess = CurrentUser.HaveAccRight(permissionPath + "View Conditions", permissionPath2 + "View/Status/" + caseVal.CaseInfoStatus.Code);
						r += this.ShowControl(this.GetDecoratedName("gConditions") + "_Outer", bAccess);
					}
				}
			} 
			return r;
		}
		#endregion
	}
}
