// Stands in for the Welririx platform, which these machines don't have: the kinds of site a case
// stands on, with every spelling the module uses.
namespace Welririx.CDR
{
	public enum ApplicationSiteOption
	{
		BlankValue = 0, Address = 1, ADDRESS = 1, Parcel = 2, PARCEL = 2, Property = 3, PROPERTY = 3,
		PropertyInformation = 3, Asset = 4, ASSET = 4, AssetGIS = 5, UseLocationAsLinkedLocation = 6
	}
}
