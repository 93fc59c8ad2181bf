/*
 * Search popup for case process states that can narrow its results to one case type. The type key
 * is kept in session from InitView until the later PerformSearch, and CleanUpStateSettings removes
 * it.
 */
namespace Welririx.CDR.CodeEnforcement {
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Controls.Search;
	using Welririx.UI.Web.Events;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Configuration;
	using Welririx.Core.Collections;
	using Welririx.Core.Data;
	using Welririx.UI.Web;
	using Welririx.Search;

	public class CaseProcessStatePopupApplet : Welririx.Search.SearchApplet {
		public CaseProcessStatePopupApplet() {
		}

		/// <summary>
		/// Scoped by instance ID, so that two popups open in one session keep separate type keys.
		/// </summary>
		protected string SessionApplTypeKey { get { return VContext.InstanceId + "_APPLTYPEKEY"; } }

		public override Result InitView() {
			return base.InitView(true, PagePath + "/CaseProcessStatePopup.ascx");
		}

		public Result InitView(bool modal) {
			return base.InitView(modal, true, PagePath + "/CaseProcessStatePopup.ascx", new DBOperativeCollection());
		}

		public Result InitView(bool modal, int nCaseApplTypeKey) {
			Result result = InitView(modal);

			// Stored after the view opens, and read by PerformSearch on each search.
			VContext.Session[SessionApplTypeKey] = nCaseApplTypeKey;
			return result;
		}

		/// <summary>
		/// A missing key counts as 1, and the type filter is added only for keys above 1. Example:
		/// key 5 appends CaseProcessState.CaseType.CaseTypeKey = 5, while key 1 searches all types.
		/// A first condition whose value is an empty string is dropped before the search.
		/// </summary>
		protected override Result PerformSearch(Welririx.Core.Data.DBOperativeCollection wheres, bool substitute) {
			Result result = Result.Success;

			int nCaseApplTypeKey = (int)(VContext.Session[SessionApplTypeKey] ?? 1);

			if (wheres == null) {
				wheres = new DBOperativeCollection();
			} else {
				if (wheres.Count > 0 && wheres[0].Value != null && wheres[0].Value.ToString().Length == 0)
					wheres.RemoveAt(0);
			}

			if (wheres != null) {
				if (nCaseApplTypeKey > 1)
				{
					wheres.Add(new IDOperativeByCommonID("CDR.CodeEnforcement",
						"CaseProcessState.CaseType.CaseTypeKey",
						Welririx.Core.Data.ComparisonOperator.Equal, nCaseApplTypeKey));
				}
				result = base.PerformSearch(wheres, substitute);
			}
			return result;
		}

		protected override void CleanUpStateSettings() {
			if (VContext.Session != null && VContext.Session[SessionApplTypeKey] != null) {
				VContext.Session.Remove(SessionApplTypeKey);
			}
			base.CleanUpStateSettings();
		}
	}
}
