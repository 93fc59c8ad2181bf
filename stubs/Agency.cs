// Stands in for the Welririx platform, which these machines don't have: the agency extensions (pages
// and components an agency adds to a product's own) and the server configuration. This stand-in
// has no agency extensions registered.
using System.Collections;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.Core.Business
{
	/// <summary>An agency's page extension: the component it extends and the component it adds.</summary>
	public class AgencyPageExtension
	{
		public object ParentComponent { get; set; }
		public object ChildComponent { get; set; }
	}

	public class AgencyPageExtensionColl : List<AgencyPageExtension> { }

	/// <summary>A component an agency adds to a product's own.</summary>
	public interface IEnhancedComponent { }

	public abstract partial class Component
	{
		/// <summary>The agency's child components of this one, by name.</summary>
		public readonly Hashtable Children = new Hashtable();

		public void RemoveAgencyChildren() { Children.Clear(); }
	}
}

namespace Welririx.UI.Web
{
	public static class ServerControlUtils
	{
		/// <summary>Shows the agency's extension view in the container: there is none to show.</summary>
		public static Result SwapPageExtension(AgencyPageExtensionColl extensions, VisualContext context, string containerId, out CmdSwapAgencyView command)
		{
			command = new CmdSwapAgencyView(containerId);
			return Result.Success;
		}

		/// <summary>Adds the agency's extension views to the container: one container per extension (none are registered here).</summary>
		public static Result AddPageExtensionCollection(AgencyPageExtensionColl extensions, string page, System.Web.UI.Control container)
		{
			for (int i = 0; i < extensions.Count; i++)
				container.Controls.Add(new Welririx.UI.Web.Controls.UserControlContainer { ID = page + "_Extension" + i, AppletMoniker = extensions[i].ChildComponent == null ? null : extensions[i].ChildComponent.GetType().FullName });
			return Result.Success;
		}
	}

	/// <summary>Copies the details a new application starts with from another application.</summary>
	public class CopyEnhancedCompDetails
	{
		public CopyEnhancedCompDetails(VisualApplet applet) { }

		public Result CopyStartDetails<T>(IComponentCollection target, IComponentCollection source, bool copy)
		{
			if (copy)
				foreach (object detail in source)
					target.Add(detail);
			return Result.Success;
		}
	}
}

namespace Welririx.Core.ConfigurationNew.Derived.Welririx8
{
	/// <summary>The server's settings: how many records a list loads unpaged.</summary>
	public class Welririx8Config
	{
		public class MaxRecordsSettings { public int MaxUnPagedRecordLoad { get; set; } = 500; }
		public class Settings { public MaxRecordsSettings MaxRecords { get; } = new MaxRecordsSettings(); }
		public Settings Config { get; } = new Settings();
	}
}
