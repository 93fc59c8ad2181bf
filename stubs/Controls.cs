// Stands in for the Welririx platform, which these machines don't have: the web controls of
// Welririx.UI.Web.Controls, derived from the real System.Web.UI classes. No HTML is rendered; each
// control keeps its value in memory for the applets and the shell to read.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
	/// <summary>The commands a page has been given for the browser (show a tab, set an attribute, ...).</summary>
	public class CommandCollection
	{
		public readonly List<Command> Items = new List<Command>();
	}

	/// <summary>A page of the module; OnInit/Load set its title and the applet that drives it.</summary>
	public class Page : System.Web.UI.Page
	{
		public string HeaderTitle { get; set; }
		public string Applet { get; set; }
		public readonly CommandCollection Commands = new CommandCollection();

		/// <summary>The file of the view the page shows.</summary>
		public string ViewPage { get; internal set; }

		public Result AddCommand(Command command)
		{
			Commands.Items.Add(command);
			command.Apply(this);
			Host.Current.Print("page command: " + command);
			return Result.Success;
		}
	}

	public class InfoViewerPage : Page { }

	/// <summary>The page that holds a search's view.</summary>
	public class CustomSearch : Page { }

	/// <summary>A control that shows one value: the shell types into it and the applet reads it back.</summary>
	public class ValueControl : WebControl
	{
		/// <summary>The property path the markup binds the control to.</summary>
		public string Bind { get; set; }
		public virtual string Text { get; set; }
		private object value;
		/// <summary>The value; the text shows what the applet puts in (a Money box an amount with two decimals).</summary>
		public object Value { get { return value; } set { this.value = value; Text = value == null ? "" : value as string ?? (DataType == DataType.Money && value is decimal ? ((decimal)value).ToString("N") : Host.Show(value)); } }
		public bool ReadOnly { get; set; }
		public bool Required { get; set; }
		/// <summary>What the value is: a number box gives its value as a number.</summary>
		public DataType DataType { get; set; }
		/// <summary>The fewest and most characters the value may have (0: no limit).</summary>
		public int MinLength { get; set; }
		public int MaxLength { get; set; }
		/// <summary>The value must name a record of the component it is bound into (a code that is found).</summary>
		public bool ValidateRecord { get; set; }
		/// <summary>The applet's method that the control runs when pressed (a button's, a menu item's).</summary>
		public string Rule { get; set; }
		public event EventHandler TextChanged;
		internal void RaiseTextChanged() { TextChanged?.Invoke(this, EventArgs.Empty); }
	}

	public class EditBox : ValueControl { }
	public class HTMLComments : ValueControl { }
	public class MenuCommand : ValueControl { }
	public class SearchRange : ValueControl
	{
		public readonly List<object> Items = new List<object>();
	}

	public class Label : ValueControl
	{
		public string InfoViewer { get; set; }
		public bool InfoViewerEnabled { get; set; }
		public int ZoomAccessId { get; set; }
	}

	public class TextTemplate : ValueControl
	{
		private readonly Label[] labels = { new Label(), new Label(), new Label(), new Label() };
		public Label[] Labels { get { return labels; } }
		public override string Text { get { return base.Text ?? string.Join(" ", labels.Select(l => l.Text).Where(t => t != null)); } set { base.Text = value; } }
	}

	public class Button : ValueControl
	{
		public bool ValidatesPageControls { get; set; }
	}

	public class CheckBox : ValueControl
	{
		/// <summary>Ticked when the text says so as a browser posts it: true (in any case), on, checked or 1.</summary>
		public bool Checked { get { return new[] { "true", "on", "checked", "1" }.Contains((Text ?? "").Trim().ToLowerInvariant()); } set { Text = value.ToString(); } }
	}

	public class DropDownItem : ValueControl
	{
		public string Image { get; set; }
	}

	public class DropDownBox : ValueControl
	{
		public readonly List<DropDownItem> Items = new List<DropDownItem>();
		public string DefaultValue { get; set; }
		/// <summary>The choice shown, as the browser posts it: the default until one is picked.</summary>
		public override string Text { get { return string.IsNullOrEmpty(base.Text) ? DefaultValue : base.Text; } set { base.Text = value; } }
		public bool IsVisible { get; set; }
		public void AddItem(DropDownItem item) { Items.Add(item); }
	}

	/// <summary>Holds the markup of a sub process (the standard operating procedure text, ...).</summary>
	public class SubProcessBox : ValueControl
	{
		public string Inner { get { return Text; } set { Text = value; } }
	}

	public class GroupBox : WebControl
	{
		public string GroupBoxTitle { get; set; }
	}

	public class UserControlContainer : WebControl
	{
		/// <summary>The component path the child applet inside is bound to.</summary>
		public string Bind { get; set; }
		public string AppletId { get; set; }
		public string AppletMoniker { get; set; }
	}

	public class TabPage : WebControl
	{
		public string TabId { get; set; }
		public string Title { get; set; }
		public string Icon { get; set; }
		public string Moniker { get; set; }
		public string AppletId { get; set; }
		public string Method { get; set; }
		/// <summary>The applet's method that the browser raises when the tab is shown (the tab's select event).</summary>
		public string SelectRule { get; set; }
		/// <summary>The applet's method that the browser raises, with the pressed tab's ID, when the user leaves the tab
		/// for another (the tab's validation); the pressed tab is shown only when the method makes it current.</summary>
		public string LeaveRule { get; set; }

		public TabPage() { }
		public TabPage(string id) { ID = id; }

		/// <summary>Shows a view in the tab page, then loads it.</summary>
		public Result LoadContent(string path) { return Host.Current.ShowIn(Host.Current.Applet, ID, path); }
	}

	public class TabPane : WebControl
	{
		public readonly TabPageCollection Pages;
		private TabPage current;

		public TabPane() { Pages = new TabPageCollection(this); }

		/// <summary>The pages of the pane, which are its child controls too.</summary>
		public class TabPageCollection : System.Collections.ObjectModel.Collection<TabPage>
		{
			private readonly TabPane pane;
			public TabPageCollection(TabPane pane) { this.pane = pane; }
			protected override void InsertItem(int index, TabPage page)
			{
				base.InsertItem(index, page);
				pane.Controls.Add(page);
			}
		}
		/// <summary>The page shown: the first until another is chosen.</summary>
		public TabPage Current { get { return current ?? Pages.FirstOrDefault(); } set { current = value; } }
	}

	public class AttachmentsCtl : WebControl
	{
		public int ViewAccessId { get; set; }
		public int AddAccessId { get; set; }
		public int DeleteAccessId { get; set; }
	}

	public class AssetControl : WebControl
	{
		public bool AssetRequired { get; set; }
		public bool AssetControlEnabled { get; set; }
	}

	/// <summary>The container of the address control applet.</summary>
	public class AddressControl : UserControlContainer
	{
		public enum ControlType { View, Edit }
		public ControlType Type { get; set; }
		public bool Required { get; set; }
	}

	public class GroupArea : WebControl { }
	public class NavigationBar : WebControl { }
	public class UCCBindOverride : WebControl { }
	public class SearchGridLayout : WebControl { }
	public class MapDrawer : WebControl { }
	public class GridMapCoordinatorControl : WebControl { }

	public enum DataType { String, Number, Date, Money }

	public class GridColumn : WebControl
	{
		public string Bind { get; set; }
		public bool HideAlways { get; set; }
		public string ZoomColumn { get; set; }
		public string Zoom { get; set; }
		public string ZoomDelegate { get; set; }
		public bool UseHTMLEditor { get; set; }
		public DataType DataType { get; set; }
		public string Title { get; set; }

		public GridColumn() { }
		public GridColumn(string id, string title, string bind) { ID = id; Title = title; Bind = bind; }
	}

	/// <summary>The value of a grid: its rows (key and cells), what the user selected, added, changed and deleted.</summary>
	public class GridState
	{
		public class GridCell
		{
			public GridColumn Column { get; set; }
			public object Value { get; set; }
		}

		public class GridCellCollection : List<GridCell>
		{
			public GridCell this[string columnId]
			{
				get
				{
					GridCell cell = Find(c => c.Column.ID == columnId || c.Column.Bind == columnId);
					if (cell == null)
						Add(cell = new GridCell { Column = new GridColumn { ID = columnId } });
					return cell;
				}
			}
		}

		public class GridRow
		{
			public object Key { get; set; }
			public readonly GridCellCollection Cells = new GridCellCollection();
		}

		public class GridRowCollection : List<GridRow> { }

		public string ID { get; set; }
		public readonly List<GridRow> Rows = new List<GridRow>();

		/// <summary>The database's name of the column a bind path reads ("Case.CaseType.CaseType" is CASETYPE).</summary>
		public static string DbName(string bind) { return bind.Substring(bind.LastIndexOf('.') + 1).ToUpperInvariant(); }

		/// <summary>The name of a column whose database name another column of the table has already.</summary>
		public static string Alias(string bind) { return bind.Replace('.', '_').ToUpperInvariant(); }
		public readonly List<GridColumn> Columns = new List<GridColumn>();
		public readonly List<object> SelectedKeys = new List<object>();
		public readonly GridRowCollection AddedRows = new GridRowCollection();
		public readonly GridRowCollection UpdatedRows = new GridRowCollection();
		public readonly System.Collections.ArrayList DeletedKeys = new System.Collections.ArrayList();
		public string PrimaryColumn { get; set; }
		/// <summary>The column of the last zoom link the user clicked.</summary>
		public string LastZoomColumn { get; set; }
		/// <summary>Whether the grid shows its add, edit and delete (its code may turn them off).</summary>
		public bool CanAdd { get; set; } = true;
		public bool CanEdit { get; set; } = true;
		public bool CanDelete { get; set; } = true;
		public DataTable SubDataSource { get; set; }

		public List<GridRow> SelectedRows { get { return Rows.Where(r => SelectedKeys.Any(k => Same(k, r.Key))).ToList(); } }
		/// <summary>The keys of the rows the grid deleted; the selected ones when it deleted none.</summary>
		internal List<object> RowsToDelete() { return (DeletedKeys.Count > 0 ? DeletedKeys.Cast<object>() : SelectedRows.Select(r => r.Key)).ToList(); }
		public object SelectedKey { get { GridRow row = SelectedRows.FirstOrDefault(); return row == null ? null : row.Key; } }

		public GridRow Row(object key) { return Rows.FirstOrDefault(r => Same(r.Key, key)); }

		private static bool Same(object a, object b) { return Converter.CastToString(a) == Converter.CastToString(b); }

		public GridRow AddRow(object key)
		{
			GridRow row = new GridRow { Key = key };
			Rows.Add(row);
			return row;
		}

		/// <summary>Adds a row for each row of the table, keyed by the primary column (else the first); each
		/// cell goes under the grid column bound to it (else a column named as the table's).</summary>
		public Result AddData(DataTable table, bool clear = false)
		{
			if (clear)
				ClearData();
			foreach (DataRow dataRow in table.Rows)
			{
				object key = dataRow[PrimaryColumn != null && table.Columns.Contains(PrimaryColumn) ? PrimaryColumn : table.Columns[0].ColumnName];
				int number;
				GridRow row = AddRow(key is string && int.TryParse((string)key, out number) ? number : key);
				foreach (DataColumn column in table.Columns)
				{
					GridColumn gridColumn = Columns.FirstOrDefault(c => c.ID == column.ColumnName || (c.Bind != null && (DbName(c.Bind) == column.ColumnName || Alias(c.Bind) == column.ColumnName)))
						?? new GridColumn { ID = column.ColumnName, Bind = column.ColumnName };
					row.Cells.Add(new GridCell { Column = gridColumn, Value = dataRow[column] });
				}
			}
			return Result.Success;
		}

		public Result AddData(DataTablePager pager, bool clear = false) { return AddData(pager.DataTable, clear); }

		/// <summary>What the user does in the browser: select rows, delete one, add or change one (cells "COL=V;COL=V").</summary>
		public void Select(IEnumerable<string> keys)
		{
			SelectedKeys.Clear();
			SelectedKeys.AddRange(keys);
		}

		public void DeleteRow(string key)
		{
			GridRow row = Row(key);
			Rows.Remove(row);
			DeletedKeys.Add(row == null ? key : row.Key);
		}

		public void AddUserRow(string cells) { SetCells(NewAddedRow(), cells); }

		private GridRow NewAddedRow()
		{
			GridRow row = AddRow((Rows.Count + 2).ToString());
			AddedRows.Add(row);
			return row;
		}

		/// <summary>Writes a typed cell into the record its row shows, where the grid is bound (the host sets it).</summary>
		internal Action<GridRow, GridCell> Write;

		public void UpdateRow(string key, string cells)
		{
			GridRow row = Row(key);
			if (row == null)
				throw new ArgumentException(ID + " has no row " + key);
			foreach (GridCell typed in SetCells(row, cells))
				Write?.Invoke(row, typed);
			UpdatedRows.Add(row);
		}

		/// <summary>Types into cells of a row; a hidden column takes nothing, as a browser posts only what it shows.</summary>
		private static List<GridCell> SetCells(GridRow row, string cells)
		{
			List<GridCell> typedCells = new List<GridCell>();
			foreach (string cell in cells.Split(';'))
			{
				GridCell typed = row.Cells[cell.Substring(0, cell.IndexOf('='))];
				if (typed.Column != null && !typed.Column.Visible)
					throw new ArgumentException(typed.Column.ID + " is hidden (a browser posts only the columns it shows)");
				typed.Value = cell.Substring(cell.IndexOf('=') + 1);
				typedCells.Add(typed);
			}
			return typedCells;
		}
		public void ClearData() { Rows.Clear(); }
		public Result ClearSelections() { SelectedKeys.Clear(); return Result.Success; }
		/// <summary>Reads the list a bound grid shows anew.</summary>
		internal Func<DataTable> Rebind;

		public Result Refresh() { return Refresh(true); }
		public Result Refresh(bool rebind) { return Rebind == null ? Result.Success : AddData(Rebind(), true); }
		/// <summary>The selected rows by key.</summary>
		public System.Collections.Hashtable GetSelectedList()
		{
			System.Collections.Hashtable selected = new System.Collections.Hashtable();
			foreach (GridRow row in SelectedRows)
				selected[row.Key] = row;
			return selected;
		}
		/// <summary>The key of the editor row: the row the user is adding or changing in the grid.</summary>
		private const string EditorRecord = "_EDITOR_RECORD_";
		public void SetCellValue(object key, GridColumn column, object value)
		{
			GridRow row = Same(key, EditorRecord) ? UpdatedRows.Concat(AddedRows).LastOrDefault() ?? NewAddedRow() : Row(key);
			if (!row.Cells.Any(c => c.Column.ID == column.ID))
				row.Cells.Add(new GridCell { Column = column });
			row.Cells[column.ID].Value = value;
		}
		public void SetCellForeground(string key, string columnId, Color color) { }
		public void SetRowForeground(object key, Color color) { }
		/// <summary>Adds the column that holds each row's colours.</summary>
		public void AddStyleColumn() { }

		/// <summary>The rows, then the rows the user is adding (the editor row among them), marked "new", then the detail rows of the sub-grid.</summary>
		public override string ToString()
		{
			return Rows.Count + " rows" + string.Concat(Rows.Select(r => " | " + r.Key + (SelectedKeys.Any(k => Same(k, r.Key)) ? "*" : "") + ": " + Cells(r)))
				+ string.Concat(AddedRows.Select(r => " | new: " + Cells(r)))
				+ (SubDataSource == null ? "" : string.Concat(SubDataSource.Rows.Cast<DataRow>().Select(r => " | detail: " + string.Join("; ", SubDataSource.Columns.Cast<DataColumn>().Where(c => r[c].ToString().Length > 0).Select(c => c.ColumnName + "=" + r[c])))));
		}

		private static string Cells(GridRow row)
		{
			return string.Join("; ", row.Cells.Where(c => c.Value != null && !(c.Value is DBNull)).Select(c => (c.Column.Bind ?? c.Column.ID) + "=" + c.Value));
		}
	}

	/// <summary>A grid: its state holds the rows. A grid bound to a list of a component shows its items.</summary>
	public class Grid : WebControl
	{
		public string Bind { get; set; }

		/// <summary>The items of the bound list as a table: the key, then a column for each bound column (its
		/// bind below the list's, or from the item).</summary>
		internal DataTable ListTable(System.Collections.IEnumerable items)
		{
			DataTable table = new DataTable();
			List<GridColumn> bound = Columns.Where(c => c.Bind != null).ToList();
			table.Columns.Add("KEY", typeof(object));
			foreach (GridColumn column in bound)
				table.Columns.Add(column.ID, typeof(object));
			foreach (Welririx.Core.Business.Component item in (items ?? new object[0]).OfType<Welririx.Core.Business.Component>())
				table.Rows.Add(new[] { item.PrimaryKey }.Concat(bound.Select(c => CellValue(item, c))).ToArray());
			return table;
		}

		/// <summary>An item's value in a bound column; a Number column holds a code (an enum) as its number, a
		/// smallint as the database keeps it.</summary>
		private object CellValue(object item, GridColumn column)
		{
			string[] path = (column.Bind.StartsWith(Bind + ".") ? column.Bind.Substring(Bind.Length + 1) : column.Bind).Split('.');
			object whole = Welririx.Search.SearchApplet.ValueAt(item, path, true);
			return column.DataType == DataType.Number && whole is Enum ? Convert.ToInt16(whole) : Welririx.Search.SearchApplet.ValueAt(item, path) ?? DBNull.Value;
		}
		private readonly GridState state = new GridState();
		public GridState State { get { state.ID = ID; return state; } }
		public List<GridColumn> Columns { get { return state.Columns; } }
		public bool CanAdd { get { return state.CanAdd; } set { state.CanAdd = value; } }
		public bool CanEdit { get { return state.CanEdit; } set { state.CanEdit = value; } }
		public bool CanDelete { get { return state.CanDelete; } set { state.CanDelete = value; } }
		public DataTable SubDataSource { get { return state.SubDataSource; } set { state.SubDataSource = value; } }
		/// <summary>The bind path (or column) whose value keys the rows.</summary>
		public string PrimaryColumn { get { return state.PrimaryColumn; } set { state.PrimaryColumn = value; } }
		public bool UseBindForId { get; set; }
		/// <summary>The applet's method that the deletion of a row raises.</summary>
		public string DeleteRule { get; set; }
		/// <summary>The applet's method that the grid's add button runs.</summary>
		public string AddRule { get; set; }
		/// <summary>The applet's method that a row's edit runs, with the row's key.</summary>
		public string EditRule { get; set; }
		public bool FollowsBottomEdge { get; set; }
		public bool FollowsRightEdge { get; set; }

		public string AddRow(string key) { state.AddRow(key); return key; }
		public void SetCellData(string row, string column, object value) { state.Row(row).Cells[column].Value = value; }
		public Result AddData(DataTable table, bool clear = false) { return state.AddData(table, clear); }
		public Result AddData(DataTablePager pager, bool clear = false) { return state.AddData(pager, clear); }
		public void SetRowForeground(object key, Color color) { }
		public override string ToString() { return state.ToString(); }
	}
}

namespace Welririx.UI.Web
{
	/// <summary>A button that shows a line of text (the status messages of a case).</summary>
	public class TextButton : Welririx.UI.Web.Controls.ValueControl { }
}
