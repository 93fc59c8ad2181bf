// Stands in for the Welririx platform, which these machines don't have: the Code Enforcement case
// business component (Welririx.CDR.CodeEnforcement.Case), a record of the in-memory store.
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.CodeEnforcement
{
	public interface ICase
	{
		int CaseKey { get; set; }
		string CaseNumber { get; set; }
		ICaseType CaseType { get; }
		Result LoadByKey();
	}

	public class Case : Component, ICase
	{
		private readonly CaseType caseType = new CaseType();

		public int CaseKey { get; set; }
		public string CaseNumber { get; set; }
		public int CaseTypeKey { get { return caseType.CaseTypeKey; } set { caseType.CaseTypeKey = value; } }
		public ICaseType CaseType { get { return caseType; } }

		protected override Result OnLoaded()
		{
			return caseType.LoadByKey();
		}
	}
}
