// The start of the Code Enforcement module: plays the web shell's part for one user session. Each
// argument is one step (page:, applet:, child:, set:, do:, grid:, close, show); after each step it prints
// what the program did. It parses and prints only; the work is done by the module's own classes
// through the stand-in host of stubs/.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

public static class CodeEnforcementShell
{
	public static int Main(string[] steps)
	{
		// With no steps the usage line is printed and the program exits with 2, which is distinct
		// from the 0 returned after running steps.
		if (steps.Length == 0)
		{
			Console.WriteLine("usage: CodeEnforcementShell.exe STEP... (page:X.aspx applet:MONIKER[,ARG...] child:MONIKER[,ARG...] set:CONTROL=VALUE do:METHOD[@CONTROL][,ARG...] grid:GRID.select=K,... close[:VALUE,...] show)");
			return 2;
		}
		Host host = new Host();
		// Marks everything already in the store as unchanged, so the first PrintChanges reports
		// only what the steps did.
		Store.Data.AcceptChanges();
		foreach (string step in steps)
		{
			Console.WriteLine("> " + step);
			// Snapshot of the current view's control values, taken before the step so that changes
			// can be reported afterwards.
			Dictionary<string, string> before = Values(host.Applet);
			try
			{
				Run(host, step);
			}
			catch (Exception e)
			{
				// An exception that wraps another is reported by its inner exception, one level
				// deep; a failed step does not stop the steps that follow.
				Exception inner = e.InnerException ?? e;
				Console.WriteLine("  step failed: " + inner.GetType().Name + ": " + inner.Message);
			}
			foreach (string line in host.Output)
				Console.WriteLine("  " + line);
			// Cleared so that the next step prints only its own output.
			host.Output.Clear();
			// the values the applet set: all of a view that is new, else those that changed
			Dictionary<string, string> after = Values(host.Applet);
			// The "" entry identifies the applet and page. If it is unchanged, only new or changed
			// values are printed; if the view is new, every non-empty value is printed.
			bool sameView = before.ContainsKey("") && after.ContainsKey("") && before[""] == after[""];
			foreach (KeyValuePair<string, string> value in after.Where(v => v.Key != "" && (sameView ? !before.ContainsKey(v.Key) || before[v.Key] != v.Value : v.Value != "")))
				Console.WriteLine("  control " + value.Key + " = " + value.Value);
			PrintChanges();
			Console.WriteLine("  now: " + (host.Applet == null ? "no applet open" : Host.Name(host.Applet) + (host.Applet.Page == null ? "" : " on " + host.Applet.Page.ID)));
		}
		return 0;
	}

	private static void Run(Host host, string step)
	{
		// The verb is the text before the first colon and the rest follows it: "close" gives verb
		// "close" and rest "", and "set:a=b:c" gives verb "set" and rest "a=b:c".
		int colon = step.IndexOf(':');
		string verb = colon < 0 ? step : step.Substring(0, colon);
		string rest = colon < 0 ? "" : step.Substring(colon + 1);
		switch (verb)
		{
			case "page":
				host.OpenPage(rest);
				break;
			case "applet":
				string[] parts = rest.Split(',');
				// The first comma-separated part is the moniker, and every later part goes through
				// Host.StandInValue before becoming an argument.
				host.OpenApplet(parts[0], null, null, parts.Skip(1).Select(Host.StandInValue).ToArray());
				break;
			case "child":
				string[] child = rest.Split(',');
				host.OpenChild(child[0], child.Skip(1).Select(Host.StandInValue).ToArray());
				break;
			case "set":
				int eq = rest.IndexOf('=');
				// The split is at the first '='. A step with no '=' makes Substring throw, which
				// is reported as a failed step.
				host.SetControl(rest.Substring(0, eq), rest.Substring(eq + 1));
				break;
			case "do":
				string[] call = rest.Split(',');
				// "do:Save@btn,1,2" calls Save on control btn with the arguments "1" and "2";
				// without '@' the control is null.
				string[] method = call[0].Split('@');
				object result = host.Do(method[0], call.Skip(1).Select(Host.StandInValue).ToArray(), method.Length > 1 ? method[1] : null);
				if (result != null)
					Console.WriteLine("  " + method[0] + " returned " + Host.Show(result));
				break;
			case "grid":
				RunGrid(host, rest);
				break;
			case "close":
				// values are what a stand-in child's user picks; a window of the module closes with its own buttons' values
				if (rest.Length > 0 && !(host.Applet is StandInChildApplet))
					throw new ArgumentException(host.Applet.GetType().Name + " is a window of the module: it returns only what its own buttons return (close: with no values closes it)");
				// "close" passes no values, and "close:a,b" passes two.
				host.Close(host.Applet, (rest.Length == 0 ? new string[0] : rest.Split(',')).Select(Host.StandInValue).ToArray());
				break;
			case "show":
				// Unlike the per-step report, this lists every control value, leaving out only the
				// "" view key, and then the applet's state.
				foreach (KeyValuePair<string, string> value in Values(host.Applet).Where(v => v.Key != ""))
					Console.WriteLine("  control " + value.Key + " = " + value.Value);
				foreach (KeyValuePair<string, object> state in host.Applet.State)
					Console.WriteLine("  state " + state.Key + " = " + Host.Show(state.Value));
				break;
			default:
				throw new ArgumentException("unknown step " + verb);
		}
	}

