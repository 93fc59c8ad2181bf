// Stands in for the Welririx platform, which these machines don't have: the parts of a Code
// Enforcement case (type, contacts, associated sites, details, detail types, constraints), records of
// the in-memory store.
using System;
using System.Data;
using System.Linq;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Building;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Property;
using Welririx.Resources;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Case types, contacts, associated sites, detail types, details, milestones and constraints
	/// are kept as components whose key properties start at 1 and whose records go to and from the
	/// shared Store through the base class's AddRecord, UpdateRecord, DeleteRecord and LoadWhere.
	/// Update and delete first look the row up by key when none is held and return an error Result
	/// when it is not found. A case detail whose value changed on update also saves a CaseDetailLog
	/// row naming the signed-in user. Reading a site's address, parcel or property calls
	/// LoadKeyOnly on it first. Collections load by a case or case-type key, and a case type's
	/// constraint for a control is the first one whose milestone key is at most 1. The
	/// out-parameter lookups wrap the ref forms and set the output to null or default before
	/// calling them.
	/// </summary>
	public interface ICaseType : IComponent, ICommonApplicationType
	{
		int CaseTypeKey { get; set; }
		string CaseType { get; set; }
		string Description { get; set; }
		string StandardOperatingProcedure { get; set; }
		DateTime ExpireDate { get; set; }
		ICaseDetailTypeCollection CaseDetailTypes { get; }
		IStatusCodeLinkCollection StatusCodes { get; }
		CDRAccountTypeConfiguration AccountTypeConfiguration { get; set; }
		bool HasSupervisorOverride { get; set; }
		CDRConstraintsEnum GetConstraintSetting(CDRConstraintControlEnum control);
		Result Load();
	}

	public class CaseType : Component, ICaseType
	{
		private readonly CaseDetailTypeCollection caseDetailTypes = new CaseDetailTypeCollection();

		public int CaseTypeKey { get; set; } = 1;
		string ICaseType.CaseType { get; set; } = "";
		public string Description { get; set; } = "";
		public string StandardOperatingProcedure { get; set; } = "";
		public DateTime EffectiveDate { get; set; }
		public DateTime ExpireDate { get; set; }
		public CDRRespAccountHolder RespAccountHolder { get; set; }
		public short AccountType { get; set; }
		public CDRAccountTypeConfiguration AccountTypeConfiguration { get; set; }
		public bool HasSupervisorOverride { get; set; }
		public ICaseDetailTypeCollection CaseDetailTypes { get { return caseDetailTypes; } }
		protected internal override string IDColumn { get { return "CaseType"; } }
		string ICommonApplicationType.ApplicationType { get { return ((ICaseType)this).CaseType; } set { ((ICaseType)this).CaseType = value; } }

		/// <summary>The status codes the case type may take, loaded when asked for.</summary>
		public IStatusCodeLinkCollection StatusCodes
		{
			get
			{
				StatusCodeLinkCollection links = new StatusCodeLinkCollection();
				links.LoadWhere("CaseTypeKey", CaseTypeKey);
				return links;
			}
		}

		/// <summary>How the case type constrains a control, whatever the milestone (None when it does not).</summary>
		public CDRConstraintsEnum GetConstraintSetting(CDRConstraintControlEnum control)
		{
			ComponentCollection<Constraint> constraints = new ComponentCollection<Constraint>();
			constraints.LoadWhere("CaseTypeKey", CaseTypeKey);
			Constraint found = constraints.FirstOrDefault(c => c.ConstraintControlType == control && c.Milestone.ProcessStateKey <= 1);
			return found == null ? CDRConstraintsEnum.None : found.Setting;
		}

		protected override void OnLoaded() { caseDetailTypes.LoadWhere("CaseType", CaseTypeKey); }

		/// <summary>Loads the case type by its code when that is set (the code typed in), else by key.</summary>
		public override Result Load() { return ((ICaseType)this).CaseType.Length > 0 ? LoadByID() : LoadByKey(); }
	}

	public interface ICaseContact : IComponent, ICommonApplicant, IPrimaryApplicant
	{
		int CaseContactKey { get; set; }
		CaseContactType ContactType { get; set; }
		bool IsPrimaryContact { get; set; }
		bool IsAutoPopulated { get; set; }
		bool AutoLoad { get; set; }
		ICase Case { get; set; }
		IComponentCode Capacity { get; set; }
		string Comments { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		string AddedBy { get; set; }
		DateTime AddedDateTime { get; set; }
		Result Add();
		Result Update();
		Result DeleteCaseContact();
		Result LoadCaseInfoByContractorID(out Welririx.Core.Data.Paging.DataSetPager cases);
	}

	public class CaseContact : Component, ICaseContact
	{
		public int CaseContactKey { get; set; } = 1;
		public CaseContactType ContactType { get; set; }
		public bool IsPrimaryContact { get; set; }
		public bool IsRespAccountHolder { get; set; }
		public bool IsAutoPopulated { get; set; }
		public ICase Case { get; set; } = new Case();
		public IContact Contact { get; set; } = new Welririx.Resources.Contact();
		public IComponentCode Capacity { get; set; } = new CodeItem();
		public string Comments { get; set; } = "";
		public DateTime EffectiveDate { get; set; }
		public DateTime ExpireDate { get; set; }
		public string AddedBy { get; set; } = "";
		public DateTime AddedDateTime { get; set; }
		public ICommonApplication CommonApplication { get { return Case; } set { Case = (ICase)value; } }

		public bool IsPrimary { get { return IsPrimaryContact; } set { IsPrimaryContact = value; } }

		public Result Add() { return AddRecord(); }

		public Result Update()
		{
			if (Row == null)
				Row = Store.Find(TableName, KeyColumn, CaseContactKey);
			return Row == null ? new Result(6171, ResultSeverity.Error, "The case contact is not in the database") : UpdateRecord();
		}

		public Result DeleteCaseContact()
		{
			if (Row == null)
				Row = Store.Find(TableName, KeyColumn, CaseContactKey);
			return Row == null ? new Result(6172, ResultSeverity.Error, "The case contact is not in the database") : DeleteRecord();
		}

		/// <summary>The cases that name a contact of the contractor ID set on the contact's identity.</summary>
		public Result LoadCaseInfoByContractorID(out Welririx.Core.Data.Paging.DataSetPager cases)
		{
			string contractorId = ((Welririx.Resources.Contact)Contact).Identity.ContractorId;
			System.Data.DataTable table = Welririx.CDR.CodeEnforcement.Case.CaseTable(Store.Rows("ContactIdentity", "ContractorId", contractorId)
				.SelectMany(identity => Store.Rows("Contact", "Identity", identity["ContactIdentityKey"]))
				.SelectMany(contact => Store.Rows(TableName, "Contact", contact["ContactKey"]))
				.Select(link => Store.Find("Case", "CaseKey", link["Case"])).Where(r => r != null).Distinct());
			System.Data.DataSet set = new System.Data.DataSet();
			set.Tables.Add(table);
			cases = new Welririx.Core.Data.Paging.DataSetPager(set);
			return table.Rows.Count > 0 ? Result.Success : Result.NoDataFound;
		}

		public bool CompareApplicant(ICommonApplicant other)
		{
			return other != null && other.Contact.ContactKey == Contact.ContactKey;
		}
	}

	public interface ICaseContactCollection : IComponentCollection, IComponent
	{
		bool AutoPage { get; set; }
		Result Clear();
		Result Remove(object contact);
		Result FindByKey<T>(object key, ref T found);
		void DisableAutoPage();
		Result GetRespAccountHolder(out ICaseContact holder);
		Result GetPrimaryContact(out ICaseContact primary);
		int CaseContactKey { get; set; }
	}

	public class CaseContactCollection : ComponentCollection<CaseContact>, ICaseContactCollection
	{
		/// <summary>The key of the contact the list is about (a caller's marker; not a filter).</summary>
		public int CaseContactKey { get; set; }

		public Result GetPrimaryContact(out ICaseContact primary)
		{
			primary = Items.FirstOrDefault(c => c.IsPrimaryContact);
			return primary == null ? Result.NoDataFound : Result.Success;
		}

		public void DisableAutoPage() { AutoPage = false; }

		public Result GetRespAccountHolder(out ICaseContact holder)
		{
			holder = Items.FirstOrDefault(c => c.IsRespAccountHolder);
			return holder == null ? Result.NoDataFound : Result.Success;
		}
	}

	public interface IAssociatedProperty : IComponent
	{
		int AssociatedPropertyKey { get; set; }
		ApplicationSiteOption Type { get; set; }
		bool isLinkedLocation { get; set; }
		ICase Case { get; set; }
		IAddress Address { get; set; }
		IParcel Parcel { get; set; }
		IPropertyInformation Property { get; set; }
		IAsset Asset { get; set; }
		IFloorDetail BuildingFloor { get; set; }
		IRoomDetail BuildingRoom { get; set; }
		bool AutoLoad { get; set; }
		double LinearFromFeet { get; set; }
		double LinearToFeet { get; set; }
		double LinearFromMeters { get; set; }
		double LinearToMeters { get; set; }
		IComponentCode SiteRelationship { get; set; }
		IComponentCode SiteStatus { get; set; }
		DateTime StartDateTime { get; set; }
		DateTime EndDateTime { get; set; }
		string Comments { get; set; }
		Result AddAssociatedProperty();
		Result DeleteAssociatedProperty();
		Result Add();
		Result Update();
	}

	public class AssociatedProperty : Component, IAssociatedProperty
	{
		public int AssociatedPropertyKey { get; set; } = 1;
		public ApplicationSiteOption Type { get; set; }
		public bool isLinkedLocation { get; set; }
		public ICase Case { get; set; } = new Case();
		private IAddress address = new Welririx.Property.Address();
		private IParcel parcel = new Parcel();
		private IPropertyInformation property = new PropertyInformation();
		public IAddress Address { get { return Loaded(address); } set { address = value; } }
		public IParcel Parcel { get { return Loaded(parcel); } set { parcel = value; } }
		public IPropertyInformation Property { get { return Loaded(property); } set { property = value; } }
		public IAsset Asset { get; set; } = new Asset();
		public IFloorDetail BuildingFloor { get; set; } = new FloorDetail();
		public IRoomDetail BuildingRoom { get; set; } = new RoomDetail();
		public double LinearFromFeet { get; set; }
		public double LinearToFeet { get; set; }
		public double LinearFromMeters { get; set; }
		public double LinearToMeters { get; set; }
		public IComponentCode SiteRelationship { get; set; } = new CodeItem();
		public IComponentCode SiteStatus { get; set; } = new CodeItem();
		public DateTime StartDateTime { get; set; }
		public DateTime EndDateTime { get; set; }
		public string Comments { get; set; } = "";

		/// <summary>The key of the site it names, by its type.</summary>
		internal object SiteKey
		{
			get
			{
				switch (Type)
				{
					case ApplicationSiteOption.Parcel: return Parcel.ParcelKey;
					case ApplicationSiteOption.Property: return Property.PropertyKey;
					case ApplicationSiteOption.Asset:
					case ApplicationSiteOption.AssetGIS: return Asset.AssetKey;
					default: return Address.AddressKey;
				}
			}
		}

		/// <summary>A site given by its key alone (a location picked on the map) is loaded when read.</summary>
		private static T Loaded<T>(T site)
		{
			(site as Component)?.LoadKeyOnly();
			return site;
		}

		public Result AddAssociatedProperty() { return AddRecord(); }
		public Result DeleteAssociatedProperty() { return DeleteRecord(); }
		public Result Add() { return AddRecord(); }

		public Result Update()
		{
			if (Row == null)
				Row = Store.Find(TableName, KeyColumn, AssociatedPropertyKey);
			return Row == null ? new Result(6181, ResultSeverity.Error, "The associated site is not in the database") : UpdateRecord();
		}
	}

	public interface IAssociatedPropertyCollection : IComponentCollection
	{
		bool AutoPage { get; set; }
		bool AutoLoad { get; set; }
		Result Clear();
		Result Remove(object property);
		Result RemoveByKey(object key);
		Result FindByKey<T>(object key, ref T found);
		int NextAvailableKey { get; }
		int Case { get; set; }
		Result Load();
		IAssociatedProperty this[int index] { get; }
		Result BeginTransaction(string name = null);
		Result CommitTransaction(string name = null);
		Result RollBackTransaction(string name = null);
	}

	public class AssociatedPropertyCollection : ComponentCollection<AssociatedProperty>, IAssociatedPropertyCollection
	{
		/// <summary>The key of the case whose sites Load loads.</summary>
		public int Case { get; set; }

		public override Result Load() { return LoadWhere("Case", Case); }
		IAssociatedProperty IAssociatedPropertyCollection.this[int index] { get { return Items[index]; } }

		/// <summary>A key above every key of the list and of the stored sites, for a site not yet stored (a site
		/// removed from the list keeps its stored key until the save deletes it).</summary>
		public int NextAvailableKey { get { return Items.Select(p => p.AssociatedPropertyKey).Concat(Store.Rows("AssociatedProperty", null, null)
			.Select(r => Converter.CastToInt(r["AssociatedPropertyKey"]))).DefaultIfEmpty(1).Max() + 1; } }
	}

	public interface ICaseDetailType : IComponent
	{
		int CaseDetailTypeKey { get; set; }
		string Description { get; set; }
		string ClassName { get; set; }
		bool IsShownInStartCase { get; set; }
		bool IsEffective { get; set; }
		ICaseProcessState AddOnProcessState { get; }
		IConditionFormula AddOnConditionFormula { get; }
		IAccessItem AccessItem { get; }
	}

	/// <summary>The access right that guards a detail type.</summary>
	public interface IAccessItem
	{
		int AccessId { get; set; }
	}

	public class AccessItem : IAccessItem
	{
		public int AccessId { get; set; }
	}

	public class CaseDetailType : Component, ICaseDetailType
	{
		public int CaseDetailTypeKey { get; set; } = 1;
		public string Description { get; set; } = "";
		/// <summary>The key of the case type the detail type belongs to.</summary>
		public int CaseType { get; set; }
		public string ClassName { get; set; } = "";
		public bool IsShownInStartCase { get; set; }
		public bool IsEffective { get; set; } = true;
		public ICaseProcessState AddOnProcessState { get; } = new CaseProcessState();
		public IConditionFormula AddOnConditionFormula { get; } = new ConditionFormula();
		public IAccessItem AccessItem { get; } = new AccessItem();
		/// <summary>The access right's ID, as stored.</summary>
		public int AccessId { get { return AccessItem.AccessId; } set { AccessItem.AccessId = value; } }
	}

	public interface ICaseDetailTypeCollection : IComponentCollection { }

	public class CaseDetailTypeCollection : ComponentCollection<CaseDetailType>, ICaseDetailTypeCollection { }

	/// <summary>The formula a detail type names for when it is added: an agency event handler.</summary>
	public interface IConditionFormula
	{
		int HandlerKey { get; set; }
	}

	public class ConditionFormula : IConditionFormula
	{
		public int HandlerKey { get; set; } = 1;
	}

	public interface ICaseProcessState : IComponent
	{
		int ProcessStateKey { get; set; }
		string Code { get; set; }
		string Comments { get; set; }
		bool IsInitialProcessState { get; set; }
		bool IsCompletedProcessState { get; set; }
		ICaseType CaseType { get; set; }
		IComponentCode CaseInfoStatus { get; set; }
		Result Load();
	}

	/// <summary>A milestone of a case type.</summary>
	public class CaseProcessState : Component, ICaseProcessState
	{
		public int ProcessStateKey { get; set; } = 1;
		/// <summary>The milestone's code; another code than the loaded record's names another milestone, so the
		/// key goes (Load finds that milestone by its code).</summary>
		public string Code
		{
			get { return code; }
			set
			{
				if (Row != null && value != Row["Code"] as string)
					ProcessStateKey = 1;
				code = value ?? "";
			}
		}
		private string code = "";
		public string Description { get; set; } = "";
		public string Comments { get; set; } = "";
		public bool IsInitialProcessState { get; set; }
		/// <summary>Whether the milestone ends a case (its last one).</summary>
		public bool IsCompletedProcessState { get; set; }
		public ICaseType CaseType { get; set; } = new CaseType();
		/// <summary>The status a case takes on reaching the milestone (none: it keeps its own).</summary>
		public IComponentCode CaseInfoStatus { get; set; } = new CodeItem();
		protected internal override string KeyColumn { get { return "ProcessStateKey"; } }

		/// <summary>Loads the milestone of that code of the case type set.</summary>
		public override Result LoadByID()
		{
			DataRow row = Store.Rows(TableName, "Code", Code).FirstOrDefault(r => Converter.CastToInt(r["CaseType"]) == CaseType.CaseTypeKey);
			if (row == null)
				return Result.NoDataFound;
			Load(row);
			return Result.Success;
		}

		public override Result Load() { return ProcessStateKey > 1 ? LoadByKey() : LoadByID(); }
	}

	public interface ICaseDetail : IComponent
	{
		int CaseDetailKey { get; set; }
		ICase Case { get; set; }
		ICaseDetailType CaseDetailType { get; }
		Result AddCaseDetail();
		Result UpdateCaseDetail();
		Result ClearAgencyChildren();
	}

	public class CaseDetail : Component, ICaseDetail
	{
		public int CaseDetailKey { get; set; } = 1;
		public ICase Case { get; set; } = new Case();
		public ICaseDetailType CaseDetailType { get; } = new CaseDetailType();
		public string Value { get; set; } = "";

		/// <summary>Adds the detail; its type reads as stored (its description), as the grid of details shows it.</summary>
		public Result AddCaseDetail()
		{
			Result result = AddRecord();
			((CaseDetailType)CaseDetailType).LoadByKey();
			return result;
		}

		/// <summary>Writes the detail back, logging the change of its value by the signed-in user.</summary>
		public Result UpdateCaseDetail()
		{
			if (Row == null)
				Row = Store.Find(TableName, KeyColumn, CaseDetailKey);
			if (Row == null)
				return new Result(6191, ResultSeverity.Error, "The case detail is not in the database");
			string old = Row.Table.Columns.Contains("Value") ? Converter.CastToString(Row["Value"]) : "";
			Result result = UpdateRecord();
			if (result.IsSuccess && old != Value)
				Store.Save(new CaseDetailLog { CaseDetail = CaseDetailKey, OldValue = old, NewValue = Value, ChangedBy = Welririx.UI.Web.Host.Current.User.UserName, ChangeDateTime = ServerApplication.GetDateNow() }, null);
			return result;
		}
	}

	public interface ICaseDetailCollection : IComponentCollection
	{
		int Case { get; set; }
		Result Load();
		Result Clear();
		Result RemoveByKey(object key);
		Result GetSortedListByDisplayOrder(out ICaseDetailCollection sorted);
	}

	public class CaseDetailCollection : ComponentCollection<CaseDetail>, ICaseDetailCollection
	{
		/// <summary>The key of the case whose details Load loads.</summary>
		public int Case { get; set; }
		public override Result Load() { return LoadWhere("Case", Case); }

		public Result GetSortedListByDisplayOrder(out ICaseDetailCollection sorted)
		{
			CaseDetailCollection list = new CaseDetailCollection();
			foreach (CaseDetail detail in Items.OrderBy(d => d.CaseDetailType.CaseDetailTypeKey))
				list.Add(detail);
			sorted = list;
			return Result.Success;
		}
	}

	/// <summary>How a case type constrains a control (required, read-only, hidden), looked up by a where-collection.</summary>
	public interface IConstraint : IComponent
	{
		CDRConstraintsEnum Setting { get; set; }
		CDRConstraintControlEnum ConstraintControlType { get; set; }
		Result Load(DBOperativeCollection where);
		Result Clear();
	}

	public interface IConstraintCollection : IComponentCollection { }

	public class ConstraintCollection : ComponentCollection<Constraint>, IConstraintCollection { }

	public class Constraint : Component, IConstraint
	{
		public int ConstraintKey { get; set; } = 1;
		public CDRConstraintControlEnum ConstraintControlType { get; set; }
		public CaseType CaseTypeKey { get; } = new CaseType();
		public CaseProcessState Milestone { get; } = new CaseProcessState();
		public CDRConstraintsEnum Setting { get; set; }

		/// <summary>Loads the first constraint that meets the where-collection; none leaves the setting None.</summary>
		public Result Load(DBOperativeCollection where)
		{
			ComponentCollection<Constraint> all = new ComponentCollection<Constraint>();
			all.Load(null, where, null, false, true);
			Constraint found = all.FirstOrDefault();
			if (found == null)
				return Result.NoDataFound;
			Load(found.Row);
			return Result.Success;
		}
	}

	/// <summary>The out forms of the platform's lookups, beside their ref forms.</summary>
	public static class ComponentLookups
	{
		public static Result GetPrimaryApplicant(this ICase c, out ICommonApplicant applicant)
		{
			applicant = null;
			return c.GetPrimaryApplicant(ref applicant);
		}

		public static Result FindByKey<T>(this IAssociatedPropertyCollection collection, object key, out T found)
		{
			found = default(T);
			return collection.FindByKey(key, ref found);
		}
	}
}
