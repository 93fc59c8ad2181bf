// Stands in for the Welririx platform, which these machines don't have: the applet bases of the web
// framework. The framework's work (views, state, components, child applets, messages) is done in
// memory by the Host of the user session.
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Security;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Events
{
	/// <summary>A callback that a child applet's close calls with the values it closes with.</summary>
	public delegate Result EventDelegate(params object[] args);
}

namespace Welririx.UI.Web
{
	/// <summary>The business components an applet holds, by ID.</summary>
	public class ComponentList
	{
		private readonly Dictionary<string, object> components = new Dictionary<string, object>();

		public void Add(object component, string id) { components[id] = component; }
		public object GetByID(string id) { object c; return components.TryGetValue(id, out c) ? c : null; }
		public object GetById(string id) { return GetByID(id); }
		public void RemoveByID(string id) { components.Remove(id); }
		public void Clear() { components.Clear(); }
		public int Count { get { return components.Count; } }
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

	/// <summary>What an applet sees of the framework around it: the user and the session.</summary>
	public class AppletContext
	{
		internal Host Host;
		public WelririxUser CurrentUser { get { return Host.User; } }
		public Hashtable Session { get { return Host.Session; } }
	}

	/// <summary>The base of every applet: lifecycle, state, components, views and child applets.</summary>
	public abstract class VisualApplet
	{
		internal Host Host;
		internal VisualApplet Parent;
		internal EventDelegate Callback;
		internal string PendingView;
		public readonly Dictionary<string, object> State = new Dictionary<string, object>();
		private readonly ComponentList compList = new ComponentList();

		public Welririx.UI.Web.Controls.Page Page { get; internal set; }
		public ComponentList CompList { get { return compList; } }
		public AppletContext Context { get { return new AppletContext { Host = Host }; } }
		public WelririxUser CurrentUser { get { return Host.User; } }
		public string PagePath { get { return "/CodeEnforcement"; } }
		protected virtual string PageUrl { get { return null; } }

		protected virtual Result SetDefaultValues() { return Result.Success; }
		protected virtual Result RetrieveStateSettings() { return Result.Success; }
		protected virtual void SaveStateSettings(bool final) { }
		protected virtual void CleanUpStateSettings() { }
		protected virtual Result InitialLoad() { return Result.Success; }
		public virtual Result InitView() { return ShowPageUrl(); }
		public virtual Result InitView(object key) { return ShowPageUrl(); }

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
		internal Result RunRetrieveStateSettings() { return RetrieveStateSettings(); }
		internal Result RunInitialLoad() { return InitialLoad(); }
		internal void RunCleanUp() { SaveStateSettings(true); CleanUpStateSettings(); }

		public object NewComponent(string moniker) { return ServerApplication.NewComponent(moniker, null, CurrentUser); }
		public object NewComponent(string moniker, object user) { return ServerApplication.NewComponent(moniker, null, user); }

		public void SaveStateValue(string key, object value) { State[key] = value; }
		public object GetStateValue(string key) { object v; return State.TryGetValue(key, out v) ? v : null; }
		public T GetStateValue<T>(string key) { object v = GetStateValue(key); return v is T ? (T)v : default(T); }
		public void ClearStateValue(string key) { State.Remove(key); }

		public void SetViewPage(string path) { PendingView = path; }
		public Result OpenWindow(string path, int width, int height) { PendingView = path; return Result.Success; }
		public Result OpenModalWindow(string path, int width, int height, string title)
		{
			Host.Print("modal window \"" + title + "\" " + width + "x" + height);
			PendingView = path;
			return Result.Success;
		}

		public Result CloseView(params object[] values) { return Host.Close(this, values); }
		public Result CloseModalView(params object[] values) { return Host.Close(this, values); }

		public Result CallChildApplet(string moniker, EventDelegate callback, params object[] args)
		{
			return Host.OpenApplet(moniker, this, callback, args ?? new object[] { null }) != null ? Result.Success : Result.NoDataFound;
		}

		public void OpenMessageBox(string message) { Host.Print("message box: " + message); }
		public void OpenErrorBox(Exception e) { Host.Print("error box: " + e.Message); }
		public void OpenErrorBox(Result result) { Host.Print("error box: " + result.Description); }
		public void OpenErrorBox(string message) { Host.Print("error box: " + message); }

		public System.Web.UI.Control FindControl(string id) { return Host.Find(Page, id); }
		public string GetDecoratedName(string name) { return name; }
	}

	public abstract class ChildVisualApplet : VisualApplet { }

	/// <summary>The host's plain stand-in for an applet of another part of the product: it shows
	/// nothing and waits for the user to close it with the values they pick.</summary>
	public class StandInChildApplet : VisualApplet
	{
		public string Moniker { get; internal set; }
	}
}
