/*
 * Runs the group-add, group-removal, parent-link, condition, supervisor-override and small viewer
 * applets through the same host. Each applet is opened with its constructor arguments, driven with
 * Set and Do, and checked against Store tables and host.Output. The group-add tests all start from
 * the case viewer. They vary the count, the type, the copied data, the link capacity and the
 * sites, and read the new cases past the rows already in Case. The condition tests step a
 * supervisor login through each refusal before approval is stored. The viewer tests only read grid
 * keys or cells.
 */
using System.Linq;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.CodeEnforcement.Tests
{
	/// <summary>The group, condition, override and small-viewer jobs, through the shell's host.</summary>
	public class GroupAndConditionTests : HostTest
	{
		/// <summary>
		/// Passes null for the two middle OpenApplet arguments and forwards the rest as the
		/// applet's arguments.
		/// </summary>
		private void Open(string moniker, params object[] args) { host.OpenApplet(moniker, null, null, args); }

		[Fact]
		public void GroupAddCreatesCasesInTheNamedGroup()
		{
			Open("CaseViewerApplet", 2);
			Do("OnGroupAdd");
			Set("ebNumberToCreate", "0");
			Do("OnCreateApplicationGroup");
			// A count of zero with no site chosen is refused with a message box.
			Assert.Contains("message box: An address or parcel is required.", host.Output);

			Set("ebNumberToCreate", "2");
			Set("APTypeEditBox", "NUISANCE");
			host.Do("OnSelectCheckBox", new object[0], "cbCreateAsGroup");
			Set("ebApGroupName", "Nowhere");
			Do("OnCreateApplicationGroup");
			// With create-as-group ticked, an unknown group name is refused through a page
			// validation command.
			Assert.Contains("page command: CmdSetValidationMsg(\"ebApGroupName\", \"Invalid Case Group Name\")", host.Output);

			Set("ebApGroupName", "Downtown sweep");
			Do("OnCreateApplicationGroup");
			Assert.Contains("message box: Successfully created 2 NUISANCE case(s).", host.Output);
			// Group 2's links now list case 2 followed by the two new cases, 5 and 6.
			Assert.Equal(new[] { "2", "5", "6" }, Store.Rows("ApplicationGroupLink", "ApplicationGroup", 2).Select(r => (string)r["Application"]));
		}

		[Fact]
		public void GroupAddCopiesTheCaseDataUnderTheTypeNamed()
		{
			Open("CaseViewerApplet", 2);
			Do("OnGroupAdd");
			Set("ebNumberToCreate", "2");
			Set("APTypeEditBox", "ZONING");
			host.Do("OnSelectCheckBox", new object[0], "cbApData");
			host.Do("OnSelectCheckBox", new object[0], "cbCodeViolations");
			Do("OnCreateApplicationGroup");

			// Skip(3) passes over the first three Case rows, leaving the two new ones. Each is
			// stored with type 3 and the source case's name.
			Assert.Equal(new[] { "3:Junk cars in yard", "3:Junk cars in yard" }, Store.Rows("Case", null, null).Skip(3).Select(r => r["CaseType"] + ":" + r["CaseName"]));
			// The violation of the source case is copied, so the code now appears on cases 2, 5
			// and 6.
			Assert.Equal(new[] { "2", "5", "6" }, Store.Rows("ViolatedCode", "ViolationCode", "PMC-302.8").Select(r => r["Case"].ToString()));
		}

		[Fact]
		public void GroupAddLinksEachNewCaseToTheSourceInTheCapacityTypedOnceTheLinkIsTicked()
		{
			Open("CaseViewerApplet", 2);
			Do("OnGroupAdd");
			Set("ebNumberToCreate", "1");
			// The capacity box refuses input until the link box is ticked.
			Assert.Throws<System.ArgumentException>(() => Set("ebCapacity", "RELATED"));
			host.Do("OnSelectCheckBox", new object[0], "cbCreateLink");
			Set("ebCapacity", "DUPLICATE");
			Do("OnCreateApplicationGroup");

			// The single new case, 5, is the child in a relationship stored with the typed
			// capacity.
			Assert.Equal("DUPLICATE", Store.Rows("ParentChildRelationship", "ChildCase", 5).Single()["Capacity"]);
		}

		[Fact]
		public void GroupAddTakesTheSitesPickedOnTheMapLessThoseRemoved()
		{
			Open("CaseViewerApplet", 4);
			Do("OnGroupAdd");
			Set("ddbSite", "EnterPrimarySites");
			Do("OnSelectSiteRule");
			Do("OnGroupSelectFromMapDrawer", Host.StandInValue("Address#2+Parcel#4+Address#4"));
			// Three sites are picked on the map and the parcel one is removed, so two cases are
			// created with addresses 2 and 4.
			Do("OnGroupRemoveFromMapDrawer", Host.StandInValue("Parcel#4+"));
			Do("OnCreateApplicationGroup");

			Assert.Equal(new[] { "2", "4" }, Store.Rows("Case", null, null).Skip(3).Select(r => (string)r["Address"]));
		}

		[Fact]
		public void GroupAddNumberBoxFollowsTheSiteChoice()
		{
			Open("CaseViewerApplet", 4);
			Do("OnGroupAdd");
			Set("ddbSite", "CopyPrimarySite");
			Do("OnSelectSiteRule");
			Do("OnCreateApplicationGroup");
			Assert.Contains("message box: An address or parcel is required.", host.Output);

			Set("ddbSite", "EnterPrimarySites");
			Do("OnSelectSiteRule");
			// In site-entry mode the count follows the site list, so typing a number is refused.
			Assert.Throws<System.ArgumentException>(() => Set("ebNumberToCreate", "3"));
		}

		[Fact]
		public void GroupAddTakesADuplicateSiteWhenTheUserSaysYes()
		{
			Open("CaseViewerApplet", 4);
			Do("OnGroupAdd");
			Set("ddbSite", "EnterPrimarySites");
			Do("OnSelectSiteRule");
			foreach (string parcel in new[] { "98-765-00", "12-345-02", "98-765-00" })
			{
				Do("OnSitePropAdd");
				Set("ddbSiteType", "parcel");
				Do("OnSelectSiteTypeRule");
				Set("ebParcelID", parcel);
				Do("OnSiteSelect");
			}
			// The third parcel repeats the first, so the user is asked before it is added again.
			Assert.Contains("message box (YesNo): This site is in the list already. Add it again? [No/Yes]", host.Output);
			Do("AddDuplicateProp", "Yes");

			Assert.Equal("3", Shown("ebNumberToCreate"));
			// Answering yes adds the repeat, making three sites. A second yes is refused because
			// no question is pending.
			Assert.Throws<System.ArgumentException>(() => Do("AddDuplicateProp", "Yes"));
		}

		[Fact]
		public void RemovingACaseFromItsGroupDeletesTheLink()
		{
			Open("CaseRemoveFromGroupApplet", 4);
			Grid("gApplicationGroups").Select(new[] { "2" });
			Do("OnRemoveFromApplicationGroup");

			// Removing group 2 from case 4 deletes link row 2.
			Assert.Null(Store.Find("ApplicationGroupLink", "ApplicationGroupLinkKey", 2));
		}

		[Fact]
		public void ParentOfSeveralCasesIsLinkedOrHasItsCommentsAppended()
		{
			Open("CaseGroupParentRelationshipApplet", new System.Collections.ArrayList { 4, 3 });
			Set("ebAppNo", "CE9999");
			// An unknown application number is refused before any link is made.
			Do("OnParentChildSave");
			Assert.Contains("validation message on ebAppNo: Application does not exist.", host.Output);

			// refused for the second case: the link the first one got is rolled back
			Set("ebAppNo", "CE2026-0002");
			Do("OnParentChildSave");
			Assert.Contains("validation message on ebAppNo: Cannot set the parent relationship with itself. (Application #CE2026-0002)", host.Output);
			Assert.Empty(Store.Rows("ParentChildRelationship", "ParentCase", 3));

			Set("ebAppNo", "CE2026-0001");
			Set("HTMLComments1", "Same street");
			Do("OnParentChildSave");
			// With a valid parent, case 3 gets one link, and the existing relationship 2 has the
			// new comment appended after two line breaks.
			Assert.Single(Store.Rows("ParentChildRelationship", "ChildCase", 3));
			Assert.EndsWith("<BR><BR>Same street", (string)Store.Find("ParentChildRelationship", "ParentChildRelationshipsKey", 2)["Comments"]);
		}

		[Fact]
		public void ApprovalNeedsAValidLiveSupervisor()
		{
			Open("CaseConditionApplet", 2, 2, "Update");
			Set("ebApproval", "APPROVED");
			Do("OnConditionSave");
			// Logins run blank, non-supervisor, expired supervisor, wrong password, then valid.
			// Each earlier one yields one of the messages below.
			foreach (string[] login in new[] { new[] { "", "" }, new[] { "ceofficer", "x" }, new[] { "oldsup", "x" }, new[] { "jsuper", "wrong" }, new[] { "jsuper", "super1" } })
			{
				Set("ebUserName", login[0]);
				Set("ebPassword", login[1]);
				Do("OnConditionSuperSave");
			}

			Assert.Contains("validation message on ebUserName: A supervisor user name is required", host.Output);
			Assert.Contains("validation message on ebUserName: This user name does not belong to a supervisor", host.Output);
			Assert.Contains("validation message on ebUserName: This supervisor has expired", host.Output);
			Assert.Contains("validation message on ebPassword: Invalid Password", host.Output);
			// Only the valid login stores the approver, recorded by code E200.
			Assert.Equal("E200", Store.Find("Condition", "CaseConditionKey", 2)["ApprovedBy"]);
		}

		[Fact]
		public void ATypedConditionTypeMustBeOfTheCaseType()
		{
			Open("CaseConditionApplet", 1, 2, "Add");
			Set("ebConditionType", "PERMIT");
			Do("OnConditionSave");
			Assert.Contains("validation message on ebConditionType: PERMIT is an invalid value for ConditionType", host.Output);
			Set("ebConditionType", "BOARDUP");
			Do("OnConditionSave");
			// BOARDUP is stored as type 2 and added after the case's existing conditions of types
			// 2 and 3.
			Assert.Equal(new[] { "2", "3", "2" }, Store.Rows("Condition", "Case", 2).Select(r => (string)r["ConditionType"]));
		}

		[Fact]
		public void ConditionGridEditsAndDeletesOnlyTheRowsItShows()
		{
			Open("CaseConditionGridApplet", 2);
			// Key 99 is not in the grid, so the change is refused. Key 2 opens the condition
			// applet in Update mode.
			Assert.Throws<System.ArgumentException>(() => Do("OnConditionChange", 99));
			Do("OnConditionChange", 2);
			Assert.Contains("opened Welririx.CDR.CodeEnforcement.CaseConditionApplet(2, 2, \"Update\")", host.Output);
			Do("OnCloseCondition");
			host.DeleteRow("gConditions", "3");

			Assert.Null(Store.Find("Condition", "CaseConditionKey", 3));
		}

		[Fact]
		public void SeveralConditionsAreApprovedWithASupervisorOnly()
		{
			Open("CaseConditionMultiApprovalApplet", new System.Collections.ArrayList { 2, 3 }, 2);
			Set("ebApproval", "APPROVED");
			Do("OnConditionSave");
			// Without a login the approval is not stored. The code is only written after the
			// supervisor's login passes.
			Do("OnConditionSuperSave");

			Set("ebUserName", "jsuper");
			Set("ebPassword", "super1");
			Do("OnConditionSuperSave");
			Assert.Equal("APPROVED", Store.Find("Condition", "CaseConditionKey", 2)["ApprovalCode"]);
		}

		[Fact]
		public void OverrideMovesAKnownCaseToItsNextMilestone()
		{
			Open("CaseSupervisorOverrideApplet", 99);
			// An unknown case key is reported on opening.
			Assert.Contains("message box: Invalid Case Key", host.Output);

			Open("CaseSupervisorOverrideApplet", 2);
			Do("OnSupervisorOverrideSave");
			// The override moves case 2 to milestone 4 and logs one supervisor approval row for
			// it.
			Assert.Equal("4", Store.Find("Case", "CaseKey", 2)["ProcessState"]);
			Assert.Single(Store.Rows("SupervisorApproval", "Case", 2));
		}

		[Fact]
		public void DetailLogListsTheDetailsChanges()
		{
			Open("CaseDetailLogApplet", 2);

			// Case 2 has one logged detail change, whose new value is 3.
			Assert.Equal("3", Grid("gDetailsLog").Rows.Single().Cells["NewValue"].Value);
		}

		[Fact]
		public void TransactionsListThePaymentsOfTheCase()
		{
			Open("CaseViewTransactionApplet", 3);

			// Case 3's fee transactions are keys 2 and 3.
			Assert.Equal(new object[] { 2, 3 }, Keys("gFeeTransactions"));
		}

		[Fact]
		public void AssociatedServiceRequestsAreListedAndRemoved()
		{
			Open("CodeEnforcementAssociatedServiceRequestApplet", 4);
			Assert.Equal(new object[] { 101 }, Keys("gdServiceRequest"));

			host.DeleteRow("gdServiceRequest", "101");
			// Deleting the grid row removes the service request's link to the case.
			Assert.Null(Store.Find("ApplicationServiceRequest", "ServiceRequest", 101));
			Do("AddAssociatedServiceRequest");
			// Adding opens the service request lookup as a child, with case key 4, two flags and a
			// pager.
			Assert.Contains("opened plain stand-in child Welririx.CRM.SRLookupApplet (not in this build)(4, True, False, Welririx.Core.Data.Paging.DataTablePager)", host.Output);
		}
	}
}
