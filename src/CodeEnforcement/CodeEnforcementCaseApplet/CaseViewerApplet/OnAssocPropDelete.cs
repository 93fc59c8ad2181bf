/*
 * Deletes the associated locations marked for deletion in the "grAssocProp" grid and then
 * refreshes the location display. Each key in DeletedKeys gets its own component and its own
 * DeleteAssociatedProperty call. After each successful delete, the case's AssociatedProperties
 * collection is cleared and reloaded for the case key.
 */
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Acknowledgement;
using Welririx.Core.Business;
using Welririx.Core.Conditions;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
    // Case Information Viewer
    public partial class CaseViewerApplet : ApplicationViewerBaseApplet
    {
        /// <summary>Delete Associated Sites</summary>
        public Result OnAssocPropDelete()
        {
            Result res = Result.Success;

            ICase oApp = (ICase)CompList.GetByID(m_CASE);
            if (oApp == null)
            {
                // This message, and the GridState message below, leave res at Success, so
                // RefreshAssociatedLocations still runs afterwards.
                OpenMessageBox("Could not get CodeEnforcement Application from CompList.");
            }
            else
            {
                GridState gs = (GridState)GetControlValueContaining("grAssocProp");
                if (gs == null)
                {
                    OpenMessageBox("Could not get GridState.");
                }
                else
                {
                    foreach (int key in gs.DeletedKeys)
                    {
                        IAssociatedProperty oAssocProp = (IAssociatedProperty)NewComponent("Welririx.CDR.CodeEnforcement.AssociatedProperty");
                        oAssocProp.AssociatedPropertyKey = key;
                        res = oAssocProp.DeleteAssociatedProperty();

                        if (res.IsSuccess)
                        {
                            // The collection is cleared before Case is set and Load runs, so the
                            // reload starts from an empty collection for this case.
                            oApp.AssociatedProperties.Clear();
                            oApp.AssociatedProperties.Case = oApp.CaseKey;
                            oApp.AssociatedProperties.Load();
                        }
                    }
                }
            }

            // reload associated locations

            if (res.IsSuccess)
            {
                // At this point res holds the outcome of the last delete attempt, or Success if no
                // key was processed.
                res = RefreshAssociatedLocations();
            }
            return res;
        }
    }
}
