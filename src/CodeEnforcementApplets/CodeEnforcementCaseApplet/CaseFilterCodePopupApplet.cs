/*
 * A search popup that lists the filter codes of one group type, optionally narrowed to a case
 * type, and closes returning the Code of the first selected row.
 */
namespace Welririx.CDR.CodeEnforcement {
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.UI.Web;
	using Welririx.Search;

	/// <summary>
	/// Picks a filter code (a case group) of a group type for a case type; closes with the chosen code.
	/// </summary>
	public class CaseFilterCodePopupApplet : Welririx.Search.SearchApplet {
		public CaseFilterCodePopupApplet() {
		}

		public Result InitView(CDRFilterCodeGroupType groupType, object caseType, object caseGroup) {
			DBOperativeCollection wheres = new DBOperativeCollection();
			wheres.Add(new IDOperativeByCommonID("CDR", "FilterCode.GroupType", ComparisonOperator.Equal, groupType));
			// A null, empty or blank case type adds no filter; any other value is trimmed first,
			// so " 12 " filters on "12".
			if (caseType != null && caseType.ToString().Trim().Length > 0)
				wheres.Add(new IDOperativeByCommonID("CDR", "FilterCode.CaseType", ComparisonOperator.Equal, caseType.ToString().Trim()));
			return base.InitView(true, true, PagePath + "/CaseFilterCodePopup.ascx", wheres);
		}

		public new Result OnSelect() {
			GridState gridState = GetControlValue("gdSearch") as GridState;
			// With nothing selected, a message box opens and the popup stays open.
			if (gridState == null || gridState.SelectedRows.Count == 0)
				return OpenMessageBox(LoadLocalString("RecordNotSelected"));
			return CloseModalView(gridState.SelectedRows[0].Cells["FilterCode.Code"].Value);
		}
	}
}