	/// <summary>grid:GRID.select=K,... grid:GRID.delete=K grid:GRID.add=COL=V;COL=V grid:GRID.update=K:COL=V</summary>
	private static void RunGrid(Host host, string rest)
	{
		// In "gd.update=K:COL=V", dot and eq are the first '.' and the first '=', so the action is
		// "update" and the value is "K:COL=V".
		int dot = rest.IndexOf('.'), eq = rest.IndexOf('=');
		Grid found = Host.Find(host.Applet.Page, rest.Substring(0, dot)) as Grid;
		if (found == null)
			throw new ArgumentException("No grid " + rest.Substring(0, dot) + " on the current view");
		GridState grid = found.State;
		string action = rest.Substring(dot + 1, eq - dot - 1), value = rest.Substring(eq + 1);
		// An update is checked as an "edit" action; every other action is checked under its own
		// name.
		Host.RefuseUnusable(found, action == "update" ? "edit" : action);
		switch (action)
		{
			case "select":
				// Every non-empty key is checked before Select runs, so an unknown key throws
				// without changing the selection.
				foreach (string key in value.Split(',').Where(k => k.Length > 0 && grid.Row(k) == null))
					throw new ArgumentException(found.ID + " has no row " + key);
				grid.Select(value.Split(','));
				break;
			case "delete":
				// Deleting goes through the host by grid ID rather than through the grid state
				// directly.
				host.DeleteRow(rest.Substring(0, dot), value);
				break;
			case "add":
				grid.AddUserRow(value);
				break;
			case "update":
				int colon = value.IndexOf(':');
				// The split is at the first colon, so "K:COL=V" updates row K with "COL=V".
				grid.UpdateRow(value.Substring(0, colon), value.Substring(colon + 1));
				break;
			default:
				throw new ArgumentException("unknown grid action " + action);
		}
	}

	/// <summary>The values of the controls of the applet's view, by control ID; "" names the view.</summary>
	private static Dictionary<string, string> Values(VisualApplet applet)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		if (applet == null || applet.Page == null)
			return values;
		// Combining the applet's hash code with the page ID means that opening another applet or
		// another page changes this key.
		values[""] = applet.GetHashCode() + applet.Page.ID;
		Collect(applet.Page, values);
		return values;
	}

	private static void Collect(System.Web.UI.Control parent, Dictionary<string, string> values)
	{
		foreach (System.Web.UI.Control control in parent.Controls)
		{
			// The text comes from a ValueControl (null becomes ""), then from an ITextControl,
			// then from a Grid's ToString; any other control gives null and is skipped.
			string text = control is ValueControl ? ((ValueControl)control).Text ?? "" : control is System.Web.UI.ITextControl ? ((System.Web.UI.ITextControl)control).Text : control is Grid ? control.ToString() : null;
			if (control is DropDownBox && ((DropDownBox)control).Items.Count > 0)
				text += " (choices: " + string.Join(", ", ((DropDownBox)control).Items.Select(i => i.Text)) + ")";
			// An ID seen before is overwritten only by a control that is not behind a tab, so a
			// duplicate ID hidden on a tab does not mask the visible one.
			if (control.ID != null && text != null && (!values.ContainsKey(control.ID) || !Host.BehindTab(control)))
				values[control.ID] = control.Visible ? text : text + " (hidden)";
			// The walk is depth-first, so a child's entry can replace its parent's entry under the
			// same ID.
			Collect(control, values);
		}
	}

	private static void PrintChanges()
	{
		DataSet changes = Store.Data.GetChanges();
		if (changes == null)
			return;
		foreach (DataTable table in changes.Tables)
			foreach (DataRow row in table.Rows)
			{
				// A deleted row has no Current version, so its Original values are printed; null
				// columns are left out.
				DataRowVersion version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
				Console.WriteLine("  store " + table.TableName + " " + row.RowState.ToString().ToLower() + ": "
					+ string.Join(", ", table.Columns.Cast<DataColumn>().Where(c => !row.IsNull(c, version)).Select(c => c.ColumnName + "=" + row[c, version])));
			}
		// Accepting here means each step reports only the changes it made itself.
		Store.Data.AcceptChanges();
	}
}
