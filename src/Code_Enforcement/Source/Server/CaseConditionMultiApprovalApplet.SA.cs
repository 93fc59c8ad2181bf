/*
 * Applies one set of approval values to several case conditions at once. InitView with a key list
 * creates a case, a template condition and a condition collection, loads the case and each listed
 * condition, stores them in CompList and opens the approval page. On save, if any condition's type
 * needs supervisor approval, the objects are passed to a child applet and the save stops there;
 * otherwise each condition is updated inside a transaction, the case moves to its next state and
 * the view closes. OnConditionSuperSave checks the supervisor's name, role, expiry and password
 * before running the same per-condition update.
 */
namespace Welririx.CDR.CodeEnforcement {
	using System;
	using System.Collections;
	using System.Resources;

	using Welririx.Core;
	using Welririx.Core.AccessControl;

	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;


	/// <summary>
	/// The business object class for CaseConditionMultiApproval.
	/// </summary>
	public class CaseConditionMultiApprovalApplet : Welririx.UI.Web.ChildVisualApplet
	{
		/// <summary>
		/// IDs under which the shared case, template condition, condition collection and supervisor
		/// approval are stored in and fetched from CompList.
		/// </summary>
		const string m_Conditions = "Conditions";
		const string m_Condition = "Condition";
		const string m_APPL = "Case";
		const string m_SupervisorApproval = "SupervisorApproval";
		const string m_PageNav = "PageNav";

		#region Create Methods

		protected override string PageUrl
		{
			get { return PagePath + "/CaseConditionMultiApproval.aspx" ; }
		}
		/// <summary>
		/// Session key scoped to this applet instance: an instance id of X gives "X_SOURCE". It
		/// holds the control that opened the condition type popup, so ConditionPopupClosed can
		/// write the chosen code back to that control.
		/// </summary>
		protected string SessionPopupSource
		{
			get 
			{ 
				return ((Context)VContext).InstanceId + "_SOURCE";  
			}
		}
		/// <summary>
		/// Will create bulk list of condition to be updated
		/// identified by their keys(caseconditionkey) in arrayList.
		/// </summary>
		/// <param name="keys">List of condition keys</param>		
		private Result CreateConditionCollection(ArrayList keys)
		{
			// Loads each key into a new Condition and adds it to the collection already in
			// CompList. It stops at the first key that fails to load and returns that failure,
			// leaving the conditions loaded before it in the list. With no collection or an empty
			// key list it returns Success and adds nothing.
			Result oResult = Result.Success;
			IConditionCollection oList = (IConditionCollection)CompList.GetByID(m_Conditions);
			if(oList != null)
			{
				// Each ArrayList item is unboxed to int, so an entry of any other type throws
				// InvalidCastException.
				foreach(int i in keys)
				{
					ICondition oCondition = (ICondition)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Condition", null, CurrentUser);
					oCondition.CaseConditionKey = i;
					oResult = oCondition.LoadByKey();
					if(!oResult.IsSuccess)
						break;
					else
						oList.Add(oCondition);
				}
			}

			return oResult;
		}
		#endregion


		#region Page Control Methods

		/// <summary>
		/// Takes objects that are already built and opens the supervisor approval page at 400x166.
		/// Its parameters match the arguments OnConditionSave passes to CallChildApplet.
		/// </summary>
		public Result InitView(IConditionCollection oConditions,
			ICondition oConditionValues,ICase oCase)
		{
			//call Applet
			Result oResult = Result.Success;
			CompList.Add(m_Conditions, oConditions);
			CompList.Add(m_Condition, oConditionValues);
			CompList.Add(m_APPL, oCase);
			oResult = OpenModalWindow(PagePath + "/CaseConditionSupervisor.aspx", 400,166, "Supervisor Approval");

			return oResult;
		}
		/// <summary>
		/// objCodeKey is the case key, kept in state as ApplicationKey and unboxed to int. keyList
		/// holds the condition keys. Any exception is shown through OpenErrorBox, and the method
		/// returns whatever Result was set before it.
		/// </summary>
		public Result InitView(ArrayList keyList,object objCodeKey)
		{
			Result oResult = Result.Success;
			try
			{
				SaveStateValue("ApplicationKey", objCodeKey);

				ICondition condition = (ICondition)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Condition", null, CurrentUser);
				ICase oCase = (ICase)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Case", null, CurrentUser);
				IConditionCollection conditions = (IConditionCollection)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ConditionCollection", null, CurrentUser);

				if(conditions != null)
					CompList.Add(conditions, m_Conditions);
				if(oCase != null)
					CompList.Add(oCase,m_APPL);
				if(condition != null)
					CompList.Add(condition, m_Condition);

				oCase.CaseKey = (int)objCodeKey;
				oResult = oCase.LoadByKey();
				
				//Create condition list
				oResult += CreateConditionCollection(keyList);

				// The approval window opens only when the case load and every condition load have
				// succeeded.
				if(oResult.IsSuccess)
				{
					oResult = OpenModalWindow(PageUrl, 800, 636, "Approve Conditions");
				}
			}			
			catch (Exception error)
			{
				OpenErrorBox(error);
			}

			return oResult;
		}

