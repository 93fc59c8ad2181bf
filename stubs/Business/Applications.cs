// Stands in for the Welririx platform, which these machines don't have: what every CDR application
// (a case is one) shares: its application record, applicants, parcels, attachments, links to
// incidents and other applications, and the product's template setup; with the CRM service request
// and the incident a case can start from. Records of the in-memory store.
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Property;

namespace Welririx.CDR
{
	public enum CDRRespAccountHolder { PrimaryApplicant, Capacity, Contractor }
	public enum CDRApplicantChangeAction { None, Add, Added, Modified, Replace, Remove }

	public interface IContactBase
	{
		int ContactKey { get; set; }
	}

	/// <summary>What kind of application it is, for its applicants: who holds the account.</summary>
	public interface ICommonApplicationType
	{
		CDRRespAccountHolder RespAccountHolder { get; set; }
		short AccountType { get; set; }
		Result Load();
	}

	public interface ICommonApplication
	{
		ICommonApplicationType CommonApplicationType { get; }
		/// <summary>The application's applicants (a case's contacts).</summary>
		IComponentCollection Applicants { get; }
		Result GetPrimaryApplicant(ref ICommonApplicant applicant);
	}

	public interface ICommonApplicant
	{
		ICommonApplication CommonApplication { get; set; }
		Welririx.Resources.IContact Contact { get; set; }
		bool IsRespAccountHolder { get; set; }
		bool CompareApplicant(ICommonApplicant other);
	}

	public partial interface IApplication
	{
		int ApplicationKey { get; set; }
		bool ProcessCollectionsRecursively { get; set; }
		IApplicationParcelCollection ApplicationParcels { get; }
		IApplicationAttachmentCollection ApplicationAttachments { get; }
	}

	/// <summary>The application record of a case (same key as the case).</summary>
	public class CDRApplication : Component, IApplication
	{
		private readonly ApplicationParcelCollection parcels = new ApplicationParcelCollection();
		private readonly ApplicationAttachmentCollection attachments = new ApplicationAttachmentCollection();

		public int ApplicationKey { get; set; } = 1;
		public bool ProcessCollectionsRecursively { get; set; }
		protected internal override string TableName { get { return "Application"; } }
		public IApplicationParcelCollection ApplicationParcels { get { return parcels; } }

		/// <summary>The service requests the application is linked to.</summary>
		public ApplicationServiceRequestCollection AppServiceRequests
		{
			get
			{
				ApplicationServiceRequestCollection links = new ApplicationServiceRequestCollection();
				links.LoadWhere("Application", ApplicationKey);
				return links;
			}
		}
		public IApplicationAttachmentCollection ApplicationAttachments { get { return attachments; } }
	}

	public interface IApplicationParcel : IComponent
	{
		IParcel Parcel { get; }
	}

	public class ApplicationParcel : Component, IApplicationParcel
	{
		public int ApplicationParcelKey { get; set; } = 1;
		public IParcel Parcel { get; } = new Parcel();
	}

	public interface IApplicationParcelCollection : IComponentCollection { }
	public class ApplicationParcelCollection : ComponentCollection<ApplicationParcel>, IApplicationParcelCollection { }

	public interface IApplicationAttachment : IComponent
	{
		IAttachment Attachment { get; }
	}

	public interface IAttachment
	{
		int AttachmentKey { get; set; }
		string AttachmentID { get; set; }
	}

	public class Attachment : IAttachment
	{
		public int AttachmentKey { get; set; } = 1;
		public string AttachmentID { get; set; } = "";
	}

	public class ApplicationAttachment : Component, IApplicationAttachment
	{
		public int ApplicationAttachmentKey { get; set; } = 1;
		public IAttachment Attachment { get; } = new Attachment();
	}

	public interface IApplicationAttachmentCollection : IComponentCollection { }
	public class ApplicationAttachmentCollection : ComponentCollection<ApplicationAttachment>, IApplicationAttachmentCollection { }

	/// <summary>Links an application to the incident it started from.</summary>
	public interface IApplicationIncidentLink : IComponent
	{
		IApplication Application { get; }
		Welririx.Incident.IIncident Incident { get; }
		Result Add();
		bool LinkExists(int incidentKey, int applicationKey);
		Result BeginTransaction(string name);
		Result CommitTransaction(string name);
		Result RollBackTransaction(string name);
	}

