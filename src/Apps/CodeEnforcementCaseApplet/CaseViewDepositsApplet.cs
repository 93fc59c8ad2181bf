/*
 * Shows the deposits of one code-enforcement case in a modal window. SetDefaultValues adds a Case
 * component to CompList under "Case", and InitView loads it by key, then opens PageUrl with a
 * localized title.
 */
using System;
using Welririx.CDR;
using Welririx.CDR.CashiersDrawer;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for CaseViewDeposits.
	/// </summary>
	public class CaseViewDepositsApplet : ChildVisualApplet
	{
		private const string m_Case = "Case";

		public CaseViewDepositsApplet()
		{ }

		public override Result InitView(object objKey)
		{
			Result result = Result.Success;

			// Convert.ToInt32 throws if the key cannot be turned into a number.
			int key = Convert.ToInt32(objKey);
		
			ICase oCase = (ICase)CompList.GetByID(m_Case);
			oCase.CaseKey = key;
			result = oCase.LoadByKey();

			if(result.IsSuccess)
			{
				string title = "Deposits";
				
				// The title stays "Deposits" unless the local string "DepositTitle" replaces it.
				result += LoadLocalString(ref title, "DepositTitle");

				if (result.IsSuccess) 
				{
					// The window opens only if both the case load and the title lookup succeed.
					result = OpenModalWindow(PageUrl, 750, 536, title);
				}
			}

			return result;		
	
		}

		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;

			result = base.SetDefaultValues();

			// A fresh Case component is added only if creation returns one.
			ICase obj = (ICase)(ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Case", null, CurrentUser));

			if (obj != null) 
			{
				CompList.Add(obj, m_Case);
			}

			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;				

			//first do standard loading
			result += base.InitialLoad();

			return result;
		}

		protected override string PageUrl
		{
			get { return PagePath + "/CaseViewDeposits.aspx"; }
		}
	}
}
