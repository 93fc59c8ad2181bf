// Stands in for the Welririx platform, which these machines don't have: what hangs off a Code
// Enforcement case besides its contacts and sites: its conditions and their types, supervisor
// approvals, parent/child links to other cases, event and status logs, detail logs, violated codes,
// inspections and reviews, and the milestone status checks. Records of the in-memory store.
using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Employee;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>What a case type asks of its accounts.</summary>
	public enum CodeEnforcementProcessStateCheckType
	{
		None = 0, OpenCase = 1, Comprehensive = 2, Standard = 3, Fee = 4, Inspection = 5, Review = 6, Hearing = 7, Formula = 8
	}

	/// <summary>A condition a case is put under (board up the windows, get a permit), approved or not.</summary>
	public interface ICondition : IComponent
	{
		int CaseConditionKey { get; set; }
		ICase Case { get; set; }
		IConditionType ConditionType { get; set; }
		IComponentCode ApprovalCode { get; set; }
		IEmployee ApprovedBy { get; set; }
		IEmployee AppliedBy { get; set; }
		IEmployee AssignedTo { get; set; }
		DateTime ApprovedDateTime { get; set; }
		DateTime AppliedDateTime { get; set; }
		DateTime AddedDateTime { get; set; }
		DateTime LastModifiedDateTime { get; set; }
		string AddedBy { get; set; }
		string LastModifiedBy { get; set; }
		string Comments { get; set; }
		bool IsApproved { get; set; }
		bool IsSupervisorRequired { get; set; }
		bool IsComputerGenerated { get; set; }
		Result Update();
	}

	public class Condition : Component, ICondition
	{
		public int CaseConditionKey { get; set; } = 1;
		public ICase Case { get; set; } = new Case();
		public IConditionType ConditionType { get; set; } = new ConditionType();
		public IComponentCode ApprovalCode { get; set; } = new CodeItem();
		public IEmployee ApprovedBy { get; set; } = new Employee.Employee();
		public IEmployee AppliedBy { get; set; } = new Employee.Employee();
		public IEmployee AssignedTo { get; set; } = new Employee.Employee();
		public DateTime ApprovedDateTime { get; set; }
		public DateTime AppliedDateTime { get; set; }
		public DateTime AddedDateTime { get; set; }
		public DateTime LastModifiedDateTime { get; set; }
		public string AddedBy { get; set; } = "";
		public string LastModifiedBy { get; set; } = "";
		public string Comments { get; set; } = "";
		public bool IsApproved { get; set; }
		public bool IsSupervisorRequired { get; set; }
		public bool IsComputerGenerated { get; set; }
		protected internal override string KeyColumn { get { return "CaseConditionKey"; } }

		/// <summary>Adds the condition to its case, applied now when no date is set.</summary>
		public Result AddCondition()
		{
			if (Case.CaseKey <= 1)
				return new Result(6101, ResultSeverity.Error, "The condition has no case");
			if (AppliedDateTime == DateTime.MinValue)
				AppliedDateTime = ServerApplication.GetDateNow();
			if (AddedDateTime == DateTime.MinValue)
				AddedDateTime = AppliedDateTime;
			return AddRecord();
		}

		public Result Update()
		{
			if (Row == null && LoadRow().IsNoDataFound)
				return new Result(6102, ResultSeverity.Error, "Condition " + CaseConditionKey + " is not in the database");
			LastModifiedDateTime = ServerApplication.GetDateNow();
			return UpdateRecord();
		}

		public Result Delete()
		{
			if (Row == null && LoadRow().IsNoDataFound)
				return new Result(6103, ResultSeverity.Error, "Condition " + CaseConditionKey + " is not in the database");
			return DeleteRecord();
		}

		/// <summary>Finds its row without reading it over the values set.</summary>
		private Result LoadRow()
		{
			Row = Store.Find(TableName, KeyColumn, CaseConditionKey);
			return Row == null ? Result.NoDataFound : Result.Success;
		}
	}

	public interface IConditionCollection : IComponentCollection
	{
		int Case { get; set; }
		Result Load();
		Result BeginTransaction(string name = null);
		Result CommitTransaction(string name = null);
		Result RollBackTransaction(string name = null);
	}

	public class ConditionCollection : ComponentCollection<Condition>, IConditionCollection
	{
		/// <summary>The key of the case whose conditions Load loads.</summary>
		public int Case { get; set; }
		public override Result Load() { return LoadWhere("Case", Case); }
	}

	/// <summary>The condition types of a case type (a caller picks by code).</summary>
	public interface IConditionTypeCollection : IComponentCollection
	{
		int CaseType { get; set; }
		Result Load();
	}

	public class ConditionTypeCollection : ComponentCollection<ConditionType>, IConditionTypeCollection
	{
		/// <summary>The key of the case type whose condition types Load loads (none: all of them).</summary>
		public int CaseType { get; set; }
		public override Result Load() { return CaseType > 1 ? LoadWhere("CaseType", CaseType) : LoadWhere(null, null); }
	}

	/// <summary>A supervisor's sign-off: on moving a case past a milestone, on a condition, on a billing change.</summary>
	public interface ISupervisorApproval : IComponent
	{
		int SupervisorApprovalKey { get; set; }
		Welririx.Core.AccessControl.IAccessUser Supervisor { get; set; }
		ICaseProcessState MilestoneFrom { get; }
		ICaseProcessState MilestoneTo { get; }
		Result Clear();
	}

	public class SupervisorApproval : Component, ISupervisorApproval
	{
		public int SupervisorApprovalKey { get; set; } = 1;
		public Welririx.Core.AccessControl.IAccessUser Supervisor { get; set; } = new Welririx.Core.AccessControl.AccessUser();
		/// <summary>The user name of the supervisor, as stored.</summary>
		public string SupervisorName { get { return Supervisor == null ? "" : Supervisor.UserName; } }
		public int Case { get; set; }
		public string Reason { get; set; } = "";
		public DateTime ApprovedDateTime { get; set; }
		public ICaseProcessState MilestoneFrom { get; } = new CaseProcessState();
		public ICaseProcessState MilestoneTo { get; } = new CaseProcessState();

		/// <summary>Records the approval for a case.</summary>
		internal Result Record(int caseKey, string reason)
		{
			Case = caseKey;
			Reason = reason;
			ApprovedDateTime = ServerApplication.GetDateNow();
			return AddRecord();
		}
	}

	/// <summary>Links a parent case to a child case.</summary>
	public interface IParentChildRelationship : IComponent
	{
		int ParentChildRelationshipsKey { get; set; }
		ICase ParentCase { get; set; }
		ICase ChildCase { get; set; }
		IRelationshipCapacity Capacity { get; }
		string Comments { get; set; }
		Result Load();
		Result Clear();
		Result Add();
		Result Update();
		Result AddParentChildRelationship();
		Result UpdateParentChildRelationship();
	}

	/// <summary>The coded capacity a case is linked in, checked against the store's codes.</summary>
	public interface IRelationshipCapacity : IComponentCode
	{
		Result Load();
	}

	public class RelationshipCapacity : Component, IRelationshipCapacity
	{
		public int RelationshipCapacityKey { get; set; } = 1;
		public string Code { get; set; } = "";
		public string Description { get; set; } = "";
		protected internal override string IDColumn { get { return "Code"; } }
		public override string ToString() { return Code; }
	}

	public class ParentChildRelationship : Component, IParentChildRelationship
	{
		public int ParentChildRelationshipsKey { get; set; } = 1;
		public ICase ParentCase { get; set; } = new Case();
		public ICase ChildCase { get; set; } = new Case();
		public IRelationshipCapacity Capacity { get; } = new RelationshipCapacity();
		public string Comments { get; set; } = "";
		protected internal override string KeyColumn { get { return "ParentChildRelationshipsKey"; } }

		/// <summary>Adds the link: both cases must be in the store, differ, and not be linked so already.</summary>
		public Result AddParentChildRelationship()
		{
			if (ParentCase.CaseKey <= 1 || ChildCase.CaseKey <= 1)
				return new Result(6111, ResultSeverity.Error, "The relationship needs a parent and a child case");
			if (ParentCase.CaseKey == ChildCase.CaseKey)
				return new Result(6112, ResultSeverity.Error, "A case cannot be its own parent");
			if (Store.Rows(TableName, "ParentCase", ParentCase.CaseKey).Any(r => Converter.CastToInt(r["ChildCase"]) == ChildCase.CaseKey))
				return new Result(6113, ResultSeverity.Error, "The cases are linked already");
			return AddRecord();
		}

		public Result UpdateParentChildRelationship()
		{
			if (Row == null)
				Row = Store.Find(TableName, KeyColumn, ParentChildRelationshipsKey);
			return Row == null ? new Result(6114, ResultSeverity.Error, "The relationship is not in the database") : UpdateRecord();
		}

		/// <summary>Loads by key, else the link of the parent and child cases set.</summary>
		public override Result Load()
		{
			if (ParentChildRelationshipsKey > 1)
				return LoadByKey();
			System.Data.DataRow row = Store.Rows(TableName, "ParentCase", ParentCase.CaseKey).FirstOrDefault(r => Converter.CastToInt(r["ChildCase"]) == ChildCase.CaseKey);
			if (row == null)
				return Result.NoDataFound;
			Load(row);
			return Result.Success;
		}

		public Result Add() { return AddParentChildRelationship(); }
		public Result Update() { return UpdateParentChildRelationship(); }
		public Result Delete() { return DeleteRecord(); }
	}

	/// <summary>The links of a case: its parents (set ChildCase) or its children (set ParentCase).</summary>
	public interface IParentChildRelationshipCollection : IComponentCollection
	{
		int ParentCase { get; set; }
		int ChildCase { get; set; }
		Result LoadByID();
		Result Clear();
		Result RemoveByKey(object key);
	}

	public class ParentChildRelationshipCollection : ComponentCollection<ParentChildRelationship>, IParentChildRelationshipCollection
	{
		public int ParentCase { get; set; }
		public int ChildCase { get; set; }

		/// <summary>Loads the links of the case set: the children of ParentCase, else the parents of ChildCase.</summary>
		public override Result LoadByID()
		{
			return ParentCase > 1 ? LoadWhere("ParentCase", ParentCase) : LoadWhere("ChildCase", ChildCase);
		}

		public override Result Load() { return LoadByID(); }
	}

	/// <summary>An entry of a case's event log.</summary>
	public class Log : Component, ILog
	{
		public int CaseEventLogKey { get; set; } = 1;
		public ICase Case { get; set; } = new Case();
		public IComponentCode EventType { get; set; } = new CodeItem();
		public DateTime EventDateTime { get; set; }
		public string Comments { get; set; } = "";
		protected internal override string TableName { get { return "CaseEventLog"; } }
		protected internal override string KeyColumn { get { return "CaseEventLogKey"; } }

		public Result AddLog()
		{
			if (Case.CaseKey <= 1)
				return new Result(6121, ResultSeverity.Error, "The event has no case");
			if (EventDateTime == DateTime.MinValue)
				EventDateTime = ServerApplication.GetDateNow();
			return AddRecord();
		}

		public Result UpdateLog()
		{
			if (Row == null)
				Row = Store.Find(TableName, KeyColumn, CaseEventLogKey);
			return Row == null ? new Result(6122, ResultSeverity.Error, "The event is not in the database") : UpdateRecord();
		}
	}

	public class LogCollection : ComponentCollection<Log>
	{
		protected internal override string TableName { get { return "CaseEventLog"; } }
	}

	/// <summary>A change of a case's status and milestone, with the reason given.</summary>
	public interface IStatusLog : IComponent
	{
		ICase Case { get; set; }
		string Comments { get; set; }
		Result Clear();
	}

	public class StatusLog : Component, IStatusLog
	{
		public int StatusLogKey { get; set; } = 1;
		public ICase Case { get; set; } = new Case();
		public IComponentCode Status { get; set; } = new CodeItem();
		public ICaseProcessState ProcessState { get; set; } = new CaseProcessState();
		public DateTime ChangeDateTime { get; set; }
		public string Comments { get; set; } = "";

		/// <summary>Logs the case's present status and milestone.</summary>
		internal Result Record(Case changed)
		{
			StatusLog entry = new StatusLog { Case = changed, Comments = Comments, ChangeDateTime = ServerApplication.GetDateNow() };
			entry.Status.Code = changed.CaseInfoStatus.Code;
			entry.ProcessState = changed.ProcessState;
			return entry.AddRecord();
		}
	}

	/// <summary>The status codes a case type may take (all links of the store).</summary>
	public interface IStatusCodeLinkCollection : IComponentCollection
	{
		Result Load();
	}

	public class StatusCodeLinkCollection : ComponentCollection<StatusCodeLink>, IStatusCodeLinkCollection
	{
		public override Result Load() { return LoadWhere(null, null); }
	}

	/// <summary>A change of a detail's value.</summary>
	public class CaseDetailLog : Component
	{
		public int CaseDetailLogKey { get; set; } = 1;
		public int CaseDetail { get; set; }
		public string OldValue { get; set; } = "";
		public string NewValue { get; set; } = "";
		public string ChangedBy { get; set; } = "";
		public DateTime ChangeDateTime { get; set; }
	}

	public interface ICaseDetailLogCollection : IComponentCollection
	{
		int CaseDetail { get; set; }
		Result Load();
	}

	public class CaseDetailLogCollection : ComponentCollection<CaseDetailLog>, ICaseDetailLogCollection
	{
		/// <summary>The key of the detail whose changes Load loads.</summary>
		public int CaseDetail { get; set; }
		public override Result Load() { return LoadWhere("CaseDetail", CaseDetail); }
	}

	/// <summary>A code section a case cites as violated.</summary>
	public interface IViolatedCode : IComponent
	{
		IComponentCode ViolationStatus { get; set; }
	}

	public class ViolatedCode : Component, IViolatedCode
	{
		public int ViolatedCodeKey { get; set; } = 1;
		public int Case { get; set; }
		public string ViolationCode { get; set; } = "";
		public string Description { get; set; } = "";
		public IComponentCode ViolationStatus { get; set; } = new CodeItem();
		internal Result Add() { return AddRecord(); }
	}

	public interface IViolatedCodeCollection : IComponentCollection
	{
		string ViolationCode { get; set; }
	}

	public class ViolatedCodeCollection : ComponentCollection<ViolatedCode>, IViolatedCodeCollection
	{
		/// <summary>The code the list is narrowed to (empty: every code).</summary>
		public string ViolationCode { get; set; } = "";
	}

	/// <summary>An inspection or review of a case.</summary>
	public class CaseActivity : Component
	{
		public int CaseActivityKey { get; set; } = 1;
		/// <summary>The key as the inspection and review grids bind it.</summary>
		public int CaseInspectionKey { get { return CaseActivityKey; } }
		public int ReviewKey { get { return CaseActivityKey; } }
		public int Case { get; set; }
		public string ActivityType { get; set; } = "";
		public string Description { get; set; } = "";
		public IComponentCode Status { get; set; } = new CodeItem();
		public DateTime DueDate { get; set; }
		public bool IsPassed { get; set; }
	}

	public interface ICaseActivityCollection : IComponentCollection
	{
		Result Load();
	}

	/// <summary>The activities of one kind (Inspection, Review, Hearing) of a case.</summary>
	public class CaseActivityCollection : ComponentCollection<CaseActivity>, ICaseActivityCollection
	{
		private readonly string activityType;
		public CaseActivityCollection() : this("") { }
		public CaseActivityCollection(string activityType) { this.activityType = activityType; }
		public int Case { get; set; }

		public override Result Load()
		{
			LoadWhere("Case", Case);
			Items.RemoveAll(a => !string.Equals(a.ActivityType, activityType, StringComparison.OrdinalIgnoreCase));
			return Items.Count > 0 ? Result.Success : Result.NoDataFound;
		}
	}

	/// <summary>A code of a case group or a priority, valid when the store has it.</summary>
	public interface ICaseGroup : IComponent
	{
		string Code { get; set; }
		Result Load();
	}

	/// <summary>A case group is a filter code of the group kind.</summary>
	public class CaseGroup : Component, ICaseGroup
	{
		public int FilterCodeKey { get; set; } = 1;
		public string Code { get; set; } = "";
		public string Description { get; set; } = "";
		protected internal override string TableName { get { return "FilterCode"; } }
		protected internal override string IDColumn { get { return "Code"; } }
	}

	public interface IPriority : IComponent
	{
		string Code { get; set; }
		Result Load();
	}

	public class Priority : Component, IPriority
	{
		public int PriorityKey { get; set; } = 1;
		public string Code { get; set; } = "";
		public string Description { get; set; } = "";
		protected internal override string IDColumn { get { return "Code"; } }
	}

	/// <summary>A check a milestone makes before a case leaves it.</summary>
	public interface IProcessStateStatusCheck : IComponent
	{
		bool IsEffective { get; set; }
		CodeEnforcementProcessStateCheckType CheckType { get; set; }
		IConditionFormula CheckFormula { get; }
	}

	public class ProcessStateStatusCheck : Component, IProcessStateStatusCheck
	{
		public int ProcessStateStatusCheckKey { get; set; } = 1;
		public int ProcessState { get; set; }
		public bool IsEffective { get; set; } = true;
		public CodeEnforcementProcessStateCheckType CheckType { get; set; }
		public IConditionFormula CheckFormula { get; } = new ConditionFormula();
	}

	public interface IProcessStateStatusCheckCollection : IComponentCollection
	{
		int ProcessState { get; set; }
		Result Load();
	}

	public class ProcessStateStatusCheckCollection : ComponentCollection<ProcessStateStatusCheck>, IProcessStateStatusCheckCollection
	{
		/// <summary>The key of the milestone whose checks Load loads.</summary>
		public int ProcessState { get; set; }
		public override Result Load() { return LoadWhere("ProcessState", ProcessState); }
	}
}