		protected override Result InitialLoad()
		{
			Result oResult = Result.Success;
			try
			{
				oResult = base.InitialLoad();
			}
			catch (Exception error)
			{
				OpenErrorBox(error);
			}

			return oResult;
		}

		/// <summary>
		/// Builds the filter for the condition type search. Slot 0 is true; slot 1 is the case's
		/// type key, with the case loaded first if needed. Without a case in CompList, slot 1 stays
		/// null.
		/// </summary>
		public Result CaseConditionTypePopup()
		{
			Result oResult = Result.Success;
			//set the TypeKey filter. Top params are reserved for Filters.
			object[] objFilter = new object[2];
			objFilter[0] = true;
			ICase oCodeCase = (ICase)CompList.GetByID(m_APPL);
			if(oCodeCase != null)
			{
				if(!oCodeCase.IsLoaded)
					oCodeCase.LoadByKey();
				objFilter[1] = oCodeCase.CaseType.CaseTypeKey;
			}
			//open search applet
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			oResult = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseConditionTypePopupApplet",new EventDelegate(ConditionPopupClosed),objFilter);
			return oResult;
		}

		/// <summary>
		/// Returns true as soon as one condition's type requires supervisor approval. An empty
		/// collection gives false.
		/// </summary>
		private bool CheckApproval(IConditionCollection oConditions)
		{
			bool approve = false;
			foreach(ICondition oCond in (IConditionCollection)oConditions)
			{
				if(oCond.ConditionType.IsSupervisorApprovalRequired)
				{
					approve = true;
					break;
				}
			}
			return approve;
		}

		/// <summary>
		/// Callback from the supervisor child applet. A first value of false closes this view.
		/// Empty vals leaves it open, and a first value that is not a bool throws.
		/// </summary>
		public Result SupervisorDelegate(params object[] vals)
		{
			Result oResult = Result.Success;
			if(vals.Length > 0 && !(bool)vals[0]) 
			{
				oResult = OnCloseCondition();
			}
			return oResult;
		}

		public Result OnConditionSave()
		{
			Result oResult = Result.Success;
			ICase oApplication = (ICase)CompList.GetByID(m_APPL);
			ICondition oCondition = (ICondition)CompList.GetByID(m_Condition);
			IConditionCollection oCollection = (IConditionCollection)CompList.GetByID(m_Conditions);
			// If any component is missing or page validation fails, nothing is saved and Success
			// is returned.
			if(oApplication!= null && oCollection != null && oCondition != null && ValidatePageControls())
			{
				try
				{
					// When supervisor approval is needed, the SupervisorApproval is cleared and
					// the work is handed to the child applet. The method returns at once, with no
					// condition updated here.
					if(CheckApproval(oCollection))
					{
						ISupervisorApproval supervisor = (ISupervisorApproval)CompList.GetByID(m_SupervisorApproval);
						supervisor.Clear();
						oResult = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseConditionMultiApprovalApplet",new EventDelegate(SupervisorDelegate),oCollection,oCondition,oApplication);
						return oResult;
					}

					oResult = oCollection.BeginTransaction("MultiApproval");

					// After the first failure the remaining conditions are skipped. Their failing
					// results are not added, so the rollback branch is reached.
					foreach(ICondition cond in (IConditionCollection)oCollection)
					{
						if(oResult.IsSuccess)
						{
							oResult += UpdateCondition(cond, oCondition, null);
						}
					}

					if(oResult.IsSuccess)
					{
						oResult = oCollection.CommitTransaction("MultiApproval");
						if(oResult.IsSuccess)
						{
							//since all conditions do not have same approval codes,
							//go by administration settings.
							oResult = oApplication.ProcessNextState();
						}
					}
					else
						oResult += oCollection.RollBackTransaction("MultiApproval");

					if(oResult.IsSuccess)
					{
						oResult = CloseModalView(true,false);
					}
				}	
				catch (Exception error)
				{
					OpenErrorBox(error);	
					oResult += oCollection.RollBackTransaction("MultiApproval");
				}
			}		

			return oResult;
		}
		