	public class ApplicationIncidentLink : Component, IApplicationIncidentLink
	{
		public int ApplicationIncidentLinkKey { get; set; } = 1;
		public IApplication Application { get; } = new CDRApplication();
		public Welririx.Incident.IIncident Incident { get; } = new Welririx.Incident.Incident();
		public Result Add() { return AddRecord(); }

		public bool LinkExists(int incidentKey, int applicationKey)
		{
			return Store.Rows(TableName, "Incident", incidentKey).Any(r => Converter.CastToInt(r["Application"]) == applicationKey);
		}
	}

	public interface IApplicationIncidentLinkCollection : IComponentCollection
	{
		int Incident { get; set; }
		Result Load();
	}

	public class ApplicationIncidentLinkCollection : ComponentCollection<ApplicationIncidentLink>, IApplicationIncidentLinkCollection
	{
		/// <summary>The key of the incident whose links Load loads.</summary>
		public int Incident { get; set; }
		public override Result Load() { return LoadWhere("Incident", Incident); }
	}

	/// <summary>Links an application to a CRM service request.</summary>
	public interface IApplicationServiceRequest : IComponent
	{
		IApplication Application { get; }
		bool IsExisting(int serviceRequestNumber, int applicationKey);
		Result AddNew(int serviceRequestNumber, int applicationKey);
	}

	public class ApplicationServiceRequest : Component, IApplicationServiceRequest
	{
		public int ApplicationServiceRequestKey { get; set; } = 1;
		public Welririx.CRM.IServiceRequest ServiceRequest { get; } = new Welririx.CRM.ServiceRequest();
		public IApplication Application { get; } = new CDRApplication();

		public bool IsExisting(int serviceRequestNumber, int applicationKey)
		{
			return Store.Rows(TableName, "ServiceRequest", serviceRequestNumber).Any(r => Converter.CastToInt(r["Application"]) == applicationKey);
		}

		public Result AddNew(int serviceRequestNumber, int applicationKey)
		{
			ServiceRequest.ServiceRequestNumber = serviceRequestNumber;
			Application.ApplicationKey = applicationKey;
			return AddRecord();
		}
	}

	public interface IApplicationServiceRequestCollection : IComponentCollection
	{
		int ServiceRequest { get; set; }
		Result Load();
	}

	public class ApplicationServiceRequestCollection : ComponentCollection<ApplicationServiceRequest>, IApplicationServiceRequestCollection
	{
		/// <summary>The number of the service request whose links Load loads.</summary>
		public int ServiceRequest { get; set; }
		public override Result Load() { return LoadWhere("ServiceRequest", ServiceRequest); }
	}

	/// <summary>A named group of applications (cases worked together).</summary>
	public interface IApplicationGroup : IComponent
	{
		int ApplicationGroupKey { get; set; }
		string ApplicationGroupName { get; set; }
	}

	public class ApplicationGroup : Component, IApplicationGroup
	{
		public int ApplicationGroupKey { get; set; } = 1;
		public string ApplicationGroupName { get; set; } = "";
		public CDRProductFamily Family { get; set; }
	}

	/// <summary>An application's membership of a group.</summary>
	public interface IApplicationGroupLink : IComponent
	{
		IApplication Application { get; }
		IApplicationGroup ApplicationGroup { get; }
		bool CheckForDuplicate();
		Result AddApplicationGroupLink();
	}

	public class ApplicationGroupLink : Component, IApplicationGroupLink
	{
		public int ApplicationGroupLinkKey { get; set; } = 1;
		public IApplication Application { get; } = new CDRApplication();
		public IApplicationGroup ApplicationGroup { get; } = new ApplicationGroup();

		/// <summary>Whether the application is in the group already.</summary>
		public bool CheckForDuplicate()
		{
			return Store.Rows(TableName, "Application", Application.ApplicationKey).Any(r => Converter.CastToInt(r["ApplicationGroup"]) == ApplicationGroup.ApplicationGroupKey);
		}

