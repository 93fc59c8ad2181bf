/*
 * Drives the case viewer and the child applets it opens through the test host. Each test opens an
 * applet with a case key, calls its handlers by name with Do, types into controls with Set, and
 * checks three things: what the page shows, what the store holds and what the host wrote to its
 * output. A tab's view and grids are read only after its rule has been called with the tab page's
 * ID. Handlers that a case may not reach are expected to throw ArgumentException, which the tests
 * treat as the control being hidden or refused.
 */
using System.Linq;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.CodeEnforcement.Tests
{
	/// <summary>The case viewer's jobs (CaseViewerApplet, CaseViewerDetailApplet), through the shell's host.</summary>
	public class CaseViewerTests : HostTest
	{
		/// <summary>
		/// Opens the case viewer with the case key as the single element of its argument array.
		/// When a tab rule is given, it calls that rule with the page ID, so the tab's grids exist
		/// before the test reads them.
		/// </summary>
		private void View(int caseKey, string tabRule = null, string tabPage = null)
		{
			host.OpenApplet("CaseViewerApplet", null, null, new object[] { caseKey });
			if (tabRule != null)
				Do(tabRule, tabPage);
		}

		/// <summary>
		/// Case 2 opens with its status and milestone labels, primary contact and address filled.
		/// Its tab pane has fourteen pages, and the case description view is placed in the first
		/// viewer page.
		/// </summary>
		[Fact]
		public void ViewerShowsTheCaseHeaderAndItsFirstTab()
		{
			View(2);

			Assert.Equal("Status: OPEN", Shown("labelCaseStat1"));
			Assert.Equal("Milestone: INSPECT", Shown("labelCaseStat2"));
			Assert.Equal("Owens", Shown("ebPrimaryContact"));
			Assert.Equal("Main St", Shown("ebAddress"));
			Assert.Equal(14, ((TabPane)Host.Find(host.Applet.Page, "tpApplInfo")).Pages.Count);
			Assert.Contains("view /CodeEnforcement/CaseViewerTabCaseDesc.ascx in tpgApplViewer1", host.Output);
		}

		/// <summary>
		/// Case 3's milestone hides contacts, so the tab rule and the change handler both throw.
		/// After the viewer steps back to case 2, the tab lists contacts 2 and 3 and the change
		/// opens the change-contacts applet.
		/// </summary>
		[Fact]
		public void ContactsTabAndChangeContactsAreHiddenWhereTheMilestoneHidesContacts()
		{
			View(3);
			Assert.Throws<System.ArgumentException>(() => Do("Rule_swpContacts", "tpgContacts"));
			Assert.Throws<System.ArgumentException>(() => Do("OnChangeContacts"));

			Do("InfoPreviousButtonClicked", 2, false);
			Do("Rule_swpContacts", "tpgContacts");
			Assert.Equal(new object[] { 2, 3 }, Keys("gContacts"));
			Do("OnChangeContacts");
			Assert.EndsWith("CaseChangeContactsApplet", Host.Name(host.Applet));
		}

		/// <summary>
		/// With no criteria the search shows only a prompt. A % in the name box matches the cases
		/// in the order CE2026-0001, CE2026-0002, CE2025-0107. Two steps forward reach the third
		/// hit, a third step gives the last-case message, and one step back returns to the second
		/// hit.
		/// </summary>
		[Fact]
		public void SearchShowsTheFirstHitAndStepsThroughTheRest()
		{
			host.OpenApplet("CaseViewerApplet", null, null, new object[0]);
			Do("OnSearchCases");
			Assert.Contains("message box: Enter a case number, name or address to search.", host.Output);

			Set("EBCaseName", "%");
			Do("OnSearchCases");
			Assert.Equal("CE2026-0001", Shown("ebCaseNumber"));
			Assert.Equal("HIGH", Shown("ebPriority"));
			Do("OnViewNext");
			Do("OnViewNext");
			Assert.Equal("CE2025-0107", Shown("ebCaseNumber"));
			Do("OnViewNext");
			Assert.Contains("message box: This is the last case.", host.Output);
			Do("OnViewPrevious");
			Assert.Equal("CE2026-0002", Shown("ebCaseNumber"));

			// Clearing also empties the address boxes, such as ebCity. A search right after a
			// clear therefore has no criteria, and the prompt appears a second time.
			Do("OnClear");
			Set("ebCity", "Shelbyville");
			Do("OnSearchCases");
			Assert.Equal("CE2026-0002", Shown("ebCaseNumber"));
			Do("OnClear");
			Assert.Equal("", Shown("ebCity"));
			Do("OnSearchCases");
			Assert.Equal(2, host.Output.Count(l => l.EndsWith("message box: Enter a case number, name or address to search.")));
		}

		/// <summary>
		/// Case 4 has no next milestone, and case 3 throws on the override handler. Only case 2
		/// opens the supervisor override applet.
		/// </summary>
		[Fact]
		public void SupervisorOverrideNeedsANextMilestone()
		{
			View(4);
			Do("OnSupervisorOverride");
			Assert.Contains("message box: The case has no next milestone to override to.", host.Output);
			View(3);
			Assert.Throws<System.ArgumentException>(() => Do("OnSupervisorOverride"));

			View(2);
			Do("OnSupervisorOverride");
			Assert.EndsWith("CaseSupervisorOverrideApplet", Host.Name(host.Applet));
		}

		[Fact]
		public void CaseMovesOnOnlyWhenItsStatusChecksAreMet()
		{
			View(2, "Rule_swpLogs", "tpgLogs");
			Do("OnEventLogRowAdd");
			Set("ebLogType", "CALL");
			Set("HTMLComments1", "Owner called back");
			Do("OnClickSaveEventLog");
			Assert.Equal("Milestone: INSPECT", Shown("labelCaseStat2"));
			// BOARDUP held it; the scheduled reinspection and the review are not checks of INSPECT
			Do("Rule_swpConditions", "tpgConditions");
			// Deleting condition row 2 removes what held the milestone, so the next notice log can
			// move the case on.
			host.DeleteRow("gConditions", "2");
			Do("Rule_swpLogs", "tpgLogs");
			Do("OnEventLogRowAdd");
			Set("ebLogType", "NOTICE");
			Set("HTMLComments1", "Notice posted on the gate.");
			Do("OnClickSaveEventLog");
			Assert.Equal("Milestone: HEARING", Shown("labelCaseStat2"));

			// Saving an override on case 4, which has no next milestone, stores no supervisor
			// approval row.
			host.OpenApplet("CaseSupervisorOverrideApplet", null, null, new object[] { 4 });
			Do("OnSupervisorOverrideSave");
			Assert.Empty(Store.Rows("SupervisorApproval", "Case", 4));

			// The status applet is opened with true and the key of the case just changed. It shows
			// INTAKE, the case row's ProcessState holds 2, and one required-status row, Priority,
			// is left.
			host.OpenApplet("CaseChangeStatusStateApplet", null, null, new object[] { 4 });
			Set("ebProcessStatus", "INTAKE");
			Do("OnChangeStateStatusSave");
			host.OpenApplet("CaseCheckApplicationStatusApplet", null, null, new object[] { true, 4 });
			Assert.Equal(new[] { "INTAKE", "2", "Priority" }, new[] { Shown("ebProcessState"), (string)Store.Find("Case", "CaseKey", 4)["ProcessState"], (string)Grid("gRequiredStatus").Rows.Single().Cells["gcItemDescriptionRF"].Value });
		}

		/// <summary>
		/// Approving with nothing selected gives a message, and selecting conditions 2 and 3 opens
		/// the multi-approval applet. After BOARDED is saved and a supervisor's user name and
		/// password are entered, the viewer is back and condition 2's approval code cell shows
		/// BOARDED.
		/// </summary>
		[Fact]
		public void ApprovingConditionsNeedsOneSelectedAndTakesSeveralTogether()
		{
			View(2, "Rule_swpContacts", "tpgContacts");
			Do("Rule_swpConditions", "tpgConditions");
			Do("OnMultiCondApprv");
			Assert.Contains("message box: At least one condition must be selected.", host.Output);

			Grid("gConditions").Select(new[] { "2", "3" });
			Do("OnMultiCondApprv");
			Assert.EndsWith("CaseConditionMultiApprovalApplet", Host.Name(host.Applet));

			Set("ebApproval", "BOARDED");
			Do("OnConditionSaveClose");
			Set("ebUserName", "jsuper");
			Set("ebPassword", "super1");
			Do("OnConditionSuperSave");
			Assert.EndsWith("CaseViewerApplet", Host.Name(host.Applet));
			Assert.Equal("BOARDED", Grid("gConditions").Rows.Single(r => r.Key.ToString() == "2").Cells.Single(c => c.Column.Bind == "ApprovalCode.Code").Value);
		}

		/// <summary>
		/// Deleting grid row 3 removes only condition record 3; condition 2 and the shown priority
		/// stay.
		/// </summary>
		[Fact]
		public void DeletingAConditionRowDeletesItsRecord()
		{
			View(2, "Rule_swpConditions", "tpgConditions");
			host.DeleteRow("gConditions", "3");

			Assert.Null(Store.Find("Condition", "CaseConditionKey", 3));
			Assert.NotNull(Store.Find("Condition", "CaseConditionKey", 2));
			Assert.Equal("HIGH", Shown("ebPriority"));
		}

		/// <summary>
		/// The popup is opened for the gcConditionType column, and picking type 4 writes key 4 into
		/// the one row being added to the conditions grid.
		/// </summary>
		[Fact]
		public void ConditionTypePickedInThePopupGoesIntoTheEditorRow()
		{
			View(3, "Rule_swpConditions", "tpgConditions");
			host.Do("CaseConditionTypePopup", new object[0], "gcConditionType");
			Grid("gdSearch").Select(new[] { "4" });
			Do("OnSelect");

			Assert.Equal(4, Grid("gConditions").AddedRows.Single().Cells["ConditionType.ConditionTypeKey"].Value);
		}

		/// <summary>
		/// Picking detail type 3 twice leaves one detail of that type in the store. Of the two
		/// deletions, row 3's is refused with a validation message naming its type, and detail 2 is
		/// deleted.
		/// </summary>
		[Fact]
		public void DetailTypePickedInThePopupIsAddedOnceAndOnlyDetailsTheUserMayDeleteAreDeleted()
		{
			View(2, "Rule_swpDetails", "tpgDetails");
			for (int i = 0; i < 2; i++)
			{
				Do("OnAddDetail");
				Grid("gdSearch").Select(new[] { "3" });
				Do("OnSelect");
			}
			Assert.Single(Store.Rows("CaseDetail", "CaseDetailType", 3));
			Assert.Contains("Vehicles on public road", Grid("gridCaseDetails").ToString());
			Do("Rule_swpDetails", "tpgDetails");

			host.DeleteRow("gridCaseDetails", "3");
			host.DeleteRow("gridCaseDetails", "2");

			Assert.Contains("validation message on gridCaseDetails: User does not have access to delete Vehicles on public road case details.", host.Output);
			Assert.Null(Store.Find("CaseDetail", "CaseDetailKey", 2));
			Assert.Single(Store.Rows("CaseDetail", "CaseDetailType", 3));
		}

		/// <summary>
		/// Saving detail 2's value stores it and writes one log row with that new value, and
		/// save-and-close leaves no applet open. Calling save on detail 3's viewer throws.
		/// </summary>
		[Fact]
		public void DetailViewerSavesTheValueAndLogsTheChange()
		{
			host.OpenApplet("CaseViewerDetailApplet", null, null, new object[] { 2 });
			Set("ebValue", "4");
			Do("OnClickSaveAndClose");

			Assert.Equal("4", Store.Find("CaseDetail", "CaseDetailKey", 2)["Value"]);
			Assert.Single(Store.Rows("CaseDetailLog", "NewValue", "4"));
			Assert.Null(host.Applet);

			host.OpenApplet("CaseViewerDetailApplet", null, null, new object[] { 3 });
			Assert.Throws<System.ArgumentException>(() => Do("OnSave"));
		}

		/// <summary>
		/// A comment of 2 characters fails the 5-to-200 rule, and an impossible day fails the date
		/// check. The corrected log is stored at midnight of its day, and the grid grows to three
		/// logs. Changing log 99, which the grid lacks, throws, while log 3's change is saved over
		/// its comments. The status-state change puts its comments into the status grid's single
		/// row.
		/// </summary>
		[Fact]
		public void LogsTabShowsTheCaseLogsAndANewOneSavedOnlyWithinItsLengthsAndWithADate()
		{
			View(2, "Rule_swpLogs", "tpgLogs");
			Assert.Equal(new object[] { 2, 3 }, Keys("gEventLog"));

			Do("OnEventLogRowAdd");
			Set("ebLogType", "CALL");
			Set("HTMLComments1", "Hi");
			Set("ebLogFromDate", "2026-02-30");
			Do("OnClickSaveEventLog");
			Assert.Contains("validation message on HTMLComments1: HTMLComments1 must have 5 to 200 characters", host.Output);
			Assert.Contains("validation message on ebLogFromDate: 2026-02-30 is not a date", host.Output);
			Set("HTMLComments1", "Owner promised to remove the cars");
			Set("ebLogFromDate", "2026-02-03");
			Do("OnClickSaveEventLog");
			Assert.Equal("2026-02-03T00:00:00", Store.Rows("CaseEventLog", "Comments", "Owner promised to remove the cars").Single()["EventDateTime"]);
			Assert.Equal(3, Keys("gEventLog").Length);
			Assert.Throws<System.ArgumentException>(() => Do("OnEventLogRowChange", 99));
			Do("OnEventLogRowChange", 3);
			Set("HTMLComments1", "Three cars still there");
			Do("OnClickSaveEventLog");
			Assert.Equal("Three cars still there", Store.Find("CaseEventLog", "CaseEventLogKey", 3)["Comments"]);

			Do("OnChangeStatusState");
			Set("HTMLStatusLogComments", "Owner asked for time");
			Do("OnChangeStateStatusSave");
			Assert.Equal("Owner asked for time", Grid("gStatus").Rows.Single().Cells["Comments"].Value);
		}

		/// <summary>
		/// With no rows selected a message is shown. With inspections 2 and 3 selected, the group
		/// applet opens with both keys, and closing it with true leaves the grid at two rows.
		/// </summary>
		[Fact]
		public void RecordingResultsOpensTheSingleOrTheGroupApplet()
		{
			View(2, "Rule_swpInspections", "tpgInspections");
			Do("OnRecordInspectionResults");
			Assert.Contains("message box: Select at least one row in the grid.", host.Output);

			Grid("gInspections").Select(new[] { "2", "3" });
			Do("OnRecordInspectionResults");
			Assert.Contains("opened plain stand-in child Welririx.CDR.CodeEnforcement.CaseInspectionRecordResultGroupApplet (not in this build)([2, 3])", host.Output);
			host.Close(host.Applet, new object[] { true });
			Assert.Equal(2, Grid("gInspections").Rows.Count);
		}

		/// <summary>
		/// Zooming with no review selected throws; with review 4 selected, the review viewer opens
		/// with key 4.
		/// </summary>
		[Fact]
		public void ZoomOpensTheViewerOfTheSelectedRowOnly()
		{
			View(2, "Rule_swpReviews", "tpgReviews");
			Assert.Throws<System.ArgumentException>(() => Do("OnZoomReview"));

			Grid("gReviews").Select(new[] { "4" });
			Do("OnZoomReview");
			Assert.Contains("opened plain stand-in child Welririx.CDR.CodeEnforcement.CaseReviewViewerApplet (not in this build)(4)", host.Output);
		}

		/// <summary>
		/// The deposits window opens modally at 750 by 536, and its applet's Case component holds
		/// case 3, CE2026-0002.
		/// </summary>
		[Fact]
		public void ViewDepositsOpensTheDepositsWindowOfTheCase()
		{
			View(3);
			Do("OnViewAllDeposits");

			Assert.Contains("modal window \"Deposits\" 750x536", host.Output);
			Assert.IsType<CaseViewDepositsApplet>(host.Applet);
			Assert.Equal("CE2026-0002", ((ICase)host.Applet.CompList.GetByID("Case")).CaseNumber);
		}

		/// <summary>
		/// In SetFeesText paid is charged minus unpaid, so 100.00 paid and 50.00 unpaid mean 150.00
		/// charged, and the overpayment is max(0, -50) = 0. The last payment is not paid, so
		/// reversing it is refused. Voiding sets payment 3 to Void, and a second void is refused
		/// because the payment is no longer awaiting.
		/// </summary>
		[Fact]
		public void FeesTabShowsTotalsAndOnlyTheLastPaymentInTheRightStateIsVoidedOrReversed()
		{
			View(3, "Rule_swpFees", "tpgFees");
			Assert.Equal(new[] { "100.00", "0.00", "50.00" }, new[] { "ebPaidFees", "ebOverPayments", "ebUnpaidFees" }.Select(Shown));
			Do("OnReverseLastPayment");
			Assert.Contains("message box: Only a paid payment can be reversed.", host.Output);
			Do("OnVoidLastPayment");
			Assert.Equal("Void", Store.Find("FeePayment", "PaymentKey", 3)["PaymentStatus"]);
			Do("OnVoidLastPayment");
			Assert.Contains("message box: Only an awaiting payment can be voided.", host.Output);
		}

		/// <summary>
		/// The first 7 Elm Ave is kept and the repeat is refused as already associated. 100 Main St
		/// is refused as the primary site, which leaves one association of address 4 with case 2.
		/// </summary>
		[Fact]
		public void AssociatedSiteMayNeitherRepeatNorBeThePrimarySite()
		{
			View(2, "Rule_swpProperty", "tpgSites");
			foreach (string street in new[] { "7 Elm Ave", "7 Elm Ave", "100 Main St" })
			{
				Do("OnAssocPropAdd");
				Set("ebStreetNumber", street.Split(' ')[0]);
				Set("ebStreetName", street.Substring(street.IndexOf(' ') + 1));
				Do("OnSiteSelect");
			}

			Assert.Single(Store.Rows("AssociatedProperty", "Address", 4), r => (string)r["Case"] == "2");
			Assert.Contains("message box: The site is associated with the case already.", host.Output);
			Assert.Contains("message box: The associated site is the primary site.", host.Output);
		}

		/// <summary>
		/// The create-inspection child is closed with key 5, which no case has. Case 2 keeps its
		/// number and no case 5 appears.
		/// </summary>
		[Fact]
		public void ReloadWithAKeyOfNoCaseLeavesTheCaseAlone()
		{
			View(2, "Rule_swpInspections", "tpgInspections");
			Do("OnCreateInspection");
			host.Close(host.Applet, new object[] { 5 });

			Assert.Equal("CE2026-0001", Store.Find("Case", "CaseKey", 2)["CaseNumber"]);
			Assert.Null(Store.Find("Case", "CaseKey", 5));
		}

		/// <summary>
		/// Case 3's linked-sites grid lists only site 3.
		/// </summary>
		[Fact]
		public void SitesTabShowsTheCaseLinkedLocations()
		{
			View(3, "Rule_swpProperty", "tpgSites");
			Assert.Equal(new object[] { 3 }, Keys("grLinkedSites"));
		}

		/// <summary>
		/// Deleting associated site 4 removes its record and its rows from both grids: the
		/// associated grid keeps only 2 and the linked grid is empty.
		/// </summary>
		[Fact]
		public void DeletedAssociatedSiteLeavesBothSiteGrids()
		{
			View(2, "Rule_swpProperty", "tpgSites");
			host.DeleteRow("grAssocProp", "4");

			Assert.Null(Store.Find("AssociatedProperty", "AssociatedPropertyKey", 4));
			Assert.Equal(new object[] { 2 }, Keys("grAssocProp"));
			Assert.Empty(Keys("grLinkedSites"));
		}

		/// <summary>
		/// Giving case 2 parcel 2 gives it a second primary site, so filling associated properties
		/// stops with a message.
		/// </summary>
		[Fact]
		public void FillingSitesOfACaseWithTwoPrimarySitesSaysSo()
		{
			Store.Find("Case", "CaseKey", 2)["Parcel"] = "2";
			View(2, "Rule_swpProperty", "tpgSites");
			Do("OnFillAssociatedProperties");
			Assert.Contains("message box: More than one primary site found. Unable to load associated properties.", host.Output);
		}

		/// <summary>
		/// A parcel ID of 98-765-00 stores parcel key 4 over associated site 2's own record, and a
		/// second change sets its relationship to OWNER on that same record.
		/// </summary>
		[Fact]
		public void ChangedAssociatedSiteIsSavedOverTheOriginal()
		{
			View(2, "Rule_swpProperty", "tpgSites");
			Do("OnAssocPropChange", 2);
			Set("ebParcelID", "98-765-00");
			Do("OnSiteSelect");

			Assert.Equal("4", Store.Find("AssociatedProperty", "AssociatedPropertyKey", 2)["Parcel"]);
			Do("OnAssocPropChange", 2);
			Set("ebRelationship", "OWNER");
			Do("OnSiteSelect");
			Assert.Equal("OWNER", Store.Find("AssociatedProperty", "AssociatedPropertyKey", 2)["SiteRelationship"]);
		}

		/// <summary>
		/// Four numbers are tried as case 2's parent: an unknown one, case 2's own, an expired one,
		/// and CE2026-0002. Only the last is saved, giving one relationship whose parent is case 3.
		/// </summary>
		[Fact]
		public void NewParentMustBeAnotherLiveCase()
		{
			View(2);
			Do("OnParentAdd");
			foreach (string number in new[] { "CE9999", "CE2026-0001", "CE2025-0107", "CE2026-0002" })
			{
				Set("ebAppNo", number);
				Do("OnParentChildSave", "Parent");
			}

			Assert.Contains("validation message on ebAppNo: No case exists with this number.", host.Output);
			Assert.Contains("validation message on ebAppNo: A case cannot be related to itself.", host.Output);
			Assert.Contains("validation message on ebAppNo: The case has expired.", host.Output);
			Assert.Single(Store.Rows("ParentChildRelationship", "ParentCase", 3));
		}

		/// <summary>
		/// Without the customer service licence, case 4's tab throws on deleting service request
		/// 101 and on adding one, and the link to 101 stays in the store.
		/// </summary>
		[Fact]
		public void LinkedServiceRequestsAreHiddenAndKeptWithoutTheCustomerServiceLicence()
		{
			View(4, "Rule_swpRelatedRecords", "tpgRelatedRecords");
			Assert.Throws<System.ArgumentException>(() => host.DeleteRow("grServiceRequest", "101"));
			Assert.Throws<System.ArgumentException>(() => Do("AddAssociatedServiceRequest"));

			Assert.NotNull(Store.Find("ApplicationServiceRequest", "ServiceRequest", 101));
		}

		/// <summary>
		/// The SOP page's spbStdOpProc box shows the case type's procedures, starting with "Inspect
		/// the site".
		/// </summary>
		[Fact]
		public void StandardOperatingProceduresOfTheCaseTypeAreShown()
		{
			View(2);
			Do("OpenSOP");

			Assert.StartsWith("Inspect the site", ((CaseViewerSOP)host.Applet.Page).spbStdOpProc.Inner);
		}
	}
}
