/*
 * Edits an existing associated location of the case. OnAssocPropChange looks up the selected entry
 * in the case's AssociatedProperties by the key in obj[0], fills a fresh component from it and
 * hands that component to the selection popup. OnAssocChangeClosed validates the edited object,
 * reloads the stored record by its key, copies a fixed set of fields onto that record, updates it
 * and reloads the viewer. Both methods find the case through CompList under m_CASE and do nothing
 * when it is absent.
 */
using System;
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
using Welririx.Security.Authentication;
using Welririx.Security;
using Welririx.Property;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Building;

namespace Welririx.CDR.CodeEnforcement
{
    public partial class CaseViewerApplet : ApplicationViewerBaseApplet
    {
        /// <summary>Opens up the Associated Location(s) popup to edit</summary>
        public Result OnAssocPropChange(params object[] obj)
        {
            ICase oApp = (ICase)CompList.GetByID(m_CASE);
            Result result = Result.Success;
            if (oApp != null)
            {
                //Get Selected Associated Property from Collection

                IAssociatedProperty oAssocPropSrc = NewComponent<IAssociatedProperty>();
                                                
                // obj[0] must be present; it is the key of the row being edited. FindByKey's
                // result is kept, and the later steps are added onto it with +=.
                result = oApp.AssociatedProperties.FindByKey<IAssociatedProperty>(obj[0], ref oAssocPropSrc);

                //Clone the selected object
                IAssociatedProperty oAssocProp = NewComponent<IAssociatedProperty>();
                // The popup receives this separate component, filled by CopyFrom, instead of the
                // instance held in the case's collection.
                result += oAssocProp.CopyFrom(oAssocPropSrc);

                result += CallChildApplet("Welririx.CDR.CodeEnforcement.CaseAssociatedPropertySelectApplet", new EventDelegate(OnAssocChangeClosed), oAssocProp);

            }

            return result;
        }

        /// <summary>Makes necessary changes when Associated Location(s) Popup Closed</summary>
        public Result OnAssocChangeClosed(params object[] obj)
        {
            Result result = Result.Success;
            if (obj.Length > 0)
            {

                IAssociatedProperty oAssocProp = (IAssociatedProperty)obj[0];

                if (oAssocProp != null)
                {
                    ICase oApp = (ICase)CompList.GetByID(m_CASE);
                    if (oApp != null)
                    {
                        if (ValidateAssociatedSite(oAssocProp))
                        {
                            IAssociatedProperty oAssocPropSrc = NewComponent<IAssociatedProperty>();
                            oAssocPropSrc.AssociatedPropertyKey = oAssocProp.AssociatedPropertyKey;
                            // Only the key is taken from the popup's object. The record is loaded
                            // fresh, so any field not copied below keeps its stored value.
                            result = oAssocPropSrc.LoadByKey();

                            // A lookup that succeeds but finds no row skips the update and returns
                            // that result.
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                // Only these fields carry the popup's edits into the saved record.
                                // A field edited in the popup but not copied here is not saved.
                                oAssocPropSrc.Type = oAssocProp.Type;
                                oAssocPropSrc.SiteRelationship = oAssocProp.SiteRelationship;
                                oAssocPropSrc.SiteStatus = oAssocProp.SiteStatus;
                                oAssocPropSrc.StartDateTime = oAssocProp.StartDateTime;
                                oAssocPropSrc.EndDateTime = oAssocProp.EndDateTime;
                                oAssocPropSrc.Comments = oAssocProp.Comments;
                                oAssocPropSrc.Address.AddressKey = oAssocProp.Address.AddressKey;
                                oAssocPropSrc.Asset.AssetKey = oAssocProp.Asset.AssetKey;
                                oAssocPropSrc.Property.PropertyKey = oAssocProp.Property.PropertyKey;
                                oAssocPropSrc.Parcel.ParcelKey = oAssocProp.Parcel.ParcelKey;
                                oAssocPropSrc.BuildingFloor = oAssocProp.BuildingFloor;
                                oAssocPropSrc.BuildingRoom = oAssocProp.BuildingRoom;
                                oAssocPropSrc.LinearFromFeet = oAssocProp.LinearFromFeet;
                                oAssocPropSrc.LinearToFeet = oAssocProp.LinearToFeet;
                                oAssocPropSrc.LinearFromMeters = oAssocProp.LinearFromMeters;
                                oAssocPropSrc.LinearToMeters = oAssocProp.LinearToMeters;

                                result = oAssocPropSrc.Update();
                                if (result.IsSuccess)
                                {
                                    // As in the add path, the case state advances only when the
                                    // case has exactly one associated site.
                                    if (oApp.AssociatedSites.Count == 1)
                                    {
                                        result = oApp.ProcessNextState();
                                    }
                                }
                                if (result.IsSuccess)
                                {
                                    // The reload happens only when the update and any state change
                                    // both succeeded.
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
