// Stands in for the Welririx platform, which these machines don't have: the case type business
// component (Welririx.CDR.CodeEnforcement.CaseType), a record of the in-memory store.
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.CodeEnforcement
{
	public interface ICaseType
	{
		int CaseTypeKey { get; set; }
		string CaseType { get; set; }
		string Description { get; set; }
		string StandardOperatingProcedure { get; set; }
		DateTime ExpireDate { get; set; }
		Result Load();
		Result LoadByKey();
		Result LoadByID();
	}

	public class CaseType : Component, ICaseType
	{
		public int CaseTypeKey { get; set; }
		string ICaseType.CaseType { get; set; }
		public string Description { get; set; }
		public string StandardOperatingProcedure { get; set; }
		public DateTime ExpireDate { get; set; }

		public Result Load() { return LoadByKey(); }
		public Result LoadByID() { return LoadBy("CaseType"); }
	}
}
