/*
 * Drives the case lookup, the case popup, the small code popups, the site picker and the browser
 * info applet through the shell host, typing into boxes, pressing buttons and reading the result
 * grids. Search sets one box and reruns PerformSearch, so boxes set earlier keep narrowing later
 * searches until a test blanks them again. Picker popups are opened with the box they fill, and
 * OnSelect on the popup writes back into that box of the applet beneath. Tests that need the
 * values an applet returns pass a callback to OpenApplet and read what it receives.
 */
using System.Linq;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.CodeEnforcement.Tests
{
	/// <summary>The search and pick jobs: the case lookup, the case popup and the small popups, through the shell's host.</summary>
	public class SearchAndPickTests : HostTest
	{
		/// <summary>
		/// Only the named box changes and every other box keeps its value, so a test clears a box
		/// by searching with an empty string.
		/// </summary>
		private void Search(string control, string value)
		{
			host.SetControl(control, value);
			host.Do("PerformSearch", new object[0]);
		}

		[Fact]
		public void LookupFindsCasesByWhatTheUserTyped()
		{
			host.OpenApplet("LookupCodeEnforcementApplet", null, null, new object[0]);

			// Each criterion is cleared before the next is tried, so each result comes from one
			// box alone: type ZONING gives case 3, contact type Owner gives case 2 and street
			// River gives case 4.
			Search("EBCaseType", "ZONING");
			Assert.Equal(new object[] { 3 }, Keys("GDSearch"));
			Search("EBCaseType", "");
			Search("ddbContactType", "Owner");
			Assert.Equal(new object[] { 2 }, Keys("GDSearch"));
			Search("ddbContactType", "");
			Search("ebStreetName", "River");
			Assert.Equal(new object[] { 4 }, Keys("GDSearch"));
			host.Do("OnClickClear", new object[0]);
			// Clear blanks the text boxes, but it sets the location-type list back to Y rather
			// than to empty.
			Assert.Equal("", Shown("ebStreetName"));
			Assert.Equal("Y", Shown("ddbLocationType"));
		}

		[Fact]
		public void MilestonePickedInThePopupNarrowsTheLookup()
		{
			host.OpenApplet("LookupCodeEnforcementApplet", null, null, new object[0]);
			Set("EBCaseType", "ZONING");
			// The milestone popup fills ebProcessStatus. With REVIEW kept and the case type
			// cleared, case 3 is still the only match, so the milestone alone narrows the search.
			host.Do("OnMileStonePopup", new object[0], "ebProcessStatus");
			Grid("gdSearch").Select(new[] { "REVIEW" });
			Do("OnSelect");
			Search("EBCaseType", "");

			Assert.Equal(new object[] { 3 }, Keys("GDSearch"));
		}

		[Fact]
		public void LookupPrimaryContactOnlyMeetsTheNameInThatContact()
		{
			host.OpenApplet("LookupCodeEnforcementApplet", null, null, new object[0]);
			// With primary-only on, the last name must belong to the primary contact: Caller
			// matches no case, and Owens matches case 2.
			host.SetControl("cbPrimaryOnly", "True");

			Search("ebLastName", "Caller");
			Assert.Empty(Keys("GDSearch"));
			Search("ebLastName", "Owens");
			Assert.Equal(new object[] { 2 }, Keys("GDSearch"));
		}

		[Fact]
		public void LookupSiteSearchReachesThePrimaryAndLinkedSitesOnlyWhenLinkedLocationsAreIncluded()
		{
			host.OpenApplet("LookupCodeEnforcementApplet", null, null, new object[0]);

			// Parcel 12-345-01 finds case 2 while linked locations are included. Setting the
			// location type to N drops it, and with the parcel box blanked, street Elm still finds
			// nothing.
			Search("ebParcelId", "12-345-01");
			Assert.Equal(new object[] { 2 }, Keys("GDSearch"));
			Search("ddbLocationType", "N");
			Assert.Empty(Keys("GDSearch"));
			host.SetControl("ebParcelId", "");
			Search("ebStreetName", "Elm");
			Assert.Empty(Keys("GDSearch"));
		}

		[Fact]
		public void LookupReturnsTheSelectedCasesToItsOpener()
		{
			object[] received = null;
			// The callback keeps what the lookup returns. Its first element is the grid state,
			// whose selected key is the picked case.
			host.OpenApplet("LookupCodeEnforcementApplet", new StandInChildApplet(), values => { received = values; return Welririx.Core.Result.Success; }, new object[0]);
			host.Do("PerformSearch", new object[0]);

			// Selecting with no row picked shows a message, and the callback has nothing yet.
			host.Do("OnSelect", new object[0]);
			Assert.Contains("message box: Select a record first.", host.Output);
			Grid("GDSearch").Select(new[] { "3" });
			host.Do("OnSelect", new object[0]);
			Assert.Equal(3, ((GridState)received[0]).SelectedKey);
		}

		[Fact]
		public void ServiceRequestModeLinksTheSelectedCaseToTheRequest()
		{
			// The arguments 101, true, true open the lookup for service request 101. Case 4 is
			// kept out of the list, and picking case 2 adds a link, so request 101 then has two
			// link rows.
			host.OpenApplet("LookupCodeEnforcementApplet", new StandInChildApplet(), null, new object[] { 101, true, true });
			Assert.DoesNotContain(4, Keys("GDSearch"));

			Grid("GDSearch").Select(new[] { "2" });
			host.Do("OnSelect", new object[0]);
			Assert.Equal(2, Store.Rows("ApplicationServiceRequest", "ServiceRequest", 101).Count());
		}

		[Fact]
		public void PickersFillTheLookupBoxes()
		{
			host.OpenApplet("LookupCodeEnforcementApplet", null, null, new object[0]);

			// Each picker is opened naming the box it fills. Parcel key 4 writes its parcel id,
			// and group key 2 writes its group code.
			host.Do("OnParcelPopup", new object[0], "ebParcelId");
			Grid("gdSearch").Select(new[] { "4" });
			host.Do("OnSelect", new object[0]);
			host.Do("OnCaseGroupPopup", new object[0], "EBCaseGroup");
			Grid("gdSearch").Select(new[] { "2" });
			host.Do("OnSelect", new object[0]);

			Assert.Equal("98-765-00", Shown("ebParcelId"));
			Assert.Equal("DOWNTOWN", Shown("EBCaseGroup"));
		}

		[Fact]
		public void ChangeActionsCheckTheSelectionAndShowTheStatusOfTheChange()
		{
			host.OpenApplet("LookupCodeEnforcementApplet", null, null, new object[0]);
			host.Do("PerformSearch", new object[0]);

			// Each change action checks the selection before acting: none picked, then two picked,
			// then a case the user may not change contacts on, each with its own message.
			host.Do("OnChangeAPInfo", new object[0]);
			Assert.Contains("message box: Select a case in the list first.", host.Output);
			Grid("GDSearch").Select(new[] { "2", "3" });
			host.Do("OnChangeSitePropertyInfo", new object[0]);
			Assert.Contains("message box: Select only one case for this action.", host.Output);
			Grid("GDSearch").Select(new[] { "3" });
			host.Do("OnChangeContacts", new object[0]);
			Assert.Contains("message box: User has restricted constraint to Change Contact.", host.Output);

			Grid("GDSearch").Select(new[] { "2" });
			host.Do("OnChangeAPInfo", new object[0]);
			// The change-info child closes with values that make the lookup open the status
			// applet, which becomes the current applet.
			host.Close(host.Applet, new object[] { true, 2, true, true, 2, "Saved", "View", "Done", "Welririx.CDR.CodeEnforcement.CaseViewerApplet", 2 });
			Assert.IsType<CodeEnforcementStatusApplet>(host.Applet);
		}

		[Fact]
		public void DeletedCaseLeavesTheStoreAndTheNextSearch()
		{
			host.OpenApplet("LookupCodeEnforcementApplet", null, null, new object[0]);
			host.Do("PerformSearch", new object[0]);
			Grid("GDSearch").Select(new[] { "2" });

			host.Do("OnDeleteApplication", new object[0]);
			// The confirm text begins with two spaces and names the case number, not the key.
			Assert.Equal("  Delete Case # CE2026-0001?", Shown("tbCaseDeleteConfirm"));
			host.Do("OnDeleteConfirmOK", new object[0]);

			Assert.Null(Store.Find("Case", "CaseKey", 2));
			// After the delete the case is gone from the store and from the refreshed grid, and a
			// message reports it.
			Assert.DoesNotContain(2, Keys("GDSearch"));
			Assert.Contains("message box: The case was deleted.", host.Output);
		}

		[Fact]
		public void AddToGroupLinksTheSelectedCasesToThePickedGroup()
		{
			host.OpenApplet("LookupCodeEnforcementApplet", null, null, new object[0]);
			host.Do("PerformSearch", new object[0]);
			Grid("GDSearch").Select(new[] { "2", "4" });

			host.Do("OnAddToGroup", new object[0]);
			// The group picker closes with group 2 as its value, and the store then holds links
			// for cases 2 and 4 in that order.
			host.Close(host.Applet, new[] { Host.StandInValue("ApplicationGroup.ApplicationGroupKey=2") });

			Assert.Equal(new[] { "2", "4" }, Store.Rows("ApplicationGroupLink", "ApplicationGroup", 2).Select(r => (string)r["Application"]));
		}

		[Fact]
		public void CasePopupLeavesExpiredCasesOutWhenAskedOffersTheStatusCodesAndFindsAParcel()
		{
			// The two flags open the popup with expired cases left out, so only the two case
			// numbers shown are listed.
			host.OpenApplet("CodeEnforcementPopupApplet", null, null, new object[] { true, false });

			Assert.Equal(new object[] { "CE2026-0001", "CE2026-0002" }, Keys("gdSearch"));
			// The status list offers exactly these four codes, in this order.
			Assert.Equal(new[] { "OPEN", "PENDING", "CLOSED", "VOID" }, ((DropDownBox)Host.Find(host.Applet.Page, "SearchCombo_DDBCaseStatus")).Items.Select(i => i.Text));

			// The partial parcel 12-345 still narrows the list to CE2026-0001.
			Search("ebParcel", "12-345");
			Assert.Equal(new object[] { "CE2026-0001" }, Keys("gdSearch"));
		}

		[Fact]
		public void PopupsListWhatIsInEffectForTheCaseType()
		{
			// Each popup lists what is in effect for its arguments: case types, the process states
			// for 3, the condition types for 2, and the status codes for ZONING.
			host.OpenApplet("CaseTypePopupApplet", null, null, new object[] { true });
			Assert.Equal(new object[] { "NUISANCE", "ZONING" }, Keys("gdSearch"));
			host.OpenApplet("CaseProcessStatePopupApplet", null, null, new object[] { true, 3 });
			Assert.Equal(new object[] { "INTAKE", "REVIEW" }, Keys("gdSearch"));
			host.OpenApplet("CaseConditionTypePopupApplet", null, null, new object[] { true, 2 });
			Assert.Equal(new object[] { 2 }, Keys("gdSearch"));
			host.OpenApplet("CaseStatusCodeAppPopupApplet", null, null, new object[] { true, "ZONING", true });
			Assert.Equal(new object[] { 6, 7 }, Keys("gdSearch"));

			// a preset keeps its operator on the first search; the user's search reads the box
			host.OpenApplet("CaseStatusCodeAppPopupApplet", null, null, new object[] { true, "NUISANCE", true, "O%" });
			Assert.Equal(new object[] { 2 }, Keys("gdSearch"));
			// Opened with ZON as its preset, the popup lists nothing. The same text typed into the
			// box and searched finds ZONING, so the typed search accepts part of the type.
			host.OpenApplet("CaseTypePopupApplet", null, null, new object[] { true, "/Case/Start Case", "ZON" });
			Assert.Empty(Keys("gdSearch"));
			Search("ebApplType", "ZON");
			Assert.Equal(new object[] { "ZONING" }, Keys("gdSearch"));
		}

		[Fact]
		public void SiteSelectNeedsTheSiteOfItsType()
		{
			object[] received = null;
			host.OpenApplet("CaseAssociatedPropertySelectApplet", new StandInChildApplet(), values => { received = values; return Welririx.Core.Result.Success; }, new object[0]);

			// With no address typed, the picker shows a validation message on the site type list
			// and returns nothing. Once 7 Elm Ave is typed, it returns the associated site whose
			// address key is 4.
			host.Do("OnSiteSelect", new object[0]);
			Assert.Contains("validation message on ddbSiteType: An address is required.", host.Output);
			host.SetControl("ebStreetNumber", "7");
			host.SetControl("ebStreetName", "Elm Ave");
			host.Do("OnSiteSelect", new object[0]);

			Assert.Equal(4, ((IAssociatedProperty)received[0]).Address.AddressKey);
		}

		[Fact]
		public void BrowserInfoShowsTheCaseOfACaseOrContactKey()
		{
			// The arguments are a key, a tab name and a key type. Type "0" with key 4 shows case
			// CE2026-0002, and the zoom button opens the case viewer.
			host.OpenApplet("CaseBrowserInfoApplet", null, null, new object[] { 4, "tab", "0" });
			Assert.Equal("CE2026-0002", Shown("ebAPNo"));
			Assert.Equal("OPEN", Shown("ebState"));
			host.Do("OnCaseViewer", new object[0]);
			Assert.EndsWith("CaseViewerApplet", Host.Name(host.Applet));

			// A true in place of a key, with type "1", ends in a message asking to check the key's
			// type.
			host.OpenApplet("CaseBrowserInfoApplet", null, null, new object[] { true, "tab", "1" });
			Assert.Contains("message box: Check the key's type.", host.Output);
		}
	}
}
