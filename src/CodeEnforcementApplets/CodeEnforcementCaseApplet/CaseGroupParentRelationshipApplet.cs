/*
 * Drives a modal dialog that makes one entered application the parent of a group of cases.
 * InitView loads the requested cases and registers them, together with a new relationship
 * component, in CompList under the names that OnParentChildSave reads back. On save, each case is
 * checked in turn against the entered parent number. New links are added and existing ones get
 * their comments appended, all inside one transaction that commits only if no case failed. The
 * popup methods and PopupClosed pass a lookup's chosen key back to the calling control through a
 * session entry.
 */
namespace Welririx.CDR.CodeEnforcement {
	using System;
	using System.Collections;
	using System.Web.UI;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Collections;
	using Welririx.Core.Configuration;
	using Welririx.Core.Data;
	using Welririx.Core.Messaging;
	using Welririx.Exceptions;
	using Welririx.EventLog;
	using Welririx.Property;
	using Welririx.Resources;
	using Welririx.Security.Authentication;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Control;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Validation;
	using Welririx.Utility;
	
	public class CaseGroupParentRelationshipApplet : ChildVisualApplet {
		/// <summary>
		/// These are the fallback texts used when LoadLocalString finds nothing under the matching
		/// key. The {0} and {1} placeholders are filled by string.Format, so localized texts must
		/// keep the same placeholders.
		/// </summary>
		private const string NoAppExists = "Application does not exist.";
		private const string SelfRelationship = "Cannot set the parent relationship with itself. (Application #{0})";
		private const string AlreadyChild = 
			"Cannot set Application #{0} as a parent because it is already associated as a child to Application #{1}.";
		private const string AlreadyParent = "Application is already set as the parent.";
		private const string Expired = "Expired application";
		private const string PAGETITLE = "Parent Relationship";

		/// <summary>
		/// These are the codes ValidateNewRelationShip returns through errorCode. OnParentChildSave
		/// accepts None and AlreadyParent and stops on any other code.
		/// </summary>
		private struct ValidationErrors {
			public const int None = 0;
			public const int NoAppExists = 1;
			public const int SelfRelationship = 2;
			public const int AlreadyChild = 3;
			public const int AlreadyParent = 4;
			public const int Expired = 5;
		}

		/// <summary>
		/// These are the monikers and CompList names under which InitView registers the case
		/// collection and the relationship being edited.
		/// </summary>
		private const string COLLECTIONMONIKER = "Welririx.CDR.CodeEnforcement.CaseCollection";
		private const string CASES = "Cases";

		private const string COMPONENTMONIKER = "Welririx.CDR.CodeEnforcement.ParentChildRelationship";
		private const string BOUNDCOMPONENT = "ParentChildRelationship";
		private const string APPLICATIONMONIKER = "Welririx.CDR.CodeEnforcement.Case";

		public CaseGroupParentRelationshipApplet() {
		}

		protected override string PageUrl {
			get { return PagePath +  "/CaseGroupParentRelationship.aspx"; }
		}

		/// <summary>
		/// The instance ID prefix keeps several open instances in one session from overwriting each
		/// other's popup source entry.
		/// </summary>
		protected string SessionPopupSource {
			get { return VContext.InstanceId + "_SOURCE"; }
		}

		/// <summary>
		/// Only keys whose LoadByKey succeeds with data are kept, so unknown keys are dropped
		/// silently, and an empty list still opens an empty dialog. The returned result comes from
		/// OpenModalWindow. If either component cannot be created, nothing opens and Success is
		/// returned; an exception shows an error box instead.
		/// </summary>
		public Result InitView(ArrayList keys) {
			Result result = Result.Success;

			try {
				IParentChildRelationship boundComp = (IParentChildRelationship) NewComponent(COMPONENTMONIKER);
				if (boundComp != null) {
					ICaseCollection cases = (ICaseCollection) NewComponent(COLLECTIONMONIKER);
					if (cases != null) {
						ICase app;
						foreach (int key in keys) {
							app = (ICase)NewComponent(APPLICATIONMONIKER);
							if (app != null) {
								app.CaseKey = key;
								result = app.LoadByKey();
								if (result.IsSuccess && !result.IsNoDataFound) {
									cases.Add(app);
								}
							}
						}

						// Both components must be registered before the window opens, because
						// OnParentChildSave looks them up by these names.
						CompList.Add(cases, CASES);

						CompList.Add(boundComp, BOUNDCOMPONENT);
						result = OpenModalWindow(this.PageUrl, 600, 366, PAGETITLE);
					}
				}
			} catch (Exception e) {
				OpenErrorBox(e);
			}
			return result;
		}

		/// <summary>
		/// An exception is shown in an error box, and the method then returns Success rather than
		/// letting the exception propagate.
		/// </summary>
		protected override Result InitialLoad() {
			Result result = Result.Success;

			try {
				result = base.InitialLoad();
			}
			catch (Exception e) {
				OpenErrorBox(e);
			}

			return result;
		}


