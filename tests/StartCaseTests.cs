/*
 * Walks the start-case applet through its tabs as a user would: pick a case type, a primary site,
 * contacts, associated sites and details, then save. It checks validation messages, page commands,
 * grid rows and what the save writes to the store. StartNuisanceCase brings the form to a NUISANCE
 * case at 100 Main St with contact Ann Owens and HIGH priority, and leaves the case information
 * tab current. AddAssociatedParcel opens the site picker from the sites grid, picks a parcel and
 * returns to the form. Tests switch tabs with the tab rules before typing or pressing, and close
 * child applets such as the error list with Close before going on.
 */
using System.Linq;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.CodeEnforcement.Tests
{
	/// <summary>The start-case jobs of CreateCodeEnforcementApplet, through the shell's host.</summary>
	public class StartCaseTests : HostTest
	{
		/// <summary>
		/// The case type change runs before the site is chosen, and the contacts tab is shown
		/// before a contact is typed. The priority box is set last, on the case information tab.
		/// </summary>
		private void StartNuisanceCase()
		{
			host.OpenApplet("CreateCodeEnforcementApplet", null, null, new object[0]);
			Set("EBCaseType", "NUISANCE");
			Do("OnCaseTypeChange");
			Set("ebStreetNumber", "100");
			Set("ebStreetName", "Main St");
			Do("OnAddressSelect");
			Do("Rule_swpContacts", "tpgContacts");
			Set("ebContactFirstName", "Ann");
			Set("ebContactLastName", "Owens");
			Do("OnContactSelect");
			Do("Rule_swpCaseInformation", "tpgCaseInformation");
			Set("EBPriority", "HIGH");
		}

		private void AddAssociatedParcel(string parcelId)
		{
			// The add opens the site picker. Choosing parcel as the site type and running its rule
			// shows the parcel box before the id is typed. OnSiteSelect then closes the picker and
			// returns to the form.
			Do("OnAssocPropAdd");
			Set("ddbSiteType", "parcel");
			Do("OnSelectSiteTypeRule");
			Set("ebParcelID", parcelId);
			Do("OnSiteSelect");
		}

		[Fact]
		public void AnExpiredCaseTypeCannotStartACase()
		{
			host.OpenApplet("CreateCodeEnforcementApplet", null, null, new object[0]);
			// For WEEDS, the type change shows an expired message and disables the save button by
			// page command. Save and the start instructions then both throw.
			Set("EBCaseType", "WEEDS");
			Do("OnCaseTypeChange");

			Assert.Contains("validation message on EBCaseType: Expired Case Type", host.Output);
			Assert.Contains("page command: CmdSetActionButtonAttribute(\"btnSave\", True, \"enabled\", \"false\")", host.Output);
			Assert.Throws<System.ArgumentException>(() => Do("OnSaveClick"));
			Assert.Throws<System.ArgumentException>(() => Do("OpenStartInstructions"));
		}

		[Fact]
		public void ACaseTypePickedFromThePopupReplacesThePartOneTyped()
		{
			host.OpenApplet("CreateCodeEnforcementApplet", null, null, new object[0]);
			// Only part of the type is typed. The popup's pick replaces it with ZONING, so no
			// invalid-value message appears and the start-info button is enabled. Typing ZON again
			// and running the type change then brings the message.
			Set("EBCaseType", "ZON");
			Do("CodeEnforcementTypePopup");
			Set("ebApplType", "ZON");
			Do("PerformSearch");
			Grid("gdSearch").Select(new[] { "ZONING" });
			Do("OnSelect");

			Assert.DoesNotContain("validation message on EBCaseType: ZON is an invalid value for CaseType", host.Output);
			Assert.Contains("page command: CmdSetInternalButtonDisabled(\"btnStartInfo\", False)", host.Output);
			Set("EBCaseType", "ZON");
			Do("OnCaseTypeChange");
			Assert.Contains("validation message on EBCaseType: ZON is an invalid value for CaseType", host.Output);
		}

		[Fact]
		public void TheDetailsTabTheSitesTabMovesToGivesEachDetailItsKey()
		{
			StartNuisanceCase();
			// Validating the details tab loads the detail rows for the NUISANCE type, keyed 2 and
			// 3.
			Do("OnValidateTabPage", "tpgDetails");

			Assert.Equal(new object[] { 2, 3 }, Keys("gdDetails"));
		}

		[Fact]
		public void LeavingTheSitesTabRunsItsValidation()
		{
			host.OpenApplet("CreateCodeEnforcementApplet", null, null, new object[0]);
			Set("EBCaseType", "NUISANCE");
			Do("OnCaseTypeChange");
			Set("ebStreetNumber", "7");
			Set("ebStreetName", "Elm Ave");
			Do("OnAddressSelect");
			AddAssociatedParcel("12-345-02");
			// the contacts tab's select is not shown yet: refused, rather than run on what the site add left (the site picker again)
			Assert.Contains("not shown", Assert.Throws<System.ArgumentException>(() => Do("OnContactSelect")).Message);
			// Once the contacts tab is shown, the pick returns to the form with that tab current
			// and the typed contact in the grid.
			Do("Rule_swpContacts", "tpgContacts");
			Set("ebContactFirstName", "Ann");
			Set("ebContactLastName", "Owens");
			Do("OnContactSelect");
			Assert.IsType<CreateCodeEnforcementApplet>(host.Applet);
			Assert.Equal("tpgContacts", host.Applet.GetStateValue("CurrentTabSelect"));
			Assert.Equal(new[] { "Owens" }, Grid("gContactGrid").Rows.Select(r => (string)r.Cells["Case.CaseContacts.Contact.LastName"].Value));

			Do("Rule_swpSites", "tpgSites");
			// With an unknown address typed on the sites tab, asking for another tab keeps the
			// form on the sites tab and shows a message naming the address.
			Set("ebStreetNumber", "99");
			Set("ebStreetName", "Nowhere Ln");
			Do("Rule_swpCaseInformation", "tpgCaseInformation");
			Assert.Contains("validation message on ebStreetName: 99 Nowhere Ln is not a known address", host.Output);
			Assert.Equal("tpgSites", host.Applet.GetStateValue("CurrentTabSelect"));
		}

		[Fact]
		public void AnUnknownParcelIsAnInvalidValue()
		{
			host.OpenApplet("CreateCodeEnforcementApplet", null, null, new object[0]);
			Set("EBCaseType", "ZONING");
			Do("OnCaseTypeChange");
			Set("ddbSiteType", "parcel");
			Do("OnSelectSiteRule");
			// An id that names no parcel gives an invalid-value message once the parcel id change
			// runs.
			Set("ebParcelID", "99-999");
			Do("OnParcelIDChanged");

			Assert.Contains("validation message on ebParcelID: 99-999 is an invalid value for Parcel", host.Output);
		}

		[Fact]
		public void AssociatedSitesRefuseTheirDuplicateAndThePrimarySite()
		{
			StartNuisanceCase();
			Do("Rule_swpSites", "tpgSites");
			// The same parcel is added twice, then the primary address is added as an associated
			// site. Only the first add is kept, and each refusal has its own message.
			AddAssociatedParcel("12-345-02");
			AddAssociatedParcel("12-345-02");
			Do("OnAssocPropAdd");
			Set("ebStreetNumber", "100");
			Set("ebStreetName", "Main St");
			Do("OnSiteSelect");

			Assert.Single(Grid("grAssocProp").Rows);
			Assert.Contains("message box: The site is associated with the case already.", host.Output);
			Assert.Contains("message box: The associated site is the primary site.", host.Output);
		}

		[Fact]
		public void RelatedSitesOfAZoningCaseAreNotAddedChangedOrDeleted()
		{
			host.OpenApplet("CreateCodeEnforcementApplet", null, null, new object[0]);
			Set("EBCaseType", "ZONING");
			Do("OnCaseTypeChange");
			// For a ZONING case the associated sites grid refuses add, change and delete, each
			// with an ArgumentException naming the refused action.
			Assert.Contains("can't add rows", Assert.Throws<System.ArgumentException>(() => Do("OnAssocPropAdd")).Message);
			Assert.Contains("can't edit rows", Assert.Throws<System.ArgumentException>(() => Do("OnAssocPropChange", 4)).Message);
			Assert.Contains("can't delete rows", Assert.Throws<System.ArgumentException>(() => host.DeleteRow("grAssocProp", "4")).Message);

			// Restarting as NUISANCE in the same applet allows all three: change opens the picker
			// on the row's key, the pick closes it, and the delete empties the grid.
			StartNuisanceCase();
			Do("Rule_swpSites", "tpgSites");
			AddAssociatedParcel("12-345-02");
			Do("OnAssocPropChange", Keys("grAssocProp")[0]);
			Assert.EndsWith("CaseAssociatedPropertySelectApplet", Host.Name(host.Applet));
			Do("OnSiteSelect");
			host.DeleteRow("grAssocProp", Keys("grAssocProp")[0].ToString());
			Assert.Empty(Grid("grAssocProp").Rows);
		}

		[Fact]
		public void TheContactPickedAfterASaveThatLackedItFinishesTheSave()
		{
			host.OpenApplet("CreateCodeEnforcementApplet", null, null, new object[0]);
			Set("EBCaseType", "NUISANCE");
			Do("OnCaseTypeChange");
			Set("ebStreetNumber", "25");
			Set("ebStreetName", "River Rd");
			Do("OnAddressSelect");
			AddAssociatedParcel("12-345-02");
			Do("Rule_swpCaseInformation", "tpgCaseInformation");
			Set("EBPriority", "LOW");
			// Saving without a contact opens the error list with one row, and closing it returns
			// to the form.
			Do("OnSaveClick");
			Assert.Equal(new object[] { "Contact is required" }, Grid("gdErrors").Rows.Select(r => r.Cells["colDescription"].Value));
			host.Close(host.Applet, new object[0]);
			Do("Rule_swpContacts", "tpgContacts");
			Set("ebContactFirstName", "Cathy");
			Set("ebContactLastName", "Caller");
			// Picking the contact after that save finishes it: the current page becomes the
			// after-save page without another save click.
			Do("OnContactSelect");

			Assert.Equal("CodeEnforcementAfterSave", host.Applet.Page.ID);
		}

		[Fact]
		public void AContactAddedInTheEditorJoinsTheCaseAndKeepsItsChange()
		{
			StartNuisanceCase();
			Do("Rule_swpContacts", "tpgContacts");
			// The editor adds Dave Builder as a contractor. Reopening row 0 shows him, and the
			// type changed to Developer is kept on his row.
			Do("OnContactRowAdd");
			Set("ddbContactType", "Contractor");
			Set("ebContactFirstName", "Dave");
			Set("ebContactLastName", "Builder");
			Do("OnCaseContactEditSave");
			Assert.Contains(Grid("gContactGrid").Rows, r => (string)r.Cells["Case.CaseContacts.Contact.LastName"].Value == "Builder");
			Do("OnContactRowChange", 0);
			Assert.Equal("Builder", Shown("ebContactLastName"));
			Set("ddbContactType", "Developer");
			Do("OnCaseContactEditSave");

			Assert.Contains(Grid("gContactGrid").Rows, r => (string)r.Cells["Case.CaseContacts.Contact.LastName"].Value == "Builder" && (string)r.Cells["Case.CaseContacts.ContactType"].Value == "Developer");
			string builder = Grid("gContactGrid").Rows.Single(r => (string)r.Cells["Case.CaseContacts.Contact.LastName"].Value == "Builder").Key.ToString();
			// All rows but the builder's are selected before his row is deleted, and only Owens
			// stays.
			Grid("gContactGrid").Select(Keys("gContactGrid").Select(k => k.ToString()).Where(k => k != builder));
			host.DeleteRow("gContactGrid", builder);
			Assert.Equal(new[] { "Owens" }, Grid("gContactGrid").Rows.Select(r => (string)r.Cells["Case.CaseContacts.Contact.LastName"].Value));
		}

		[Fact]
		public void TheChosenSiteBringsItsCurrentOwners()
		{
			host.OpenApplet("CreateCodeEnforcementApplet", null, null, new object[0]);
			Set("EBCaseType", "NUISANCE");
			Do("OnCaseTypeChange");
			Set("ddbSiteType", "parcel");
			Do("OnSelectSiteRule");
			// Parcel 98-765-00 brings its current owner, Tennant, into the contact grid.
			Set("ebParcelID", "98-765-00");
			Do("OnParcelIDChanged");

			Assert.Equal(new object[] { "Tennant" }, Grid("gContactGrid").Rows.Select(r => r.Cells["Case.CaseContacts.Contact.LastName"].Value));
		}

		[Fact]
		public void SitesPickedOrRemovedOnTheMapShowTheirIDs()
		{
			host.OpenApplet("CreateCodeEnforcementApplet", null, null, new object[0]);
			Set("EBCaseType", "NUISANCE");
			Do("OnCaseTypeChange");
			// The map sets parcel 4 as the primary site, whose id then shows in the parcel box. It
			// then picks parcel 3 together with address 3 as associated sites.
			Do("OnMapDrawerSetLocation", Host.StandInValue("Parcel#4"));
			Do("OnSelectFromMapDrawer", Host.StandInValue("Parcel#3+Address#3"));

			Assert.Equal("98-765-00", Shown("ebParcelID"));
			Assert.Equal("12-345-02", Grid("grAssocProp").Rows[0].Cells["Case.AssociatedProperties.Parcel.ParcelID"].Value);

			// a site removed on the map leaves the associated sites
			Do("OnRemoveFromMapDrawer", Host.StandInValue("Parcel#3"));

			Assert.Equal("River Rd", Grid("grAssocProp").Rows.Single().Cells["Case.AssociatedProperties.Address.StreetName"].Value);
		}

		[Fact]
		public void TheCaseGroupComesFromTheFilterCodesOfTheCaseType()
		{
			StartNuisanceCase();
			// The group popup is opened after the NUISANCE type is set, and key 3 writes RIVERSIDE
			// into the group box.
			host.Do("OnCaseGroupPopup", new object[0], "EBCaseGroup");
			Grid("gdSearch").Select(new[] { "3" });
			Do("OnSelect");

			Assert.Equal("RIVERSIDE", ((ValueControl)Host.Find(host.Applet.Page, "EBCaseGroup")).Text);
		}

		[Fact]
		public void SaveListsWhatIsMissingThenAddsTheCase()
		{
			StartNuisanceCase();
			// The first save lacks only an associated site, so the error list has that one row.
			Do("OnSaveClick");
			Assert.Equal(new object[] { "Associated Site" }, Grid("gdErrors").Rows.Select(r => r.Cells["colError"].Value));
			host.Close(host.Applet, new object[0]);

			Do("Rule_swpSites", "tpgSites");
			AddAssociatedParcel("12-345-02");
			Do("Rule_swpDetails", "tpgDetails");
			Assert.Equal("tpgDetails", host.Applet.GetStateValue("CurrentTabSelect"));
			// Detail 2 gets the value 4, and the later save writes it as the CaseDetail row of
			// type 2 for the new case.
			Grid("gdDetails").UpdateRow("2", "Case.Details.Value=4");
			// a date typed wrong on a tab not shown still stops the save
			Do("Rule_swpCaseInformation", "tpgCaseInformation");
			Set("EBExpireDateTime", "soon");
			Do("Rule_swpDetails", "tpgDetails");
			Do("OnSaveClick");
			Assert.Contains("validation message on EBExpireDateTime: soon is not a date", host.Output);
			// The bad date stops the save, so no case with key 5 exists yet.
			Assert.Null(Store.Find("Case", "CaseKey", 5));
			Do("Rule_swpCaseInformation", "tpgCaseInformation");
			Set("EBExpireDateTime", "");
			// With the date cleared, the save adds case 5 with address 2, contact 2, associated
			// parcel 3 and detail value 4. The title's second label shows its case number.
			Do("OnSaveClick");

			Assert.Contains(Store.Rows("CaseDetail", "Case", 5), r => (string)r["CaseDetailType"] == "2" && (string)r["Value"] == "4");
			Assert.Equal(Store.Find("Case", "CaseKey", 5)["CaseNumber"], ((TextTemplate)Host.Find(host.Applet.Page, "ttTitle")).Labels[1].Text);
			Assert.Equal("2", Store.Find("Case", "CaseKey", 5)["Address"]);
			Assert.Equal("2", Store.Find("CaseContact", "Case", 5)["Contact"]);
			Assert.Equal("3", Store.Find("AssociatedProperty", "Case", 5)["Parcel"]);
		}

		[Fact]
		public void ACaseStartedFromAServiceRequestIsLinkedToIt()
		{
			// The arguments 101 and true start from service request 101. A case type must be
			// selected in the type grid before going on, and River Rd then fills the site.
			host.OpenApplet("CreateCodeEnforcementApplet", new StandInChildApplet(), null, new object[] { 101, true });
			Do("OnNextProcessToStartCase");
			Assert.Contains("message box: Select Before Processing", host.Output);
			Grid("gdCodeEnfocementCaseTypeSearchGrid").Select(new[] { "NUISANCE" });
			Do("OnNextProcessToStartCase");
			Assert.Equal("River Rd", Shown("ebStreetName"));
			Do("Rule_swpContacts", "tpgContacts");
			Set("ebContactFirstName", "Ann");
			Set("ebContactLastName", "Owens");
			Do("OnContactSelect");
			Do("Rule_swpCaseInformation", "tpgCaseInformation");
			Set("EBPriority", "LOW");
			Do("Rule_swpSites", "tpgSites");
			AddAssociatedParcel("12-345-01");
			Do("OnSaveClick");

			// The saved case 5 holds address 3 and is linked to request 101.
			Assert.Equal("3", Store.Find("Case", "CaseKey", 5)["Address"]);
			Assert.Contains(Store.Rows("ApplicationServiceRequest", "ServiceRequest", 101), r => (string)r["Application"] == "5");
		}

		[Fact]
		public void ACaseStartedFromAnIncidentIsLinkedToIt()
		{
			// Started from incident 2, the case takes address 4 and is linked to the incident on
			// save.
			host.OpenApplet("CreateCodeEnforcementApplet", new StandInChildApplet(), null, new[] { Host.StandInValue("Incident#2"), true });
			Set("EBCaseType", "ZONING");
			Do("OnCaseTypeChange");
			Do("Rule_swpCaseInformation", "tpgCaseInformation");
			Set("EBExpireDateTime", "2027-03-01");
			Do("OnSaveClick");

			Assert.Equal("4", Store.Find("Case", "CaseKey", 5)["Address"]);
			Assert.Contains(Store.Rows("ApplicationIncidentLink", "Incident", 2), r => (string)r["Application"] == "5");
		}

		[Fact]
		public void SeveralLocationsBecomeTheAssociatedSites()
		{
			// Two locations passed at open become two associated sites.
			host.OpenApplet("CreateCodeEnforcementApplet", new StandInChildApplet(), null, new[] { Host.StandInValue("Address#2+Parcel#3"), false });

			Assert.Equal(2, Grid("grAssocProp").Rows.Count);
		}

		[Fact]
		public void TheCaseTypeProceduresCloseBackToTheStartPage()
		{
			StartNuisanceCase();
			// The instructions show the NUISANCE procedures, and closing them returns to the form
			// with the typed priority kept.
			Do("OpenStartInstructions");
			Assert.StartsWith("Inspect the site", ((CaseStdOperatingProcedures)host.Applet.Page).spbStdOpProc.Inner);
			Do("CloseRule");

			Assert.Equal("HIGH", Shown("EBPriority"));
		}

		[Fact]
		public void ClearEmptiesTheFormAndHomeLeaves()
		{
			StartNuisanceCase();
			// Clear empties the Case component's type and the site boxes. Home then closes the
			// applet, leaving none open.
			Do("OnClearClick");
			Assert.Equal("", ((ICase)host.Applet.CompList.GetByID("Case")).CaseType.CaseType);
			Assert.Equal("", Shown("ebStreetName"));
			Do("OnHomeClick");
			Assert.Empty(host.Applets);
		}
	}
}
