/*
 * Shows a modal list of case validation errors passed in by a caller. InitView copies the caller's
 * three parallel error tables and the primary site label into applet state, then opens
 * StartCaseErrors.aspx. When that page loads, InitialLoad turns each entry into a grid row,
 * mapping the error code to a label through ValidationErrorsToString.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.CDR.CodeEnforcement;
using Welririx.UI.Web.Controls;


namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for StartCaseErrorsApplet.
	/// </summary>
	public class StartCaseErrorsApplet : ChildVisualApplet
	{
		public StartCaseErrorsApplet()
		{
		}

		public Result InitView(string sPrimarySite, Hashtable[] ValidationErrorList)
		{
			// A null site is stored as the literal "address", which ValidationErrorsToString uses
			// in the "Primary ..." label.
			if (sPrimarySite != null)
			{
				SaveStateValue("PrimarySite",sPrimarySite);
			}
			else
			{
				SaveStateValue("PrimarySite","address");
			}

			// Copies into new tables so state does not share the caller's Hashtables. Table 0
			// holds the error codes, 1 the descriptions and 2 the extra text, each keyed by
			// integers from 0 up to the count of table 0, which sets the row count.
			Hashtable [] stateValidationErrorList = {new Hashtable(),new Hashtable(),new Hashtable()};
			if(stateValidationErrorList != null && ValidationErrorList != null)
			{
				int count = ValidationErrorList[0].Count;
				for(int i = 0; i < count; i++ )
				{
					for (int j = 0;j < 3;j++)
					{
						stateValidationErrorList[j][i] = ValidationErrorList[j][i];
						}
					}
				}

			SaveStateValue("ValidationErrorList",stateValidationErrorList);

			// The modal window is 510 by 336 and titled "Case Errors".
			return OpenModalWindow (PagePath + "/StartCaseErrors.aspx", 510, 336, "Case Errors");
		}
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue("ValidationErrorList");
			ClearStateValue("PrimarySite");
		}

		/// <summary>
		/// Load the controls with data
		/// </summary>
		/// <returns></returns>
		protected override Result InitialLoad()
		{
			Grid gdErrors = (Grid)FindControl(GetDecoratedName("gdErrors"));
			Hashtable [] stateValidationErrorList = (Hashtable [])GetStateValue("ValidationErrorList");
			if(gdErrors != null && stateValidationErrorList != null)
			{
				// Each row key is its index. A description "Not found" with extra "X" becomes "Not
				// found: X"; an empty extra leaves the description alone.
				for(int i = 0; i < stateValidationErrorList[0].Count; i++ )
				{
					string objRow = gdErrors.AddRow(i.ToString());
					string strErrorDescription = stateValidationErrorList[1][(object)i].ToString();
					string strErrorExtra = stateValidationErrorList[2][(object)i].ToString();
					if ( strErrorExtra.Length > 0 )
					{
						strErrorDescription = strErrorDescription + ": " + strErrorExtra;
					}
					gdErrors.SetCellData(objRow,"colError",ValidationErrorsToString((CreateCodeEnforcementApplet.eValidationErrors)stateValidationErrorList[0][i]));
					gdErrors.SetCellData(objRow,"colDescription",strErrorDescription);
				}
			}
			return Result.Success;
		}

		private string ValidationErrorsToString(CreateCodeEnforcementApplet.eValidationErrors valError)
		{
			// The site label saved by InitView gives, for example, "Primary address" when no site
			// was supplied.
			string sSite    = ((object)GetStateValue("PrimarySite")).ToString();
			string result = "Invalid Value";

			if(sSite == null)
			{
				sSite = "address";
			}

			if(valError == CreateCodeEnforcementApplet.eValidationErrors.CaseTypeError)
			{
				result = "Case Type";
			}
			else if(valError == CreateCodeEnforcementApplet.eValidationErrors.ContactError)
			{
				result = "Contact";
			}
			else if(valError == CreateCodeEnforcementApplet.eValidationErrors.PrimarySiteError)
			{
				result = "Primary " + sSite;
			}
			else if(valError == CreateCodeEnforcementApplet.eValidationErrors.AssociatedSiteError)
			{
				result = "Associated Site";
			}
			else if(valError == CreateCodeEnforcementApplet.eValidationErrors.ConstraintError)
			{
				result = "Constraint";
			}
			else if(valError == CreateCodeEnforcementApplet.eValidationErrors.AgencyError)
			{
				result = "Agency";
			}
			else if(valError == CreateCodeEnforcementApplet.eValidationErrors.CaseError)
			{
				result = "Add Case";
			}
			else
			{
				// Any error code not matched above is shown as "Invalid Value", the same text the
				// variable starts with.
				result = "Invalid Value";
			}
			return result;

		}
	}
}
