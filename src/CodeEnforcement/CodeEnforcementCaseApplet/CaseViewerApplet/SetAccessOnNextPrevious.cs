using System.Collections;
using System.Security.Principal;

using Welririx.UI.Web.Controls;
using Welririx.Security.Authentication;
using Welririx.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Acknowledgement;
using Welririx.CDR;


namespace Welririx.CDR.CodeEnforcement
{
    public partial class CaseViewerApplet : ApplicationViewerBaseApplet
    {
        /// <summary>
        /// Determines access to the next and previous button
        /// </summary>
        private Result SetAccessOnNextPrevious()
        {
            Result result = Result.Success;

            // Each tab's rule runs with that tab's client id. Only the last call's result is kept,
            // before the tab command's result is added.
            foreach (DictionaryEntry de in TabIds)
            {
                object[] parms = new object[] { ((TabStruct)de.Value).ClientId };
                result = VisualApplet.CallEventProc(this.VContext, ((TabStruct)de.Value).Rule, null, parms);
            }

            // When UseDefaultTab is false: Always set to the last selected tab
            // When UseDefaultTab is true: Always set to the default tab
            string lastActiveTab = this.GetControlValue<string>(this.TabDecorator + "tpApplInfo");
            if (this.UseDefaultTab)
            {
                lastActiveTab = m_defaultTabID;
            }

            // The current-tab command is always sent: the last selected tab, or m_defaultTabID
            // when UseDefaultTab is set.
            result += Page.AddCommand(new CmdSetCurrentTab(this.TabDecorator + "tpApplInfo", lastActiveTab));

            return result;
        }
    }
}
