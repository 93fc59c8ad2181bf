// Stands in for the Welririx platform, which these machines don't have: the Code Enforcement case
// business component (Welririx.CDR.CodeEnforcement.Case), a record of the in-memory store with its
// contacts, sites and details.
using System;
using System.Linq;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Building;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.CRM;
using Welririx.Property;

namespace Welririx.CDR.CodeEnforcement
{
	public interface ICaseBase
	{
		ICaseType CaseType { get; set; }
	}

	public partial interface ICase : ICaseBase, ICommonApplication, IComponent, IReadOnlyComponent
	{
		int CaseKey { get; set; }
		string CaseNumber { get; set; }
		bool AutoLoad { get; set; }
		bool ProcessCollectionsRecursively { get; set; }
		IApplication Application { get; }
		IComponentCode CaseInfoStatus { get; set; }
		ICaseProcessState ProcessState { get; }
		IComponentCode CaseGroup { get; set; }
		IComponentCode Priority { get; set; }
		IComponentCode Source { get; set; }
		IComponentCode ResolutionCode { get; set; }
		string CaseName { get; set; }
		string Comments { get; set; }
		string Location { get; set; }
		DateTime ExpireDateTime { get; set; }
		int GroupKey { get; set; }
		IAddress Address { get; set; }
		IParcel Parcel { get; set; }
		IPropertyInformation Property { get; set; }
		IAsset Asset { get; set; }
		IFloorDetail BuildingFloor { get; }
		IRoomDetail BuildingRoom { get; }
		double LinearFromFeet { get; set; }
		double LinearToFeet { get; set; }
		double LinearFromMeters { get; set; }
		double LinearToMeters { get; set; }
		double XCoordinate { get; set; }
		double YCoordinate { get; set; }
		string PropertyConveyance { get; set; }
		string PropertyCraneDerrick { get; set; }
		string PropertyEquipment { get; set; }
		string PropertyFacade { get; set; }
		string PropertyMaterial { get; set; }
		string PropertyOccupancy { get; set; }
		string PropertyVessel { get; set; }
		bool IsCaseAffected { get; set; }
		bool IsBuildingApplicationAffected { get; set; }
		bool IsLicenseAffected { get; set; }
		bool IsPlanningApplicationAffected { get; set; }
		bool IsProjectApplicationAffected { get; set; }
		bool IsUseApplicationAffected { get; set; }
		ICaseContactCollection CaseContacts { get; }
		ICaseContactCollection OtherContacts { get; }
		IAssociatedPropertyCollection AssociatedProperties { get; }
		IAssociatedPropertyCollection AssociatedSites { get; }
		IAssociatedPropertyCollection LinkedSites { get; }
		ICaseDetailCollection Details { get; }
		Result CopyFrom(IServiceRequest serviceRequest);
		Result AddCase();
		Result AddCase(int serviceRequestNumber);
		Result AddStartCaseDetails();
		Result ProcessesDataMiners(string moniker, string flag);
		Result FillLinkedProperties();
		Result FillAssociatedProperties();
		Result FillPrimarySiteCurrentOwners();
		Result FillPrimarySiteCurrentOwners(ApplicationSiteOption siteOption, int key);
		Result isAssocPropADuplicate(IAssociatedProperty property);
		Result CheckInDatabase();
		Result DeleteCase();
		Result ClearAgencyChildren();
	}

	public partial class Case : Component, ICase
	{
		private CaseType caseType = new CaseType();
		private readonly CaseContactCollection caseContacts = new CaseContactCollection();
		private readonly CaseContactCollection otherContacts = new CaseContactCollection();
		private readonly AssociatedPropertyCollection associatedProperties = new AssociatedPropertyCollection();
		private readonly AssociatedPropertyCollection linkedSites = new AssociatedPropertyCollection();
		private readonly CaseDetailCollection details = new CaseDetailCollection();
		private readonly CDRApplication application = new CDRApplication();

