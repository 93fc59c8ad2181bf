/*
 * Opens a modal window for one case and deletes the links between that case's application and the
 * application groups the user selects in a grid. SetDefaultValues registers a case component under
 * the "Case" id. InitView saves the passed key in state as "ApplicationKey", loads the case and
 * opens the window. OnRemoveFromApplicationGroup reads that key back, reloads the case and deletes
 * one group link per selected row before closing the window, so InitView must run first.
 * GetMultipleGroupKeys turns the selected grid rows into group keys.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using System;

namespace Welririx.CDR.CodeEnforcement
{
    public class CaseRemoveFromGroupApplet : Welririx.UI.Web.ChildVisualApplet
    {
        /// <summary>
        /// Id under which the case component is added to CompList and fetched again in InitView and
        /// OnRemoveFromApplicationGroup.
        /// </summary>
        private const string m_Case = "Case";
        public CaseRemoveFromGroupApplet() { }

        protected override string PageUrl
        {
            get { return this.PagePath + "/CaseRemoveFromGroup.aspx"; }
        }

        protected string SessionPopupSource
        {
            // Prefixing the context's instance id gives each applet instance its own state entry;
            // CleanUpStateSettings clears it.
            get { return ((Context)VContext).InstanceId + "_SOURCE"; }
        }
        protected override void CleanUpStateSettings()
        {
            // Base cleanup runs first, then this applet's two entries are cleared, including the
            // stored case key.
            base.CleanUpStateSettings();
            ClearStateValue(SessionPopupSource);
            ClearStateValue("ApplicationKey");
        }

        /// <summary>
        /// Implement SetDefaultValues.
        /// Adds the case component to the component list.
        /// </summary>
        protected override Welririx.Core.Result SetDefaultValues()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            try
            {
                result = base.SetDefaultValues();

                // If NewComponent returns null, no case is registered, and InitView then finds
                // nothing under "Case" and opens no window.
                ICase comp = (ICase)ServerApplication.NewComponent(
                                                "Welririx.CDR.CodeEnforcement.Case",
                                                null,
                                                CurrentUser);
                if (comp != null)
                {
                    this.CompList.Add((IComponent)comp, m_Case);
                }
            }
            catch (Exception x)
            {
                // On an exception the error box is shown and the method returns whatever the base
                // call produced, or Success if that call itself threw.
                this.OpenErrorBox(x);
            }
            return result;
        }

        /// <summary>
        /// Performs initial data load. Reimplemented from VisualApplet
        /// </summary>
        /// <returns>Result.Success</returns>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            // Adds nothing to the base load; it returns the base result unchanged.
            result = base.InitialLoad();

            return result;
        }

        public override Result InitView(object oKey)
        {
            Result result = Result.Success;

            try
            {
                ICase comp = (ICase)CompList.GetByID(m_Case);
                if (comp != null)
                {
                    // The key must be a boxed int; any other type throws InvalidCastException,
                    // which is caught and shown in the error box.
                    int applKey = (int)oKey;
                    // Kept in state because the removal handler runs on a later request and needs
                    // this key to reload the same case.
                    SaveStateValue("ApplicationKey", applKey);
                    comp.CaseKey = applKey;
                    comp.LoadByKey();

                    // The result of opening the 650 by 446 window becomes the method's return
                    // value.
                    result = this.OpenModalWindow(this.PageUrl, 650, 446, "Remove From Group");

                }
            }
            catch (Exception x)
            {
                this.OpenErrorBox(x);
            }
            return result;
        }

       public Result OnRemoveFromApplicationGroup()
        {
               Result result = Result.Success;
             
            // Gets the selected applicaiton group that is being removed.
            GridState gGridState = (GridState)GetControlValueContaining("gApplicationGroups");
            
            // With no grid or no selected row nothing is deleted, but the window is still closed
            // below.
            if (gGridState != null && gGridState.SelectedRows.Count > 0)
            {
                int[] iSelGroups;
                iSelGroups = GetMultipleGroupKeys();

                // Load the application.
                int applKey = (int)this.GetStateValue("ApplicationKey");


                // Reloading by the stored key makes appl.Application.ApplicationKey current before
                // the link keys are built from it.
                ICase appl = (ICase)CompList.GetByID(m_Case);
                appl.CaseKey = applKey;
                appl.LoadByKey();

                // Loop through the selected application groups
                // Remove selected application groups from the application
                foreach (int iSelGroup in iSelGroups)
                {

                    // Each link is identified by the application key plus one group key and is
                    // loaded before it is deleted; the deletion results are added into result.
                    IApplicationGroupLink entity =
                                    (IApplicationGroupLink)NewComponent(
                                                "Welririx.CDR.ApplicationGroupLink");
                    if (entity != null)
                    {
                        entity.Application.ApplicationKey = appl.Application.ApplicationKey;
                        entity.ApplicationGroup.ApplicationGroupKey = iSelGroup;
                        entity.LoadByKey();

                        result += entity.DeleteApplicationGroupLink();
                    }
                }
            }

            // Every path ends by closing the modal window, and its result is what the caller
            // receives.
            return this.CloseModalView();
        }

        /// <summary>
        /// Finds the grid by partial control name, then fetches it again by its exact ID. It sizes
        /// the array to the number of selected rows, and for each row parses the first cell bound
        /// to "ApplicationGroup.ApplicationGroupKey". For example, selected rows holding 12 and 40
        /// give [12, 40]. A row without such a cell leaves its slot at 0. With no selection the
        /// method returns null.
        /// </summary>
        private int[] GetMultipleGroupKeys()
        {
            int[] iSelectedGroups = null;
            int iLoop = 0;

            GridState gridState = GetControlValueContaining("gApplicationGroups") as GridState;
            string sControlID = gridState.ID;

            GridState grdState = GetControlValue(sControlID) as GridState;
            if (grdState != null && grdState.SelectedRows.Count > 0)
            {
                iSelectedGroups = new int[grdState.SelectedRows.Count];
                foreach (GridState.GridRow gridRow in grdState.SelectedRows)
                {
                    foreach (GridState.GridCell gridCell in gridRow.Cells)
                    {
                        if (gridCell.Column.ID != null && gridCell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
                        {

                            // int.Parse throws FormatException if the cell value is not numeric.
                            iSelectedGroups[iLoop] = int.Parse(gridCell.Value.ToString());
                            iLoop++;
                            // Stopping at the first matching cell keeps each row to at most one
                            // slot, so iLoop never exceeds the array length.
                            break;
                        }
                    }
                }
            }
            return iSelectedGroups;
        }


    }
}
