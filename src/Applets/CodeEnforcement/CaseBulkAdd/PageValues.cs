namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>
    /// The choices of the group-add page: what each new case takes from the source case.
    /// </summary>
    public class PageValues
    {
        public bool bCopySites;
        public bool bContacts;
        public bool bCreateAsGroup;
        public bool bApplicationData;
        public bool bDetails;
        public bool bLinkToSource;
        public bool bAttachments;
        public bool bOpenCodeViolations;
        public bool bParentChild;
        public bool bBuilding;
        public bool bPlanning;
        public bool bProject;
        public bool bUse;
        public bool bLicense;
        public bool bTrade;
        public bool bServiceRequests;
    }
}
