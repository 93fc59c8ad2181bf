/*
 * Opens the viewer for one associated location of the case when its link is clicked. The key in
 * obj[0] is matched against the case's AssociatedProperties. The Type of the first match decides
 * which child applet opens and which key it receives.
 */
using System;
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
        /// <summary>Opens Particular Associated Site when Clicked on Associated Sites Link</summary>
        public Result OnLocationInfoViewer(params object[] obj)
        {
            Result result = Result.Success;
            if ((obj != null) && (obj.Length >= 1))
            {

                // obj[0] is unboxed straight to int, so the caller must pass a boxed int.
                int keyVal = (int)obj[0];
                ICase oApp = (ICase)CompList.GetByID(m_CASE);
                if (oApp != null)
                {
                    foreach (IAssociatedProperty objAssocProp in oApp.AssociatedProperties)
                    {
                        if (objAssocProp.AssociatedPropertyKey == keyVal)
                        {
                            Welririx.CDR.ApplicationSiteOption siteType = objAssocProp.Type;
                            // A type not listed here opens nothing and leaves result as Success. A
                            // key with no match gives the same result.
                            switch (siteType)
                            {
                                case ApplicationSiteOption.Address:
                                    result = CallChildApplet("Welririx.Property.AddressViewerApplet", null, objAssocProp.Address.AddressKey, true);
                                    break;
                                case ApplicationSiteOption.Parcel:
                                    result = CallChildApplet("Welririx.Property.ParcelViewerApplet", null, objAssocProp.Parcel.ParcelKey, true);
                                    break;
                                case ApplicationSiteOption.Property:
                                    result = CallChildApplet("Welririx.Property.PropertyViewerApplet", null, objAssocProp.Property.PropertyKey, true);
                                    break;
                                case ApplicationSiteOption.Asset:

                                    // An asset whose two linear feet values are both zero or below
                                    // opens the plain asset viewer. Any positive bound opens the
                                    // roadway viewer with the from and to feet; for example, from
                                    // 0 and to 250 opens the roadway viewer.
                                    if (objAssocProp.LinearFromFeet <= 0 && objAssocProp.LinearToFeet <= 0)
                                        result = CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", null, objAssocProp.Asset.AssetKey, true);
                                    else
                                        result = CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, objAssocProp.Asset.AssetKey, objAssocProp.LinearFromFeet, objAssocProp.LinearToFeet, true, true);
                                    break;
                            }
                            // Stops the loop at the first matching key.
                            break;
                        }
                    }
                }
            }
            return result;
        }
    }
}
