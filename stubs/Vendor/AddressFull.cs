// Stands in for the Welririx platform's Property part, which these machines don't have: its full
// address control, shown inside a view. The user types a street number and name; on validation it
// finds that address in the store and gives its key to the component path it is bound to.
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Property
{
	public class AddressFullApplet : ContainedVisualApplet
	{
		/// <summary>The key of the address found, 1 when none.</summary>
		public int PrimaryKey { get; private set; } = 1;

		public override Result InitView() { return SetViewPage("AddressFull.ascx"); }

		/// <summary>The parent's delegate of this control (while the control starts, the one being filled).</summary>
		private VisualDelegate Bound { get { return Parent.ChildDelegates.FirstOrDefault(d => d.Applet == this) ?? Parent.ChildDelegates.LastOrDefault(d => d.Applet == null && d.Moniker == GetType().FullName); } }

		/// <summary>The key that the bound path holds (1 for none).</summary>
		private int BoundKey
		{
			get
			{
				VisualDelegate bound = Bound;
				return bound == null || bound.Bind == null ? 1 : Converter.CastToInt(Welririx.Search.SearchApplet.ValueAt(Parent.CompList.GetByID(bound.Bind.Split('.')[0]), bound.Bind.Split('.').Skip(1)));
			}
		}

		/// <summary>The bound key the control showed or gave last (1 for none).</summary>
		private int shownKey = 1;

		/// <summary>Shows the address that the bound path holds (none for a key of 1 or less).</summary>
		protected override Result InitialLoad()
		{
			Address address = new Address { AddressKey = BoundKey };
			shownKey = address.AddressKey;
			if (address.AddressKey <= 1 || !address.LoadByKey().IsSuccess)
				return address.AddressKey <= 1 && PrimaryKey > 1 ? ClearAddress() : Result.Success;
			PrimaryKey = address.AddressKey;
			SetControlValue("ebStreetNumber", address.StreetNumber);
			return SetControlValue("ebStreetName", address.StreetName);
		}

		/// <summary>When the bound path holds another address than the one shown or given last (another record is
		/// shown), shows that one; what the user typed and has not given stays.</summary>
		internal override void ShowBound()
		{
			if (BoundKey != shownKey)
				InitialLoad();
		}

		/// <summary>Finds the typed address; a typed address that is not in the store is a validation error.</summary>
		public override Result OnValidate()
		{
			string number = (GetControlValue("ebStreetNumber") as string ?? "").Trim(), street = (GetControlValue("ebStreetName") as string ?? "").Trim();
			if (number.Length + street.Length == 0)
				return Result.Success;
			ComponentCollection<Address> addresses = new ComponentCollection<Address>();
			addresses.LoadWhere("StreetName", street);
			Address found = addresses.FirstOrDefault(a => a.StreetNumber == number);
			if (found == null)
			{
				SetValidationMessage("ebStreetName", number + " " + street + " is not a known address");
				return new Result(1, ResultSeverity.Error, "Unknown address");
			}
			PrimaryKey = shownKey = found.AddressKey;
			VisualDelegate bound = Bound;
			return bound == null || bound.Bind == null ? Result.Success : Parent.SetComponentProperty(bound.Bind, PrimaryKey);
		}

		/// <summary>The control's select button: finds the address and returns to the view's applet ("Continue").</summary>
		public Result OnAddressSelect()
		{
			Result found = OnValidate();
			return found.IsSuccess && found.Severity < ResultSeverity.Warning ? Host.ContinueParent(this) : found;
		}

		/// <summary>Empties the control (start case's clear and site change call it so, with no argument).</summary>
		public Result ClearAddress() { return ClearAddress(false); }

		public Result ClearAddress(bool keepRequired)
		{
			PrimaryKey = 1;
			SetControlValue("ebStreetNumber", "");
			return SetControlValue("ebStreetName", "");
		}

		public Result SetRequired(bool required)
		{
			return SetControlAttribute("ebStreetName", "Required", required);
		}
	}

	/// <summary>The full address control's view.</summary>
	public class AddressFull : System.Web.UI.UserControl
	{
		protected EditBox ebStreetNumber;
		protected EditBox ebStreetName;
	}
}
