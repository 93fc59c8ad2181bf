// Stands in for the Welririx platform, which these machines don't have: the parts of a Code
// Enforcement case (type, contacts, associated sites, details, detail types, constraints), records of
// the in-memory store.
using System;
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
	public interface ICaseType : IComponent, ICommonApplicationType
	{
		int CaseTypeKey { get; set; }
		string CaseType { get; set; }
		string Description { get; set; }
		string StandardOperatingProcedure { get; set; }
		DateTime ExpireDate { get; set; }
		ICaseDetailTypeCollection CaseDetailTypes { get; }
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
		public ICaseDetailTypeCollection CaseDetailTypes { get { return caseDetailTypes; } }
		protected internal override string IDColumn { get { return "CaseType"; } }

		protected override void OnLoaded() { caseDetailTypes.LoadWhere("CaseType", CaseTypeKey); }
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
		Result Clear();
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

		public Result Add() { return AddRecord(); }

		public bool CompareApplicant(ICommonApplicant other)
		{
			return other != null && other.Contact.ContactKey == Contact.ContactKey;
		}
	}

	public interface ICaseContactCollection : IComponentCollection
	{
		bool AutoPage { get; set; }
		Result Clear();
		Result Remove(object contact);
		Result FindByKey<T>(object key, ref T found);
		void DisableAutoPage();
		Result GetRespAccountHolder(out ICaseContact holder);
	}

	public class CaseContactCollection : ComponentCollection<CaseContact>, ICaseContactCollection
	{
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
		IFloorDetail BuildingFloor { get; }
		IRoomDetail BuildingRoom { get; }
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
	}

	public class AssociatedProperty : Component, IAssociatedProperty
	{
		public int AssociatedPropertyKey { get; set; } = 1;
		public ApplicationSiteOption Type { get; set; }
		public bool isLinkedLocation { get; set; }
		public ICase Case { get; set; } = new Case();
		public IAddress Address { get; set; } = new Welririx.Property.Address();
		public IParcel Parcel { get; set; } = new Parcel();
		public IPropertyInformation Property { get; set; } = new PropertyInformation();
		public IAsset Asset { get; set; } = new Asset();
		public IFloorDetail BuildingFloor { get; } = new FloorDetail();
		public IRoomDetail BuildingRoom { get; } = new RoomDetail();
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

		public Result AddAssociatedProperty() { return AddRecord(); }
		public Result DeleteAssociatedProperty() { return DeleteRecord(); }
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
	}

	public class AssociatedPropertyCollection : ComponentCollection<AssociatedProperty>, IAssociatedPropertyCollection
	{
		/// <summary>The key of the case whose sites Load loads.</summary>
		public int Case { get; set; }

		public override Result Load() { return LoadWhere("Case", Case); }

		/// <summary>A key above every key of the list, for a site not yet stored.</summary>
		public int NextAvailableKey { get { return Items.Select(p => p.AssociatedPropertyKey).DefaultIfEmpty(1).Max() + 1; } }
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
	}

	public class CaseDetailType : Component, ICaseDetailType
	{
		public int CaseDetailTypeKey { get; set; } = 1;
		public string Description { get; set; } = "";
		public string ClassName { get; set; } = "";
		public bool IsShownInStartCase { get; set; }
		public bool IsEffective { get; set; } = true;
		public ICaseProcessState AddOnProcessState { get; } = new CaseProcessState();
		public IConditionFormula AddOnConditionFormula { get; } = new ConditionFormula();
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
		bool IsInitialProcessState { get; set; }
	}

	/// <summary>A milestone of a case type.</summary>
	public class CaseProcessState : Component, ICaseProcessState
	{
		public int ProcessStateKey { get; set; } = 1;
		public string Code { get; set; } = "";
		public string Description { get; set; } = "";
		public bool IsInitialProcessState { get; set; }
		public ICaseType CaseType { get; } = new CaseType();
		protected internal override string KeyColumn { get { return "ProcessStateKey"; } }
	}

	public interface ICaseDetail : IComponent
	{
		int CaseDetailKey { get; set; }
		ICase Case { get; set; }
		ICaseDetailType CaseDetailType { get; }
		Result AddCaseDetail();
	}

	public class CaseDetail : Component, ICaseDetail
	{
		public int CaseDetailKey { get; set; } = 1;
		public ICase Case { get; set; } = new Case();
		public ICaseDetailType CaseDetailType { get; } = new CaseDetailType();
		public string Value { get; set; } = "";

		public Result AddCaseDetail() { return AddRecord(); }
	}

	public interface ICaseDetailCollection : IComponentCollection
	{
		Result Clear();
		Result RemoveByKey(object key);
		Result GetSortedListByDisplayOrder(out ICaseDetailCollection sorted);
	}

	public class CaseDetailCollection : ComponentCollection<CaseDetail>, ICaseDetailCollection
	{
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
		Result Load(DBOperativeCollection where);
	}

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
