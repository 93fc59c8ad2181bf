/*
 * Reloads the case held in CompList under m_CASE and redraws the viewer. SetAccessOnDetailsArea
 * wires it by the name "AfterDetailZoom" as the ZoomDelegate of the details grid's Description
 * column.
 */
using System.Linq;
using System.Security.Principal;

using Welririx.UI.Web.Controls;
using Welririx.Security.Authentication;
using Welririx.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Acknowledgement;
using Welririx.CDR;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Building;
using Welririx.AssetManagement.Roadway;
using Welririx.Address;
using Welririx.Utility;

using Welririx.Property;
using Welririx.CDR.CodeEnforcement;
using Welririx.CDR.CodeEnforcement.Inspection;
using Welririx.Core.Util;


namespace Welririx.CDR.CodeEnforcement
{
    public partial class CaseViewerApplet : ApplicationViewerBaseApplet
    {
        /// <summary>
        /// Reloads the Case and then refreshes the displayed information.
        /// Called from the clickable description link of the case details grid.
        /// </summary>
        public Result AfterDetailZoom()
        {
            Result result = Result.Success;
            ICase oCase = (ICase) CompList.GetByID(m_CASE);
            if (oCase != null)
            {
                // The flag is set before LoadByKey so that the load runs with recursive collection
                // processing on. DisplayInfo runs whatever the load returned, and the load's
                // result is what the method returns.
                oCase.ProcessCollectionsRecursively = true;
                result = oCase.LoadByKey();
                DisplayInfo();
            }
            return result;
        }
    }
}
