/*
 * Applies the current user's access rights to the Code Enforcement case viewer, and fills in the
 * case header with status, process state, unpaid fees and account numbers. Each method reads the
 * case again from CompList under the m_CASE key. It builds a pair of right paths from the case
 * type and the current status code and passes both to CurrentUser.HaveAccRight. The answer goes
 * onto a grid's CanAdd, CanDelete, CanEdit or Visible flags, or onto a client command queued
 * through Page.AddCommand. When the case is not in CompList, every method returns Success without
 * changing anything. SetNavBarButtonAccess runs its five button setters in a fixed order and stops
 * at the first one that does not succeed.
 */
using System;
using Welririx.CDR;
using Welririx.CDR.Applications;
using Welririx.CDR.CodeEnforcement;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Requests;
using Welririx.Core.Security;
using Welririx.Core.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Resx;
using Welririx.Addresses;
using Welririx.CDR.AddressBase;
using Welririx.CDRSite;
using Welririx.CDR.Traffic;
using Welririx.MapDrawing;
using Welririx.Core.Services;
using Welririx.Setup;
using Welririx.Core.DataReader;
using Welririx.Core.Requests.Forms;
using Welririx.UI.Web.Controls.Errors;
using Welririx.Core.InPlaceStorage;
using Welririx.Billing;

namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>
    /// Applet for the Case Viewer.
    /// </summary>

    public partial class CaseViewerApplet : ApplicationViewerBaseApplet
    {
        #region Implementation

        #region SetAccess*methods

        /// <summary>
        /// Sets add, delete and edit rights on the employees grid and shows or hides its outer
        /// wrapper. For a case of type "Zoning" with status "OPEN", the Add check uses "CDR/Code
        /// Enforcement/Case Types/Zoning/Case/View Case/View Employees/Add" and "CDR/Code
        /// Enforcement/Status Codes/Case/View Case/View Employees/Add/Status/OPEN".
        /// </summary>
        private Result SetAccessOnEmployeesArea()
        {
            // Starts as Success, so a missing case or a missing grid returns Success and leaves
            // the page unchanged.
            Result res = Result.Success;
            string strType = "";
            // The case is looked up again on each call instead of being cached, so the rights
            // follow whatever case and status CompList holds at this moment.
            ICase Case = (ICase)CompList.GetByID(CaseViewerApplet.m_CASE);
            if (Case != null)
                strType = Case.CaseType.CaseType;

            if (Case != null && strType != null)
            {
                // GetDecoratedName adds this applet's naming decoration to the bare id, so
                // FindControl looks for the control under the name it was rendered with.
                Welririx.UI.Web.Controls.Grid gridEmployees = (Welririx.UI.Web.Controls.Grid)this.FindControl(GetDecoratedName("gEmployees"));
                if (gridEmployees != null)
                {
                    // Every right check passes two paths: one keyed by the case type and one keyed
                    // by the case's current status code. HaveAccRight alone decides how the two
                    // combine.
                    gridEmployees.CanAdd = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Employees/Add", strType),
                                                                           string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Employees/Add/Status/{0}", Case.CaseInfoStatus.Code));
                    gridEmployees.CanDelete = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Employees/Delete", strType),
                                                                           string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Employees/Delete/Status/{0}", Case.CaseInfoStatus.Code));
                    gridEmployees.CanEdit = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Employees/Update", strType),
                                                                           string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Employees/Update/Status/{0}", Case.CaseInfoStatus.Code));
                    // Visibility goes onto the "_Outer" wrapper through ShowControl, not onto the
                    // grid itself, and ShowControl's Result is added into res.
                    res += ShowControl(GetDecoratedName("gEmployees") + "_Outer",
                        CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Employees/View Employees", strType),
                                                 string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Employees/View/Status/{0}", Case.CaseInfoStatus.Code)));
                }
            }

            return res;
        }

        /// <summary>
        /// Sets rights on up to five related-record grids: parents, children, service requests,
        /// linked incidents and case groups. The single gridParents variable is reused for each
        /// lookup.
        /// </summary>
        private Result SetAccessOnRelatedRecordsArea()
        {
            Result res = Result.Success;
            string strType = "";
            ICase Case = (ICase)CompList.GetByID(CaseViewerApplet.m_CASE);
            if (Case != null)
                strType = Case.CaseType.CaseType;

            if (Case != null && strType != null)
            {
                // If a grid is not found, only its own block is skipped; the other grids are still
                // processed.
                Welririx.UI.Web.Controls.Grid gridParents = (Welririx.UI.Web.Controls.Grid)this.FindControl(GetDecoratedName("grParents"));
                if (gridParents != null)
                {
                    gridParents.CanAdd = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Related Records/View Parents/Add", strType),
                                                                           string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Parents/Add/Status/{0}", Case.CaseInfoStatus.Code));
                    gridParents.CanDelete = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Related Records/View Parents/Delete", strType),
                                                                           string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Parents/Delete/Status/{0}", Case.CaseInfoStatus.Code));
                    gridParents.CanEdit = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Related Records/View Parents/Update", strType),
                                                                           string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Parents/Update/Status/{0}", Case.CaseInfoStatus.Code));
                    res += ShowControl(GetDecoratedName("grParents") + "_Outer",
                        CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Related Records/View Parents/View Parents", strType),
                                                 string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Parents/View/Status/{0}", Case.CaseInfoStatus.Code)));
                }

                // gridParents now holds the children grid. It gets the same add, delete, edit and
                // outer-visibility treatment as the parents grid, using "View Children" paths.
                gridParents = (Welririx.UI.Web.Controls.Grid)this.FindControl(GetDecoratedName("grChildren"));
                if (gridParents != null)
                {
                    gridParents.CanAdd = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Related Records/View Children/Add", strType),
                                                                           string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Children/Add/Status/{0}", Case.CaseInfoStatus.Code));
                    gridParents.CanDelete = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Related Records/View Children/Delete", strType),
                                                                           string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Children/Delete/Status/{0}", Case.CaseInfoStatus.Code));
                    gridParents.CanEdit = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Related Records/View Children/Update", strType),
                                                                           string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Children/Update/Status/{0}", Case.CaseInfoStatus.Code));
                    res += ShowControl(GetDecoratedName("grChildren") + "_Outer",
                        CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Related Records/View Children/View Children", strType),
                                                 string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Children/View/Status/{0}", Case.CaseInfoStatus.Code)));
                }

                // The service requests grid has no CanEdit check, and it is shown through its own
                // Visible property instead of through ShowControl on an outer wrapper.
                gridParents = (Welririx.UI.Web.Controls.Grid)this.FindControl(GetDecoratedName("grServiceRequest"));
                if (gridParents != null)
                {
                    // The grid gets rights only when the "Customer Service" server license is
                    // purchased. Without that license it is hidden whatever the user's rights are.
                    if (CurrentUser.HasPurchasedServerLicense("Customer Service"))
                    {
                        gridParents.CanAdd = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Related Records/View Service Requests/Add", strType),
                                                                               string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Service Requests/Add/Status/{0}", Case.CaseInfoStatus.Code));
                        gridParents.CanDelete = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Related Records/View Service Requests/Delete", strType),
                                                                               string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Service Requests/Delete/Status/{0}", Case.CaseInfoStatus.Code));
                        gridParents.Visible = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Related Records/View Service Requests/View Service Requests", strType),
                                                     string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Service Requests/View/Status/{0}", Case.CaseInfoStatus.Code));
                    }
                    else
                    {
                        gridParents.Visible = false;
                    }
                }

                // Incidents follow the same pattern as service requests, but they depend on the
                // "Incident" license and use "View Associated Incidents" paths.
                gridParents = (Welririx.UI.Web.Controls.Grid)this.FindControl(GetDecoratedName("gdLinkedIncidents"));
                if (gridParents != null)
                {
                    if (CurrentUser.HasPurchasedServerLicense("Incident"))
                    {
                        gridParents.CanAdd = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Related Records/View Associated Incidents/Add", strType),
                                                                               string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Associated Incidents/Add/Status/{0}", Case.CaseInfoStatus.Code));
                        gridParents.CanDelete = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Related Records/View Associated Incidents/Delete", strType),
                                                                               string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Associated Incidents/Delete/Status/{0}", Case.CaseInfoStatus.Code));
                        gridParents.Visible = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Related Records/View Associated Incidents/View Associated Incidents", strType),
                                                     string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Associated Incidents/View/Status/{0}", Case.CaseInfoStatus.Code));
                    }
                    else
                    {
                        gridParents.Visible = false;
                    }
                }

                // The case groups grid has no license check. Only its visibility is set here, and
                // its add, delete and edit flags are left as they were.
                gridParents = (Welririx.UI.Web.Controls.Grid)this.FindControl(GetDecoratedName("gCaseGroups"));
                if (gridParents != null)
                {
                    gridParents.Visible = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Related Records/View Groups/View Groups", strType),
                                                 string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Related Records/View Groups/View/Status/{0}", Case.CaseInfoStatus.Code));
                }
            }

            return res;
        }

        /// <summary>
        /// Applies rights to the log grids. The event log gets add, delete, edit and
        /// outer-visibility checks; the status log only gets outer visibility.
        /// </summary>
        private Result SetAccessOnLogsArea()
        {
            Result res = Result.Success;
            string strType = "";
            ICase Case = (ICase)CompList.GetByID(CaseViewerApplet.m_CASE);
            if (Case != null)
                strType = Case.CaseType.CaseType;
            if (Case != null && strType != null)
            {
                // Event log paths sit under "View Log/View Event Log" on both the case-type side
                // and the status side.
                Welririx.UI.Web.Controls.Grid gridEventLog = (Welririx.UI.Web.Controls.Grid)this.FindControl(GetDecoratedName("gEventLog"));
                if (gridEventLog != null)
                {
                    gridEventLog.CanAdd = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Log/View Event Log/Add", strType),
                                                                           string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Log/View Event Log/Add/Status/{0}", Case.CaseInfoStatus.Code));
                    gridEventLog.CanDelete = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Log/View Event Log/Delete", strType),
                                                                           string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Log/View Event Log/Delete/Status/{0}", Case.CaseInfoStatus.Code));
                    gridEventLog.CanEdit = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Log/View Event Log/Update", strType),
                                                                           string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Log/View Event Log/Update/Status/{0}", Case.CaseInfoStatus.Code));
                    res += ShowControl(GetDecoratedName("gEventLog") + "_Outer",
                        CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Log/View Event Log/View Event Log", strType),
                                                 string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Log/View Event Log/View/Status/{0}", Case.CaseInfoStatus.Code)));
                }

                // Only the wrapper of the status log is shown or hidden here; the grid's add,
                // delete and edit flags are not touched.
                Welririx.UI.Web.Controls.Grid gridStatus = (Welririx.UI.Web.Controls.Grid)this.FindControl(GetDecoratedName("gStatus"));
                if (gridStatus != null)
                {
                    res += ShowControl(GetDecoratedName("gStatus") + "_Outer",
                        CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/View Log/View Status Log/View Status Log", strType),
                                                 string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/View Log/View Status Log/View/Status/{0}", Case.CaseInfoStatus.Code)));
                }
            }

            return res;
        }

        /// <summary>
        /// Runs the action menu, map drawer, SOP, check status and report button setters in that
        /// order. Each step runs only if the step before it succeeded, and the returned Result is
        /// that of the last step that ran.
        /// </summary>
        private Result SetNavBarButtonAccess()
        {
            Result res = Result.Success;
            // This assignment replaces the initial Success, so the result of the action-button
            // step decides whether the rest of the chain runs.
            res = SetAccessActionButtonItems();
            if (res.IsSuccess)
                res = SetAccessMapDrawerButton();
            if (res.IsSuccess)
                res = SetSOPButton();
            if (res.IsSuccess)
                res = SetCheckStatusButton();
            if (res.IsSuccess)
                res = SetReportButton();
            return res;
        }

        /// <summary>
        /// Copies the case type into CurrentApType and then applies tab pane access to tp. The
        /// assignment comes first, so any use of CurrentApType inside SetAccessOnTabPanes sees this
        /// case's type. With no case, neither step happens.
        /// </summary>
        private Result SetAccessFromCaseType(TabPane tp)
        {
            Result res = Result.Success;

            ICase Case = (ICase)CompList.GetByID(CaseViewerApplet.m_CASE);
            if (Case != null)
            {
                String caseType = Case.CaseType.CaseType;
                CurrentApType = caseType;
                res += SetAccessOnTabPanes(tp);
            }

            return res;
        }

        private Result SetAccessOnTabSwap(String id)
        {
            Result res = Result.Success;

            ICase Case = (ICase)CompList.GetByID(CaseViewerApplet.m_CASE);
            if (Case != null)
            {
                String caseType = Case.CaseType.CaseType;
            }

            return res;

        }
        #endregion

        #region OverridenMethods
        /// <summary>
        /// Sets the header area text.
        /// </summary>
        /// <returns>Result.</returns>
        protected override Result SetHeaderAreaText()
        {
            // Builds the header labels: status code, process state, unpaid fees, the application
            // account and the billing account number with its tooltip.
            Result res = Result.Success;

            // The base header text is set first. res takes the base Result, and each later string
            // load is added into it.
            res = base.SetHeaderAreaText();

            ICase Case = (ICase)CompList.GetByID(CaseViewerApplet.m_CASE);
            if (Case != null)
            {
                string format = null;

                // LoadLocalString fills format from the local resource "TTStatus1". The label is
                // only written when that string is not empty.
                res += LoadLocalString(ref format, "TTStatus1");
                if (format != null && format.Length > 0)
                {
                    // The template's {0} is replaced by the status code. For example, a template
                    // "Status: {0}" with code "OPEN" becomes "Status: OPEN".
                    format = string.Format(format, Case.CaseInfoStatus.Code);
                    // If the label is not found directly under its decorated name,
                    // SetControlValueContaining is used instead, with the bare id.
                    Welririx.UI.Web.Controls.Label lbl1 = (Welririx.UI.Web.Controls.Label)this.FindControl(GetDecoratedName("labelCaseStat1"));
                    if (lbl1 != null)
                        lbl1.Text = format;
                    else
                        SetControlValueContaining("labelCaseStat1", format);
                }
                //Process Status			
                format = null;
                // An empty process state code selects the "TTNoState" string, which is used as-is.
                // A non-empty code is put into the "TTStatusState" template.
                if(Case.ProcessState.Code.Length > 0)
                {
                    res += LoadLocalString(ref format, "TTStatusState");
                    format = string.Format(format, Case.ProcessState.Code);
                }
                else
                    res += LoadLocalString(ref format, "TTNoState");

                // This one guard covers both branches, so a missing or empty resource string
                // leaves labelCaseStat2 unchanged.
                if (format != null && format.Length > 0)
                {
                    Welririx.UI.Web.Controls.Label lbl2 = (Welririx.UI.Web.Controls.Label)this.FindControl(GetDecoratedName("labelCaseStat2"));
                    if (lbl2 != null)
                        lbl2.Text = format;
                    else
                        SetControlValueContaining("labelCaseStat2", format);
                }

                //Unpaid fees
                format = null;

                // format was reset to null above, so a failed load of "TTStatus3" cannot reuse the
                // process state text.
                res += LoadLocalString(ref format, "TTStatus3");
                if (format != null && format.Length > 0)
                {
                    // The "N" format gives group separators and two decimals in the current
                    // culture; for example, 1234.5 becomes "1,234.50" under en-US.
                    format = string.Format(format, Case.Application.TotalUnpaidFees.ToString("N"));
                    Welririx.UI.Web.Controls.Label lbl3 = (Welririx.UI.Web.Controls.Label)this.FindControl(GetDecoratedName("labelCaseStat3"));
                    if (lbl3 != null)
                        lbl3.Text = format;
                    else
                        SetControlValueContaining("labelCaseStat3", format);
                }

                // The application's account is passed to SetAccountNumber whether or not a billing
                // account is present.
                SetAccountNumber(Case.Application.Account);

                //Billing Account Number
                IAccount caseBillingAccount = (IAccount)CompList.GetByID("Account");

                // The billing account comes from CompList under the "Account" key, apart from the
                // case. Its label and tooltip are only set when it is present.
                if (caseBillingAccount != null)
                {
                    Label lbl3 = this.FindControl<Label>(GetDecoratedName("labelBillingAccountNumber"));
                    if (lbl3 != null)
                        lbl3.Text = caseBillingAccount.Number;
                    else
                        SetControlValueContaining("labelBillingAccountNumber", caseBillingAccount.Number);

                    // The tooltip is set on the decorated label id and holds the name returned by
                    // GetResponsibleAccountHolderName.
                    SetControlAttribute(GetDecoratedName("labelBillingAccountNumber"), "ToolTip", GetResponsibleAccountHolderName());
                }
            }

            return res;
        }

        #region Other
        /// <summary>
        /// Decides which items of the btAction menu are visible and whether the button is enabled.
        /// bDisable starts true and is cleared as soon as any item becomes visible.
        /// </summary>
        private Result SetAccessActionButtonItems()
        {
            Result res = Result.Success;
            bool bDisable = true;
            string strType = "";
            bool bVisible;

            // Without view access the button is disabled at once and no menu item commands are
            // queued.
            if (!HasViewAccess)
                res += Page.AddCommand(new CmdSetInternalButtonDisabled("btAction", bDisable));
            else
            {
                ICase Case = (ICase)CompList.GetByID(CaseViewerApplet.m_CASE);
                if (Case != null)
                {
                    strType = Case.CaseType.CaseType;

                    // Menu items are only set for cases whose key is above 1. Otherwise, and also
                    // when the case is missing, no command for btAction is queued at all.
                    if (Case.CaseKey > 1)
                    {
                        bVisible = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/Action Menu/Change Case Status State", strType),
                                                            string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/Action Menu/Change Case Status State/Status/{0}", Case.CaseInfoStatus.Code));
                        if (bVisible)
                            bDisable = false;
                        // Each item's visibility is sent to the client as its own command, named
                        // by a menu command id such as "mcChangeStatusState".
                        res += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeStatusState", bVisible));

                        bVisible = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/Action Menu/Change Case Information", strType),
                                                            string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/Action Menu/Change Case Information/Status/{0}", Case.CaseInfoStatus.Code));
                        if (bVisible)
                            bDisable = false;
                        res += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeCaseInfo", bVisible));

                        // The case-type path here ends in "Change Sites/Change Sites", while the
                        // status path ends in "Change Sites/View/Status/{0}".
                        bVisible = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/Action Menu/Change Sites/Change Sites", strType),
                                                    string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/Action Menu/Change Sites/View/Status/{0}", Case.CaseInfoStatus.Code));
                        if (bVisible)
                            bDisable = false;
                        res += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeSites", bVisible));

                        // When the process state key is above 1, the ChangeApplicants constraint
                        // for that state is checked before the Change Contacts right.
                        if (Case.ProcessState.ProcessStateKey > 1)
                        {
                            CDRConstraintsEnum constraint = GetConstraint(Case.ProcessState.ProcessStateKey,
                                                                          CDRConstraintControlEnum.ChangeApplicants);

                            // Hide, Disable and HideDisable all hide mcChangeContacts without
                            // checking rights. In that case this item does not clear bDisable.
                            if (constraint == CDRConstraintsEnum.HideDisable || constraint == CDRConstraintsEnum.Disable || constraint == CDRConstraintsEnum.Hide)
                            {
                                res += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeContacts", false));
                            }
                            else
                            {
                                bVisible = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/Action Menu/Change Contacts/Change Contacts", strType),
                                                                    string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/Action Menu/Change Contacts/View/Status/{0}", Case.CaseInfoStatus.Code));
                                if (bVisible)
                                    bDisable = false;
                                res += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeContacts", bVisible));
                            }
                        }
                        else
                        {
                            // With a process state key of 1 or below, no constraint is checked and
                            // Change Contacts depends only on the user's rights.
                            bVisible = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/Action Menu/Change Contacts/Change Contacts", strType),
                                                                string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/Action Menu/Change Contacts/View/Status/{0}", Case.CaseInfoStatus.Code));
                            if (bVisible)
                                bDisable = false;
                            res += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcChangeContacts", bVisible));
                        }

                        bVisible = CurrentUser.HaveAccRight(string.Format("CDR/Code Enforcement/Case Types/{0}/Case/View Case/Action Menu/Group Add/Group Add", strType),
                                                           string.Format("CDR/Code Enforcement/Status Codes/Case/View Case/Action Menu/Group Add/View/Status/{0}", Case.CaseInfoStatus.Code));
                        if (bVisible)
                            bDisable = false;
                        res += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcGroupAdd", bVisible));

                        //The override is only enabled when there exist an override
                        // and we have view rights on the case.
                        bVisible = Case.CaseType.HasSupervisorOverride &&
                            HasViewAccess;
                        // Supervisor override does not use HaveAccRight. It depends only on the
                        // case type's HasSupervisorOverride flag and on view access.
                        if (bVisible)
                            bDisable = false;
                        res += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcSupervisorOverride", bVisible));
                        // Queued after every item, so btAction ends up disabled only when all six
                        // items are hidden. If only Group Add is granted, the button is enabled
                        // with one item.
                        res += Page.AddCommand(new CmdSetInternalButtonDisabled("btAction", bDisable));
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Queues a CmdShowTab command for the page. If the page being hidden is the tab currently
        /// selected, it sets UseDefaultTab.
        /// </summary>
        private Result AddShowTabCmd(string tab, string tabPage, bool bShow)
        {
            Result res = Result.Success;
            res = Page.AddCommand(new CmdShowTab(tab, tabPage, bShow));
            // The selected tab is read from the TabDecorator + "tpApplInfo" control. If that
            // control holds "tp1" and tp1 is being hidden, UseDefaultTab becomes true; hiding any
            // other page leaves the flag unchanged.
            if (GetControlValue<String>(TabDecorator + "tpApplInfo") == tabPage && !bShow)
                UseDefaultTab = true;
            return res;
        }
        #endregion
        #endregion
        #endregion
    }
}
