// Stands in for the Welririx platform's Resources part, which these machines don't have: its contact
// control, shown inside a view. The user types a contact's first and last name; on validation it
// finds that contact in the store and gives its key (PrimaryKey, and the path it is bound to).
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Resources
{
	public class ContactControlApplet : ContainedVisualApplet
	{
		/// <summary>The key of the contact shown, 1 when none.</summary>
		public int PrimaryKey { get; private set; } = 1;
		public bool IsLicensed { get; set; }

		public override Result InitView() { return SetViewPage("ContactControl.ascx"); }

		/// <summary>Opens on the contact of the path it is bound to.</summary>
		protected override Result InitialLoad()
		{
			VisualDelegate bound = Parent.FindChild(GetType().FullName);
			string[] path = bound == null || bound.Bind == null ? null : bound.Bind.Split('.');
			return path == null ? Result.Success : LoadContact(Converter.CastToInt(Welririx.Search.SearchApplet.ValueAt(Parent.CompList.GetByID(path[0]), path.Skip(1))));
		}

		/// <summary>Finds the typed contact; a typed name that is not in the store is a validation error.</summary>
		public override Result OnValidate()
		{
			string first = (GetControlValue("ebContactFirstName") as string ?? "").Trim(), last = (GetControlValue("ebContactLastName") as string ?? "").Trim();
			if (first.Length + last.Length == 0)
				return Result.Success;
			ComponentCollection<Contact> contacts = new ComponentCollection<Contact>();
			contacts.LoadWhere("LastName", last);
			Contact found = contacts.FirstOrDefault(c => string.Equals(c.FirstName, first, System.StringComparison.OrdinalIgnoreCase));
			if (found == null)
			{
				SetValidationMessage("ebContactLastName", first + " " + last + " is not a known contact");
				return new Result(1, ResultSeverity.Message, "Unknown contact");
			}
			PrimaryKey = found.ContactKey;
			VisualDelegate bound = Parent.ChildDelegates.FirstOrDefault(d => d.Applet == this);
			return bound == null || bound.Bind == null ? Result.Success : Parent.SetComponentProperty(bound.Bind, PrimaryKey);
		}

		/// <summary>The control's select button: finds the contact and returns to the view's applet ("Continue").</summary>
		public Result OnContactSelect()
		{
			Result found = OnValidate();
			return found.IsSuccess && found.Severity < ResultSeverity.Message ? Host.ContinueParent(this) : found;
		}

		/// <summary>Shows a contact (none for a key of 1 or less).</summary>
		public Result LoadContact(int key)
		{
			Contact contact = new Contact { ContactKey = key };
			bool found = key > 1 && contact.LoadByKey().IsSuccess && contact.IsLoaded;
			PrimaryKey = found ? key : 1;
			SetControlValue("ebContactFirstName", found ? contact.FirstName : "");
			return SetControlValue("ebContactLastName", found ? contact.LastName : "");
		}

		public Result SetRequired(bool required)
		{
			return SetControlAttribute("ebContactLastName", "Required", required);
		}
	}

	/// <summary>The contact control's view.</summary>
	public class ContactControl : System.Web.UI.UserControl
	{
		protected EditBox ebContactFirstName;
		protected EditBox ebContactLastName;
	}
}
