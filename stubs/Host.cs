// Stands in for the Welririx platform, which these machines don't have: the web shell of one user
// session. It creates applets by moniker and runs their lifecycle, builds the views they ask for
// from their code-behind classes (one control per declared control field), routes the user's
// actions, and records what happened for the shell to print.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Emit = System.Reflection.Emit;
using Welririx.Core;
using Welririx.Security;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	public class Host
	{
		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		private static readonly Assembly Module = typeof(Host).Assembly;

		public static Host Current { get; private set; }

		public readonly WelririxUser User = new WelririxUser("ceofficer");
		public readonly Hashtable Session = new Hashtable();
		public readonly List<VisualApplet> Applets = new List<VisualApplet>();
		public readonly List<string> Output = new List<string>();

		public Host()
		{
			Current = this;
			Welririx.Core.Business.Store.Reset();
		}

		/// <summary>The applet the user is working in: the last one opened and not closed.</summary>
		public VisualApplet Applet { get { return Applets.LastOrDefault(); } }

		public Result Print(string line)
		{
			Output.Add(line);
			return Result.Success;
		}

		/// <summary>Calls a public method of an applet with the arguments that fit it.</summary>
		public Result Call(VisualApplet applet, string method, object[] args)
		{
			return Invoke(applet, method, args) as Result ?? Result.Success;
		}

		/// <summary>Opens a page as a browser would: builds it and opens the applet that it names.</summary>
		public VisualApplet OpenPage(string path)
		{
			System.Web.UI.Control view = BuildView(path);
			string moniker = (view as Page)?.Applet;
			Print("page " + path + " (" + view.GetType().Name + ") names applet " + (moniker ?? "none"));
			return moniker == null ? null : OpenApplet(moniker, null, null, new object[0]);
		}

		/// <summary>Opens an applet as another part of the product would (the CRM part opening the lookup in
		/// its link mode): as the child of a plain stand-in opener, which prints what the child closes with.</summary>
		public VisualApplet OpenChild(string moniker, object[] args)
		{
			StandInChildApplet opener = new StandInChildApplet { Moniker = "opener", Host = this };
			Applets.Add(opener);
			return OpenApplet(moniker, opener, values => Print("the opener received (" + string.Join(", ", values.Select(Show)) + ")"), args);
		}

		/// <summary>Creates an applet by moniker (the short class name is enough) and runs its start:
		/// SetDefaultValues, the InitView that fits the arguments, RetrieveStateSettings, its view and InitialLoad.</summary>
		public VisualApplet OpenApplet(string moniker, VisualApplet parent, EventDelegate callback, object[] args)
		{
			Type type = Module.GetType(moniker) ?? Module.GetTypes().FirstOrDefault(t => t.Name == moniker && typeof(VisualApplet).IsAssignableFrom(t));
			if (type != null && typeof(StandInChildApplet).IsAssignableFrom(type))
				type = null;
			VisualApplet applet = type == null ? new StandInChildApplet { Moniker = moniker } : (VisualApplet)Activator.CreateInstance(type);
			applet.Host = this;
			applet.Parent = parent;
			applet.Callback = callback;
			applet.VContext.SourceID = parent == null ? null : parent.VContext.SourceID;
			Applets.Add(applet);
			Print("opened " + (type == null ? "plain stand-in child " + moniker + " (not in this build)" : type.FullName)
				+ "(" + string.Join(", ", args.Select(Show)) + ")");
			if (type == null)
				return applet;
			Report(applet.RunSetDefaultValues(), "SetDefaultValues");
			bool hasInitView = type.GetMethods().Any(m => m.Name == "InitView" && Fit(m.GetParameters(), args, true) != null);
			Report((Result)Invoke(applet, hasInitView ? "InitView" : "InitViewEx", args), "InitView");
			Report(applet.RunRetrieveStateSettings(), "RetrieveStateSettings");
			if (applet is ContainedVisualApplet && applet.Page == null && applet.PendingView == null)
				applet.Page = new Page { ID = "tab page of " + moniker };
			Refresh(applet);
			return applet;
		}

		/// <summary>Presses a button, menu item or tab of the current applet: calls its public method of that name
		/// (a tab's then raises its select event, where its markup names one);
		/// the source is the control the action comes from (a picker's box), where the user names one; a grid's edit
		/// names a row that the grid shows.</summary>
		public object Do(string method, object[] args, string source = null)
		{
			VisualApplet applet = Applet;
			if (applet == null)
				throw new InvalidOperationException("no applet is open");
			VisualApplet target = Pressable(applet, method) ? applet
				: applet.ChildDelegates.Select(d => d.Applet).FirstOrDefault(c => c != null && Pressable(c, method));
			if (target == null && ShowLoadedTab(applet, method))
				return Result.Success;
			if (target == null)
				throw new ArgumentException("The current view has no button " + method);
			Refuse(applet, target, method, source);
			Grid edited = args.Length == 0 ? null : Controls(applet.Page).OfType<Grid>().FirstOrDefault(g => g.EditRule == method);
			if (edited != null && edited.State.Row(args[0]) == null)
				throw new ArgumentException(edited.ID + " shows no row " + args[0] + " to edit");
			if (source != null)
				applet.VContext.SourceID = source;
			List<Grid> posted = Controls(applet.Page).OfType<Grid>().ToList();
			// a pressed tab is shown; while the tab shown names a leave rule, it is asked of that rule (the sites tab's
			// validation), which shows it or not
			TabPage pressed = Controls(applet.Page).OfType<TabPage>().FirstOrDefault(p => p.Method == method && p.Parent is TabPane && ((TabPane)p.Parent).Current != p);
			TabPage left = pressed == null || ((TabPane)pressed.Parent).Current.LeaveRule == null ? null : ((TabPane)pressed.Parent).Current;
			if (pressed != null && left == null)
				((TabPane)pressed.Parent).Current = pressed;
			Dictionary<TabPane, TabPage> shown = Controls(applet.Page).OfType<TabPane>().ToDictionary(p => p, p => p.Current);
			object result = left != null ? Invoke(applet, left.LeaveRule, new object[] { pressed.ID }) : Invoke(target, method, args);
			Posted(posted);
			if (result is Result)
				Report((Result)result, left != null ? left.LeaveRule : method);
			TabPage tab = left != null ? null : Controls(applet.Page).OfType<TabPage>().FirstOrDefault(p => p.Method == method && p.SelectRule != null && Pressable(target, p.SelectRule));
			if (tab != null && !(result is Result && ((Result)result).HasFailed))
				Report((Result)Invoke(target, tab.SelectRule, new object[0]), tab.SelectRule);
			// a tab that the applet itself made current (the next tab after the sites tab's validation) is selected
			// in the browser as a pressed one: filled by its rule when empty, then its select event runs
			List<TabPane> switched = shown.Keys.Where(p => p.Current != shown[p] && p.Current != tab && Applet == applet).ToList();
			foreach (TabPane pane in switched.Where(p => p.Current.Controls.Count > 0 && p.Current.SelectRule != null && Pressable(applet, p.Current.SelectRule)).ToList())
				Report((Result)Invoke(applet, pane.Current.SelectRule, new object[0]), pane.Current.SelectRule);
			LoadCurrentTabs(applet, switched);
			Refresh(applet);
			return result;
		}

		/// <summary>A tab whose rule the applet (and its children) lack and whose content is loaded (the applet
		/// fills it itself) is shown again, with its content; the caller has found no such rule.</summary>
		private bool ShowLoadedTab(VisualApplet applet, string method)
		{
			TabPage page = Controls(applet.Page).OfType<TabPage>().FirstOrDefault(p => p.Method == method && p.Controls.Count > 0 && p.Parent is TabPane);
			if (page == null)
				return false;
			((TabPane)page.Parent).Current = page;
			Refresh(applet);
			Print("tab " + page.ID + " shown: " + string.Join("; ", Controls(page).Where(c => c is Grid ? ((Grid)c).State.Rows.Count > 0 : c is ValueControl && !string.IsNullOrEmpty(((ValueControl)c).Text))
				.Select(c => c.ID + " = " + (c is Grid ? c.ToString() : ((ValueControl)c).Text))));
			return true;
		}

		/// <summary>Deletes a row of a grid of the current view, as the user does in the browser: the grid's
		/// delete rule runs, where it names one; else a viewer gets the post of the grid (DeleteGridRows);
		/// else the deletion goes with the next button's post. A row the grid doesn't show, or a hidden grid's, can't be deleted.</summary>
		public void DeleteRow(string gridId, string key)
		{
			Grid grid = (Grid)Find(Applet.Page, gridId);
			RefuseUnusable(grid, "delete");
			if (grid.State.Row(key) == null)
			{
				Print(gridId + " has no row " + key);
				return;
			}
			grid.State.DeleteRow(key);
			if (grid.DeleteRule != null)
				Report((Result)Invoke(Applet, grid.DeleteRule, new object[0]), grid.DeleteRule);
			else if (Applet is InfoViewerApplet)
				Report(((InfoViewerApplet)Applet).PostDeletedRows(grid.State), "DeleteGridRows");
			if (grid.DeleteRule != null || Applet is InfoViewerApplet)
				Posted(new[] { grid });
			Refresh(Applet);
		}

		/// <summary>A post is done: the rows deleted in its grids went with it; the next post carries its own.</summary>
		private static void Posted(IEnumerable<Grid> grids)
		{
			foreach (Grid grid in grids)
				grid.State.DeletedKeys.Clear();
		}

		/// <summary>Closes an applet: returns to its parent and calls the callback (or the parent's method
		/// that the first value names) with the values it closes with.</summary>
		public Result Close(VisualApplet applet, object[] values)
		{
			if (!Applets.Contains(applet))
				return Result.Success;
			if (applet.Windows.Count > 0)
			{
				applet.Page = applet.Windows.Pop();
				Print("closed window, back to " + applet.Page.ID);
				if (values.Length > 0 && values[0] is string && Pressable(applet, (string)values[0]))
					Report((Result)Invoke(applet, (string)values[0], values.Skip(1).ToArray()), (string)values[0]);
				return Result.Success;
			}
			VisualApplet parent = applet.Parent;
			// a modal applet closing to one of its own methods (the status box's check status) runs it as it goes
			if (applet.Callback == null && values.Length > 0 && values[0] is string && Pressable(applet, (string)values[0]) && (parent == null || !Pressable(parent, (string)values[0])))
				Report((Result)Invoke(applet, (string)values[0], values.Skip(1).ToArray()), (string)values[0]);
			applet.RunCleanUp();
			Applets.Remove(applet);
			Print("closed " + Name(applet) + "(" + string.Join(", ", values.Select(Show)) + ")");
			if (parent == null)
				return Result.Success;
			if (applet.Callback != null)
				Report(applet.Callback(values), "callback");
			else if (values.Length > 0 && values[0] is string && Pressable(parent, (string)values[0]))
				Report((Result)Invoke(parent, (string)values[0], values.Skip(1).ToArray()), (string)values[0]);
			Refresh(parent);
			return Result.Success;
		}

		/// <summary>Types into a control of the current view.</summary>
		public void SetControl(string id, string value)
		{
			System.Web.UI.Control control = Find(Applet.Page, id);
			if (control == null)
				throw new ArgumentException("No control " + id + " on the current view");
			RefuseUnusable(control);
			DropDownBox box = control as DropDownBox;
			DropDownItem choice = box == null ? null : box.Items.FirstOrDefault(i => string.Equals(Converter.CastToString(i.Value), value, StringComparison.OrdinalIgnoreCase) || string.Equals(i.Text, value, StringComparison.OrdinalIgnoreCase));
			if (box != null && box.Items.Count > 0 && !string.IsNullOrEmpty(value) && choice == null)
				throw new ArgumentException(id + " offers no choice " + value + " (a browser posts only a choice the drop-down offers)");
			value = choice != null && choice.Value != null ? Converter.CastToString(choice.Value) : value;
			SetValue(control, value);
			Applet.VContext.SourceID = id;
			Report(Applet.Post(control, control is CheckBox ? ValueOf(control) : value), "set");
			(control as ValueControl)?.RaiseTextChanged();
		}

		/// <summary>Shows the view that the applet asked for, if any, and loads it.</summary>
		private void Refresh(VisualApplet applet)
		{
			if (applet.PendingView == null && Applets.Contains(applet) && applet.Page != null)
				Bind(applet, applet.Page);
			if (applet.PendingView == null || !Applets.Contains(applet))
				return;
			string path = applet.PendingView;
			applet.PendingView = null;
			System.Web.UI.Control view = BuildView(path);
			applet.Page = view as Page ?? HostPage(applet, view);
			applet.Page.ViewPage = Path.GetFileName(path);
			Print("view " + path + " (" + view.ID + ")");
			Load(applet, view);
			Report(applet.RunInitialLoad(), "InitialLoad");
			Bind(applet, applet.Page, true);
			LoadCurrentTabs(applet, Controls(applet.Page).OfType<TabPane>());
			Restore(applet, applet.Page);
		}

		/// <summary>The view each container of an applet's views was given last, by container ID.</summary>
		private readonly Dictionary<VisualApplet, Dictionary<string, string>> swapped = new Dictionary<VisualApplet, Dictionary<string, string>>();

		/// <summary>A view shown again (the start page after going back a page) holds what its containers held
		/// before, where its load left them empty: the applet's child that lives there, else the view swapped in.</summary>
		private void Restore(VisualApplet applet, System.Web.UI.Control view)
		{
			Dictionary<string, string> swaps;
			foreach (UserControlContainer container in Controls(view).OfType<UserControlContainer>().Where(c => c.Controls.Count == 0).ToList())
			{
				VisualDelegate child = applet.ChildDelegates.LastOrDefault(d => d.ContainerID == container.ID && d.Applet != null);
				if (child != null)
					applet.AddChildAppletEx(null, child.Moniker, child.ContainerID, child.Bind, false);
				else if (swapped.TryGetValue(applet, out swaps) && swaps.ContainsKey(container.ID))
					ShowIn(applet, container.ID, swaps[container.ID]);
			}
		}

		/// <summary>The browser asks for the tab each pane shows: a current tab with no content yet is filled by its
		/// rule, then raises the tab's select event where its markup names one.</summary>
		private void LoadCurrentTabs(VisualApplet applet, IEnumerable<TabPane> panes)
		{
			foreach (TabPane pane in panes.Where(p => p.Current != null && p.Current.Method != null && p.Current.Controls.Count == 0 && Pressable(applet, p.Current.Method)).ToList())
			{
				Report((Result)Invoke(applet, pane.Current.Method, Pressable(applet, pane.Current.Method, 0) ? new object[0] : new object[] { pane.Current.ID }), pane.Current.Method);
				if (pane.Current.SelectRule != null)
					Report((Result)Invoke(applet, pane.Current.SelectRule, new object[0]), pane.Current.SelectRule);
			}
		}

		/// <summary>The page that holds a user-control view, in its form (a search's page is a CustomSearch).</summary>
		private static Page HostPage(VisualApplet applet, System.Web.UI.Control view)
		{
			Page page = applet is Welririx.Search.SearchApplet ? new CustomSearch() : new Page();
			page.ID = view.ID;
			System.Web.UI.HtmlControls.HtmlForm form = new System.Web.UI.HtmlControls.HtmlForm { ID = "Form1" };
			page.Controls.Add(form);
			form.Controls.Add(view);
			return page;
		}

		/// <summary>Creates a page or view by its file name as its code-behind class (a subclass of it, as
		/// ASP.NET compiles from the markup, where the class is abstract), with one stand-in control for each
		/// control field it declares and each control its markup declares, and runs its OnInit and Load.</summary>
		public System.Web.UI.Control BuildView(string path)
		{
			string name = Path.GetFileNameWithoutExtension(path.Split('?')[0]);
			Type type = Module.GetTypes().FirstOrDefault(t => t.Name == name && typeof(System.Web.UI.Control).IsAssignableFrom(t)) ?? typeof(Page);
			System.Web.UI.Control view = (System.Web.UI.Control)Activator.CreateInstance(type.IsAbstract ? Concrete(type) : type);
			view.ID = name;
			for (Type t = type; t != typeof(Page) && t != typeof(System.Web.UI.UserControl); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(Members | BindingFlags.DeclaredOnly))
				{
					Type fieldType = field.FieldType;
					if (!typeof(System.Web.UI.Control).IsAssignableFrom(fieldType) || fieldType.IsAbstract || fieldType.GetConstructor(Type.EmptyTypes) == null)
						continue;
					System.Web.UI.Control control = (System.Web.UI.Control)Activator.CreateInstance(fieldType);
					control.ID = field.Name;
					view.Controls.Add(control);
					field.SetValue(view, control);
				}
			}
			ReadMarkup(view, name);
			typeof(System.Web.UI.Control).GetMethod("OnInit", Members).Invoke(view, new object[] { EventArgs.Empty });
			typeof(System.Web.UI.Control).GetMethod("OnLoad", Members).Invoke(view, new object[] { EventArgs.Empty });
			return view;
		}

		private static Type Concrete(Type type)
		{
			System.Reflection.Emit.AssemblyBuilder views = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Views"), System.Reflection.Emit.AssemblyBuilderAccess.Run);
			return views.DefineDynamicModule("Views").DefineType(type.Name + "_ascx", TypeAttributes.Public, type).CreateType();
		}

		/// <summary>Reads the view's markup (views/NAME.ascx or .aspx beside the assembly), where there is one:
		/// each control tag gives the control of that ID its bind path, or adds it; grid columns join their grid,
		/// a drop-down's items its choices.</summary>
		private static void ReadMarkup(System.Web.UI.Control view, string name)
		{
			string folder = Path.Combine(Path.GetDirectoryName(new Uri(Module.CodeBase).LocalPath), "views");
			string file = new[] { ".ascx", ".aspx" }.Select(e => Path.Combine(folder, name + e)).FirstOrDefault(File.Exists);
			if (file == null)
				return;
			Grid grid = null;
			TabPane pane = null;
			DropDownBox box = null;
			foreach (System.Text.RegularExpressions.Match tag in System.Text.RegularExpressions.Regex.Matches(File.ReadAllText(file), @"<(/?)wx:(\w+)([^>]*)>"))
			{
				if (tag.Groups[1].Value == "/")
				{
					grid = tag.Groups[2].Value == "Grid" ? null : grid;
					pane = tag.Groups[2].Value == "TabPane" ? null : pane;
					box = tag.Groups[2].Value == "DropDownBox" ? null : box;
					continue;
				}
				// Only double-quoted attribute values are read here, while ASP.NET markup also
				// accepts single quotes. An attribute written with single quotes is silently
				// skipped.
				Dictionary<string, string> attributes = System.Text.RegularExpressions.Regex.Matches(tag.Groups[3].Value, "(\\w+)=\"([^\"]*)\"").Cast<System.Text.RegularExpressions.Match>()
					.ToDictionary(a => a.Groups[1].Value, a => a.Groups[2].Value, StringComparer.OrdinalIgnoreCase);
				// A tag without an id attribute throws here, while ASP.NET lets a control in
				// markup go without an ID.
				string id = attributes["id"];
				System.Web.UI.Control control = FindExact(view, id);
				if (control == null)
				{
					control = (System.Web.UI.Control)Activator.CreateInstance(Module.GetType("Welririx.UI.Web.Controls." + tag.Groups[2].Value) ?? typeof(ValueControl));
					control.ID = id;
					if (control is DropDownItem && box != null)
						box.AddItem((DropDownItem)control);
					else
						view.Controls.Add(control);
				}
				else if (control is DropDownItem && box != null)
				{
					// an item that the code-behind declares is a choice of its box all the same
					control.Parent.Controls.Remove(control);
					box.AddItem((DropDownItem)control);
				}
				foreach (KeyValuePair<string, string> attribute in attributes)
				{
					// Property names are looked up case-sensitively here, so an attribute spelled
					// "bind" sets no Bind. ASP.NET's parser matches attribute names to properties
					// ignoring case.
					PropertyInfo property = control.GetType().GetProperty(attribute.Key);
					if (property != null && property.CanWrite && attribute.Key != "ID")
						property.SetValue(control, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, attribute.Value) : Convert.ChangeType(attribute.Value, property.PropertyType));
				}
				if (control is GridColumn && grid != null)
					grid.Columns.Add((GridColumn)control);
				if (control is TabPage && pane != null)
					pane.Pages.Add((TabPage)control);
				if (control is TabPane && !tag.Groups[3].Value.TrimEnd().EndsWith("/"))
					pane = (TabPane)control;
				if (control is Grid && !tag.Groups[3].Value.TrimEnd().EndsWith("/"))
					grid = (Grid)control;
				if (control is DropDownBox && !tag.Groups[3].Value.TrimEnd().EndsWith("/"))
					box = (DropDownBox)control;
			}
		}

		/// <summary>A contained child is done: the applet of the view goes on ("Continue"), the child its source.</summary>
		internal Result ContinueParent(VisualApplet child)
		{
			VisualApplet parent = child.Parent;
			if (parent == null || !Pressable(parent, "Continue"))
				return Result.Success;
			parent.VContext.SourceID = parent.ChildDelegates.First(d => d.Applet == child).AppletID;
			return Call(parent, "Continue", new object[0]);
		}

		/// <summary>Creates a child applet of this assembly inside a container of its parent's view: its
		/// start runs as a top applet's does, and its view shows in the container.</summary>
		internal VisualApplet Contain(VisualApplet parent, string moniker, string containerId, object key)
		{
			Type type = Module.GetType(moniker);
			if (type == null || type.IsAbstract || Find(parent.Page, containerId) == null)
				return null;
			VisualApplet child = (VisualApplet)Activator.CreateInstance(type);
			child.Host = this;
			child.Parent = parent;
			Report(child.RunSetDefaultValues(), "SetDefaultValues");
			Report((Result)Invoke(child, "InitView", key == null ? new object[0] : new[] { key }), "InitView");
			if (child.PendingView != null)
			{
				System.Web.UI.Control view = BuildView(child.PendingView);
				child.PendingView = null;
				Find(parent.Page, containerId).Controls.Add(view);
				child.Page = parent.Page;
				Report(child.RunInitialLoad(), "InitialLoad");
			}
			return child;
		}

		/// <summary>Finds a control by ID anywhere under a view, the one shown last where views repeat an ID
		/// (a tab's grid over the page's own, the current tab's over one behind it); a decorated ID ("_ctl0_SearchEdit_EBCaseType")
		/// finds the control of its last part, as the host does not decorate; a control whose ID carries a
		/// prefix ("SearchEdit_ebCity") is found by its own part too.</summary>
		public static System.Web.UI.Control Find(System.Web.UI.Control root, string id)
		{
			return FindExact(root, id) ?? (id != null && id.Contains("_") ? FindExact(root, id.Substring(id.LastIndexOf('_') + 1)) : null)
				?? ShownLast(Controls(root).Where(c => c.ID.EndsWith("_" + id)));
		}

		private static System.Web.UI.Control FindExact(System.Web.UI.Control root, string id)
		{
			if (root == null)
				return null;
			return ShownLast(Controls(root).Where(c => c.ID == id));
		}

		/// <summary>The last of the controls, one that the user sees over one on a tab page not shown (where views repeat an ID).</summary>
		public static System.Web.UI.Control ShownLast(IEnumerable<System.Web.UI.Control> controls)
		{
			return controls.OrderBy(c => !BehindTab(c)).LastOrDefault();
		}

		/// <summary>Fills a tab of the page the applet sits in (a container of that ID, added where the page has none).</summary>
		internal Result Preload(VisualApplet applet, string tabId, string path)
		{
			if (Find(applet.Page, tabId) == null)
				applet.Page.Controls.Add(new UserControlContainer { ID = tabId });
			return ShowIn(applet, tabId, path);
		}

		/// <summary>Shows a view inside a container (or tab page) of the applet's view and loads it.</summary>
		internal Result ShowIn(VisualApplet applet, string containerId, string path)
		{
			System.Web.UI.Control container = Find(applet.Page, containerId);
			if (container == null)
				return Result.NoDataFound;
			// the tabs with content that the view shown there was on: shown again, as the browser posts them
			Dictionary<string, string> shown = Controls(container).OfType<TabPane>().Where(p => p.Current != null && p.Current.Controls.Count > 0).ToDictionary(p => p.ID, p => p.Current.ID);
			container.Controls.Clear();
			System.Web.UI.Control view = BuildView(path);
			container.Controls.Add(view);
			Print("view " + path + " in " + containerId);
			if (container is UserControlContainer)
			{
				if (!swapped.ContainsKey(applet))
					swapped[applet] = new Dictionary<string, string>();
				swapped[applet][containerId] = path;
			}
			Load(applet, view);
			Result result = applet.RunInitialLoad(containerId);
			List<TabPane> panes = Controls(view).OfType<TabPane>().ToList();
			foreach (TabPane pane in panes.Where(p => shown.ContainsKey(p.ID)))
				pane.Current = pane.Pages.FirstOrDefault(p => p.ID == shown[pane.ID]) ?? pane.Current;
			LoadCurrentTabs(applet, panes);
			Restore(applet, view);
			return result;
		}

		/// <summary>Loads a view the applet shows: its bound controls show the values of the applet's
		/// components, and its containers that name an applet hold that child applet.</summary>
		private static void Load(VisualApplet applet, System.Web.UI.Control view)
		{
			Bind(applet, view);
			foreach (UserControlContainer container in Controls(view).OfType<UserControlContainer>().Where(c => c.AppletMoniker != null).ToList())
				applet.AddChildAppletEx(null, container.AppletMoniker, container.ID, container.Bind, false, false);
		}

		/// <summary>Shows the values of the applet's components in the bound controls and grids, as each
		/// response to the browser does; after a view's load, an empty value leaves what the load put in a box.</summary>
		internal static void Bind(VisualApplet applet, System.Web.UI.Control view, bool afterLoad = false)
		{
			foreach (ValueControl box in Controls(view).OfType<ValueControl>().Where(c => c.Bind != null && applet.CompList.GetByID(c.Bind.Split('.')[0]) != null))
			{
				object value = Welririx.Search.SearchApplet.ValueAt(applet.CompList.GetByID(box.Bind.Split('.')[0]), box.Bind.Split('.').Skip(1));
				if (value != null && !(value is int && (int)value <= 1) && !(value is DateTime && (DateTime)value == DateTime.MinValue) && !(afterLoad && "".Equals(value)))
					SetValue(box, value);
			}
			foreach (Grid grid in Controls(view).OfType<Grid>().Where(g => g.Bind != null && applet.CompList.GetByID(g.Bind.Split('.')[0]) != null))
			{
				Grid bound = grid;
				bound.State.Rebind = () => bound.ListTable(Welririx.Search.SearchApplet.ValueAt(applet.CompList.GetByID(bound.Bind.Split('.')[0]), bound.Bind.Split('.').Skip(1), true) as IEnumerable);
				bound.State.Write = (row, cell) => applet.Host.Report(applet.Post(bound, row, cell), "update");
				bound.State.Refresh(true);
			}
			foreach (VisualDelegate child in applet.ChildDelegates.Where(d => d.Applet != null && d.Bind != null).ToList())
				child.Applet.ShowBound();
		}

		/// <summary>Every control with an ID under a view.</summary>
		public static IEnumerable<System.Web.UI.Control> Controls(System.Web.UI.Control root)
		{
			if (root == null)
				yield break;
			foreach (System.Web.UI.Control child in root.Controls)
			{
				if (child.ID != null)
					yield return child;
				foreach (System.Web.UI.Control grandChild in Controls(child))
					yield return grandChild;
			}
		}

		/// <summary>The value an applet reads from a control: a grid's state, a check box's bool, a number box's
		/// number (0 when empty), a value set by the applet, else the text.</summary>
		public static object ValueOf(System.Web.UI.Control control)
		{
			if (control is Grid)
				return ((Grid)control).State;
			if (control is TabPane)
				return ((TabPane)control).Current == null ? null : ((TabPane)control).Current.Title ?? ((TabPane)control).Current.ID;
			if (control is CheckBox)
				return ((CheckBox)control).Checked;
			ValueControl valueControl = control as ValueControl;
			int number;
			if (valueControl != null && valueControl.DataType == DataType.Number && (int.TryParse(valueControl.Text, out number) || string.IsNullOrWhiteSpace(valueControl.Text)))
				return number;
			if (valueControl != null)
				return valueControl.Value != null && !(valueControl.Value is string) && valueControl.Text == Show(valueControl.Value) ? valueControl.Value : valueControl.Text ?? "";
			return control is System.Web.UI.ITextControl ? ((System.Web.UI.ITextControl)control).Text : null;
		}

		/// <summary>Puts a value into a control; the text shows it.</summary>
		public static void SetValue(System.Web.UI.Control control, object value)
		{
			ValueControl valueControl = control as ValueControl;
			if (valueControl != null)
				valueControl.Value = value;
			else if (control is System.Web.UI.ITextControl)
				((System.Web.UI.ITextControl)control).Text = Converter.CastToString(value);
		}

		/// <summary>Whether the applet has a public method of that name that a user can press (a property's
		/// accessor is none, nor a service of the framework's applet base, such as SaveStateValue), of any
		/// overload (or of that many parameters).</summary>
		private static bool Pressable(object target, string method, int parameters = -1)
		{
			return target.GetType().GetMethods().Any(m => m.Name == method && !m.IsSpecialName && !m.DeclaringType.IsAssignableFrom(typeof(VisualApplet))
				&& (parameters < 0 || m.GetParameters().Length == parameters));
		}

		/// <summary>Whether a control stands on a tab page that its pane does not show (a tab behind the current one).</summary>
		public static bool BehindTab(System.Web.UI.Control control)
		{
			for (System.Web.UI.Control c = control; c != null; c = c.Parent)
				if (c is TabPage && c.Parent is TabPane && ((TabPane)c.Parent).Current != c)
					return true;
			return false;
		}

		/// <summary>Why the user can't use a control (null when they can): a browser shows no hidden control, nor one
		/// on a tab page that its pane does not show, and posts nothing from a disabled one.</summary>
		public static string Refusal(System.Web.UI.Control control)
		{
			if (!control.Visible)
				return control.ID + " is hidden (a browser posts only the controls it shows)";
			if (BehindTab(control))
				return control.ID + " stands on a tab page that is not shown (a browser shows only the current tab page)";
			if (control is System.Web.UI.WebControls.WebControl && !((System.Web.UI.WebControls.WebControl)control).Enabled)
				return control.ID + " is disabled (a browser posts only the controls the user can change)";
			return null;
		}

		/// <summary>Why the user can't use the control (see Refusal), or a grid's rows for the action (see RowRefusal).</summary>
		private static string Refusal(System.Web.UI.Control control, string rowAction)
		{
			return rowAction != null && control is Grid ? RowRefusal((Grid)control, rowAction) : Refusal(control);
		}

		/// <summary>Refuses the step when the user can't use the control (see Refusal), or a grid's rows for the action (see RowRefusal).</summary>
		public static void RefuseUnusable(System.Web.UI.Control control, string rowAction = null)
		{
			string refusal = Refusal(control, rowAction);
			if (refusal != null)
				throw new ArgumentException(refusal);
		}

		/// <summary>Why the user can't act on a grid's rows (null when they can): the grid is unusable (see Refusal), or the
		/// action ("add", "edit", "delete", or the method the markup names for one) is one its code turned off (CanAdd, CanEdit, CanDelete), or a row's zoom with no row selected.</summary>
		public static string RowRefusal(Grid grid, string action)
		{
			string off = !grid.CanAdd && (action == "add" || action == grid.AddRule) ? "add" : !grid.CanEdit && (action == "edit" || action == grid.EditRule) ? "edit"
				: !grid.CanDelete && (action == "delete" || action == grid.DeleteRule) ? "delete" : null;
			return Refusal(grid) ?? (off != null ? grid.ID + " can't " + off + " rows (its code turned that off)"
				: grid.State.SelectedRows.Count == 0 && grid.Columns.Any(c => c.ZoomDelegate == action) ? action + " is the zoom of a row of " + grid.ID + ", and no row is selected" : null);
		}

		/// <summary>The attributes by which a view names the applet's method that a control runs (a column's zoom runs from its grid).</summary>
		private static readonly string[] Rules = { "DeleteRule", "SelectRule", "AddRule", "EditRule", "ZoomDelegate", "Rule" };

		/// <summary>The box the user answers now: the callback of the message box open (null when none is).</summary>
		internal EventDelegate Prompt;

		/// <summary>Refuses what the user can't press: a message box's answer while no box of it is open, a method that
		/// the view names only as the action of controls hidden, disabled or on a tab not shown, a hidden tab's rule, an event whose source is such a control.</summary>
		private void Refuse(VisualApplet applet, VisualApplet target, string method, string source)
		{
			if (Answers.Value.Contains(method) && (Prompt == null || Prompt.Target != target || Prompt.Method.Name != method))
				throw new ArgumentException(method + " answers a message box, and no prompt is open" + (Prompt == null ? "" : " for it (the open one is answered by " + Prompt.Method.Name + ")"));
			if (Answers.Value.Contains(method))
				Prompt = null;
			List<System.Web.UI.Control> runners = Controls(applet.Page).Where(c => Rules.Any(r => method.Equals(c.GetType().GetProperty(r)?.GetValue(c))))
				.Select(c => c is GridColumn ? Controls(applet.Page).OfType<Grid>().FirstOrDefault(g => g.Columns.Contains(c)) ?? c : c).ToList();
			// a contained child's own button stands in its view, in the container that holds it (the contact control's select)
			System.Web.UI.Control holder = target == applet ? null : Find(applet.Page, applet.ChildDelegates.First(d => d.Applet == target).ContainerID);
			if (runners.Count == 0 && holder != null)
				runners.Add(holder);
			if (runners.Count > 0 && runners.All(c => Refusal(c, method) != null))
				throw new ArgumentException(method + " runs from no control the user can press: " + Refusal(runners[0], method));
			List<TabPage> tabs = Controls(applet.Page).OfType<TabPage>().Where(p => p.Method == method).ToList();
			if (tabs.Count > 0 && tabs.All(p => !p.Visible))
				throw new ArgumentException(method + " is the rule of a tab the page hides (" + tabs[0].ID + ")");
			if (runners.Count == 0 && Buttons.Value.Contains(method) && tabs.Count == 0)
				throw new ArgumentException(method + " is a button, grid action or tab of another page (a prompt's answer, a window's OK), and that page is not open");
			System.Web.UI.Control from = source == null ? null : Find(applet.Page, source);
			if (from != null)
				RefuseUnusable(from);
		}

		/// <summary>The methods that a view's buttons, grids, zooms and tabs run (their markup's Rules and a tab's Method), on whichever view they stand.</summary>
		private static readonly Lazy<HashSet<string>> Buttons = new Lazy<HashSet<string>>(() => new HashSet<string>(
			Directory.GetFiles(Path.Combine(Path.GetDirectoryName(new Uri(Module.CodeBase).LocalPath), "views")).SelectMany(f =>
				System.Text.RegularExpressions.Regex.Matches(File.ReadAllText(f), @"\s(?:" + string.Join("|", Rules) + @"|Method)=""(\w+)""").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value))));

		/// <summary>The methods that the module hands to OpenMessageBox as the box's answer, read from its code (the
		/// method's ldftn, then a call of an OpenMessageBox that takes the callback).</summary>
		private static readonly Lazy<HashSet<string>> Answers = new Lazy<HashSet<string>>(() =>
		{
			Dictionary<short, Emit.OpCode> codes = typeof(Emit.OpCodes).GetFields().Select(f => (Emit.OpCode)f.GetValue(null)).ToDictionary(o => o.Value);
			HashSet<string> answers = new HashSet<string>();
			foreach (MethodBase method in Module.GetTypes().Where(t => t.Namespace == "Welririx.CDR.CodeEnforcement").SelectMany(t => t.GetMethods(Members | BindingFlags.DeclaredOnly).Cast<MethodBase>().Concat(t.GetConstructors(Members))))
			{
				byte[] il = method.GetMethodBody()?.GetILAsByteArray() ?? new byte[0];
				string handed = null;
				for (int i = 0; i < il.Length;)
				{
					Emit.OpCode code = codes[il[i] == 0xFE ? unchecked((short)(0xFE00 | il[i + 1])) : il[i]];
					i += code.Size;
					bool takes = code == Emit.OpCodes.Ldftn || code == Emit.OpCodes.Ldvirtftn;
					if (takes || code == Emit.OpCodes.Call || code == Emit.OpCodes.Callvirt)
					{
						MethodBase called = Module.ManifestModule.ResolveMethod(BitConverter.ToInt32(il, i), method.DeclaringType.GetGenericArguments(), method.IsGenericMethod ? method.GetGenericArguments() : null);
						if (called.Name == "OpenMessageBox" && handed != null && called.GetParameters().Any(p => p.ParameterType == typeof(EventDelegate)))
							answers.Add(handed);
						handed = takes ? called.Name : null;
					}
					Emit.OperandType operand = code.OperandType;
					i += operand == Emit.OperandType.InlineNone ? 0 : operand == Emit.OperandType.InlineVar ? 2 : operand == Emit.OperandType.InlineI8 || operand == Emit.OperandType.InlineR ? 8
						: operand == Emit.OperandType.ShortInlineBrTarget || operand == Emit.OperandType.ShortInlineI || operand == Emit.OperandType.ShortInlineVar ? 1
						: operand == Emit.OperandType.InlineSwitch ? 4 + 4 * BitConverter.ToInt32(il, i) : 4;
				}
			}
			return answers;
		});

		/// <summary>Calls the public method of that name whose parameters fit the arguments (the most derived,
		/// then the one with the fewest untyped parameters); a property's accessor is no such method.</summary>
		private static object Invoke(object target, string method, object[] args)
		{
			foreach (MethodInfo m in new[] { false, true }.SelectMany(convert => target.GetType().GetMethods().Where(m => m.Name == method && !m.IsSpecialName)
				.OrderBy(m => Depth(target.GetType(), m.DeclaringType)).ThenBy(m => m.GetParameters().Count(p => p.ParameterType == typeof(object))).Select(m => new { m, convert })).Where(c => Fit(c.m.GetParameters(), args, c.convert) != null).Select(c => c.m).Take(1))
			{
				object[] fitted = Fit(m.GetParameters(), args, true);
				if (fitted == null)
					continue;
				try
				{
					return m.Invoke(target, fitted);
				}
				catch (TargetInvocationException e)
				{
					return new Result(-1, ResultSeverity.Exception, e.InnerException);
				}
			}
			throw new MissingMethodException(target.GetType().Name + " has no " + method + " for (" + string.Join(", ", args.Select(Show)) + ")");
		}

		/// <summary>How far up from the type the declaring type is: the most derived method goes first.</summary>
		private static int Depth(Type type, Type declaring)
		{
			int depth = 0;
			for (; type != null && type != declaring; type = type.BaseType)
				depth++;
			return depth;
		}

		/// <summary>The arguments as the parameters take them (a number or flag typed for a text parameter
		/// converts when asked, and so does a record where a list of them is asked for), or null when they don't fit.</summary>
		private static object[] Fit(ParameterInfo[] parameters, object[] args, bool convert = false)
		{
			if (parameters.Length == 1 && parameters[0].ParameterType == typeof(object[]))
				return new object[] { args };
			if (parameters.Length != args.Length)
				return null;
			object[] fitted = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				Type type = parameters[i].ParameterType;
				if (convert && args[i] != null && !type.IsInstanceOfType(args[i]) && (type == typeof(string) || type.IsPrimitive) && args[i] is IConvertible)
				{
					try { fitted[i] = Convert.ChangeType(args[i], type); continue; }
					catch (FormatException) { return null; }
				}
				if (convert && type == typeof(ComponentList) && args[i] is Welririx.Core.Business.Component)
				{
					// one record where a list of records is asked for: one location picked on the map
					ComponentList one = new ComponentList();
					one.Add(args[i], "0");
					fitted[i] = one;
					continue;
				}
				if (args[i] == null ? type.IsValueType : !type.IsInstanceOfType(args[i]))
					return null;
				fitted[i] = args[i];
			}
			return fitted;
		}

		private void Report(Result result, string step)
		{
			if (result != null && !result.IsSuccess)
				Print(step + " failed: " + result + (result.Exception != null ? " (" + result.Exception.GetType().Name + Where(result.Exception) + ")" : ""));
		}

		/// <summary>Where in the module's own code an exception arose.</summary>
		private static string Where(Exception e)
		{
			string frame = (e.StackTrace ?? "").Split('\n').FirstOrDefault(l => l.Contains("Welririx.CDR.CodeEnforcement."));
			return frame == null ? "" : " " + frame.Trim();
		}

		public static string Name(VisualApplet applet)
		{
			StandInChildApplet standIn = applet as StandInChildApplet;
			return standIn != null ? standIn.Moniker : applet.GetType().Name;
		}

		/// <summary>A value a user gives: "Name#key" is that record (Incident#2), "A#1+B#2" a list of records ("A#1+" of one),
		/// "BIND=V;BIND=V" a picked grid row (a GridState with that row selected), a whole number an int, true
		/// or false a bool, else the text.</summary>
		public static object StandInValue(string text)
		{
			int number;
			bool flag;
			if (text.Contains("+") && text.Contains("#"))
			{
				ComponentList list = new ComponentList();
				foreach (string record in text.Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries))
					list.Add(StandInValue(record), list.Count.ToString());
				return list;
			}
			if (System.Text.RegularExpressions.Regex.IsMatch(text, @"^\w+#\d+$"))
			{
				Type type = Module.GetTypes().FirstOrDefault(t => t.Name == text.Split('#')[0] && typeof(Welririx.Core.Business.Component).IsAssignableFrom(t) && !t.IsAbstract);
				if (type != null)
				{
					Welririx.Core.Business.Component record = (Welririx.Core.Business.Component)Activator.CreateInstance(type);
					record.PrimaryKey = int.Parse(text.Split('#')[1]);
					record.LoadByKey();
					return record;
				}
			}
			if (text.Contains("="))
			{
				GridState picked = new GridState();
				string[] cells = text.Split(';');
				picked.AddUserRow(text);
				picked.Rows[0].Key = StandInValue(cells[0].Substring(cells[0].IndexOf('=') + 1));
				foreach (GridState.GridCell cell in picked.Rows[0].Cells)
					cell.Column.Bind = cell.Column.ID;
				picked.Select(new[] { Convert.ToString(picked.Rows[0].Key) });
				return picked;
			}
			return int.TryParse(text, out number) ? number : bool.TryParse(text, out flag) ? (object)flag : text == "null" ? null : text;
		}

		public static string Show(object value)
		{
			if (value is GridState)
				return "grid(selected: " + string.Join(", ", ((GridState)value).SelectedRows.Select(r => r.Key)) + ")";
			if (value is Enum)
				return Result.Name((Enum)value);
			if (value is Welririx.Core.Business.IComponentCollection)
				return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Show)) + "]";
			if (value is IDictionary)
				return "{" + string.Join(", ", ((IDictionary)value).Cast<DictionaryEntry>().Select(e => Show(e.Key) + ": " + Show(e.Value))) + "}";
			return value == null ? "null" : value is string ? "\"" + value + "\"" : value is ICollection ? "[" + string.Join(", ", ((ICollection)value).Cast<object>().Select(Show)) + "]" : value.ToString();
		}
	}
}
