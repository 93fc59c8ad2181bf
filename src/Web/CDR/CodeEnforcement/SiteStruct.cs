/*
 * Pairs an integer key, which starts at 1, with an ApplicationSiteOption value.
 */
namespace Welririx.CDR.CodeEnforcement
{
    public class SiteStruct
	{
        private int _Key = 1;
		public int Key
		{
			get{ return this._Key;}
			set{this._Key=value;}
		}
		private ApplicationSiteOption _SiteOption;
		public ApplicationSiteOption SiteOption
		{
			get{ return this._SiteOption;}
			set{this._SiteOption=value;}
		}
    }
}