		public Result AddApplicationGroupLink() { return AddRecord(); }
	}

	/// <summary>The fees of an application.</summary>
	public interface IFeeCollection : IComponentCollection
	{
		int Application { get; set; }
		Result Load();
	}

	public class Fee : Component
	{
		public int FeeKey { get; set; } = 1;
		public int Application { get; set; }
		public string Description { get; set; } = "";
		public decimal Amount { get; set; }
	}

	public class FeeCollection : ComponentCollection<Fee>, IFeeCollection
	{
		/// <summary>The key of the application whose fees Load loads.</summary>
		public int Application { get; set; }
		public override Result Load() { return LoadWhere("Application", Application); }
	}

	/// <summary>A filter code of a product: a code of a group (a case group), for one application type or all.</summary>
	public class FilterCode : Component
	{
		public int FilterCodeKey { get; set; } = 1;
		public string Code { get; set; } = "";
		public string Description { get; set; } = "";
		public CDRFilterCodeGroupType GroupType { get; set; }
		public string CaseType { get; set; } = "";
	}

	/// <summary>The applications of other products a new application is linked to.</summary>
	public interface IApplicationRelatedLinkCollection : IComponentCollection
	{
		Result Add(int applicationKey, CDRProductFamily family);
	}

	public class ApplicationRelatedLink : Component
	{
		public int ApplicationRelatedLinkKey { get; set; } = 1;
		public int RelatedApplication { get; set; }
		public CDRProductFamily Family { get; set; }
	}

	public class ApplicationRelatedLinkCollection : ComponentCollection<ApplicationRelatedLink>, IApplicationRelatedLinkCollection
	{
		public Result Add(int applicationKey, CDRProductFamily family)
		{
			Add(new ApplicationRelatedLink { RelatedApplication = applicationKey, Family = family });
			return Result.Success;
		}
	}

	/// <summary>A product's setup: which site a new application starts from, its first tab, whether assets show.</summary>
	public interface ITemplateSetup : IComponent
	{
		CDRProductFamily CDRProductFamily { get; set; }
		ApplicationSiteOption PropertyOption { get; set; }
		CDRStartTab StartTab { get; set; }
		bool ShowAsset { get; set; }
	}

	public class TemplateSetup : Component, ITemplateSetup
	{
		public CDRProductFamily CDRProductFamily { get; set; }
		public ApplicationSiteOption PropertyOption { get; set; } = ApplicationSiteOption.Address;
		public CDRStartTab StartTab { get; set; }
		public bool ShowAsset { get; set; }
		protected internal override string KeyColumn { get { return "CDRProductFamily"; } }
	}
}

namespace Welririx.CRM
{
	public interface IRequestType
	{
		string RequestType { get; set; }
		bool AllowCase { get; set; }
	}

	public class RequestType : Welririx.Core.Business.Component, IRequestType
	{
		string IRequestType.RequestType { get; set; } = "";
		public bool AllowCase { get; set; }
		protected internal override string KeyColumn { get { return "RequestType"; } }
	}

	/// <summary>A citizen's service request (complaint) of the CRM part of the product.</summary>
	public interface IServiceRequest : IComponent
	{
		int ServiceRequestNumber { get; set; }
		IRequestType RequestType { get; }
	}

	public class ServiceRequest : Welririx.Core.Business.Component, IServiceRequest
	{
		public int ServiceRequestNumber { get; set; }
		public IRequestType RequestType { get; } = new RequestType();
		public IAddress Address { get; } = new Welririx.Property.Address();
		public string Location { get; set; } = "";
		public string Comments { get; set; } = "";
		protected internal override string KeyColumn { get { return "ServiceRequestNumber"; } }
	}
}

namespace Welririx.Incident
{
	public interface IIncident : IComponent
	{
		int IncidentKey { get; set; }
		IAddress Address { get; }
		string Location { get; set; }
		string Comments { get; set; }
	}

	public class Incident : Component, IIncident
	{
		public int IncidentKey { get; set; } = 1;
		public IAddress Address { get; } = new Welririx.Property.Address();
		public string Location { get; set; } = "";
		public string Comments { get; set; } = "";
	}
}