		/// <summary>
		/// The approval check is made before saving because, on the supervisor path,
		/// OnConditionSave only opens the child applet and this view must stay open. Otherwise a
		/// successful save clears CompList and closes the view.
		/// </summary>
		public Result OnConditionSaveClose()
		{
			Result oResult = Result.Success;
			IConditionCollection oCollection = (IConditionCollection)CompList.GetByID(m_Conditions);
			bool bApproval = oCollection != null && CheckApproval(oCollection);
			oResult = OnConditionSave();
			if(oResult.IsSuccess && !bApproval)
			{
				CompList.Clear();
				oResult = OnCloseCondition();
			}
			return oResult;
		}
		public Result OnCloseCondition()
		{
			Result oResult = Result.Success;
			CompList.Clear();	
			oResult = CloseModalView(true,false);
			return oResult;
		}

		/// <summary>
		/// For each selected row, a ConditionType.ConditionTypeKey cell sets the template
		/// condition's type key, but only when it is above 1. A ConditionType.Code cell is written
		/// into the control saved under SessionPopupSource. A non-numeric key makes int.Parse
		/// throw. The method returns Success in every other case.
		/// </summary>
		public Result ConditionPopupClosed(params object[] val)
		{
			if (val != null&& val.Length > 0)
			{
				if( val[0] is GridState)
				{
					GridState oGS = val[0] as GridState;
					ICondition oCondition = (ICondition)CompList.GetByID(m_Condition);					
					if(oCondition != null && oGS.SelectedRows.Count > 0)
					{
						foreach(GridState.GridRow oGR in oGS.SelectedRows)
						{
							foreach(GridState.GridCell oGC in oGR.Cells)
							{								
								if(((System.Web.UI.Control)oGC.Column).ID != null)
								{
									if(oGC.Column.Bind.CompareTo("ConditionType.ConditionTypeKey") == 0)
									{
										int iConditionTypeKey = int.Parse(oGC.Value.ToString());
										if(iConditionTypeKey > 1)
											oCondition.ConditionType.CaseConditionTypeKey = iConditionTypeKey;
									}
									else if(oGC.Column.Bind.CompareTo("ConditionType.Code") == 0)
									{
										SetControlValue((string)VContext.Session[SessionPopupSource], oGC.Value.ToString());
									}
								}
							}
						}
					}
				}
			}
			
			return Result.Success;
		}

		public void OnConditionSuperClose()
		{
			CloseModalView(true,true);
		}

