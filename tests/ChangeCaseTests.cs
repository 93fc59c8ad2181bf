/*
 * Drives the change-a-case applets through the host from HostTest. Each test sets controls by
 * name, fires page events with Do, and then reads back the Store tables (Case, StatusLog,
 * CaseContact, AssociatedProperty) and the lines in host.Output. A change is started either from
 * the info viewer for one case key or from the lookup after a search and a grid selection, so the
 * same job is run on a single case and on several. The host's current applet is checked to show
 * where a save or refusal leaves the user.
 */
using System.Linq;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.CodeEnforcement.Tests
{
	/// <summary>The change-a-case jobs (case information, status and milestone, contacts, site, check status,
	/// the status box, the next-state task), through the shell's host.</summary>
	public class ChangeCaseTests : HostTest
	{
		/// <summary>
		/// Opens the info viewer with the case key as its only argument, then fires the change
		/// event on it.
		/// </summary>
		private void FromInfoViewer(int caseKey, string change)
		{
			host.OpenApplet("CodeEnforcementInfoViewerApplet", null, null, new object[] { caseKey });
			Do(change);
		}

		/// <summary>
		/// Keys are grid keys as strings. The search must run before Select so the grid holds the
		/// rows, and the change fires only after selection so the job gets every selected case.
		/// </summary>
		private void FromLookup(string change, params string[] keys)
		{
			host.OpenApplet("LookupCodeEnforcementApplet", null, null, new object[0]);
			Do("PerformSearch");
			Grid("GDSearch").Select(keys);
			Do(change);
		}

		[Fact]
		public void CaseInformationIsSavedOnlyWithAValidGroupAndTheStatusBoxOpens()
		{
			FromInfoViewer(2, "OnChangeAPInfo");
			// NOPE is not a known case group, so the save must stop with a validation message.
			Set("EBCaseGroup", "NOPE");
			Do("OnCaseChangeAPInfoSave");
			Assert.Contains("validation message on EBCaseGroup: Invalid case group", host.Output);
			System.Data.DataRow row = Store.Find("Case", "CaseKey", 2);
			// The store may lack the CaseGroup column entirely, so either an absent column or
			// DBNull counts as nothing written.
			Assert.True(!row.Table.Columns.Contains("CaseGroup") || row["CaseGroup"] is System.DBNull);

			Set("EBCaseGroup", "DOWNTOWN");
			Set("EBCaseName", "Junk cars and tyres");
			Do("OnCaseChangeAPInfoSave");
			// With a valid group, the save goes through and the host lands on the status applet.
			Assert.Equal("Junk cars and tyres", Store.Find("Case", "CaseKey", 2)["CaseName"]);
			Assert.EndsWith("CodeEnforcementStatusApplet", Host.Name(host.Applet));
		}

		[Fact]
		public void CaseInformationOfSeveralCasesIsSavedOnEach()
		{
			FromLookup("OnChangeAPInfo", "2", "4");
			Set("EBPriority", "LOW");
			Do("OnCaseChangeAPInfoSave");
			// Only priority was set, so each case keeps its own name: blank fields on a
			// several-case save overwrite nothing.
			Assert.Equal(new[] { "Junk cars in yard", "Barking dog" }, new[] { 2, 4 }.Select(k => (string)Store.Find("Case", "CaseKey", k)["CaseName"]));

			FromLookup("OnChangeAPInfo", "2", "4");
			Set("EBCaseName", "Street sweep");
			Set("hcComments", "Checked in the March sweep");
			Do("OnCaseChangeAPInfoSave");

			// LOW comes from the first round and survives the second save, where priority was left
			// blank.
			Assert.Equal(new[] { "LOW", "LOW" }, new[] { 2, 4 }.Select(k => (string)Store.Find("Case", "CaseKey", k)["Priority"]));
			Assert.Equal(new[] { "Street sweep", "Street sweep" }, new[] { 2, 4 }.Select(k => (string)Store.Find("Case", "CaseKey", k)["CaseName"]));
			Assert.Equal(new[] { "Checked in the March sweep", "Checked in the March sweep" }, new[] { 2, 4 }.Select(k => (string)Store.Find("Case", "CaseKey", k)["Comments"]));
		}

		[Fact]
		public void StatusMustBeLinkedToTheCaseTypeIsLoggedAndItsBoxOpensCheckStatus()
		{
			FromInfoViewer(3, "OnChangeStatusState");
			// VOID is not linked to the type of case 3, so it is refused.
			Set("ebCaseStatus", "VOID");
			Do("OnChangeStateStatusSave");
			Assert.Contains("validation message on ebCaseStatus: Invalid Status Code", host.Output);

			Set("ebCaseStatus", "CLOSED");
			Set("HTMLStatusLogComments", "Permit granted");
			Do("OnChangeStateStatusSave");
			Assert.Equal("CLOSED", Store.Find("Case", "CaseKey", 3)["CaseInfoStatus"]);
			// A successful save writes exactly one StatusLog row carrying both the new status and
			// the typed comment.
			Assert.Single(Store.Rows("StatusLog", "Case", 3), r => (string)r["Status"] == "CLOSED" && (string)r["Comments"] == "Permit granted");
			Assert.EndsWith("CodeEnforcementStatusApplet", Host.Name(host.Applet));

			Do("OnCheckStatus");
			Assert.EndsWith("CaseCheckApplicationStatusApplet", Host.Name(host.Applet));
			// The applet is then opened directly with these arguments to read its condition grid,
			// which holds one row keyed Pending.
			host.OpenApplet("CaseCheckApplicationStatusApplet", null, null, new object[] { true, 2 });
			Assert.Equal("Pending", Grid("gCondStatus").Rows.Single().Key);
		}

		[Fact]
		public void StatusPickedInThePopupIsSavedAsTheCaseStatus()
		{
			FromLookup("OnChangeStatusState", "3");
			// The popup is opened against ebCaseStatus, and the OPEN row picked in its grid fills
			// that box before the save.
			host.Do("OnApplicationStatusPopup", new object[0], "ebCaseStatus");
			Grid("gdSearch").Select(new[] { "OPEN" });
			Do("OnSelect");
			Do("OnChangeStateStatusSave");

			Assert.Equal("OPEN", Store.Find("Case", "CaseKey", 3)["CaseInfoStatus"]);
		}

		[Fact]
		public void ATypedMilestoneIsFoundByItsCode()
		{
			FromInfoViewer(2, "OnChangeStatusState");
			Set("ebProcessStatus", "FOO");
			Do("OnChangeStateStatusSave");
			// FOO matches no milestone code, so ProcessState stays at 3. HEARING is found and
			// stores 4.
			Assert.Equal("3", Store.Find("Case", "CaseKey", 2)["ProcessState"]);
			Set("ebProcessStatus", "HEARING");
			Do("OnChangeStateStatusSave");
			Assert.Equal("4", Store.Find("Case", "CaseKey", 2)["ProcessState"]);

			FromLookup("OnChangeStatusState", "2", "4");
			Set("ebProcessStatus", "INTAKE");
			Do("OnChangeStateStatusSave");
			// On a several-case save, INTAKE stores 2 on both cases 2 and 4.
			Assert.Equal(new[] { "2", "2" }, new[] { 2, 4 }.Select(k => (string)Store.Find("Case", "CaseKey", k)["ProcessState"]));
		}

		[Fact]
		public void SeveralCasesChangeStatusTogetherOnlyWhenOfOneType()
		{
			FromLookup("OnChangeStatusState", "2", "3");
			// Cases 2 and 3 differ in case type, so the job refuses up front. Cases 2 and 4 share
			// a type and are saved together.
			Assert.Contains("message box: Milestone and Case Status cannot be changed for selected cases with different case types", host.Output);

			FromLookup("OnChangeStatusState", "2", "4");
			Set("ebCaseStatus", "PENDING");
			Do("OnChangeStateStatusSave");
			Assert.Equal(new[] { "PENDING", "PENDING" }, new[] { 2, 4 }.Select(k => (string)Store.Find("Case", "CaseKey", k)["CaseInfoStatus"]));
		}

		[Fact]
		public void ContactsOfACaseAreAddedChangedAndDeleted()
		{
			FromInfoViewer(2, "OnChangeContacts");
			Do("OnAddContact");
			Set("ebContactFirstName", "Tom");
			Set("ebContactLastName", "Tennant");
			// The contact is found by first and last name before its type is set and the modal is
			// confirmed.
			Do("OnContactSelect");
			Set("ddbContactType", "Contractor");
			Do("OnContactModalOK");
			Assert.Single(Store.Rows("CaseContact", "Case", 2), r => (string)r["ContactType"] == "Contractor");

			// Opens the contact with key 3 for editing.
			Do("OnUpdateContact", 3);
			Set("PropOwnerEditComments", "Called twice");
			Do("OnContactModalOK");
			Assert.Equal("Called twice", Store.Find("CaseContact", "CaseContactKey", 3)["Comments"]);

			Grid("gContacts").Select(new[] { "2" });
			// Row 2 is selected, but the row named in DeleteRow is the one removed, and row 2 is
			// kept.
			host.DeleteRow("gContacts", "3");
			Assert.Null(Store.Find("CaseContact", "CaseContactKey", 3));
			Assert.NotNull(Store.Find("CaseContact", "CaseContactKey", 2));
		}

		[Fact]
		public void NewPrimaryContactIsStoredOnceTheUserConfirms()
		{
			FromInfoViewer(3, "OnChangeContacts");
			Do("OnAddContact");
			Set("ebContactFirstName", "Dave");
			Set("ebContactLastName", "Builder");
			Do("OnContactSelect");
			Set("PrimaryApplCheckBox", "True");
			// The yes answer is refused until the edit save has raised the primary-contact
			// question.
			Assert.Throws<System.ArgumentException>(() => Do("OnPrimaryCheckYesClick"));
			Do("OnCaseContactEditSave");
			Do("OnPrimaryCheckYesClick");

			// Exactly one contact of case 3 ends up primary, and it is the newly chosen contact 4.
			Assert.Equal("4", Store.Rows("CaseContact", "Case", 3).Single(r => (string)r["IsPrimaryContact"] == "True")["Contact"]);
		}

		[Fact]
		public void ContactAddedToSeveralCasesGetsARecordOnEachAndListsTheCasesThatFailed()
		{
			FromLookup("OnChangeContacts", "2", "4");
			Set("ddbChangeType", "Add");
			Set("ebContactFirstName", "Tom");
			Set("ebContactLastName", "Tennant");
			Do("OnContactSelect");
			Do("OnChangeMultipleApplicants");
			// In Add mode, contact 3 gets a record on both selected cases.
			Assert.Equal(new[] { 2, 4 }, new[] { 2, 4 }.Where(k => Store.Rows("CaseContact", "Case", k).Any(r => (string)r["Contact"] == "3")));

			FromLookup("OnChangeContacts", "2", "4");
			Set("ebContactFirstName", "Dave");
			Set("ebContactLastName", "Builder");
			Do("OnContactSelect");
			Set("ddbContactType", "Contractor");
			Do("OnChangeMultipleApplicants");
			// Case 2 gets one record for contact 4, and gApplicants is left holding key 4, the
			// case the add did not take on.
			Assert.Single(Store.Rows("CaseContact", "Case", 2), r => (string)r["Contact"] == "4");
			Assert.Equal(new object[] { 4 }, Keys("gApplicants"));
		}

		[Fact]
		public void NewPrimarySiteAndAssociatedSiteAreSaved()
		{
			FromInfoViewer(4, "OnChangeSitePropertyInfo");
			Set("ddbSiteType", "parcel");
			Do("OnSelectSiteRule");
			Set("ebParcelID", "98-765-00");
			// Typing the parcel ID and firing the change event resolves it to parcel key 4, which
			// the save stores on the case.
			Do("OnParcelIDChanged");
			Do("OnAssocPropAdd");
			Set("ebStreetNumber", "7");
			Set("ebStreetName", "Elm Ave");
			Do("OnSiteSelect");
			Do("OnCaseChangeSitePropertySave");

			Assert.Equal("4", Store.Find("Case", "CaseKey", 4)["Parcel"]);
			// The associated site is stored by address key: the typed street number and name
			// resolve to address 4.
			Assert.Single(Store.Rows("AssociatedProperty", "Case", 4), r => (string)r["Address"] == "4");
			Assert.EndsWith("CodeEnforcementStatusApplet", Host.Name(host.Applet));
		}

		[Fact]
		public void SitesSavedUnchangedKeepThePrimaryAddress()
		{
			FromLookup("OnChangeSitePropertyInfo", "4");
			// The form is filled from the case's current primary address, so saving untouched
			// writes back the same address key 3.
			Assert.Equal("River Rd", Shown("ebStreetName"));
			Do("OnCaseChangeSitePropertySave");

			Assert.Equal("3", Store.Find("Case", "CaseKey", 4)["Address"]);
			Assert.EndsWith("CodeEnforcementStatusApplet", Host.Name(host.Applet));
		}

		[Fact]
		public void AnUnknownAddressStopsTheSiteSave()
		{
			FromLookup("OnChangeSitePropertyInfo", "4");
			Set("ebStreetNumber", "9");
			Set("ebStreetName", "Nowhere Ln");
			Do("OnCaseChangeSitePropertySave");

			// The refusal names the typed address once, and the host stays on the site applet.
			Assert.Single(host.Output, l => l.Contains("9 Nowhere Ln is not a known address"));
			Assert.EndsWith("CaseChangeSitePropertyApplet", Host.Name(host.Applet));
		}

		[Fact]
		public void NextStateTaskKeepsOnlyKnownValuesAsItsConfiguration()
		{
			// Opened with a null first argument, a control name, and an empty string as the task's
			// configuration.
			host.OpenApplet("ProcessNextStateControlApplet", null, null, new object[] { null, "uccTask", "" });
			Set("ebCaseType", "WEEDZ");
			Set("ebNumOfRec", "10");
			Do("OnValidate");
			// The case type is checked first. The priority check is only reported once the type is
			// valid.
			Assert.Contains("OnValidate failed: Stop 300: Invalid case type", host.Output);

			Set("ebCaseType", "NUISANCE");
			Set("ebPriority", "URGENT");
			Do("OnValidate");
			Assert.Contains("OnValidate failed: Stop 100: Invalid priority", host.Output);

			Set("ebPriority", "HIGH");
			Do("OnValidate");
			// Once both values pass, the valid case type appears in the task's XML configuration.
			Assert.Contains("<CaseType>NUISANCE</CaseType>", ((ProcessNextStateControlApplet)host.Applet).TaskConfig);
		}
	}
}
