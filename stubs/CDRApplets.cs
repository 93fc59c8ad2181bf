// Stands in for the Welririx platform, which these machines don't have: the CDR applet bases that
// the module's start-case and change-contacts applets derive from, and the CDR helpers they call
// (applicant checks, filter codes, result codes). The applicant changes are written to the store as
// they are confirmed; licence checks answer no, so billing-account changes never come up unasked.
using System.Collections;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR
{
	/// <summary>Marks a start-case applet that can begin from a location picked on the map.</summary>
	public interface ILocationBasedStartProcess { }

	public static class ResultCodesCDR
	{
		public const long ApplicantPrimaryConfirm = 1274991;
		public const long ApplicantRespAccountHolderConfirm = 1274992;
		public const long ApplicantRespAccountHolderandPrimaryConfirm = 1274993;
	}

	public static class CDRUtils
	{
		/// <summary>A contact's name, as its record has it.</summary>
		public static string ContactName(object contact)
		{
			if (contact == null)
				return "";
			string name = (Converter.CastToString(Store.GetPath(contact, "FirstName")) + " " + Converter.CastToString(Store.GetPath(contact, "LastName"))).Trim();
			return name.Length > 0 ? name : Converter.CastToString(Store.GetPath(contact, "Name"));
		}

		/// <summary>Whether a change of account moves fees to the new account (and so needs approval).</summary>
		public static bool TransferMovesFees(BillingAccountChangeTransferType type)
		{
			return type == BillingAccountChangeTransferType.Transfer || type == BillingAccountChangeTransferType.MoveUnpaidBalance;
		}

		/// <summary>The account-holder column of an applicants grid shows only with the CDR Billing licence; the primary column always.</summary>
		public static Result ShowHideRespAccountHolderColumn(GridState state, bool billing, string primaryColumnId, string holderColumnId)
		{
			if (state == null)
				return Result.NoDataFound;
			foreach (GridColumn column in state.Columns.Where(c => c.ID == holderColumnId))
				column.Visible = billing;
			foreach (GridColumn column in state.Columns.Where(c => c.ID == primaryColumnId))
				column.Visible = true;
			return Result.Success;
		}

		public enum ValidateApplicantResults
		{
			PromptForConfirmation = 1274995, PromptForPrimaryContactChange = 1274991,
			PromptForRespAccountHolderRemove = 1274992, PromptForPrimaryContactBillingAccountChange = 1274996
		}

		/// <summary>Whether two applicants are one entry of the application: the same object, or a copy of it (same kind and key) being edited.</summary>
		internal static bool SameEntry(object a, object b)
		{
			return a == b || a is Component && b is Component && a.GetType() == b.GetType() && Store.Format(((Component)a).PrimaryKey) == Store.Format(((Component)b).PrimaryKey);
		}

		/// <summary>Checks an applicant change: the same contact with the same type as another applicant is a duplicate;
		/// a new primary applicant where the application has another asks for confirmation.</summary>
		public static Result ValidateApplicants(ICommonApplication application, ICommonApplicationType type, ICommonApplicant applicant, CDRApplicantChangeAction action)
		{
			if (action != CDRApplicantChangeAction.Remove && application.Applicants.OfType<ICommonApplicant>().Any(a => !SameEntry(a, applicant) && a.CompareApplicant(applicant)
				&& Store.Format(Store.GetPath(a, "ContactType")) == Store.Format(Store.GetPath(applicant, "ContactType"))))
				return new Result(ResultValue.CDR_COMMON_DUPLICATE_APPLICANT, ResultSeverity.Error, "The contact is an applicant of this type already");
			ICommonApplicant primary = null;
			application.GetPrimaryApplicant(ref primary);
			bool changesPrimary = applicant is IPrimaryApplicant && ((IPrimaryApplicant)applicant).IsPrimaryContact
				&& primary != null && !primary.CompareApplicant(applicant);
			return changesPrimary ? new Result(ResultCodesCDR.ApplicantPrimaryConfirm, ResultSeverity.Information, "Primary applicant changes") : Result.Success;
		}

		/// <summary>Makes the applicant the application's responsible account holder, the others not.</summary>
		public static Result SetRespAccountHolder(ICommonApplication application, ICommonApplicant applicant, short accountType)
		{
			foreach (ICommonApplicant other in application.Applicants.OfType<ICommonApplicant>())
				other.IsRespAccountHolder = other == applicant;
			return Result.Success;
		}

		/// <summary>Whether the code is one of the filter codes of that group for the application type.</summary>
		public static bool ValidateFilterCode(CDRProductFamily family, CDRFilterCodeGroupType group, string applicationType, string code, object user)
		{
			ComponentCollection<FilterCode> codes = new ComponentCollection<FilterCode>();
			codes.LoadWhere("Code", code);
			return codes.Any(c => c.GroupType == group && (c.CaseType.Length == 0 || string.Equals(c.CaseType, applicationType, System.StringComparison.OrdinalIgnoreCase)));
		}
	}

	/// <summary>An applicant that can be the application's primary contact.</summary>
	public interface IPrimaryApplicant
	{
		bool IsPrimaryContact { get; set; }
	}

	/// <summary>The base of the applets that start a CDR application (a case).</summary>
	public abstract class CDRStartApplicationAppletBase : ChildVisualApplet
	{
		public string MainComponent { get; set; }
		public string ApplicantsGrid { get; set; }
		public string PrimaryApplicantId { get; set; }

		protected virtual Result HasResponsibleAccountHolderChanged(ref bool hasRespAccountHolderChanged)
		{
			hasRespAccountHolderChanged = false;
			return Result.Success;
		}

		/// <summary>Removes the applicants the grid deleted (those selected when it deleted none) from the application's list.</summary>
		public Result DeleteApplicant<T>(T applicants, string gridId) where T : IComponentCollection
		{
			GridState state = GetControlValue(gridId) as GridState;
			if (state == null)
				return Result.NoDataFound;
			foreach (object key in state.RowsToDelete())
			{
				object applicant = null;
				if (applicants.FindByKey(key, ref applicant).IsSuccess)
					applicants.Remove(applicant);
			}
			return Result.Success;
		}

		/// <summary>Empties the primary applicant component: the application has no account holder now.</summary>
		public Result ResetAccountHolder(ICommonApplication application, string applicantId)
		{
			IReadOnlyComponent applicant = CompList.GetByID(applicantId) as IReadOnlyComponent;
			return applicant == null ? Result.NoDataFound : applicant.Clear();
		}

		/// <summary>The account-holder check box shows only with the CDR Billing licence, which is refused: it is hidden.</summary>
		public Result SetRespAccountHolderCheckBoxProperties(ICommonApplicationType type, ICommonApplicant applicant, string checkBoxId, bool typeChanged)
		{
			return ShowControl(checkBoxId, CurrentUser.HasPurchasedServerLicense("CDR Billing"));
		}

		public Result ShowHideRespAccountHolderGridColumn(string gridId, ICommonApplicationType type, string primaryColumnId, string holderColumnId)
		{
			return ShowControl(holderColumnId, CurrentUser.HasPurchasedServerLicense("CDR Billing"));
		}
	}

	/// <summary>The base of the applets that change the applicants (contacts) of an application: the
	/// confirmation of a primary or account-holder change, the page history, and the save.</summary>
	public abstract class CDRChangeApplicantsAppletBase : ChildVisualApplet
	{
		protected string _ChangeApplicantURL = "";

		public string ApplicationComponentId { get; set; }
		public string ApplicantComponentId { get; set; }
		public EventDelegate SetParentValues { get; set; }
		public CDRApplicantChangeAction ApplicantChangeAction { get; set; }

		/// <summary>What the change of account does with the fees (kept over the requests of the change).</summary>
		public BillingAccountChangeTransferType ChangeAccountTransferType
		{
			get { return GetStateValue<BillingAccountChangeTransferType>("ChangeAccountTransferType"); }
			set { SaveStateValue("ChangeAccountTransferType", value); }
		}

		/// <summary>CDR Billing is a licence: refused, like every licence here.</summary>
		public bool HasCDRBillingLicense { get { return CurrentUser.HasPurchasedServerLicense("CDR Billing"); } }

		public virtual Result OnCheckApplicantOk() { return Result.Success; }
		public virtual Result OnCheckApplicantCancel() { return Result.Success; }
		protected virtual Result CheckContinue() { return Result.Success; }
		protected virtual Result CheckBeforeAddOrUpdate() { return Result.Success; }
		public virtual Result ChangeAccount() { return Result.Success; }

		private static bool SameRecord(ICommonApplicant a, ICommonApplicant b)
		{
			return a is Component && b is Component && a.GetType() == b.GetType() && Converter.CastToInt(((Component)a).PrimaryKey) > 1
				&& Store.Format(((Component)a).PrimaryKey) == Store.Format(((Component)b).PrimaryKey);
		}

		private ICommonApplication Application { get { return CompList.GetByID(ApplicationComponentId ?? "") as ICommonApplication; } }
		private ICommonApplicant Applicant { get { return CompList.GetByID(ApplicantComponentId ?? "") as ICommonApplicant; } }

		#region Page history
		/// <summary>Notes the page the applet shows now, on the history kept in state under the key.</summary>
		public void AddCurrentPage(string historyKey, string page)
		{
			Stack history = GetStateValue<Stack>(historyKey);
			if (history == null)
				SaveStateValue(historyKey, history = new Stack());
			history.Push(page);
		}

		/// <summary>The page the applet shows now ("" before any).</summary>
		public string GetCurrentPage(string historyKey)
		{
			Stack history = GetStateValue<Stack>(historyKey);
			return history == null || history.Count == 0 ? "" : (string)history.Peek();
		}

		/// <summary>Goes back: the current page and the one before leave the history (AddCurrentPage notes that one
		/// again when it shows); "" when there is none before.</summary>
		public string GetPreviousPage(string historyKey)
		{
			Stack history = GetStateValue<Stack>(historyKey);
			if (history == null || history.Count < 2)
				return "";
			history.Pop();
			return (string)history.Pop();
		}
		#endregion

		public string GetConfirmApplicantChangeWindowTitle(long code)
		{
			return code == ResultCodesCDR.ApplicantPrimaryConfirm ? "Change Primary Contact" : "Change Account Holder";
		}

		/// <summary>The account-holder check box shows only with the CDR Billing licence, which is refused: it is hidden.</summary>
		public Result SetRespAccountHolderCheckBoxProperties(ICommonApplicationType type, string checkBoxId)
		{
			return ShowControl(checkBoxId, HasCDRBillingLicense);
		}

		public Result ShowHideRespAccountHolderGridColumn(GridState state, ICommonApplicationType type, string primaryColumnId, string holderColumnId)
		{
			return CDRUtils.ShowHideRespAccountHolderColumn(state, HasCDRBillingLicense, primaryColumnId, holderColumnId);
		}

		#region Checks
		/// <summary>A contact must have been picked for the applicant.</summary>
		protected Result CheckContinue(Welririx.Resources.IContact contact)
		{
			if (contact != null && contact.ContactKey > 1)
				return Result.Success;
			SetValidationMessage("uccContactSwap", "Pick a contact");
			return new Result(ResultValue.UI_INVALID_DATA_SET, ResultSeverity.Warning, "No contact is picked");
		}

		/// <summary>Checks the applicant against the application: not one it has already (the same contact in
		/// another record), and a new primary applicant asks for confirmation.</summary>
		public Result ValidateApplicant(ICommonApplication application, ICommonApplicant applicant)
		{
			if (application == null || applicant == null)
				return Result.NoDataFound;
			if (application.Applicants != null && application.Applicants.OfType<ICommonApplicant>().Any(a => a != applicant && !SameRecord(a, applicant) && a.CompareApplicant(applicant)
				&& (ApplicantChangeAction == CDRApplicantChangeAction.Add || ApplicantChangeAction == CDRApplicantChangeAction.Added)))
				return new Result(ResultValue.CDR_COMMON_DUPLICATE_APPLICANT, ResultSeverity.Error, "The contact is an applicant of the application already");
			return CDRUtils.ValidateApplicants(application, application.CommonApplicationType, applicant, ApplicantChangeAction);
		}

		/// <summary>Checks the applicant being edited: a contact is picked and it may join the application.</summary>
		public Result ValidateContact()
		{
			ICommonApplicant applicant = Applicant;
			if (applicant == null)
				return Result.NoDataFound;
			Result result = CheckContinue(applicant.Contact);
			if (result.IsSuccess && Application != null)
				result += ValidateApplicant(Application, applicant);
			// a contact that validates is told as information, for the change to go on
			return result.IsSuccess ? result + new Result(0, ResultSeverity.Info, "The contact is valid") : result;
		}

		/// <summary>The message for the user of a failed applicant change.</summary>
		public string GetValidationMessage(ICommonApplication application, Result result)
		{
			string text = result.Description;
			if (result.Code == ResultValue.CDR_COMMON_DUPLICATE_APPLICANT)
				LoadLocalString(ref text, "DuplicateApplicant");
			return text.Length > 0 ? text : "The applicants could not be changed (" + Result.Name(result.Severity) + " " + result.Code + ")";
		}

		/// <summary>Whether changing the applicant of the applications (keys of T) moves an account: only under
		/// the CDR Billing licence, which is refused, so no account moves.</summary>
		public Result IsApprovalNeeded<T>(ICommonApplicant applicant, ArrayList keys, CDRApplicantChangeAction action)
		{
			return applicant == null || keys == null ? Result.NoDataFound : Result.Success;
		}

		/// <summary>The application of type T with that key, loaded (null when there is none).</summary>
		private ICommonApplication LoadApplication<T>(object key)
		{
			IComponent application = Store.NewComponent(typeof(T)) as IComponent;
			if (application == null)
				return null;
			application.PrimaryKey = key is string ? (object)Converter.CastToInt(key) : key;
			Result loaded = application.LoadByKey();
			return loaded.IsSuccess && !loaded.IsNoDataFound ? application as ICommonApplication : null;
		}
		#endregion

		#region Changes
		/// <summary>Removes the applicant (its contact) from each application of type T with those keys; an
		/// application that has no such applicant joins the failed ones.</summary>
		public Result RemoveApplicants<T>(ICommonApplicant applicant, ArrayList keys, object failed)
		{
			IComponentCollection failedList = failed as IComponentCollection;
			Result result = Result.Success;
			foreach (object key in keys ?? new ArrayList())
			{
				ICommonApplication application = LoadApplication<T>(key);
				if (application == null)
					continue;
				ICommonApplicant same = application.Applicants.OfType<ICommonApplicant>().FirstOrDefault(a => a.CompareApplicant(applicant));
				if (same == null)
				{
					if (failedList != null)
						failedList.Add(application);
					continue;
				}
				application.Applicants.Remove(same);
				if (same is Component)
					result += ((Component)same).DeleteOwnRecord();
			}
			return result;
		}

		/// <summary>Deletes the applicants the user deleted or selected in the grid.</summary>
		public Result DeleteApplicants(object applicants, string gridId)
		{
			IComponentCollection list = applicants as IComponentCollection;
			GridState state = GetControlValue(gridId) as GridState ?? GetControlValueContaining(gridId) as GridState;
			if (list == null || state == null)
				return Result.NoDataFound;
			Result result = Result.Success;
			foreach (object key in state.RowsToDelete())
			{
				Component applicant = list.OfType<Component>().FirstOrDefault(a => Store.Format(a.PrimaryKey) == Store.Format(key));
				if (applicant == null)
					continue;
				list.Remove(applicant);
				result += applicant.DeleteOwnRecord();
			}
			state.Refresh(true);
			return result;
		}

		/// <summary>Saves the applicant being edited to the application: it joins the application's applicants
		/// (a primary one makes the others not primary) and its record is written (a new one for a key of 1 or less).</summary>
		public Result AddOrUpdateContactLinkInformation()
		{
			ICommonApplication application = Application;
			ICommonApplicant applicant = Applicant;
			Component record = applicant as Component;
			if (application == null || record == null)
				return Result.NoDataFound;
			Result result = Result.Success;
			applicant.CommonApplication = application;
			if (applicant is IPrimaryApplicant && ((IPrimaryApplicant)applicant).IsPrimaryContact)
				foreach (Component other in application.Applicants.OfType<IPrimaryApplicant>().Where(a => a != applicant && a.IsPrimaryContact).OfType<Component>().ToList())
				{
					((IPrimaryApplicant)other).IsPrimaryContact = false;
					other.Row = Store.Save(other, other.Row);
				}
			if (!application.Applicants.OfType<object>().Contains(applicant))
				result += application.Applicants.Add(applicant);
			record.Row = Store.Save(record, Converter.CastToInt(record.PrimaryKey) > 1 ? record.Row : null);
			return result;
		}

		/// <summary>The application's billing account is CDR Billing's, whose licence is refused: the account stays.</summary>
		public Result UpdateAccountKey(ICommonApplication application)
		{
			return application == null ? Result.NoDataFound : Result.Success;
		}

		/// <summary>Asked only under the CDR Billing licence, which is refused, so never.</summary>
		public Result ChangeAccountAndUpdate(ICommonApplication application, ICommonApplicant applicant)
		{
			return Result.NoDataFound;
		}

		/// <summary>Moving fees to another account needs a supervisor's approval; changing the account alone does not.</summary>
		public bool TransferRequiresApproval()
		{
			return CDRUtils.TransferMovesFees(ChangeAccountTransferType);
		}
		#endregion

		#region Confirmations
		/// <summary>Saves the applicant: a new one joins the application's applicants, an edited copy takes the place
		/// of the applicant of its key; the parent then takes the values.</summary>
		public Result ApplicantEditSave(bool edit)
		{
			ICommonApplication application = (ICommonApplication)CompList.GetByID(ApplicationComponentId);
			ICommonApplicant applicant = (ICommonApplicant)CompList.GetByID(ApplicantComponentId);
			object original = !edit ? null : application.Applicants.OfType<object>().FirstOrDefault(a => a != applicant && CDRUtils.SameEntry(a, applicant));
			if (original != null)
				application.Applicants.Remove(original);
			if ((!edit || original != null) && !application.Applicants.OfType<object>().Contains(applicant))
				application.Applicants.Add(applicant);
			if (SetParentValues != null)
				SetParentValues();
			return CloseModalView(true, false);
		}

		/// <summary>The user confirmed the change of primary applicant: the others are primary no more.</summary>
		public Result OnPrimaryCheckYesClick(ICommonApplication application, ICommonApplicant applicant)
		{
			foreach (IPrimaryApplicant other in application.Applicants.OfType<IPrimaryApplicant>())
				if (other != applicant)
					other.IsPrimaryContact = false;
			return ApplicantEditSave(ApplicantChangeAction == CDRApplicantChangeAction.Modified);
		}

		/// <summary>The user kept the primary applicant: this one is not primary.</summary>
		public Result OnPrimaryCheckNoClick(ICommonApplicant applicant)
		{
			if (applicant is IPrimaryApplicant)
				((IPrimaryApplicant)applicant).IsPrimaryContact = false;
			return Result.Success;
		}

		public Result OnRespAccountCheckYesClick(ICommonApplication application, ICommonApplicant applicant, short accountType)
		{
			return CDRUtils.SetRespAccountHolder(application, applicant, accountType);
		}

		public Result OnRespAccountCheckNoClick(ICommonApplicant applicant)
		{
			applicant.IsRespAccountHolder = false;
			return Result.Success;
		}

		public Result OnCheckApplicantOk(ICommonApplication application, ICommonApplicant applicant, short accountType)
		{
			return OnPrimaryCheckYesClick(application, applicant);
		}

		public Result OnCheckApplicantCancel(ICommonApplicant applicant)
		{
			OnPrimaryCheckNoClick(applicant);
			return CloseAndCancel();
		}

		/// <summary>The OK of the check-applicant prompt, for the applet's own application and applicant.</summary>
		public Result CheckApplicantOkHandler()
		{
			if (Application == null || Applicant == null)
				return Result.NoDataFound;
			return OnCheckApplicantOk(Application, Applicant, Application.CommonApplicationType.AccountType);
		}

		/// <summary>The yes to "make this applicant the account holder": it holds the account, then is saved.</summary>
		public Result RespAccountCheckYesClickHandler()
		{
			if (Application == null || Applicant == null)
				return Result.NoDataFound;
			Result result = OnRespAccountCheckYesClick(Application, Applicant, Application.CommonApplicationType.AccountType);
			return result.IsSuccess ? ApplicantEditSave(ApplicantChangeAction == CDRApplicantChangeAction.Modified) : result;
		}

		/// <summary>The yes to "make this applicant the primary one", for the applet's own application and applicant:
		/// the prompt closes to the applet's save of the applicant from the primary check (OnContactInfoSave).</summary>
		public Result PrimaryCheckYesClickHandler()
		{
			if (Application == null || Applicant == null)
				return Result.NoDataFound;
			return CloseModalView("OnContactInfoSave", new object[] { true, false });
		}
		#endregion
	}

	/// <summary>The base of the applets that change the site (property) of an application: the main component,
	/// the site pickers, and the change of account a new primary site can bring.</summary>
	public abstract class CDRChangeSiteAppletBase : ChildVisualApplet
	{
		protected virtual void ChangeAccount() { }

		/// <summary>The ID of the application component in the CompList.</summary>
		public string MainComponent
		{
			get { return GetStateValue<string>("MainComponent"); }
			set { SaveStateValue("MainComponent", value); }
		}

		public BillingAccountChangeTransferType ChangeAccountTransferType
		{
			get { return GetStateValue<BillingAccountChangeTransferType>("ChangeAccountTransferType"); }
			set { SaveStateValue("ChangeAccountTransferType", value); }
		}

		public bool TransferRequiresApproval()
		{
			return CDRUtils.TransferMovesFees(ChangeAccountTransferType);
		}

		/// <summary>Whether the application's account changes with the change: asked only under the CDR Billing
		/// licence, which is refused, so it never changes.</summary>
		public Result HasAccountChanged(ICommonApplication application, short accountTypeConfiguration)
		{
			return application == null ? Result.NoDataFound : Result.Success;
		}

		/// <summary>Asked only under the CDR Billing licence, which is refused, so never.</summary>
		public Result UpdateAccountKey(ICommonApplication application)
		{
			return Result.NoDataFound;
		}

		/// <summary>The platform's search popup over one field of a component: the user picks a record there.</summary>
		public Result SystemPopupSearch(string moniker, string fieldPath, EventDelegate callback)
		{
			SaveStateValue("SystemPopupField", fieldPath);
			return CallChildApplet(typeof(Welririx.Search.SystemPopupSearchApplet).FullName, callback, moniker, fieldPath);
		}

		/// <summary>The search popup closed: the picked record's value of the field it searched goes into that
		/// field (a record the field names is loaded), and the field is no longer pending.</summary>
		public Result SystemPopupClosed(params object[] values)
		{
			string field = GetStateValue("SystemPopupField") as string;
			ClearStateValue("SystemPopupField");
			GridState picked = values != null && values.Length > 0 ? values[0] as GridState : null;
			GridState.GridRow row = picked == null || field == null ? null : picked.SelectedRows.FirstOrDefault();
			GridState.GridCell cell = row == null ? null : row.Cells.FirstOrDefault(c => c.Column.Bind == field);
			return cell == null ? Result.Success : SetComponentProperty(field, cell.Value);
		}
	}
}
