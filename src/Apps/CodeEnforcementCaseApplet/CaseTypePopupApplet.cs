/*
 * Backs a popup that searches code-enforcement case types. The InitView overloads set two state
 * values: AccessPath, a suffix added to each case type's access-right path, and RestrictResults,
 * which turns on per-row access filtering. PerformSearch can add effective and expiry date filters
 * before the base search runs. LoadGridData then removes rows the current user has no right to
 * before the grid is filled. CleanUpStateSettings clears both state values.
 */
using System;
using System.Collections;
using System.Data;
using Welririx.Search;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for CaseTypePopup
	/// </summary>
	public class CaseTypePopupApplet : SearchApplet
	{
		public CaseTypePopupApplet()
		{
			DefaultTitle = "Code Enforcement Case Type Popup";
		}

		/// <summary>
		/// A missing value reads as an empty string, so the access check then uses only the
		/// case-type path.
		/// </summary>
		protected string AccessPath 
		{
			get 
			{
				if(GetStateValue("AccessPath") != null)
					return (string) GetStateValue("AccessPath");
				else
					return "";
			}
			set
			{
				SaveStateValue("AccessPath", value);
			}
		}

		protected bool RestrictResults 
		{
			get 
			{
				return (GetStateValue("RestrictResults") != null &&
					(bool) GetStateValue("RestrictResults"));
			}
			set
			{
				SaveStateValue("RestrictResults", value);
			}
		}
		
		public override Result CleanUp()
		{
			Result result = Result.Success;
			// Only a CreateCodeEnforcementApplet parent is told that the popup closed, and it is
			// told before the base cleanup runs.
			if(ParentDelegate.Moniker == "Welririx.CDR.CodeEnforcement.CreateCodeEnforcementApplet")
				CallParentDelegate("CodeEnforcementTypePopupClosed", null);
			result = base.CleanUp();
			return result;
		}
		
		public override Result InitView()
		{
			return base.InitView(true, PagePath + "/CaseTypePopup.ascx");
		}
		public Result InitView(bool modal)
		{
			// With no access path, restriction is off and every case type found is shown.
			AccessPath = null;
			RestrictResults = false;
			return base.InitView(modal, true, PagePath + "/CaseTypePopup.ascx");
		}

		public Result InitView(bool modal, string AccPath)
		{ 
			AccessPath = AccPath;
			RestrictResults = true;
			return base.InitView(modal, true, PagePath + "/CaseTypePopup.ascx");
		}

		public Result InitView(bool modal, string AccPath, string sApplType)
		{
			// A null or empty type falls back to the two-argument overload, so no type filter is
			// added.
			if (!String.IsNullOrEmpty(sApplType))
			{
				SetControlValue("ebApplType", sApplType);
				DBOperativeCollection whereCollection = new DBOperativeCollection();
				// Limits the first search to rows whose case type equals the given type; the same
				// type is also placed in the type box.
				whereCollection.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseType.CaseType", ComparisonOperator.Equal, sApplType));
				AccessPath = AccPath;
				RestrictResults = true;
				return base.InitView(modal, true, PagePath + "/CaseTypePopup.ascx", whereCollection);
			}
			return this.InitView(modal, AccPath);
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue("AccessPath");
			ClearStateValue("RestrictResults");
		}

		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			Result result = Result.Success;
			string packageName = "CDR.CodeEnforcement";
			string caseTypeName = "CaseType";
			
			if (wheres == null) 
			{
				wheres = new DBOperativeCollection();
			}
			else
			{
				// A first condition whose value is an empty string is dropped, so an empty search
				// box does not filter on an empty value.
				if (wheres.Count>0 &&
					wheres[0].Value != null &&
					wheres[0].Value.ToString().Length == 0)
				{
					wheres.RemoveAt(0);
				}
			}
			
			if (wheres != null)
			{
				string keyName  = GetDecoratedName("ckEffectiveOnly");
				// Date filters apply when the checkbox name is not found or the box is checked.
				if (keyName==null || (bool)GetControlValue(keyName))
				{
					DBOperativeCollection coll = new DBOperativeCollection();
					// Each date pair is nested as its own group: a case type counts when its
					// effective date is null or on or before now, and its expiry date is null or
					// on or after today.
					coll.Add(new IDOperativeByCommonID(packageName, caseTypeName + ".EffectiveDate", ComparisonOperator.Is, "null"));
					coll.Add(new IDOperativeByCommonID(packageName, caseTypeName + ".EffectiveDate", ComparisonOperator.LessEqual, ServerApplication.GetDateNow()));
					wheres.Add(new IDOpNestCollection(coll, Concatinator.And, Concatinator.Or));
				   
					DBOperativeCollection coll2 = new DBOperativeCollection();
					coll2.Add(new IDOperativeByCommonID(packageName, caseTypeName + ".ExpireDate", ComparisonOperator.Is, "null"));
					coll2.Add(new IDOperativeByCommonID(packageName, caseTypeName + ".ExpireDate", ComparisonOperator.GTEqual, ServerApplication.GetDateToday()));
					wheres.Add(new IDOpNestCollection(coll2, Concatinator.And, Concatinator.Or));
				}
				result = base.PerformSearch(wheres, substitute);
			}
			return result;
		}

		protected override Result LoadGridData(DataTablePager table, GridState gridState)
		{
			Result result = Result.Success;

			if (RestrictResults) 
			{
				// Rows are removed before the base method fills the grid, so hidden types never
				// show.
				result += RemoveTypesWithoutAccess(ref table);
			}

			result += base.LoadGridData(table, gridState);

			return result;
		}
		
		private Result RemoveTypesWithoutAccess(ref DataTablePager table) 
		{
			Result result = Result.Success;

			// Rows are first collected and removed afterwards, because removing rows while
			// enumerating table.Rows would break the loop.
			ArrayList rows = new ArrayList();

			foreach (DataRow row in table.Rows) 
			{
				 string caseTypeKey = (string)row["CASETYPE"];

				// For example, type ABC with AccessPath "/Create" checks "CDR/Code
				// Enforcement/Case Types/ABC/Create".
				if (!CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + caseTypeKey + AccessPath)) 
				{
					rows.Add(row);
				}
			}

			foreach (DataRow row in rows) 
			{
				table.Rows.Remove(row);
			}
			
			return result;
		}
	}
}
