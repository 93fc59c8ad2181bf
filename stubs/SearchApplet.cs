// Stands in for the Welririx platform, which these machines don't have: the search applet base. Its
// search reads the records of the searched component from the in-memory store, keeps those that meet
// the where-collections (the caller's, the preset ones and those of the search boxes the user filled,
// bound by the view's markup), and puts them into the result grid, one column per bind path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Search
{
	public abstract class SearchApplet : ChildVisualApplet
	{
		public const long NoRecordsFound = 10006;

		public bool UseDistinctSelect { get; set; }
		public bool SearchPerformToWindow { get; set; }
		public string DefaultTitle { get; set; }
		protected string SessionModal { get { return VContext.InstanceId + "_MODAL"; } }

		public Result InitView(bool modal, string path) { return InitView(modal, false, path, (DBOperativeCollection)null); }
		public Result InitView(bool modal, string path, DBOperativeCollection wheres) { return InitView(modal, false, path, wheres); }
		public Result InitView(bool modal, bool initialSearch, string path) { return InitView(modal, initialSearch, path, (DBOperativeCollection)null); }

		public Result InitView(bool modal, bool initialSearch, string path, DataTablePager rows)
		{
			SaveStateValue("SearchRows", rows);
			return InitView(modal, initialSearch && rows == null, path, (DBOperativeCollection)null);
		}

		/// <summary>Shows the search view; the preset where-collection joins every search; an initial search runs when the view loads.</summary>
		public Result InitView(bool modal, bool initialSearch, string path, DBOperativeCollection wheres)
		{
			SaveStateValue("SearchWheres", wheres);
			SaveStateValue("InitialSearch", initialSearch);
			VContext.Session[SessionModal] = modal;
			return modal ? OpenModalWindow(path, 800, 636, DefaultTitle ?? "Search") : SetViewPage(path);
		}

		protected override Result InitialLoad()
		{
			DBOperativeCollection shown = FillBoxesFromPreset();
			DataTablePager rows = GetStateValue("SearchRows") as DataTablePager;
			ClearStateValue("SearchRows");
			if (rows != null && ResultGrid() != null)
				return LoadGridData(rows, ResultGrid().State);
			if (!GetStateValue<bool>("InitialSearch"))
				return Result.Success;
			SaveStateValue("InitialSearch", false);
			SaveStateValue("PresetShown", shown);
			Result result = PerformSearch();
			ClearStateValue("PresetShown");
			return result;
		}

		/// <summary>The preset where-collection fills the search boxes bound to its paths, once: the initial search
		/// goes by those where-operations, later searches by what the boxes hold; what no box shows stays preset.
		/// Returns the where-operations that the boxes show.</summary>
		private DBOperativeCollection FillBoxesFromPreset()
		{
			DBOperativeCollection shown = new DBOperativeCollection();
			DBOperativeCollection preset = GetStateValue("SearchWheres") as DBOperativeCollection;
			if (preset == null)
				return shown;
			DBOperativeCollection kept = new DBOperativeCollection();
			foreach (DBOperative operative in preset)
			{
				IDOperativeByCommonID compare = operative as IDOperativeByCommonID;
				ValueControl box = compare == null ? null : Host.Controls(Page).OfType<ValueControl>().FirstOrDefault(c => c.Bind == compare.Path);
				if (box != null)
				{
					Host.SetValue(box, compare.Value);
					shown.Add(operative);
				}
				else
					kept.Add(operative);
			}
			SaveStateValue("SearchWheres", kept);
			return shown;
		}

		/// <summary>The initial search hands the preset that the boxes show, with its operators, to the applet's search
		/// as its first where-operations (those boxes add nothing of their own then); later searches start empty.</summary>
		public virtual Result PerformSearch()
		{
			DBOperativeCollection wheres = new DBOperativeCollection();
			DBOperativeCollection shown = GetStateValue("PresetShown") as DBOperativeCollection;
			if (shown != null)
				wheres.Add(shown);
			return PerformSearch(wheres, false);
		}
		protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute) { return PerformSearch(wheres, substitute, null); }
		protected Result PerformSearch(DBOperativeCollection wheres, bool substitute, SqlBuilder builder) { return Search(new[] { wheres }, builder); }

		/// <summary>A union: the records that meet any of the where-collections.</summary>
		protected Result PerformSearch(ArrayList whereLists, SqlBuilder builder, UnionType union) { return Search(whereLists.Cast<DBOperativeCollection>(), builder); }

		private Result Search(IEnumerable<DBOperativeCollection> lists, SqlBuilder builder)
		{
			Grid grid = ResultGrid();
			List<DBOperativeCollection> wheres = lists.Where(l => l != null).ToList();
			string root = Root(wheres, builder, grid);
			Type type = typeof(Store).Assembly.GetTypes().First(t => t.Name == root && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
			DBOperativeCollection preset = GetStateValue("SearchWheres") as DBOperativeCollection ?? new DBOperativeCollection();
			DBOperativeCollection shown = GetStateValue("PresetShown") as DBOperativeCollection;
			DBOperativeCollection typed = BoundWheres(root, shown == null ? new string[0] : shown.Paths().ToArray());
			List<Component> found = new List<Component>();
			foreach (DataRow row in Store.Rows(((Component)Activator.CreateInstance(type)).TableName, null, null))
			{
				Component component = (Component)Activator.CreateInstance(type);
				component.Load(row);
				if ((wheres.Count == 0 ? new List<DBOperativeCollection> { new DBOperativeCollection() } : wheres).Any(w => DBOperativeCollection.MatchesAll(component, w, preset, typed)))
					found.Add(component);
			}
			Result result = LoadGridData(new DataTablePager(ResultTable(root, found, grid)), grid.State);
			return found.Count == 0 ? new Result(NoRecordsFound, ResultSeverity.Information, "No records found") : result;
		}

		/// <summary>The result grid: the grid of the view whose columns are bound.</summary>
		protected Grid ResultGrid()
		{
			List<Grid> grids = Host.Controls(Page).OfType<Grid>().ToList();
			return grids.FirstOrDefault(g => g.Columns.Any(c => c.Bind != null)) ?? grids.FirstOrDefault();
		}

		/// <summary>The searched component: the applet's main page component, else the builder's first table,
		/// else the first step of the grid's binds or of the where paths.</summary>
		private string Root(List<DBOperativeCollection> wheres, SqlBuilder builder, Grid grid)
		{
			BusObjPageCollection pages;
			GetMainBusObjPageCollection(out pages);
			string path = pages.Select(p => p.Moniker.Substring(p.Moniker.LastIndexOf('.') + 1)).FirstOrDefault()
				?? (builder != null ? builder.Tables.FirstOrDefault() : null)
				?? (grid == null ? null : grid.Columns.Select(c => c.Bind).FirstOrDefault(b => b != null))
				?? wheres.SelectMany(w => w.Paths()).FirstOrDefault();
			return path.Split('.')[0];
		}

		/// <summary>What the user typed into the bound search boxes (but those showing the preset of the initial search): text contains, a drop-down or check box equals,
		/// a range ("from..to", either end left open, or one value) holds the values from its start to its end.</summary>
		private DBOperativeCollection BoundWheres(string root, string[] presetPaths)
		{
			DBOperativeCollection typed = new DBOperativeCollection();
			foreach (ValueControl box in Host.Controls(Page).OfType<ValueControl>().Where(c => c.Bind != null && c.Bind.StartsWith(root + ".") && !presetPaths.Contains(c.Bind)))
			{
				string text = (box.Text ?? "").Trim();
				string[] ends = text.Split(new[] { ".." }, StringSplitOptions.None).Select(e => e.Trim()).ToArray();
				if (box is SearchRange)
				{
					if (ends[0].Length > 0)
						typed.Add(new IDOperativeByCommonID("", box.Bind, ComparisonOperator.GTEqual, ends[0]));
					if (ends[ends.Length - 1].Length > 0)
						typed.Add(new IDOperativeByCommonID("", box.Bind, ComparisonOperator.LessEqual, ends[ends.Length - 1]));
				}
				else if (text.Length > 0 && text != "---")
					typed.Add(new IDOperativeByCommonID("", box.Bind, box is DropDownBox || box is CheckBox ? ComparisonOperator.Equals : ComparisonOperator.Contains, text));
			}
			return typed;
		}

		/// <summary>One row a record: its key first, then a column for each bound grid column, named as the database names it;
		/// a date that is not set is empty, as a NULL is.</summary>
		private static DataTable ResultTable(string root, List<Component> found, Grid grid)
		{
			DataTable table = new DataTable(root);
			List<string> binds = new List<string>();
			if (found.Count > 0 || grid != null)
				binds.Add(root + "." + (found.Count > 0 ? found[0].KeyColumn : root + "Key"));
			if (grid != null)
				binds.AddRange(grid.Columns.Select(c => c.Bind).Where(b => b != null && b.StartsWith(root + ".") && !binds.Contains(b)));
			foreach (string bind in binds)
				table.Columns.Add(table.Columns.Contains(GridState.DbName(bind)) ? GridState.Alias(bind) : GridState.DbName(bind), typeof(object));
			foreach (Component component in found.GroupBy(c => Store.Format(c.PrimaryKey)).Select(g => g.First()))
				table.Rows.Add(binds.Select(b => ValueAt(component, b.Split('.').Skip(1))).Select(v => v == null || DateTime.MinValue.Equals(v) ? DBNull.Value : v).ToArray());
			return table;
		}

		/// <summary>The value at a property path (the first element of a list on the way): a code as its code,
		/// a component as its key, unless the whole object is asked for.</summary>
		internal static object ValueAt(object current, IEnumerable<string> steps, bool whole = false)
		{
			foreach (string step in steps)
			{
				if (current is IEnumerable && !(current is string))
					current = ((IEnumerable)current).Cast<object>().FirstOrDefault();
				if (current == null)
					return null;
				current = Store.GetPath(current, step);
			}
			return whole ? current : current is IComponentCode ? ((IComponentCode)current).Code : current is Component ? ((Component)current).PrimaryKey
				: current is Enum ? Result.Name((Enum)current) : current;
		}

		/// <summary>Shows the rows in the grid, keyed by the grid's key column (its bind), else by their first column.</summary>
		protected virtual Result LoadGridData(DataTablePager table, GridState gridState)
		{
			gridState.ClearData();
			gridState.ClearSelections();
			DataColumnCollection columns = table.DataTable.Columns;
			string key = gridState.PrimaryColumn;
			if (key == null || !(columns.Contains(key) || columns.Contains(GridState.DbName(key))))
				gridState.PrimaryColumn = columns.Count > 0 ? columns[0].ColumnName : null;
			else if (!columns.Contains(key))
				gridState.PrimaryColumn = GridState.DbName(key);
			return gridState.AddData(table);
		}

		public virtual Result ClearForm() { return ForcedClearForm(); }

		/// <summary>Empties the search boxes of the view, but those that OnClearingControlValue handles itself.</summary>
		public Result ForcedClearForm()
		{
			foreach (ValueControl box in Host.Controls(Page).OfType<ValueControl>().ToList())
				if (!OnClearingControlValue(box.ID, box.Text))
					Host.SetValue(box, "");
			return Result.Success;
		}

		/// <summary>True when the applet has set the control's value itself (the form leaves it then).</summary>
		protected virtual bool OnClearingControlValue(string controlId, object currentValue) { return false; }

		/// <summary>Closes with the state of the result grid; nothing selected gives the message.</summary>
		public Result OnSelect()
		{
			GridState state = ResultGrid() == null ? null : ResultGrid().State;
			if (state == null || state.SelectedRows.Count == 0)
				return OpenMessageBox(LoadLocalString("RecordNotSelected"));
			return CloseModalView(state);
		}

		/// <summary>The platform's search popup over one field of a component: the user picks a record there.</summary>
		public Result SystemPopupSearch(string moniker, string fieldPath, EventDelegate callback)
		{
			return CallChildApplet(typeof(SystemPopupSearchApplet).FullName, callback, moniker, fieldPath);
		}
	}

	/// <summary>The platform's generic search popup: lists the records that hold the field (the parcels of
	/// the cases for "Case.Parcel.ParcelID"), with a search box on the field; OnSelect returns the grid.</summary>
	public class SystemPopupSearchApplet : SearchApplet
	{
		public Result InitView(string moniker, string fieldPath)
		{
			SaveStateValue("Field", fieldPath);
			return InitView(true, true, "SystemPopupSearch.aspx");
		}

		protected override Result InitialLoad()
		{
			string field = (string)GetStateValue("Field");
			Grid grid = new Grid { ID = "gdSearch" };
			grid.Columns.Add(new GridColumn { ID = "gcField", Bind = field });
			Page.Controls.Add(new EditBox { ID = "ebSearch" });
			Page.Controls.Add(grid);
			return base.InitialLoad();
		}

		/// <summary>Lists the distinct records at the field's parent path whose field contains the search text.</summary>
		public override Result PerformSearch()
		{
			string[] steps = ((string)GetStateValue("Field")).Split('.');
			Type type = typeof(Store).Assembly.GetTypes().First(t => t.Name == steps[0] && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
			string text = (GetControlValue("ebSearch") as string ?? "").Trim();
			DataTable table = new DataTable();
			table.Columns.Add("KEY", typeof(object));
			table.Columns.Add(GridState.DbName(string.Join(".", steps)), typeof(object));
			foreach (DataRow row in Store.Rows(((Component)Activator.CreateInstance(type)).TableName, null, null))
			{
				Component component = (Component)Activator.CreateInstance(type);
				component.Load(row);
				Component holder = steps.Length > 2 ? ValueAtComponent(component, steps.Skip(1).Take(steps.Length - 2)) : component;
				object value = holder == null ? null : Store.GetPath(holder, steps[steps.Length - 1]);
				if (holder != null && holder.IsLoaded && Converter.CastToString(value).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
					&& !table.Rows.Cast<DataRow>().Any(r => Equals(r[0], holder.PrimaryKey)))
					table.Rows.Add(holder.PrimaryKey, value);
			}
			return LoadGridData(new DataTablePager(table), ResultGrid().State);
		}

		private static Component ValueAtComponent(object current, IEnumerable<string> steps)
		{
			foreach (string step in steps)
				current = current == null ? null : Store.GetPath(current, step);
			return current as Component;
		}
	}
}
