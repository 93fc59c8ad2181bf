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
	public interface ICommonApplicationType : IComponent
	{
		/// <summary>The code of the type (a case type's code).</summary>
		string ApplicationType { get; set; }
		CDRRespAccountHolder RespAccountHolder { get; set; }
		short AccountType { get; set; }
		Result Load();
	}

	public interface ICommonApplication : IComponent
	{
		IApplication Application { get; }
		ICommonApplicationType CommonApplicationType { get; }
		/// <summary>The application's applicants (a case's contacts).</summary>
		IComponentCollection Applicants { get; }
		Result GetPrimaryApplicant(ref ICommonApplicant applicant);
	}

	public interface ICommonApplicant : IComponent
	{
		bool IsPrimary { get; set; }
		Result Clear();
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
		CDRProductFamily CDRProductFamily { get; set; }
		/// <summary>The key of the billing account of the application (1: none).</summary>
		int Account { get; set; }
		IFeeCollection Fees { get; }
		IFeePaymentCollection FeePayments { get; }
		decimal TotalUnpaidFees { get; }
		Result GroupAddAttachments(IApplication source);
		Result LoadFeeTransactionsBilling(ref System.Data.DataTable transactions);
	}

	/// <summary>The application record of a case (same key as the case).</summary>
	public class CDRApplication : Component, IApplication
	{
		private readonly ApplicationParcelCollection parcels = new ApplicationParcelCollection();
		private readonly ApplicationAttachmentCollection attachments = new ApplicationAttachmentCollection();

		public int ApplicationKey { get; set; } = 1;
		public bool ProcessCollectionsRecursively { get; set; }
		public CDRProductFamily CDRProductFamily { get; set; } = CDRProductFamily.CodeEnforcement;
		public int Account { get; set; } = 1;
		protected internal override string TableName { get { return "Application"; } }
		public IApplicationParcelCollection ApplicationParcels { get { return parcels; } }

		/// <summary>The links of the application to its groups, loaded when asked for (the remove-from-group grid).</summary>
		public ComponentCollection<ApplicationGroupLink> GroupLinks
		{
			get { ComponentCollection<ApplicationGroupLink> links = new ComponentCollection<ApplicationGroupLink>(); links.LoadWhere("Application", ApplicationKey); return links; }
		}

		/// <summary>The fees of the application, loaded when asked for.</summary>
		public IFeeCollection Fees
		{
			get
			{
				FeeCollection fees = new FeeCollection { Application = ApplicationKey };
				fees.Load();
				return fees;
			}
		}

		/// <summary>The payments made on the application, loaded when asked for.</summary>
		public IFeePaymentCollection FeePayments
		{
			get
			{
				FeePaymentCollection payments = new FeePaymentCollection { Application = ApplicationKey };
				payments.Load();
				return payments;
			}
		}

		/// <summary>The fees less what has been paid on them.</summary>
		public decimal TotalUnpaidFees
		{
			get
			{
				return ((FeeCollection)Fees).Sum(f => f.Amount) - TotalPaidFees;
			}
		}

		/// <summary>What has been paid on the fees, and what has been paid beyond them.</summary>
		public decimal TotalPaidFees { get { return ((FeePaymentCollection)FeePayments).Where(p => p.PaymentStatus == PaymentStatus.Paid).Sum(p => p.Amount); } }
		public decimal TotalOverPayments { get { return System.Math.Max(0, -TotalUnpaidFees); } }

		/// <summary>Links the attachments of another application to this one as well.</summary>
		public Result GroupAddAttachments(IApplication source)
		{
			foreach (System.Data.DataRow row in Store.Rows("ApplicationAttachment", "Application", source.ApplicationKey).ToList())
			{
				ApplicationAttachment copy = new ApplicationAttachment { Application = ApplicationKey };
				copy.Attachment.AttachmentKey = Converter.CastToInt(row["Attachment"]);
				Store.Save(copy, null);
			}
			return Result.Success;
		}

		/// <summary>The fee and payment transactions of the application: asked only under the CDR Billing
		/// licence, which is refused, so never.</summary>
		public Result LoadFeeTransactionsBilling(ref System.Data.DataTable transactions)
		{
			return Result.NoDataFound;
		}

		/// <summary>Writes the application record under its own key (the case's), adding it when it is new.</summary>
		internal Result SaveOwnKey()
		{
			if (Row == null)
				Row = Store.Find(TableName, KeyColumn, ApplicationKey);
			if (Row == null)
			{
				System.Data.DataTable table = Store.Table(TableName);
				Row = table.NewRow();
				table.Rows.Add(Row);
			}
			return UpdateRecord();
		}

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
		public int Application { get; set; }
		public IAttachment Attachment { get; } = new Attachment();
	}

	public interface IApplicationAttachmentCollection : IComponentCollection { }
	public class ApplicationAttachmentCollection : ComponentCollection<ApplicationAttachment>, IApplicationAttachmentCollection { }

	/// <summary>Links an application to the incident it started from.</summary>
	public interface IApplicationIncidentLink : IComponent
	{
		int ApplIncidentKey { get; set; }
		Result Delete();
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
		public int ApplIncidentKey { get { return ApplicationIncidentLinkKey; } set { ApplicationIncidentLinkKey = value; } }

		public Result Delete()
		{
			if (Row == null)
				Row = Store.Find(TableName, KeyColumn, ApplicationIncidentLinkKey);
			return DeleteRecord();
		}

		public bool LinkExists(int incidentKey, int applicationKey)
		{
			return Store.Rows(TableName, "Incident", incidentKey).Any(r => Converter.CastToInt(r["Application"]) == applicationKey);
		}
	}

	public interface IApplicationIncidentLinkCollection : IComponentCollection
	{
		int Incident { get; set; }
		int Application { get; set; }
		Result Load();
		Result Clear();
	}

	public class ApplicationIncidentLinkCollection : ComponentCollection<ApplicationIncidentLink>, IApplicationIncidentLinkCollection
	{
		/// <summary>The key of the incident (else of the application) whose links Load loads.</summary>
		public int Incident { get; set; }
		public int Application { get; set; }
		public override Result Load() { return Incident > 1 ? LoadWhere("Incident", Incident) : LoadWhere("Application", Application); }
	}

	/// <summary>Links an application to a CRM service request.</summary>
	public interface IApplicationServiceRequest : IComponent
	{
		int ServiceRequestApplicationKey { get; set; }
		Welririx.CRM.IServiceRequest ServiceRequest { get; }
		IApplication Application { get; }
		bool IsExisting(int serviceRequestNumber, int applicationKey);
		Result AddNew(int serviceRequestNumber, int applicationKey);
		Result Add();
		Result RemoveExistingLink(int key);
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

		public int ServiceRequestApplicationKey { get { return ApplicationServiceRequestKey; } set { ApplicationServiceRequestKey = value; } }

		/// <summary>Links the service request to the application, once.</summary>
		public Result Add()
		{
			if (IsExisting(ServiceRequest.ServiceRequestNumber, Application.ApplicationKey))
				return new Result(6201, ResultSeverity.Error, "Service request " + ServiceRequest.ServiceRequestNumber + " is linked to the application already");
			return AddRecord();
		}

		/// <summary>Removes the link of that key.</summary>
		public Result RemoveExistingLink(int key)
		{
			System.Data.DataRow row = Store.Find(TableName, KeyColumn, key);
			if (row == null)
				return Result.NoDataFound;
			row.Delete();
			return Result.Success;
		}
	}

	public interface IApplicationServiceRequestCollection : IComponentCollection
	{
		int ServiceRequest { get; set; }
		int Application { get; set; }
		Result Load();
		Result Clear();
	}

	public class ApplicationServiceRequestCollection : ComponentCollection<ApplicationServiceRequest>, IApplicationServiceRequestCollection
	{
		/// <summary>The number of the service request (else the key of the application) whose links Load loads.</summary>
		public int ServiceRequest { get; set; }
		public int Application { get; set; }
		public override Result Load() { return ServiceRequest > 0 ? LoadWhere("ServiceRequest", ServiceRequest) : LoadWhere("Application", Application); }
	}

	/// <summary>A named group of applications (cases worked together).</summary>
	public interface IApplicationGroup : IComponent
	{
		int ApplicationGroupKey { get; set; }
		string ApplicationGroupName { get; set; }
		CDRProductFamily CDRProductFamily { get; set; }
		Result Load();
	}

	public class ApplicationGroup : Component, IApplicationGroup
	{
		public int ApplicationGroupKey { get; set; } = 1;
		public string ApplicationGroupName { get; set; } = "";
		public CDRProductFamily Family { get; set; }
		public CDRProductFamily CDRProductFamily { get { return Family; } set { Family = value; } }

		/// <summary>Loads by key, else the group of that name in the product family.</summary>
		public override Result Load()
		{
			if (ApplicationGroupKey > 1)
				return LoadByKey();
			System.Data.DataRow row = Store.Rows(TableName, "ApplicationGroupName", ApplicationGroupName)
				.FirstOrDefault(r => Family == (CDRProductFamily)System.Enum.Parse(typeof(CDRProductFamily), Converter.CastToString(r["Family"])));
			if (row == null)
				return Result.NoDataFound;
			Load(row);
			return Result.Success;
		}
	}

	/// <summary>An application's membership of a group.</summary>
	public interface IApplicationGroupLink : IComponent
	{
		IApplication Application { get; }
		IApplicationGroup ApplicationGroup { get; }
		bool CheckForDuplicate();
		Result AddApplicationGroupLink();
		Result DeleteApplicationGroupLink();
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

		/// <summary>Takes the application out of the group.</summary>
		public Result DeleteApplicationGroupLink()
		{
			if (Row == null)
				Row = Store.Rows(TableName, "Application", Application.ApplicationKey)
					.FirstOrDefault(r => Converter.CastToInt(r["ApplicationGroup"]) == ApplicationGroup.ApplicationGroupKey);
			return Row == null ? new Result(6211, ResultSeverity.Error, "The application is not in the group") : DeleteRecord();
		}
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
		Result Load(Welririx.Core.Data.DBOperativeCollection where);
	}

	/// <summary>Links two applications (of any products).</summary>
	public interface IApplicationRelatedLink : IComponent
	{
		IApplication Application1 { get; }
		IApplication Application2 { get; }
		Result AddLink();
	}

	public class ApplicationRelatedLink : Component, IApplicationRelatedLink
	{
		public int ApplicationRelatedLinkKey { get; set; } = 1;
		public IApplication Application1 { get; } = new CDRApplication();
		public IApplication Application2 { get; } = new CDRApplication();

		/// <summary>Stores the link, once, between two different applications.</summary>
		public Result AddLink()
		{
			int a = Application1.ApplicationKey, b = Application2.ApplicationKey;
			if (a <= 1 || b <= 1 || a == b)
				return new Result(6221, ResultSeverity.Error, "A link needs two different applications");
			if (Store.Rows(TableName, null, null).Any(r => Converter.CastToInt(r["Application1"]) == a && Converter.CastToInt(r["Application2"]) == b
				|| Converter.CastToInt(r["Application1"]) == b && Converter.CastToInt(r["Application2"]) == a))
				return new Result(6222, ResultSeverity.Error, "The applications are linked already");
			return AddRecord();
		}
	}

	public class ApplicationRelatedLinkCollection : ComponentCollection<ApplicationRelatedLink>, IApplicationRelatedLinkCollection
	{
		/// <summary>Adds to the list (not the store) a link to the application of that key and product.</summary>
		public Result Add(int applicationKey, CDRProductFamily family)
		{
			ApplicationRelatedLink link = new ApplicationRelatedLink();
			link.Application2.ApplicationKey = applicationKey;
			link.Application2.CDRProductFamily = family;
			Add(link);
			return Result.Success;
		}

		public Result Load(Welririx.Core.Data.DBOperativeCollection where) { return Load(null, where, null, false, true); }
	}

	/// <summary>A product's setup: which site a new application starts from, its first tab, whether assets show.</summary>
	public interface ITemplateSetup : IComponent
	{
		CDRProductFamily CDRProductFamily { get; set; }
		ApplicationSiteOption PropertyOption { get; set; }
		CDRStartTab StartTab { get; set; }
		bool ShowAsset { get; set; }
		bool IsAutomaticConfirmationOn { get; set; }
	}

	public class TemplateSetup : Component, ITemplateSetup
	{
		public CDRProductFamily CDRProductFamily { get; set; }
		public ApplicationSiteOption PropertyOption { get; set; } = ApplicationSiteOption.Address;
		public CDRStartTab StartTab { get; set; }
		public bool ShowAsset { get; set; }
		public bool IsAutomaticConfirmationOn { get; set; }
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
		Result SearchServiceRequestByAddress(int addressKey, ref Welririx.Core.Data.Paging.DataTablePager requests);
	}

	public interface IServiceRequestCollection : IComponentCollection
	{
		Result Clear();
	}

	public class ServiceRequestCollection : Welririx.Core.Business.ComponentCollection<ServiceRequest>, IServiceRequestCollection { }

	public class ServiceRequest : Welririx.Core.Business.Component, IServiceRequest
	{
		public int ServiceRequestNumber { get; set; }
		public IRequestType RequestType { get; } = new RequestType();
		public IAddress Address { get; } = new Welririx.Property.Address();
		public string Location { get; set; } = "";
		public string Comments { get; set; } = "";
		protected internal override string KeyColumn { get { return "ServiceRequestNumber"; } }

		/// <summary>The service requests made at the address, the number in the database's column SERVNO.</summary>
		public Result SearchServiceRequestByAddress(int addressKey, ref Welririx.Core.Data.Paging.DataTablePager requests)
		{
			System.Data.DataTable table = Store.Table(TableName).Clone();
			table.Columns.Add("SERVNO", typeof(object));
			foreach (System.Data.DataRow row in Store.Rows(TableName, "Address", addressKey))
				table.Rows.Add(row.ItemArray.Concat(new[] { row[KeyColumn] }).ToArray());
			requests = new Welririx.Core.Data.Paging.DataTablePager(table);
			return table.Rows.Count > 0 ? Result.Success : Result.NoDataFound;
		}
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

	public interface IIncidentCollection : IComponentCollection
	{
		Result Clear();
	}

	public class IncidentCollection : ComponentCollection<Incident>, IIncidentCollection { }

	public class Incident : Component, IIncident
	{
		public int IncidentKey { get; set; } = 1;
		public IAddress Address { get; } = new Welririx.Property.Address();
		public string Location { get; set; } = "";
		public string Comments { get; set; } = "";
	}
}
