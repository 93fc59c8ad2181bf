/*
 * Drives the case info viewer and the external case lists through the shell host, and checks what
 * shows in the boxes and grids of the current view and what Store holds afterward. xUnit makes a
 * new test class instance, and so a new host, for each test. Each test opens the viewer with View,
 * which passes one case key or number as the applet's only argument and can switch to a tab by
 * calling its tab rule with the tab page id. Later steps call handler names on whichever applet is
 * current, so the order of Do, Set and Close calls follows the screens the user would see.
 */
using System.Linq;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.CodeEnforcement.Tests
{
	/// <summary>The case info viewer's jobs (CodeEnforcementInfoViewerApplet) and the external case lists
	/// (CaseInfoExternalApplet), through the shell's host.</summary>
	public class InfoViewerTests : HostTest
	{
		/// <summary>
		/// Opens the viewer with no opener and no close callback. The case argument may be a key
		/// such as 2 or a case number such as "CE2026-0002", and both forms are accepted.
		/// </summary>
		private void View(object caseKeyOrNumber, string tabRule = null, string tabPage = null)
		{
			host.OpenApplet("CodeEnforcementInfoViewerApplet", null, null, new[] { caseKeyOrNumber });
			// Without a tab rule the viewer stays on the tab it opens with. A tab rule is called
			// with the page id so the tab's lists are loaded before the test reads them.
			if (tabRule != null)
				Do(tabRule, tabPage);
		}

		[Fact]
		public void ViewerOpensByKeyAndByNumberOnTheCaseDescription()
		{
			View(2);
			Assert.Equal("INSPECT", Shown("ebProcessStatus"));
			Assert.Equal(2, Grid("gContacts").Rows.Count);
			// Next and previous take the case key to move to and a flag. The boxes refill from
			// case 3 and then, going back, from case 2.
			Do("InfoNextButtonClicked", 3, false);
			Assert.Equal("Shed without permit", Shown("ebCaseName"));
			Assert.Equal("ZONING", Shown("ebCaseType"));
			Assert.Equal("Low", Shown("ebPriorityDesc"));
			Do("InfoPreviousButtonClicked", 2, false);
			Assert.Equal("INSPECT", Shown("ebProcessStatus"));
			// The property tab is shown before moving on, so case 4's address fills the property
			// boxes on that same tab.
			Do("Rule_swpProperty", "tpgApplViewer2");
			Do("InfoNextButtonClicked", 4, false);
			Assert.Equal("25 River Rd", Shown("ebStreetNumber") + " " + Shown("ebStreetName"));

			// Reopening by number on the linked service request tab must still show the case name
			// and leave no error box in the output.
			View("CE2026-0002", "Rule_swpLinkSR", "tpgApplViewer8");
			Assert.Equal("Shed without permit", Shown("ebCaseName"));
			Assert.DoesNotContain(host.Output, l => l.StartsWith("error box"));
		}

		[Fact]
		public void TabsFillWithTheCaseLists()
		{
			View(2, "Rule_swpActivities", "tpgApplViewer5");
			Assert.Equal(2, Grid("gConditions").Rows.Count);
			Do("Rule_swpParentChild", "tpgApplViewer10");
			Assert.Equal(new object[] { 2 }, Keys("grChildren"));
			Do("Rule_swpStatus", "tpgApplViewer4");
			Assert.Equal("CE2026-0001", Shown("ebAPNo"));
			Do("Rule_swpCaseDescription", "tpgApplViewer1");
			Assert.Equal("Junk cars in yard", Shown("ebCaseName"));
		}

		[Fact]
		public void PickedSiteIsAssociatedOnce()
		{
			View(2, "Rule_swpProperty", "tpgApplViewer2");
			Assert.Equal("100 Main St", Shown("ebStreetNumber") + " " + Shown("ebStreetName"));
			// The same site, 7 Elm Ave, is picked twice. The store keeps one association row for
			// case 2 at address 4, and the output carries the refusal message.
			for (int i = 0; i < 2; i++)
			{
				Do("OnAssocPropAdd");
				Set("ebStreetNumber", "7");
				Set("ebStreetName", "Elm Ave");
				Do("OnSiteSelect");
			}

			Assert.Single(Store.Rows("AssociatedProperty", "Address", 4), r => (string)r["Case"] == "2");
			Assert.Contains("message box: Unable to add an association because the site is already linked or associated with this Case.", host.Output);
		}

		[Fact]
		public void DeletingDetailsDeletesOnlyThoseTheUserMayDelete()
		{
			View(2, "Rule_swpCaseDetails", "tabPage1");
			Do("OnAddDetail");
			// The detail type picked in the popup is key 3. The tab rule is then called again so
			// the grid is reloaded before rows are deleted.
			Grid("gdSearch").Select(new[] { "3" });
			Do("OnSelect");
			Assert.Equal("Vehicles on public road", Grid("gridCaseDetails").Rows.Last().Cells["gcDescription"].Value);
			Do("Rule_swpCaseDetails", "tabPage1");

			// Two deletes in a row: detail key 2 leaves the store, while exactly one row of detail
			// type 3 stays.
			host.DeleteRow("gridCaseDetails", "3");
			host.DeleteRow("gridCaseDetails", "2");

			Assert.Null(Store.Find("CaseDetail", "CaseDetailKey", 2));
			Assert.Single(Store.Rows("CaseDetail", "CaseDetailType", 3));
		}

		[Fact]
		public void ConditionRowsDeletedOneAfterTheOtherInTheActivitiesTabAreEachDeleted()
		{
			View(2, "Rule_swpActivities", "tpgApplViewer5");
			// Deleting row 3 and then row 2 without reloading the tab must delete both, leaving no
			// condition row for case 2.
			host.DeleteRow("gConditions", "3");
			host.DeleteRow("gConditions", "2");

			Assert.Empty(Store.Rows("Condition", "Case", 2));
		}

		[Fact]
		public void FeesTabShowsTotalsAndTransactionsAndFeeActionsOpenWithTheCaseKey()
		{
			View(3, "Rule_swpFees", "tpgFees");
			// Case 3's totals are 100.00 paid, 0.00 overpaid and 50.00 unpaid, read in that order
			// from the three boxes.
			Assert.Equal(new[] { "100.00", "0.00", "50.00" }, new[] { "ebPaidFees", "ebOverPayments", "ebUnpaidFees" }.Select(Shown));
			Assert.Equal(new object[] { 2, 3 }, Keys("gFeeTransactions"));
			Do("OnCaseVoidPayment");
			Assert.Contains("opened plain stand-in child Welririx.CDR.CodeEnforcement.CaseFeeVoidApplet (not in this build)(3)", host.Output);
			// The void child is closed with a Close value so the viewer is current again before
			// the pay action runs.
			host.Close(host.Applet, new object[] { "Close" });
			Do("OnCasePayFee");
			Assert.Contains("opened plain stand-in child Welririx.CDR.CodeEnforcement.CaseFeePayApplet (not in this build)(3)", host.Output);
		}

		[Fact]
		public void CreatedInspectionReloadsTheCaseWithoutAStatusMessage()
		{
			View(3);
			Do("OnCreateInspection");
			// The inspection child closes with case key 3, a null and true. The viewer reloads
			// case 3 and opens no status applet.
			host.Close(host.Applet, new object[] { 3, null, true });

			Assert.Equal("Shed without permit", Shown("ebCaseName"));
			Assert.DoesNotContain(host.Output, l => l.Contains("CodeEnforcementStatusApplet"));
		}

		[Fact]
		public void StatusChangeShowsInTheStatusLogOnceItsMessageCloses()
		{
			View(2);
			Do("OnChangeStatusState");
			Set("HTMLStatusLogComments", "Owner asked for time");
			// The status message must be saved and then closed before the status grid shows its
			// one log row with the typed comment.
			Do("OnChangeStateStatusSave");
			Do("OnAPStatusClose");

			Assert.Equal("Owner asked for time", Grid("gStatus").Rows.Single().Cells["Comments"].Value);
		}

		[Fact]
		public void ChangeContactsOpensWithTheViewerAsCaller()
		{
			View(2);
			Do("OnChangeContacts");

			// The contacts applet receives the case key and the viewer's upper-case name as its
			// caller.
			Assert.Contains("opened Welririx.CDR.CodeEnforcement.CaseChangeContactsApplet(2, \"CODEENFORCEMENTINFOVIEWER\")", host.Output);
		}

		[Fact]
		public void RemovingALinkedServiceRequestDeletesTheLink()
		{
			View(4, "Rule_swpLinkSR", "tpgApplViewer8");
			host.DeleteRow("gdServiceRequest", "101");

			Assert.Null(Store.Find("ApplicationServiceRequest", "ServiceRequest", 101));
		}

		[Fact]
		public void RelationNeedsAnotherKnownCaseNotLinkedYet()
		{
			View(4, "Rule_swpParentChild", "tpgApplViewer10");
			// Key 99 is no known case, so the parent update throws.
			Assert.Throws<System.ArgumentException>(() => Do("OnParentUpdate", 99));
			Do("OnParentUpdate", 2);
			Do("OnRelationClose");
			Do("OnParentAdd");
			// Each number is saved as a parent in turn. The assertions below need the
			// no-application, self and already-parent messages among the results, and case 3 ends
			// as parent in exactly one relationship row with an empty Capacity.
			foreach (string number in new[] { "CE9999", "CE2025-0107", "CE2026-0001", "CE2026-0002" })
			{
				Set("ebAppNo", number);
				Do("OnParentChildSave", "Parent");
			}

			Assert.Contains("page command: CmdSetValidationMsg(\"ebAppNo\", \"No application exists with this number.\")", host.Output);
			Assert.Contains("page command: CmdSetValidationMsg(\"ebAppNo\", \"Cannot make an application a parent or a child of itself.\")", host.Output);
			Assert.Contains("page command: CmdSetValidationMsg(\"ebAppNo\", \"Case is already a parent.\")", host.Output);
			Assert.Equal("", System.Convert.ToString(Store.Rows("ParentChildRelationship", "ParentCase", 3).Single()["Capacity"]));
		}

		[Fact]
		public void CasePickedInThePopupFillsTheNumber()
		{
			View(2);
			Set("ebCaseNo", "CE2026");
			// The popup is opened naming ebCaseNo as the box to fill, while the typed text CE2026
			// is in that box.
			host.Do("CodeEnforcementPopup", new object[0], "ebCaseNo");
			Grid("gdSearch").Select(new[] { "CE2026-0002" });
			Do("OnSelect");

			Assert.Equal("CE2026-0002", Shown("ebCaseNo"));
			// The pick fills only the number box: the case name stays that of case 2, the case
			// still on view.
			Assert.Equal("Junk cars in yard", Shown("ebCaseName"));
		}

		[Fact]
		public void ExternalListsShowTheCasesAtAnAddressOrOfAContractor()
		{
			host.OpenApplet("CaseInfoExternalApplet", null, null, new object[0]);
			// The address tab takes a tab name and address key 4, and lists case 3 only. The
			// contractor tab takes a contractor number and lists case 4.
			Do("DMTabCaseAddr", "tab", 4);
			Assert.Equal(new object[] { 3 }, Keys("gCaseInfoExternal"));

			Do("DMTabCaseContractor", "tab", "C-1001");
			Assert.Equal(new object[] { 4 }, Keys("gCaseInfoExternal"));
		}
	}
}
