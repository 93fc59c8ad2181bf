// The host's plain stand-ins for applets of other parts of the product (inspections, reviews, case
// details) that the viewer names as types: each opens as a plain stand-in child (see StandInChildApplet).
using Welririx.UI.Web;

namespace Welririx.CDR.CodeEnforcement
{
	public class CaseDetailApplet : StandInChildApplet { }
	public class CaseInspectionRecordResultApplet : StandInChildApplet { }
	public class CaseInspectionRecordResultGroupApplet : StandInChildApplet { }
	public class CaseReviewRecordResultApplet : StandInChildApplet { }
	public class CaseReviewRecordResultGroupApplet : StandInChildApplet { }
}