		/// <summary>
		/// Differs from CasesPopup only by the extra false argument passed to the lookup applet.
		/// </summary>
		public Result CasesPopupWithoutExpired() {
			Result result = Result.Success;

			object[] args = { (bool) true, (bool) false };
			// The source control ID is saved before the child applet is called, because
			// PopupClosed reads it to know which control receives the selection.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet(
				"Welririx.CDR.CodeEnforcement.CodeEnforcementPopupApplet", new EventDelegate(PopupClosed), 
				args
				);
			return result;
		}

		public Result CasesPopup() {
			Result result = Result.Success;

			object[] args = { (bool) true};
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet(
				"Welririx.CDR.CodeEnforcement.CodeEnforcementPopupApplet", new EventDelegate(PopupClosed), 
				args
				);
			return result;
		}

		/// <summary>
		/// This is the callback for both popups. Only when info[0] is a GridState does it read and
		/// remove the stored source ID, then set that control to the selected key as a string.
		/// Otherwise it returns Success and leaves the session entry for CleanUpStateSettings.
		/// </summary>
		public Result PopupClosed(params object[] info) {
			if (info != null && (info.Length > 0) && (info[0] is GridState)) {
				string bindingMap = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);

				GridState gs = info[0] as GridState;
				if (gs != null) {
					if (gs.SelectedRows.Count > 0) {
						GridState.GridRow aRow;
						foreach (GridState.GridRow selectedRow in gs.SelectedRows) {
							aRow = (GridState.GridRow)selectedRow;
							foreach (GridState.GridCell cell in aRow.Cells) {
								if (cell.Column.ID != null && cell.Column.Bind.CompareTo("Case.CaseKey") == 0) {
									int m_CaseKey = int.Parse(cell.Value.ToString());
									break;
								}
							}
						}
					}
					return SetControlValue(bindingMap, Converter.CastToString(gs.SelectedKey));
				}
			}
			return Result.Success;
		}

		/// <summary>
		/// The checks run in this order: addedNumber exists, is not app itself, has not expired, is
		/// not already a child of app, and is not already its parent. The first failed check sets
		/// errorMsg and errorCode and returns. Example: app 100 with addedNumber 100 yields
		/// SelfRelationship and the message "...(Application #100)".
		/// </summary>
		public Result ValidateNewRelationShip(ICase app, string addedNumber, ref string errorMsg, ref int errorCode) {
			Result result = Result.Success;

			ICase foundApp = (ICase) NewComponent(APPLICATIONMONIKER);
			foundApp.CaseNumber = addedNumber;

			// Both ref values are reset first, so OnParentChildSave, which reuses the same
			// variables across cases, never sees an earlier case's code.
			errorMsg = "";
			errorCode = ValidationErrors.None;

			result = foundApp.Load();
			if (result.IsNoDataFound) {
				Result locres;
				locres = LoadLocalString(ref errorMsg,"NoAppExists");
				if (locres.IsNoDataFound) {
					errorMsg = NoAppExists;
				}
				errorCode = ValidationErrors.NoAppExists;
				return result;
			}

			if (app.CaseNumber == addedNumber) {
				Result locres;
				locres = LoadLocalString(ref errorMsg,"SelfRelationship");
				if (locres.IsNoDataFound) {
					errorMsg = SelfRelationship;
				}
				errorMsg = string.Format(errorMsg, app.CaseNumber);
				errorCode = ValidationErrors.SelfRelationship;
				// A NoDataFound result is built from the load result's severity, description and
				// exception, then joined to it with the Result + operator, so callers see a
				// failure that keeps the load details.
				return new Result(ResultCode.NoDataFound, result.Severity, result.Description, result.Exception) + result;
			}

			DateTime now = DateTime.Now;
			// The 01/01/0001 default is treated as "no expiry set", and only a set date is
			// compared. A case expiring today already counts as expired, because the test is
			// now.Date >= expiry date.
			DateTime date = DateTime.Parse("01/01/0001");

			if (foundApp.ExpireDateTime.Date != date.Date)
			{
				if (now.Date >= foundApp.ExpireDateTime.Date )
				{
					Result locres;
					locres = LoadLocalString(ref errorMsg,"Expired");
					if (locres.IsNoDataFound) {
						errorMsg = Expired;
					}
					errorCode = ValidationErrors.Expired;
					// Unlike the other failures, this returns a bare NoDataFound rather than one
					// built from the load result.
					return Result.NoDataFound;
				}	
			}

			foreach (IParentChildRelationship rel in app.ChildRelationships) {
				if (rel.ChildCase.CaseNumber == addedNumber) {
					Result locres;
					locres = LoadLocalString(ref errorMsg,"AlreadyChild");
					if (locres.IsNoDataFound) {
						errorMsg = AlreadyChild;
					}
					errorMsg = string.Format(errorMsg, addedNumber, app.CaseNumber);
					errorCode = ValidationErrors.AlreadyChild;
					return new Result(ResultCode.NoDataFound, result.Severity, result.Description, result.Exception) + result;
				}
			}

			// A match here is reported as AlreadyParent, which OnParentChildSave handles by
			// updating that link instead of failing.
			foreach (IParentChildRelationship rel in app.ParentRelationships) {
				if (rel.ParentCase.CaseNumber == addedNumber) {
					Result locres;
					locres = LoadLocalString(ref errorMsg,"AlreadyParent");
					if (locres.IsNoDataFound) {
						errorMsg = AlreadyParent;
					}
					errorCode = ValidationErrors.AlreadyParent;
					return new Result(ResultCode.NoDataFound, result.Severity, result.Description, result.Exception) + result;
				}
				
			}
			return result;
		}

		/// <summary>
		/// The one bound relation is reused for every case: only its child key is overwritten
		/// before Add, so the parent and comments entered in the dialog carry over to each case.
		/// After a successful Add, app's parent list is cleared and reloaded by case key so that it
		/// includes the new link.
		/// </summary>
		public Result AddRelationship(ICase app, IParentChildRelationship relation) {
			Result result = Result.Success;

			relation.ChildCase.CaseKey = app.CaseKey;

			result = relation.Add();
			if (result.IsSuccess) {
				app.ParentRelationships.Clear();
				app.ParentRelationships.ChildCase = app.CaseKey;
				app.ParentRelationships.LoadByID();
			}

			return result;
		}

		/// <summary>
		/// Runs only when the dialog has comments; otherwise it returns Success without writing
		/// anything. It appends the new comments to the stored link after two HTML breaks, so
		/// "Initial" plus "Follow-up" becomes "Initial&lt;BR&gt;&lt;BR&gt;Follow-up". If the stored
		/// link is not found, nothing is written and Success is returned.
		/// </summary>
		public Result UpdateRelationship(ICase app, IParentChildRelationship relation) {
			Result result = Result.Success;

			if (relation.Comments.Length > 0) {
				IParentChildRelationship parentRel = (IParentChildRelationship) NewComponent(COMPONENTMONIKER);
				if (parentRel != null) {
					parentRel.ParentCase = relation.ParentCase;
					parentRel.ChildCase = app;

					Result locResult = parentRel.Load();
					if(locResult.IsSuccess && !locResult.IsNoDataFound) {

						parentRel.Comments = parentRel.Comments + "<BR><BR>" + relation.Comments;
				
						result = parentRel.Update();
						if (result.IsSuccess) {
							app.ParentRelationships.Clear();
							app.ParentRelationships.ChildCase = app.CaseKey;
							app.ParentRelationships.LoadByID();
						}
					}
				}
				else {
					result = new Result(ResultCode.NoDataFound, ResultSeverity.Error, "UpdateRelationship: Unable to allocate a ParentChildRelationship object.");
				}
			}
		
			return result;
		}

		/// <summary>
		/// Nothing happens unless page validation passes. Cases are processed in collection order
		/// inside the UpdateParent transaction. The loop stops at the first validation failure,
		/// after showing its message on ebAppNo, or at the first failed add or update. The
		/// transaction commits and the dialog closes only when the result is a success and the last
		/// code is None or AlreadyParent. Otherwise it is rolled back and the rollback result is
		/// added to the returned one.
		/// </summary>
		public Result OnParentChildSave() {
			Result result = Result.Success;

			IParentChildRelationship relation = 
				(IParentChildRelationship) CompList.GetByID(BOUNDCOMPONENT);

			ICaseCollection cases = (ICaseCollection) CompList.GetByID(CASES);
			string errmsg = "";
			int errcode = ValidationErrors.None;
			if (ValidatePageControls()) {
				cases.BeginTransaction("UpdateParent");

				foreach (ICase app in cases) {
					result = ValidateNewRelationShip(app, relation.ParentCase.CaseNumber, 
						ref errmsg, ref errcode);
					if (result.IsSuccess && errcode == ValidationErrors.None) {
						result = AddRelationship(app, relation);
					}
					else if (errcode == ValidationErrors.AlreadyParent) {
						result = UpdateRelationship(app, relation);
					} else {
						if (errmsg.Length > 0) {
							SetValidationMessage(GetDecoratedName("ebAppNo"), errmsg);
						}
						break;
					}
					if (!result.IsSuccess) {
						break;
					}
				}

				if (result.IsSuccess) {
					if (errcode == ValidationErrors.None
						||errcode == ValidationErrors.AlreadyParent ) {
						result = cases.CommitTransaction("UpdateParent");
						if (result.IsSuccess) {
							result = CloseModalView(true);
						}
						return result;
					}
				}

				result += cases.RollBackTransaction("UpdateParent");
			} // if validatepagecontrols

			return result;
		}

		/// <summary>
		/// Closes the dialog with true and saves nothing.
		/// </summary>
		public Result OnRelationClose() {
			Result result = Result.Success;

			result = CloseModalView(true);

			return result;
		}

		/// <summary>
		/// Also removes the popup source entry, which is still in session if a popup closed without
		/// a grid selection.
		/// </summary>
		protected override void CleanUpStateSettings() {
			base.CleanUpStateSettings();
			VContext.Session.Remove(SessionPopupSource);
		}
	}
}