namespace Welririx.CDR
{
	/// <summary>An entry of an application's event log.</summary>
	public interface ILog : IComponent
	{
		int CaseEventLogKey { get; set; }
		Welririx.CDR.CodeEnforcement.ICase Case { get; set; }
		Result Load();
		Result Clear();
		Result AddLog();
		Result UpdateLog();
	}

	/// <summary>How a case type's account is set up: what it needs before an account is made.</summary>
	public enum CDRAccountTypeConfiguration : short
	{
		None = 0, RequiresPrimaryApplicant = 1, RequiresPrimarySite = 2, RequiresBoth = 3
	}

	/// <summary>What a change of billing account does with the fees on the old account.</summary>
	public enum BillingAccountChangeTransferType
	{
		None = 0, NoTransfer = 1, MoveNone = 1, Transfer = 2, MoveAll = 2, MoveUnpaidBalance = 3, MoveUnpaid = 3
	}
}

namespace Welririx.Employee
{
	/// <summary>An employee of the agency: who applies, approves and is assigned conditions.</summary>
	public interface IEmployee : IComponent
	{
		string EmployeeID { get; set; }
		bool IsSupervisor { get; set; }
		DateTime ExpireDate { get; set; }
	}

	/// <summary>A record of the store, found by its ID; a record refers to it by that ID.</summary>
	public class Employee : Component, IEmployee, IComponentCode
	{
		public int EmployeeKey { get; set; } = 1;
		public string EmployeeID { get; set; } = "";
		public string UserName { get; set; } = "";
		public string Name { get; set; } = "";
		public bool IsSupervisor { get; set; }
		public DateTime ExpireDate { get; set; }
		protected internal override string IDColumn { get { return "EmployeeID"; } }
		string IComponentCode.Code { get { return EmployeeID; } set { EmployeeID = value; } }
		string IComponentCode.Description { get { return Name; } set { Name = value; } }
		public override string ToString() { return EmployeeID; }
	}
}
