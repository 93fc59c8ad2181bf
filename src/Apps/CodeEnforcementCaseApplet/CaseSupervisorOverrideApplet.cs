/*
 * Runs the supervisor-override dialog that moves a code-enforcement case on to its next process
 * state. SetDefaultValues puts a SupervisorApproval and a Case component into CompList under the
 * two constant ids, and every other method looks them up there. InitView loads the case by key and
 * opens the modal page. InitialLoad decides whether the current user already holds override rights
 * for the case's type and status, keeps that flag in page state, and loads the from and to
 * milestones. OnSupervisorOverrideSave either uses the current user or checks a supervisor's
 * password and rights, then calls ProcessNextState.
 */
using System;

using Welririx.CDR;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.AccessControl;
using Welririx.Search;
using Welririx.UI.Web.Data;
using Welririx.UI.Web.Menu; 

namespace Welririx.CDR.CodeEnforcement
{
	public class CaseSupervisorOverrideApplet : ChildVisualApplet
	{
		private const string m_SUPOVR = "SupervisorApproval";
		private const string m_APPL = "Case";

		/// <summary>
		/// Kept in page state so the result from InitialLoad is still there when the save request
		/// arrives; a missing value reads as false.
		/// </summary>
		protected bool HasSupervisorOverrideAccess
		{
			get
			{
				return (GetStateValue("HasSupervisorOverrideAccess") != null &&
					(bool)GetStateValue("HasSupervisorOverrideAccess"));
			}
			set { SaveStateValue("HasSupervisorOverrideAccess", value); }
		}
		
		public CaseSupervisorOverrideApplet() : base() {}
		
		public Result InitView(int key)
		{	
			Result result = Result.Success;

			// A key of 1 or less is rejected with a message and the case is never loaded.
			if (key > 1) 
			{
				// The Case component is not null-checked here, so it must already be in CompList,
				// as SetDefaultValues puts it there.
				ICase oCase = (ICase)CompList.GetByID(m_APPL);
				oCase.CaseKey = key;

				result = oCase.LoadByKey();

				if (result.IsSuccess)
				{
					// A load that succeeds but finds no row counts as an invalid key, not as an
					// error.
					if (!result.IsNoDataFound)
					{
						result = OpenModalWindow(PagePath + "/CaseSupervisorOverride.aspx", 720, 586, "Supervisor Override");
					}
					else
					{
						result = OpenMessageBox("Invalid Case Key");
					}
				}
			}
			else
			{
				result = OpenMessageBox("Invalid Case Key");
			}

			return result;
		}

		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;

			result = base.SetDefaultValues();

			if (result.IsSuccess) 
			{
				// Components are created only when absent, so a repeated call keeps the existing
				// ones and any data already loaded into them.
				if (CompList.GetByID(m_SUPOVR) == null) 
				{
					ISupervisorApproval obj = this.NewComponent<ISupervisorApproval>();

					if (obj != null) 
					{
						CompList.Add(obj, m_SUPOVR);
					}
				}

				if (CompList.GetByID(m_APPL) == null) 
				{
					ICase obj = this.NewComponent<ICase>();

					if (obj != null) 
					{
						CompList.Add(obj, m_APPL);
					}
				}
			}

			return result;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			// Clears the flag so a later use of the applet does not inherit another case's
			// override decision.
			ClearStateValue("HasSupervisorOverrideAccess");
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			ICase oCase = (ICase)CompList.GetByID(m_APPL);

