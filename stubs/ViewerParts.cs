// Stands in for the Welririx platform, which these machines don't have: the small parts of the CDR
// viewers (the tab records of a viewer, the related-applications grid settings and families), the
// script and URL helpers of the web framework, the master-detail grid column, the access user and
// the employee record of a user.
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR
{
	/// <summary>A tab of a viewer that has been filled: its page ID and the rule (method) that fills it.</summary>
	[Serializable]
	public struct TabStruct
	{
		public string ClientId;
		public string Rule;

		public TabStruct(string clientId, string rule)
		{
			ClientId = clientId;
			Rule = rule;
		}
	}

	/// <summary>The product families an application can be linked to.</summary>
	public enum PlDesignFamily { BU = 1, PL = 2, LI = 3, PRO = 4, LIC = 5, IU = 6, CE = 7 }

	/// <summary>What the user may do with the linked applications of one family.</summary>
	[Serializable]
	public struct FamilyStruct
	{
		public int Family;
		public bool bCanAdd;
		public bool bCanEdit;
		public bool bCanDelete;
	}

	/// <summary>The settings of a viewer's related-applications grid: its title, the families it lists
	/// and what the user may do in it.</summary>
	[Serializable]
	public class RelatedApplications
	{
		public string GridTitle = "";
		public FamilyStruct[] Families = new FamilyStruct[0];
		public bool bGridCanAdd;
		public bool bGridCanUpdate;
		public bool bGridCanDelete;

		/// <summary>The settings of one family (a zero family when it is not listed).</summary>
		public FamilyStruct Family(PlDesignFamily family)
		{
			foreach (FamilyStruct f in Families)
				if (f.Family == (int)family)
					return f;
			return new FamilyStruct();
		}
	}
}

namespace Welririx.UI.Web
{
	/// <summary>The record list of an info viewer: the keys it steps through (the rows of the search it was
	/// opened from, or the list it was given), where it is in them, and the component that shows the record.</summary>
	internal static class InfoViewerKeys
	{
		private const string KeysState = "InfoViewerKeys", IndexState = "InfoViewerIndex", ComponentState = "InfoViewerComponent";

		/// <summary>The key inside the arguments an applet was opened with (an array or list of one key, nested or not).</summary>
		public static object UnwrapArray(object value)
		{
			while (value is System.Collections.IList && ((System.Collections.IList)value).Count > 0 && !(value is string))
				value = ((System.Collections.IList)value)[0];
			return value;
		}

		/// <summary>Starts the viewer on a key: a list of keys is the list itself; else the list is the keys of the
		/// rows of the opener's grid that holds the key (the search the record was zoomed from), else the key alone.</summary>
		public static Result Init(VisualApplet viewer, object key, string componentName)
		{
			List<object> keys;
			if (key is System.Collections.ICollection && !(key is string))
			{
				keys = ((System.Collections.ICollection)key).Cast<object>().ToList();
				key = keys.FirstOrDefault();
			}
			else
			{
				Grid search = viewer.Parent == null ? null : Host.Controls(viewer.Parent.Page).OfType<Grid>().FirstOrDefault(g => g.State.Rows.Any(r => Same(r.Key, key)));
				keys = search == null ? new List<object> { key } : search.State.Rows.Select(r => r.Key).ToList();
			}
			viewer.SaveStateValue(KeysState, keys);
			viewer.SaveStateValue(IndexState, Math.Max(0, keys.FindIndex(k => Same(k, key))));
			viewer.SaveStateValue(ComponentState, componentName);
			return Result.Success;
		}

		/// <summary>Shows the record of the key: the viewer's component loads it, and the viewer is there in its list.</summary>
		public static Result Show(VisualApplet viewer, object key)
		{
			if (key == null || Converter.CastToString(key).Length == 0)
				return Result.Success;
			IComponent component = viewer.CompList.GetByID(viewer.GetStateValue<string>(ComponentState) ?? "") as IComponent;
			if (component == null)
				return new Result(ResultCode.NoDataFound, ResultSeverity.Error, "The viewer has no component to show the record in");
			int number;
			component.PrimaryKey = key is string && int.TryParse((string)key, out number) ? number : key;
			List<object> keys = viewer.GetStateValue<List<object>>(KeysState);
			if (keys != null && keys.FindIndex(k => Same(k, key)) >= 0)
				viewer.SaveStateValue(IndexState, keys.FindIndex(k => Same(k, key)));
			return component.LoadByKey();
		}

