/*
 * Edits the information of one code enforcement case, or of several selected cases at once, and
 * shows the edit page for whichever mode applies. InitView(object) loads one case into the single
 * Case component in CompList and opens the single page. InitView(ArrayList) first checks whether
 * all selected cases share one case type, then opens the multiple page. Both record the mode in
 * applet state under "ChangeMode", which OnCaseChangeAPInfoSave reads to pick the single or bulk
 * update path. The popup handlers put the calling control's ID into session under
 * SessionPopupSource, and the close handlers read it back to fill that control.
 */
using System;
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using Welririx.CDR.CodeEnforcement;
using Welririx.Core.Business;

namespace Welririx.CDR.CodeEnforcement{
	/// <summary>
	/// Holds exactly one Case component in CompList under the ID m_APCASE, put there by
	/// SetDefaultValues. Every handler below fetches that same component by this ID and does not
	/// create its own.
	/// </summary>
	public class CaseChangeAPInfoApplet : ChildVisualApplet
	{
		private const string m_APCASE = "Case";
		private const string m_oCaseType = "Welririx.CDR.CodeEnforcement.Case";
		private const string m_sConstraintType = "Welririx.CDR.CodeEnforcement.Constraint";
		private const string PAGE = "CaseChangeAPInfo.aspx";
		private const string PRODUCT_CODE = "CDR.CodeEnforcement";
		private const string m_APCASE_FILTERCODEPOPUP = "Welririx.CDR.CodeEnforcement.CaseFilterCodePopupApplet";
		private const string POPUP_APPLET = "Welririx.CDR.CodeEnforcement.CodeEnforcementPopupApplet";
		private const string C_CASEVIEW = "Welririx.CDR.CodeEnforcement.CaseViewerApplet";
		/// <summary>
		/// Prefix of an access right path; IsCaseActive appends a status code to it, so a status
		/// "X" is checked as this prefix followed by "X".
		/// </summary>
		private const string ACCRIGST = "CDR/Code Enforcement/Status Codes/Case/View Case/Action Menu/Change Case Information/Status/";
		/// <summary>
		/// These five constants are control IDs passed to FindControl and GetDecoratedName when
		/// constraints are applied or validation messages are set.
		/// </summary>
		private const string m_sEBCaseGroup = "EBCaseGroup";
		private const string m_sEBCaseResolutionCode = "EBResolutionCode";
		private const string m_sOBSource = "EBSource";
		private const string m_sEBCaseName = "EBCaseName";
		private const string m_sEBPriority = "EBPriority";

		#region Protected Methods
		protected string SessionPopupSource
		{
			get
			{
				// The key includes the instance ID, so each applet instance keeps its own popup
				// source entry in the shared session.
				return VContext.InstanceId + "_SOURCE";
			}
		}

		//Actual string representing casetypestring that makes the combination of all selected case
		//to be unique, otherwise it is all empty
		protected string CaseTypeString
		{
			get
			{
				// With no saved value the getter returns an empty string, not null. It also stays
				// empty in multiple mode when the selected cases have different types, because
				// SetCaseTypeString then never assigns it.
				if (GetStateValue("CaseTypeString") != null)
				{
					return (String)GetStateValue("CaseTypeString");
				}
				return "";
			}
			set
			{
				SaveStateValue("CaseTypeString", value);
			}
		}

		protected bool IsSingleCaseType
		{
			get
			{
				// A missing state value counts as true, so single mode is the default. Only
				// SetCaseTypeString sets false, when it finds two differing case types.
				return (GetStateValue("IsSingleCaseType") == null || (bool)GetStateValue("IsSingleCaseType"));
			}
			set
			{
				SaveStateValue("IsSingleCaseType", value);
			}
		}

		protected override void CleanUpStateSettings()
		{
			// The base cleanup runs first, then every state key this applet writes is removed, so
			// a later session of the applet starts from defaults.
			base.CleanUpStateSettings();
			ClearStateValue("CurrentPage");
			ClearStateValue("MultiKeys");
			ClearStateValue("ChangeMode");
			ClearStateValue("IsSingleCaseType");
			ClearStateValue("CaseTypeString");
			//clear the session varialbe if it is left there because of the returning process is
			//canceled
			VContext.Session.Remove(SessionPopupSource);
		}

