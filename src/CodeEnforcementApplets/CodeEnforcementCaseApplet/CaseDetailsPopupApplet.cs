namespace Welririx.CDR.CodeEnforcement {
	using Welririx.UI.Web.Controls;
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.Search;

	/// <summary>
	/// Picks a detail type of a case type; closes with its description, case type and key.
	/// </summary>
	public class CaseDetailsPopupApplet : Welririx.Search.SearchApplet {
		public CaseDetailsPopupApplet() {
		}

		public Result InitView(int caseTypeKey, bool bInitialSearch) {
			DBOperativeCollection wheres = new DBOperativeCollection();
			wheres.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseDetailType.CaseType", ComparisonOperator.Equal, caseTypeKey));
			return base.InitView(true, bInitialSearch, PagePath + "/CaseDetailsPopup.ascx", wheres);
		}

		/// <summary>The info viewer names the case's status too: the types are those of the case type alike.</summary>
		public Result InitView(int caseTypeKey, object caseStatus, bool bInitialSearch) {
			return InitView(caseTypeKey, bInitialSearch);
		}

		public new Result OnSelect() {
			GridState gridState = GetControlValue("gdSearch") as GridState;
			if (gridState == null || gridState.SelectedRows.Count == 0)
				return OpenMessageBox(LoadLocalString("RecordNotSelected"));
			GridState.GridRow row = gridState.SelectedRows[0];
			return CloseModalView(row.Cells["CaseDetailType.Description"].Value, row.Cells["CaseDetailType.CaseType"].Value, row.Key);
		}
	}
}
