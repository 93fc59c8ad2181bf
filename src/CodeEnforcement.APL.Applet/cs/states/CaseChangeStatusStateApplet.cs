/*
 * Drives the change-status page for one or several code-enforcement cases. SetDefaultValues fills
 * the component list with a Case and a StatusLog. The single-key InitView loads the case, records
 * its status and milestone, and opens the single-case page; the ArrayList overload opens the
 * multi-case page only when all cases share a type. Between requests, ChangeMode, APType,
 * MultiKeys, SameType and the recorded codes live in state values, which CleanUpStateSettings
 * clears. The popups store the calling control's ID in session and write the chosen key back when
 * they close. Saving checks the status against the case type's codes, then updates one case or
 * every case the user has rights to change.
 */
using System;
using System.Collections;

using Welririx.Core;
using Welririx.UI.Rules;
using Welririx.UI.Web;
using Welririx.UI.Web.Process;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

using Welririx.CDR.Common.Business;
using Welririx.CDR.CodeEnforcement.Business;

namespace Welririx.CDR.CodeEnforcement
{
	public class CaseChangeStatusStateApplet : Welririx.UI.Web.ChildVisualApplet
	{
		#region Private Member
		/// <summary>
		/// Component-list IDs; every later CompList.GetByID lookup uses these exact strings.
		/// </summary>
		private const string m_APCASE = "Case";
		private const string m_STATLOG = "StatusLog";
		/// <summary>
		/// The case's status code and milestone code captured by InitView, persisted under the two
		/// state keys below and restored by RetrieveStateSettings.
		/// </summary>
		string m_CurApplicationStatusVar = "";
		string m_CurProcessStateVar = "";
		#endregion


		#region Supported Constants
		private const string m_CurApplicationStatus = "CurAPCASEStatus";
		private const string m_CurProcessState = "CurAPCASEProcessState";
		#endregion

		/// <summary>
		/// The key is scoped to the applet instance, e.g. InstanceId "42" gives "42_SOURCE", so
		/// separate instances keep separate popup sources.
		/// </summary>
		protected string SessionPopupSource
		{
			get { return VContext.InstanceId + "_SOURCE"; }
		}

