/*
 * Checks the smaller shell jobs: opening a page by its file name, the standard operating
 * procedures per case type, the case status message applet and the start-case error list. The
 * status applet is opened through OpenStatus with a fixed argument layout. The error list takes
 * three parallel Hashtables that AddError fills at the same row index.
 */
using System.Collections;
using System.Linq;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.CodeEnforcement.Tests
{
	/// <summary>The jobs of the first slice, run through the host the shell uses.</summary>
	public class ShellJobsTests : HostTest
	{
		[Fact]
		public void CaseViewerPageNamesTheCaseViewerApplet()
		{
			// The page file name alone must resolve to one applet, the case viewer.
			host.OpenPage("CaseViewer.aspx");

			Assert.EndsWith("CaseViewerApplet", Host.Name(host.Applets.Single()));
		}

		[Fact]
		public void StandardOperatingProceduresShowTheTextOfTheCaseType()
		{
			VisualApplet nuisance = host.OpenApplet("CaseStdOperatingProceduresApplet", null, null, new object[] { 2 });
			VisualApplet zoning = host.OpenApplet("CaseStdOperatingProceduresApplet", null, null, new object[] { 3 });

			Assert.StartsWith("Inspect the site", ((CaseStdOperatingProcedures)nuisance.Page).StandardOperatingProcedures.Inner);
			Assert.StartsWith("Check the parcel's zoning", ((CaseStdOperatingProcedures)zoning.Page).StandardOperatingProcedures.Inner);
		}

		[Fact]
		public void CaseStatusShowsItsMessagesAndClosesAndNoZoomWithoutARecord()
		{
			VisualApplet status = OpenStatus(2, 2);

			Assert.Equal("Begin", ((TextButton)status.FindControl("tbBeginMsg")).Text);
			Assert.Equal("Zoom", ((TextButton)status.FindControl("tbZoomMsg")).Text);
			Assert.Equal("End", ((TextButton)status.FindControl("tbEndMsg")).Text);
			// Closing the status applet leaves the host with no applet open.
			host.Do("OnAPStatusClose", new object[0]);
			Assert.Empty(host.Applets);

			// Opened again with zoom key 1 instead of 2, the zoom button has no text.
			Assert.Null(((TextButton)OpenStatus(2, 1).FindControl("tbZoomMsg")).Text);
		}

		[Fact]
		public void StartCaseErrorsListOneRowPerError()
		{
			// Index 0 holds the error kind, 1 the message and 2 the extra text, all keyed by the
			// same row number.
			Hashtable[] errors = { new Hashtable(), new Hashtable(), new Hashtable() };
			AddError(errors, CreateCodeEnforcementApplet.eValidationErrors.CaseTypeError, "Case type is required", "");
			AddError(errors, CreateCodeEnforcementApplet.eValidationErrors.PrimarySiteError, "Parcel is required", "12-345");

			VisualApplet startErrors = host.OpenApplet("StartCaseErrorsApplet", null, null, new object[] { "parcel", errors });

			GridState rows = ((Grid)startErrors.FindControl("gdErrors")).State;
			Assert.Equal(2, rows.Rows.Count);
			Assert.Equal("Case Type", rows.Rows[0].Cells["colError"].Value);
			Assert.Equal("Primary parcel", rows.Rows[1].Cells["colError"].Value);
			// The second row's description joins the message and its non-empty extra with a colon
			// and a space.
			Assert.Equal("Parcel is required: 12-345", rows.Rows[1].Cells["colDescription"].Value);
		}

		private static void AddError(Hashtable[] errors, CreateCodeEnforcementApplet.eValidationErrors error, string message, string extra)
		{
			// The next row is the count of the first table, so rows run 0, 1, 2 as errors are
			// added. For this to hold, all three tables must be filled together.
			int row = errors[0].Count;
			errors[0][row] = error;
			errors[1][row] = message;
			errors[2][row] = extra;
		}

		private VisualApplet OpenStatus(int caseKey, int zoomKey)
		{
			// The arguments are two flags, the case key, the begin, zoom and end texts, the applet
			// the zoom opens, and the zoom record key.
			return host.OpenApplet("CodeEnforcementStatusApplet", null, null,
				new object[] { true, true, caseKey, "Begin", "Zoom", "End", "Welririx.CDR.CodeEnforcement.CaseViewerApplet", zoomKey });
		}
	}
}