		/// <summary>
		/// In Add mode the template is first marked unapproved. A non-blank user name must load,
		/// belong to a supervisor, be unexpired and match the password. A blank name is rejected
		/// only when an approval code was chosen. Validation messages leave bPassValid false, which
		/// blocks both the update and the close.
		/// </summary>
		public Result OnConditionSuperSave()
		{
			Result oResult = Result.Success;
			bool bPassValid = true;

			string strCurrentMode = (string)GetStateValue("CurrentMode");

			ISupervisorApproval supervisor = (ISupervisorApproval)CompList.GetByID(m_SupervisorApproval);
			ICondition oConVal = (ICondition)CompList.GetByID(m_Condition);
			ICase oCase = (ICase)CompList.GetByID(m_APPL);

			if(supervisor != null && oConVal != null && oCase != null)
			{				
				if(strCurrentMode == "Add")
				{
					oConVal.IsApproved = false;
				}
				if(supervisor.Supervisor.UserName.Length > 0 && supervisor.Supervisor.UserName.CompareTo(" ") != 0)
				{
					oResult = supervisor.Supervisor.Load();
					if(oResult.IsSuccess)
					{
						if(!supervisor.Supervisor.Employee.IsSupervisor)
						{
							SetValidationMessage("ebUserName","This user name does not belong to a supervisor");
							bPassValid = false;
						}
						else
						{
							IAccessUser oUser = (IAccessUser)ServerApplication.NewComponent("Welririx.Core.AccessControl.AccessUser",null,CurrentUser);
							if(oUser != null)
							{
								string strPassword = (string)GetControlValue("ebPassword");
								bool sucess = true;

								oUser.UserName = supervisor.Supervisor.UserName;

								oUser.Load();

								DateTime temp = oUser.Employee.ExpireDate;
								
								// An ExpireDate equal to 1/1/0001, the DateTime default, counts as
								// no expiry. Any other date must be later than now, so a date of
								// yesterday is rejected.
								if(temp.CompareTo(new DateTime(1,1,1)) == 0 || oUser.Employee.ExpireDate.CompareTo(System.DateTime.Now) > 0)
								{
									oResult += oUser.ComparePassword(strPassword,ref sucess);
									if(oResult.IsSuccess && !sucess)
									{
										bPassValid = false;
										SetValidationMessage("ebPassword","Invalid Password");
									}
								}
								else
								{
									SetValidationMessage("ebUserName","This supervisor has expired");
									bPassValid = false;
								}
							}
						}
					}
				}
				else if(oConVal.ApprovalCode.Code.Length > 0)
				{
					SetValidationMessage("ebUserName","A supervisor user name is required");
					bPassValid = false;
				}

				IConditionCollection conditions = (IConditionCollection)CompList.GetByID(m_Conditions);

				if(oResult.IsSuccess)
				{
					if(bPassValid && conditions!= null)
					{
						oResult = conditions.BeginTransaction("MultiUpdate");

						// Unlike OnConditionSave, every condition is updated even after a failure.
						// The combined result then decides between commit and rollback.
						foreach(ICondition cond in (IConditionCollection)conditions)
						{
							oResult += UpdateCondition(cond, oConVal, supervisor);
						}
                        
						if(oResult.IsSuccess)
						{
							oResult += conditions.CommitTransaction("MultiUpdate");
							if(oResult.IsSuccess)
							{
								//since all conditions do not have same approval codes,
								//go by administration settings.
								oResult = oCase.ProcessNextState();
							}
						}
						else
							oResult += conditions.RollBackTransaction("MultiUpdate");
					}
				}

				if(oResult.IsSuccess)
				{
					if(bPassValid)
					{
						oResult = CloseModalView(true,false);
					}
				}
			}
			return oResult;
		}
		/// <summary>
		/// Copies the template's approval code onto the condition and appends its comments after
		/// two &lt;br /&gt; tags: "A" plus "B" gives "A&lt;br /&gt;&lt;br /&gt;B". A non-empty code
		/// marks the condition approved now. The approver is the supervisor's employee when the
		/// type requires one and a SupervisorApproval was passed, otherwise the current user. An
		/// empty code clears the approval and sets the date to MinValue.
		/// </summary>
		private Result UpdateCondition(ICondition Condition, ICondition ConditionValues, ISupervisorApproval SupervisorApproval)
		{
			Result oResult=Result.Success;
			Condition.ApprovalCode = ConditionValues.ApprovalCode;

			if(ConditionValues.Comments.Length > 0)
			{
				if(Condition.Comments.Length > 0)
					Condition.Comments = string.Format("{0}<br /><br />{1}",Condition.Comments, ConditionValues.Comments);
				else
					Condition.Comments = ConditionValues.Comments;
			}
			if(ConditionValues.ApprovalCode.Code.Length > 0)
			{
				if(Condition.ConditionType.IsSupervisorApprovalRequired && SupervisorApproval != null)
				{
					Condition.ApprovedBy = SupervisorApproval.Supervisor.Employee;
					
				}
				else
				{
					Condition.ApprovedBy = CurrentUser.Employee;
				}
				Condition.IsApproved = true;
				Condition.ApprovedDateTime = System.DateTime.Now;
			}
			else
			{
				Condition.ConditionType.LoadByKey();
				Condition.ApprovedDateTime = System.DateTime.MinValue;
				Condition.ApprovedBy.EmployeeID = "";
				Condition.IsApproved = false;
			}
			oResult += Condition.Update();
			return oResult;
		}

		#endregion Methods

		/// <summary>
		/// Removes the popup source key from session as well, so a later session of this page does
		/// not reuse a stale source control.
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
			ClearStateValue("SelectedKey");

			//To fix caching issue with search applets, this value should be cleared.
			//This value will trun useless after this page session.
			if(VContext.Session[SessionPopupSource] != null)
			{
				VContext.Session.Remove(SessionPopupSource);
			}
		}

		/// <summary>
		/// Resets the mode and ApplicationKey, clears CompList, then adds a fresh
		/// SupervisorApproval. OnConditionSave and OnConditionSuperSave fetch that object from
		/// CompList.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result oResult = Result.Success;
			try
			{
				SaveStateValue("CurrentMode", "");
				SaveStateValue("ApplicationKey", 1);

				oResult = base.SetDefaultValues();

                if (CompList != null)
                    CompList.Clear();

                if (CompList.GetByID(m_SupervisorApproval) == null)
                {
                    ISupervisorApproval objSupervisor = (ISupervisorApproval)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.SupervisorApproval", null, CurrentUser);
                    if (objSupervisor != null)
                    {
                        CompList.Add(objSupervisor, m_SupervisorApproval);
                    }
                }
			}
			catch (Exception error)
			{
				OpenErrorBox(error);
			}

			return oResult;
		}
	}
}