		/// <summary>
		/// Resets CompList so it holds one fresh Case component under m_APCASE, which InitView then
		/// loads by key. Any exception is shown in an error box, and the base result is still
		/// returned.
		/// </summary>
		protected override Welririx.Core.Result SetDefaultValues()
		{
			Result oRes = Result.Success;
			try
			{
				oRes = base.SetDefaultValues();

				// clear the component list
				if((CompList != null))
					CompList.Clear();

				//create a new component and add it to the ComponentList
				CompList.Add(NewComponent(m_oCaseType, Context.CurrentUser), m_APCASE);
			}
			catch(System.Exception exc)
			{
				OpenErrorBox(exc);
			}
			return oRes;
		}
		#endregion

		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			// Declares that PAGE works with the Case component registered under m_APCASE.
			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add(new BusObjPageItem(PAGE, m_oCaseType, (String)m_APCASE));
			return Welririx.Core.Result.Success;
		}

		#region InitialLoad
		protected override Welririx.Core.Result InitialLoad()
		{
			Result oRes = Result.Success;
			// The base result is accumulated, and the constraint check and control disabling run
			// only if it succeeded.
			oRes += base.InitialLoad();

			if(oRes.IsSuccess)
			{
				// check all constraints
				oRes = InitialLoadCheckConstraints();

				//if this applet is initial from the multiple change path, disable 
				//the case group edit box
				if(!IsSingleCaseType)
				{
					EditBox oEditBox;
					oEditBox = ((EditBox)FindControl(m_sEBCaseGroup));
					if (oEditBox != null)
					{
						oEditBox.Enabled = false;
					}
				}
			}

			return oRes;
		}
		#endregion
		#region InitView
		public override Result InitView(Object objKey)
		{
			Result oRes = Result.Success;
			Int32 oCaseKey;
			ICase oCase;
			try 
			{
				//Set Up Casekey for the InitView query
				oCaseKey = (Int32)objKey;
				oCase = (ICase)CompList.GetByID(m_APCASE);
				oCase.CaseKey = oCaseKey;
				// The key is set on the component's CaseKey before LoadByKey, and the load reads
				// the case by that key.
				oRes = oCase.LoadByKey();
				if(oRes.IsSuccess)
				{
					//load my casetype unique string to be used for single case type validation
					CaseTypeString = oCase.CaseType.CaseType;

					//Load the Dynamic Page showing the ChangeAPInfo Page
					oRes = OpenWindow(PagePath +  "/CaseChangeAPInfo.aspx", 800, 636);
					// CurrentPage and ChangeMode are kept in applet state. "Single" in ChangeMode
					// sends OnCaseChangeAPInfoSave down the one-case validation path.
					SaveStateValue("CurrentPage", "CaseChangeAPInfo.aspx");
					SaveStateValue("ChangeMode", "Single");
					//flag for singlecase
					IsSingleCaseType = true;
				}
				else
				{
					// A failed load becomes an exception so that its description appears in the
					// error box. oRes still holds the failed result and is returned.
					throw new System.Exception(oRes.Description);
				}
			}
  			catch(System.Exception exc)
			{
				OpenErrorBox(exc);
			}
			return oRes;
		}

		//multiple selected case mode
		public Result InitView(ArrayList CaseKeys)
		{
			// Takes the keys of the selected cases; each entry is cast to Int32 inside
			// SetCaseTypeString.
			Result oRes = Result.Success;

			//set the unique casetypestring from the selected list
			oRes += SetCaseTypeString(CaseKeys);
			if (oRes.IsSuccess)
			{
				// The multiple-case page opens only when the case type scan succeeded.
				oRes = OpenWindow(PagePath + "/CaseChangeMultiAPInfo.aspx", 800, 636); 
			}
			// These state values are saved even when the scan fails. MultiKeys is the list that
			// UpdateMultipleCases later reads and trims.
			SaveStateValue("CurrentPage", "CaseChangeMultiAPInfo.aspx");
			SaveStateValue("MultiKeys", CaseKeys);
			SaveStateValue("ChangeMode", "Multiple");
			return oRes;
		}

