/*
 * Decides whether a location may be saved as an associated site of the case. It returns true only
 * when the case reports no duplicate for the location and the location does not match the case's
 * own primary location. Each refusal shows a localized message, so callers only need to stop on
 * false.
 */
using System;

using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.CDR;
using Welririx.Property;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Building;


namespace Welririx.CDR.CodeEnforcement
{
    // Case Information Viewer
    public partial class CaseViewerApplet : ApplicationViewerBaseApplet
    {
        /// <summary>
        /// Checks that an associated location is not already linked
        /// and is not the primary location of the case
        /// </summary>
        private bool ValidateAssociatedSite(IAssociatedProperty oProp)
        {
            // Stays false, with no message shown, when the case is not in CompList.
            bool isValid = false;
            string msgLinked = "AssocLinked";
            string msgPrimary = "AssocAsPrimary";
            ICase oApp = (ICase)CompList.GetByID(m_CASE);
            if (oApp != null)
            {
                // A duplicate check that returns no data lets the site through. Any other outcome
                // shows the "AssocLinked" message.
                if (oApp.isAssocPropADuplicate(oProp).IsNoDataFound)
                {
                    bool isPrimary = false;
                    // A type not listed here is never treated as primary.
                    switch (oProp.Type)
                    {
                        case ApplicationSiteOption.Address:
                            if (oApp.Address.AddressKey == oProp.Address.AddressKey)
                            {
                                isPrimary = true;
                            }
                            break;
                        case ApplicationSiteOption.Parcel:
                            if (oApp.Parcel.ParcelKey == oProp.Parcel.ParcelKey)
                            {
                                isPrimary = true;
                            }
                            break;
                        case ApplicationSiteOption.Property:
                            if (oApp.Property.PropertyKey == oProp.Property.PropertyKey)
                            {
                                isPrimary = true;
                            }
                            break;
                        case ApplicationSiteOption.Asset:
                            // An asset matches the primary only when the asset, floor, room and
                            // all four linear bounds agree. The bounds are rounded to four
                            // decimals first, so 10.00004 and 10.0 compare equal, but 10.00006 and
                            // 10.0 do not. A different floor alone makes the site valid.
                            if (oApp.Asset.AssetKey == oProp.Asset.AssetKey
                                && oApp.BuildingFloor.FloorDetailKey == oProp.BuildingFloor.FloorDetailKey
                                && oApp.BuildingRoom.RoomDetailKey == oProp.BuildingRoom.RoomDetailKey
                                && Math.Round(oApp.LinearFromFeet, 4) == Math.Round(oProp.LinearFromFeet, 4)
                                && Math.Round(oApp.LinearFromMeters, 4) == Math.Round(oProp.LinearFromMeters, 4)
                                && Math.Round(oApp.LinearToFeet, 4) == Math.Round(oProp.LinearToFeet, 4)
                                && Math.Round(oApp.LinearToMeters, 4) == Math.Round(oProp.LinearToMeters, 4))
                            {
                                isPrimary = true;
                            }
                            break;
                    }

                    if (!isPrimary)
                    {
                        isValid = true;
                    }
                    else
                    {
                        // The message text is loaded by the key "AssocAsPrimary".
                        OpenMessageBox(LoadLocalString(msgPrimary));
                    }
                }
                else
                {
                    OpenMessageBox(LoadLocalString(msgLinked));
                }
            }
            return isValid;
        }
    }
}
