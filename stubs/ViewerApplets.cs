// Stands in for the Welririx platform, which these machines don't have: the CDR application viewer
// base, which does the viewer host's share (tabs, header, fees, next and previous), and the base of
// the applets that add a group of applications copied from one.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR
{
	/// <summary>A CDR application (a case is one).</summary>
	public partial interface IApplication { }

	/// <summary>The viewer of a CDR application: it remembers the tabs it has filled (title, page ID and
	/// the rule that fills them), the decorations of its tab pane, the user's view access, and shows the
	/// application's fees and account.</summary>
	public abstract class ApplicationViewerBaseApplet : InfoViewerApplet
	{
		protected virtual IApplication GetCDRApplicationObject() { return null; }
		protected virtual Result SetAccessFromApType(TabPane tp) { return Result.Success; }
		protected virtual Result SetHeaderAreaText() { return Result.Success; }
		protected virtual Result SetAccessOnFeesArea() { return Result.Success; }
		public virtual Result OnApplicationReload(params object[] keys) { return Result.Success; }

		#region State
		/// <summary>Whether the user may view the application shown.</summary>
		public bool HasViewAccess
		{
			get { return GetStateValue<bool>("HasViewAccess"); }
			set { SaveStateValue("HasViewAccess", value); }
		}

		/// <summary>What the framework puts before the IDs of the controls of the tab pages view.</summary>
		public string TabDecorator
		{
			get { return GetStateValue<string>("TabDecorator") ?? ""; }
			set { SaveStateValue("TabDecorator", value ?? ""); }
		}

		/// <summary>What the framework puts before the IDs of the controls of the header view.</summary>
		public string DecoratorTabPane
		{
			get { return GetStateValue<string>("DecoratorTabPane") ?? ""; }
			set { SaveStateValue("DecoratorTabPane", value ?? ""); }
		}

		/// <summary>Whether the next record shows on the default tab (the tab shown was hidden) rather than the last one.</summary>
		public bool UseDefaultTab
		{
			get { return GetStateValue<bool>("UseDefaultTab"); }
			set { SaveStateValue("UseDefaultTab", value); }
		}

		public bool UseCDRBilling
		{
			get { return GetStateValue<bool>("UseCDRBilling"); }
			set { SaveStateValue("UseCDRBilling", value); }
		}

		/// <summary>The page of the fees tab's own tab pane that the user was on.</summary>
		public string CurrentFeesSubtab
		{
			get { return GetStateValue<string>("CurrentFeesSubtab"); }
			set { SaveStateValue("CurrentFeesSubtab", value); }
		}

		/// <summary>The tabs filled so far: by title, a TabStruct of the page ID and the rule that filled it.</summary>
		public HybridDictionary TabIds
		{
			get
			{
				HybridDictionary tabs = GetStateValue<HybridDictionary>("TabIds");
				if (tabs == null)
					SaveStateValue("TabIds", tabs = new HybridDictionary());
				return tabs;
			}
			set { SaveStateValue("TabIds", value); }
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			foreach (string key in new[] { "HasViewAccess", "TabDecorator", "DecoratorTabPane", "UseDefaultTab", "UseCDRBilling", "CurrentFeesSubtab", "TabIds", "SearchGBID" })
				ClearStateValue(key);
		}
		#endregion

		#region Tabs
		/// <summary>Records that the tab of that title is the page of that ID, filled by that rule.</summary>
		public void AddTabId(string title, string pageId, string rule)
		{
			TabIds[title] = new TabStruct(pageId, rule);
		}
		#endregion

		#region Search group box
		/// <summary>Remembers the group box that holds the viewer's search (the first whose ID names a search).</summary>
		public Result RegisterSearchGB()
		{
			System.Web.UI.Control box = Host.Controls(Page).FirstOrDefault(c => (c is GroupBox || c is GroupArea) && c.ID.IndexOf("Search", StringComparison.OrdinalIgnoreCase) >= 0);
			if (box == null)
				return Result.NoDataFound;
			SaveStateValue("SearchGBID", box.ID);
			return Result.Success;
		}

		/// <summary>Collapses the search group box, so that the record found has the room.</summary>
		public Result CollapseSearchGB()
		{
			if (GetStateValue<string>("SearchGBID") == null && RegisterSearchGB().IsNoDataFound)
				return Result.NoDataFound;
			return Page.AddCommand(new CmdSetControlAttribute(GetStateValue<string>("SearchGBID"), "Collapsed", true));
		}
		#endregion

		#region Fees and account
		/// <summary>The fees tab, filled with the fees view and its totals.</summary>
		public virtual Result Rule_swpFees(params object[] keys)
		{
			string pageId = keys.Length > 0 && keys[0] != null ? Converter.CastToString(keys[0]) : "tpgFees";
			Result result = FillTab(TabDecorator + "tpApplInfo", pageId, PagePath + (UseCDRBilling ? "/CaseViewerTabFeesMainBilling.ascx" : "/CaseViewerTabFeesMain.ascx"));
			AddTabId("Fees", pageId, "Rule_swpFees");
			SaveStateValue("CurrentTab", "Fees");
			if (CurrentFeesSubtab != null)
				SetCurrentTab(TabDecorator + "tpApplicationFees", CurrentFeesSubtab);
			result += SetAccessOnFeesArea();
			return result + SetFeesText();
		}

		/// <summary>Shows the application's fee totals: charged (its fees), unpaid (what it owes), paid and paid beyond the fees.</summary>
		public Result SetFeesText()
		{
			IApplication application = GetCDRApplicationObject();
			if (application == null)
				return Result.NoDataFound;
			object key = Store.GetPath(application, "ApplicationKey") ?? ((IComponent)application).PrimaryKey;
			decimal charged = Store.Rows("Fee", "Application", key).Sum(r => ToDecimal(r.Table.Columns.Contains("Amount") ? r["Amount"] : null));
			object owed = Store.GetPath(application, "TotalUnpaidFees");
			decimal unpaid = owed == null ? charged : ToDecimal(owed);
			Result result = Result.Success;
			foreach (var total in new[] { new { Id = "ebTotalFeesCharged", Amount = charged }, new { Id = "ebUnpaidFees", Amount = unpaid }, new { Id = "ebPaidFees", Amount = Math.Max(0, charged - unpaid) }, new { Id = "ebOverPayments", Amount = Math.Max(0, -unpaid) }, new { Id = "ebAmountDueNow", Amount = unpaid } })
			{
				Result set = SetControlValueContaining(total.Id, total.Amount.ToString("N"));
				if (!set.IsNoDataFound)
					result += set;
			}
			return result;
		}

		private static decimal ToDecimal(object value)
		{
			decimal amount;
			return decimal.TryParse(Converter.CastToString(value), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out amount) ? amount : 0;
		}

		/// <summary>The fees changed (a payment reversed or voided): the application is read anew, with its
		/// fee grids, totals and header. The first value, when there is one, says whether anything changed.</summary>
		public Result UpdateFees(params object[] values)
		{
			if (values != null && values.Length > 0 && values[0] is bool && !(bool)values[0])
				return Result.Success;
			Result result = Result.Success;
			IComponent application = GetCDRApplicationObject() as IComponent;
			if (application != null && Converter.CastToInt(application.PrimaryKey) > 1)
				result += application.LoadByKey();
			result += RefreshFeeGrids();
			result += SetFeesText();
			return result + SetHeaderAreaText();
		}

		/// <summary>Reads the rows of every fee grid of the view anew.</summary>
		public Result RefreshFeeGrids()
		{
			Result result = Result.Success;
			foreach (Grid grid in Host.Controls(Page).OfType<Grid>().Where(g => g.ID.IndexOf("Fee", StringComparison.OrdinalIgnoreCase) >= 0))
				result += grid.State.Refresh(true);
			return result;
		}

		/// <summary>Shows the billing account: the viewer's Account component (kept only with the CDR Billing
		/// licence) becomes that account, and its number shows in the header.</summary>
		public Result SetAccountNumber(object account)
		{
			IComponent shown = CompList.GetByID("Account") as IComponent;
			IComponent given = account as IComponent;
			if (shown == null || given == null)
				return Result.Success;
			if (Converter.CastToInt(given.PrimaryKey) <= 1)
				return ((IReadOnlyComponent)shown).Clear();
			shown.PrimaryKey = given.PrimaryKey;
			Result result = shown.LoadByKey();
			if (result.IsSuccess && !result.IsNoDataFound)
				SetControlValueContaining("labelBillingAccountNumber", Converter.CastToString(Store.GetPath(shown, "Number")));
			return result;
		}

		/// <summary>The name of the applicant who holds the application's account ("" when none does).</summary>
		public string GetResponsibleAccountHolderName()
		{
			ICommonApplication application = CompList.OfType<ICommonApplication>().FirstOrDefault();
			ICommonApplicant holder = application == null || application.Applicants == null ? null
				: application.Applicants.OfType<ICommonApplicant>().FirstOrDefault(a => a.IsRespAccountHolder);
			return holder == null ? "" : CDRUtils.ContactName(holder.Contact);
		}

		/// <summary>Hides the account-holder column of the applicants grid without the CDR Billing licence.</summary>
		public Result ShowHideRespAccountHolderGridColumn(GridState state, ICommonApplicationType type, string primaryColumnId, string holderColumnId)
		{
			return CDRUtils.ShowHideRespAccountHolderColumn(state, CurrentUser.HasPurchasedServerLicense("CDR Billing"), primaryColumnId, holderColumnId);
		}
		#endregion

		/// <summary>The constraints of a milestone (process state): how it constrains each control.</summary>
		public T GetConstraints<T>(int milestoneKey)
		{
			object list = Store.NewComponent(typeof(T));
			IComponentCollection constraints = list as IComponentCollection;
			ComponentCollection<Welririx.CDR.CodeEnforcement.Constraint> found = new ComponentCollection<Welririx.CDR.CodeEnforcement.Constraint>();
			found.LoadWhere("Milestone", milestoneKey);
			if (constraints != null)
				foreach (Welririx.CDR.CodeEnforcement.Constraint constraint in found)
					constraints.Add(constraint);
			return (T)list;
		}
	}

	/// <summary>The base of the applets that add a group of applications copied from one (a source case):
	/// the applicant checks, the copy of the details and agency data, the user's errors.</summary>
	public abstract class BaseApplicationGroupAddApplet : ChildVisualApplet
	{
		/// <summary>The code of NeedPrimaryApplicant's answer when the applications need a primary applicant the source has not.</summary>
		public const long NeedsPrimaryApplicant = 2290980;

		protected virtual Result CheckContinue() { return Result.Success; }
		public virtual Result OnCreateApplicationGroup() { return Result.Success; }

		/// <summary>CDR Billing is a licence: refused, like every licence here.</summary>
		public bool HasCDRBillingLicense { get { return CurrentUser.HasPurchasedServerLicense("CDR Billing"); } }

		/// <summary>Sets up the primary-applicant check box for the way the type's account goes: where it goes to
		/// the primary applicant, the primary applicant holds the account (constraint) and is checked by default.</summary>
		public Result GetSetPrimaryApplicantCheckBoxProperties(CDRRespAccountHolder holder, string checkBoxId, ref bool primaryHoldsAccount, ref bool checkedByDefault)
		{
			primaryHoldsAccount = holder == CDRRespAccountHolder.PrimaryApplicant;
			checkedByDefault = primaryHoldsAccount;
			CheckBox box = FindControl(checkBoxId) as CheckBox;
			if (box == null)
				return Result.NoDataFound;
			box.Checked = checkedByDefault;
			box.Enabled = !primaryHoldsAccount;
			return ShowControl(checkBoxId, HasCDRBillingLicense);
		}

		/// <summary>Whether the new applications need a primary applicant: the type's account goes to the primary
		/// applicant and the source application has none (code NeedsPrimaryApplicant).</summary>
		public Result NeedPrimaryApplicant(ICommonApplication source, ICommonApplicationType type)
		{
			ICommonApplicant primary = null;
			if (source != null)
				source.GetPrimaryApplicant(ref primary);
			if (type != null && type.RespAccountHolder == CDRRespAccountHolder.PrimaryApplicant && primary == null)
				return new Result(NeedsPrimaryApplicant, ResultSeverity.Information, "The applications need a primary applicant");
			return Result.Success;
		}

		public string GetEditApplicantWindowTitle()
		{
			string title = "Edit Applicant";
			LoadLocalString(ref title, "EditApplicantWindowTitle");
			return title;
		}

		/// <summary>Copies the agency's own data (its child components) of the source application to the new one.</summary>
		public Result CreateAgencyApplicationData(object target, object source, bool copy)
		{
			Component from = source as Component, to = target as Component;
			if (!copy || from == null || to == null)
				return Result.Success;
			Result result = Result.Success;
			foreach (DictionaryEntry child in from.Children)
			{
				Component original = child.Value as Component;
				if (original == null)
					continue;
				Component duplicate = (Component)Activator.CreateInstance(original.GetType());
				result += duplicate.CopyFrom(original, false, true);
				to.Children[child.Key] = duplicate;
			}
			return result;
		}

		/// <summary>The details a new application starts with: copies of the source's details, when asked.</summary>
		public Result CopyStartDetails<T>(object target, object source, bool copy)
		{
			return copy ? CopyDetails(target, source) : Result.Success;
		}

		/// <summary>Copies each detail of the source into the target's detail of the same type, or into a new one:
		/// its type and its values; the target's detail keeps its own key and case.</summary>
		public Result CopyDetails(object target, object source)
		{
			IComponentCollection to = target as IComponentCollection, from = source as IComponentCollection;
			if (to == null || from == null)
				return Result.NoDataFound;
			Result result = Result.Success;
			foreach (Component detail in from.OfType<Component>().ToList())
			{
				Component same = to.OfType<Component>().FirstOrDefault(d => Kind(d) == Kind(detail));
				if (same == null)
				{
					same = (Component)Activator.CreateInstance(detail.GetType());
					result += to.Add(same);
				}
				foreach (var property in Store.Properties(detail).Where(p => p.Value.CanRead))
				{
					object value = property.Value.GetValue(detail);
					if (property.Key != detail.KeyColumn && !(value is IComponentCollection) && (!(value is Component) || property.Key == TypeOf(detail)))
						Store.SetPath(same, property.Key, value is Component ? ((Component)value).PrimaryKey : value is IComponentCode ? ((IComponentCode)value).Code : value);
				}
			}
			return result;
		}

		/// <summary>The name of a detail's type (its ...Type component), which two details match by.</summary>
		private static string TypeOf(Component detail)
		{
			return Store.Properties(detail).Where(p => p.Key.EndsWith("Type") && p.Value.GetValue(detail) is Component).Select(p => p.Key).FirstOrDefault();
		}

		/// <summary>The type of a detail (the key of its type), or its kind when it has none.</summary>
		private static string Kind(Component detail)
		{
			string type = TypeOf(detail);
			return type == null ? detail.GetType().Name : Store.Format(Store.GetPath(detail, type));
		}

		/// <summary>Shows the user the error a result carries; the result stays as it is.</summary>
		public Result HandleUserErrors(Result result)
		{
			if (result != null && !result.IsSuccess)
				OpenErrorBox(result);
			return result;
		}
	}
}
