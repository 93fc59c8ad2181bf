// Stands in for the Welririx platform, which these machines don't have: the applet bases of the web
// framework. The framework's work (views, state, components, child applets, messages) is done in
// memory by the Host of the user session.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welririx.Core;
using Welririx.Security;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Events
{
	/// <summary>A callback that a child applet's close calls with the values it closes with.</summary>
	public delegate Result EventDelegate(params object[] args);
}

namespace Welririx.UI.Web
{
	/// <summary>The result codes of the applet framework.</summary>
	public static class ResultCodesApplet
	{
		public const long NULLComponent = 2001;
		public const long InvalidChildData = 2002;
		public const long PromptForConfirmation = 2003;
		public const long CourtesyInformationOperationInProgress = 2004;
	}

	/// <summary>The business components an applet holds, by ID.</summary>
	public class ComponentList : IEnumerable<object>
	{
		private readonly Dictionary<string, object> components = new Dictionary<string, object>();

		public void Add(object component, string id) { components[id] = component; }
		public void Add(string id, object component) { components[id] = component; }
		/// <summary>Adds a new component of the moniker under the ID.</summary>
		public void Add(string moniker, string id) { components[id] = Welririx.Core.Business.Store.NewComponent(moniker); }
		/// <summary>Holds the ID for a component to come.</summary>
		public void Add(string id) { components[id] = null; }
		public Welririx.Core.Business.IComponent GetByID(string id) { object c; return components.TryGetValue(id, out c) ? c as Welririx.Core.Business.IComponent : null; }
		public object GetById(string id) { return GetByID(id); }
		public T GetById<T>(string id) { return (T)GetByID(id); }
		public void RemoveByID(string id) { components.Remove(id); }
		public void Remove(string id) { components.Remove(id); }
		public void Remove(object component, string id) { components.Remove(id); }
		public void Clear() { components.Clear(); }
		public int Count { get { return components.Count; } }
		/// <summary>The entries by ID (foreach over the list), in the order the list was filled: of the locations
		/// picked on a map the first is the primary one; as a sequence (LINQ) the list is its components.</summary>
		public IDictionaryEnumerator GetEnumerator() { return ((IDictionary)new Dictionary<string, object>(components)).GetEnumerator(); }
		IEnumerator<object> IEnumerable<object>.GetEnumerator() { return components.Values.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return components.Values.GetEnumerator(); }
	}

	/// <summary>Binds a page of the applet to a component of its CompList.</summary>
	public class BusObjPageItem
	{
		public BusObjPageItem(string page, string componentId, string moniker)
		{
			Page = page;
			ComponentId = componentId;
			Moniker = moniker;
		}
		public string Page { get; private set; }
		public string ComponentId { get; private set; }
		public string Moniker { get; private set; }
	}

	public class BusObjPageCollection : List<BusObjPageItem> { }

	/// <summary>The request an applet answers: the control that raised it, the values of the controls of the view.</summary>
	public class VisualContext : Context
	{
		internal VisualApplet Applet;

		public VisualContext(object request, Page page, object session, string instanceId, string moniker, object data)
		{
			page_ = page;
			InstanceId = instanceId;
			Moniker = moniker;
			Data = data;
		}

		internal VisualContext(VisualApplet applet)
		{
			Applet = applet;
			InstanceId = applet.GetType().Name + "_" + applet.GetHashCode();
			Moniker = applet.GetType().FullName;
		}

		public string SourceID { get; set; }
		public string Moniker { get; private set; }
		public object Data { get; set; }
		private readonly Page page_;
		/// <summary>The view of the request: that of the applet whose context it is.</summary>
		public Page Page { get { return Applet != null ? Applet.Page : page_; } }

		/// <summary>The value of every control of the applet's view, by control ID.</summary>
		public IDictionary ControlValues
		{
			get
			{
				Hashtable values = new Hashtable();
				foreach (System.Web.UI.Control control in Host.Controls(Applet == null ? null : Applet.Page ?? (Applet.Parent == null ? null : Applet.Parent.Page)))
					values[control.ID] = Host.ValueOf(control);
				return values;
			}
		}
	}