			if(oCase != null)
			{
				// Both rights must hold: one path names the case's type and the other its current
				// status code. A user with the case-type right but not the right for the current
				// status gets false.
				if(oCase.IsLoaded)
				{
					//if has access to view case for case type and status, give access to override
					if (CurrentUser.HasAccess("CDR", "Code Enforcement", "Case Types", oCase.CaseType.CaseType, m_APPL, "View Case", "Action Menu", "Supervisor Override") &&
						CurrentUser.HasAccess("CDR", "Code Enforcement", "Status Codes", m_APPL, "View Case", "Action Menu", "Supervisor Override", "Status", oCase.CaseInfoStatus.Code))
					{
						HasSupervisorOverrideAccess = true;
					}
					else
					{
						HasSupervisorOverrideAccess = false;
					}

					if (HasSupervisorOverrideAccess)
					{
						// A user who can override needs no credentials, so the boxes show their
						// own user name and a fixed mask and are locked; the save path then never
						// reads the password box.
						EditBox txUserName = (EditBox)FindControl("ebUserName");

						if(txUserName != null)
						{
							txUserName.Value = CurrentUser.UserName;
							txUserName.Enabled = false;
						}

						EditBox txPassword = (EditBox)FindControl("ebPassword");

						if(txPassword != null)
						{
							txPassword.Value = "*********";
							txPassword.Enabled = false;
						}
					}

					ISupervisorApproval obj = (ISupervisorApproval)(CompList.GetByID(m_SUPOVR));

					if (obj != null)
					{
						// The from milestone is always the case's current process state.
						obj.MilestoneFrom.ProcessStateKey = oCase.ProcessState.ProcessStateKey;
						result = obj.MilestoneFrom.LoadByKey();
						if(result.IsSuccess)
						{
							ICaseProcessState oNextState;
							// When there is no next state, the to milestone gets the text "Not
							// Available" as its code instead of being loaded.
							result = oCase.GetNextProcessState(out oNextState);

							if(oNextState != null)
							{
								obj.MilestoneTo.ProcessStateKey = oNextState.ProcessStateKey;
								result = obj.MilestoneTo.LoadByKey();
							}
							else
							{
								obj.MilestoneTo.Code = "Not Available";
							}
						}
					} 
					else 
					{
						result = OpenMessageBox("Cannot find BuildingApplication object from CompList");
					}
				}
				else
				{
					result = OpenMessageBox("Case is not loaded");
				}
			}
			else 
			{
				result = OpenMessageBox("Cannot find Case object from CompList");
			}

			return result;
		}

		public Result OnSupervisorOverrideSave() 
		{
			Result result = Result.Success;

			bool overrideAccess = false;
			// The supervisor is loaded into a separate access-user component, so CurrentUser
			// itself is not changed.
			IAccessUser user = (AccessUser)ServerApplication.NewComponent(typeof(IAccessUser), true, CurrentUser);
			ICase oCase = (ICase)CompList.GetByID(m_APPL);

			if(user != null)
			{
				if(oCase != null)
				{
					ISupervisorApproval superApproval = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);

					if (superApproval != null) 
					{
						// Credentials are checked only when InitialLoad found no override rights
						// for the current user.
						if (!HasSupervisorOverrideAccess) 
						{
							string password = "";

							password = (string)GetControlValue("ebPassword");	

							// The user name comes from the Supervisor already on the approval
							// component, not from a form control.
							user.UserName = superApproval.Supervisor.UserName;
				   
							result = user.Load();

							if(result.IsSuccess)
							{
								if(!result.IsNoDataFound)
								{
									bool PasswordValid = true;
									// Adding to result keeps a failure from the load step as well
									// as one from the password check.
									result += user.ComparePassword(password, ref PasswordValid);

									if(result.IsSuccess)
									{
										if(PasswordValid)
										{
											//if has access to view case for case type and status, give access to override
											if (user.HasAccess("CDR", "Code Enforcement", "Case Types", oCase.CaseType.CaseType, m_APPL, "View Case", "Action Menu", "Supervisor Override") &&
												user.HasAccess("CDR", "Code Enforcement", "Status Codes", m_APPL, "View Case", "Action Menu", "Supervisor Override", "Status", oCase.CaseInfoStatus.Code))
											{
												overrideAccess = true;
											}
											else
											{
												overrideAccess = false;
											}

											// Only a verified supervisor with both rights replaces
											// Supervisor on the approval; otherwise a message is
											// set on the user name box.
											if(overrideAccess)
												superApproval.Supervisor = user;
											else
												result = SetValidationMessage("ebUsername", LoadLocalString("NoAccess"));		
										}
										else
										{
											result = SetValidationMessage("ebPassword", LoadLocalString("InvalidPassword"));
										}
									}
								}
								else
								{
									result = SetValidationMessage("ebUsername", LoadLocalString("InvalidUsername"));
								}
							}
						}
						else
						{
							//set Supervisor to be the current logged in User
							superApproval.Supervisor = CurrentUser;
						}

						// A wrong password, unknown user or missing rights leaves overrideAccess
						// false, so the case is not advanced even if setting the validation
						// message succeeded.
						if(result.IsSuccess && (overrideAccess || HasSupervisorOverrideAccess))
						{
							// The approval carries both milestones and the supervisor, and the
							// dialog closes only if advancing the case succeeds.
							result = oCase.ProcessNextState(superApproval);

							if(result.IsSuccess)
							{
								result = CloseModalView();
							}
						}
					}
				}
				else
				{
					result = OpenMessageBox("Cannot retrieve Case from CompList");
				}
			}
			else
			{
				result = OpenMessageBox("Cannot Create AccessUser Component");			
			}

			return result;
		}
	}
}
