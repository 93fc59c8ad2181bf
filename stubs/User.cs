// Stands in for the Welririx platform, which these machines don't have: the signed-in user. Every
// access right is granted; every licence check is refused, always, with no setting to change it.
using System.Security.Principal;

namespace Welririx.Security
{
	public class WelririxUser : GenericPrincipal
	{
		public WelririxUser(string userName) : base(new GenericIdentity(userName), new string[0]) { }

		public string UserName { get { return Identity.Name; } }

		public object UserInfo { get { return this; } }
		/// <summary>The data provider of the user's database: the in-memory store.</summary>
		public object UsersDefaultProvider { get { return Welririx.Core.Business.Store.Data; } }

		public bool HaveAccRight(params string[] accessPaths) { return true; }
		public bool HasAccess(params string[] accessPath) { return true; }
		public bool HasAccess(int accessId) { return true; }
		public int GetAccessId(string accessPath) { return accessPath.GetHashCode() & 0xFFFF; }
		public int GetAccessId(string accessPath, out Welririx.Core.Result result)
		{
			result = Welririx.Core.Result.Success;
			return GetAccessId(accessPath);
		}

		public bool HasLicense(string license) { return false; }
		public bool HasPurchasedServerLicense(string license) { return false; }
	}
}
