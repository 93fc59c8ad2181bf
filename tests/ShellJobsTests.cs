using System.Linq;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.CodeEnforcement.Tests
{
	/// <summary>The jobs of the first slice, run through the host the shell uses.</summary>
	public class ShellJobsTests
	{
		private readonly Host host = new Host();

		[Fact]
		public void CaseViewerPageNamesTheCaseViewerApplet()
		{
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
		public void CaseStatusShowsItsMessagesAndCloses()
		{
			VisualApplet status = OpenStatus(2, 2);

			Assert.Equal("Begin", ((TextButton)status.FindControl("tbBeginMsg")).Text);
			Assert.Equal("Zoom", ((TextButton)status.FindControl("tbZoomMsg")).Text);
			Assert.Equal("End", ((TextButton)status.FindControl("tbEndMsg")).Text);
			host.Do("OnAPStatusClose", new object[0]);
			Assert.Empty(host.Applets);
		}

		[Fact]
		public void CaseStatusLeavesTheZoomOutWithoutARecordToZoomTo()
		{
			VisualApplet status = OpenStatus(2, 1);

			Assert.Null(((TextButton)status.FindControl("tbZoomMsg")).Text);
		}

		private VisualApplet OpenStatus(int caseKey, int zoomKey)
		{
			return host.OpenApplet("CodeEnforcementStatusApplet", null, null,
				new object[] { true, true, caseKey, "Begin", "Zoom", "End", "Welririx.CDR.CodeEnforcement.CaseViewerApplet", zoomKey });
		}
	}
}
