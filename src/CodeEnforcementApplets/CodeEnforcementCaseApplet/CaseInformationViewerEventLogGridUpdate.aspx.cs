/*
 * Code-behind for an event log viewer page. It declares edit boxes for the log type, the date
 * range, the total time and who started and stopped the log, plus a navigation bar, a group box
 * and a comments control. Page_Load is empty, and because the class has no OnInit, nothing in it
 * attaches that handler to the Load event.
 */
namespace Welririx.CDR.CodeEnforcement {
  using System;
  using System.Web;
  using System.Web.SessionState;
  using System.Web.UI;
  using System.Web.UI.HtmlControls;
  using System.Web.UI.WebControls;
  using Welririx.Core;
  using Welririx.Core.Business;
  using Welririx.Core.Data;
  using Welririx.Core.Collections;
  using Welririx.Core.Enums;
  using Welririx.Exceptions;
  using Welririx.EventLog;
  using Welririx.Messaging;
  using Welririx.UI.Web;
  using Welririx.UI.Web.Events;
  using Welririx.UI.Web.Validation;
  using Welririx.UI.Web.Controls;
  using Welririx.Utility;
  using Welririx.Property;
  using Welririx.Resources;

  public class CaseInformationViewerEventLogGridUpdate : Welririx.UI.Web.Controls.InfoViewerPage {
    //============================================================================
    // Page controls
    //============================================================================
    protected System.Web.UI.HtmlControls.HtmlForm Form1;
    /// <summary>
    /// These fields map by ID to same-named controls in the markup; this class never reads or
    /// writes them.
    /// </summary>
    protected Welririx.UI.Web.Controls.EditBox ebLogType;
    protected Welririx.UI.Web.Controls.EditBox ebLogFromDate;
    protected Welririx.UI.Web.Controls.EditBox ebTotalTime;
    protected Welririx.UI.Web.Controls.EditBox ebStartedBy;
    protected Welririx.UI.Web.Controls.EditBox ebStoppedBy;
    protected Welririx.UI.Web.Controls.EditBox ebLogToDate;
    protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
    protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
    protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;

    protected void Page_Load(object sender, EventArgs e) {

    }
  }
}
