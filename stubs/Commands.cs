// Stands in for the Welririx platform, which these machines don't have: the commands an applet
// gives its page for the browser. The host keeps them on the page and prints them.
using System.Linq;
using Welririx.Core;

namespace Welririx.UI.Web
{
	public class Command
	{
		/// <summary>The command's values, as the module passed them.</summary>
		protected readonly object[] args;

		public Command(params object[] args) { this.args = args; }

		public override string ToString()
		{
			return GetType().Name + "(" + string.Join(", ", args.Select(Host.Show)) + ")";
		}

		/// <summary>What the browser does with the command to a control the page declares; most change nothing there.</summary>
		internal virtual void Apply(Welririx.UI.Web.Controls.Page page) { }

		/// <summary>The control that the command's next to last value names (a menu item, a button) takes its last value.</summary>
		protected void SetOnPage(Welririx.UI.Web.Controls.Page page, string attribute, bool negate)
		{
			System.Web.UI.WebControls.WebControl control = Host.Find(page, args[args.Length - 2] as string) as System.Web.UI.WebControls.WebControl;
			if (control != null)
				control.GetType().GetProperty(attribute).SetValue(control, (bool)args[args.Length - 1] != negate);
		}
	}

	public class CmdShowTab : Command
	{
		public CmdShowTab(string tabPane, string tabPage, bool show) : base(tabPane, tabPage, show) { }
		/// <summary>The pane's tab of that ID or title is shown or hidden.</summary>
		internal override void Apply(Welririx.UI.Web.Controls.Page page)
		{
			Welririx.UI.Web.Controls.TabPane pane = Host.Find(page, (string)args[0]) as Welririx.UI.Web.Controls.TabPane;
			foreach (Welririx.UI.Web.Controls.TabPage tab in pane == null ? Enumerable.Empty<Welririx.UI.Web.Controls.TabPage>() : pane.Pages.Where(p => p.ID == (string)args[1] || p.Title == (string)args[1]))
				tab.Visible = (bool)args[2];
		}
	}
	public class CmdSetCurrentTab : Command { public CmdSetCurrentTab(string tabPane, string tabPage) : base(tabPane, tabPage) { } }
	public class CmdFillTab : Command
	{
		public CmdFillTab(params object[] args) : base(args) { }
		/// <summary>Loads the tab's view (its child controls) into the current applet's page before the browser shows it.</summary>
		public Result PreloadChildControls() { return Host.Current.Preload(Host.Current.Applet, (string)args[1], (string)args[2]); }
	}
	public class CmdSetControlValue : Command { public CmdSetControlValue(string id, object value) : base(id, value) { } }
	public class CmdSetActionButtonAttribute : Command
	{
		public CmdSetActionButtonAttribute(params object[] args) : base(args) { }
		/// <summary>The action button's (button, ..., "enabled", "true"|"false") enabled attribute enables or disables it.</summary>
		internal override void Apply(Welririx.UI.Web.Controls.Page page)
		{
			System.Web.UI.WebControls.WebControl control = Host.Find(page, args[0] as string) as System.Web.UI.WebControls.WebControl;
			if (control != null && string.Equals(args[args.Length - 2] as string, "enabled", System.StringComparison.OrdinalIgnoreCase))
				control.Enabled = string.Equals(Converter.CastToString(args[args.Length - 1]), "true", System.StringComparison.OrdinalIgnoreCase);
		}
	}
	public class CmdSetActionButtonCommandsVisibility : Command
	{
		public CmdSetActionButtonCommandsVisibility(params object[] args) : base(args) { }
		/// <summary>The menu item (button, shown, item, shown) is shown or hidden.</summary>
		internal override void Apply(Welririx.UI.Web.Controls.Page page) { SetOnPage(page, "Visible", false); }
	}
	public class CmdSetInternalButtonDisabled : Command
	{
		public CmdSetInternalButtonDisabled(params object[] args) : base(args) { }
		/// <summary>The button ([bar,] button, disabled) is disabled or enabled.</summary>
		internal override void Apply(Welririx.UI.Web.Controls.Page page) { SetOnPage(page, "Enabled", true); }
	}
	public class CmdModifyGrid : Command { public CmdModifyGrid(string grid) : base(grid) { } }
	public class CmdSetFocus : Command { public CmdSetFocus(string id) : base(id) { } }
	public class CmdSetMapDrawerID : Command { public CmdSetMapDrawerID(string id, string key, object user) : base(id, key) { } }
	public class CmdSetGroupTitle : Command { public CmdSetGroupTitle(string id, string title) : base(id, title) { } }
	public class CmdRenderScript : Command { public CmdRenderScript(string script) : base(script) { } }
	public class CmdSwapView : Command { public CmdSwapView(params object[] args) : base(args) { } }
	public class CmdSwapAgencyView : Command { public CmdSwapAgencyView(params object[] args) : base(args) { } }

	public class CmdSetValidationMsg : Command
	{
		public CmdSetValidationMsg(string controlId, object message) : base(controlId, message) { ControlId = controlId; }
		public string ControlId { get; private set; }
		public bool FieldLevel { get; set; }
	}

	public class CmdShowMessageBox : Command
	{
		public enum MessageBoxType { Info, Warning, WARNING = Warning, Critical, Question, YesNo }
		public enum MessageBoxButton { Ok, OkCancel, Yes, No }
		public CmdShowMessageBox(params object[] args) : base(args) { }
	}
}

namespace Welririx.UI.Web.Controls
{
	public class CmdSetControlAttribute : Command
	{
		public CmdSetControlAttribute(string id, string attribute, object value) : base(id, attribute, value) { }
		/// <summary>The control's attribute (Visible, Required, enabled, checked) takes the value ("true"|"false" as a bool).</summary>
		internal override void Apply(Page page) { VisualApplet.SetAttribute(Host.Find(page, (string)args[0]), (string)args[1], args[2]); }
	}
	public class CmdRemoveDropDownSelection : Command { public CmdRemoveDropDownSelection(string id, string item) : base(id, item) { } }
}
