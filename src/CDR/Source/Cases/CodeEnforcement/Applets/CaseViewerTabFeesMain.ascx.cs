// This class is the code behind file for CaseViewerTabFeesMain.ascx.cs.  It defines handlers for the server-side events defined within the .ascx.
namespace Welririx.CDR.CodeEnforcement
{
   using System;
   using Welririx.Core;
   using Welririx.UI.Web.Controls;

	/// <summary>
   /// The CaseViewerTabFeesMain user control provides the ability to handle multiple user controls in the CaseViewer.
	/// </summary>
	public class CaseViewerTabFeesMain : System.Web.UI.UserControl
	{
      /// <summary>
      /// Each protected field is filled by ASP.NET from the control in the .ascx with the same ID.
      /// Renaming only one side leaves the field null.
      /// </summary>
      protected EditBox ebTotalFeesCharged;
      protected EditBox ebUnpaidFees;
      protected EditBox ebPaidFees;
      protected EditBox ebOverPayments;
      protected EditBox ebAmountDueNow;
      protected TextTemplate ttActFeesRefundOverpaymentLink;
      protected Label labelActFeesRefundOverpaymentLink;
      protected TextTemplate ttActFeesTransferOverpaymentLink;
      protected Label labelActFeesTransferOverpaymentLink;
      protected TabPane tpApplicationFees;
      protected TabPage tpgAllFees;
      protected TabPage tpgFeeDeposits;
      protected TabPage tpgFeeTransactions;

      /// <summary>
      /// Handles the Page_Load event of the CaseViewerTabFeesMain user control.
      /// </summary>
      /// <param name="sender">The object that sent the event.</param>
      /// <param name="e">The EventArgs for the event.</param>
      /// <remarks>
      /// Declared as a variation of System.Web.UI.WebControls.Page_Load event.
      /// </remarks>
      private void Page_Load(object sender, EventArgs e)
      {
      }

		#region Web Form Designer generated code
      /// <summary>
      /// OnInit is the standard method provided by the .NET architecture to initialize a .ascx file.
      /// Declared as a variation of System.Web.UI.WebControls.Page_Init event.
      /// </summary>
		override protected void OnInit(System.EventArgs e)
		{
			// Load is hooked during Init, before base.OnInit, so Page_Load is attached before the
			// Load phase fires. Hooking it after Load would skip it for that request.
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
