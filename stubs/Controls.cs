// Stands in for the Welririx platform, which these machines don't have: the web controls of
// Welririx.UI.Web.Controls, derived from the real System.Web.UI classes. No HTML is rendered; each
// control keeps its value in memory for the applets and the shell to read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Welririx.UI.Web.Controls
{
	/// <summary>A page of the module; OnInit/Load set its title and the applet that drives it.</summary>
	public class Page : System.Web.UI.Page
	{
		public string HeaderTitle { get; set; }
		public string Applet { get; set; }
		public readonly List<object> Commands = new List<object>();

		public void AddCommand(object command)
		{
			Commands.Add(command);
			Welririx.UI.Web.Host.Current?.Print("page command: " + command);
		}
	}

	public class InfoViewerPage : Page { }

	/// <summary>A control that shows one value: the shell types into it and reads it back.</summary>
	public class ValueControl : WebControl
	{
		public virtual string Text { get; set; }
		public bool ReadOnly { get; set; }
		public bool Required { get; set; }
		public event EventHandler TextChanged;
		internal void RaiseTextChanged() { TextChanged?.Invoke(this, EventArgs.Empty); }
	}

	public class EditBox : ValueControl { }
	public class TextTemplate : ValueControl { }
	public class Label : ValueControl { }
	public class HTMLComments : ValueControl { }
	public class Button : ValueControl { }
	public class MenuCommand : ValueControl { }
	public class CheckBox : ValueControl
	{
		public bool Checked { get { return Text == bool.TrueString; } set { Text = value.ToString(); } }
	}
	public class DropDownBox : ValueControl { }
	public class DropDownItem : ValueControl { }
	public class SearchRange : ValueControl { }

	/// <summary>Holds the markup of a sub process (the standard operating procedure text, ...).</summary>
	public class SubProcessBox : ValueControl
	{
		public string Inner { get { return Text; } set { Text = value; } }
	}

	public class GroupBox : WebControl { }
	public class GroupArea : WebControl { }
	public class NavigationBar : WebControl { }
	public class TabPane : WebControl { }
	public class TabPage : WebControl { }
	public class UserControlContainer : WebControl { }
	public class UCCBindOverride : WebControl { }
	public class AttachmentsCtl : WebControl { }
	public class SearchGridLayout : WebControl { }
	public class MapDrawer : WebControl { }
	public class GridColumn : WebControl { }
	public class AssetControl : WebControl { }
	public class GridMapCoordinatorControl : WebControl { }

	/// <summary>A grid: rows by key, cells by column id.</summary>
	public class Grid : WebControl
	{
		public readonly List<KeyValuePair<string, Dictionary<string, object>>> Rows = new List<KeyValuePair<string, Dictionary<string, object>>>();

		public string AddRow(string key)
		{
			Rows.Add(new KeyValuePair<string, Dictionary<string, object>>(key, new Dictionary<string, object>()));
			return key;
		}

		public readonly List<string> SelectedKeys = new List<string>();

		public void SetCellData(string row, string column, object value)
		{
			Rows.Find(r => r.Key == row).Value[column] = value;
		}

		public void RemoveRow(string key)
		{
			Rows.RemoveAll(r => r.Key == key);
		}

		public override string ToString()
		{
			return Rows.Count + " rows" + string.Concat(Rows.Select(r => " | " + r.Key + (SelectedKeys.Contains(r.Key) ? "*" : "") + ": "
				+ string.Join("; ", r.Value.Select(c => c.Key + "=" + c.Value))));
		}
	}
}

namespace Welririx.UI.Web
{
	/// <summary>A button that shows a line of text (the status messages of a case).</summary>
	public class TextButton : Welririx.UI.Web.Controls.ValueControl { }
}
