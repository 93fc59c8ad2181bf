using Welririx;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Common;
using Welririx.Security;
using Welririx.UI.Web.Controls;
using CDRCommon = Welririx.CDR;

namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>
    /// Summary description for CaseBrowserInfoApplet.
    /// </summary>
    public class CaseBrowserInfoApplet : Welririx.UI.Web.BrowserDetailApplet
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CaseBrowserInfoApplet() { }

        /// <summary>
        /// Holds a case key, or a case contact key when action is "0".
        /// </summary>
        private int caseKey;

        /// <summary>
        /// ApplViewRights
        /// check for viewer right
        /// </summary>
        protected bool ApplViewRights
        {
            get
            {
                // Computed once the Case component exists, then cached until CleanUpStateSettings;
                // it needs both the case type view right and the view right for the current
                // status. Without a component false is returned and nothing is cached.
                if (GetStateValue("ApplViewRights") == null)
                {
                    // 현재 Applet에서 사용되는 Component 를 가져온다
                    ICase application = (ICase)CompList.GetByID("Case");
                    // Component가 null이 아니라면~
                    if (application != null)
                    {
                        // 뷰어에 접근 할 수 있는 권한 여부 체크
                        bool bAccess = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + application.CaseType.CaseType + "/Case/View Case/View Case"
                            , "CDR/Code Enforcement/Status Codes/Case/View Case/View/Status/" + application.CaseInfoStatus.Code);

                        // bAccess를 State에 저장하고 
                        this.SaveStateValue("ApplViewRights", bAccess);
                        // bAccess 값을 반환한다
                        return bAccess;
                    }
                    else
                        return false;
                }
                else
                    return (bool)GetStateValue("ApplViewRights");
            }
        }

        /// <summary>
        /// PageUrl
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                // Users without the view right get the blank tab instead.
                if (this.ApplViewRights == true)
                {
                    return this.PagePath + "/CodeEnforcementInfoViewerTabStatus.ascx";
                }
                else
                {
                    return this.PagePath + "/CodeEnforcementInfoViewerTabStatusBlank.ascx";
                }
            }
        }

        /// <summary>
        /// SetDefaultValues
        /// </summary>
        /// <returns>Result</returns>
        protected override Result SetDefaultValues()
        {
            // Result data type 생성
            Result result = base.SetDefaultValues();
            // base Component에 Case Component 를 하나 추가
            this.CompList.Add(this.NewComponent("Welririx.CDR.CodeEnforcement.Case"), "Case");

            return result;
        }

        /// <summary>
        /// RetrieveStateSettings
        /// </summary>
        /// <returns>Result</returns>
        protected override Result RetrieveStateSettings()
        {
            // Result data type 생성
            Result result = base.RetrieveStateSettings();

            return result;
        }

        /// <summary>
        /// SaveStateSettings
        /// </summary>
        /// <param name="final">boolean</param>
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
        }

        /// <summary>
        /// CleanUpStateSettings
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue("ApplViewRights");
        }

        /// <summary>
        /// InitViewEx
        /// </summary>
        /// <param name="key">object</param>
        /// <param name="id">string</param>
        /// <param name="action">string</param>
        /// <returns>Result</returns>
        public Result InitViewEx(object key, string id, string action)
        {
            Result result = Result.Success;

            if (key != null)
            {
                if (key is string)
                {
                    // A string key must be numeric; int.Parse throws otherwise.
                    caseKey = int.Parse((string)key);
                }
                else if (key is int)
                {
                    caseKey = (int)key;
                }
                else
                {
                    // Any other key type stops here without calling base.InitViewEx.
                    OpenMessageBox("Check the key's type.");
                    result = Result.NoDataFound;
                    return result;
                }

                ICaseContact oCaseContact = (ICaseContact)NewComponent("Welririx.CDR.CodeEnforcement.CaseContact", CurrentUser);

                // For action "0" the key belongs to a case contact, and the case key is taken from
                // the loaded contact.
                if (action == "0")
                {
                    // Treatment - Contact 에서 넘어올 경우
                    oCaseContact.CaseContactKey = caseKey;
                    result = oCaseContact.LoadByKey();
                }
 
                // Code 100 is treated as no data even when the result succeeded.
                if (result.IsSuccess && result.Code != 100)
                {
                    // Case component의 data를 clear 한다
                    ICase oCase = (ICase)CompList.GetByID("Case");
                    result = oCase.Clear();

                    // clear가 수행되면
                    if (result.IsSuccess)
                    {
                        if (action == "0")
                        {
                            // Treatment - Contact 에서 넘어올 경우
                            oCase.CaseKey = oCaseContact.Case.CaseKey;                      
                        }
                        else
                        {
                            // Default
                            oCase.CaseKey = caseKey;
                        }

                        result = oCase.LoadByKey();
                    }

                    // 데이터가 찾아졌으면
                    if (result.IsSuccess && result.Code != 100)
                    {
                        PrimaryKey = oCase.CaseKey;
                    }
                    else
                    {
                        // 1 is the key used when no case was found.
                        PrimaryKey = 1;
                    }
                }                
            }


            // Result가 성공하였다면
            if (result.IsSuccess)
            {
                //base의 InitViewEx 를 수행한다
                result = base.InitViewEx(key, id);
            }

            return result;
        }

        /// <summary>
        /// OnValidate
        /// Click on the Validate Button, if Control doesn't have Validate rule, it does not apply
        /// </summary>
        /// <returns>Result</returns>
        public override Result OnValidate()
        {
            Result result = Result.Success;

            return result;
        }

        /// <summary>
        /// OnCaseViewer
        /// Applet Reference for Case viewer button
        /// </summary>
        public Result OnCaseViewer()
        {
            Result result = Result.Success;
            ICase oCase = (ICase)CompList.GetByID("Case");
            // Keys of 1 or less mean no case is loaded.
            if (oCase != null && oCase.CaseKey > 1)
            {
                CallChildApplet("Welririx.CDR.CodeEnforcement.CaseViewerApplet", null, oCase.CaseKey);
            }
            return result;
        }
    }
}