	/// <summary>A child applet that lives inside a container of its parent's view.</summary>
	public class VisualDelegate
	{
		public string AppletID { get; internal set; }
		public string Moniker { get; internal set; }
		public string Bind { get; internal set; }
		public string ContainerID { get; internal set; }
		internal VisualApplet Applet;
		internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>();
	}

	/// <summary>The base of every applet: its state.</summary>
	public abstract class Applet
	{
		public readonly Dictionary<string, object> State = new Dictionary<string, object>();

		public void SaveStateValue(string key, object value) { State[key] = value; }
		public object GetStateValue(string key) { object v; return State.TryGetValue(key, out v) ? v : null; }
		public T GetStateValue<T>(string key) { object v = GetStateValue(key); return v is T ? (T)v : default(T); }
		public void ClearStateValue(string key) { State.Remove(key); }
	}

	/// <summary>The base of every visual applet: lifecycle, components, views and child applets.</summary>
	public abstract class VisualApplet : Applet
	{
		internal Host Host;
		internal VisualApplet Parent;
		internal EventDelegate Callback;
		internal string PendingView;
		/// <summary>The views under the modal windows the applet opened over them.</summary>
		internal readonly Stack<Page> Windows = new Stack<Page>();
		private readonly ComponentList compList = new ComponentList();
		private VisualContext context;
		private readonly List<VisualDelegate> childDelegates = new List<VisualDelegate>();

		public Page Page { get; internal set; }
		public ComponentList CompList { get { return compList; } }
		public Context Context { get { return VContext; } }
		public VisualContext VContext { get { return context ?? (context = new VisualContext(this)); } }
		public WelririxUser CurrentUser { get { return Host.User; } }
		public string PagePath { get { return "/CodeEnforcement"; } }
		protected virtual string PageUrl { get { return null; } }
		public List<VisualDelegate> ChildDelegates { get { return childDelegates; } }
		/// <summary>The applet that opened this one as its child (null for one the user opened).</summary>
		public VisualDelegate ParentDelegate
		{
			get { return Parent == null ? null : new VisualDelegate { Applet = Parent, Moniker = Parent.GetType().FullName, AppletID = Parent.VContext.InstanceId }; }
		}
		public bool IsClean { get; set; }
		/// <summary>How the page is validated when it is posted.</summary>
		public PageValidationMode PageValidationMode { get; set; }

		/// <summary>Shows the components' values on the view again.</summary>
		public Result ToWindow(object data) { Host.Bind(this, Page); return Result.Success; }

		/// <summary>Shows the components' values in each child applet's view again.</summary>
		public Result ToChildApplets()
		{
			foreach (VisualDelegate child in ChildDelegates.Where(c => c.Applet != null && c.Applet.Page != null))
				Host.Bind(child.Applet, child.Applet.Page);
			return Result.Success;
		}

		/// <summary>The save every page does after its own: its view shows the saved values.</summary>
		public Result DefaultSaveRule() { return ToWindow(VContext.Data); }
		public bool PerformToWindow { get; set; }
		public bool InViewPage { get { return Page != null; } }

		protected virtual Result SetDefaultValues() { return Result.Success; }
		protected virtual Result RetrieveStateSettings() { return Result.Success; }
		protected virtual void SaveStateSettings(bool final) { }
		protected virtual void CleanUpStateSettings() { }
		protected virtual Result InitialLoad() { return Result.Success; }
		protected virtual Result InitialLoad(string id) { return Result.Success; }
		public virtual Result InitView() { return ShowPageUrl(); }
		public virtual Result InitView(object key) { return ShowPageUrl(); }
		public virtual Result OnValidate() { return Result.Success; }
		public virtual Result CleanUp() { return Result.Success; }

		private Result ShowPageUrl()
		{
			if (PageUrl != null)
				SetViewPage(PageUrl);
			return Result.Success;
		}

		public virtual Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			return Result.Success;
		}

