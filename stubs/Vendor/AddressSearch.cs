// Stands in for the Welririx platform's Property part, which these machines don't have: its address
// search, shown inside a search view: the address fields, and the where-operations for what the user
// typed into them, under the prefix the caller gives ("Case.AssociatedProperties.Address"). Its boxes
// carry the platform's prefix of a search's boxes (SearchEdit_), by which a search page empties them.
using System.Collections;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Property
{
	public class AddressSearchApplet : ContainedVisualApplet
	{
		public override Result InitView() { return SetViewPage("AddressSearch.ascx"); }

		public override Result GetSearchParams(IDictionaryEnumerator controlValues, string package, string prefix, object tables, DBOperativeCollection operatives, object joins, bool substitute)
		{
			while (controlValues.MoveNext())
			{
				string id = controlValues.Key.ToString(), text = (controlValues.Value as string ?? "").Trim();
				string field = id == "SearchEdit_ebStreetNumber" ? "StreetNumber" : id == "SearchEdit_ebStreetName" ? "StreetName" : id == "SearchEdit_ebCity" ? "City" : null;
				if (field != null && text.Length > 0)
					operatives.Add(new IDOperativeByCommonID(package, prefix + "." + field, ComparisonOperator.Contains, text));
			}
			return Result.Success;
		}
	}

	/// <summary>The address search's view.</summary>
	public class AddressSearch : System.Web.UI.UserControl
	{
		protected EditBox SearchEdit_ebStreetNumber;
		protected EditBox SearchEdit_ebStreetName;
		protected EditBox SearchEdit_ebCity;
	}
}
