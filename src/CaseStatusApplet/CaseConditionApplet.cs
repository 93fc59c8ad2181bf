/*
 * Applet that drives viewing, adding and editing a case condition. The three-argument InitView
 * stores keys and mode in state, creates and loads condition and case components, and opens
 * CaseCondition.aspx; InitialLoad then fills the controls in Update mode. OnConditionSave matches
 * the condition type by code, validates the page, and either saves through the case with
 * AddCondition or UpdateCondition, or, when approval needs a supervisor, opens a child instance of
 * this applet through the other InitView overload. That child shows the modal supervisor page, and
 * OnConditionSuperSave checks the supervisor's credentials before saving. State values such as
 * CurrentMode, ViewPage and OrigApprCode carry data between these calls, and CleanUpStateSettings
 * clears them.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Resources;
using Welririx.Core.AccessControl;

namespace Welririx.CDR.CodeEnforcement
{
	public class CaseConditionApplet : InfoViewerApplet
	{
		/// <summary>
		/// IDs under which components are held in CompList; SetDefaultValues adds the
		/// SupervisorApproval entry and OnConditionSuperSave reads it.
		/// </summary>
		private const string m_Condition = "Condition";
		private const string m_APPL = "Case";
		private const string m_SupervisorApproval = "SupervisorApproval";
		private const string m_PageNav = "PageNav";

		/// <summary>
		/// Warning result codes from OnConditionSave; OnConditionSaveClose checks for them so the
		/// window stays open while the supervisor dialog is pending or validation failed.
		/// </summary>
		private const int m_SUPERVISOR_REQUIRED = 100;
		private const int RESULTID_INVALIDPAGECTRL = 200;

		public CaseConditionApplet()
		{
		}
		protected override string PageUrl
		{
			get { return this.PagePath + "/CaseCondition.aspx"; }
		}
		/// <summary>
		/// Per-instance session key holding the ID of the control that opened the condition type
		/// popup, so ConditionPopupClosed can write the chosen code back into that control.
		/// </summary>
		protected string SessionPopupSource
		{
			get { return VContext.InstanceId + "_SOURCE";}
		}

		
		public override Result InitInfoViewer(object key, string componentName)
		{
			/***********************************************************************
			/ setting the value for the InfoViewerInitVal which is the primary key
			/ value to be passed by the View button click on the gConditions Grid.
			/ This key is passed to the PageNav applet which then load the correct
			/ CaseCondition component when it InitialLoad.
			/***********************************************************************/
			SaveStateValue("InfoViewerInitVal",key);
			SaveStateValue("InfoViewerComponentName",componentName);
			GridState oConditionGrids = (GridState)GetControlValueContaining("gConditions");

			// A grid name and zoom column are kept only when a source control exists and the grid
			// state is present; in every other case the init value and zoom column are reset to
			// null, so no row is preselected.
			if(VContext.SourceID != null && VContext.SourceID.Length > 0)
			{
				string GridName = oConditionGrids.ID;
				if(VContext.ControlValues[GridName] != null && VContext.ControlValues[GridName] is GridState)
				{
					SaveStateValue("InfoViewerGridName",GridName);
					// An empty LastZoomColumn falls back to the grid's primary column.
					if(oConditionGrids.LastZoomColumn == null || oConditionGrids.LastZoomColumn == "")
						SaveStateValue("LastZoomColumn",oConditionGrids.PrimaryColumn);
					else
						SaveStateValue("LastZoomColumn",oConditionGrids.LastZoomColumn);
				}
				else
				{
					SaveStateValue("InfoViewerInitVal",null);
					SaveStateValue("LastZoomColumn",null);
				}
			}
			else
			{
				SaveStateValue("InfoViewerInitVal",null);
				SaveStateValue("LastZoomColumn",null);
			}

			// Always reports success; problems only show up as cleared state values.
			return Result.Success;
		}
		/// <summary>
		/// Called through CallChildApplet from OnConditionSave with the parent's condition, case
		/// and mode. Setting ViewPage to "Supervisor" makes InitialLoad return early. Registering
		/// the same components under the same IDs lets OnConditionSuperSave save them. The
		/// supervisor page opens as a 400x166 modal window.
		/// </summary>
		public Result InitView(ICondition oConditionValues, ICase oCase, string EditMode)
		{
			Result oResult= Result.Success;
			SaveStateValue("ViewPage","Supervisor");
			SaveStateValue("CurrentMode",EditMode);
			CompList.Add(m_Condition,oConditionValues);
			CompList.Add(m_APPL, oCase);
			oResult = OpenModalWindow(this.PagePath + "/CaseConditionSupervisor.aspx", 400, 166, "Supervisor Approval");
			return oResult;
		}

		/// <summary>
		/// Entry point for the data page. The condition key, case key and mode are saved in state,
		/// and the original approval code and approver are reset to empty, so a new condition is
		/// compared against "" when saving.
		/// </summary>
		public Result InitView(object objKey,object objCodeKey,object objMode)
		{
			Result oResult= Result.Success;
			try
			{
				SaveStateValue("CurrentMode",objMode);
				SaveStateValue("ApplicationKey",objCodeKey);
				SaveStateValue("InitialCondKey",objKey);
				SaveStateValue("OrigApprCode","");
				SaveStateValue("OrigApprBy","");
				SaveStateValue("ViewPage","Data");
			
				oResult = this.InitInfoViewer(objKey, m_Condition);
			
				// objKey and objCodeKey must be boxed ints; any other type throws here, and the
				// catch block shows the exception in an error box.
				int nKey = (int)objKey;
				string strMode="";
				strMode = objMode.ToString();

				ICondition oCondition = (ICondition)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Condition", null, CurrentUser);			
				ICase oCase = (ICase) ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Case", null, CurrentUser);
				if(oCase!=null)
				{
					CompList.Add((IComponent)oCase, m_APPL);
				}
				if(oCondition!=null)
				{
					CompList.Add((IComponent)oCondition, m_Condition);
				}

				// Only Update mode with a key above 1 loads an existing condition. For example,
				// key 1 in Update mode leaves a blank condition.
				if(nKey>1 && strMode == "Update")
				{
					oCondition.CaseConditionKey = nKey;
					oResult = oCondition.LoadByKey();
				}
			
				oCase.CaseKey=(int)objCodeKey; 
				// This result replaces the condition load result, so the window opens whenever the
				// case loads, even if the condition load failed.
				oResult = oCase.LoadByKey();

				if(oResult.IsSuccess)
				{
					oResult = OpenWindow(this.PageUrl, 700, 636);
				}
			}
			catch(Exception ex)
			{
				this.OpenErrorBox(ex);
			}

			return oResult;
		}
		
		
		/// <summary>
		/// Fills the page when it first loads. The supervisor view returns before any control work,
		/// and the data view loads the stored condition into the controls in Update mode.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result oResult= Result.Success;

			try
			{
				string strMode;
				string strApprCode;
				string strPage;
				string strOrigApprBy;

				strMode = (string)GetStateValue("CurrentMode");
				strApprCode = (string)GetStateValue("OrigApprCode");
				strPage = (string)GetStateValue("ViewPage");
				strOrigApprBy = (string)GetStateValue("OrigApprBy");

				if(strPage.CompareTo("Supervisor")==0)
					return oResult;

				// Add mode hides the previous, next and save-and-close buttons; each is checked
				// for null because the page may not contain it.
				if(strMode=="Add")
				{
					Button btPrev =  (Button)FindControl("btPrev");
					if(btPrev!=null)
						btPrev.Visible = false;
					Button btNext = (Button)FindControl("btNext");
					if(btNext!=null)
						btNext.Visible = false;
					Button btSaveClose =  (Button)FindControl("btSaveClose");
					if(btSaveClose!=null)
						btSaveClose.Visible = false;
				}

				if(strPage.CompareTo("Data")==0)
				{
					// Base loading runs first, so the values copied below overwrite whatever it
					// bound.
					oResult = base.InitialLoad();

					int nCondKey;
					nCondKey =  (int)GetStateValue("InitialCondKey");

					// A fresh component is loaded from the key, and its approver and approval code
					// are recorded in state. OnConditionSave later compares the edited code with
					// the recorded one to decide whether a supervisor must approve.
					if( strMode=="Update" && nCondKey >1)
					{
						ICondition oCondition = (ICondition)NewComponent("Welririx.CDR.CodeEnforcement.Condition");
						if(oCondition!=null)
						{
							oCondition.CaseConditionKey = nCondKey;
							oResult = oCondition.LoadByKey();	
							if(oResult.IsSuccess)
							{
								SetControlValue("ebConditionType",oCondition.ConditionType.Code);
								SetControlValue("ebApproval",oCondition.ApprovalCode.Code);
								SetControlValue("ebApprovedBy",oCondition.ApprovedBy.EmployeeID);
								SetControlValue("ebAssignedTo",oCondition.AssignedTo.EmployeeID);
								SetControlValue("HTMLComments2",oCondition.Comments);
								SaveStateValue("OrigApprBy",oCondition.ApprovedBy.EmployeeID);
								SaveStateValue("OrigApprCode",oCondition.ApprovalCode.Code);
							}
						}
					}

				}
			}
			catch(Exception ex)
			{
				this.OpenErrorBox(ex);
			}
			return oResult;
		}

		/// <summary>
		/// Opens the condition type popup with true and the case's type key as parameters; the case
		/// is loaded first if needed. If no case is registered, the second parameter stays null.
		/// </summary>
		public Result CaseConditionTypePopup()
		{
			Result m_result = Result.Success;
			object [] oParams = new Object[2];

			oParams[0] = true;
			ICase oCase = (ICase)CompList.GetByID(m_APPL);
			if(oCase!=null)
			{
				if(!oCase.IsLoaded)
					oCase.LoadByKey();
				oParams[1] = oCase.CaseType.CaseTypeKey;
			}

			
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			m_result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseConditionTypePopupApplet", 
				new EventDelegate(this.ConditionPopupClosed), 
				oParams);
			return m_result;
		}

		public Result OnConditionSaveClose()
		{
			Result m_result = Result.Success;
			m_result = OnConditionSave();
			if(m_result.IsSuccess)
			{
				// The window closes only when the save result is not a warning with code 100 or
				// 200. For example, a pending supervisor approval returns warning 100 and keeps
				// the condition window open.
				if(!(m_result.Severity == ResultSeverity.Warning && (m_result.Code == m_SUPERVISOR_REQUIRED || m_result.Code == RESULTID_INVALIDPAGECTRL)))
				{
					CompList.Clear();	
					m_result = OnCloseCondition();
				}
			}
			return m_result;
		}
		
		/// <summary>
		/// Validates and saves the condition held in CompList, or defers saving to the supervisor
		/// dialog. It returns warning 200 on validation failure and warning 100 when a supervisor
		/// is required.
		/// </summary>
		public Result OnConditionSave()
		{
			Result m_result = Result.Success;
			bool bUpdate = false;

			ICondition oCondition = (ICondition)CompList.GetByID(m_Condition);
			ICase oCase = (ICase)CompList.GetByID(m_APPL);
			
			if(oCondition!=null)
			{
				// A type key of 1 or less means the type is known only by its code. The code is
				// matched case-insensitively against the types for the case's type, and the first
				// match is assigned; with no match the type stays as is.
				if(oCondition.ConditionType.CaseConditionTypeKey <= 1)
				{
					IConditionTypeCollection oTypes = (IConditionTypeCollection)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ConditionTypeCollection", null, CurrentUser);
					if(oTypes!=null)
					{
						oTypes.CaseType = oCase.CaseType.CaseTypeKey;
						oTypes.Load();
						foreach(IConditionType oCondType in oTypes)
						{
							if(oCondType.Code.ToUpper().CompareTo(oCondition.ConditionType.Code.ToUpper())==0)
							{
								oCondition.ConditionType = oCondType;
								break;
							}
						}
					}
				}

				if(base.ValidatePageControls())//new validation for Condition type
				{
					string	strCurrentMode;
					string	strOrigApprCode;
					int		nApplicationKey;
					// DateTime(1,1,1) is DateTime.MinValue and serves as the "not approved" date.
					DateTime			objInitDate = new DateTime(1,1,1);

					strCurrentMode = (string)GetStateValue("CurrentMode");
					strOrigApprCode = (string)GetStateValue("OrigApprCode");
					nApplicationKey = (int)GetStateValue("ApplicationKey");

					oCondition.Case.CaseKey = nApplicationKey;
					bUpdate = true;

					if(oCondition.ConditionType.IsSupervisorApprovalRequired)
					{
						bool bNeedSupervisor = false;
						// Trace: an approved condition whose code changed from the stored
						// original, or became blank or a single space, needs a supervisor. An
						// unapproved condition needs one as soon as any code is entered; otherwise
						// its approval fields are reset.
						if(oCondition.IsApproved)
						{
							if(oCondition.ApprovalCode.Code.Length == 0 ||  oCondition.ApprovalCode.Code.CompareTo(" ")==0)
								bNeedSupervisor = true;
							else if(strOrigApprCode.CompareTo(oCondition.ApprovalCode.Code)!=0)
								bNeedSupervisor = true;
						}
						else
						{
							if(oCondition.ApprovalCode.Code.Length>0 && oCondition.ApprovalCode.Code.CompareTo(" ")!=0)
								bNeedSupervisor = true;
							else
							{
								oCondition.ApprovedDateTime = objInitDate;
								oCondition.ApprovedBy.EmployeeID = "";
								oCondition.IsApproved = false;
							}
						}

						if(bNeedSupervisor)
						{
							// Saving is deferred: the child applet shows the supervisor dialog and
							// saves there, so bUpdate is cleared. On success the result becomes
							// warning 100 to tell callers the dialog is pending.
							m_result = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseConditionApplet",
								new EventDelegate(this.SupervisorDelegate),
								oCondition, oCase, strCurrentMode);
							if(m_result.IsSuccess)
							{
							
								m_result = new Result(m_SUPERVISOR_REQUIRED, ResultSeverity.Warning, "");
							}
							bUpdate = false;
						}
					}
					else
					{
						// When no supervisor is required, a blank or single-space approval code
						// clears the approved date, the approver and the approved flag.
						if(oCondition.ApprovalCode.Code.Length==0 || oCondition.ApprovalCode.Code.CompareTo(" ")==0)
						{
							oCondition.ApprovedDateTime = objInitDate;
							oCondition.ApprovedBy.EmployeeID = "";
							oCondition.IsApproved = false;
						}					
					}
				
					if(bUpdate)
					{
					
						// In Add mode a successful add also closes the window, while an update
						// leaves it open. IsClean is set whatever the save result.
						if(strCurrentMode == "Add")
						{
							m_result = oCase.AddCondition(oCondition);
							if(m_result.IsSuccess)
							{
								m_result = OnCloseCondition();
							}
						}
						else
						{
							m_result = oCase.UpdateCondition(oCondition);
						}
						this.IsClean = true;
					}
				}
				else
				{
					m_result = new Result(RESULTID_INVALIDPAGECTRL,ResultSeverity.Warning,"");
				}
			}
			return m_result;
		}
		

		/// <summary>
		/// Callback from the supervisor child applet. A false first value also closes this
		/// condition window, dropping its components; any other value leaves it open.
		/// </summary>
		public Result SupervisorDelegate(params object[] vals)
		{
			Result oResult = Result.Success;
			if(vals.Length>0 && (bool)vals[0]==false) // cancel
			{
				oResult = this.OnCloseCondition();
			}
			return oResult;
		}

		public Result OnCloseCondition()
		{
			Result objResult = Result.Success;
			// The component list is emptied before the view closes, so the next InitView starts
			// from new components.
			CompList.Clear();
			objResult = this.CloseView(true, false);
			return objResult;
		}
	
		/// <summary>
		/// Callback from the type popup; every selected row is walked, so the last row's values
		/// win. A cell bound to the type key sets the condition's key only when the value is above
		/// 1, and a cell bound to the type code is written to the control stored in session.
		/// int.Parse throws on a non-numeric key cell.
		/// </summary>
		public Result ConditionPopupClosed(params object[] val)
		{
			if(val!=null && val.Length > 0 && val[0] is GridState)
			{
				GridState gs = val[0] as GridState;
				ICondition oCondition = (ICondition)CompList.GetByID(m_Condition);
				if(oCondition!=null && gs.SelectedRows.Count>0)
				{
					foreach(GridState.GridRow row in gs.SelectedRows)
					{
						foreach(GridState.GridCell cell in row.Cells)
						{
							if(cell.Column.ID!=null)
							{
								if(cell.Column.Bind.CompareTo("ConditionType.ConditionTypeKey")==0)
								{
									int value = int.Parse(cell.Value.ToString());
									if(value>1)
									{
										oCondition.ConditionType.CaseConditionTypeKey = value;
									}
								}
								else if(cell.Column.Bind.CompareTo("ConditionType.Code")==0)
								{
									SetControlValue((string)VContext.Session[SessionPopupSource], cell.Value.ToString());
								}
							}
						}
					}
				}
			}
			return Result.Success;
		}

		/// <summary>
		/// Closes the supervisor dialog without saving.
		/// </summary>
		public void OnConditionSuperClose()
		{
			CloseModalView(true, true);
		}

		/// <summary>
		/// Runs in the supervisor dialog. A non-blank user name must load, belong to a supervisor,
		/// be unexpired and match the entered password. A blank name is rejected only when an
		/// approval code is set. Any failure sets a validation message and skips the save, so the
		/// dialog stays open.
		/// </summary>
		public Result OnConditionSuperSave() 
		{
			Result objResult = Result.Success;
			bool bUpdate = true;

			string strCurrentMode = (string)GetStateValue("CurrentMode");
			ISupervisorApproval oApprValues = (ISupervisorApproval) CompList.GetByID(m_SupervisorApproval);
			ICondition oCondition = (ICondition) CompList.GetByID(m_Condition);
			ICase oCase = (ICase)CompList.GetByID(m_APPL);

			if((oApprValues!=null)&&(oCondition!=null)&&(oCase!=null))
			{
				if(strCurrentMode == "Add")
					oCondition.IsApproved = false;
				// A user name that is empty or a single space skips the supervisor checks.
				if ((oApprValues.Supervisor.UserName.Length > 0)&&(oApprValues.Supervisor.UserName.CompareTo(" ") != 0))
				{
					objResult = oApprValues.Supervisor.Load();
					if(objResult.IsSuccess)
					{
						if(!oApprValues.Supervisor.Employee.IsSupervisor)
						{
							this.SetValidationMessage("ebUserName", "This user name does not belong to a supervisor");
							bUpdate = false;
						}
						else
						{
							IAccessUser objUser = (IAccessUser) ServerApplication.NewComponent("Welririx.Core.AccessControl.AccessUser", null, CurrentUser);
							if(objUser != null)
							{
								string strPassword = (string)GetControlValue("ebPassword");
								bool IsMatch = true;
								objUser.UserName = oApprValues.Supervisor.UserName;
								objUser.Load();
								DateTime expiredate = objUser.Employee.ExpireDate;
                                                              
								// An expiry of DateTime.MinValue means the supervisor never
								// expires; otherwise the expiry must be later than now.
								if (expiredate.CompareTo(new DateTime(1,1,1)) == 0 || objUser.Employee.ExpireDate.CompareTo(System.DateTime.Now) > 0)
								{
									// The password comparison result is combined into objResult
									// with +=, so a failed comparison also blocks the save below.
									objResult += objUser.ComparePassword(strPassword, ref IsMatch);
									if (objResult.IsSuccess && !IsMatch)
									{
										bUpdate = false;
										this.SetValidationMessage("ebPassword", "Invalid Password");
									}
								}
								else
								{
									this.SetValidationMessage("ebUserName", "This supervisor has expired");
									bUpdate = false;
								}
							}
						}
					}
				}
				else if (oCondition.ApprovalCode.Code.Length > 0)
				{
					this.SetValidationMessage("ebUserName", "A supervisor user name is required");
					bUpdate = false;
				}
				if ( objResult.IsSuccess ) 
				{
					if(bUpdate)
					{
						DateTime			objInitDate = new DateTime(1,1,1);
						oCondition.Case.CaseKey = oCase.CaseKey;
						oCondition.ApprovedBy.EmployeeID = oApprValues.Supervisor.Employee.EmployeeID;
						// The condition is marked approved by this supervisor, then reverted to
						// unapproved with cleared fields if the approval code is blank or a single
						// space.
						oCondition.IsApproved=true; 
						if(oCondition.ApprovalCode.Code.Length==0 ||  oCondition.ApprovalCode.Code.CompareTo(" ")==0)
						{
							if(oCondition.IsApproved) 
							{
								oCondition.ApprovedDateTime = objInitDate;
								oCondition.ApprovedBy.EmployeeID = "";
								oCondition.IsApproved = false;
							}
						}

						if(strCurrentMode == "Add")
						{
							objResult = oCase.AddCondition(oCondition);
						}
						else
						{
							objResult = oCase.UpdateCondition(oCondition);
						}
					}
				}
				if ( objResult.IsSuccess ) 
				{
					// The modal view closes and the components are cleared only after a successful
					// save with no validation failure.
					if(bUpdate)
					{
						CompList.Clear();	
						objResult = this.CloseModalView(true, false);
					}
				}
			}
			return objResult;
		}

		/// <summary>
		/// Also removes this instance's popup source entry from the session, so it does not outlive
		/// the applet.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();
			ClearStateValue("CurrentMode");
			ClearStateValue("ApplicationKey");
			ClearStateValue("InitialCondKey");
			ClearStateValue("OrigApprCode");
			ClearStateValue("OrigApprBy");
			ClearStateValue("ViewPage");

			if(VContext.Session[SessionPopupSource]!=null)
				VContext.Session.Remove(SessionPopupSource);
		}

		/// <summary>
		/// Sets validation to hide the page on error and resets the mode to "" and the case key to
		/// 1. It then empties CompList and registers a new SupervisorApproval component for
		/// OnConditionSuperSave.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result oResult = Result.Success;
			this.PageValidationMode = PageValidationMode.HidePageOnError;
			try
			{
				SaveStateValue("CurrentMode","");
				SaveStateValue("ApplicationKey",1);
				oResult = base.SetDefaultValues();

				if( CompList != null )
					CompList.Clear();

				if (CompList.GetByID(m_SupervisorApproval) == null)
				{
					ISupervisorApproval oApprovalValues = (ISupervisorApproval) ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.SupervisorApproval", null, this.CurrentUser);
					if(oApprovalValues != null)
						CompList.Add(oApprovalValues, m_SupervisorApproval);									
				}	
			}
			catch(Exception ex)
			{
				this.OpenErrorBox(ex);
			}
			return oResult;
		}
	}
}
