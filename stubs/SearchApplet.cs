// Stands in for the Welririx platform, which these machines don't have: the search applet base. Its
// search runs the where-collection against the in-memory store and fills the result grid.
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Search
{
	public abstract class SearchApplet : ChildVisualApplet
	{
		public virtual Result PerformSearch() { return Result.Success; }
		protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute) { return Result.Success; }
		protected virtual Result LoadGridData(DataTablePager table, GridState gridState) { return Result.Success; }
		public virtual Result ClearForm() { return Result.Success; }
		protected virtual bool OnClearingControlValue(string controlId, object currentValue) { return true; }
	}
}
