// Stands in for the Welririx platform, which these machines don't have: the sites a case stands on
// (addresses, parcels, properties, assets, building floors and rooms) and the people it names
// (contacts), records of the in-memory store.
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Property
{
	public interface IAddress : IComponent
	{
		int AddressKey { get; set; }
		IAddressParcelLinkCollection AddressParcelLinks { get; }
		Result Clear();
	}

	public class Address : Component, IAddress
	{
		private int addressKey = 1;
		/// <summary>The key; a loaded address given another key loads that record (a site changed to another address).</summary>
		public int AddressKey { get { return addressKey; } set { addressKey = value; Reload(value); } }
		public string StreetNumber { get; set; } = "";
		public string StreetName { get; set; } = "";
		public string City { get; set; } = "";

		/// <summary>The parcels the address stands on, loaded when asked for.</summary>
		public IAddressParcelLinkCollection AddressParcelLinks
		{
			get
			{
				AddressParcelLinkCollection links = new AddressParcelLinkCollection();
				links.LoadWhere("Address", AddressKey);
				return links;
			}
		}
	}

	public interface IParcel : IComponent
	{
		int ParcelKey { get; set; }
		string ParcelID { get; set; }
		IAddressParcelLinkCollection AddressParcelLinks { get; }
		Result Clear();
	}

	public class Parcel : Component, IParcel
	{
		private int parcelKey = 1;
		/// <summary>The key; a loaded parcel given another key loads that record.</summary>
		public int ParcelKey { get { return parcelKey; } set { parcelKey = value; Reload(value); } }
		/// <summary>The parcel's ID; a parcel given by its key alone (picked on the map) reads it from the store.</summary>
		public string ParcelID { get { if (parcelID.Length == 0) LoadKeyOnly(); return parcelID; } set { parcelID = value; } }
		private string parcelID = "";
		protected internal override string IDColumn { get { return "ParcelID"; } }

		/// <summary>The addresses on the parcel, loaded when asked for.</summary>
		public IAddressParcelLinkCollection AddressParcelLinks
		{
			get
			{
				AddressParcelLinkCollection links = new AddressParcelLinkCollection();
				links.LoadWhere("Parcel", ParcelKey);
				return links;
			}
		}
	}

	/// <summary>An address on a parcel.</summary>
	public interface IAddressParcelLink : IComponent
	{
		IAddress Address { get; }
		IParcel Parcel { get; }
	}

	public class AddressParcelLink : Component, IAddressParcelLink
	{
		public int AddressParcelLinkKey { get; set; } = 1;
		public IAddress Address { get; } = new Address();
		public IParcel Parcel { get; } = new Parcel();
	}

	public interface IAddressParcelLinkCollection : IComponentCollection { }
	public class AddressParcelLinkCollection : ComponentCollection<AddressParcelLink>, IAddressParcelLinkCollection { }

	/// <summary>The current owners of a site: the contacts of its SiteOwner records (column Address, Parcel or
	/// Property) that have not ended; the primary owner is the one marked so.</summary>
	public abstract class SiteOwnerList : ComponentCollection<SiteOwner>
	{
		protected abstract string SiteColumn { get; }

		public Result GetCurrentOwners(System.Collections.ArrayList contactKeys, int siteKey)
		{
			int primary = 0;
			return GetCurrentOwners(contactKeys, siteKey, ref primary);
		}

		public Result GetCurrentOwners(System.Collections.ArrayList contactKeys, int siteKey, ref int primaryOwner)
		{
			LoadWhere(SiteColumn, siteKey);
			foreach (SiteOwner owner in Items)
			{
				if (owner.EndDate != System.DateTime.MinValue && owner.EndDate <= System.DateTime.Today)
					continue;
				if (!contactKeys.Contains(owner.Contact))
					contactKeys.Add(owner.Contact);
				if (owner.IsPrimary)
					primaryOwner = owner.Contact;
			}
			return contactKeys.Count > 0 ? Result.Success : Result.NoDataFound;
		}
	}

	/// <summary>A record of the store's SiteOwner table.</summary>
	public class SiteOwner : Component
	{
		public int SiteOwnerKey { get; set; } = 1;
		public int Contact { get; set; }
		public bool IsPrimary { get; set; }
		public System.DateTime EndDate { get; set; }
	}

	public interface IAddressContactLinkCollection : IComponentCollection
	{
		Result GetCurrentOwners(System.Collections.ArrayList contactKeys, int addressKey);
	}

	public class AddressContactLinkCollection : SiteOwnerList, IAddressContactLinkCollection
	{
		protected override string SiteColumn { get { return "Address"; } }
	}

	public interface IParcelContactLinkCollection : IComponentCollection
	{
		Result GetCurrentOwners(System.Collections.ArrayList contactKeys, int parcelKey);
		Result GetCurrentOwners(System.Collections.ArrayList contactKeys, int parcelKey, ref int primaryOwner);
	}

	public class ParcelContactLinkCollection : SiteOwnerList, IParcelContactLinkCollection
	{
		protected override string SiteColumn { get { return "Parcel"; } }
	}

	public interface IPropertyInformationContactCollection : IComponentCollection
	{
		Result GetCurrentOwners(System.Collections.ArrayList contactKeys, int propertyKey, ref int primaryOwner);
	}

	public class PropertyInformationContactCollection : SiteOwnerList, IPropertyInformationContactCollection
	{
		protected override string SiteColumn { get { return "Property"; } }
	}

	public interface IPropertyInformation : IComponent
	{
		int PropertyKey { get; set; }
		string PropertyID { get; set; }
		Result Clear();
	}

	public class PropertyInformation : Component, IPropertyInformation
	{
		private int propertyKey = 1;
		/// <summary>The key; a loaded property given another key loads that record.</summary>
		public int PropertyKey { get { return propertyKey; } set { propertyKey = value; Reload(value); } }
		/// <summary>The property's ID; a property given by its key alone reads it from the store.</summary>
		public string PropertyID { get { if (propertyID.Length == 0) LoadKeyOnly(); return propertyID; } set { propertyID = value; } }
		private string propertyID = "";
		protected internal override string KeyColumn { get { return "PropertyKey"; } }
		protected internal override string IDColumn { get { return "PropertyID"; } }
	}
}

