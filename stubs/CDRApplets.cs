// Stands in for the Welririx platform, which these machines don't have: the CDR applet bases that
// the module's start-case and change-contacts applets derive from, and the CDR helpers they call
// (applicant checks, filter codes, result codes).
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
		public enum ValidateApplicantResults
		{
			PromptForConfirmation = 1274995, PromptForPrimaryContactChange = 1274991,
			PromptForRespAccountHolderRemove = 1274992, PromptForPrimaryContactBillingAccountChange = 1274996
		}

		/// <summary>Checks an applicant change: a new primary applicant where the application has another asks for confirmation.</summary>
		public static Result ValidateApplicants(ICommonApplication application, ICommonApplicationType type, ICommonApplicant applicant, CDRApplicantChangeAction action)
		{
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

		/// <summary>Removes the applicants selected in the grid from the application's list.</summary>
		public Result DeleteApplicant<T>(T applicants, string gridId) where T : IComponentCollection
		{
			GridState state = GetControlValue(gridId) as GridState;
			if (state == null)
				return Result.NoDataFound;
			foreach (object key in state.SelectedRows.Select(r => r.Key).Concat(state.DeletedKeys).ToList())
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

		/// <summary>The account-holder check box shows for types whose account goes by capacity; it needs the CDR Billing licence.</summary>
		public Result SetRespAccountHolderCheckBoxProperties(ICommonApplicationType type, ICommonApplicant applicant, string checkBoxId, bool typeChanged)
		{
			return ShowControl(checkBoxId, CurrentUser.HasPurchasedServerLicense("CDR Billing") && type.RespAccountHolder == CDRRespAccountHolder.Capacity);
		}

		public Result ShowHideRespAccountHolderGridColumn(string gridId, ICommonApplicationType type, string primaryColumnId, string holderColumnId)
		{
			return ShowControl(holderColumnId, CurrentUser.HasPurchasedServerLicense("CDR Billing"));
		}
	}

	/// <summary>The base of the applets that change the applicants (contacts) of an application: the
	/// confirmation of a primary or account-holder change, and the save.</summary>
	public abstract class CDRChangeApplicantsAppletBase : ChildVisualApplet
	{
		protected string _ChangeApplicantURL = "";

		public string ApplicationComponentId { get; set; }
		public string ApplicantComponentId { get; set; }
		public EventDelegate SetParentValues { get; set; }
		public CDRApplicantChangeAction ApplicantChangeAction { get; set; }

		/// <summary>CDR Billing is a licence: refused, like every licence here.</summary>
		public bool HasCDRBillingLicense { get { return CurrentUser.HasPurchasedServerLicense("CDR Billing"); } }

		public virtual Result OnCheckApplicantOk() { return Result.Success; }
		public virtual Result OnCheckApplicantCancel() { return Result.Success; }
		protected virtual Result CheckContinue() { return Result.Success; }
		protected virtual Result CheckBeforeAddOrUpdate() { return Result.Success; }
		public virtual Result ChangeAccount() { return Result.Success; }

		public string GetConfirmApplicantChangeWindowTitle(long code)
		{
			return code == ResultCodesCDR.ApplicantPrimaryConfirm ? "Change Primary Contact" : "Change Account Holder";
		}

		public Result SetRespAccountHolderCheckBoxProperties(ICommonApplicationType type, string checkBoxId)
		{
			return ShowControl(checkBoxId, HasCDRBillingLicense && type.RespAccountHolder == CDRRespAccountHolder.Capacity);
		}

		/// <summary>Saves the applicant: a new one joins the application's applicants; the parent then takes the values.</summary>
		public Result ApplicantEditSave(bool edit)
		{
			ICommonApplication application = (ICommonApplication)CompList.GetByID(ApplicationComponentId);
			ICommonApplicant applicant = (ICommonApplicant)CompList.GetByID(ApplicantComponentId);
			if (!edit && !application.Applicants.OfType<object>().Contains(applicant))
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
	}

	/// <summary>The base of the applets that change the site (property) of an application.</summary>
	public abstract class CDRChangeSiteAppletBase : ChildVisualApplet
	{
		protected virtual void ChangeAccount() { }
	}
}
