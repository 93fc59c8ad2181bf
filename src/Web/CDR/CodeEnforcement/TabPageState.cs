/*
 * Tracks which of four tab pages (site, contact, case information and details) have been loaded,
 * using one flag per tab.
 */
namespace Welririx.CDR.CodeEnforcement
{
    public class TabPageState
    {
        private bool _SiteIsLoaded;
        private bool _ContactIsLoaded;
        private bool _CaseInformationIsLoaded;
        private bool _DetailsIsLoaded;

        /// <summary>
        /// Starts with every tab marked as not loaded by reusing ResetTabPages, so both paths give
        /// the same initial state.
        /// </summary>
        public TabPageState()
        {
            ResetTabPages();
        }

        public bool SiteIsLoaded
        {
            get { return _SiteIsLoaded; }
            set { _SiteIsLoaded = value; }
        }
        public bool ContactIsLoaded
        {
            get { return _ContactIsLoaded; }
            set { _ContactIsLoaded = value; }
        }
        public bool CaseInformationIsLoaded
        {
            get { return _CaseInformationIsLoaded; }
            set { _CaseInformationIsLoaded = value; }
        }
        public bool DetailsIsLoaded
        {
            get { return _DetailsIsLoaded; }
            set { _DetailsIsLoaded = value; }
        }

        /// <summary>
        /// Sets all four flags back to false so that each tab reloads on its next visit. A new tab
        /// flag must be added here to be reset as well.
        /// </summary>
        public void ResetTabPages()
        {
            _SiteIsLoaded = false;
            _ContactIsLoaded = false;
            _CaseInformationIsLoaded = false;
            _DetailsIsLoaded = false;
        }
    }
}
