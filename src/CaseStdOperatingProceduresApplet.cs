/*
 * Shows a case type's standard operating procedure text on a page. InitView loads the CaseType by
 * the given key and saves its text in state under "SOP". InitialLoad copies that text into the
 * page's StandardOperatingProcedures box and clears the entry, so the text is handed over once per
 * InitView.
 */
using System;
using Welririx.Core;
using Welririx.UI.Common.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
    
    public class CaseStdOperatingProceduresApplet : Welririx.UI.Web.ChildVisualApplet
    {
        private static readonly string SOP_StateId = "SOP";

        protected override Welririx.Core.Result InitialLoad()
        {
            CaseStdOperatingProcedures sopPage = (CaseStdOperatingProcedures)Page;
            string sInner = GetStateValue(SOP_StateId) as string;
            sopPage.StandardOperatingProcedures.Inner = sInner;
            this.ClearStateValue(SOP_StateId);
            return base.InitialLoad();
        }

        protected override string PageUrl
        {
            get
            {
			   string appRootFromCDRPagePath = "";
				// A leading "/806" is cut off, so "/806/cdr" becomes "/cdr"; any other path is
				// dropped and the URL starts at the root.
				if(this.PagePath.StartsWith("/806"))
				{
					appRootFromCDRPagePath = this.PagePath.Substring(4, this.PagePath.Length - 4);
				}
				return appRootFromCDRPagePath + "/CaseStdOperatingProcedures.aspx";
            }
        }

        public override Result InitView(object key)
        {
            ICaseType caseType = (ICaseType)(NewComponent("Welririx.CDR.CodeEnforcement.CaseType", CurrentUser));
            // The key must be a boxed int, or the cast throws.
            caseType.CaseTypeKey = (int)key;
            caseType.Load();

            string sStdOP = caseType.StandardOperatingProcedure;
            this.SaveStateValue(SOP_StateId, sStdOP);
            return base.InitView(key);
        }
    }
}