		/// <summary>
		/// Loads each selected case in turn to find out whether all of them share one case type.
		/// For types A, A, A, CaseTypeString becomes A; for A, A, B, the loop stops at the third
		/// key, sets IsSingleCaseType to false and leaves CaseTypeString unchanged. For an empty
		/// list, CaseTypeString is set to the empty string.
		/// </summary>
		private Result SetCaseTypeString(ArrayList CaseKeys)
		{
			Result res = Result.Success;
			//flag to notify whether it is in single case type truely
			bool singleCaseType = true;
			string preCaseType = "";
			ICase cs;

			// A single component is reused for every key. If it cannot be created, the method
			// returns Success without changing any state.
			cs = (ICase)NewComponent(m_oCaseType, CurrentUser.UserInfo);
			if (cs != null)
			{
				foreach(Int32 key in CaseKeys)
				{
					// Once one load fails, the remaining keys are skipped without loading, and
					// that failed result is returned.
					if (res.IsSuccess)
					{
						// The component is cleared before each reuse, so it starts empty before
						// the next key is assigned and loaded.
						cs.Clear();
						cs.CaseKey = key;
						res = cs.LoadByKey();
						// Keys that load with no data are ignored, so they neither set nor break
						// the common type.
						if (res.IsSuccess && !res.IsNoDataFound)
						{
							//initial setting
							if (preCaseType == "")
							{
								preCaseType = cs.CaseType.CaseType;
							}
							else if (preCaseType != cs.CaseType.CaseType)
							{
								//if next case is not the same as the precasetpye
								//it is not single casetype
								singleCaseType = IsSingleCaseType = false;
								break;
							}
						}
					}
				}
				if (singleCaseType)
				{
					CaseTypeString = preCaseType;
				}
			}
			return res;
		}
		#endregion

		#region Case Group Filter Code
		//Load Popup Applet for Case Group
		public Result OnCaseGroupPopup()
		{
			Result oRes = Result.Success;
			ICase oCase = ((ICase)CompList.GetByID(m_APCASE));
			if(oCase != null)
			{
				// The ID of the control that raised the event is stored, so
				// OnFilterCodePopupClosed knows which control to fill.
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				// The popup receives the case group filter type, CaseTypeString (empty for mixed
				// types) and the current group code of the Case component.
				oRes = CallChildApplet(m_APCASE_FILTERCODEPOPUP, new EventDelegate(OnFilterCodePopupClosed), CDRFilterCodeGroupType.CaseGroup, CaseTypeString, oCase.CaseGroup.Code);
			}
			return oRes;
		}

		//Case Group Selector
		public Result OnFilterCodePopupClosed(params object[] info)
		{ 
			Result oRes = Result.Success;

			// An empty or null info array means nothing was picked, and the session entry is left
			// for CleanUpStateSettings to remove.
			if(info != null && info.Length > 0)
			{
				// The session entry is read and removed at once, so a later popup does not reuse
				// an old source control.
				string source = (String)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
				// info[0] holds the chosen code. It is written into the source control, and a
				// focus command is queued for that same control.
				this.SetControlValue(source, info[0].ToString());
				oRes = Page.AddCommand(new CmdSetFocus(source));
			}
			return oRes;
		}
		#endregion

		#region Case Change Info Cancel and Save
		public void OnCaseChangeAPInfoCancel()
		{
			// Empties CompList before closing. OnCaseChangeAPInfoSave also calls this method when
			// a bulk save leaves some cases not updated.
			CompList.Clear();
			//Close this vieww
			CloseView();
		}
    
