// Stands in for the Welririx platform, which these machines don't have: the core types of
// Welririx.Core (Result, its severities and codes, Converter, NullDefault, ServerApplication).
using System;
using System.Linq;

namespace Welririx.Core
{
	/// <summary>Every spelling of a severity that the module uses; from Error on, a result has failed.</summary>
	public enum ResultSeverity
	{
		Success = 0, Information = 1, Info = 1, Message = 2, Warning = 3, Alert = 4,
		Error = 10, ERROR = 10, SEVERITY_ERROR = 10, Application = 11, AccessDenied = 12, Severe = 13,
		Stop = 14, Stopped = 14, Exception = 15, System = 16, VeryHigh = 17, Fatal = 18
	}

	public static class ResultCode
	{
		public const long NoDataFound = 100;
	}

	/// <summary>The result codes the module names, by the classes it names them in.</summary>
	public static class ResultCodes
	{
		public const long UpdateFailed = 1201;
	}

	public static class ResultValues
	{
		public const long INPUT_INVALID = 1301;
	}

	public static class ResultValue
	{
		public const long Failure = 1401;
		public const long UI_INVALID_DATA_SET = 1402;
		public const long CDR_COMMON_DUPLICATE_APPLICANT = 1403;
	}

	public static class ApplicationErrorCodes
	{
		public const long GENERIC_ERROR = 1501;
	}

	/// <summary>The outcome of an operation: a code, a severity and a description.</summary>
	public class Result
	{
		public const long FAILED = -1;

		public long Code { get; private set; }
		public ResultSeverity Severity { get; private set; }
		public string Description { get; private set; }
		public Exception Exception { get; private set; }

		public Result(long code, ResultSeverity severity, string description, Exception exception = null)
		{
			Code = code;
			Severity = severity;
			Description = description ?? "";
			Exception = exception;
		}

		public Result(long code, ResultSeverity severity, Exception exception)
			: this(code, severity, exception == null ? "" : exception.Message, exception) { }

		public Result(object source, long code, ResultSeverity severity, string description)
			: this(code, severity, description) { }

		public static Result Success { get { return new Result(0, ResultSeverity.Success, ""); } }
		public static Result NoDataFound { get { return new Result(ResultCode.NoDataFound, ResultSeverity.Information, "No data found"); } }

		public bool IsSuccess { get { return Severity < ResultSeverity.Error; } }
		public bool HasFailed { get { return !IsSuccess; } }
		public bool IsNoDataFound { get { return Code == ResultCode.NoDataFound; } }

		/// <summary>Asserts the result succeeded: a failed one is logged, and raised as an exception.</summary>
		public void Assert()
		{
			if (IsSuccess)
				return;
			ServerApplication.LogEntry(Severity, "assertion failed: " + this);
			throw new InvalidOperationException("Assertion failed: " + this, Exception);
		}

		/// <summary>Joins two results: the worse of the two stands for both.</summary>
		public static Result operator +(Result a, Result b)
		{
			if (a == null) return b;
			if (b == null) return a;
			return b.Severity > a.Severity || (b.Severity == a.Severity && a.Code == 0) ? b : a;
		}

		/// <summary>The first name an enumeration declares for a value (the module spells some values several ways).</summary>
		public static string Name(Enum value)
		{
			System.Reflection.FieldInfo field = value.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).FirstOrDefault(f => f.GetValue(null).Equals(value));
			return field == null ? value.ToString() : field.Name;
		}

		public override string ToString()
		{
			return Name(Severity) + (Code != 0 ? " " + Code : "") + (Description.Length > 0 ? ": " + Description : "");
		}
	}

	public static class Converter
	{
		public static string CastToString(object value)
		{
			return value == null || value is DBNull ? "" : Convert.ToString(value);
		}

		public static int CastToInt(object value)
		{
			int n;
			return int.TryParse(CastToString(value).Trim(), out n) ? n : 0;
		}
	}

	public static class NullDefault
	{
		public static readonly string StringDefault = "";
		public static readonly DateTime DateTimeDefault = DateTime.MinValue;
	}

	/// <summary>The application server: creates business components by moniker, tells the date, holds
	/// the local strings, raises the agency's events (an agency adds its own code here; this one has none).</summary>
	public static class ServerApplication
	{
		public static object NewComponent(string moniker, object parent, object user)
		{
			return Welririx.Core.Business.Store.NewComponent(moniker);
		}

		public static object NewComponent(string moniker, object user) { return NewComponent(moniker, null, user); }

		/// <summary>Creates the stand-in class that implements a business interface (the flag asks for the
		/// component's own class, which is the only one here).</summary>
		public static object NewComponent(Type type, bool implementation, object user)
		{
			return Welririx.Core.Business.Store.NewComponent(type);
		}

		public static DateTime GetDateNow() { return DateTime.Now; }
		public static DateTime GetDateToday() { return DateTime.Today; }

		public static void LogEntry(ResultSeverity severity, string message)
		{
			Welririx.UI.Web.Host.Current.Print("log " + severity + ": " + message);
		}

		/// <summary>Raises an agency's custom event on every handler registered for the type: none are.</summary>
		public static Result InvokeAllAgencyEvents(string type, string eventName, object user, ref object result, params object[] args)
		{
			return Result.Success;
		}

		/// <summary>Runs the agency handler of that key: none is registered, so the value stays as it is.</summary>
		public static Result InvokeSpecificEvent(int handlerKey, object userInfo, ref object value, object[] args)
		{
			return handlerKey > 1 ? Result.NoDataFound : Result.Success;
		}

		/// <summary>The agency's page extensions for those class names: none are registered.</summary>
		public static Result GetPageExtensionCollection(System.Collections.IList classNames, out Welririx.Core.Business.AgencyPageExtensionColl extensions)
		{
			extensions = new Welririx.Core.Business.AgencyPageExtensionColl();
			return Result.Success;
		}

		public static class ConfigContext
		{
			public static object GetConfig(string name) { return new Welririx.Core.ConfigurationNew.Derived.Welririx8.Welririx8Config(); }
		}

		/// <summary>The local strings of the applets: the store's LocalString records.</summary>
		public static readonly LocalStrings Strings = new LocalStrings();

		public class LocalStrings
		{
			public Result LoadLocalString(ref string text, object applet, string key)
			{
				System.Data.DataRow row = Welririx.Core.Business.Store.Find("LocalString", "Key", key);
				if (row == null)
					return Result.NoDataFound;
				text = (string)row["Text"];
				return Result.Success;
			}

			public string LoadLocalString(string key, object applet)
			{
				string text = key;
				LoadLocalString(ref text, applet, key);
				return text;
			}

			public Result LoadStringFromResourceFile(ref string text, string key, string resource)
			{
				return LoadLocalString(ref text, null, key);
			}
		}
	}
}