		internal Result RunSetDefaultValues() { return SetDefaultValues(); }
		/// <summary>The end of one request and the start of the next: the applet saves its settings, then reads them back.</summary>
		internal Result RunRetrieveStateSettings() { SaveStateSettings(false); return RetrieveStateSettings(); }
		internal Result RunInitialLoad() { return InitialLoad(); }
		internal Result RunInitialLoad(string id) { return InitialLoad(id); }
		/// <summary>A control in a bound container (the address control) shows its bound value again, as each response does.</summary>
		internal virtual void ShowBound() { }
		internal void RunCleanUp() { SaveStateSettings(true); CleanUpStateSettings(); }

		#region Components and state
		public object NewComponent(string moniker) { return ServerApplication.NewComponent(moniker, null, CurrentUser); }
		public object NewComponent(string moniker, object user) { return ServerApplication.NewComponent(moniker, null, user); }
		public T NewComponent<T>() { return (T)Welririx.Core.Business.Store.NewComponent(typeof(T)); }


		/// <summary>Sets a value by its bind path ("Case.Address.AddressKey") on the components of the CompList: a
		/// record the component refers to, given its key or code, is loaded; the component itself only takes the value.</summary>
		public Result SetComponentProperty(string bind, object value)
		{
			string[] path = bind.Split('.');
			return SetProperty(CompList.GetByID(path[0]), path, value);
		}

		/// <summary>Sets the value at the path of the target (the path's first name is the target's own) and loads
		/// the record below the target whose key or ID it sets.</summary>
		private static Result SetProperty(object target, string[] path, object value)
		{
			for (int i = 1; target != null && i < path.Length - 1; i++)
				target = Welririx.Core.Business.Store.GetPath(target, path[i]);
			if (target == null)
				return Result.NoDataFound;
			Welririx.Core.Business.Store.SetPath(target, path[path.Length - 1], value);
			Welririx.Core.Business.Component record = path.Length > 2 ? target as Welririx.Core.Business.Component : null;
			if (record != null && record.IDColumn != record.KeyColumn && record.IDColumn == path[path.Length - 1])
				return record.LoadByID();
			if (record != null && record.KeyColumn == path[path.Length - 1] && Converter.CastToInt(value) > 1)
				return record.LoadByKey();
			return Result.Success;
		}
		#endregion

		#region Views
		public Result SetViewPage(string path) { PendingView = path; return Result.Success; }
		public Result SetViewPage(string path, bool keep) { PendingView = path; return Result.Success; }
		/// <summary>Shows the view in a window of its own; one opened over a view the applet shows (the case type's
		/// procedures over start case) goes back to that view when it closes.</summary>
		public Result OpenWindow(string path, int width, int height)
		{
			if (Page != null)
				Windows.Push(Page);
			PendingView = path;
			return Result.Success;
		}
		public Result OpenModalWindow(string path, int width, int height, string title)
		{
			Host.Print("modal window \"" + title + "\" " + width + "x" + height);
			if (Page != null)
				Windows.Push(Page);
			PendingView = path;
			return Result.Success;
		}
		public void SetViewTabTitle(string title) { Host.Print("title: " + title); }

		/// <summary>Shows a view inside a container of the current view, then loads it (InitialLoad(container)).</summary>
		public Result SwapView(string containerId, string path)
		{
			return Host.ShowIn(this, containerId, path);
		}
		public Result SwapView(string containerId, string path, out CmdSwapView command)
		{
			command = new CmdSwapView(containerId, path);
			return SwapView(containerId, path);
		}

		/// <summary>Fills a page of a tab pane with a view, then loads it; the pane shows the page it showed (a pressed one, the one the applet makes current).</summary>
		public Result FillTab(string tabPaneId, string tabPageId, string path)
		{
			return Host.ShowIn(this, tabPageId, path);
		}

		public Result SetCurrentTab(string tabPaneId, string tabPageId)
		{
			TabPane pane = FindControl(tabPaneId) as TabPane;
			if (pane == null)
				return Result.NoDataFound;
			pane.Current = FindControl(tabPageId) as TabPage ?? new TabPage { ID = tabPageId };
			return Result.Success;
		}
		#endregion

