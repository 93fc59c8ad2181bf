/*
 * Adds a location to the current case in two steps. OnAssocPropAdd opens the selection popup.
 * OnAssocPopupClosed receives the chosen IAssociatedProperty, checks that it has a usable key for
 * its type, links it to the case, validates it with ValidateAssociatedSite, saves it and reloads
 * the viewer. An empty argument list, a null selection or a missing case ends the flow with
 * Success and no change.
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
using Welririx.Security.Authentication;
using Welririx.Security;

namespace Welririx.CDR.CodeEnforcement
{
    public partial class CaseViewerApplet : ApplicationViewerBaseApplet
    {
        /// <summary>Adds the Associated Location(s)</summary>
        public Result OnAssocPropAdd()
        {
            // The popup is opened with null as its argument, so it starts with no existing
            // location. OnAssocPopupClosed runs when the popup closes.
            Result result = Result.Success;

            // Opens up the location popup
            result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseAssociatedPropertySelectApplet", new EventDelegate(OnAssocPopupClosed), null);

            return result;
        }
        /// <summary>Makes neccessary changes when Associated Location(s) Popup Closed</summary>
        public Result OnAssocPopupClosed(params object[] obj)
        {
            Result result = Result.Success;

            if (obj.Length > 0)
            {

                IAssociatedProperty oAssocProp = (IAssociatedProperty)obj[0];

                if (oAssocProp != null)
                {
                    // Only the key that matches the chosen type is checked, and it must be above
                    // 1. For example, an Address pick with AddressKey 1 falls through here and
                    // nothing is saved.
                    if ((oAssocProp.Type == ApplicationSiteOption.Address && oAssocProp.Address.AddressKey > 1) || (oAssocProp.Type == ApplicationSiteOption.Asset && oAssocProp.Asset.AssetKey > 1) || (oAssocProp.Type == ApplicationSiteOption.Parcel && oAssocProp.Parcel.ParcelKey > 1) || (oAssocProp.Type == ApplicationSiteOption.Property && oAssocProp.Property.PropertyKey > 1))
                    {
                        ICase oApp = (ICase)CompList.GetByID(m_CASE);
                        if (oApp != null)
                        {
                            oAssocProp.Case.CaseKey = oApp.CaseKey;
                            oAssocProp.isLinkedLocation = false;
                            // When validation fails, ValidateAssociatedSite has already shown its
                            // message and the method returns Success without saving anything.
                            if (ValidateAssociatedSite(oAssocProp))
                            {
                                result = oAssocProp.Add();
                                if (result.IsSuccess)
                                {
                                    // The case state advances only when the case reports exactly
                                    // one associated site. ReloadApplication then runs only if Add
                                    // and any state change both succeeded.
                                    if (oApp.AssociatedSites.Count == 1)
                                    {
                                        result = oApp.ProcessNextState();
                                    }
                                }
                                if (result.IsSuccess)
                                {
                                    result = ReloadApplication();
                                }
                            }
                        }
                    }
                }


            }
            return result;
        }
    }
}
