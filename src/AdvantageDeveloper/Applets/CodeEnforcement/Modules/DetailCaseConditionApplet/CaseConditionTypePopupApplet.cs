/*
 * Search popup that lists condition types for one case type. The caller passes the case type key
 * through InitView(modal, key), which stores it in session under an instance-scoped key.
 * PerformSearch adds a filter on that key, using 1 when none is stored. When the effective-only
 * checkbox is ticked, or its name can't be resolved, it also keeps only types whose effective date
 * is empty or not after today and whose expire date is empty or after today. CleanUpStateSettings
 * removes the session entry.
 */
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Search;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for CaseConditionTypePopupApplet.
	/// </summary>
	public class CaseConditionTypePopupApplet : SearchApplet
	{
		#region Constructor
		public CaseConditionTypePopupApplet()
		{
		}
		#endregion
		#region Session Names
		protected string SessionApplTypeKey
		{ 
			get { return VContext.InstanceId + "_APPLTYPEKEY"; }
		}
		#endregion
		#region Public Misc Applet Methods
		public override Result InitView()
		{
			return base.InitView(true, PagePath + "/CaseConditionTypePopup.ascx");
		}
		public Result InitView(bool modal)
		{
			return base.InitView(modal, true, PagePath + "/CaseConditionTypePopup.ascx");
		}
		public Result InitView(bool modal, int nCaseTypeKey)
		{
			Result r = InitView(modal);
			VContext.Session[SessionApplTypeKey] = nCaseTypeKey;
			return r;
		}
		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			Result rc = Result.Success;
	   
			int nCaseTypeKey = (int)(VContext.Session[SessionApplTypeKey] ?? 1);
			if(wheres == null)
			{
				wheres = new DBOperativeCollection();
			}
			else if(wheres.Count>0)
			{
				// If the first criterion's value is an empty string, it is dropped before the case
				// type filter is added.
				if(wheres[0].Value != null && wheres[0].Value.ToString().Length == 0)
				{
					wheres.RemoveAt(0);
				}
			}
	   
			if(wheres!=null)
			{
				wheres.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "ConditionType.CaseType.CaseTypeKey", Welririx.Core.Data.ComparisonOperator.OP_EQ, nCaseTypeKey));
				////only allow reqs that are within the effective dates
				//build top level op.
				string xname = GetDecoratedName("cbEffectiveOnly");
				// A null decorated name applies the date filters by default, and the checkbox
				// value is never read.
				if (xname == null || (bool)GetControlValue(xname) == true) 
				{
					string xy = "CDR.CodeEnforcement";
					string t = "ConditionType";

					//these are the sub level ops..
					DBOperativeCollection dbNullEmpEffDt = new DBOperativeCollection();
					// Each nested collection joins its two tests with OR (null date, or date
					// within range) and is added alongside the other criteria.
					dbNullEmpEffDt.Add(new IDOperativeByCommonID(xy,t +".EffectiveDate",Welririx.Core.Data.ComparisonOperator.OP_IS_NULL, "null"));
					dbNullEmpEffDt.Add(new IDOperativeByCommonID(xy,t +".EffectiveDate",Welririx.Core.Data.ComparisonOperator.OP_LESS_THAN_OR_EQUAL, ServerApplication.GetDateToday()));
					//add to list of ANDs..
					wheres.Add(new IDOpNestCollection(dbNullEmpEffDt,Concatinator.OP_AND,Concatinator.OP_OR));

					DBOperativeCollection dbNullEmpExpDt = new DBOperativeCollection();
					dbNullEmpExpDt.Add(new IDOperativeByCommonID(xy,t +".ExpireDate",Welririx.Core.Data.ComparisonOperator.OP_IS_NULL,"null"));
					dbNullEmpExpDt.Add(new IDOperativeByCommonID(xy,t +".ExpireDate",Welririx.Core.Data.ComparisonOperator.OP_GREATER_THAN, ServerApplication.GetDateToday()));
					//add to AND list..
					wheres.Add(new IDOpNestCollection(dbNullEmpExpDt,Concatinator.OP_AND,Concatinator.OP_OR));
				}
				rc = base.PerformSearch(wheres, substitute);
			}
			return rc;
		}
		protected override void CleanUpStateSettings()
		{
			if (VContext.Session != null && VContext.Session[SessionApplTypeKey] != null)
			{
				VContext.Session.Remove(SessionApplTypeKey);
			}
			base.CleanUpStateSettings();
		}
		#endregion
	}
}