		#region Overidden Methods
		/// <summary>
		/// Any exception, including from the Add calls when CompList is null, is shown in an error
		/// box, and the result from the base call is still returned.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result res = Result.Success;
			try
			{
				res = base.SetDefaultValues ();

				if (CompList != null)
					CompList.Clear ();
				CompList.Add (NewComponent ("Welririx.CDR.CodeEnforcement.Case",Context.CurrentUser),
					m_APCASE);
				CompList.Add (NewComponent ("Welririx.CDR.CodeEnforcement.StatusLog",Context.CurrentUser),
					m_STATLOG);
			}
			catch ( Exception exp )
			{
				OpenErrorBox ( exp );
			}
			return res;
		}
		/// <summary>
		/// Pairs CaseChangeStatusState.aspx with the Case component under the same "Case" ID used
		/// in the component list.
		/// </summary>
		public override Result GetMainBusObjPageCollection (out Welririx.UI.Web.BusObjPageCollection BusObjColl)
		{
			BusObjColl = new Welririx.UI.Web.BusObjPageCollection ();
			BusObjColl.Add (new Welririx.UI.Web.BusObjPageItem (
				"CaseChangeStatusState.aspx", "Welririx.CDR.CodeEnforcement.Case", m_APCASE));
			return Result.Success;
		}
		/// <summary>
		/// The two fields are cast straight from state, so a missing value leaves them null rather
		/// than empty.
		/// </summary>
		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();
			m_CurApplicationStatusVar = (string)GetStateValue ( m_CurApplicationStatus );
			m_CurProcessStateVar = (string)GetStateValue ( m_CurProcessState );
			return result;
		}

		protected override void SaveStateSettings( bool final )
		{
			base.SaveStateSettings ( final );
			SaveStateValue ( m_CurApplicationStatus, m_CurApplicationStatusVar );
			SaveStateValue ( m_CurProcessState, m_CurProcessStateVar );
		}
		/// <summary>
		/// Removes every state key this applet writes, plus the popup source entry held in session.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue ( m_CurApplicationStatus );
			ClearStateValue ( m_CurProcessState );
			ClearStateValue ( "CurrentPage" );
			ClearStateValue ( "MultiKeys" );
			ClearStateValue ( "ChangeMode" );
			ClearStateValue ( "SameType" );
			ClearStateValue ( "APType" );
			VContext.Session.Remove ( SessionPopupSource );
		}

		/// <summary>
		/// Runs only after the base load succeeds and when the current page is a
		/// CaseChangeStatusState. It adds one drop-down item per status code linked to the case's
		/// type, with the code as both text and value; three codes give items "dbi0", "dbi1" and
		/// "dbi2".
		/// </summary>
		protected override Result InitialLoad()
		{
			Result res = Result.Success;
			res += base.InitialLoad ();
			if ( res.IsSuccess )
			{
				CaseChangeStatusState chgStates = Page as CaseChangeStatusState;
				if ( chgStates != null )
				{
					DropDownBox ddbService = (DropDownBox)FindControl ( GetDecoratedName ( "ddbCaseStatus" ) );
					if ( ddbService != null )
					{
						ICase oCase = (ICase)CompList.GetByID ( m_APCASE );
						if ( oCase != null )
						{
							int i = 0;
							foreach( IStatusCodeLink oStat in oCase.CaseType.StatusCodes)
							{
								DropDownItem di = new DropDownItem ();
								if ( di != null )
								{
									di.ID = "dbi" + i.ToString();
									di.Text = oStat.StatusCode.Code;
									di.Value = oStat.StatusCode.Code;
								}
								ddbService.AddItem ( di );
								i++;
							}
						}

					}
				}
			}
			return res;
		}
		/// <summary>
		/// objKey must be a boxed int, or the cast throws and the error box shows it. After a
		/// successful load, the status and milestone codes are recorded, and state marks single
		/// mode with the case type key. A failed load is rethrown so it reaches the error box, and
		/// the failed result is returned.
		/// </summary>
		public override Result InitView ( object objKey )
		{
			Result res = Result.Success;
			try
			{
				int nKey = (int) objKey;

				ICase oCase = (ICase)CompList.GetByID ( m_APCASE );

				oCase.CaseKey = nKey;
				res = oCase.LoadByKey ();
				if ( res.IsSuccess )
				{
					m_CurApplicationStatusVar = oCase.CaseInfoStatus.Code;
					m_CurProcessStateVar = oCase.ProcessState.Code.ToString ();
					res = OpenWindow ( PagePath + "/CaseChangeStatusState.aspx", 800, 636 );
					SaveStateValue ( "CurrentPage", "CaseChangeStatusState.aspx" );
					SaveStateValue ( "ChangeMode", "Single" );
					SaveStateValue ( "APType", oCase.CaseType.CaseTypeKey );
				}
				else
				{
					throw new Exception ( res.Description );
				}
			}
			catch ( Exception exp )
			{
				OpenErrorBox ( exp );
			}
			return res;
		}
		/// <summary>
		/// Only same-type selections open the multi-case page; mixed types return a warning result
		/// and open nothing. MultiKeys, ChangeMode "Multiple", SameType and APType are saved only
		/// when the result reports success.
		/// </summary>
		public Result InitView ( ArrayList oKeys, bool bSameType, int nApTypeKey )
		{
			Result res = Result.Success;
			if ( bSameType )
			{
				res = OpenWindow ( PagePath + "/CaseChangeMultiStatusMilestone.aspx", 800, 636 );
				SaveStateValue ( "CurrentPage", "CaseChangeMultiStatusMilestone.aspx" );
			}
			else
			{
				res = new Result ( this, 4166030, ResultSeverity.Warning, "Milestone and Case Status cannot be changed for selected cases with different case types" );
			}
			if ( res.IsSuccess )
			{
				SaveStateValue ( "MultiKeys", oKeys );
				SaveStateValue ( "ChangeMode", "Multiple" );
				SaveStateValue ( "SameType", bSameType );
				SaveStateValue ( "APType", nApTypeKey );
			}

			return res;
		}

		#endregion

		/// <summary>
		/// Typing a milestone fills in its status. The ebProcessStatus text and the case's type key
		/// load a CaseProcessState, and its linked status code is copied into ebCaseStatus. Empty
		/// text returns Success and changes nothing.
		/// </summary>
		public Result OnProcessStateTextChanged()
		{
			Result result = Result.Success;

			string processState = (string)GetControlValueContaining ( "ebProcessStatus" );
			if ( processState.Length > 0 )
			{
				ICase oAppl = (ICase)CompList.GetByID ( m_APCASE );
				if ( oAppl != null )
				{
					ICaseProcessState oProcState = (ICaseProcessState)
						ServerApplication.NewComponent (
							"Welririx.CDR.CodeEnforcement.CaseProcessState",
							null,
							base.CurrentUser );
					if ( oProcState != null )
					{
						oProcState.CaseType.CaseTypeKey =
							oAppl.CaseType.CaseTypeKey;
						oProcState.Code = processState;
						result = oProcState.Load ();
						// The Trim check skips whitespace-only codes: " " has length 1 but trims
						// to "", so ebCaseStatus keeps its value.
						if ( result.IsSuccess && !result.IsNoDataFound &&
							oProcState.CaseInfoStatus.Code.Length > 0 &&
							oProcState.CaseInfoStatus.Code.Trim () != "" )
						{
							SetControlValue ( "ebCaseStatus",
								oProcState.CaseInfoStatus.Code );
						}
					}
					else
					{
						OpenMessageBox ( "Cannot create ProcessState Object" );
					}
				}
			}
			return result;
		}
      
		/// <summary>
		/// The component list is cleared before the view closes, so no loaded case or status log
		/// remains.
		/// </summary>
		public void OnChangeStateStatusCancel()
		{
			CompList.Clear ();
			CloseView ();
		}

		public Result OnChangeStateStatusSave()
		{
			Result result = Result.Success;
			ICase save = (ICase)CompList.GetByID ( m_APCASE );
			if ( save != null )
			{
				// CodeEnforcement Customization Changes,
				// need to set milestone code to ID
				if ( save.ProcessState.Code.Length > 0 &&
					save.ProcessState.Code != " " && save.ProcessState.ProcessStateKey <= 1 )
				{
					ICaseProcessState oProcState = (ICaseProcessState)
						ServerApplication.NewComponent (
							"Welririx.CDR.CodeEnforcement.CaseProcessState",
							null,
							base.CurrentUser );
					if ( oProcState != null )
					{
						oProcState.Code = save.ProcessState.Code;
						oProcState.CaseType = save.CaseType;

						Result procResult = oProcState.LoadByID ();
						if ( procResult.IsSuccess && !procResult.IsNoDataFound )
						{
							save.ProcessState.Load ();
						}
					}
				}
				if ( ValidatePageControls () )
				{
					bool bValidStatus = false;
					// The status is valid only if some link matches both APType and the entered
					// code; e.g. APType 7 with "OPEN" needs a link with key 7 and code "OPEN". An
					// empty status is accepted only in Multiple mode.
					IStatusCodeLinkCollection oStatusCodes = (IStatusCodeLinkCollection)
						NewComponent (
							"Welririx.CDR.CodeEnforcement.StatusCodeLinkCollection" );
					string sChangeMode = (string)GetStateValue ( "ChangeMode" );
					if ( oStatusCodes != null )
					{
						oStatusCodes.Load ();
						string sNewAppStatus = save.CaseInfoStatus.Code;
						int nNewAppTypeKey = Welririx.Core.Converter.CastToInt (GetStateValue ( "APType" ));
						if ( sNewAppStatus.Length > 0 )
						{
							foreach ( IStatusCodeLink oStatus in oStatusCodes )
							{
								if ( oStatus.CaseTypeKey.CaseTypeKey == nNewAppTypeKey &&
									oStatus.StatusCode.Code == sNewAppStatus )
								{
									bValidStatus = true;
									break;
								}
							}
						}
						else if ( sNewAppStatus.Length == 0 && sChangeMode.CompareTo ( "Multiple" ) == 0 )
						{
							bValidStatus = true;
						}
						if ( bValidStatus )
						{
							IStatusLog iStatusLog = (IStatusLog)CompList.GetByID ( m_STATLOG );
							
							if ( save != null && iStatusLog != null )
							{
								// Single mode updates the case's milestone with the status log
								// and, on success, closes to the case viewer with a confirmation
								// message.
								if ( sChangeMode.CompareTo ( "Single" ) == 0 )
								{
									result = save.UpdateProcessState ( iStatusLog );
									if ( result.IsSuccess )
									{
										int nApp = save.CaseKey;
										string sAppNo = save.CaseNumber;
										result = CloseView ( nApp, null,
											true,
											true,
											nApp,
											"Successfully changed the Case Status and Milestone for Case #",
											sAppNo,
											"",
											"Welririx.CDR.CodeEnforcement.CaseViewerApplet", nApp );
									}
								}
								else
								{
									// Multiple mode reloads each stored key and keeps only the
									// cases where the user holds both rights. The rights are built
									// from the case type name and the current status; e.g. type
									// "Zoning" with status "OPEN" checks the Case Types/Zoning
									// path and the path ending in "Status/OPEN".
									ArrayList oKeys = new ArrayList ();
									ArrayList oValidKeys = new ArrayList ();
									if ( oKeys != null && oValidKeys != null )
									{
										bool bSameType = (bool) GetStateValue ( "SameType" );
										oKeys = (ArrayList) GetStateValue ( "MultiKeys" );
										for ( int i = 0; i < oKeys.Count; i++ )
										{
											ICase oMultiCase = (ICase) NewComponent ( "Welririx.CDR.CodeEnforcement.Case" );
											if ( oMultiCase != null )
											{
												oMultiCase.CaseKey = Welririx.Core.Converter.CastToInt ( oKeys[i] );
												oMultiCase.LoadByKey ();
												bool bValidUserRole = CurrentUser.HaveAccRight ( "CDR/Code Enforcement/Case Types/" + oMultiCase.CaseType.CaseType +
													"/Case/View Case/Action Menu/Change Case Status State", 
													"CDR/Code Enforcement/Status Codes/Case/View Case/Action Menu/" +
													"Change Case Status State/Status/" +  oMultiCase.CaseInfoStatus.Code );

												if ( bValidUserRole  )
												{
													oValidKeys.Add ( oMultiCase.CaseKey );
												}
											}
										}
										// The update still runs on whatever subset passed, which
										// may be empty. The third argument is true when the cases
										// have differing types.
										if ( oValidKeys.Count < oKeys.Count )
											OpenMessageBox ( "User has insufficient access to change all the cases' status" );
										result = save.UpdateStatusMilestoneForMultipleCases ( oValidKeys, iStatusLog, !bSameType );
										if ( result.IsSuccess )
										{
											result = CloseView ( true, "Save" );
										}
									}
								}
							}
						}
						else
						{
							// Shown only when the status lookup fails; nothing is saved.
							SetValidationMessage ( "ebCaseStatus", "Invalid Status Code" );
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// APType must hold a boxed int. Above 1 it is resolved to a case type name for the popup;
		/// otherwise an empty name is passed. The calling control's ID is stored in session for the
		/// close handler.
		/// </summary>
		public Result OnApplicationStatusPopup()
		{
			Result result = Result.Success;
			string sCaseType = string.Empty;
			int nApTypeKey = (int)GetStateValue ( "APType" );
			if ( nApTypeKey > 1 )
			{
				ICaseType oCaseType = (ICaseType) NewComponent (
					"Welririx.CDR.CodeEnforcement.CaseType" );
				if ( oCaseType != null )
				{
					oCaseType.CaseTypeKey = nApTypeKey;
					oCaseType.LoadByKey ();
					sCaseType = oCaseType.CaseType;
				}
				else
				{
					result = new Result ( this, 0,
						ResultSeverity.Error,
						"OnApplicationStatusPopup: Unable to create a CaseType object." );
				}
			}
			if ( result.IsSuccess )
			{
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				result = CallChildApplet ( "Welririx.CDR.CodeEnforcement.CaseStatusCodeAppPopupApplet",
					new EventDelegate ( OnApplicationStatusPopupClose ),
					true, sCaseType, false );
			}
			return result;
		}

		/// <summary>
		/// Acts only when the first argument is a GridState and a source is stored. The session
		/// entry is removed before writing, so a repeated close does nothing. The selected key is
		/// written as a string into the stored control.
		/// </summary>
		public Result OnApplicationStatusPopupClose( params object[] info )
		{
			if ( info != null && info.Length > 0 && info[0] is GridState
				&& VContext.Session[SessionPopupSource] != null )
			{
				string hName = (string) VContext.Session[SessionPopupSource];
				VContext.Session.Remove ( SessionPopupSource );
				GridState state = info[0] as GridState;
				if ( state.SelectedKey != null )
				{
					return SetControlValue ( hName,
						Welririx.Core.Converter.CastToString ( state.SelectedKey ) );
				}
			}

			return Result.Success;
		}

		/// <summary>
		/// parameters[1] stays null unless the case type key is above 1, so the milestone popup
		/// gets a type filter only for a real type.
		/// </summary>
		public Result ProcessStatePopup()
		{
			Result result = Result.Success;
			object [] parameters = new object[2];
			parameters[0] = true;
			int nApType = (int) GetStateValue ( "APType" );
			if ( nApType > 1 )
			{
				parameters[1] = nApType;
			}
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet ( "Welririx.CDR.CodeEnforcement.CaseProcessStatePopupApplet", new EventDelegate ( PopupClosed ), parameters );
			return result;
		}
		/// <summary>
		/// For each selected row, the cell bound to "CaseProcessState.ProcessStateKey" is parsed
		/// with int.Parse, which throws on non-numeric text. A key above 1 becomes the case's
		/// milestone and copies its linked status into ebCaseStatus. The break exits only the cell
		/// loop, so the last such row wins.
		/// </summary>
		public Result PopupClosed ( params object[] info )
		{
			Result result = Result.Success;

			if ( info != null && info.Length > 0 && info[0] is GridState
				&& VContext.Session[SessionPopupSource] != null )
			{
				string hName = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove ( SessionPopupSource );
				GridState state = info[0] as GridState;
				if ( state != null && state.SelectedRows.Count > 0 )
				{
					foreach ( GridState.GridRow row in state.SelectedRows )
					{
						foreach ( GridState.GridCell cell in row.Cells )
						{
							if ( (cell.Column.ID != null) &&
								(cell.Column.Bind.CompareTo ( "CaseProcessState.ProcessStateKey" ) == 0) )
							{
								int nProcStateKey = int.Parse ( cell.Value.ToString () );
								if ( nProcStateKey > 1 )
								{
									ICase save = (ICase)CompList.GetByID ( m_APCASE );
									if ( save != null )
									{
										save.ProcessState.ProcessStateKey = nProcStateKey;
										ICaseProcessState oProcState = (ICaseProcessState)
											ServerApplication.NewComponent (
												"Welririx.CDR.CodeEnforcement.CaseProcessState",
												null,
												base.CurrentUser );
										if ( oProcState != null )
										{
											oProcState.ProcessStateKey = nProcStateKey;
											result = oProcState.LoadByKey ();
											if ( result.IsSuccess && !result.IsNoDataFound &&
												oProcState.CaseInfoStatus.Code.Length > 0 &&
												oProcState.CaseInfoStatus.Code.Trim () != "" )
											{
												SetControlValue ( "ebCaseStatus",
													oProcState.CaseInfoStatus.Code );
											}
											break;
										}
										else
										{
											OpenMessageBox ( "Cannot create ProcessState Object" );
											break;
										}
									}

								}
							}
						}
					}
				}
				// The selected key is then written into the stored source control, and that call's
				// result replaces any earlier result.
				if ( state.SelectedKey != null )
				{
					return SetControlValue ( hName,
						Welririx.Core.Converter.CastToString ( state.SelectedKey ) );
				}
			}

			return result;
		}
	}
}