		public int CaseKey { get; set; } = 1;
		public string CaseNumber { get; set; } = "";
		protected internal override string IDColumn { get { return "CaseNumber"; } }
		public bool ProcessCollectionsRecursively { get; set; }
		/// <summary>The application record of the case (same key), loaded when the case's key changes.</summary>
		public IApplication Application
		{
			get
			{
				if (application.ApplicationKey != CaseKey)
				{
					application.ApplicationKey = CaseKey;
					if (CaseKey > 1)
						application.LoadByKey();
				}
				return application;
			}
		}
		/// <summary>The case's own type: setting it copies the type given (loaded anew), so that changing one
		/// case's type later leaves the other's alone.</summary>
		public ICaseType CaseType { get { return caseType; } set { caseType = new CaseType(); caseType.CopyFrom(value, true); caseType.Load(); } }
		public IComponentCode CaseInfoStatus { get; set; } = new CodeItem();
		public ICaseProcessState ProcessState { get; } = new CaseProcessState();
		public IComponentCode CaseGroup { get; set; } = new CodeItem();
		public IComponentCode Priority { get; set; } = new CodeItem();
		public IComponentCode Source { get; set; } = new CodeItem();
		public IComponentCode ResolutionCode { get; set; } = new CodeItem();
		public string CaseName { get; set; } = "";
		public string Comments { get; set; } = "";
		public string Location { get; set; } = "";
		public DateTime ExpireDateTime { get; set; }
		public int GroupKey { get; set; }
		/// <summary>The primary sites; one set to null is cleared (an empty one takes its place).</summary>
		public IAddress Address { get { return address; } set { address = value ?? new Welririx.Property.Address(); } }
		public IParcel Parcel { get { return parcel; } set { parcel = value ?? new Parcel(); } }
		public IPropertyInformation Property { get { return property; } set { property = value ?? new PropertyInformation(); } }
		private IAddress address = new Welririx.Property.Address();
		private IParcel parcel = new Parcel();
		private IPropertyInformation property = new PropertyInformation();
		public IAsset Asset { get; set; } = new Asset();
		public IFloorDetail BuildingFloor { get; } = new FloorDetail();
		public IRoomDetail BuildingRoom { get; } = new RoomDetail();
		public double LinearFromFeet { get; set; }
		public double LinearToFeet { get; set; }
		public double LinearFromMeters { get; set; }
		public double LinearToMeters { get; set; }
		public double XCoordinate { get; set; }
		public double YCoordinate { get; set; }
		public string PropertyConveyance { get; set; } = "";
		public string PropertyCraneDerrick { get; set; } = "";
		public string PropertyEquipment { get; set; } = "";
		public string PropertyFacade { get; set; } = "";
		public string PropertyMaterial { get; set; } = "";
		public string PropertyOccupancy { get; set; } = "";
		public string PropertyVessel { get; set; } = "";
		public bool IsCaseAffected { get; set; }
		public bool IsBuildingApplicationAffected { get; set; }
		public bool IsLicenseAffected { get; set; }
		public bool IsPlanningApplicationAffected { get; set; }
		public bool IsProjectApplicationAffected { get; set; }
		public bool IsUseApplicationAffected { get; set; }
		public ICaseContactCollection CaseContacts { get { return caseContacts; } }
		public ICaseContactCollection OtherContacts { get { return otherContacts; } }
		public IAssociatedPropertyCollection AssociatedProperties { get { return associatedProperties; } }
		public IAssociatedPropertyCollection AssociatedSites { get { return associatedProperties; } }
		/// <summary>The sites FillLinkedProperties found; else, for a stored case, its associated sites that are linked locations, as its list holds them now.</summary>
		public IAssociatedPropertyCollection LinkedSites { get { if (IsLoaded && !linkedSitesFilled) LoadLinkedSites(); return linkedSites; } }
		private bool linkedSitesFilled;
		public ICaseDetailCollection Details { get { details.Case = CaseKey; return details; } }
		public ICommonApplicationType CommonApplicationType { get { return caseType; } }
		public IComponentCollection Applicants { get { return caseContacts; } }

		/// <summary>Loads the case's lists: contacts, associated sites (its linked locations also as its linked sites), details.</summary>
		protected override void OnLoaded()
		{
			caseContacts.LoadWhere("Case", CaseKey);
			associatedProperties.LoadWhere("Case", CaseKey);
			linkedSitesFilled = false;
			LoadLinkedSites();
			details.LoadWhere("Case", CaseKey);
			LoadCaseLists();
		}

		private void LoadLinkedSites()
		{
			linkedSites.Clear();
			foreach (AssociatedProperty site in associatedProperties.Where(p => p.isLinkedLocation).ToList())
				linkedSites.Add(site);
		}

		/// <summary>Takes over what a service request says of the place and the complaint.</summary>
		public Result CopyFrom(IServiceRequest serviceRequest)
		{
			Welririx.CRM.ServiceRequest request = (Welririx.CRM.ServiceRequest)serviceRequest;
			if (!request.IsLoaded)
				request.LoadByKey();
			Address.AddressKey = request.Address.AddressKey;
			Location = request.Location;
			Comments = request.Comments;
			return Result.Success;
		}

