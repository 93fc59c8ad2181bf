using System.Linq;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.CDR.CodeEnforcement.Tests
{
	/// <summary>A fresh shell host for each test, with the user's steps: type into a control, press a
	/// button, read a grid or a box of the current view.</summary>
	public abstract class HostTest
	{
		/// <summary>
		/// xUnit builds a new instance for every test, so each test gets its own host.
		/// </summary>
		protected readonly Host host = new Host();

		protected void Set(string control, string value) { host.SetControl(control, value); }
		protected void Do(string method, params object[] args) { host.Do(method, args); }
		/// <summary>
		/// The id is looked up on the page of the current applet; the cast fails if it names no
		/// grid.
		/// </summary>
		protected GridState Grid(string id) { return ((Grid)Host.Find(host.Applet.Page, id)).State; }
		protected object[] Keys(string id) { return Grid(id).Rows.Select(r => r.Key).ToArray(); }
		protected string Shown(string id) { return ((ValueControl)Host.Find(host.Applet.Page, id)).Text; }
	}
}