		#region Closing and children
		public Result CloseView(params object[] values) { return Host.Close(this, values); }
		public Result CloseModalView(params object[] values) { return Host.Close(this, values); }
		/// <summary>Closes the modal window, then calls the applet's method of that name with the arguments.</summary>
		public Result CloseModalView(string method, object[] args) { return Host.Close(this, new object[] { method }.Concat(args ?? new object[0]).ToArray()); }
		/// <summary>Closes the modal view; the opener's callback gets the values after the refresh flag.</summary>
		public Result CloseModalView(bool refresh, params object[] values) { return Host.Close(this, values ?? new object[0]); }
		public Result CloseAndCancel() { return Host.Close(this, new object[0]); }
		public void CleanUpApplet() { RunCleanUp(); }
		public void ReturnToHomePage() { Host.Close(this, new object[0]); }

		public Result CallChildApplet(string moniker, EventDelegate callback, params object[] args)
		{
			return Host.OpenApplet(moniker, this, callback, args ?? new object[0]) != null ? Result.Success : Result.NoDataFound;
		}

		/// <summary>Calls a method of a child applet inside this applet's view; a stand-in child records the call.</summary>
		public Result CallChildApplet(VisualDelegate child, string method, params object[] args)
		{
			if (child.Applet != null)
				return Host.Call(child.Applet, method, args);
			child.Properties[method] = args.Length == 1 ? args[0] : args;
			return Host.Print("child " + child.Moniker + ": " + method + "(" + string.Join(", ", args.Select(Host.Show)) + ")");
		}

		/// <summary>Opens an applet of its own, not a child: nothing is called back when it closes.</summary>
		public Result OpenApplet(string moniker, params object[] args)
		{
			return Host.OpenApplet(moniker, null, null, args ?? new object[] { null }) != null ? Result.Success : Result.NoDataFound;
		}

		/// <summary>Adds a child applet inside a container of this applet's view: an applet of this assembly
		/// shows its view there (its input required when asked); one of another part of the product is a plain stand-in.</summary>
		public Result AddChildAppletEx(object key, string moniker, string containerId, string bind, bool required, bool readOnly = false)
		{
			VisualDelegate child = new VisualDelegate { Moniker = moniker, Bind = bind, ContainerID = containerId, AppletID = moniker + "_" + containerId };
			RemoveChild(child.AppletID);
			ChildDelegates.Add(child);
			Host.Print("child applet " + moniker + " in " + containerId + (bind == null ? "" : " bound to " + bind));
			child.Applet = Host.Contain(this, moniker, containerId, key);
			if (required && child.Applet != null && child.Applet.GetType().GetMethod("SetRequired") != null)
				return CallChildApplet(child, "SetRequired", true);
			return Result.Success;
		}

		/// <summary>Adds a child applet; the values are its start arguments.</summary>
		public Result AddChildAppletEx(object key, string moniker, string containerId, string bind, object[] values)
		{
			return AddChildAppletEx(key, moniker, containerId, bind, false);
		}

		/// <summary>The instance of a child applet named by the context's applet ID.</summary>
		public static Result GetAppletInstance(out VisualApplet applet, VisualContext context)
		{
			applet = Host.Current.Applets.SelectMany(a => a.ChildDelegates).Where(d => d.AppletID == context.InstanceId).Select(d => d.Applet).FirstOrDefault();
			return applet == null ? Result.NoDataFound : Result.Success;
		}

		/// <summary>Adds the where-operations for what the user typed into this applet's view, under the prefix; none by default.</summary>
		public virtual Result GetSearchParams(IDictionaryEnumerator controlValues, string package, string prefix, object tables, Welririx.Core.Data.DBOperativeCollection operatives, object joins, bool substitute)
		{
			return Result.Success;
		}