		/// <summary>The next (step 1) or previous (step -1) record of the list; past either end the user is told
		/// it is the last or the first record.</summary>
		public static Result Step(InfoViewerApplet viewer, int step)
		{
			List<object> keys = viewer.GetStateValue<List<object>>(KeysState) ?? new List<object>();
			int next = viewer.GetStateValue<int>(IndexState) + step;
			if (next < 0 || next >= keys.Count)
			{
				string message = step < 0 ? "This is the first record." : "This is the last record.";
				viewer.LoadLocalString(ref message, step < 0 ? "FirstRecord" : "LastRecord");
				return viewer.OpenMessageBox(message);
			}
			return step > 0 ? viewer.InfoNextButtonClicked(keys[next], false) : viewer.InfoPreviousButtonClicked(keys[next], false);
		}

		private static bool Same(object a, object b) { return Converter.CastToString(a) == Converter.CastToString(b); }
	}

	/// <summary>A child applet that an agency's page extension adds: it has no ID of its own to fill.</summary>
	public class EnhancedVisualDelegate : VisualDelegate { }

	/// <summary>Builds the scripts the applets send the browser.</summary>
	public static class ControlUtils
	{
		/// <summary>The script that finds a control of the page by its ID and keeps it in a variable.</summary>
		public static string GetFindControlScript(string variable, string controlId)
		{
			return "var " + variable + " = document.getElementById(\"" + controlId + "\");";
		}
	}

	public static class Utilities
	{
		/// <summary>Joins the parts of a URL with one slash between each two.</summary>
		public static string UrlCombine(params string[] parts)
		{
			string url = "";
			foreach (string part in parts)
			{
				if (string.IsNullOrEmpty(part))
					continue;
				url = url.Length == 0 ? part : url.TrimEnd('/') + "/" + part.TrimStart('/');
			}
			return url;
		}
	}
}

namespace Welririx.UI.Web.Controls
{
	/// <summary>The column of a grid that holds each row's detail rows (from the grid's SubDataSource),
	/// matched to the row by the primary column; its own columns show the detail rows.</summary>
	public class GridSubColumnBind : GridColumn
	{
		private readonly List<GridColumn> columns = new List<GridColumn>();

		public List<GridColumn> Columns { get { return columns; } }
		public string PrimaryColumn { get; set; }
		public bool HasStyleColumn { get; private set; }

		/// <summary>Adds the hidden column that carries each detail row's style.</summary>
		public void AddStyleColumn()
		{
			if (HasStyleColumn)
				return;
			columns.Add(new GridColumn { ID = (ID ?? "sub") + "_Style", HideAlways = true });
			HasStyleColumn = true;
		}
	}
}

namespace Welririx.Security
{
	/// <summary>The employee records of users.</summary>
	internal static class Employees
	{
		/// <summary>The store's Employee of a user name; a user with none is an unsaved employee of that ID.</summary>
		public static Welririx.Employee.IEmployee OfUser(string userName)
		{
			Welririx.Employee.Employee employee = new Welririx.Employee.Employee();
			System.Data.DataRow row = Store.Find("Employee", "UserName", userName ?? "");
			if (row != null)
				employee.Load(row);
			else
			{
				employee.UserName = userName ?? "";
				employee.EmployeeID = userName ?? "";
				employee.Name = userName ?? "";
			}
			return employee;
		}
	}
}

namespace Welririx.Core.AccessControl
{
	/// <summary>A user of the system looked up by user name (a supervisor who approves a change): their
	/// password check and access rights.</summary>
	public interface IAccessUser
	{
		string UserName { get; set; }
		Welririx.Employee.IEmployee Employee { get; }
		Result Load();
		Result ComparePassword(string password, ref bool valid);
		Result ComparePassword(object password, out bool valid);
		bool HaveAccRight(params string[] accessPaths);
		bool HasAccess(params string[] accessPath);
	}

	/// <summary>The access user of the store's AccessUser records (UserName, Password); every access right
	/// is granted, as it is to the signed-in user.</summary>
	public class AccessUser : Component, IAccessUser
	{
		protected internal override string IDColumn { get { return "UserName"; } }

		public int AccessUserKey { get; set; } = 1;
		public string UserName { get; set; } = "";
		public string Password { get; set; } = "";

		public Welririx.Employee.IEmployee Employee { get { return Welririx.Security.Employees.OfUser(UserName); } }

		/// <summary>Loads the user of the user name.</summary>
		public override Result Load() { return LoadByID(); }

		/// <summary>Whether the password is the loaded user's; an unknown user has none that matches.</summary>
		public Result ComparePassword(string password, ref bool valid)
		{
			valid = IsLoaded && string.Equals(Password, password ?? "", StringComparison.Ordinal);
			return Result.Success;
		}

		public Result ComparePassword(object password, out bool valid)
		{
			valid = false;
			return ComparePassword(Converter.CastToString(password), ref valid);
		}

		public bool HaveAccRight(params string[] accessPaths) { return IsLoaded; }
		public bool HasAccess(params string[] accessPath) { return IsLoaded; }
	}
}
