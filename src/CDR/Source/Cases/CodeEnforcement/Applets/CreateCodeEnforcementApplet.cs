namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Data.Business;
    using Welririx.Services;
    using Welririx.CDR;	

    /// <summary>
    /// CreateCodeEnforcementApplet is a StartApplication applet that is used to create a Code Enforcement case in CDR.
    /// </summary>
    public partial class CreateCodeEnforcementApplet : CDRStartApplicationAppletBase, 
      ILocationBasedStartProcess
    {
        /// <summary>
        /// These are private error codes 1 to 6. Each value must stay distinct so a code maps back
        /// to one cause.
        /// </summary>
        private struct DetailErrors
        {
            public const Int32 ParentCastError = 1;
            public const Int32 DetailCastError = 2;
            public const Int32 AgencyCreateError = 3;
            public const Int32 DetailCreateError = 4;
            public const Int32 DetailCollectionCreateError = 5;
            public const Int32 CaseMissing = 6;
        }

        /// <summary>
        /// This enumeration holds values that represent common validation errors.
        /// </summary>
        public enum eValidationErrors
        {
            /// <summary>
            /// Case type didn't validate.
            /// </summary>
            CaseTypeError = 1,
            /// <summary>
            /// Primary Site didn't validate.
            /// </summary>
            PrimarySiteError = 2,
            /// <summary>
            /// Associated Site didn't validate.
            /// </summary>
            AssociatedSiteError = 3,
            /// <summary>
            /// Contact didn't validate.
            /// </summary>
            ContactError = 4,
            /// <summary>
            /// Miscellaneous error occurred.
            /// </summary>
            MiscellaneousError = 5,
            /// <summary>
            /// Constraint check didn't validate.
            /// </summary>
            ConstraintError = 6,
            /// <summary>
            /// Value for a case detail didn't validate.
            /// </summary>
            ValueError = 7,
            /// <summary>
            /// Agency field didn't validate.
            /// </summary>
            AgencyError = 8,
            /// <summary>
            /// Error with the case.
            /// </summary>
            CaseError = 9
        }

        /// <summary>
        /// Determines the status of the information as far as validation/checking whether or not it's safe to proceed with case creation.
        /// </summary>
        /// <param name="sCaseType">The value of the CaseType field in CDR.
        /// </param>
        /// <param name="bIsValid">Bounded variable that returns the value of whether or not the type in CaseType is actually valid.
        /// </param>
        /// <param name="bIsExpired">Bounded variable that returns the value of whether or not the CaseType has expired.
        /// </param>
        /// <param name="bIsEmpty">Bounded variable that determines whether or not CaseType is empty.
        /// </param>
        /// <param name="sMessage">Bounded variable that returns the message to be displayed if any of the validations fail.
        /// </param>
        /// <returns>Returns Success.
        /// </returns>
        private Result GetCaseTypeValidationFlags(String sCaseType, ref bool bIsValid, ref bool bIsExpired, ref bool bIsEmpty, ref string sMessage)
        {
            // urRetVal is never reassigned, so this method always returns Success. Callers must
            // read the flags and sMessage, not the result.
            Result urRetVal = Result.Success ;
            Result urGetString = Result.Success;
            bool bHaveRights = false;
            // The out values are reset so a caller's stale values never survive, though
            // ValidateCaseType sets all three flags again.
            bIsValid = false;
            bIsExpired = false;
            bIsEmpty = false;
            sMessage = "";

            // Null is tested before Length to avoid a NullReferenceException. Only a single space
            // counts as blank here. For null, empty or " ", bHaveRights stays false.
            if (sCaseType != null && sCaseType.Length > 0 && sCaseType != " ")
         {
                //if the type isn't empty, then check if the user has access to this case type
                bHaveRights = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + sCaseType + "/Case/Start Case/Start Case");
            }

            //check the status of case type to determine if validations pass
            ValidateCaseType(false, ref bIsValid, ref bIsExpired, ref bIsEmpty);

            // The flags come from the case component, not from sCaseType, which feeds only the
            // rights check. Branch order sets priority: rights are checked only for a valid, set,
            // unexpired type, then expiry, then invalid. An empty type yields bIsValid true, so no
            // branch fires and sMessage stays empty. A missing case yields bIsEmpty true and
            // bIsValid false, giving the invalid message.
            if (!bIsEmpty && !bIsExpired && bIsValid != false && !bHaveRights)
            {
                // The built-in text is used only when the local string is not found. Other results
                // of the lookup are not checked.
                urGetString = LoadLocalString(ref sMessage, "NoAccessCaseType");
                if (urGetString.IsNoDataFound)
                {
                    //if there was no local string found for 'NoAccessCaseType' string,
                    //then just use the traditional error message
                    sMessage = "User does not have access rights to this case type";
                }
         }
            else if (!bIsEmpty && bIsExpired != false && bIsValid != false)
         {
                urGetString = LoadLocalString(ref sMessage, "ExpiredCaseType");
                if (urGetString.IsNoDataFound)
                {
                    sMessage = "Case type has expired";
                }
            }
            else if (!bIsValid)
         {
                urGetString = LoadLocalString(ref sMessage, "InvalidCaseType");
                if (urGetString.IsNoDataFound)
            {
                    sMessage = "Invalid Case type";
                }
            }
            return urRetVal;
        }


        /// <summary>
        /// A method that is used to determine the type's status from the control group.  Overloaded with a bUpdateTypeKey variable 
        /// that will set the type key to a new value if specified.
        /// </summary>
        /// <param name="bUpdateTypeKey">A boolean value that determines whether or not to update the case type key also.</param>
        /// <param name="bIsValid">Bounded variable that returns the value of whether or not the type in CaseType is actually valid.
        /// </param>
        /// <param name="bIsExpired">Bounded variable that returns the value of whether or not the CaseType has expired.
        /// </param>
        /// <param name="bIsEmpty">Bounded variable that determines whether or not CaseType is empty.
        /// </param>
        /// <returns>Returns Success if everything went ok.  Reports error if not.
        /// </returns>
        private Result ValidateCaseType(bool bUpdateTypeKey, ref bool bIsValid, ref bool bIsExpired, ref bool bIsEmpty)
        {
            // When no case is found, the defaults stand: empty, not valid, not expired, and
            // Success is returned.
            Result urRetVal = Result.Success;
            ICase iCase = (ICase)CompList.GetByID(m_CDRCASE);
            ICaseType iCaseType;
            bIsExpired = false;
            bIsValid = false;
            bIsEmpty = true;

            if (iCase != null)
         {
                //if CaseType is empty, then that is ok
                if (iCase.CaseType.CaseType.Length == 0 || iCase.CaseType.CaseType == " ")
            {
               // A blank type, empty or one space, counts as valid and empty, so no expiry or
               // rights message applies.
               bIsValid = true;
         }
                else
                {
                    //CaseType wasn't empty so verify that it's valid
                    bIsEmpty = false;

                    //Get a new case type
                    iCaseType = (ICaseType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseType", null, CurrentUser);

                    // If creation returns null, the type is reported as set but not valid, and
                    // Success is still returned.
                    if (iCaseType != null)
         {
                //set its case type, so you can then validate it
                        iCaseType.CaseType = iCase.CaseType.CaseType;

                        //now validate it
                        urRetVal = iCaseType.LoadByID();

                        // A CaseTypeKey of 0 or 1 is rejected even after a successful load.
                        if (!urRetVal.HasFailed && urRetVal.IsSuccess && 
                     urRetVal.Code != Result.NoDataFound.Code && iCaseType.CaseTypeKey > 1)
                        {
                            //If expiration date is not null then validate it
                DateTime dtExpireDate = iCaseType.ExpireDate;
                            DateTime dtToday = System.DateTime.Now;
                            // An empty expiry date never expires. Only the date parts are
                            // compared, in server local time, so a type counts as expired on its
                            // expiry day itself.
                            if (Component.IsEmptyValue(dtExpireDate.Date) == false &&
                                dtToday.Date >= dtExpireDate.Date)
                            {
                                bIsExpired = true;
                            }
                            
                            // The case is changed only when asked and only once the type has
                            // validated. GetCaseTypeValidationFlags passes false.
                            if (bUpdateTypeKey)
                            {
                                //update the case type key field
                                iCase.CaseType.CaseTypeKey = iCaseType.CaseTypeKey;
                            }

                            //since it validated, mark it to let the GetCaseTypeValidationFlags method know
                            bIsValid = true;
                        }
                }
            }
            }
            // Returns the LoadByID result when a load was attempted, failures included, and
            // Success otherwise.
            return urRetVal;
        }


        /// <summary>
        /// Checks if the CaseType has details that need input.
        /// </summary>
        /// <returns>returns true if the case type has details to input on the Start Case page
        /// False otherwise.
        /// </returns>
        private bool HasStartDetails()
      {
            ICase iCase = (ICase)CompList.GetByID(m_CDRCASE);
            bool bRetVal = false;
            if (iCase != null)
         {
                // Stops at the first detail type that is shown in Start Case, has an initial or
                // blank add-on process state, and is effective. No case, or no such detail, gives
                // false.
                foreach (ICaseDetailType iCaseDetailType in iCase.CaseType.CaseDetailTypes)
            {
                    //first check if the case detail is shown in Start Case and
                    //if the process state is empty or the initial process state
                    if (iCaseDetailType.IsShownInStartCase){
                        // Trim makes a whitespace-only code count as blank.
                        if (iCaseDetailType.AddOnProcessState.IsInitialProcessState 
                            || iCaseDetailType.AddOnProcessState.Code.Trim() == String.Empty)
                        {
                            //if detail is effective, then return true
                            if(iCaseDetailType.IsEffective)
                            {
                                bRetVal = true;
                                break;
                            }
                        }
                   }
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Checks if the case contact is the responsible account holder.
        /// </summary>
        /// <param name="iCaseContact">The case contact to check.</param>
        /// <returns>True if the contact is the responsible account holder.</returns>
        private static bool IsResponsibleAccountHolder(ICaseContact iCaseContact)
        {
            return iCaseContact.IsRespAccountHolder;
        }
    }
}
