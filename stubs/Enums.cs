// Stands in for the Welririx platform, which these machines don't have: the CDR enumerations, with
// every spelling that the module uses. Spellings of one meaning share a value (Mandatory, Required,
// ConstraintRequired, REQUIRED, ...), so that the parts that test one spelling see what another set.
namespace Welririx.CDR
{
	public enum CDRConstraintsEnum
	{
		None = 0, Optional = 1, CONOptional = 1, Enabled = 1,
		Mandatory = 2, Required = 2, ConstraintRequired = 2, REQUIRED = 2, CONMandatory = 2, PrimarySiteRequired = 2, ApplicationCheckConstraintMandatory = 2,
		Restricted = 3, ReadOnly = 3, DisplayOnly = 3, DISPLAY_ONLY = 3, Display = 3, CONProtected = 3, PrimarySiteDisplayOnly = 3, ApplicationCheckConstraintReadOnly = 3,
		Hidden = 4, Hide = 4, NO_SHOW = 4, AlwaysHide = 4, CONHide = 4, ApplicationCheckConstraintHidden = 4,
		Disable = 5, HideDisable = 5, ApplicationCheckConstraintDisabled = 5, NewInputOnly = 6
	}

	public enum CDRConstraintControlEnum
	{
		Tab = 1,
		CaseInfoExpDate = 2, CreateCaseExpireDate = 2, CaseExpDateTm = 2, ExpirationDate = 2,
		CaseInfoCaseGroup = 3, CreateCaseGroup = 3, CaseGroup = 3, Group = 3,
		CaseInfoPriority = 4, CreateCasePriority = 4, CasePriority = 4, Priority = 4,
		CaseInfoResCode = 5, CreateResolutionCode = 5, CaseResolutionCode = 5, ResolutionCode = 5,
		CaseInfoSource = 6, CreateCaseSource = 6, CaseSource = 6, Source = 6,
		CaseInfoCaseName = 7, CreateCaseName = 7, Name = 7, CaseDescription = 7,
		CaseInfoComment = 8, CreateCaseComments = 8, CaseComments = 8, Comments = 8,
		ContactSection = 9, CreateCaseContact = 9, ApplicationCasesContactControl = 9, ChangeApplicants = 9, CaseContactType = 9,
		Sections = 10, PRIMARY_SITE = 10, CreatePrimarySite = 10, CaseSiteFields = 10, ApplicationCasesSiteControl = 10,
		RelatedProperties = 11, ASSOC_SITE = 11, CreateAssocSites = 11, AssociatedSites = 11, LinkedSites = 11,
		Asset = 12
	}

	public enum CDRProductFamily
	{
		All = 0, Building = 1, CODE_ENFROCEMENT = 2, CodeEnforcement = 2, CE = 2, Case = 2,
		License = 3, Planning = 4, Project = 5, Trade = 6, Use = 7
	}

	public enum CDRStartTab
	{
		LocationInfo = 0, ContactInfo = 1, Contacts = 1, CaseInfo = 2, CaseInformation = 2, Details = 3
	}

	public enum CDRFilterCodeGroupType
	{
		Group = 1, CaseGroup = 1, CaseFilterCodeGroup = 1, FilterForCaseGroup = 1, Filter_Code = 1, BulkAdd = 2
	}
}

namespace Welririx.CDR.CodeEnforcement
{
	public enum CaseContactType
	{
		None = 0, PRIMARY = 1, Applicant = 2, CASE_CONTACT = 3, Owner = 4, PropertyOwner = 4, Licensed = 5, LicensedContact = 5,
		Professional = 5, Contractor = 6, Developer = 7, Complainant = 8, Reporter = 8, Tenant = 9, Account = 10, GroupContact = 11, Other = 12
	}
}
