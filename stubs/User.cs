// Stands in for the Welririx platform, which these machines don't have: the signed-in user. Every
// access right is granted; every licence check is refused, always, with no setting to change it.
// An access ID is a number for an access path; the user knows the path of every ID it has given.
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;

namespace Welririx.Core.Data
{
	/// <summary>The data provider of a user's database (the in-memory store): reads typed values of rows.</summary>
	public class DataProvider
	{
		public int GetInt(object value) { return Converter.CastToInt(value); }
	}
}

namespace Welririx.Security
{
	/// <summary>The signed-in user; as an access user (a supervisor who approves), the one whose password was given at sign-in.</summary>
	public class WelririxUser : GenericPrincipal, Welririx.Core.AccessControl.IAccessUser
	{
		/// <summary>The access paths by the IDs GetAccessId gave them.</summary>
		private static readonly Dictionary<int, string> AccessPaths = new Dictionary<int, string>();
		private readonly Welririx.Core.Data.DataProvider provider = new Welririx.Core.Data.DataProvider();

		public WelririxUser(string userName) : base(new GenericIdentity(userName), new string[0]) { }

		public string UserName { get { return Identity.Name; } }
		string Welririx.Core.AccessControl.IAccessUser.UserName
		{
			get { return UserName; }
			set { if (value != UserName) throw new System.InvalidOperationException("The signed-in user is " + UserName + ", not " + value); }
		}

		/// <summary>The signed-in user is loaded already.</summary>
		public Welririx.Core.Result Load() { return Welririx.Core.Result.Success; }

		/// <summary>Whether the password is the user's: that of the store's AccessUser record of the user name.</summary>
		public Welririx.Core.Result ComparePassword(string password, ref bool valid)
		{
			Welririx.Core.AccessControl.AccessUser record = new Welririx.Core.AccessControl.AccessUser { UserName = UserName };
			record.Load();
			return record.ComparePassword(password, ref valid);
		}

		public Welririx.Core.Result ComparePassword(object password, out bool valid)
		{
			valid = false;
			return ComparePassword(Welririx.Core.Converter.CastToString(password), ref valid);
		}

		public object UserInfo { get { return this; } }
		/// <summary>The data provider of the user's database: the in-memory store.</summary>
		public Welririx.Core.Data.DataProvider UsersDefaultProvider { get { return provider; } }
		public Welririx.Core.Data.DataProvider GetProvider() { return provider; }

		/// <summary>The user's employee record (the store's Employee of this user name).</summary>
		public Welririx.Employee.IEmployee Employee { get { return Employees.OfUser(UserName); } }

		public bool HaveAccRight(params string[] accessPaths) { return true; }
		public bool HasAccess(params string[] accessPath) { return true; }
		public bool HasAccess(IEnumerable<string> accessPath) { return true; }
		public bool HasAccess(int accessId) { return true; }

		public int GetAccessId(string accessPath)
		{
			int id = accessPath.GetHashCode() & 0xFFFF;
			AccessPaths[id] = accessPath;
			return id;
		}

		public int GetAccessId(string accessPath, out Welririx.Core.Result result)
		{
			result = Welririx.Core.Result.Success;
			return GetAccessId(accessPath);
		}

		/// <summary>The path of an access ID ("CDR/Code Enforcement/..."), given before or stored as an
		/// AccessRight record; another ID is not found.</summary>
		public Welririx.Core.Result GetAccPath(int accessId, ref string accessPath)
		{
			string path;
			System.Data.DataRow right = Welririx.Core.Business.Store.Rows("AccessRight", "AccessId", accessId).FirstOrDefault();
			if (!AccessPaths.TryGetValue(accessId, out path) && right != null)
				path = (string)right["Path"];
			if (path == null)
				return new Welririx.Core.Result(Welririx.Core.ResultCode.NoDataFound, Welririx.Core.ResultSeverity.Error, "No access path has the ID " + accessId);
			accessPath = path;
			return Welririx.Core.Result.Success;
		}

		/// <summary>The path of an access ID, one step an item; an ID never given is not found.</summary>
		public Welririx.Core.Result GetAccessPath(int accessId, out IList<string> accessPath)
		{
			string path = null;
			Welririx.Core.Result result = GetAccPath(accessId, ref path);
			accessPath = path == null ? new List<string>() : path.Split('/').ToList();
			return result;
		}

		public bool HasLicense(string license) { return false; }
		public bool HasPurchasedServerLicense(string license) { return false; }
	}
}
