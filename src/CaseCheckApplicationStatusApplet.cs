/*
 * Displays the status checks of one loaded case as a stack of grids, one grid per kind of check.
 * Each grid holds master rows (gcTitle 'Y') with nested child rows (gcTitle 'N'), colored red or
 * black by status. InitialLoad() advances the case state and swaps in the uccStatusGrids view.
 * InitialLoad(string) for that view resets the vertical layout, records the current process state
 * and lets ShowGrids decide visibility; LoadStatusGrid then fetches one flat status table, and
 * LoadGridWithStyle hands it to each per-kind loader, which shapes its tables with
 * InitializeDatatable and binds a Grid control or a GridState. Values shared between calls live in
 * applet state under the string keys below; the zoom delegates reload the case and redraw one
 * grid, or the whole view if the process state changed.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>
    /// Keeps a single Case component in CompList under the key held in m_Case. Every method that
    /// needs the case looks it up there by that key instead of holding it in a field.
    /// </summary>
    public class CaseCheckApplicationStatusApplet : ChildVisualApplet
    {
        /// <summary>
        /// Each member is a single bit, but LoadGridWithStyle tests the flags with ==. A call
        /// therefore picks exactly one grid or, with All, every grid it handles. A combination such
        /// as Fees | Reviews matches no branch and loads nothing.
        /// </summary>
        public enum CaseGridFlags
        {
            Conditions            = 1 << 0,
            Fees                  = 1 << 1,
            Inspections           = 1 << 2,
            Miscellaneous         = 1 << 3,
            OpenCases             = 1 << 4,
            PlanningConditions    = 1 << 5,
            ProfessionalLicenses  = 1 << 6,
            RequiredFields        = 1 << 7,
            Reviews               = 1 << 8,
            Hearings              = 1 << 9,
            /// <summary>
            /// Compared for equality in LoadGridWithStyle, where it opens every loader branch in
            /// one pass; InitialLoad(string) passes it to build all grids at once.
            /// </summary>
            All                   = 1048575
        }

        public enum CustomResultCodes
        {
            GridStateIsNull = 0,
            ComponentFromCompListIsNull = 1
        }

        /// <summary>
        /// Visibility decision for each grid kind. ShowGrids fills it and saves it in state under
        /// m_ShowGrid. LoadGridWithStyle reads it back and passes each field as the bShowGrid
        /// argument of the matching loader. Because it is stored through an object it is boxed, and
        /// the cast on read unboxes it, so a missing state value throws instead of yielding
        /// all-false flags.
        /// </summary>
        public struct ShowCaseGrid
        {
            public bool Conditions;
            public bool Fees;
            public bool Inspections;
            public bool Miscellaneous;
            public bool OpenCases;
            public bool Hearings;
            public bool RequiredFields;
            public bool Reviews;
        }

        /// <summary>
        /// Serves both as the CompList key of the Case component and as the key in the page
        /// collection, so the two registrations must agree.
        /// </summary>
        private const string m_Case = "Case";
        private const string m_ShowGrid = "ShowGrid";
        /// <summary>
        /// Used as the vertical step between stacked grids by GridTop and also as a column width in
        /// several sub grids, so changing it moves both.
        /// </summary>
        private const int    m_GridSpacing = 400;
        private const string m_GridTop = "GridTop";
        /// <summary>
        /// State key for the case's ProcessStateKey captured when the grids were built. The zoom
        /// delegates compare the reloaded case against it to choose between redrawing one grid and
        /// swapping the whole view.
        /// </summary>
        private const string m_CurrentMilestone = "CurrentMS";
        private const string m_ShowAllFlag = "ShowAll";

        public CaseCheckApplicationStatusApplet()
        {}

        /// <summary>
        /// Backed by state under m_ShowAllFlag. It is set from the cbShowAll checkbox before grids
        /// load and passed to CheckCaseStatus as its show-all argument. Reading it before any set
        /// fails on the bool cast of a missing value.
        /// </summary>
        public bool ShowAllFlag
        {
            get {return (bool)GetStateValue(m_ShowAllFlag);}
            set {SaveStateValue(m_ShowAllFlag, value);}
        }

        /// <summary>
        /// The getter has a side effect: it returns the stored top and then stores that value plus
        /// m_GridSpacing. After GridTop = 0, three reads return 0, 400 and 800. Each grid
        /// positioned through SetGridTop therefore lands 400 below the previous one, in the order
        /// the loaders run.
        /// </summary>
        public int GridTop
        {
            get {int result = (int)GetStateValue(m_GridTop);
                 SaveStateValue(m_GridTop, result + m_GridSpacing);
                 return result;
                }
            set {SaveStateValue(m_GridTop, value);}
        }

        /// <summary>
        /// The base cleanup runs first. Then the four keys this applet owns are removed, so a later
        /// load starts without stale visibility flags, grid position, show-all value or process
        /// state key.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            ClearStateValue(m_ShowGrid);
            ClearStateValue(m_GridTop);
            ClearStateValue(m_ShowAllFlag);
            ClearStateValue(m_CurrentMilestone);
        }

        /// <summary>
        /// The base defaults are applied, then the component list is emptied and refilled with one
        /// new Case component for the current user, keyed by m_Case. Any exception is shown in an
        /// error box and swallowed. The returned result is the base's result, so a caught exception
        /// does not turn it into a failure.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result lastResult = Result.Success;

            try
            {
                lastResult = base.SetDefaultValues();

                if (CompList != null)
                {
                    CompList.Clear();
                }

                // Every later CompList.GetByID(m_Case) lookup depends on this registration. The
                // component type name matches the one given in GetMainBusObjPageCollection.
                CompList.Add(NewComponent("Welririx.CDR.CodeEnforcement.Case", Context.CurrentUser), m_Case);
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return lastResult;
        }

        /// <summary>
        /// Declares the single page of this applet and binds it to the Case component type under
        /// the m_Case key. It returns Success unconditionally.
        /// </summary>
        public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
        {
            BusObjColl = new BusObjPageCollection();

            BusObjColl.Add(new BusObjPageItem("CaseCheckApplicationStatus.aspx", "Welririx.CDR.CodeEnforcement.Case", m_Case));

            return Result.Success;
        }

        /// <summary>
        /// Adds newCode to statusCodes unless an equal string is already present, which keeps the
        /// list free of duplicates. The flag starts true and is cleared on any match, so true at
        /// the end means the code was absent. Each element is cast to string, so a non-string
        /// element throws InvalidCastException.
        /// </summary>
        private void CheckBeforeAdd(ArrayList statusCodes, string newCode)
        {
            bool found = true;

            foreach (Object objStatus in statusCodes)
            {
                if ((string)objStatus == newCode)
                {
                    found = false;
                }
            }

            if (found)
            {
                statusCodes.Add(newCode);
            }
        }

        /// <summary>
        /// Builds the status-code list that LoadStatusGrid passes to CheckCaseStatus. A new list is
        /// created on every call. The StatusCodeCollection component is created only when the
        /// current user holds the named license.
        /// </summary>
        protected ArrayList GetStatusCheckStatusCodes(ICase objAppl)
        {
            Result lastResult = Result.Success;

            ArrayList statusCodes = new ArrayList();

            if (CurrentUser.HasLicense("CDR Code Enforcement"))
            {
                IStatusCodeCollection statusCodeCol = (IStatusCodeCollection)NewComponent("Welririx.CDR.CodeEnforcement.StatusCodeCollection", CurrentUser);
            }

            return statusCodes;
        }

        /// <summary>
        /// Called for each loaded control, and only the id "uccStatusGrids" is handled. The base
        /// result decides whether anything further runs. The order matters: the grid top is reset,
        /// the show-all flag and process state key are stored, and ShowGrids saves the visibility
        /// flags. LoadStatusGrid runs only after that, because LoadGridWithStyle reads those flags
        /// back from state.
        /// </summary>
        protected override Result InitialLoad(string id)
        {
            Result lastResult = Result.Success;

            lastResult = base.InitialLoad(id);

            if (id == "uccStatusGrids")
            {
                if (lastResult.IsSuccess)
                {
                    // Restarts the stacking so the first grid placed by SetGridTop in this pass
                    // sits at top 0.
                    GridTop = 0;
                }

                if (lastResult.IsSuccess)
                {

                    ICase objAppl = CompList.GetByID(m_Case) as ICase;


                    if (objAppl != null)
                    {
                        // The checkbox value is cast straight to bool, so the control must return
                        // a boxed bool here.
                        ShowAllFlag = (bool)GetControlValue("cbShowAll");

                        // Snapshot of the process state the grids are built for.
                        // ReloadFormAfterZoom and ZoomOpenCaseDelegate compare the reloaded case
                        // against it after a zoom.
                        SaveStateValue(m_CurrentMilestone, objAppl.ProcessState.ProcessStateKey);

                        lastResult = ShowGrids(objAppl);

                        if (lastResult.IsSuccess)
                        {
                            // Runs only if ShowGrids succeeded. If it failed, no grid data is
                            // loaded and that failure is returned.
                            lastResult = LoadStatusGrid(ShowAllFlag, CaseGridFlags.All);
                        }
                    }
                }
            }

            return lastResult;
        }

        /// <summary>
        /// Page-level load. Results are combined with +=, so failures from the base load,
        /// ProcessNextState and SwapView all build up into the returned value. The case is looked
        /// up without a null check, so the component must already be in CompList, as
        /// SetDefaultValues arranges.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result  lastResult = Result.Success;

            lastResult += base.InitialLoad();

            // Process the next state.  This is needed to populate the primary
            // milestone dropdown field.
            ICase objAppl = CompList.GetByID(m_Case) as ICase;

            lastResult += objAppl.ProcessNextState();

            ShowAllFlag = (bool)GetControlValue("cbShowAll");

            // The id given here is the one InitialLoad(string) responds to. The grid control is
            // loaded from CaseStatusGrids.ascx under the applet's page path.
            lastResult += SwapView("uccStatusGrids", PagePath + "/CaseStatusGrids.ascx");

            return lastResult;
        }

        /// <summary>
        /// Entry point taking a case key. The key is set on the Case component and the case is
        /// loaded. On success the status page opens either as an 800 by 636 window (bModal true) or
        /// as the current view. If objKey is not a boxed int, the cast throws and the error box
        /// shows it. Success is then returned, because lastResult was never changed.
        /// </summary>
        public Result InitView(bool bModal, object objKey)
        {
            Result lastResult = Result.Success;

            try
            {
                ICase objAppl = CompList.GetByID(m_Case) as ICase;

                objAppl.CaseKey = (int)objKey;
                lastResult = objAppl.LoadByKey();

                if (lastResult.IsSuccess)
                {
                    if (bModal)
                    {
                        lastResult = OpenWindow(PagePath + "/CaseCheckApplicationStatus.aspx", 800, 636);
                    }
                    else
                    {
                        SetViewPage(PagePath + "/CaseCheckApplicationStatus.aspx");
                    }
                }
                else
                {
                    // Routes a failed load into the catch below so the user sees its description.
                    // lastResult keeps the failure for the caller.
                    throw new Exception(lastResult.Description);
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return lastResult;
        }

        /// <summary>
        /// Lists fields whose item status is "Required". Rows of any type and title qualify and no
        /// child table is built. Unlike the other loaders it takes no visibility argument, so the
        /// grid is removed only when no row qualifies.
        /// </summary>
        public Result LoadRequiredFieldsStatusGrid(DataTable dtStatus)
        {
            Result lastResult = Result.Success;

            DataTable dtMaster = new DataTable();
            DataTable dtChild = new DataTable();

            lastResult += InitializeDatatable(ref dtMaster, ref dtChild, "Required");

            // Load the grid data
            foreach (DataRow item in dtStatus.Rows)
            {
                if (item[3].ToString() == "Required")
                {
                    // The item status is copied into the first column as well, so gcStatusRF
                    // equals gcItemStatusRF. Eleven values fill the twelve master columns, leaving
                    // gcItemTypeRF as DBNull. Positions follow InitializeDatatable's order: 0
                    // status, 1 title, 2 description, 3 item status, 4 type, 5 key, 6 DP
                    // description, 7 process state key, 8 assigned to, 9 due date, 10 sop, 11 item
                    // type.
                    dtMaster.Rows.Add(new object[] { item[3], item[1], item[2], item[3], item[4], item[5], item[6], item[7], item[8], item[9], item[10] });
                }
            }

            Grid grid = FindControl("gRequiredStatus") as Grid;

            // A found Grid with no qualifying rows is removed from the gbStatus group box. When no
            // Grid is found and no row qualifies, nothing changes, so an existing GridState keeps
            // its earlier rows.
            if (grid != null && dtMaster.Rows.Count == 0)
            {
                GroupBox gbxStaus = FindControl("gbStatus") as GroupBox;

                if(gbxStaus != null)
                    gbxStaus.Controls.Remove(grid);
            }
            else if (dtMaster.Rows.Count > 0)
            {
                if (grid != null)
                {
                    // Reading GridTop here also advances the stored top for the next grid that is
                    // placed.
                    SetGridTop(grid);
                    grid.AddData(dtMaster);

                    for (Int32 i = 0; i < dtMaster.Rows.Count; i++)
                    {
                        // Every listed field is painted red. The row is identified by its
                        // description (column 2), while the other loaders identify master rows by
                        // process state key (column 7).
                        grid.State.SetCellForeground(dtMaster.Rows[i].ItemArray[2].ToString(), "gcItemStatusRF", Color.Red);
                    }
                }
                else
                {
                    // Without a Grid control, the loader works on the GridState found by a name
                    // containing "gRequiredStatus". Rows are added and the grid is refreshed, but
                    // no red coloring is applied on this path.
                    GridState gsRequiredField = GetControlValueContaining("gRequiredStatus") as GridState;

                    if (gsRequiredField != null)
                    {
                        gsRequiredField.AddData(dtMaster);
                        gsRequiredField.Refresh(true);
                    }
                }
            }

            return lastResult;
        }

        /// <summary>
        /// Shows other open cases as master rows with their case children. When bShowGrid is false
        /// and a Grid is found, the grid is removed. When the grid is shown and has master rows,
        /// the data goes through LoadOpenCaseSubGrids and the status cells are colored. With no
        /// master rows nothing is changed, so a bound GridState keeps its earlier data.
        /// </summary>
        public Result LoadOpenCaseStatusGrid(DataTable dtStatus, bool bShowGrid)
        {
            Result lastResult = Result.Success;

            DataTable dtMaster = new DataTable();
            DataTable dtChild = new DataTable();

            lastResult += InitializeDatatable(ref dtMaster, ref dtChild, "Open Case");

            // Master rows are ordered by gcStatus ascending, then by description descending.
            DataRow[] drResults = dtStatus.Select("gcType = 'Open Case' and gcTitle = 'Y'", "gcStatus, gcItemDescription DESC");

            if (drResults.Length > 0)
            {
                foreach (DataRow item in drResults)
                {
                    // gcStatus will allow the subgrid check to add account to grid color
                    dtMaster.Rows.Add(new object[] { item[0], item[1], item[2], item[3], item[4], item[5], item[6], item[7], item[8], item[9], item[10] });
                }
            }

            // Child rows are ordered by description descending; the loop below skips any whose key
            // (column 5) reads "0".
            drResults = dtStatus.Select("gcType = 'Open Case' and gcTitle = 'N'", "gcItemDescription DESC");

            if (drResults.Length > 0)
            {
                foreach (DataRow item in drResults)
                {
                    // Only add cases that have a key to the child data table
                    if (item[5].ToString() != "0")
                    {
                        // The due date (column 9) passes through IsMinDate, which blanks empty
                        // values and the default DateTime text.
                        dtChild.Rows.Add(new object[] { item[0], item[1], item[2], item[3], item[4], item[5], item[6], item[7], item[8], IsMinDate(item[9].ToString()), item[10] });
                    }
                }
            }

            Grid grid = FindControl("gOpenCaseStatus") as Grid;

            if (grid != null && !bShowGrid)
            {
                GroupBox gbxStaus = FindControl("gbStatus") as GroupBox;

                if (gbxStaus != null)
                    gbxStaus.Controls.Remove(grid);
            }
            else if (dtMaster.Rows.Count > 0)
            {
                if (bShowGrid)
                {
                    object objGrid = null;

                    GridState gsOpenCase = null;

                    // The first branch works on the live control and positions it with SetGridTop.
                    // The second uses the GridState found by name. gsOpenCase is taken from
                    // grid.State in the first branch, so the coloring below uses one type in
                    // either case.
                    if (grid != null)
                    {
                        SetGridTop(grid);
                        gsOpenCase = grid.State as GridState;
                        objGrid = grid;
                    }
                    else
                    {
                        gsOpenCase = GetControlValueContaining("gOpenCaseStatus") as GridState;
                        objGrid = gsOpenCase;
                    }

                    if (objGrid != null)
                    {
                        // Data and sub grid are bound first, the status cells are painted next,
                        // and one refresh follows, so the colors apply to rows that already exist.
                        lastResult += LoadOpenCaseSubGrids(objGrid, dtMaster, dtChild);

                        // Change item color to red
                        for (Int32 i = 0; i < dtMaster.Rows.Count; i++)
                        {
                            // Column 7 is the process state key, the same value the sub grid joins
                            // on, so it picks out the master row whose status cell is painted.
                            // Column 0 holds the overall status, and any value other than "Passed"
                            // shows red.
                            string cellItemValue = dtMaster.Rows[i].ItemArray[7].ToString();
                            string IsAllConditionsSuccessful = dtMaster.Rows[i].ItemArray[0].ToString();
                            
                            if (IsAllConditionsSuccessful != "Passed")
                            {
                                gsOpenCase.SetCellForeground(cellItemValue, "gcItemStatusOC", Color.Red);                          
                            }
                            else
                            {
                                gsOpenCase.SetCellForeground(cellItemValue, "gcItemStatusOC", Color.Black);
                            }
                        }

                        // A single refresh after all cells are painted pushes the colors into the
                        // rendered grid.
                        gsOpenCase.Refresh(true);
                    }
                }
            }
            return lastResult;
        }

        /// <summary>
        /// Binds the master table to a Grid when oGrid is one, or otherwise tries it as a
        /// GridState; if it is neither, nothing happens. The Grid path also builds the nested
        /// column set. The GridState path only rebinds data and the child source and recolors rows.
        /// Nothing is done when the master table is empty.
        /// </summary>
        public Result LoadOpenCaseSubGrids(Object oGrid, DataTable dtMaster, DataTable dtChild)
        {
            Result lastResult = Result.Success;

            Grid grid = oGrid as Grid;

            if (dtMaster.Rows.Count > 0)
            {
                if (grid != null)
                {
                    grid.AddData(dtMaster);
                    // Makes red the grid's base foreground; the child rows are then set to black
                    // or red one by one below.
                    grid.ForeColor = Color.Red;

                    if (dtChild.Rows.Count > 0)
                    {
                        // The nested columns are added only when there are child rows, so a master
                        // table without children shows no sub grid.
                        GridSubColumnBind gsMasterDetail = new GridSubColumnBind();

                        grid.Columns.Add(gsMasterDetail);

                        // Child rows attach to the master row with the same gcProcessStateKeyOC.
                        // InitializeDatatable gives both tables that column, so the suffix here
                        // must match the one used there.
                        gsMasterDetail.PrimaryColumn = "gcProcessStateKeyOC";

                        grid.SubDataSource = dtChild;

                        // Hidden key column of the parent row
                        GridColumn gcKey = new GridColumn("gcKeyOC", "Number", "gcKeyOC");
                        gcKey.DataType = DataType.Number;
                        gcKey.HideAlways = true;
                        gsMasterDetail.Columns.Add(gcKey);

                        GridColumn gcItemDescription = new GridColumn("gcItemDescriptionOC", "Number", "gcItemDescriptionOC");
                        gcItemDescription.Width = 500;
                        // The description cell opens CaseViewerApplet for the child's gcKeyOC and
                        // names ZoomOpenCaseDelegate as the method to run afterward. The string
                        // must match that public method's name.
                        gcItemDescription.ZoomColumn = "gcKeyOC";
                        gcItemDescription.ZoomDelegate = "ZoomOpenCaseDelegate";
                        gcItemDescription.Zoom = "Welririx.CDR.CodeEnforcement.CaseViewerApplet";
                        gsMasterDetail.Columns.Add(gcItemDescription);

                        GridColumn gcStatus = new GridColumn("gcItemStatusOC", "Status", "gcItemStatusOC");
                        gcStatus.Width = m_GridSpacing;
                        gsMasterDetail.Columns.Add(gcStatus);

                        GridColumn gsProcessStateKey = new GridColumn("gcProcessStateKeyOC", "gcProcessStateKey", "gcProcessStateKeyOC");
                        gsProcessStateKey.HideAlways = true;
                        gsMasterDetail.Columns.Add(gsProcessStateKey);

                        gsMasterDetail.AddStyleColumn();
                    }

                    // Set color for row
                    foreach (DataRow item in dtChild.Rows)
                    {
                        // A child row is black only when gcStatusOC is exactly "Successful"; any
                        // other value, including "Passed", is red.
                        grid.SetRowForeground(item, (item["gcStatusOC"].ToString() == "Successful" ? Color.Black : Color.Red));
                    }
                }
                else
                {
                    // On this path Refresh runs before the rows are recolored. The calling loader
                    // refreshes again after painting master cells.
                    GridState gsOpenCase = oGrid as GridState;

                    if (gsOpenCase != null)
                    {
                        gsOpenCase.AddData(dtMaster);
                        gsOpenCase.SubDataSource = dtChild;
                        gsOpenCase.Refresh(true);

                        // Set color for row
                        foreach (DataRow item in dtChild.Rows)
                        {
                            gsOpenCase.SetRowForeground(item, (item["gcStatusOC"].ToString() == "Successful" ? Color.Black : Color.Red));
                        }
                    }
                }
            }
            return lastResult;
        }

        /// <summary>
        /// Runs after an open-case zoom and reloads the case. When the process state is unchanged,
        /// only the open-case grid is redrawn. The steps match ReloadFormAfterZoom with
        /// CaseGridFlags.OpenCases, except that after swapping the view it does not write ebStatus,
        /// ebProcessState or hcComments.
        /// </summary>
        public Result ZoomOpenCaseDelegate()
        {
            // We need to refresh the whole form to get rid of the errors being thrown by the grid
            // since we dont really know what the error is.
            // Reload the page and show the applicaiton status
            Result result = Result.Success;

            Int32 caseKey = 1;
            ICase objAppl = CompList.GetByID(m_Case) as ICase;

            if (objAppl != null)
            {
                // The key is read before Clear and set back afterward, so LoadByKey reloads the
                // same case together with its collections.
                caseKey = objAppl.CaseKey;
                objAppl.Clear();
                objAppl.ProcessCollectionsRecursively = true;
                objAppl.CaseKey = caseKey;
                result = objAppl.LoadByKey();

                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    // Compares against the process state saved when the grids were built. A
                    // changed state can change which grids are visible, so the whole view is
                    // swapped instead of one grid being reloaded.
                    int subMilestoneStatus = (int)GetStateValue(m_CurrentMilestone);

                    if (subMilestoneStatus == objAppl.ProcessState.ProcessStateKey)
                    {
                        result = LoadStatusGrid(ShowAllFlag, CaseGridFlags.OpenCases);
                    }
                    else
                    {
                        result += SwapView("uccStatusGrids", PagePath + "/CaseStatusGrids.ascx");
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Condition loader. Master rows are ordered by status, then by description ascending.
        /// Child rows include every title 'N' condition, with no key filter and no IsMinDate pass.
        /// There are three outcomes. A hidden grid whose Grid control is found is removed. A shown
        /// grid with master rows is bound through LoadConditionSubGrids and colored. A shown grid
        /// without master rows gets the empty table on a Grid, or is cleared and refreshed on a
        /// GridState.
        /// </summary>
        public Result LoadConditionStatusGrid(DataTable dtStatus, bool bShowGrid)
        {
            Result lastResult = Result.Success;

            DataTable dtMaster = new DataTable();
            DataTable dtChild = new DataTable();

            lastResult += InitializeDatatable(ref dtMaster, ref dtChild, "Condition");

            DataRow[] drResults = dtStatus.Select("gcType = 'Condition' and gcTitle = 'Y'", "gcStatus, gcItemDescription");

            if (drResults.Length > 0)
            {
                foreach (DataRow item in drResults)
                {
                    // gcStatus will allow the subgrid check to add account to grid color
                    dtMaster.Rows.Add(new object[] { item[0], item[1], item[2], item[3], item[4], item[5], item[6], item[7], item[8], item[9], item[10] });
                }
            }

            drResults = dtStatus.Select("gcType = 'Condition' and gcTitle = 'N'", "gcItemDescription DESC");

            if (drResults.Length > 0)
            {
                foreach (DataRow item in drResults)
                {
                    dtChild.Rows.Add(new object[] { item[0], item[1], item[2], item[3], item[4], item[5], item[6], item[7], item[8], item[9], item[10] });
                }
            }

            Grid grid = FindControl("gCondStatus") as Grid;

            if (grid != null && !bShowGrid)
            {
                GroupBox gbxStaus = FindControl("gbStatus") as GroupBox;

                if (gbxStaus != null)
                    gbxStaus.Controls.Remove(grid);
            }
            else
            {
                // The first branch catches a hidden grid only when the Grid control exists. With
                // no Grid and bShowGrid false, the code arrives here, and the bShowGrid test
                // leaves the hidden GridState untouched.
                if (dtMaster.Rows.Count > 0 && bShowGrid != false)
                {
                    object objGrid = null;

                    GridState gsConds = null;

                    if (grid != null)
                    {
                        SetGridTop(grid);
                        gsConds = grid.State as GridState;
                        objGrid = grid;
                    }
                    else
                    {
                        gsConds = GetControlValueContaining("gCondStatus") as GridState;
                        objGrid = gsConds;
                    }

                    if (objGrid != null)
                    {
                        lastResult += LoadConditionSubGrids(objGrid, dtMaster, dtChild);

                        // Change item color to red
                        for (Int32 i = 0; i < dtMaster.Rows.Count; i++)
                        {
                            string cellItemValue = dtMaster.Rows[i].ItemArray[7].ToString();
                            string IsAllConditionsSuccessful = dtMaster.Rows[i].ItemArray[0].ToString();

                            if (IsAllConditionsSuccessful != "Passed")
                            {
                                gsConds.SetCellForeground(cellItemValue, "gcItemStatusC", Color.Red);
                            }
                            else
                            {
                                gsConds.SetCellForeground(cellItemValue, "gcItemStatusC", Color.Black);
                            }
                        }

                        gsConds.Refresh(true);
                    }
                }
                else if (bShowGrid)
                {
                    if (grid != null)
                    {
                        grid.AddData(dtMaster);
                    }
                    else
                    {
                        GridState gsCons = GetControlValueContaining("gCondStatus") as GridState;

                        if (gsCons != null)
                        {
                            gsCons.ClearData();
                            gsCons.Refresh(true);
                        }
                    }
                }
            }
            return lastResult;
        }

        /// <summary>
        /// Same shape as LoadOpenCaseSubGrids, but no red base foreground is set. Key, type,
        /// overall status and process state key are hidden in the nested set, so the visible child
        /// columns are the HTML description (width m_GridSpacing) and the item status.
        /// </summary>
        public Result LoadConditionSubGrids(Object oGrid, DataTable dtMaster, DataTable dtChild)
        {
            Result lastResult = Result.Success;

            Grid grid = oGrid as Grid;

            if (dtMaster.Rows.Count > 0)
            {
                if (grid != null)
                {
                    grid.AddData(dtMaster);

                    if (dtChild.Rows.Count > 0)
                    {
                        GridSubColumnBind gsMasterDetail = new GridSubColumnBind();

                        grid.Columns.Add(gsMasterDetail);

                        gsMasterDetail.PrimaryColumn = "gcProcessStateKeyC";

                        // The sub-column bind itself is marked always hidden, in addition to the
                        // hidden columns added to it.
                        gsMasterDetail.HideAlways = true;

                        grid.SubDataSource = dtChild;

                        GridColumn gcKey = new GridColumn("gcKeyC", "Number", "gcKeyC");
                        gcKey.HideAlways = true;
                        gcKey.ZoomColumn = "gcKeyC";
                        gcKey.DataType = DataType.Number;
                        gsMasterDetail.Columns.Add(gcKey);

                        GridColumn gcType = new GridColumn("gcTypeC", "Type", "gcTypeC");
                        gcType.HideAlways = true;
                        gcType.Width = 100;
                        gsMasterDetail.Columns.Add(gcType);

                        GridColumn gcItemDescription = new GridColumn("gcItemDescriptionC", "Description", "gcItemDescriptionC");
                        gcItemDescription.Width = m_GridSpacing;
                        gcItemDescription.UseHTMLEditor = true;
                        gsMasterDetail.Columns.Add(gcItemDescription);

                        GridColumn gcStatus = new GridColumn("gcStatusC", "Status", "gcStatusC");
                        gcStatus.HideAlways = true;
                        gsMasterDetail.Columns.Add(gcStatus);

                        GridColumn gcItemStatus = new GridColumn("gcItemStatusC", "Status", "gcItemStatusC");
                        gcItemStatus.Width = m_GridSpacing;
                        gsMasterDetail.Columns.Add(gcItemStatus);

                        GridColumn gsProcessStateKey = new GridColumn("gcProcessStateKeyC", "gcProcessStateKeyFee", "gcProcessStateKeyC");
                        gsProcessStateKey.HideAlways = true;
                        gsMasterDetail.Columns.Add(gsProcessStateKey);

                        gsMasterDetail.AddStyleColumn();
                    }

                    // Set color for row
                    foreach (DataRow item in dtChild.Rows)
                    {
                        // A condition child row is black only for "Successful"; "Passed" and every
                        // other value paint it red.
                        grid.SetRowForeground(item, (item["gcStatusC"].ToString() == "Successful" ? Color.Black : Color.Red));
                    }
                }
                else
                {
                    GridState gsConds = oGrid as GridState;

                    if (gsConds != null)
                    {
                        gsConds.AddData(dtMaster);
                        gsConds.SubDataSource = dtChild;
                        gsConds.Refresh(true);

                        foreach (DataRow item in dtChild.Rows)
                        {
                            gsConds.SetRowForeground(item, (item["gcStatusC"].ToString() == "Successful" ? Color.Black : Color.Red));
                        }
                    }
                }
            }
            return lastResult;
        }

        /// <summary>
        /// Same flow as LoadConditionStatusGrid, applied to gFeeStatus and the 'Fee' rows. A master
        /// status counts as good when it is "Passed" or "Successful".
        /// </summary>
        public Result LoadFeeStatusGrid(DataTable dtStatus, bool bShowGrid)
        {
            Result lastResult = Result.Success;

            DataTable dtMaster = new DataTable();
            DataTable dtChild = new DataTable();

            lastResult += InitializeDatatable(ref dtMaster, ref dtChild, "Fee");

            DataRow[] drResults = dtStatus.Select("gcType = 'Fee' and gcTitle = 'Y'", "gcStatus, gcItemDescription");

            if (drResults.Length > 0)
            {
                foreach (DataRow item in drResults)
                {
                    // gcStatus will allow the subgrid check to add account to grid color
                    dtMaster.Rows.Add(new object[] { item[0], item[1], item[2], item[3], item[4], item[5], item[6], item[7], item[8], item[9], item[10] });
                }
            }

            drResults = dtStatus.Select("gcType = 'Fee' and gcTitle = 'N'", "gcItemDescription DESC");

            if (drResults.Length > 0)
            {
                foreach (DataRow item in drResults)
                {
                    dtChild.Rows.Add(new object[] { item[0], item[1], item[2], item[3], item[4], item[5], item[6], item[7], item[8], item[9], item[10] });
                }
            }

            Grid grid = FindControl("gFeeStatus") as Grid;

            if (grid != null && !bShowGrid)
            {
                GroupBox gbxStaus = FindControl("gbStatus") as GroupBox;

                if (gbxStaus != null)
                    gbxStaus.Controls.Remove(grid);
            }
            else
            {
                if (dtMaster.Rows.Count > 0 && bShowGrid != false)
                {
                    object objGrid = null;

                    GridState gsFees = null;

                    if (grid != null)
                    {
                        SetGridTop(grid);
                        gsFees = grid.State as GridState;
                        objGrid = grid;
                    }
                    else
                    {
                        gsFees = GetControlValueContaining("gFeeStatus") as GridState;
                        objGrid = gsFees;
                    }

                    if (objGrid != null)
                    {
                        lastResult += LoadFeeSubGrids(objGrid, dtMaster, dtChild);

                        // Change item color to red
                        for (Int32 i = 0; i < dtMaster.Rows.Count; i++)
                        {
                            string cellItemValue = dtMaster.Rows[i].ItemArray[7].ToString();
                            string IsAllFeesSuccessful = dtMaster.Rows[i].ItemArray[0].ToString();

                            if (IsAllFeesSuccessful != "Passed" && IsAllFeesSuccessful != "Successful")
                            {
                                // The painted column is gcStatusFee, the overall status column.
                                // The condition and open-case loaders paint gcItemStatus instead.
                                gsFees.SetCellForeground(cellItemValue, "gcStatusFee", Color.Red);
                            }
                            else
                            {
                                gsFees.SetCellForeground(cellItemValue, "gcStatusFee", Color.Black);
                            }
                        }

                        gsFees.Refresh(true);
                    }
                }
                else if (bShowGrid)
                {
                    if (grid != null)
                    {
                        grid.AddData(dtMaster);
                    }
                    else
                    {
                        GridState gsFee = GetControlValueContaining("gFeeStatus") as GridState;

                        if (gsFee != null)
                        {
                            gsFee.ClearData();
                            gsFee.Refresh(true);
                        }
                    }
                }
            }

            return lastResult;
        }

        /// <summary>
        /// Same shape as LoadConditionSubGrids, with the Fee suffix. The visible child columns are
        /// the description and the item status (width m_GridSpacing).
        /// </summary>
        public Result LoadFeeSubGrids(Object oGrid, DataTable dtMaster, DataTable dtChild)
        {
            Result lastResult = Result.Success;

            Grid grid = oGrid as Grid;

            if (dtMaster.Rows.Count > 0)
            {
                if (grid != null)
                {
                    grid.AddData(dtMaster);

                    if (dtChild.Rows.Count > 0)
                    {
                        GridSubColumnBind gsMasterDetail = new GridSubColumnBind();

                        grid.Columns.Add(gsMasterDetail);

                        gsMasterDetail.PrimaryColumn = "gcProcessStateKeyFee";

                        gsMasterDetail.HideAlways = true;

                        grid.SubDataSource = dtChild;

                        GridColumn gcKey = new GridColumn("gcKeyFee", "Number", "gcKeyFee");
                        gcKey.HideAlways = true;
                        gcKey.ZoomColumn = "gcKeyFee";
                        gcKey.DataType = DataType.Number;
                        gsMasterDetail.Columns.Add(gcKey);

                        GridColumn gcItemDescription = new GridColumn("gcItemDescriptionFee", "Description", "gcItemDescriptionFee");
                        gcItemDescription.Width = 700;
                        // This second assignment replaces the 700 set just above, leaving the
                        // description 400 pixels wide.
                        gcItemDescription.Width = System.Web.UI.WebControls.Unit.Parse("400px");
                        gsMasterDetail.Columns.Add(gcItemDescription);

                        GridColumn gcStatus = new GridColumn("gcItemStatusFee", "Status", "gcItemStatusFee");
                        gcStatus.Width = m_GridSpacing;
                        gsMasterDetail.Columns.Add(gcStatus);

                        GridColumn gsProcessStateKey = new GridColumn("gcProcessStateKeyFee", "gcProcessStateKeyFee", "gcProcessStateKeyFee");
                        gsProcessStateKey.HideAlways = true;
                        gsMasterDetail.Columns.Add(gsProcessStateKey);

                        gsMasterDetail.AddStyleColumn();
                    }

                    // Set color for row
                    foreach (DataRow item in dtChild.Rows)
                    {
                        // A fee child row is black for either "Successful" or "Passed", and red
                        // otherwise.
                        grid.SetRowForeground(item, (item["gcStatusFee"].ToString() == "Successful" || item["gcStatusFee"].ToString() == "Passed" ? Color.Black : Color.Red));
                    }
                }
                else
                {
                    GridState gsFee = oGrid as GridState;

                    if (gsFee != null)
                    {
                        gsFee.AddData(dtMaster);
                        gsFee.SubDataSource = dtChild;
                        gsFee.Refresh(true);

                        foreach (DataRow item in dtChild.Rows)
                        {
                            gsFee.SetRowForeground(item, (item["gcStatusFee"].ToString() == "Successful" || item["gcStatusFee"].ToString() == "Passed" ? Color.Black : Color.Red));
                        }
                    }
                }
            }
            return lastResult;
        }

        /// <summary>
        /// Review rows carry more columns than the others. Master rows copy twelve values,
        /// including the item type needed when an item is edited from this screen. Child rows copy
        /// all fourteen, including series number and partial flag, and their due date goes through
        /// IsMinDate. The hide, bind and clear branches match LoadConditionStatusGrid, using the
        /// grevStatus grid.
        /// </summary>
        public Result LoadReviewStatusGrid(DataTable dtStatus, bool bShowGrid)
        {
            Result lastResult = Result.Success;

            DataTable dtMaster = new DataTable();
            DataTable dtChild = new DataTable();

            lastResult += InitializeDatatable(ref dtMaster, ref dtChild, "Review");

            DataRow[] drResults = dtStatus.Select("gcType = 'Review' and gcTitle = 'Y'", "gcStatus, gcItemDescription DESC");

            if (drResults.Length > 0)
            {
                foreach (DataRow item in drResults)
                {
                    // gcStatus will allow the subgrid check to add account to grid color
                    dtMaster.Rows.Add(new object[] { item[0], item[1], item[2], item[3], item[4], item[5], item[6], item[7], item[8], item[9], item[10], item[11] });
                }
            }

            // Review children are ordered by gcKey descending, so the highest key comes first
            // within each master row.
            drResults = dtStatus.Select("gcType = 'Review' and gcTitle = 'N'", "gcKey DESC");

            if (drResults.Length > 0)
            {
                foreach (DataRow item in drResults)
                {
                    dtChild.Rows.Add(new object[] { item[0], item[1], item[2], item[3], item[4], item[5], item[6], item[7], item[8], IsMinDate(item[9].ToString()), item[10], item[11], item[12], item[13] });
                }
            }

            Grid grid = FindControl("grevStatus") as Grid;

            if (grid != null && !bShowGrid)
            {
                GroupBox gbxStaus = FindControl("gbStatus") as GroupBox;

                if (gbxStaus != null)
                    gbxStaus.Controls.Remove(grid);
            }
            else
            {
                if (dtMaster.Rows.Count > 0 && bShowGrid != false)
                {
                    object objGrid = null;

                    GridState gsReview = null;

                    if (grid != null)
                    {
                        SetGridTop(grid);
                        gsReview = grid.State as GridState;
                        objGrid = grid;
                    }
                    else
                    {
                        gsReview = GetControlValueContaining("grevStatus") as GridState;
                        objGrid = gsReview;
                    }

                    if (objGrid != null)
                    {
                        lastResult += LoadReviewSubGrids(objGrid, dtMaster, dtChild);

                        // Change item color to red
                        for (Int32 i = 0; i < dtMaster.Rows.Count; i++)
                        {
                            string cellItemValue = dtMaster.Rows[i].ItemArray[7].ToString();
                            string IsAllReviewsSuccessful = dtMaster.Rows[i].ItemArray[0].ToString();

                            if (IsAllReviewsSuccessful != "Passed")
                            {
                                // Master status for reviews is painted in gcStatusR, the overall
                                // status column.
                                gsReview.SetCellForeground(cellItemValue, "gcStatusR", Color.Red);
                            }
                            else
                            {
                                gsReview.SetCellForeground(cellItemValue, "gcStatusR", Color.Black);
                            }
                        }

                        gsReview.Refresh(true);
                    }
                }
                else if (bShowGrid)
                {
                    if (grid != null)
                    {
                        grid.AddData(dtMaster);
                    }
                    else
                    {
                        GridState gsRev = GetControlValueContaining("grevStatus") as GridState;

                        if (gsRev != null)
                        {
                            gsRev.ClearData();
                            gsRev.Refresh(true);
                        }
                    }
                }
            }

            return lastResult;
        }

        /// <summary>
        /// Builds the review sub grid. The key column stays visible (width 55) and is the zoom
        /// cell: it opens CaseReviewViewerApplet for gcKeyR and names ZoomReviewDelegate as the
        /// callback. A red base foreground is set, and child rows turn black for "Successful" or
        /// "Passed".
        /// </summary>
        public Result LoadReviewSubGrids(Object oGrid, DataTable dtMaster, DataTable dtChild)
        {
            Result lastResult = Result.Success;

            Grid grid = oGrid as Grid;

            if (dtMaster.Rows.Count > 0)
            {
                if (grid != null)
                {
                    grid.AddData(dtMaster);
                    grid.ForeColor = Color.Red;

                    if (dtChild.Rows.Count > 0)
                    {
                        GridSubColumnBind gsMasterDetail = new GridSubColumnBind();

                        grid.Columns.Add(gsMasterDetail);

                        gsMasterDetail.PrimaryColumn = "gcProcessStateKeyR";

                        grid.SubDataSource = dtChild;

                        GridColumn gcKey = new GridColumn("gcKeyR", "Number", "gcKeyR");
                        gcKey.ZoomColumn = "gcKeyR";
                        gcKey.ZoomDelegate = "ZoomReviewDelegate";
                        gcKey.Zoom = "Welririx.CDR.CodeEnforcement.CaseReviewViewerApplet";
                        gcKey.DataType = DataType.Number;
                        gcKey.Width = 55;
                        gsMasterDetail.Columns.Add(gcKey);

                        GridColumn gcItemType = new GridColumn("gcItemTypeR", "Type", "gcItemTypeR");
                        gcItemType.Width = 100;
                        gsMasterDetail.Columns.Add(gcItemType);

                        GridColumn gcSeriesNum = new GridColumn("gcSeriesNumR", "#", "gcSeriesNumR");
                        gcSeriesNum.Width = 30;
                        gsMasterDetail.Columns.Add(gcSeriesNum);

                        GridColumn gcItemDescription = new GridColumn("gcItemDescriptionR", "Description", "gcItemDescriptionR");
                        gcItemDescription.Width = 270;
                        gcItemDescription.UseHTMLEditor = true;
                        gsMasterDetail.Columns.Add(gcItemDescription);

                        GridColumn gcAssignedTo = new GridColumn("gcAssignedToR", "Assigned To", "gcAssignedToR");
                        gcAssignedTo.Width = 100;
                        gsMasterDetail.Columns.Add(gcAssignedTo);

                        GridColumn gcDueDate = new GridColumn("gcDueDateR", "Due Date", "gcDueDateR");
                        gsMasterDetail.Columns.Add(gcDueDate);

                        GridColumn gcStatus = new GridColumn("gcItemStatusR", "Status", "gcItemStatusR");
                        gcStatus.Width = 100;
                        gsMasterDetail.Columns.Add(gcStatus);

                        GridColumn gsProcessStateKey = new GridColumn("gcProcessStateKeyR", "gcProcessStateKeyR", "gcProcessStateKeyR");
                        gsProcessStateKey.HideAlways = true;
                        gsMasterDetail.Columns.Add(gsProcessStateKey);

                        gsMasterDetail.AddStyleColumn();
                    }

                    // Set color for row
                    foreach (DataRow item in dtChild.Rows)
                    {
                        grid.SetRowForeground(item, (item["gcStatusR"].ToString() == "Successful" || item["gcStatusR"].ToString() == "Passed" ? Color.Black : Color.Red));
                    }
                }
                else
                {
                    GridState gsRev = oGrid as GridState;

                    if (gsRev != null)
                    {
                        gsRev.AddData(dtMaster);
                        gsRev.SubDataSource = dtChild;
                        gsRev.Refresh(true);

                        foreach (DataRow item in dtChild.Rows)
                        {
                            gsRev.SetRowForeground(item, (item["gcStatusR"].ToString() == "Successful" || item["gcStatusR"].ToString() == "Passed" ? Color.Black : Color.Red));
                        }
                    }
                }
            }
            return lastResult;
        }

        /// <summary>
        /// Named in the review key column's ZoomDelegate, so this method's name must stay in step
        /// with that string. It redraws only the review grid when the process state is unchanged.
        /// </summary>
        public Result ZoomReviewDelegate()
        {
            // We need to refresh the whole form to get rid of the errors being thrown by the grid
            // since we dont really know what the error is.
            // Reload the page and show the applicaiton status
            return ReloadFormAfterZoom(CaseGridFlags.Reviews);
        }

        /// <summary>
        /// Mirrors LoadReviewStatusGrid for 'Inspection' rows and the gInspStatus grid. Master rows
        /// are ordered by status, then by description descending. Children are ordered by gcKey
        /// descending, with their due date passed through IsMinDate. The overall status is painted
        /// in gcStatusI.
        /// </summary>
        public Result LoadInspectionStatusGrid(DataTable dtStatus, bool bShowGrid)
        {
            Result lastResult = Result.Success;

            DataTable dtMaster = new DataTable();
            DataTable dtChild = new DataTable();

            lastResult += InitializeDatatable(ref dtMaster, ref dtChild, "Inspection");

            DataRow[] drResults = dtStatus.Select("gcType = 'Inspection' and gcTitle = 'Y'", "gcStatus, gcItemDescription DESC");

            if (drResults.Length > 0)
            {
                foreach (DataRow item in drResults)
                {
                    // gcStatus will allow the subgrid check to add account to grid color
                    dtMaster.Rows.Add(new object[] { item[0], item[1], item[2], item[3], item[4], item[5], item[6], item[7], item[8], item[9], item[10], item[11] });
                }
            }

            drResults = dtStatus.Select("gcType = 'Inspection' and gcTitle = 'N'", "gcKey DESC");

            if (drResults.Length > 0)
            {
                foreach (DataRow item in drResults)
                {
                    dtChild.Rows.Add(new object[] { item[0], item[1], item[2], item[3], item[4], item[5], item[6], item[7], item[8], IsMinDate(item[9].ToString()), item[10], item[11], item[12], item[13] });
                }
            }

            Grid grid = FindControl("gInspStatus") as Grid;

            if (grid != null && !bShowGrid)
            {
                GroupBox gbxStaus = FindControl("gbStatus") as GroupBox;

                if (gbxStaus != null)
                    gbxStaus.Controls.Remove(grid);
            }
            else
            {
                if (dtMaster.Rows.Count > 0 && bShowGrid != false)
                {
                    object objGrid = null;

                    GridState gsInsp = null;

                    if (grid != null)
                    {
                        SetGridTop(grid);
                        gsInsp = grid.State as GridState;
                        objGrid = grid;
                    }
                    else
                    {
                        gsInsp = GetControlValueContaining("gInspStatus") as GridState;
                        objGrid = gsInsp;
                    }

                    if (objGrid != null)
                    {
                        lastResult += LoadInspectionsSubGrids(objGrid, dtMaster, dtChild);

                        // Change item color to red
                        for (Int32 i = 0; i < dtMaster.Rows.Count; i++)
                        {
                            string cellItemValue = dtMaster.Rows[i].ItemArray[7].ToString();
                            string IsAllPassed = dtMaster.Rows[i].ItemArray[0].ToString();

                            if (IsAllPassed != "Passed")
                            {           
                                gsInsp.SetCellForeground(cellItemValue, "gcStatusI", Color.Red);
                            }
                            else
                            {            
                                gsInsp.SetCellForeground(cellItemValue, "gcStatusI", Color.Black);
                            }
                        }

                        gsInsp.Refresh(true);
                    }
                }
                else if (bShowGrid)
                {
                    if (grid != null)
                    {
                        grid.AddData(dtMaster);
                    }
                    else
                    {
                        GridState gsIns = GetControlValueContaining("gInspStatus") as GridState;

                        if (gsIns != null)
                        {
                            gsIns.ClearData();
                            gsIns.Refresh(true);
                        }
                    }
                }
            }

            return lastResult;
        }

        public Result LoadInspectionsSubGrids(Object oGrid, DataTable dtMaster, DataTable dtChild)
        {
            Result lastResult = Result.Success;

            Grid grid = oGrid as Grid;

            if (dtMaster.Rows.Count > 0)
            {
                if (grid != null)
                {
                    grid.AddData(dtMaster);

                    if (dtChild.Rows.Count > 0)
                    {
                        GridSubColumnBind gsMasterDetail = new GridSubColumnBind();

                        grid.Columns.Add(gsMasterDetail);

                        gsMasterDetail.PrimaryColumn = "gcProcessStateKeyI";

                        grid.SubDataSource = dtChild;

                        GridColumn gcKey = new GridColumn("gcKeyI", "Number", "gcKeyI");
                        gcKey.ZoomColumn = "gcKeyI";
                        gcKey.ZoomDelegate = "ZoomInspectionDelegate";
                        gcKey.Zoom = "Welririx.CDR.CodeEnforcement.CaseInspectionViewerApplet";
                        gcKey.DataType = DataType.Number;
                        gcKey.Width = 55;
                        gsMasterDetail.Columns.Add(gcKey);

                        GridColumn gcItemType = new GridColumn("gcItemTypeI", "Type", "gcItemTypeI");
                        gcItemType.Width = 100;
                        gsMasterDetail.Columns.Add(gcItemType);

                        GridColumn gcSeriesNum = new GridColumn("gcSeriesNumI", "#", "gcSeriesNumI");
                        gcSeriesNum.Width = 30;
                        gsMasterDetail.Columns.Add(gcSeriesNum);

                        GridColumn gcItemDescription = new GridColumn("gcItemDescriptionI", "Description", "gcItemDescriptionI");
                        gcItemDescription.Width = 220;
                        gcItemDescription.UseHTMLEditor = true;
                        gsMasterDetail.Columns.Add(gcItemDescription);                      

                        GridColumn gcAssignedTo = new GridColumn("gcAssignedToI", "Assigned To", "gcAssignedToI");
                        gcAssignedTo.Width = 100;
                        gsMasterDetail.Columns.Add(gcAssignedTo);

                        GridColumn gcDueDate = new GridColumn("gcDueDateI", "Scheduled", "gcDueDateI");
                        gsMasterDetail.Columns.Add(gcDueDate);

                        // Only the child table built by InitializeDatatable has the gcIsPartial
                        // column, which the inspection rows fill from column 13.
                        GridColumn gcIsPartialI = new GridColumn("gcIsPartialI", "Partial", "gcIsPartialI");
                        gcIsPartialI.Width = 50;
                        gsMasterDetail.Columns.Add(gcIsPartialI);

                        GridColumn gcStatus = new GridColumn("gcItemStatusI", "Status", "gcItemStatusI");
                        gcStatus.Width = 100;
                        gsMasterDetail.Columns.Add(gcStatus);

                        GridColumn gsProcessStateKey = new GridColumn("gcProcessStateKeyI", "gcProcessStateKeyI", "gcProcessStateKeyI");
                        gsProcessStateKey.HideAlways = true;
                        gsMasterDetail.Columns.Add(gsProcessStateKey);

                        gsMasterDetail.AddStyleColumn();
                    }

                    // Set color for row
                    foreach (DataRow item in dtChild.Rows)
                    {
                        grid.SetRowForeground(item, (item["gcStatusI"].ToString() == "Successful" || item["gcStatusI"].ToString() == "Passed" ? Color.Black : Color.Red));
                    }
                }
                else
                {
                    GridState gsIn = oGrid as GridState;

                    if (gsIn != null)
                    {
                        gsIn.AddData(dtMaster);
                        gsIn.SubDataSource = dtChild;
                        gsIn.Refresh(true);

                        foreach (DataRow item in dtChild.Rows)
                        {
                            gsIn.SetRowForeground(item, (item["gcStatusI"].ToString() == "Successful" || item["gcStatusI"].ToString() == "Passed" ? Color.Black : Color.Red));
                        }
                    }
                }
            }
            return lastResult;
        }

        /// <summary>
        /// Named in the inspection key column's ZoomDelegate. It redraws only the inspection grid
        /// when the process state is unchanged.
        /// </summary>
        public Result ZoomInspectionDelegate()
        {
            // We need to refresh the whole form to get rid of the errors being thrown by the grid
            // since we dont really know what the error is.
            // Reload the page and show the applicaiton status
            return ReloadFormAfterZoom(CaseGridFlags.Inspections);
        }

        /// <summary>
        /// Child rows copy twelve values, so gcSeriesNumH and gcIsPartialH stay DBNull. Master rows
        /// are ordered by status, then by description ascending, and children by gcKey descending.
        /// Unlike the condition, fee, review and inspection loaders, no branch clears the grid when
        /// bShowGrid is true but there are no master rows, so a GridState keeps its earlier rows.
        /// </summary>
        public Result LoadHearingStatusGrid(DataTable dtStatus, bool bShowGrid)
        {
            Result lastResult = Result.Success;

            DataTable dtMaster = new DataTable();
            DataTable dtChild = new DataTable();

            lastResult += InitializeDatatable(ref dtMaster, ref dtChild, "Hearing");

            DataRow[] drResults = dtStatus.Select("gcType = 'Hearing' and gcTitle = 'Y'", "gcStatus, gcItemDescription");

            if (drResults.Length > 0)
            {
                foreach (DataRow item in drResults)
                {
                    // gcStatus will allow the subgrid check to add account to grid color
                    dtMaster.Rows.Add(new object[] { item[0], item[1], item[2], item[3], item[4], item[5], item[6], item[7], item[8], item[9], item[10], item[11] });
                }
            }

            drResults = dtStatus.Select("gcType = 'Hearing' and gcTitle = 'N'", "gcKey DESC");

            if (drResults.Length > 0)
            {
                foreach (DataRow item in drResults)
                {
                    dtChild.Rows.Add(new object[] { item[0], item[1], item[2], item[3], item[4], item[5], item[6], item[7], item[8], IsMinDate(item[9].ToString()), item[10], item[11] });
                }
            }

            Grid grid = FindControl("gHearingStatus") as Grid;

            if (grid != null && !bShowGrid)
            {
                GroupBox gbxStaus = FindControl("gbStatus") as GroupBox;

                if (gbxStaus != null)
                    gbxStaus.Controls.Remove(grid);
            }
            else
            {
                // The row-count and visibility tests are nested here instead of combined, which
                // leaves the empty-but-shown case with no action.
                if (dtMaster.Rows.Count > 0)
                {
                    if (bShowGrid)
                    {
                        object objGrid = null;

                        GridState gsHearingStatus = null;

                        if (grid != null)
                        {
                            SetGridTop(grid);
                            gsHearingStatus = grid.State as GridState;
                            objGrid = grid;
                        }
                        else
                        {
                            gsHearingStatus = GetControlValueContaining("gHearingStatus") as GridState;
                            objGrid = gsHearingStatus;
                        }

                        if (objGrid != null)
                        {
                            lastResult += LoadHearingsSubGrids(objGrid, dtMaster, dtChild);

                            // Change item color to red
                            for (Int32 i = 0; i < dtMaster.Rows.Count; i++)
                            {
                                string cellItemValue = dtMaster.Rows[i].ItemArray[7].ToString();
                                string IsAllPassed = dtMaster.Rows[i].ItemArray[0].ToString();

                                if (IsAllPassed != "Passed")
                                {
                                    gsHearingStatus.SetCellForeground(cellItemValue, "gcStatusH", Color.Red);
                                }
                                else
                                {
                                    gsHearingStatus.SetCellForeground(cellItemValue, "gcStatusH", Color.Black);
                                }
                            }

                            gsHearingStatus.Refresh(true);
                        }
                    }
                }
            }

            return lastResult;
        }

        public Result LoadHearingsSubGrids(Object oGrid, DataTable dtMaster, DataTable dtChild)
        {
            Result lastResult = Result.Success;

            Grid grid = oGrid as Grid;

            if (dtMaster.Rows.Count > 0)
            {
                if (grid != null)
                {
                    grid.AddData(dtMaster);

                    if (dtChild.Rows.Count > 0)
                    {
                        GridSubColumnBind gsMasterDetail = new GridSubColumnBind();

                        grid.Columns.Add(gsMasterDetail);

                        gsMasterDetail.PrimaryColumn = "gcProcessStateKeyH";

                        grid.SubDataSource = dtChild;

                        GridColumn gcKey = new GridColumn("gcKeyH", "Number", "gcKeyH");
                        gcKey.ZoomColumn = "gcKeyH";
                        gcKey.ZoomDelegate = "ZoomHearingDelegate";
                        gcKey.Zoom = "Welririx.CDR.CodeEnforcement.HearingInfoViewerApplet";
                        gcKey.DataType = DataType.Number;
                        gcKey.Width = 100;
                        gsMasterDetail.Columns.Add(gcKey);

                        GridColumn gcItemType = new GridColumn("gcItemTypeH", "Type", "gcItemTypeH");
                        gcItemType.Width = 100;
                        gsMasterDetail.Columns.Add(gcItemType);

                        GridColumn gcItemDescription = new GridColumn("gcItemDescriptionH", "Description", "gcItemDescriptionH");
                        gcItemDescription.Width = 300;
                        gcItemDescription.UseHTMLEditor = true;
                        gsMasterDetail.Columns.Add(gcItemDescription);

                        // Despite the variable name, this column binds gcDueDateH and is titled
                        // "Scheduled On".
                        GridColumn gcAssignedTo = new GridColumn("gcDueDateH", "Scheduled On", "gcDueDateH");
                        gsMasterDetail.Columns.Add(gcAssignedTo);

                        GridColumn gcStatus = new GridColumn("gcItemStatusH", "Status", "gcItemStatusH");
                        gcStatus.Width = 175;
                        gsMasterDetail.Columns.Add(gcStatus);

                        GridColumn gsProcessStateKey = new GridColumn("gcProcessStateKeyH", "gcProcessStateKeyH", "gcProcessStateKeyH");
                        gsProcessStateKey.HideAlways = true;
                        gsMasterDetail.Columns.Add(gsProcessStateKey);

                        gsMasterDetail.AddStyleColumn();
                    }

                    // Set color for row
                    foreach (DataRow item in dtChild.Rows)
                    {
                        // A hearing child row is black only for "Successful"; "Passed" and any
                        // other value paint it red.
                        grid.SetRowForeground(item, (item["gcStatusH"].ToString() == "Successful" ? Color.Black : Color.Red));
                    }
                }
                else
                {
                    GridState gsHearing = oGrid as GridState;

                    if (gsHearing != null)
                    {
                        gsHearing.AddData(dtMaster);
                        gsHearing.SubDataSource = dtChild;
                        gsHearing.Refresh(true);

                        foreach (DataRow item in dtChild.Rows)
                        {
                            gsHearing.SetRowForeground(item, (item["gcStatusH"].ToString() == "Successful" ? Color.Black : Color.Red));
                        }
                    }
                }
            }
            return lastResult;
        }

        /// <summary>
        /// Named in the hearing key column's ZoomDelegate. It redraws only the hearing grid when
        /// the process state is unchanged.
        /// </summary>
        public Result ZoomHearingDelegate()
        {
            // We need to refresh the whole form to get rid of the errors being thrown by the grid
            // since we dont really know what the error is.
            // Reload the page and show the applicaiton status
            return ReloadFormAfterZoom(CaseGridFlags.Hearings);
        }

        /// <summary>
        /// Gathers rows whose gcType (column 4) is "Formula", whatever their title, into one flat
        /// master table with no children. The hide, bind and clear branches follow
        /// LoadConditionStatusGrid, using gMiscStatus.
        /// </summary>
        public Result LoadMiscellaneousStatusGrid(DataTable dtStatus, bool bShowGrid)
        {
            Result lastResult = Result.Success;

            DataTable dtMaster = new DataTable();
            DataTable dtChild = new DataTable();

            lastResult += InitializeDatatable(ref dtMaster, ref dtChild, "Miscellaneous");

            // Load the grid data
            foreach (DataRow item in dtStatus.Rows)
            {
                if (item[4].ToString() == "Formula")
                {
                    // Item status is copied into the first column. DP description, assigned to and
                    // due date are written as empty strings, and twelve values fill the twelve
                    // columns.
                    dtMaster.Rows.Add(new object[] { item[3], item[1], item[2], item[3], item[4], item[5], "", item[7], "", "", item[10], item[11] });
                }
            }

            Grid grid = FindControl("gMiscStatus") as Grid;

            if (grid != null && !bShowGrid)
            {
                GroupBox gbxStaus = FindControl("gbStatus") as GroupBox;

                if (gbxStaus != null)
                    gbxStaus.Controls.Remove(grid);
            }
            else
            {
                if (dtMaster.Rows.Count > 0 && bShowGrid != false)
                {
                    if (grid != null)
                    {
                        SetGridTop(grid);
                        grid.AddData(dtMaster);

                        for (Int32 i = 0; i < dtMaster.Rows.Count; i++)
                        {
                            // A row is painted red when its item status (column 3) contains
                            // "Pending" anywhere, and black otherwise. The painted cell is found
                            // by process state key (column 7).
                            if (dtMaster.Rows[i].ItemArray[3].ToString().IndexOf("Pending") != -1)
                            {
                                grid.State.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcItemStatusM", Color.Red);
                            }
                            else
                            {
                                grid.State.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcItemStatusM", Color.Black);
                            }
                        }
                    }
                    else
                    {
                        // On the GridState path, rows are added and the grid is refreshed without
                        // any red/black coloring.
                        GridState gsBanner = GetControlValueContaining("gMiscStatus") as GridState;

                        if (gsBanner != null)
                        {
                            gsBanner.AddData(dtMaster);
                            gsBanner.Refresh(true);
                        }
                    }
                }           
                else if (bShowGrid)
                {
                    if (grid != null)
                    {
                        grid.AddData(dtMaster);
                    }
                    else
                    {
                        GridState gsMisc = GetControlValueContaining("gMiscStatus") as GridState;

                        if (gsMisc != null)
                        {
                            gsMisc.ClearData();
                            gsMisc.Refresh(true);
                        }
                    }
                }
            }

            return lastResult;
        }

        /// <summary>
        /// Stores the new checkbox value, then swaps the uccStatusGrids view again.
        /// InitialLoad(string) fills that same view using this flag.
        /// </summary>
        public Result OnShowAllChecked()
        {
            Result lastResult = Result.Success;

            ShowAllFlag = (bool)GetControlValue("cbShowAll");

            lastResult += SwapView("uccStatusGrids", PagePath + "/CaseStatusGrids.ascx");

            return lastResult;
        }
        
        /// <summary>
        /// Opens CaseViewerApplet for the current case key. A missing case component or a key of 1
        /// or less does nothing and returns Success.
        /// </summary>
        public Result OnCaseNumberZoom()
        {
            Result    lastResult = Result.Success;

            ICase objAppl = CompList.GetByID(m_Case) as ICase;

            if (objAppl != null && objAppl.CaseKey > 1)
            {
                lastResult = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseViewerApplet", null, new object[] { objAppl.CaseKey });
            }

            return lastResult;
        }

        /// <summary>
        /// Decides which grids appear and saves the answer under m_ShowGrid. Required fields start
        /// visible and every other kind starts hidden. If the current milestone is not valid, only
        /// the miscellaneous grid is added. Otherwise the checks configured for the case's process
        /// state are loaded, and each effective check turns on its grid kind. Ineffective checks
        /// and unlisted types change nothing.
        /// </summary>
        private Result ShowGrids(ICase oCase)
        {
            Result lastResult = Result.Success;

            ShowCaseGrid sc;

            sc.Conditions = false;
            sc.Fees = false;
            sc.Inspections = false;
            sc.Miscellaneous = false;
            sc.OpenCases = false;
            sc.RequiredFields = true;
            sc.Reviews = false;
            sc.Hearings = false;

            if (!oCase.IsCurrentMilestoneValid())
            {
                sc.Miscellaneous = true;
            }
            else
            {
                // If the created component is not an IProcessStateStatusCheckCollection, the
                // default flags stand and Success is returned.
                IProcessStateStatusCheckCollection ssCheckCol = Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ProcessStateStatusCheckCollection", null, CurrentUser) as IProcessStateStatusCheckCollection;

                if (ssCheckCol != null)
                {
                    ssCheckCol.ProcessState = oCase.ProcessState.ProcessStateKey;

                    lastResult = ssCheckCol.Load();

                    // A failed load or NoDataFound leaves the defaults in place. The load result
                    // is still returned to the caller.
                    if (lastResult.IsSuccess && lastResult != Result.NoDataFound)
                    {
                        foreach (IProcessStateStatusCheck ssCheck in ssCheckCol)
                        {
                            if (ssCheck.IsEffective)
                            {
                                switch (ssCheck.CheckType)
                                {
                                    case CodeEnforcementProcessStateCheckType.OpenCase:
                                        sc.OpenCases = true;
                                        break;
                                    // Comprehensive and Standard checks both show the conditions
                                    // grid.
                                    case CodeEnforcementProcessStateCheckType.Comprehensive:
                                    case CodeEnforcementProcessStateCheckType.Standard:
                                        sc.Conditions = true;
                                        break;
                                    case CodeEnforcementProcessStateCheckType.Fee:
                                        sc.Fees = true;
                                        break;
                                    case CodeEnforcementProcessStateCheckType.Inspection:
                                        sc.Inspections = true;
                                        break;
                                    case CodeEnforcementProcessStateCheckType.Review:
                                        sc.Reviews = true;
                                        break;
                                    case CodeEnforcementProcessStateCheckType.Hearing:
                                        sc.Hearings = true;
                                        break;
                                    case CodeEnforcementProcessStateCheckType.Formula:
                                        // A formula check shows the miscellaneous grid only when
                                        // its handler key is greater than 1; a handler key of 1 or
                                        // 0 leaves that grid hidden.
                                        if (ssCheck.CheckFormula.HandlerKey > 1)
                                        {
                                            sc.Miscellaneous = true;
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            // Saved whatever the load outcome, so LoadGridWithStyle always finds a ShowCaseGrid
            // once this method has run.
            SaveStateValue(m_ShowGrid, sc);

            return lastResult;
        }

        /// <summary>
        /// Asks the case for one combined status table and hands it to LoadGridWithStyle. If the
        /// case component is missing, nothing loads and Success is returned. If CheckCaseStatus
        /// yields a null table, its result is returned. Otherwise the loaders' result replaces
        /// CheckCaseStatus's result.
        /// </summary>
        private Result LoadStatusGrid(bool bShowAll, CaseGridFlags flags)
        {
            Result lastResult = Result.Success;

            ICase objAppl = CompList.GetByID(m_Case) as ICase;

            if (objAppl != null)
            {
                DataTable dtStatus = new DataTable();

                // dtStatus is filled through the out parameter, replacing the empty table created
                // above; the show-all flag and the status-code list pass straight through.
                lastResult = objAppl.CheckCaseStatus(bShowAll, out dtStatus, GetStatusCheckStatusCodes(objAppl));

                if (dtStatus != null)
                {
                    lastResult = LoadGridWithStyle(dtStatus, true, flags);
                }
            }

            return lastResult;
        }

        /// <summary>
        /// Runs the loaders in a fixed order: reviews, inspections, hearings, fees, conditions,
        /// open cases, required fields, miscellaneous. This is also their vertical order, because
        /// each shown Grid takes the next GridTop slot. With All, each result overwrites the last,
        /// so the miscellaneous loader's result is the one returned.
        /// </summary>
        private Result LoadGridWithStyle(System.Data.DataTable dtStatus, bool bColorTitleBackGround, CaseGridFlags flags)
        {
            Result lastResult = Result.Success;

            // ShowGrids must have saved flags in this state before this runs; otherwise the
            // unboxing cast of the missing value throws.
            ShowCaseGrid showGrid = (ShowCaseGrid)GetStateValue(m_ShowGrid);

            if (flags == CaseGridFlags.Reviews || flags == CaseGridFlags.All)
            {
                lastResult = LoadReviewStatusGrid(dtStatus, showGrid.Reviews);
            }

            if (flags == CaseGridFlags.Inspections || flags == CaseGridFlags.All)
            {
                lastResult = LoadInspectionStatusGrid(dtStatus, showGrid.Inspections);
            }

            if (flags == CaseGridFlags.Hearings || flags == CaseGridFlags.All)
            {
                lastResult = LoadHearingStatusGrid(dtStatus, showGrid.Hearings);
            }

            if (flags == CaseGridFlags.Fees || flags == CaseGridFlags.All)
            {
                lastResult = LoadFeeStatusGrid(dtStatus, showGrid.Fees);
            }

            if (flags == CaseGridFlags.Conditions || flags == CaseGridFlags.All)
            {
                lastResult = LoadConditionStatusGrid(dtStatus, showGrid.Conditions);
            }

            if (flags == CaseGridFlags.OpenCases || flags == CaseGridFlags.All)
            {
                lastResult = LoadOpenCaseStatusGrid(dtStatus, showGrid.OpenCases);
            }

            if (flags == CaseGridFlags.RequiredFields || flags == CaseGridFlags.All)
            {
                lastResult = LoadRequiredFieldsStatusGrid(dtStatus);
            }

            if (flags == CaseGridFlags.Miscellaneous || flags == CaseGridFlags.All)
            {
                lastResult = LoadMiscellaneousStatusGrid(dtStatus, showGrid.Miscellaneous);
            }

            return lastResult;
        }
    
        /// <summary>
        /// Builds the master schema (12 columns) and the child schema (14 columns), each name
        /// suffixed by a short code for StatusType; for example "Fee" gives gcStatusFee through
        /// gcProcessStateKeyFee. Loaders copy status rows by position, so this column order must
        /// match CheckCaseStatus's table, while grid columns bind by these suffixed names. An
        /// unrecognized StatusType leaves the suffix empty, giving plain names such as gcStatus.
        /// The tables passed in are replaced, and Success is always returned.
        /// </summary>
        public Result InitializeDatatable(ref DataTable dtMaster, ref DataTable dtChild, string StatusType)
        {
            // Status check information for a grid, very loose binding.
            // Please note the order that the columns are added and the names of the grids.
            // The first column "gcStatusXX" determines if the status check really passed,
            // while "gcItemStatusXX" is just an indicator as to if it passed or not.
            // Find the Milestone name, used to name the columns
            string strMilestoneName = "";
            switch (StatusType)
            {
                case "Review":
                    strMilestoneName = "R";
                    break;
                case "Inspection":
                    strMilestoneName = "I";
                    break;
                case "Hearing":
                    strMilestoneName = "H";
                    break;
                case "Fee":
                    strMilestoneName = "Fee";
                    break;
                case "Condition":
                    strMilestoneName = "C";
                    break;
                case "Open Case":
                    strMilestoneName = "OC";
                    break;
                case "Required":
                    strMilestoneName = "RF";
                    break;
                case "Miscellaneous":
                    strMilestoneName = "M";
                    break;           
            }

            Result lastResult = Result.Success;

            DataTable dtMasterTmp = new DataTable();
            DataTable dtChildTmp = new DataTable();

            // Data table for master, this data is static, don't change names or order
            dtMasterTmp.Columns.Add("gcStatus" + strMilestoneName, typeof(string));          // IsAllReviewsSuccessful - Passed, Pending
            dtMasterTmp.Columns.Add("gcTitle" + strMilestoneName, typeof(string));           // IsReviewTitle = Y || N
            dtMasterTmp.Columns.Add("gcItemDescription" + strMilestoneName, typeof(string)); // ReviewDescription - Partical Fence, MilestoneName - Review
            dtMasterTmp.Columns.Add("gcItemStatus" + strMilestoneName, typeof(string));      // ReviewStatus - Requested
            dtMasterTmp.Columns.Add("gcType" + strMilestoneName, typeof(string));            // ReviewType - Building, MilestoneName - Review
            dtMasterTmp.Columns.Add("gcKey" + strMilestoneName, typeof(int));                // ReviewKey
            dtMasterTmp.Columns.Add("gcDPDesc" + strMilestoneName, typeof(string));          // DP DESCRIPTION
            dtMasterTmp.Columns.Add("gcProcessStateKey" + strMilestoneName, typeof(int));
        
            dtMasterTmp.Columns.Add("gcAssignedTo" + strMilestoneName, typeof(string));      // AssignedTo;
            dtMasterTmp.Columns.Add("gcDueDate" + strMilestoneName, typeof(string));         // DueDate

            dtMasterTmp.Columns.Add("gcSop" + strMilestoneName, typeof(string));            // Show on portal services

            dtMasterTmp.Columns.Add("gcItemType" + strMilestoneName, typeof(string));           // Item code is needed when a user edits an item from the check status screen.

            // The caller receives a copy with this schema in place of whatever table it passed in.
            dtMaster = dtMasterTmp.Copy();

            dtChildTmp.Columns.Add("gcStatus" + strMilestoneName, typeof(string));          // IsAllReviewsSuccessful - Passed, Pending
            dtChildTmp.Columns.Add("gcTitle" + strMilestoneName, typeof(string));           // IsReviewTitle = Y || N
            dtChildTmp.Columns.Add("gcItemDescription" + strMilestoneName, typeof(string)); // ReviewDescription - Partical Fence, MilestoneName - Review
            dtChildTmp.Columns.Add("gcItemStatus" + strMilestoneName, typeof(string));      // ReviewStatus - Requested
            dtChildTmp.Columns.Add("gcType" + strMilestoneName, typeof(string));            // ReviewType - Building, MilestoneName - Review
            dtChildTmp.Columns.Add("gcKey" + strMilestoneName, typeof(int));                // ReviewKey
            dtChildTmp.Columns.Add("gcDPDesc" + strMilestoneName, typeof(string));          // DP DESCRIPTION
            dtChildTmp.Columns.Add("gcProcessStateKey" + strMilestoneName, typeof(int));
        
            dtChildTmp.Columns.Add("gcAssignedTo" + strMilestoneName, typeof(string));      // AssignedTo;
            dtChildTmp.Columns.Add("gcDueDate" + strMilestoneName, typeof(string));         // DueDate

            dtChildTmp.Columns.Add("gcSop" + strMilestoneName, typeof(string));            // Show on portal services

            dtChildTmp.Columns.Add("gcItemType" + strMilestoneName, typeof(string));           // Item code is needed when a user edits an item from the check status screen.
 
            // Only the child table gets series number and partial columns; the review and
            // inspection sub grids bind them.
            dtChildTmp.Columns.Add("gcSeriesNum" + strMilestoneName, typeof(string));
            dtChildTmp.Columns.Add("gcIsPartial" + strMilestoneName, typeof(string));

            dtChild = dtChildTmp.Copy();

            return lastResult;
        }

        /// <summary>
        /// Returns the date text unchanged unless it is empty or appears inside the current
        /// culture's text for DateTime.MinValue, in which case it returns "". In en-US, MinValue
        /// prints as "1/1/0001 12:00:00 AM", so that exact text becomes "", and so does a fragment
        /// such as "1/1", because the test is substring containment. Callers pass
        /// item[9].ToString(), and DBNull converts to "", so null due dates also come back empty.
        /// </summary>
        private string IsMinDate(string date)
        {
            string returnValue = "";

            string minDate = System.DateTime.MinValue.ToString();
            int length = date.Length;

            if (length > 0 && minDate.IndexOf(date) == -1)
            {
                returnValue = date;
            }

            return returnValue;
        }

        /// <summary>
        /// Each call uses up one GridTop slot, so positioning a grid twice or skipping one shifts
        /// where later grids land. The number is written into the style without a unit.
        /// </summary>
        private void SetGridTop(Grid grid)
        {
            grid.Style["Top"] = GridTop.ToString();
        }

        /// <summary>
        /// Shared by the review, inspection and hearing zoom delegates. The case is cleared and
        /// reloaded with its collections under the same key. If the process state matches the
        /// snapshot taken at grid load, only the grid named by GridFlags is reloaded, using the
        /// stored show-all and visibility flags. Otherwise the view is swapped and the header
        /// controls are refilled. When the component is missing, or the load fails or finds no
        /// data, nothing is redrawn and the load result is returned.
        /// </summary>
        private Result ReloadFormAfterZoom(CaseGridFlags GridFlags)
        {
            // We need to refresh the whole form to get rid of the errors being thrown by the grid
            // since we dont really know what the error is.
            // Reload the page and show the applicaiton status
            Result result = Result.Success;

            Int32 caseKey = 1;
            ICase objAppl = CompList.GetByID(m_Case) as ICase;

            if (objAppl != null)
            {
                // The key is saved before Clear and set back afterward so LoadByKey reloads the
                // same case.
                caseKey = objAppl.CaseKey;
                objAppl.Clear();
                objAppl.ProcessCollectionsRecursively = true;
                objAppl.CaseKey = caseKey;
                result = objAppl.LoadByKey();

                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    int subMilestoneStatus = (int)GetStateValue(m_CurrentMilestone);

                    if (subMilestoneStatus == objAppl.ProcessState.ProcessStateKey)
                    {
                        result = LoadStatusGrid(ShowAllFlag, GridFlags);
                    }
                    else
                    {
                        // A changed process state can change which grids are visible, so the whole
                        // grid view is rebuilt instead of one grid being reloaded.
                        result += SwapView("uccStatusGrids", PagePath + "/CaseStatusGrids.ascx");

                        // The status code, process state code and comments are written from the
                        // freshly loaded case, so the header matches its new state.
                        SetControlValue(GetDecoratedName("ebStatus"), objAppl.CaseInfoStatus.Code);
                        SetControlValue(GetDecoratedName("ebProcessState"), objAppl.ProcessState.Code);
                        SetControlValue(GetDecoratedName("hcComments"), objAppl.ProcessState.Comments);
                    }
                }
            }
            return result;
        }
    }
}