namespace Welririx.AssetManagement
{
	public interface IBaseAsset : IComponent
	{
		int AssetKey { get; set; }
	}

	public interface IAsset : IBaseAsset
	{
		Result Clear();
	}

	public class Asset : Component, IAsset
	{
		public int AssetKey { get; set; } = 1;
		public string AssetType { get; set; } = "";
	}
}

namespace Welririx.AssetManagement.Building
{
	public interface IFloorDetail
	{
		int FloorDetailKey { get; set; }
		Welririx.Core.Result Clear();
	}

	public class FloorDetail : Welririx.Core.Business.Component, IFloorDetail
	{
		public int FloorDetailKey { get; set; } = 1;
	}

	public interface IRoomDetail
	{
		int RoomDetailKey { get; set; }
		Welririx.Core.Result Clear();
	}

	public class RoomDetail : Welririx.Core.Business.Component, IRoomDetail
	{
		public int RoomDetailKey { get; set; } = 1;
	}
}

namespace Welririx.Resources
{
	public interface IContact : Welririx.CDR.IContactBase, IComponent
	{
		IContactIdentity Identity { get; }
		Result Clear();
	}

	public class Contact : Component, IContact
	{
		public int ContactKey { get; set; } = 1;
		public string FirstName { get; set; } = "";
		public string LastName { get; set; } = "";
		/// <summary>The person or firm behind the contact (names, contractor ID).</summary>
		public IContactIdentity Identity { get; } = new ContactIdentity();
	}

	public interface IContactIdentity : IComponent
	{
		string FirstName { get; set; }
		string LastName { get; set; }
		string ContractorId { get; set; }
	}

	public class ContactIdentity : Component, IContactIdentity
	{
		public int ContactIdentityKey { get; set; } = 1;
		public string FirstName { get; set; } = "";
		public string LastName { get; set; } = "";
		public string ContractorId { get; set; } = "";
	}
}