		/// <summary>
		/// Saves the edits. The "ChangeMode" state chooses one path: single mode validates the case
		/// group, checks the access right and updates one case; multiple mode trims and
		/// bulk-updates the saved keys. Nothing happens if page validation fails or if ChangeMode
		/// was never set.
		/// </summary>
		public Result OnCaseChangeAPInfoSave()
		{

			Result oRes = Result.Success;
			string sMsg;
			int caseKey;
			string caseNumber;

			ICase oCase = ((ICase)CompList.GetByID(m_APCASE));
			if(oCase != null)
			{
				// The Validate Page Controls
				Boolean valid = true;
				if (ValidatePageControls() == true)
				{
					if (valid == true)
					{
						//based on mode to do valid checking
						string changeMode = (string)GetStateValue("ChangeMode");
						// ChangeMode is null unless one of the InitView overloads ran, and in that
						// case the save does nothing.
						if (changeMode != null)
						{
							if (changeMode.CompareTo("Single") == 0)
							{
								// A blank case group is accepted without lookup. A non-blank group
								// must be a valid filter code for the case's own type.
								if ( oCase.CaseGroup.Code.Trim() != "")
								{
									//Must have valid group if the caerrethas someone input
									if (!Welririx.CDR.CDRUtils.ValidateFilterCode(CDRProductFamily.CodeEnforcement, CDRFilterCodeGroupType.CaseGroup, oCase.CaseType.CaseType, oCase.CaseGroup.Code, CurrentUser))
									{
										sMsg = "Invalid case group";
										oRes += SetValidationMessage(GetDecoratedName(m_sEBCaseGroup), sMsg);
										valid = false;
									}
								}

								// Returns the validation-message result early, so the case is not
								// updated while the group is invalid.
								if (!valid)
									return oRes;
								// Whether the case counts as active depends on the current user
								// holding the access right for its status code, not on the status
								// value itself.
								if (IsCaseActive(oCase.CaseInfoStatus.Code))
								{
									//Calling Update and set return Result
									oRes = oCase.UpdateCase();
									if (oRes.IsSuccess)
									{
										caseKey = oCase.CaseKey;
										caseNumber = oCase.CaseNumber;
										// On success, the view closes with a message that carries
										// the case number, and the case key is passed for the case
										// viewer applet named by C_CASEVIEW.
										CloseView(caseKey, null, true, true, caseKey, "Successfully changed the Job Description for Case #", caseNumber, "", C_CASEVIEW, caseKey);
									}
								}
								else
								{
									OpenMessageBox("Case is not currently active");
								}
							}
							else
							{
								// Starts true and becomes false only when UpdateMultipleCases
								// reports keys that were still not updated after the bulk update.
								bool bAllSelected = true;
								oRes = UpdateMultipleCases(ref bAllSelected);
								if (oRes.IsSuccess)
								{
									// If every remaining case was updated, the view closes with
									// "Save". Otherwise it goes through the cancel path, which
									// clears the components and closes.
									if (bAllSelected)
									{
										oRes = CloseView(true,
											"Save");
									}
									else
									{
										OnCaseChangeAPInfoCancel();
									}
								}
							}

						}
					}
				}
			}
			return oRes;
		}

		protected bool IsCaseActive(string caseStatus)
		{
			// For example, status "X" checks the right named by ACCRIGST followed by "X".
			return CurrentUser.HaveAccRight(ACCRIGST + caseStatus);
		}

		#endregion

		//Load Popup Applet
		public Result CodeEnforcementPopup()
		{
			Result oRes = Result.Success;
			// The popup is called with a single true value as its event info.
			object[] eventInfo = new object[] {true};
			// The source control ID is stored under the same session key that the case group popup
			// uses, and PopupClosed reads it back.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			oRes = CallChildApplet(POPUP_APPLET, new EventDelegate(PopupClosed),eventInfo);
			return oRes;
		}