		/// <summary>Adds the case to the store: the next key, a case number, the initial milestone's status, and its contacts, sites (with its linked locations), details and violated codes.</summary>
		public Result AddCase()
		{
			if (CaseType.CaseTypeKey <= 1)
				return new Result(1, ResultSeverity.Error, "The case has no case type");
			ComponentCollection<CaseProcessState> milestones = new ComponentCollection<CaseProcessState>();
			milestones.LoadWhere("CaseType", CaseType.CaseTypeKey);
			CaseProcessState initial = milestones.FirstOrDefault(m => m.IsInitialProcessState);
			if (initial == null)
				return new Result(3463996, ResultSeverity.Error, "Case type " + CaseType.CaseType + " has no initial milestone");
			ProcessState.ProcessStateKey = initial.ProcessStateKey;
			ProcessState.LoadByKey();
			AddRecord();
			CaseNumber = "CE" + DateTime.Today.Year + "-" + CaseKey.ToString("0000");
			if (CaseInfoStatus.Code.Length == 0)
				CaseInfoStatus.Code = initial.CaseInfoStatus.Code;
			UpdateRecord();
			if (application.Account > 1)
			{
				application.ApplicationKey = CaseKey;
				application.SaveOwnKey();
			}
			foreach (CaseContact contact in caseContacts)
			{
				contact.Case = this;
				contact.Add();
			}
			foreach (AssociatedProperty site in SitesToStore())
			{
				site.Case = this;
				site.AddAssociatedProperty();
			}
			foreach (CaseDetail detail in details)
			{
				detail.Case = this;
				detail.AddCaseDetail();
			}
			foreach (ViolatedCode code in codeViolations)
			{
				code.Case = CaseKey;
				code.Add();
			}
			return Result.Success;
		}

		/// <summary>Adds the case and links it to the service request it comes from.</summary>
		public Result AddCase(int serviceRequestNumber)
		{
			Result result = AddCase();
			return result.IsSuccess ? new ApplicationServiceRequest().AddNew(serviceRequestNumber, CaseKey) : result;
		}

		/// <summary>Adds a detail for each of the case type's details that start case shows and the case lacks.</summary>
		public Result AddStartCaseDetails()
		{
			foreach (CaseDetailType type in CaseType.CaseDetailTypes)
				if (type.IsShownInStartCase && !details.Any(d => d.CaseDetailType.CaseDetailTypeKey == type.CaseDetailTypeKey))
				{
					CaseDetail detail = new CaseDetail();
					detail.CaseDetailType.CaseDetailTypeKey = type.CaseDetailTypeKey;
					detail.CaseDetailType.LoadByKey();
					details.Add(detail);
				}
			return Result.Success;
		}

		/// <summary>Data miners fill details from outside sources; none are set up here.</summary>
		public Result ProcessesDataMiners(string moniker, string flag) { return Result.Success; }

		/// <summary>The sites linked to the primary site: the parcels its address stands on, or the addresses on its parcel.</summary>
		public Result FillLinkedProperties()
		{
			linkedSitesFilled = true;
			linkedSites.Clear();
			foreach (AssociatedProperty site in SitesLinkedToPrimarySite())
			{
				site.isLinkedLocation = true;
				site.AssociatedPropertyKey = linkedSites.NextAvailableKey;
				linkedSites.Add(site);
			}
			return linkedSites.Count > 0 ? Result.Success : Result.NoDataFound;
		}

		/// <summary>Adds the sites linked to the primary site to the associated sites (stored at once for a stored
		/// case), keeping those there and leaving out the case's own sites.</summary>
		public Result FillAssociatedProperties()
		{
			if (Address.AddressKey <= 1 && Parcel.ParcelKey <= 1 && Property.PropertyKey <= 1)
				return new Result(1, ResultSeverity.Error, "No primary sites found. Unable to load associated properties.");
			if (new[] { Address.AddressKey, Parcel.ParcelKey, Property.PropertyKey, Asset.AssetKey }.Count(k => k > 1) > 1)
				return new Result(1, ResultSeverity.Error, "More than one primary site found. Unable to load associated properties.");
			foreach (AssociatedProperty site in SitesLinkedToPrimarySite().Where(p => p.Address.AddressKey != Address.AddressKey && p.Parcel.ParcelKey != Parcel.ParcelKey))
				if (isAssocPropADuplicate(site).IsNoDataFound)
				{
					site.Case = this;
					if (CaseKey > 1)
						site.AddAssociatedProperty();
					else
						site.AssociatedPropertyKey = associatedProperties.NextAvailableKey;
					associatedProperties.Add(site);
				}
			return Result.Success;
		}

		/// <summary>The store's links of the primary address to its parcels, else of the primary parcel to its addresses, as sites.</summary>
		private System.Collections.Generic.IEnumerable<AssociatedProperty> SitesLinkedToPrimarySite()
		{
			bool byAddress = Address.AddressKey > 1;
			foreach (AddressParcelLink link in byAddress ? Address.AddressParcelLinks : Parcel.AddressParcelLinks)
			{
				AssociatedProperty site = new AssociatedProperty { Type = byAddress ? ApplicationSiteOption.Parcel : ApplicationSiteOption.Address };
				if (byAddress)
					site.Parcel = link.Parcel;
				else
					site.Address = link.Address;
				yield return site;
			}
		}