		public Result GetSearchParams(string package, string prefix, object tables, Welririx.Core.Data.DBOperativeCollection operatives, object joins, bool substitute)
		{
			return GetSearchParams(VContext.ControlValues.GetEnumerator(), package, prefix, tables, operatives, joins, substitute);
		}

		/// <summary>Calls a public method of the parent applet.</summary>
		public Result CallParentDelegate(string method, params object[] args)
		{
			return Parent == null ? Result.NoDataFound : Host.Call(Parent, method, args ?? new object[0]);
		}

		public VisualDelegate FindChild(string moniker) { return ChildDelegates.FirstOrDefault(d => d.Moniker == moniker); }
		public VisualDelegate FindChildContaining(string part) { return ChildDelegates.FirstOrDefault(d => d.Moniker.Contains(part)); }
		public void RemoveChild(string appletId) { ChildDelegates.RemoveAll(d => d.AppletID == appletId); }
		/// <summary>Validates the child applets inside the view: each one's OnValidate.</summary>
		public Result ValidateChildApplets()
		{
			Result result = Result.Success;
			foreach (VisualDelegate child in ChildDelegates.Where(d => d.Applet != null).ToList())
				result += child.Applet.OnValidate();
			return result;
		}

		/// <summary>A property of a child (or parent) applet; of a stand-in child, what was last given to it under that name.</summary>
		public object GetDelegateProperty(VisualDelegate child, string name)
		{
			object value;
			if (child != null && child.Applet != null && child.Applet.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
				return child.Applet.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(child.Applet);
			return child != null && child.Properties.TryGetValue(name, out value) ? value : null;
		}

		public Result SetDelegateProperty(VisualDelegate child, string name, object value)
		{
			child.Properties[name] = value;
			return Result.Success;
		}

		/// <summary>Raises an event of the applet that owns the context: calls its public method of that name (no arguments where null is passed).</summary>
		public static Result CallEventProc(VisualContext context, string method, object sender, params object[] args)
		{
			return context.Applet.Host.Call(context.Applet, method, args ?? new object[0]);
		}
		/// <summary>Raises an event of a child applet of the current applet, by its applet ID.</summary>
		public static Result CallEventProc(string appletId, string moniker, string method, params object[] args)
		{
			VisualDelegate child = Host.Current.Applet.ChildDelegates.FirstOrDefault(c => c.AppletID == appletId);
			return child == null || child.Applet == null ? Result.Success : Host.Current.Call(child.Applet, method, args);
		}
		#endregion