		public Result PopupClosed(params object[] info)
		{
			// The value is applied only when the popup returns a GridState and the session entry
			// still exists. Every other case returns Success and changes nothing.
			if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
			{
				string sAppletID = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);

				GridState gridState = info[0] as GridState;
				// A null SelectedKey leaves the control unchanged. Otherwise the key, converted to
				// a string, becomes the control's value.
				if (gridState.SelectedKey != null)
					return this.SetControlValue(sAppletID, Converter.CastToString(gridState.SelectedKey));
			}
			return Welririx.Core.Result.Success;
		}

		#region Other Helper Functions
		/// <summary>
		/// Applies milestone constraints to seven page controls, one lookup per field, for a case
		/// whose ProcessStateKey is above 1. Each lookup filters by control type and the case's
		/// current process state. A non-optional setting makes its control required (Mandatory),
		/// hidden (Hide) or disabled (Protected). A missing control or a missing constraint row
		/// leaves that field alone, and the result of the last lookup is returned.
		/// </summary>
		private Result InitialLoadCheckConstraints()
		{
			Result oRes = Result.Success;
			ICase oCase = (ICase)CompList.GetByID(m_APCASE);
			if (oCase != null)
			{
				// Cases with ProcessStateKey 1 or lower get no constraint changes, and Success is
				// returned.
				if (oCase.ProcessState.ProcessStateKey > 1)
				{
					// One constraint component serves all seven lookups; Clear is called on it
					// between loads.
					IConstraint oConstraint = (IConstraint)ServerApplication.NewComponent(m_sConstraintType, null, CurrentUser);
					if (oConstraint != null)
					{
						Welririx.Core.Data.DBOperativeCollection oDBCol = new Welririx.Core.Data.DBOperativeCollection();
						oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.ConstraintControlType", ComparisonOperator.Equals, CDRConstraintControlEnum.CaseExpDateTm));
						oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equals, oCase.ProcessState.ProcessStateKey));
						oRes = oConstraint.Load(oDBCol);
						EditBox ebExpireDateTime;
						// Optional settings and lookups with no data found are skipped, so the
						// control keeps its page defaults.
						if (oRes.IsSuccess && !oRes.IsNoDataFound && oConstraint.Setting != CDRConstraintsEnum.CONOptional)
						{
							ebExpireDateTime = ((EditBox)FindControl("EBExpireDateTime"));
							if (ebExpireDateTime != null)
							{
								switch (oConstraint.Setting)
								{
									case CDRConstraintsEnum.CONMandatory:
										ebExpireDateTime.Required = true;
										break;
									case CDRConstraintsEnum.CONHide:
										ebExpireDateTime.Visible = false;
										break;
									case CDRConstraintsEnum.CONProtected:									
										ebExpireDateTime.Enabled = false;
										break;
									default:									
										break;
								}
							}
						}

						// A new collection is built for each lookup, so only this lookup's two
						// filters are passed to Load.
						oDBCol = new Welririx.Core.Data.DBOperativeCollection();
						oConstraint.Clear();
						oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.ConstraintControlType", ComparisonOperator.Equals, CDRConstraintControlEnum.CaseGroup));
						oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equals, oCase.ProcessState.ProcessStateKey));
						oRes = oConstraint.Load(oDBCol);
						if (oRes.IsSuccess && !oRes.IsNoDataFound && oConstraint.Setting != CDRConstraintsEnum.CONOptional)
						{
							EditBox ebCaseGroup = ((EditBox)FindControl(m_sEBCaseGroup));
							if (ebCaseGroup != null)
							{
								switch (oConstraint.Setting)
								{
									case CDRConstraintsEnum.CONMandatory:
										ebCaseGroup.Required = true;
										break;
									case CDRConstraintsEnum.CONHide:
										ebCaseGroup.Visible = false;
										break;
									case CDRConstraintsEnum.CONProtected:
										ebCaseGroup.Enabled = false;
										break;
									default:
										break;
								}
							}
						}

						oDBCol = new Welririx.Core.Data.DBOperativeCollection();
						oConstraint.Clear();
						oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.ConstraintControlType", ComparisonOperator.Equals, CDRConstraintControlEnum.CaseResolutionCode));
						oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equals, oCase.ProcessState.ProcessStateKey));
						oRes = oConstraint.Load(oDBCol);
						if (oRes.IsSuccess && !oRes.IsNoDataFound && oConstraint.Setting != CDRConstraintsEnum.CONOptional)
						{
							EditBox ebResCode = ((EditBox)FindControl(m_sEBCaseResolutionCode));
							if (ebResCode != null)
							{
								switch (oConstraint.Setting)
								{
									case CDRConstraintsEnum.CONMandatory:
										ebResCode.Required = true;
										break;
									case CDRConstraintsEnum.CONHide:
										ebResCode.Visible = false;
										break;
									case CDRConstraintsEnum.CONProtected:
										ebResCode.Enabled = false;
										break;
									default:
										break;
								}
							}
						}

						oDBCol = new Welririx.Core.Data.DBOperativeCollection();
						oConstraint.Clear();
						oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.ConstraintControlType", ComparisonOperator.Equals, CDRConstraintControlEnum.CaseSource));
						oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equals, oCase.ProcessState.ProcessStateKey));
						oRes = oConstraint.Load(oDBCol);
						if (oRes.IsSuccess && !oRes.IsNoDataFound && oConstraint.Setting != CDRConstraintsEnum.CONOptional)
						{
							EditBox ebSource = ((EditBox)FindControl(m_sOBSource));
							if (ebSource != null)
							{
								switch (oConstraint.Setting)
								{
									case CDRConstraintsEnum.CONMandatory:
										ebSource.Required = true;
										break;
									case CDRConstraintsEnum.CONHide:
										ebSource.Visible = false;
										break;
									case CDRConstraintsEnum.CONProtected:
										ebSource.Enabled = false;
										break;
									default:
										break;
								}
							}
						}

						oDBCol = new Welririx.Core.Data.DBOperativeCollection();
						oConstraint.Clear();
						oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.ConstraintControlType", ComparisonOperator.Equals, CDRConstraintControlEnum.CaseDescription));
						oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equals, oCase.ProcessState.ProcessStateKey));
						oRes = oConstraint.Load(oDBCol);
						if (oRes.IsSuccess && !oRes.IsNoDataFound && oConstraint.Setting != CDRConstraintsEnum.CONOptional)
						{
							EditBox ebCaseName = ((EditBox)FindControl(m_sEBCaseName));
							if (ebCaseName != null)
							{
								switch (oConstraint.Setting)
								{
									case CDRConstraintsEnum.CONMandatory:
										ebCaseName.Required = true;
										break;
									case CDRConstraintsEnum.CONHide:
										ebCaseName.Visible = false;
										break;
									case CDRConstraintsEnum.CONProtected:
										ebCaseName.Enabled = false;
										break;
									default:
										break;
								}
							}
						}

						oDBCol = new Welririx.Core.Data.DBOperativeCollection();
						oConstraint.Clear();
						oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.ConstraintControlType", ComparisonOperator.Equals, CDRConstraintControlEnum.CasePriority));
						oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equals, oCase.ProcessState.ProcessStateKey));
						oRes = oConstraint.Load(oDBCol);
						if (oRes.IsSuccess && !oRes.IsNoDataFound && oConstraint.Setting != CDRConstraintsEnum.CONOptional)
						{
							EditBox ebPriority = ((EditBox)FindControl(m_sEBPriority));
							if (ebPriority != null)
							{
								switch (oConstraint.Setting)
								{
									case CDRConstraintsEnum.CONMandatory:
										ebPriority.Required = true;
										break;
									case CDRConstraintsEnum.CONHide:
										ebPriority.Visible = false;
										break;
									case CDRConstraintsEnum.CONProtected:
										ebPriority.Enabled = false;
										break;
									default:
										break;
								}
							}
						}

						oDBCol = new Welririx.Core.Data.DBOperativeCollection();
						oConstraint.Clear();
						oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.ConstraintControlType", ComparisonOperator.Equals, CDRConstraintControlEnum.CaseComments));
						oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equals, oCase.ProcessState.ProcessStateKey));
						oRes = oConstraint.Load(oDBCol);
						if (oRes.IsSuccess && !oRes.IsNoDataFound && oConstraint.Setting != CDRConstraintsEnum.CONOptional)
						{
							HTMLComments hcComments = ((HTMLComments)FindControl("hcComments"));
							GroupBox comGroupBox = ((GroupBox)FindControl("GroupBox2"));
							// The comments editor is changed only if both it and its group box are
							// found. Hide hides both, while Mandatory and Protected change only
							// the editor.
							if (hcComments != null && comGroupBox != null)
							{
								switch (oConstraint.Setting)
								{
									case CDRConstraintsEnum.CONMandatory:
										hcComments.Required = true;
										break;
									case CDRConstraintsEnum.CONHide:
										hcComments.Visible = false;
										comGroupBox.Visible = false;
										break;
									case CDRConstraintsEnum.CONProtected:
										hcComments.Enabled = false;
										break;
									default:
										break;
								}
							}
						}
					}
				}
			}
			return oRes;
		}


		//Do actual multiple update, return with the list of Cases that can't be updated
      private Result UpdateMultipleCases(ref Boolean bRet)
		{
			Result oRes = Result.Success;
			string sMsg;
			// Runs the bulk update for the multiple-case mode and sets bRet to false when some
			// cases were still not updated.
			ICase oCase = (ICase)CompList.GetByID(m_APCASE);

			if (oCase != null)
			{
				ArrayList oRetolist = new ArrayList();
				if (oRetolist != null)
				{
					//take my selected key from the applet viewstate
					oRetolist = (ArrayList)GetStateValue("MultiKeys");

					if (oRetolist != null  && oRetolist.Count > 0)
					{
						//kick out those case no need for update
						oRes =RemoveDisplayOnlyCases(ref oRetolist);

						//set back in case it is changed
						oRes = oCase.UpdateMultipleCases(ref oRetolist);
						// The trimmed list is written back, so MultiKeys now holds only these
						// leftover keys.
						SaveStateValue("MultiKeys", oRetolist);

						//out of the remaining, there must be those contain Invalid caseGroup
						if (oRetolist.Count > 0)
						{
							// For example, selecting cases 10, 11 and 12, with 11 removed as
							// display-only and 12 left after the update, produces a message
							// listing the case number of 12 and sets bRet to false.
							bRet = false;
							sMsg = "The following case(s) cannot be updated due to invalid Case Group\n";
							// A separate component is loaded for each leftover key only to read
							// its case number for the message.
							ICase oRetoCase = (ICase)NewComponent(m_oCaseType, CurrentUser.UserInfo);
							if (oRetoCase != null)
							{
								foreach(Object key in oRetolist)
								{
									oRetoCase.CaseKey = (Int32)key;
									oRes += oRetoCase.LoadByKey();
									sMsg = sMsg + "\n" + oRetoCase.CaseNumber;
								}
							}
							oRes += OpenMessageBox(sMsg);
						}
					}
				}
			}

			return oRes;
		}



		/// <summary>
		/// Removes from oKeys every case whose current milestone has a Protected or Hide constraint
		/// on any of the seven fields, checked in the same order as InitialLoadCheckConstraints. A
		/// Mandatory setting does not remove a case. Each removed case's number is added once to
		/// the message, because bSelect stops further checks for that case.
		/// </summary>
		private Result RemoveDisplayOnlyCases(ref ArrayList oKeys)
		{
			Result oRes = Result.Success;
			ArrayList oDispKeys = new ArrayList();
			string sNotSel = "";
			for (int i = 0; i < oKeys.Count; i++)
			{
				// A fresh Case component is created for each key, and its CaseKey is set from the
				// list entry converted to an int.
				ICase oCase = (ICase)ServerApplication.NewComponent(m_oCaseType, null, CurrentUser);
				if (oCase != null)
				{
					oCase.CaseKey = Converter.CastToInt(oKeys[i]);
					oRes = oCase.LoadByKey();
					if (oRes.IsSuccess && !oRes.IsNoDataFound)
					{
						// Cases with ProcessStateKey 1 or lower are never removed.
						if (oCase.ProcessState.ProcessStateKey > 1)
						{
							IConstraint oConstraint = (IConstraint)ServerApplication.NewComponent(m_sConstraintType, null, CurrentUser);
							if (oConstraint != null)
							{
								Boolean bSelect = true;
								DBOperativeCollection oDBCol = new Welririx.Core.Data.DBOperativeCollection();
								oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID (PRODUCT_CODE, "Constraint.ConstraintControlType", ComparisonOperator.Equals, CDRConstraintControlEnum.CaseExpDateTm));
								oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID (PRODUCT_CODE, "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equals, oCase.ProcessState.ProcessStateKey));
								oRes = oConstraint.Load(oDBCol);
								// No matching constraint row means the field is unconstrained, and
								// the next field is checked.
								if (oRes.IsSuccess && !oRes.IsNoDataFound)
								{
									if ((oConstraint.Setting == CDRConstraintsEnum.CONProtected) || (oConstraint.Setting == CDRConstraintsEnum.CONHide ))
									{
										bSelect = false;
										oDispKeys.Add(oCase.CaseKey);
										sNotSel = sNotSel + oCase.CaseNumber;
										sNotSel = sNotSel + "\n";
									}
								}

								// Each later check runs only if the case is still selected and the
								// previous load succeeded. A failed load stops checks for that
								// case, leaves it in the list, and that failure becomes the
								// returned result.
								if(bSelect && oRes.IsSuccess)
								{
									oDBCol = new Welririx.Core.Data.DBOperativeCollection();
									oRes = oConstraint.Clear();
									oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.ConstraintControlType", ComparisonOperator.Equals, CDRConstraintControlEnum.CaseGroup));
									oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equals, oCase.ProcessState.ProcessStateKey));
									oRes = oConstraint.Load(oDBCol);
									if (oRes.IsSuccess && !oRes.IsNoDataFound)
									{
										if ((oConstraint.Setting == CDRConstraintsEnum.CONProtected) || (oConstraint.Setting == CDRConstraintsEnum.CONHide ))
										{
											bSelect = false;
											oDispKeys.Add(oCase.CaseKey);
											sNotSel = sNotSel + oCase.CaseNumber;
											sNotSel = sNotSel + "\n";
										}
									}
								}

								if (bSelect && oRes.IsSuccess)
								{
									oDBCol = new Welririx.Core.Data.DBOperativeCollection();
									oRes = oConstraint.Clear();
									oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.ConstraintControlType", ComparisonOperator.Equals, CDRConstraintControlEnum.CaseResolutionCode));
									oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equals, oCase.ProcessState.ProcessStateKey));
									oRes = oConstraint.Load(oDBCol);
									if (oRes.IsSuccess && !oRes.IsNoDataFound)
									{
										if ((oConstraint.Setting == CDRConstraintsEnum.CONProtected) || (oConstraint.Setting == CDRConstraintsEnum.CONHide ))
										{
											bSelect = false;
											oDispKeys.Add(oCase.CaseKey);
											sNotSel = sNotSel + oCase.CaseNumber;
											sNotSel = sNotSel + "\n";
										}
									}
								}

								if (bSelect && oRes.IsSuccess)
								{
									oDBCol = new Welririx.Core.Data.DBOperativeCollection();
									oRes = oConstraint.Clear();
									oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.ConstraintControlType", ComparisonOperator.Equals, CDRConstraintControlEnum.CaseSource));
									oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equals, oCase.ProcessState.ProcessStateKey));
									oRes = oConstraint.Load(oDBCol);
									if (oRes.IsSuccess && !oRes.IsNoDataFound)
									{
										if ((oConstraint.Setting == CDRConstraintsEnum.CONProtected) || (oConstraint.Setting == CDRConstraintsEnum.CONHide ))
										{
											bSelect = false;
											oDispKeys.Add(oCase.CaseKey);
											sNotSel = sNotSel + oCase.CaseNumber;
											sNotSel = sNotSel + "\n";
										}
									}
								}

								if (bSelect && oRes.IsSuccess)
								{
									oDBCol = new Welririx.Core.Data.DBOperativeCollection();
									oRes = oConstraint.Clear();
									oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.ConstraintControlType", ComparisonOperator.Equals, CDRConstraintControlEnum.CaseDescription));
									oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equals, oCase.ProcessState.ProcessStateKey));
									oRes = oConstraint.Load(oDBCol);
									if (oRes.IsSuccess && !oRes.IsNoDataFound)
									{
										if ((oConstraint.Setting == CDRConstraintsEnum.CONProtected) || (oConstraint.Setting == CDRConstraintsEnum.CONHide ))
										{
											bSelect = false;
											oDispKeys.Add(oCase.CaseKey);
											sNotSel = sNotSel + oCase.CaseNumber;
											sNotSel = sNotSel + "\n";
										}
									}
								}

								if (bSelect && oRes.IsSuccess)
								{
									oDBCol = new Welririx.Core.Data.DBOperativeCollection();
									oRes = oConstraint.Clear();
									oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.ConstraintControlType", ComparisonOperator.Equals, CDRConstraintControlEnum.CasePriority));
									oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equals, oCase.ProcessState.ProcessStateKey));
									oRes = oConstraint.Load(oDBCol);
									if (oRes.IsSuccess && !oRes.IsNoDataFound)
									{
										if ((oConstraint.Setting == CDRConstraintsEnum.CONProtected) || (oConstraint.Setting == CDRConstraintsEnum.CONHide ))
										{
											bSelect = false;
											oDispKeys.Add(oCase.CaseKey);
											sNotSel = sNotSel + oCase.CaseNumber;
											sNotSel = sNotSel + "\n";
										}
									}
								}

								if (bSelect && oRes.IsSuccess)
								{
									oDBCol = new Welririx.Core.Data.DBOperativeCollection();
									oRes = oConstraint.Clear();
									oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.ConstraintControlType", ComparisonOperator.Equals, CDRConstraintControlEnum.CaseComments));
									oDBCol.Add(new Welririx.Core.Data.IDOperativeByCommonID(PRODUCT_CODE, "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equals, oCase.ProcessState.ProcessStateKey));
									oRes = oConstraint.Load(oDBCol);
									if (oRes.IsSuccess && !oRes.IsNoDataFound)
									{
										if ((oConstraint.Setting == CDRConstraintsEnum.CONProtected) || (oConstraint.Setting == CDRConstraintsEnum.CONHide ))
										{
											bSelect = false;
											oDispKeys.Add(oCase.CaseKey);
											sNotSel = sNotSel + oCase.CaseNumber;
											sNotSel = sNotSel + "\n";
										}
									}
								}
							}
						}
					}
				} 
			}

			// Removing all case keys not to be updated
			foreach(int oProjKey in oDispKeys)
			{
				// Keys are removed after the loop has finished, so the indexes used by the for
				// loop above do not shift during the scan.
				oKeys.Remove(oProjKey);
			}

			// A message appears only when at least one case was removed, and it lists one case
			// number per line.
			if (oDispKeys.Count > 0)
			{
				OpenMessageBox("The following case(s) cannot be updated: \n" + sNotSel);
			}
 
			return oRes;
		}
		#endregion
	}
}
