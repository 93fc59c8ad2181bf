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
		Result Clear();
	}

	public class Address : Component, IAddress
	{
		public int AddressKey { get; set; } = 1;
		public string StreetNumber { get; set; } = "";
		public string StreetName { get; set; } = "";
		public string City { get; set; } = "";
	}

	public interface IParcel : IComponent
	{
		int ParcelKey { get; set; }
		string ParcelID { get; set; }
		Result Clear();
	}

	public class Parcel : Component, IParcel
	{
		public int ParcelKey { get; set; } = 1;
		public string ParcelID { get; set; } = "";
		protected internal override string IDColumn { get { return "ParcelID"; } }
	}

	public interface IPropertyInformation : IComponent
	{
		int PropertyKey { get; set; }
		string PropertyID { get; set; }
		Result Clear();
	}

	public class PropertyInformation : Component, IPropertyInformation
	{
		public int PropertyKey { get; set; } = 1;
		public string PropertyID { get; set; } = "";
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
		Result Clear();
	}

	public class Contact : Component, IContact
	{
		public int ContactKey { get; set; } = 1;
		public string FirstName { get; set; } = "";
		public string LastName { get; set; } = "";
	}
}
