// This class is the code behind file for CaseViewerTabAllFees.ascx.  It defines handlers for the server-side events defined within the .ascx.

namespace Welririx.CDR.CodeEnforcement
{
   using System;
   using Welririx.Core;
   using Welririx.UI.Web.Controls;

   /// <summary>
   /// CaseViewerTabAllFees provides all the controls that will be used in CaseViewer to provide the user with an all inclusive
   /// view of all fees applied to an application in a spreadsheet like format.
   /// </summary>
   public class CaseViewerTabAllFees : System.Web.UI.UserControl
   {
      /// <summary>
      /// ASP.NET assigns each field from the .ascx control with the same ID. A field whose control
      /// is missing stays null, so a rename must be made in both files.
      /// </summary>
      protected TextTemplate ttActFeesPayFeesLink;
      protected Label labelActFeesPayFeesLink;
      protected TextTemplate ttActFeesRefundFeeLink;
      protected Label labelActFeesRefundFeeLink;
      protected TextTemplate ttMaintRecalculateFee;
      protected Label labelMaintRecalcFeeLink;
      protected TextTemplate ttMaintWaiveFee;
      protected Label labelMaintWaiveFeeLink;
      protected TextTemplate ttActFeesCreateFeeLink;
      protected Label labelActFeesCreateFeeLink;
      protected TextTemplate ttMaintAdjustFee;
      protected Label labelMaintAdjustFeeLink;
      /// <summary>
      /// Declaring the columns here does not set their display order; the grid markup decides that.
      /// </summary>
      protected Grid gAllFees;
      protected GridColumn gcFeeKey;
      protected GridColumn gcFeeStatus;
      protected GridColumn gcFeeCode;
      protected GridColumn gcFeeDescription;
      protected GridColumn gcValue;
      protected GridColumn gcQuantity;
      protected GridColumn gcAmount;
      protected GridColumn gcUnpaidAmount;
      protected GridColumn gcDestinationBudgetNumber;
      protected GridColumn gcSourceBudgetNumber;
      protected GridColumn gcLien;
      protected GridColumn gcWaived;
      protected GridColumn gcPaidDateTime;
      protected GridColumn gcAppliedDate;
      protected GridColumn gcComments;

      /// <summary>
      /// Handles the Page_Load event of the CaseViewerTabAllFees user control.
      /// </summary>
      /// <param name="sender">The object that sent the event.</param>
      /// <param name="e">The EventArgs for the event.</param>
      /// <remarks>
      /// Declared as a variation of System.Web.UI.WebControls.Page_Load event.
      /// </remarks>
      private void Page_Load(object sender, EventArgs e)
      {
      }

      /// <summary>
      /// OnInit is the standard method provided by the .NET architecture to initialize a .aspx file.
      /// Declared as a variation of System.Web.UI.WebControls.Page_Init event.
      /// </summary>
      protected override void OnInit(System.EventArgs e)
      {
         // Load is subscribed before base.OnInit raises Init, so Page_Load is already wired when
         // the Load phase runs. Subscribing after Load would miss the event for that request.
         InitializeComponent();
         base.OnInit(e);
      }

		/// <summary>
		/// Required method for Designer support - DO NOT Modify the contents of this method with the 
      /// code editor.  The Infrastructure Code Generator generates required designer method calls.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new EventHandler(this.Page_Load);
		}
   }
}
