/*
 * Opens a log viewer window for one case detail. InitView parses the key, loads the detail and its
 * log collection, and registers both in the component list as Detail and DetailLog. It then opens
 * CaseDetailLogViewer.aspx at 673 by 536. An empty key opens the window without loading anything.
 * Exceptions, such as a key that isn't an integer, open an error box instead.
 */
using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for CaseDetailLogApplet.
	/// </summary>
	public class CaseDetailLogApplet : Welririx.UI.Web.ChildVisualApplet
	{
		#region Constants
		private const string m_DETAIL = "Detail";
		private const string m_DETAILLOG = "DetailLog";
		#endregion

		#region Constructor
		public CaseDetailLogApplet()
		{
		}
		#endregion

		#region Misc Applet Overrides
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			try
			{
				result = base.SetDefaultValues();
			}
			catch(Exception e)
			{
				this.OpenErrorBox(e);
			}

			return result;
		}
		public override Result InitView(object oKey)
		{
			Result rc = Result.Success;
			try
			{
				string sKey = oKey.ToString();
				ICaseDetail oDetail = (ICaseDetail) NewComponent("Welririx.CDR.CodeEnforcement.CaseDetail");
				ICaseDetailLogCollection oDetailLog = (ICaseDetailLogCollection) NewComponent("Welririx.CDR.CodeEnforcement.CaseDetailLogCollection");
                
				if(oDetail != null && oDetailLog != null)
				{
					this.CompList.Add(oDetail, m_DETAIL);
					this.CompList.Add(oDetailLog, m_DETAILLOG);
					if(sKey.Length > 0)
					{
						oDetail.CaseDetailKey = int.Parse(sKey);
						oDetailLog.CaseDetail = int.Parse(sKey);

						rc = oDetail.LoadByKey();
						// The log loads only if the detail loaded, and its result replaces the
						// detail's result.
						if(rc.IsSuccess)
							rc = oDetailLog.Load();
					}
					// The window opens even when loading returned a failed result.
					OpenWindow(this.PagePath + @"/CaseDetailLogViewer.aspx", 673, 536);
				}
			}
			catch(Exception e)
			{
				this.OpenErrorBox(e);
			}

			return rc;
		}
		#endregion
	}
}