		#region Messages and strings
		public Result OpenMessageBox(string message) { return Host.Print("message box: " + message); }
		public Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type) { return Host.Print("message box (" + type + "): " + message); }
		/// <summary>Asks the user, who answers by pressing the callback with the button (do:CALLBACK,Yes) while the box is open.</summary>
		public Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type, EventDelegate callback, params CmdShowMessageBox.MessageBoxButton[] buttons)
		{
			Host.Prompt = callback;
			return Host.Print("message box (" + type + "): " + message + " [" + string.Join("/", buttons) + "]");
		}
		public Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxButton[] buttons, CmdShowMessageBox.MessageBoxType type, EventDelegate callback)
		{
			return OpenMessageBox(message, type, callback, buttons);
		}
		public Result OpenErrorBox(Exception e) { return Host.Print("error box: " + e.Message); }
		public Result OpenErrorBox(Result result) { return Host.Print("error box: " + result.Description); }
		public Result OpenErrorBox(string message) { return Host.Print("error box: " + message); }

		/// <summary>A string of the applet's resources (NoDataFound leaves the text as it is).</summary>
		public Result LoadLocalString(ref string text, string key) { return ServerApplication.Strings.LoadLocalString(ref text, this, key); }
		public string LoadLocalString(string key) { return ServerApplication.Strings.LoadLocalString(key, this); }
		public string LoadLocalString(string key, Type resourceOwner) { return LoadLocalString(key); }
		#endregion

		#region Controls
		public System.Web.UI.Control FindControl(string id) { return Host.Find(Page, id); }
		public T FindControl<T>(string id) where T : System.Web.UI.Control { return FindControl(id) as T; }
		public string GetDecoratedName(string name) { return name; }

		/// <summary>The ID of the control of the view whose ID ends with the name.</summary>
		public string GetControlName(string name)
		{
			System.Web.UI.Control control = Host.Controls(Page).FirstOrDefault(c => c.ID.EndsWith(name));
			return control == null ? name : control.ID;
		}

		/// <summary>The value of a control: of one bound to a component of the applet, the component's value (a
		/// date as a date); else what the control holds.</summary>
		public object GetControlValue(string id)
		{
			System.Web.UI.Control control = FindControl(id);
			ValueControl bound = control as ValueControl;
			object component = bound == null || bound.Bind == null ? null : CompList.GetByID(bound.Bind.Split('.')[0]);
			return component == null ? Host.ValueOf(control) : Welririx.Search.SearchApplet.ValueAt(component, bound.Bind.Split('.').Skip(1)) ?? "";
		}
		public T GetControlValue<T>(string id) { object v = GetControlValue(id); return v is T ? (T)v : default(T); }
		/// <summary>The posted value of the control whose ID holds the text: before the applet shows its view (in
		/// its InitView), the request's post is its parent's view, as in VContext.ControlValues.</summary>
		public object GetControlValueContaining(string part) { return Host.ValueOf(Host.ShownLast(Host.Controls(Page ?? (Parent == null ? null : Parent.Page)).Where(c => c.ID.Contains(part)))); }
		public object GetControlValContaining(string part) { return GetControlValueContaining(part); }
		public T GetControlValContaining<T>(string part) { object v = GetControlValueContaining(part); return v is T ? (T)v : default(T); }

		public Result SetControlValue(string id, object value)
		{
			System.Web.UI.Control control = FindControl(id);
			if (control == null)
				return Result.NoDataFound;
			Host.SetValue(control, value);
			return Post(control, value);
		}

		/// <summary>A value put into a control bound to a component of the applet reaches the component.</summary>
		internal Result Post(System.Web.UI.Control control, object value)
		{
			ValueControl bound = control as ValueControl;
			if (bound == null || bound.Bind == null || CompList.GetByID(bound.Bind.Split('.')[0]) == null)
				return Result.Success;
			try
			{
				return SetComponentProperty(bound.Bind, value);
			}
			catch (FormatException)
			{
				return new Result(ResultValues.INPUT_INVALID, ResultSeverity.Warning, value + " is not a value for " + bound.ID);
			}
		}

		/// <summary>A value typed into a cell of a bound grid reaches the record its row shows, as a box's value
		/// reaches its component.</summary>
		internal Result Post(Grid grid, GridState.GridRow row, GridState.GridCell cell)
		{
			string bind = cell.Column.Bind;
			if (bind == null || !bind.StartsWith(grid.Bind + "."))
				return Result.Success;
			string[] gridPath = grid.Bind.Split('.');
			IEnumerable records = Welririx.Search.SearchApplet.ValueAt(CompList.GetByID(gridPath[0]), gridPath.Skip(1), true) as IEnumerable;
			object record = (records ?? new object[0]).OfType<Welririx.Core.Business.Component>().FirstOrDefault(c => Welririx.Core.Business.Store.Format(c.PrimaryKey) == Welririx.Core.Business.Store.Format(row.Key));
			return record == null ? Result.Success : SetProperty(record, bind.Split('.').Skip(gridPath.Length - 1).ToArray(), cell.Value);
		}

		public Result SetControlValueContaining(string part, object value)
		{
			System.Web.UI.Control control = Host.Controls(Page).LastOrDefault(c => c.ID.Contains(part));
			return control == null ? Result.NoDataFound : SetControlValue(control.ID, value);
		}

		/// <summary>Sets an attribute (Visible, Enabled, Required, ReadOnly, ...) of a control; a grid's frame
		/// (ID_Outer, which the browser draws around it) is the grid's.</summary>
		public Result SetControlAttribute(string id, string attribute, object value)
		{
			return SetAttribute(FindControl(id) ?? (id.EndsWith("_Outer") ? FindControl(id.Substring(0, id.Length - "_Outer".Length)) as Grid : null), attribute, value);
		}

		/// <summary>Sets an attribute of a control, as the applet does and as its page's command to the browser does.</summary>
		internal static Result SetAttribute(System.Web.UI.Control control, string attribute, object value)
		{
			PropertyInfo property = control == null ? null : control.GetType().GetProperties().FirstOrDefault(p => string.Equals(p.Name, attribute, StringComparison.OrdinalIgnoreCase) && p.CanWrite);
			if (property == null)
				return Result.NoDataFound;
			property.SetValue(control, Convert.ChangeType(value, property.PropertyType));
			return Result.Success;
		}

		/// <summary>Sets an attribute, named also as the browser knows it.</summary>
		public Result SetControlAttribute(string id, string attribute, string clientAttribute, object value) { return SetControlAttribute(id, attribute, value); }

		public Result EnableControl(string id, bool enabled) { return SetControlAttribute(id, "Enabled", enabled); }
		public Result ShowControl(string id, bool visible) { return SetControlAttribute(id, "Visible", visible); }

		public Result SetValidationMessage(string id, string message)
		{
			Host.Print("validation message on " + id + ": " + message);
			return Result.Success;
		}

		/// <summary>Checks the controls of the view as their markup declares: a required one (on the tab page each pane shows, not
		/// those behind) must hold a value; what was typed (on any tab) must keep to its lengths, a number or date one must hold one,
		/// one that validates its record must name a record.</summary>
		public virtual bool ValidatePageControls()
		{
			bool valid = true;
			List<ValueControl> controls = Host.Controls(Page).OfType<ValueControl>().ToList();
			foreach (ValueControl control in controls.Where(c => c.Required && !Host.BehindTab(c) && Welririx.Core.Business.Store.IsUnset(GetControlValue(c.ID) ?? "", Converter.CastToString(GetControlValue(c.ID)))))
			{
				SetValidationMessage(control.ID, control.ID + " is required");
				valid = false;
			}
			foreach (ValueControl control in controls.Where(c => (c.Text ?? "").Length > 0 && ((c.Text ?? "").Length < c.MinLength || (c.MaxLength > 0 && c.Text.Length > c.MaxLength))))
			{
				SetValidationMessage(control.ID, control.ID + " must have " + control.MinLength + " to " + (control.MaxLength > 0 ? control.MaxLength.ToString() : "any number of") + " characters");
				valid = false;
			}
			foreach (ValueControl control in controls.Where(c => (c.Text ?? "").Trim().Length > 0 && (c.DataType == DataType.Number && !decimal.TryParse(c.Text, out _) || c.DataType == DataType.Date && !DateTime.TryParse(c.Text, out _))))
			{
				SetValidationMessage(control.ID, control.Text + " is not a " + (control.DataType == DataType.Number ? "number" : "date"));
				valid = false;
			}
			foreach (ValueControl control in controls.Where(c => c.ValidateRecord && Converter.CastToString(GetControlValue(c.ID)).Trim().Length > 0 && !NamesRecord(c.Bind)))
			{
				SetValidationMessage(control.ID, Converter.CastToString(GetControlValue(control.ID)) + " is an invalid value for " + control.Bind.Split('.').Reverse().Skip(1).First());
				valid = false;
			}
			return valid;
		}

		/// <summary>True when the bound value, as the box holds it now (a type the applet set from a popup, not the
		/// text posted before), names a record as the component that holds it (Condition.ConditionType of
		/// Condition.ConditionType.Code) looks one up, not the key it holds from an earlier value.</summary>
		private bool NamesRecord(string bind)
		{
			string[] steps = bind.Split('.');
			Welririx.Core.Business.Component holder = Welririx.Search.SearchApplet.ValueAt(CompList.GetByID(steps[0]), steps.Skip(1).Take(steps.Length - 2), true) as Welririx.Core.Business.Component;
			if (holder == null)
				return false;
			Welririx.Core.Business.Component probe = (Welririx.Core.Business.Component)Activator.CreateInstance(holder.GetType());
			probe.CopyFrom(holder, false);
			Result found = probe.LoadByID();
			return found.IsSuccess && !found.IsNoDataFound;
		}
		#endregion
	}

	public abstract class ChildVisualApplet : VisualApplet { }

	public enum PageValidationMode { Recursive, OccuringPageOnly_NHIBDB, HidePageOnError }

	/// <summary>An applet shown inside a container (user control container) of its parent's view.</summary>
	public abstract class ContainedVisualApplet : VisualApplet
	{
		public virtual Result InitViewEx(object key, UserControlContainer ucc) { return InitView(key); }
		public virtual Result InitViewEx(object key, string id) { return InitView(key); }
		protected virtual Result LoadPrimaryComponent() { return Result.Success; }
	}

	/// <summary>An applet whose view is a browser's detail pane, showing the record of PrimaryKey.</summary>
	public abstract class BrowserDetailApplet : ChildVisualApplet
	{
		public int PrimaryKey { get; set; }

		public virtual Result InitViewEx(object key, string id)
		{
			return SetViewPage(PageUrl);
		}
	}

	/// <summary>An applet that runs as one task of a batch (the next-state task).</summary>
	public interface ITaskApplet { }

	/// <summary>A viewer over a list of records: InitInfoViewer names the key and the component; next and
	/// previous step through the keys it was given.</summary>
	public abstract class InfoViewerApplet : ChildVisualApplet
	{
		public virtual Result InitInfoViewer(object key, string componentName) { return InfoViewerKeys.Init(this, key, componentName); }
		public virtual Result InfoNextButtonClicked(object val, bool windowClosed) { return InfoViewerKeys.Show(this, val); }
		public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed) { return InfoViewerKeys.Show(this, val); }
		/// <summary>The next and previous buttons of the viewer: the record after or before in its list.</summary>
		public Result InfoNext() { return InfoViewerKeys.Step(this, 1); }
		public Result InfoPrevious() { return InfoViewerKeys.Step(this, -1); }
		public object UnwrapArray(object value) { return InfoViewerKeys.UnwrapArray(value); }
		/// <summary>The rows the user deleted in a grid bound to a list of a component: their records are deleted.</summary>
		protected virtual Result DeleteGridRows(GridState gs)
		{
			Grid grid = Host.Controls(Page).OfType<Grid>().LastOrDefault(g => g.ID == gs.ID && g.Bind != null);
			Welririx.Core.Business.IComponentCollection list = grid == null ? null : Welririx.Search.SearchApplet.ValueAt(CompList.GetByID(grid.Bind.Split('.')[0]), grid.Bind.Split('.').Skip(1), true) as Welririx.Core.Business.IComponentCollection;
			if (list == null)
				return Result.NoDataFound;
			foreach (Welririx.Core.Business.Component item in list.Cast<Welririx.Core.Business.Component>().Where(i => gs.DeletedKeys.Cast<object>().Any(k => Converter.CastToString(k) == Converter.CastToString(i.PrimaryKey))).ToList())
			{
				item.DeleteOwnRecord();
				list.Remove(item);
			}
			return Result.Success;
		}
		/// <summary>The post of a grid the user deleted rows in.</summary>
		internal Result PostDeletedRows(GridState gs) { return DeleteGridRows(gs); }
	}

	/// <summary>The host's plain stand-in for an applet of another part of the product: it shows
	/// nothing and waits for the user to close it with the values they pick.</summary>
	public class StandInChildApplet : VisualApplet
	{
		public string Moniker { get; internal set; }
	}
}

namespace Welririx.Core
{
	/// <summary>What an applet sees of the framework around it: the user, the session, its instance.</summary>
	public class Context
	{
		public WelririxUser CurrentUser { get { return Welririx.UI.Web.Host.Current.User; } }
		public System.Collections.Hashtable Session { get { return Welririx.UI.Web.Host.Current.Session; } }
		public string InstanceId { get; protected set; }
	}
}
