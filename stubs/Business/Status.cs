// Stands in for the Welririx platform, which these machines don't have: the status codes and
// milestones (process states) of Code Enforcement cases and their links to case types, records of
// the in-memory store.
using System;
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
		string Code { get; set; }
		string Description { get; set; }
	}

	public class ConditionType : Component, IConditionType
	{
		public int ConditionTypeKey { get; set; } = 1;
		public string Code { get; set; } = "";
		public string Description { get; set; } = "";
		public ICaseType CaseType { get; } = new CaseType();
		public DateTime EffectiveDate { get; set; }
		public DateTime ExpireDate { get; set; }
		protected internal override string IDColumn { get { return "Code"; } }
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
