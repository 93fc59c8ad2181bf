// Stands in for the Welririx platform, which these machines don't have: the CDR application viewer
// base, which does the viewer host's share (tabs, header, fees, next and previous).
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR
{
	/// <summary>A CDR application (a case is one).</summary>
	public partial interface IApplication { }

	public abstract class ApplicationViewerBaseApplet : InfoViewerApplet
	{
		protected virtual IApplication GetCDRApplicationObject() { return null; }
		protected virtual Result SetAccessFromApType(TabPane tp) { return Result.Success; }
		protected virtual Result SetHeaderAreaText() { return Result.Success; }
		protected virtual Result SetAccessOnFeesArea() { return Result.Success; }
		public virtual Result OnApplicationReload(params object[] keys) { return Result.Success; }
	}

	/// <summary>The base of the applets that add applications to a group.</summary>
	public abstract class BaseApplicationGroupAddApplet : ChildVisualApplet
	{
		protected virtual Result CheckContinue() { return Result.Success; }
		public virtual Result OnCreateApplicationGroup() { return Result.Success; }
	}
}
