// Stands in for the Welririx platform, which these machines don't have: the core types of
// Welririx.Core (Result, its severities and codes, Converter, NullDefault, ServerApplication).
using System;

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

		/// <summary>Joins two results: the worse of the two stands for both.</summary>
		public static Result operator +(Result a, Result b)
		{
			if (a == null) return b;
			if (b == null) return a;
			return b.Severity > a.Severity || (b.Severity == a.Severity && a.Code == 0) ? b : a;
		}

		public override string ToString()
		{
			return Severity + (Code != 0 ? " " + Code : "") + (Description.Length > 0 ? ": " + Description : "");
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

	/// <summary>The application server: creates business components by moniker, tells the date.</summary>
	public static class ServerApplication
	{
		public static object NewComponent(string moniker, object parent, object user)
		{
			return Welririx.Core.Business.Store.NewComponent(moniker);
		}

		public static DateTime GetDateNow() { return DateTime.Now; }
		public static DateTime GetDateToday() { return DateTime.Today; }
	}
}
