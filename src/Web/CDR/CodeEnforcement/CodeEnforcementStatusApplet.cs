/*
 * Applet that shows the status of one case on CodeEnforcementStatus.aspx. SetDefaultValues puts a
 * single Case component into the component list under the key "Case". InitView saves the messages
 * and keys into state, loads that case by key, and opens the page as a modal window or as a view.
 * InitialLoad later reads the saved values back onto the page's text buttons, and
 * CleanUpStateSettings clears them. The check-status action closes the modal view and names
 * OnCheckApplicationStatus, which opens a child applet for the loaded case's key.
 */
using System;
using Welririx.Core;
using Welririx.Core.Security;
using Welririx.CDR;
using Welririx.ServicePointCDR;
using Welririx.CDR.Licensing;
using Welririx.Core.Business;
using Welririx.Core.Database;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.CodeEnforcement
{
    public class CodeEnforcementStatusApplet : ChildVisualApplet
    {
        /// <summary>
        /// Used as the component's ID in CompList and as the name of the business object on the
        /// page. InitView and OnCheckApplicationStatus fetch the case through this same key.
        /// </summary>
        private const string m_CASE = "Case";

        public CodeEnforcementStatusApplet()
        {
        }
        
	protected override Result RetrieveStateSettings()
		{
			Result theResult = base.RetrieveStateSettings();

			return theResult;
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
		}

		/// <summary>
		/// Clears exactly the six state keys that InitView writes and InitialLoad reads. A new
		/// state key added there must be cleared here as well.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			this.ClearStateValue("BeginMessage");
			this.ClearStateValue("EndMessage");
			this.ClearStateValue("ZoomMessage");
			this.ClearStateValue("TheKey");
			this.ClearStateValue("ZoomMoniker");
			this.ClearStateValue("ZoomKey"); //overridden to manage userdefined state (UDS)
		}

		/// <summary>
		/// The list is cleared before the add, so calling this again still leaves one Case
		/// component under m_CASE. An exception goes to the error box, and the base result is
		/// returned unchanged.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result theResult = Result.Success;

			try
			{
				theResult = base.SetDefaultValues();
			
				if (this.CompList != null)
				{
					this.CompList.Clear();
				}
				this.CompList.Add(NewComponent("Welririx.CDR.CodeEnforcement.Case", Context.CurrentUser), m_CASE);   
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return theResult;
		}

		/// <summary>
		/// Binds CodeEnforcementStatus.aspx to the Case component by the m_CASE name and its full
		/// type name.
		/// </summary>
		public override Result GetMainBusObjPageCollection (out Welririx.UI.Web.BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add(new BusObjPageItem("CodeEnforcementStatus.aspx", m_CASE, "Welririx.CDR.CodeEnforcement.Case"));            
			return Result.Success;
		}

		/// <summary>
		/// The base load runs first, and the buttons are filled only if it succeeds. TheKey and
		/// ZoomKey must have been saved as ints by InitView, because casting a missing state value
		/// to int throws.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result theResult = Result.Success;
			theResult += base.InitialLoad();

			if (theResult.IsSuccess)
			{
				string sBeginMessage = (string) GetStateValue("BeginMessage");
				string sZoomMessage = (string) GetStateValue("ZoomMessage");
				string sEndMessage = (string) GetStateValue("EndMessage");
				string sZoomMoniker = (string) GetStateValue("ZoomMoniker");
				int nCaseKey = (int) GetStateValue("TheKey");
				int nZoomKey = (int) GetStateValue("ZoomKey");
         
				TextButton pBeginButton = (TextButton) FindControl("tbBeginMsg");
				TextButton pEndButton = (TextButton) FindControl("tbEndMsg");
				TextButton pZoomButton = (TextButton) FindControl("tbZoomMsg");
				
				// Each button keeps its markup text unless its message is non-empty. The begin and
				// end buttons also lose their underline.
				if(pBeginButton != null && sBeginMessage != null && sBeginMessage.Length > 0)
				{
					pBeginButton.Text = sBeginMessage;
					pBeginButton.Font.Underline = false;
				}
				// The zoom text is set only when ZoomKey is above 1 and both the zoom message and
				// the moniker are non-empty. For example, ZoomKey 1 with a message still leaves
				// the default text.
				if(pZoomButton != null && nZoomKey > 1 && sZoomMessage != null && sZoomMessage.Length > 0 && sZoomMoniker != null && sZoomMoniker.Length > 0)
				{
					pZoomButton.Text = sZoomMessage;
				}
				if(pEndButton != null && sEndMessage != null && sEndMessage.Length > 0)
				{
					pEndButton.Text = sEndMessage;
					pEndButton.Font.Underline = false;
				}
			}

			return theResult;
		}

		/// <summary>
		/// A null argument skips saving its state value, so any earlier value for that key stays in
		/// place. The zoom message is saved only when bAddZoom is also true.
		/// </summary>
		public Result InitView(bool bModal, bool bAddZoom, object objKey, string sBeginMessage, string sZoom, string sEndMessage, string sZoomMoniker, object objZoomKey)
		{
			Result theResult = Result.Success;

			try
			{
                
				if(sBeginMessage != null )
				{
					this.SaveStateValue("BeginMessage", sBeginMessage);
				}
				if(sZoom != null )
				{
					if(bAddZoom)
						this.SaveStateValue("ZoomMessage", sZoom);
				}
				if(sEndMessage != null)
				{
					this.SaveStateValue("EndMessage", sEndMessage);
				}
                
				if(objKey != null)
				{
					this.SaveStateValue("TheKey", (int) objKey);
				}
				if(sZoomMoniker != null)
				{
					this.SaveStateValue("ZoomMoniker", sZoomMoniker);
				}
				if(objZoomKey != null)
				{
					this.SaveStateValue("ZoomKey", (int) objZoomKey);
				}
			
				// objKey is cast even when it was null. In that case the cast throws, and the
				// catch reports it through the error box.
				int oCaseKey = (int) objKey;
				ICase theCase = (ICase) CompList.GetByID(m_CASE);
				theCase.CaseKey = oCaseKey;
				theResult = theCase.LoadByKey();
			
				// The page opens only after LoadByKey succeeds. On failure the description is
				// thrown so the error box shows it, and the failed result is still returned.
				if(theResult.IsSuccess)
				{
					if(bModal)
					{			
						theResult = OpenModalWindow(PagePath + "/CodeEnforcementStatus.aspx", 770, 386, "Case Status");
					}
					else
					{
						SetViewPage(PagePath + "/CodeEnforcementStatus.aspx");
					}
				}
				else
				{
					throw new Exception(theResult.Description);
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return theResult;
		}

		/// <summary>
		/// Emptying the component list before CloseView drops the Case component. SetDefaultValues
		/// must run again before the applet is reused.
		/// </summary>
		public void OnAPStatusClose()
		{
			this.CompList.Clear();
			CloseView();
		}
		
		/// <summary>
		/// Passes the name of OnCheckApplicationStatus below to CloseModalView. It always returns
		/// Success, whatever the follow-up does.
		/// </summary>
		public Result OnCheckStatus()
		{
			Result theResult = Result.Success;
			
			CloseModalView("OnCheckApplicationStatus");
            
			return theResult;
		}

		public Result OnCheckApplicationStatus()
		{	
			Result theResult = Result.Success;
			ICase theCase = (ICase) CompList.GetByID(m_CASE);
			// The child applet is called only for a present case whose key is above 1. A key of 1,
			// which matches SiteStruct's default, returns Success without calling it.
			if(theCase != null && theCase.CaseKey > 1)
			{	
				theResult = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseCheckApplicationStatusApplet",null, true, theCase.CaseKey);
			}
			return theResult;	
		}
	}
}
