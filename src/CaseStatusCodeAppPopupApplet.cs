/*
 * Search popup that lists status code links for a case type, limited to codes in effect today. One
 * of the two InitView overloads chooses the page through ShowApTypeControl. It records the case
 * type either as text in state or as a case type key in session, sets the InitialLoad flag and
 * starts the base search. PerformSearch then builds the conditions. On the first search after
 * InitView it rebuilds the incoming conditions from the status code and case type and clears the
 * flag. On later searches it copies the edit box values into the component. Every search where a
 * session exists also adds the session key filter and today's effective and expiry windows.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.Search;
using System;
using System.Collections;
using Welririx.Utility;

namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>
    /// Reimplementation of a simple search applet
    /// </summary>
    public class CaseStatusCodeAppPopupApplet : SearchApplet
    {
        /// <summary>
        /// Id of the StatusCodeLink component in CompList; the same id names it in
        /// GetMainBusObjPageCollection.
        /// </summary>
        private const string m_STATUSCODELINK = "StatusCodeLink";
        private const string m_PAGENAV = "PageNav";
        /// <summary>
        /// State key of a flag that is true from InitView until the first PerformSearch finishes
        /// its initial-load handling.
        /// </summary>
        private const string m_INITLOAD = "InitialLoad";
        /// <summary>
        /// This is an instance field, not saved state; it is set by both InitView overloads, and
        /// PageUrl reads it.
        /// </summary>
        private bool ShowApTypeControl;
        private const string m_CASETYPE = "ApplCaseType";
        public CaseStatusCodeAppPopupApplet()
		{
            SearchPerformToWindow = true;			
		}

        protected override string PageUrl
        {
            get
            {
                // A true flag gives the page without the "WApType" suffix and false gives the
                // "WApType" page, as written.
                if (ShowApTypeControl)
                {
                  
                        return this.PagePath + "/CaseStatusCodeAppPopup.ascx";
                }
                else
                {
                       return this.PagePath + "/CaseStatusCodeAppPopupWApType.ascx";
                }
            }
        }

        /// <summary>
        /// This session entry holds the int CaseTypeKey and is set only when InitView is called
        /// with showTypeWindow false.
        /// </summary>
        protected string SessionApplTypeKey
        {
            get { return ((Context)VContext).InstanceId + "_APPLTYPEKEY"; }
        }

        protected string ApplCaseType
        {
            get
            {
                // Returns "" when nothing is stored, so PerformSearch can test Length without a
                // null check.
                if (GetStateValue(m_CASETYPE) != null)
                {
                    return GetStateValue(m_CASETYPE).ToString();
                }
                return "";
            }
            set { this.SaveStateValue(m_CASETYPE, value); }
        }

        protected override void CleanUpStateSettings()
        {
            // The session entry is removed before the base cleanup; the three state entries are
            // cleared after it.
            if (VContext.Session != null)
            {
                if (VContext.Session[SessionApplTypeKey] != null)
                {
                    VContext.Session.Remove(SessionApplTypeKey);
                }
            }
 

            base.CleanUpStateSettings();
            ClearStateValue(m_PAGENAV);
            ClearStateValue(m_INITLOAD);
            ClearStateValue(m_CASETYPE);
        }

        /// <summary>
        /// Overload of search applet.InitView method.
        /// The method initializes the select module.
        /// </summary>
        /// <param name="modal"></param>
        /// <param name="caseType"></param>
        /// <param name="showTypeWindow"></param>
        /// <returns></returns>
        public Result InitView(bool modal, string caseType, bool showTypeWindow)
        {
            // This must be set before base.InitView reads PageUrl.
            ShowApTypeControl = showTypeWindow;
            // There are two ways to filter by case type. With the type window, the text goes to
            // state and PerformSearch adds a Like on CaseType. Without it, the CaseType is loaded
            // by its id, and its key goes to session for an Equal condition.
            if (showTypeWindow)
            {
                ApplCaseType = caseType;

            }
            else
            {
                ICaseType cType = (ICaseType)ServerApplication.NewComponent(
                                            "Welririx.CDR.CodeEnforcement.CaseType",
                                            null,
                                             CurrentUser);
                if (cType != null)
                {
                    cType.CaseType = caseType;
                    cType.LoadByID();
                    VContext.Session[SessionApplTypeKey] = cType.CaseTypeKey;
              }
            }
            
           
            // Setting the case type on the component pre-fills the search form.
            IStatusCodeLink compApplCode = this.CompList.GetById<IStatusCodeLink>(m_STATUSCODELINK);
            compApplCode.CaseTypeKey.CaseType = caseType;
            
            // Tells PerformSearch that the next search is the initial one.
            this.SaveStateValue(m_INITLOAD, true);
            
            DBOperativeCollection wheres = new DBOperativeCollection();
            // No conditions are passed here; PerformSearch adds the case type and date filters
            // itself.
            return base.InitView(modal,true,PageUrl,wheres);
        }

        /// <summary>
        /// Code list popup is initialized with the predefined 
        /// status code.
        /// </summary>
        /// <param name="modal"></param>
        /// <param name="applType"></param>
        /// <param name="showTypeWindow"></param>
        /// <param name="StatusCode"></param>
        /// <returns></returns>
        public Result InitView(bool modal, string applType, bool showTypeWindow, string StatusCode)
        {
		   
			ShowApTypeControl = showTypeWindow;
			// A null or empty status code falls through to the three-argument overload, which
			// applies no code filter.
			if(!string.IsNullOrEmpty(StatusCode))
			{
				// Better not to use GetByID or GetCode().LoadByCodeKey() methods.
				// This code list main object does not have code keys.
				// So we'll work with lookup search instead.
				IStatusCodeLink compApplCode = this.CompList.GetById<IStatusCodeLink>(m_STATUSCODELINK);
				compApplCode.StatusCode.Code = StatusCode;
                compApplCode.CaseTypeKey.CaseType = applType;

				DBOperativeCollection wheres = new DBOperativeCollection();
                // This is the only incoming condition. On the initial search, PerformSearch takes
                // the value of the first incoming condition as the status code filter.
                wheres.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "StatusCodeLink.StatusCode.Code", ComparisonOperator.Like, StatusCode));


                if(showTypeWindow)
                {
                    ApplCaseType = applType;

                }
                else
                {
                    ICaseType cType = (ICaseType)ServerApplication.NewComponent(
                                                "Welririx.CDR.CodeEnforcement.CaseType",
                                                null,
                                                 CurrentUser);
                    if (cType != null)
                    {
                        cType.CaseType = applType;
                        cType.LoadByID();
                        VContext.Session[SessionApplTypeKey] = cType.CaseTypeKey;
                    }
                }

                this.SaveStateValue(m_INITLOAD, true);
				return base.InitView(modal,true,PageUrl,wheres);
			}
			return this.InitView(modal, applType,showTypeWindow );
        }

        /// <summary>
        /// Override of search applet.GetMainBusObjPageCollection method.
        /// The method provides controllable bus objects of the selct modual.
        /// </summary>
        /// <param name="BusObjColl"></param>
        /// <returns></returns>
        public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
        {
            // Drops the first character of PageUrl, for example "/a/b.ascx" becomes "a/b.ascx", to
            // name the page of the single StatusCodeLink entry.
            string page = this.PageUrl.Substring(1, this.PageUrl.Length - 1);
            BusObjColl = new BusObjPageCollection();
            BusObjColl.Add(
                new BusObjPageItem(page, "Welririx.CDR.CodeEnforcement.StatusCodeLink", m_STATUSCODELINK)
                );
            return Result.Success;
        }

        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;

            try
            {
                //initialize PageNav
                Stack pageNav = new Stack();
                if (pageNav != null)
                {
                    // A fresh empty Stack is saved as page navigation each time defaults are set.
                    this.SaveStateValue(m_PAGENAV, pageNav);
                }

                result = base.SetDefaultValues();

                if (this.CompList != null)
                {
                    // Clearing first leaves the StatusCodeLink as the only component in the list.
                    this.CompList.Clear();
                }

                this.CompList.Add(NewComponent("Welririx.CDR.CodeEnforcement.StatusCodeLink", base.Context.CurrentUser), m_STATUSCODELINK);
            }
            catch (Exception x)
            {
                this.OpenErrorBox(x);
            }
            return result;
        }

        public override Result ClearForm()
        {
            // Empties the component's fields before the base form clear.
            IStatusCodeLink compApplCode = this.CompList.GetById<IStatusCodeLink>(m_STATUSCODELINK);
            compApplCode.Clear();
            return base.ClearForm();
        }
        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            Result result = Result.Success;
            string strStatusCode = "";

            // The cast needs the flag to have been saved, which both InitView overloads do.
            bool BlnInitialLoad = (bool)GetStateValue(m_INITLOAD);

            if (!BlnInitialLoad)
            {
                //This portion handles when the page is called due to databinding
                IStatusCodeLink compApplCode = this.CompList.GetById<IStatusCodeLink>(m_STATUSCODELINK);
                // On searches after the initial one, the filter values come from the controls
                // whose names contain "ebStatusCode" and "ebApplType".
                compApplCode.StatusCode.Code = GetControlValContaining<string>("ebStatusCode");
                compApplCode.CaseTypeKey.CaseType = GetControlValContaining<string>("ebApplType");

            }
            if (wheres == null)
            {
                // A null collection is replaced so the filters below can always be added.
                wheres = new DBOperativeCollection();
            }
            else if (wheres.Count > 0)
            {
                //This portion is to remove the initial load values
                if (BlnInitialLoad)
                {
                    // A null or empty value becomes ""; otherwise its text is kept as the code.
                    // The condition is then removed either way.
                    if (wheres[0].Value == null || wheres[0].Value.ToString().Length == 0)
                    {
                        strStatusCode = "";
                    }
                    else
                    {
                        strStatusCode = wheres[0].Value.ToString();
                    }

                    wheres.RemoveAt(0);
                }
            }

            // If there is no session, none of the extra filters are added and the search runs with
            // only the remaining incoming conditions.
            if (wheres != null)
            {
                if (this.VContext.Session != null)
                {
                    // Only on the initial search are the incoming conditions replaced by rebuilt
                    // ones.
                    if (BlnInitialLoad)
                    {
                        // If exactly one condition remains after the first was taken, it is
                        // dropped too. For example, incoming [code Like "OPEN", other] keeps
                        // "OPEN" and leaves the list empty.
                        if (wheres.Count == 1)
                        {
                            //Removes the String type value from the widgets
                            wheres.RemoveAt(0);
                        }
                        // The code condition is added back only when a non-empty code was taken.
                        if (strStatusCode.Length > 0)
                        {
                            wheres.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "StatusCodeLink.StatusCode.Code", ComparisonOperator.Like, strStatusCode));

                        }
						//Adds the case  type to the wheres clause
                        if (ApplCaseType.Length > 0)
                        {
                            wheres.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "StatusCodeLink.CaseTypeKey.CaseType", ComparisonOperator.Like, ApplCaseType));

                        }
                        //Indicates that the initload has been done
                        this.SaveStateValue(m_INITLOAD, false);
                    }
                    //Code_CaseType defaults to 1 so that this does not cause an exception,
                    //if 1 the code_caseType is invalid.

                    if (VContext.Session[SessionApplTypeKey] != null)
                    {
                        // The session holds an int from CaseType.CaseTypeKey. A key of 1 adds no
                        // condition, while a key of 5 adds CaseTypeKey Equal 5.
                        int iCodeCaseTypeKey = (int)VContext.Session[SessionApplTypeKey];
                        if (iCodeCaseTypeKey > 1)
                        {
                            wheres.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "StatusCodeLink.CaseTypeKey.CaseTypeKey", ComparisonOperator.Equal, iCodeCaseTypeKey));

                        }
                    }
                    // Builds a nested group with two alternatives: the effective date is null, or
                    // it is on or before today.
                    DBOperativeCollection dboperativeCollection = new DBOperativeCollection();
                    dboperativeCollection.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "StatusCodeLink.StatusCode.EffectiveDate", ComparisonOperator.IS, "null"));
                    dboperativeCollection.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "StatusCodeLink.StatusCode.EffectiveDate", ComparisonOperator.LesserEqual, Welririx.Core.ServerApplication.GetDateToday()));
                    wheres.Add(new IDOpNestCollection(dboperativeCollection, Concatinator.And, Concatinator.Or));

                    // The expiry group keeps codes with no expiry date or one strictly after
                    // today, so a code expiring today is left out.
                    DBOperativeCollection dboperativeCollection2 = new DBOperativeCollection();    
                    dboperativeCollection2.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "StatusCodeLink.StatusCode.ExpireDate", ComparisonOperator.IS, "null"));
                    dboperativeCollection2.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "StatusCodeLink.StatusCode.ExpireDate", ComparisonOperator.Greater, Welririx.Core.ServerApplication.GetDateToday()));
                    wheres.Add(new IDOpNestCollection(dboperativeCollection2, Concatinator.And, Concatinator.Or));
                    wheres.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "StatusCodeLink.StatusCode.Code", ComparisonOperator.LeftOuterJoin, " "));

                }
                result = base.PerformSearch(wheres, substitute);
            }

            return result;
        }
    }
}
