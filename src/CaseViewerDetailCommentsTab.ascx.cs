/*
 * A user control for the case detail comments tab. Its load handler is empty, so the code-behind
 * adds no behavior of its own on top of the control.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Diagnostics;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Query;
using Welririx.Code;
using Welririx.Code.Common;
using Welririx.CDR;
using Welririx.Licensing;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	///		Summary description for CaseViewerDetailCommentsTab.
	/// </summary>
	public class CaseViewerDetailCommentsTab : System.Web.UI.UserControl
	{

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