		public Result FillPrimarySiteCurrentOwners() { return FillPrimarySiteCurrentOwners(ApplicationSiteOption.BlankValue, 1); }

		/// <summary>The owners the replaced site (siteOption, key) brought leave the contacts; the current owners of
		/// the case's primary site join them as property-owner contacts (unless one is its owner contact already), its
		/// primary owner as the primary contact where the case has none.</summary>
		public Result FillPrimarySiteCurrentOwners(ApplicationSiteOption siteOption, int key)
		{
			System.Collections.Generic.List<string> replaced = Store.Rows("SiteOwner", siteOption.ToString(), key).Select(r => r["Contact"] as string).ToList();
			foreach (CaseContact old in caseContacts.Where(c => c.IsAutoPopulated && replaced.Contains(Store.Format(c.Contact.ContactKey))).ToList())
				caseContacts.Remove(old);
			SiteOwnerList owners = Address.AddressKey > 1 ? new AddressContactLinkCollection() : Parcel.ParcelKey > 1 ? (SiteOwnerList)new ParcelContactLinkCollection() : new PropertyInformationContactCollection();
			System.Collections.ArrayList keys = new System.Collections.ArrayList();
			int primary = 0;
			owners.GetCurrentOwners(keys, Address.AddressKey > 1 ? Address.AddressKey : Parcel.ParcelKey > 1 ? Parcel.ParcelKey : Property.PropertyKey, ref primary);
			foreach (int contact in keys)
				if (!caseContacts.Any(c => (c.IsAutoPopulated || c.ContactType == CaseContactType.PropertyOwner) && c.Contact.ContactKey == contact))
				{
					CaseContact owner = new CaseContact { ContactType = CaseContactType.PropertyOwner, IsAutoPopulated = true,
						IsPrimaryContact = contact == primary && !caseContacts.Any(c => c.IsPrimaryContact) };
					owner.Contact.ContactKey = contact;
					owner.Contact.LoadByKey();
					caseContacts.Add(owner);
				}
			return Result.Success;
		}

		/// <summary>The associated sites, then the sites linked to the primary site (FillLinkedProperties) that
		/// are not associated already, which are stored as linked locations.</summary>
		private System.Collections.Generic.List<AssociatedProperty> SitesToStore()
		{
			return associatedProperties.Concat(linkedSites.Where(l => isAssocPropADuplicate(l).IsNoDataFound)).ToList();
		}

		/// <summary>NoDataFound when the case has no site like this one (a duplicate is a success); the site's own
		/// record (the edited copy of an associated site has its key) is none.</summary>
		public Result isAssocPropADuplicate(IAssociatedProperty property)
		{
			bool duplicate = associatedProperties.Any(p => p != property && (p.AssociatedPropertyKey != property.AssociatedPropertyKey || linkedSites.Contains(property)) && p.Type == property.Type && Store.Format(p.SiteKey) == Store.Format(((AssociatedProperty)property).SiteKey));
			return duplicate ? Result.Success : Result.NoDataFound;
		}

		public Result CheckInDatabase() { return LoadByKey(); }

		/// <summary>Removes the case from the store with its contacts, sites and details, and the records that
		/// name it (its conditions, logs, violated codes, activities, its links to parent and child cases).</summary>
		public Result DeleteCase()
		{
			if (!IsLoaded && LoadByKey().IsNoDataFound)
				return new Result(6012, ResultSeverity.Error, "The case is not in the database");
			foreach (Component part in caseContacts.Cast<Component>().Concat(associatedProperties).Concat(details).ToList())
				part.DeleteOwnRecord();
			foreach (System.Data.DataRow row in new[] { "Condition.Case", "CaseEventLog.Case", "ViolatedCode.Case", "CaseActivity.Case", "ParentChildRelationship.ParentCase", "ParentChildRelationship.ChildCase" }
				.SelectMany(naming => Store.Rows(naming.Split('.')[0], naming.Split('.')[1], CaseKey)).ToList())
				row.Delete();
			return DeleteRecord();
		}

		public Result GetPrimaryApplicant(ref ICommonApplicant applicant)
		{
			applicant = caseContacts.FirstOrDefault(c => c.IsPrimaryContact);
			return Result.Success;
		}
	}

	/// <summary>The cases of the store, loaded by a where-collection.</summary>
	public partial interface ICaseCollection : IComponentCollection
	{
		bool AutoPage { get; set; }
		int MaxRecords { get; set; }
		Result Load(object parent, Welririx.Core.Data.DBOperativeCollection where, Welririx.Core.Data.DBOperativeCollection sort, bool recursive, bool readOnly);
	}

	public partial class CaseCollection : ComponentCollection<Case>, ICaseCollection { }
}
