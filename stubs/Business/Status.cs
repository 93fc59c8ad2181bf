// Stands in for the Welririx platform, which these machines don't have: the status codes and
// milestones (process states) of Code Enforcement cases and their links to case types, records of
// the in-memory store.
using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.CodeEnforcement
{
	public interface IStatusCode : IComponent
	{
		string Code { get; set; }
		string Description { get; set; }
	}

	public class StatusCode : Component, IStatusCode
	{
		public int StatusCodeKey { get; set; } = 1;
		public string Code { get; set; } = "";
		public string Description { get; set; } = "";
		public DateTime EffectiveDate { get; set; }
		public DateTime ExpireDate { get; set; }
		protected internal override string IDColumn { get { return "Code"; } }
	}

	public interface IStatusCodeCollection : IComponentCollection
	{
		Result Load();
	}

	public class StatusCodeCollection : ComponentCollection<StatusCode>, IStatusCodeCollection
	{
		public override Result Load() { return LoadWhere(null, null); }
	}

	/// <summary>A kind of condition a case of a type may be put under.</summary>
	public interface IConditionType : IComponent
	{
		int ConditionTypeKey { get; set; }
		/// <summary>The key by the name the case's conditions know it by (same as ConditionTypeKey).</summary>
		int CaseConditionTypeKey { get; set; }
		string Code { get; set; }
		string Description { get; set; }
		ICaseType CaseType { get; set; }
		bool IsSupervisorApprovalRequired { get; set; }
		Result ValidateConditionType();
	}

	public class ConditionType : Component, IConditionType
	{
		public int ConditionTypeKey { get; set; } = 1;
		public string Code { get; set; } = "";
		public string Description { get; set; } = "";
		public ICaseType CaseType { get; set; } = new CaseType();
		public bool IsSupervisorApprovalRequired { get; set; }
		public DateTime EffectiveDate { get; set; }
		public DateTime ExpireDate { get; set; }
		protected internal override string IDColumn { get { return "Code"; } }
		int IConditionType.CaseConditionTypeKey { get { return ConditionTypeKey; } set { ConditionTypeKey = value; } }

		/// <summary>Finds the effective condition type of the code for the case type set, and takes its key;
		/// a failed NoDataFound when the case type has none.</summary>
		public Result ValidateConditionType()
		{
			System.Data.DataRow row = OfCaseType(true);
			if (row == null)
				return new Result(ResultCode.NoDataFound, ResultSeverity.Error, "Condition type " + Code + " is not defined for case type " + CaseType.CaseType);
			ConditionTypeKey = Converter.CastToInt(row[KeyColumn]);
			return Result.Success;
		}

		/// <summary>A code names a condition type only among those of its case type (a typed code, with no case type
		/// set, names none): that one is loaded; else the component names no record.</summary>
		public override Result LoadByID()
		{
			System.Data.DataRow row = OfCaseType(false);
			if (row == null)
			{
				Row = null;
				ConditionTypeKey = 1;
				return Result.NoDataFound;
			}
			Load(row);
			return Result.Success;
		}

		/// <summary>The stored condition type of the code for the case type set; an effective one when asked.</summary>
		private System.Data.DataRow OfCaseType(bool effectiveOnly)
		{
			DateTime today = ServerApplication.GetDateToday();
			return Store.Rows(TableName, "Code", Code).FirstOrDefault(r => Converter.CastToInt(r["CaseType"]) == CaseType.CaseTypeKey
				&& !(effectiveOnly && r.Table.Columns.Contains("ExpireDate") && r["ExpireDate"] is string && DateTime.Parse((string)r["ExpireDate"]) <= today));
		}
	}

	/// <summary>A status code that a case type may take.</summary>
	public interface IStatusCodeLink : IComponent
	{
		IStatusCode StatusCode { get; }
		ICaseType CaseTypeKey { get; }
		Result Clear();
	}

	public class StatusCodeLink : Component, IStatusCodeLink
	{
		public int StatusCodeLinkKey { get; set; } = 1;
		public IStatusCode StatusCode { get; } = new StatusCode();
		public ICaseType CaseTypeKey { get; } = new CaseType();
	}
}
