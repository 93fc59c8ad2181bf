namespace Welririx.CDR.CodeEnforcement {
  using System;
  using System.ComponentModel;
  using System.Web;
  using System.Web.UI;
  using System.Web.UI.HtmlControls;
  using System.Web.UI.WebControls;
  
  using Welririx.Core;
  using Welririx.Core.Business;
  using Welririx.Core.Data;
  using Welririx.Core.Collections;
  using Welririx.UI.Web;
  using Welririx.UI.Web.Controls;
  using Welririx.UI.Web.Events;
  using Welririx.UI.Web.Validation;

  /// <summary>
  /// Shows a group box with a label, labelNoAccess. The fields bind to markup controls with the
  /// same IDs.
  /// </summary>
  public class CaseInformationViewerBlankGB : System.Web.UI.UserControl {    
    protected Welririx.UI.Web.Controls.Label labelNoAccess;
    protected Welririx.UI.Web.Controls.GroupBox GBInformation;

    private void Page_Load(object sender, System.EventArgs e) {
    }

    #region Web Form Designer generated code
    /// <summary>
    /// Page_Load must be attached before the base Init runs, following the designer pattern. Keep
    /// this call if the method is regenerated.
    /// </summary>
    override protected void OnInit(System.EventArgs e) {
      //
      // CODEGEN: This call is required by the ASP.NET Web Form Designer.
      //
      InitializeComponent();
      base.OnInit(e);
    }
    
    /// <summary>
    ///        Required method for Designer support - do not modify
    ///        the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {    
      this.Load += new System.EventHandler(this.Page_Load);
    }
    #endregion
  }
}
