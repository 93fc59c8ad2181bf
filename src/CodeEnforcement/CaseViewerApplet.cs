/*
 * Handles the case viewer's events for linking service requests and incidents to a code
 * enforcement case, editing parent and child case relationships, running lookup popups and filling
 * associated properties. Every business object is fetched from CompList by a component ID, so the
 * case and its collections persist between calls and are shared by all handlers. Link lists are
 * rebuilt in two stages: the application-link collection is cleared and reloaded for the case's
 * application key, and then the flat collection is rebuilt from those links. Child applets call
 * back through EventDelegate handlers (UpdateServiceReqs, UpdateIncidents, PopupClosed). The
 * relationship modals instead close into the view method named "RefreshParentChildGrids". An
 * add-or-update flag kept in state links the opening of a relationship modal to its later save.
 */
using System;
using System.Collections;

using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Environment;
using Welririx.Property;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
//required for CDR usage
using Welririx.CDR;

//required for CRM usage
using Welririx.CRM;
using Welririx.Incident;
using Welririx.UI;
using Welririx.CDR.CodeEnforcement;

namespace Welririx.CDR.CodeEnforcement
{
    public partial class CaseViewerApplet : Welririx.CDR.ApplicationViewerBaseApplet
    {
        #region Service Request Events

        /// <summary>
        /// Refresh AppServiceRequestCollection
        /// </summary>
        /// <returns></returns>
        public Result ReloadApplicationServiceRequestCollection()
        {
            // Starts as success, so a missing collection or a missing case returns success with
            // nothing reloaded.
            Result iapiResult = Result.Success;

            //Get ApplicationServiceRequestCollection
            IApplicationServiceRequestCollection appSrCollection = (IApplicationServiceRequestCollection)CompList.GetByID(m_COMPID_APSRCOL);
            if (appSrCollection != null)
            {
                // Clearing first keeps links from an earlier load out of the new list. If Clear
                // fails, that failure is returned and Load is never attempted.
                iapiResult = appSrCollection.Clear();
                if (iapiResult.IsSuccess)
                {
                    //Get Case
                    ICase acase = (ICase)CompList.GetByID(m_CASE);
                    if (acase != null)
                    {
                        // The links are scoped by the key of the case's application, not by the
                        // case key itself.
                        appSrCollection.Application = acase.Application.ApplicationKey;
                        iapiResult = appSrCollection.Load();
                    }//end if
                }//end if
            }//end if
            return iapiResult;
        }//end ReloadApplicationServiceRequestCollection

        /// <summary>
        /// Loads the ServiceRequest collection if necessary
        /// </summary>
        /// <returns></returns>
        public Result ReloadServiceRequestCollection()
        {
            // This reads from the link collection, so ReloadApplicationServiceRequestCollection
            // must run first; RefreshServiceRequestList keeps that order.
            Result iapiResult = Result.Success;

            //Get ApplicationServiceRequestCollection
            IApplicationServiceRequestCollection appSrCollection = (IApplicationServiceRequestCollection)CompList.GetByID(m_COMPID_APSRCOL);
            if (appSrCollection != null)
            {
                //Get ServiceRequestCollection
                IServiceRequestCollection srCollection = (IServiceRequestCollection)CompList.GetByID(m_COMPID_SRCOL);
                if (srCollection != null)
                {
                    // The flat collection is emptied before it is rebuilt, so repeated refreshes
                    // do not pile up duplicate entries.
                    iapiResult = srCollection.Clear();
                    if (iapiResult.IsSuccess)
                    {
                        IServiceRequest serviceRequest;
                        // Each Add overwrites iapiResult, so the returned result reflects only the
                        // last link processed. With no links, the result is the Clear result.
                        foreach (IApplicationServiceRequest appSr in appSrCollection)
                        {
                            //create new service request
                            serviceRequest = (IServiceRequest)ServerApplication.NewComponent("Welririx.CRM.ServiceRequest", null, CurrentUser);
                            if (serviceRequest != null)
                            {
                                // The request actually added is the one read from the link's
                                // ServiceRequest property. It replaces the reference that
                                // NewComponent returned.
                                serviceRequest = appSr.ServiceRequest;
                                iapiResult = srCollection.Add(serviceRequest);
                            }//end if
                        }//next
                    }//end if
                }//end if
            }//end if
            return iapiResult;
        }//end ReloadServiceRequestCollection

        /// <summary>
        /// Runs the two reloads in their required order. If the link reload fails, the flat
        /// collection is left exactly as it was.
        /// </summary>
        public Result RefreshServiceRequestList(params object[] args)
        {
            Result iapiResult = Result.Success;
            iapiResult = ReloadApplicationServiceRequestCollection();
            if (iapiResult.IsSuccess)
            {
                iapiResult = ReloadServiceRequestCollection();
            }//end if
            return iapiResult;
        }//end RefreshServiceRequestList

        /// <summary>
        /// Callback handed to the service request lookup and info viewer child applets. Results are
        /// combined with +=, so a failed case reload does not stop the list refresh from running.
        /// </summary>
        public Result UpdateServiceReqs(params object[] obj)
        {
            Result iapiResult = Result.Success;

            ICase acase = (ICase)CompList.GetByID(m_CASE);
            if (acase != null)
            {
                // Reloads the case from its stored key before the link collections are rebuilt
                // from its application.
                iapiResult += acase.LoadByKey();
            }//end if

            iapiResult += RefreshServiceRequestList();

            // now refresh the grid
            GridState gsService = (GridState)GetControlValueContaining("grServiceRequest");
            if (gsService != null)
            {
                gsService.Refresh(true);
            }//end if

            return iapiResult;
        }//end UpdateServiceReqs

        /// <summary>
        /// Create service request search applet and fire it
        /// </summary>
        /// <returns></returns>
        public Result AddAssociatedServiceRequest()
        {
            // Searches service requests at the case's address, drops the ones already linked, and
            // opens the lookup child applet with the remaining rows. When no case component
            // exists, nothing opens and success is returned.
            Result iapiResult = Result.Success;

            ICase acase = (ICase)CompList.GetByID(m_CASE);
            if (acase != null)
            {
                DataTablePager dtCases = null;
                // A failed search returns at once, so the lookup applet is not opened.
                iapiResult = SearchServiceRequestByAddress(out dtCases);

                if (iapiResult.HasFailed)
                {
                    return iapiResult;
                }//end if

                if (dtCases != null)
                {
                    // Rows to drop are collected here and removed in a second loop. Removing them
                    // from dtCases.Rows while enumerating it would make the DataRowCollection
                    // enumerator throw.
                    ArrayList al = new ArrayList();
                    if (al != null)
                    {
                        foreach (DataRow row in dtCases.Rows)
                        {
                            // SERVNO is converted through the user's provider. Example: if request
                            // 1042 is already in the service request collection, its row is queued
                            // for removal, so the lookup only offers unlinked requests.
                            int index = CurrentUser.GetProvider().GetInt(row["SERVNO"]);
                            if (HasLinkRelationship(index))
                            {
                                al.Add(row);
                            }//end if
                        }//next

                        foreach (Object dr in al)
                        {
                            dtCases.Rows.Remove((DataRow)dr);
                        }//next
                    }//end if

                    // Passes UpdateServiceReqs as the return callback, the case key, two flags,
                    // and the pruned table as the rows to display.
                    iapiResult = CallChildApplet("Welririx.CRM.SRLookupApplet",
                                                    new EventDelegate(UpdateServiceReqs),
                                                    acase.CaseKey,
                                                    true,
                                                    false,
                                                    dtCases);

                }
                else
                {
                    // This branch runs when the search produced no table, for example when the
                    // case address key is 1 or less.
                    iapiResult = CallChildApplet("Welririx.CRM.SRLookupApplet",
                                                    new EventDelegate(UpdateServiceReqs),
                                                    acase.CaseKey,
                                                    true,
                                                    false);
                }//end if
            }//end if

            return iapiResult;
        }//end AddAssociatedServiceRequest

        /// <summary>
        /// Unlinks the service request whose key is the first entry in the grid's DeletedKeys. The
        /// link is removed from storage first, then from both in-memory collections. The grid is
        /// refreshed whether or not a match was found.
        /// </summary>
        public Result RemoveAssociatedServiceRequest()
        {
            Result iapiResult = Result.Success;

            GridState gs = GetControlValueContaining("grServiceRequest") as GridState;

            if (gs != null)
            {
                // Only the first deleted key is processed. Keys of 1 or less skip the unlink
                // entirely.
                int deleteKey = int.Parse(gs.DeletedKeys[0].ToString());
                if (deleteKey > 1)
                {
                    //Get ApplicationServiceRequestCollection
                    IApplicationServiceRequestCollection appCollection = (IApplicationServiceRequestCollection)CompList.GetByID(m_COMPID_APSRCOL);
                    int applKey;
                    IServiceRequest serviceRequest;
                    IApplicationServiceRequest appSr;
                    foreach (IApplicationServiceRequest app in appCollection)
                    {
                        // The link key is captured before the link is removed from the collection
                        // below.
                        applKey = app.ServiceRequestApplicationKey;
                        serviceRequest = app.ServiceRequest;
                        if (deleteKey == serviceRequest.ServiceRequestNumber)
                        {
                            appSr = (IApplicationServiceRequest)ServerApplication.NewComponent("Welririx.CDR.ApplicationServiceRequest",
                                                                                        null, CurrentUser);
                            if (appSr != null)
                            {
                                // The link is removed through a fresh component given the link
                                // key. On failure the loop stops, both collections stay unchanged,
                                // and the failure is returned together with the grid refresh
                                // result.
                                iapiResult = appSr.RemoveExistingLink(applKey);
                                if (!iapiResult.IsSuccess)
                                {
                                    break;
                                }//end if

                                // The outer loop ends with a break right after this, so the
                                // modified collection is never enumerated again.
                                appCollection.Remove(app);
                                if (!iapiResult.IsSuccess)
                                {
                                    break;
                                }//end if

                                // now remove the corresponding service request from the collection
                                IServiceRequestCollection srCol = (IServiceRequestCollection)CompList.GetByID(m_COMPID_SRCOL);
                                if (srCol == null)
                                {
                                    break;
                                }//end if

                                // Also removes the request from the flat collection, so that
                                // HasLinkRelationship and later reads no longer treat it as
                                // linked.
                                foreach (IServiceRequest sr in srCol)
                                {
                                    if (deleteKey == sr.ServiceRequestNumber)
                                    {
                                        // Breaking immediately after Remove avoids continuing
                                        // enumeration over a collection that has just been
                                        // modified.
                                        srCol.Remove(sr);
                                        break;
                                    }//end if
                                }//next

                                break;
                            }//end if
                        }//end if
                    }//next
                }//end if

                // Combined with +=, so a refresh failure adds to whatever the unlink step
                // produced.
                iapiResult += gs.Refresh(true);
            }//end if
            return iapiResult;
        }//end RemoveAssociatedServiceRequest

        /// <summary>
        /// Runs the address search for the current case. dtCases is set to null first, so callers
        /// see null on every path that does not search.
        /// </summary>
        private Result SearchServiceRequestByAddress(out DataTablePager dtCases)
        {
            Result iapiResult = Result.Success;
            dtCases = null;
            ICase acase = (ICase)CompList.GetByID(m_CASE);
            if (acase != null)
            {
                IAddress address = acase.Address;
                // An address key of 1 or less means no search is made, and success is returned
                // with a null table.
                if (address.AddressKey > 1)
                {
                    IServiceRequest srComponent = (IServiceRequest)ServerApplication.NewComponent("Welririx.CRM.ServiceRequest", null, CurrentUser);
                    if (srComponent != null)
                    {
                        // The table is passed by ref so the search component can assign it.
                        iapiResult = srComponent.SearchServiceRequestByAddress(address.AddressKey, ref dtCases);
                    }//end if
                }//end if
            }//end if

            return iapiResult;
        }//end SearchServiceRequestByAddress

        /// <summary>
        /// Launches ServiceRequest information viewer. If grid row is not selected, Info Viewer for 
        /// parent service request is launched.
        /// </summary>
        /// <returns></returns>
        public Result OnZoomSRChild()
        {
            // Defaults to key 1 when the grid control is not found. Otherwise the grid's
            // SelectedKey is used as it is.
            Result iapiResult = Result.Success;
            object keyToLoad = 1;

            GridState gs = GetControlValueContaining("grServiceRequest") as GridState;

            // Records which control opened the child applet under the shared session key that
            // PopupClosed also reads.
            VContext.Session[SessionPopupSource] = VContext.SourceID; ;
            if (gs != null)
            {
                keyToLoad = gs.SelectedKey;
            }

            // UpdateServiceReqs is the return callback, so closing the info viewer reloads the
            // case, the links and the grid.
            iapiResult = CallChildApplet("Welririx.CRM.SRInfoViewerChildApplet",
                                        new EventDelegate(UpdateServiceReqs), keyToLoad);
            return iapiResult;
        }//end OnZoomSRChild

        #endregion //Service Request

        /// <summary>
        /// Scans the service request collection linearly by number and returns false when that
        /// collection is absent. AddAssociatedServiceRequest calls this once per search row, so the
        /// cost is rows times linked requests.
        /// </summary>
        private bool HasLinkRelationship(int nServiceRequestNumber)
        {
            bool bRetVal = false;

            //Get ServiceRequestCollection
            IServiceRequestCollection srCollection = (IServiceRequestCollection)CompList.GetByID(m_COMPID_SRCOL);
            if (srCollection != null)
            {
                foreach (IServiceRequest ir in srCollection)
                {
                    if (nServiceRequestNumber == ir.ServiceRequestNumber)
                    {
                        bRetVal = true;
                        break;
                    }//end if
                }//next
            }//end if

            return bRetVal;
        }//end HasLinkRelationship

        #region Incident Events

        /// <summary>
        /// Opens applet to lookup and link Incidents
        /// </summary>
        /// <returns></returns>
        public Result OnLinkIncident()
        {
            // Passes the application key and the m_CASE component ID (not the case object itself)
            // to the incident lookup, with UpdateIncidents as the return callback.
            Result iapiResult = Result.Success;

            ICase acase = (ICase)CompList.GetByID(m_CASE);
            if (acase != null)
            {
                iapiResult = CallChildApplet("Welririx.Incident.LookupIncidentApplet",
                                                new EventDelegate(UpdateIncidents),
                                                acase.Application.ApplicationKey,
                                                m_CASE);
            }//end if

            return iapiResult;
        }//end OnLinkIncident

        /// <summary>
        /// Unlinks the incident matching the first deleted key in the linked-incident grid. Unlike
        /// the service request path, the link record itself is loaded and deleted inside a
        /// "DeleteLink" transaction before both collections are updated.
        /// </summary>
        public Result RemoveLinkedIncident()
        {
            Result iapiResult = Result.Success;

            GridState GridStation = GetControlValueContaining("gdLinkedIncidents") as GridState;

            if (GridStation != null)
            {
                // Only DeletedKeys[0] is handled, and keys of 1 or less skip everything except the
                // grid refresh.
                int deleteKey = int.Parse(GridStation.DeletedKeys[0].ToString());

                if (deleteKey > 1)
                {
                    //Get ApplicationIncidentLinkCollection
                    IApplicationIncidentLinkCollection appInCollection = (IApplicationIncidentLinkCollection)CompList.GetByID(m_COMPID_APINCCOL);
                    IIncident incident;
                    IApplicationIncidentLink appIn;
                    foreach (IApplicationIncidentLink app in appInCollection)
                    {
                        incident = app.Incident;
                        if (deleteKey == incident.IncidentKey)
                        {
                            appIn = (IApplicationIncidentLink)ServerApplication.NewComponent("Welririx.CDR.ApplicationIncidentLink", null, CurrentUser);
                            if (appIn != null)
                            {
                                // The fresh component takes the matching link's key and is loaded,
                                // so Delete acts on that stored record.
                                appIn.ApplIncidentKey = app.ApplIncidentKey;
                                iapiResult += appIn.LoadByKey();

                                if (iapiResult.IsSuccess)
                                {
                                    // Each step runs only while the accumulated result is still
                                    // success.
                                    iapiResult += appIn.BeginTransaction("DeleteLink");

                                    if (iapiResult.IsSuccess)
                                    {
                                        // Commits only after a successful delete; otherwise it
                                        // rolls back. A failed delete leaves the combined result
                                        // failed, so the loop breaks below before any collection
                                        // changes.
                                        iapiResult += appIn.Delete();
                                        if (iapiResult.IsSuccess)
                                        {
                                            iapiResult += appIn.CommitTransaction("DeleteLink");
                                        }
                                        else
                                        {
                                            iapiResult += appIn.RollBackTransaction("DeleteLink");
                                        }
                                    }
                                }

                                if (!iapiResult.IsSuccess)
                                {
                                    break;
                                }//end if

                                // The outer loop breaks right after this removal, so the modified
                                // link collection is not iterated again.
                                appInCollection.Remove(app);
                                if (!iapiResult.IsSuccess)
                                {
                                    break;
                                }//end if

                                // now remove the corresponding incident from the collection
                                IIncidentCollection IncidentCol = (IIncidentCollection)CompList.GetByID("Incident");
                                if (IncidentCol == null)
                                {
                                    break;
                                }//end if

                                // Stops at the first incident with the deleted key, right after
                                // removing it from the collection.
                                foreach (IIncident sr in IncidentCol)
                                {
                                    if (deleteKey == sr.IncidentKey)
                                    {
                                        IncidentCol.Remove(sr);
                                        break;
                                    }//end if
                                }//next

                                break;
                            }//end if
                        }//end if
                    }//next
                }//end if

                // Grid refresh result is combined with the unlink outcome.
                iapiResult += GridStation.Refresh(true);
            }//end if
            return iapiResult;
        }//end RemoveLinkedIncident

        /// <param name="obj"></param>
        /// <returns></returns>
        public Result UpdateIncidents(params object[] obj)
        {
            // Return callback for the incident lookup. It mirrors UpdateServiceReqs: reload the
            // case, rebuild both incident collections, then refresh the grid.
            Result iapiResult = Result.Success;

            // refresh the case object.
            ICase acase = (ICase)CompList.GetByID(m_CASE);
            if (acase != null)
            {
                iapiResult += acase.LoadByKey();
            }//end if

            iapiResult += RefreshIncidentList();

            // now refresh the grid
            GridState GridStation = (GridState)GetControlValueContaining("gdLinkedIncidents");
            if (GridStation != null)
            {
                GridStation.Refresh(true);
            }//end if

            return iapiResult;
        }//end UpdateIncidents

        /// <summary>
        /// Rebuilds the link collection first; the flat incident collection is rebuilt from it only
        /// when that reload succeeds.
        /// </summary>
        public Result RefreshIncidentList(params object[] args)
        {
            Result iapiResult = Result.Success;
            iapiResult = ReloadApplicationIncidentCollection();
            if (iapiResult.IsSuccess)
            {
                iapiResult = ReloadIncidentCollection();
            }//end if
            return iapiResult;
        }//end RefreshIncidentList

        /// <summary>
        /// Refresh AppIncidentCollection
        /// </summary>
        /// <returns></returns>
        public Result ReloadApplicationIncidentCollection()
        {
            // Success is returned unchanged when the link collection or the case component is
            // missing.
            Result iapiResult = Result.Success;

            //Get ApplicationIncidentCollection
            IApplicationIncidentLinkCollection appInCollection = (IApplicationIncidentLinkCollection)CompList.GetByID(m_COMPID_APINCCOL);
            if (appInCollection != null)
            {
                // Clearing before loading prevents stale links; if Clear fails, Load is skipped
                // and the failure is returned.
                iapiResult = appInCollection.Clear();
                if (iapiResult.IsSuccess)
                {
                    //Get Case
                    ICase acase = (ICase)CompList.GetByID(m_CASE);
                    if (acase != null)
                    {
                        // As with service requests, incident links are loaded by the case's
                        // application key.
                        appInCollection.Application = acase.Application.ApplicationKey;
                        iapiResult = appInCollection.Load();
                    }//end if
                }//end if
            }//end if
            return iapiResult;
        }//end ReloadApplicationIncidentCollection

        /// <summary>
        /// Loads the Incident collection if necessary
        /// </summary>
        /// <returns></returns>
        public Result ReloadIncidentCollection()
        {
            // Must follow ReloadApplicationIncidentCollection, because it copies from the freshly
            // loaded link collection.
            Result iapiResult = Result.Success;

            //Get ApplicationIncidentCollection
            IApplicationIncidentLinkCollection appInCollection = (IApplicationIncidentLinkCollection)CompList.GetByID(m_COMPID_APINCCOL);
            if (appInCollection != null)
            {
                //Get Incident Collection
                IIncidentCollection inCollection = (IIncidentCollection)CompList.GetByID("Incident");
                if (inCollection != null)
                {
                    iapiResult = inCollection.Clear();
                    if (iapiResult.IsSuccess)
                    {
                        IIncident incident;
                        // Each Add overwrites the result, so only the last Add's outcome is
                        // returned.
                        foreach (IApplicationIncidentLink appIn in appInCollection)
                        {
                            //create new incident
                            incident = (IIncident)ServerApplication.NewComponent("Welririx.Incident.Incident", null, CurrentUser);
                            if (incident != null)
                            {
                                // The incident added is the one from the link's Incident property,
                                // replacing the NewComponent reference.
                                incident = appIn.Incident;
                                iapiResult = inCollection.Add(incident);
                            }//end if
                        }//next
                    }//end if
                }//end if
            }//end if
            return iapiResult;
        }//end ReloadIncidentCollection

        #endregion //Incident

        /// <summary>
        /// Stores the calling control's SourceID in session and opens the code enforcement popup
        /// with a single true argument. PopupClosed later reads that session entry to know which
        /// control receives the chosen key.
        /// </summary>
        public Result CasesPopup()
        {
            Result iapiResult = Result.Success;
            object[] args = new object[1];
            args[0] = true;

            VContext.Session[SessionPopupSource] = VContext.SourceID;
            iapiResult = CallChildApplet("Welririx.CDR.CodeEnforcement.CodeEnforcementPopupApplet", 
                                            new EventDelegate(PopupClosed), args);
            return iapiResult;
        }//end CasesPopup

        /// <summary>
        /// Handles the popup's return. It acts only when the first argument is a GridState.
        /// Example: a popup opened from control X whose user picks row key 57 ends with
        /// SetControlValue(X, "57"). Other inputs return success and leave the session entry in
        /// place.
        /// </summary>
        public Result PopupClosed(params Object[] info)
        {
            if(info !=null 
                && info.Length > 0 
                && info[0] is GridState)
            {
                // Search the controls collection for the one containing the partial id and make it visible.
                string fieldName = (string)VContext.Session[SessionPopupSource];
                // The session entry is removed once read, so a later popup return cannot write
                // into the same field again.
                VContext.Session.Remove(SessionPopupSource);
                GridState gs = info[0] as GridState;
                
                if(gs!=null)
                    return SetControlValue(fieldName, Converter.CastToString(gs.SelectedKey));
            }//end if

            return Result.Success;
        }//end PopupClosed

        /// <summary>
        /// Has the same behaviour as CasesPopup: it records the source control and opens the same
        /// popup applet with PopupClosed as the callback.
        /// </summary>
        public Result CodeEnforcementPopup()
        {
            Result iapiResult = Result.Success;
            object[] args = new object[1];
            args[0] = true;

            VContext.Session[SessionPopupSource] = VContext.SourceID;
            iapiResult = CallChildApplet("Welririx.CDR.CodeEnforcement.CodeEnforcementPopupApplet", 
                                            new EventDelegate(PopupClosed), args);
            return iapiResult;
        }//end CodeEnforcementPopup

        #region Parent Child Relationship Events

        /// <summary>
        /// Returns either a user message or the sentinel "PASSES", which OnParentChildSave compares
        /// against. Checks run in this order: the case exists, it is not the same case, it is not
        /// expired, it is not already a child, it is not already a parent. The first failing check
        /// returns.
        /// </summary>
        public string ValidateNewRelationShip(ICase app, string addedNumber, IParentChildRelationship Relation)
        {
            string strResult = "";
            ICase temp;
            // A temporary case is loaded by number to test for existence and read its expiry.
            temp = (ICase)NewComponent("Welririx.CDR.CodeEnforcement.Case");
            temp.CaseNumber = addedNumber;
            //validation basis
            Result rslt = temp.Load();

            //testing for non existing case
            if (rslt.IsNoDataFound)
            {
                // Uses the localized "NoCaseExists" text, falling back to fixed English when the
                // combined result reports no data. The other checks use the same pattern.
                rslt += LoadLocalString(ref strResult, "NoCaseExists");
                if (rslt.IsNoDataFound)
                {
                    strResult = "No case exists with this number.";
                }//endif
                return strResult;
            }//endif

            //testing for identical case number - that is attemping to make the parent or child point to the to itself.
            if (app.CaseNumber.ToUpper() == addedNumber.ToUpper())
            {
                rslt += LoadLocalString(ref strResult, "SelfRelation");
                if (rslt.IsNoDataFound)
                {
                    strResult = "Cannot make a case a parent or a child of itself.";
                }//endif
                return strResult;
            }//endif

            //retrieve the dates to variable:
            DateTime toDay = System.DateTime.Now;
            DateTime mryear;
            DateTime expireDates = temp.ExpireDateTime;
            // The date 01/01/0001 is treated as "no expiry set". The string parses to the same
            // date whether read month-first or day-first.
            mryear = DateTime.Parse("01/01/0001");

            //using Date testing to see expiration.

            if ((expireDates.Date) != mryear.Date)
            {
                // Compares dates only, so an expiry date equal to today already counts as expired.
                if (toDay.Date >= temp.ExpireDateTime.Date)
                {
                    rslt += LoadLocalString(ref strResult, "Expired");
                    if (rslt.IsNoDataFound)
                    {
                        strResult = "Expired case.";
                    }//endif
                    return strResult;
                }//endif
            }//endif

            //testing for already existing child. Giving the possibility of editing by allowing the case to be 
            //a child in the edited relation the same case number will come up, thus we exempt the primary key in the relation:
            foreach (IParentChildRelationship x in app.ChildRelationships)
            {
                // Both relationship loops run whichever side is being added. Adding as a parent a
                // case that is already app's child therefore fails with the AlreadyChild message.
                if (x.ChildCase.CaseNumber.ToUpper() == addedNumber.ToUpper() 
                    && Relation.ParentChildRelationshipsKey != x.ParentChildRelationshipsKey)
               
                {
                    rslt += LoadLocalString(ref strResult, "AlreadyChild");
                    if (rslt.IsNoDataFound)
                    {
                        strResult = "Case is already a child.";
                    }//endif
                    return strResult;
                }//endif

            }//end foreach

            //same as above
            foreach (IParentChildRelationship x1 in app.ParentRelationships)
            {
                // Same check against app's parents, again exempting the relationship currently
                // being edited by its key.
                if (x1.ParentCase.CaseNumber.ToUpper() == addedNumber.ToUpper()
                    && Relation.ParentChildRelationshipsKey != x1.ParentChildRelationshipsKey)
                {
                    rslt += LoadLocalString(ref strResult, "AlreadyParent");
                    if (rslt.IsNoDataFound)
                    {
                        strResult = "Case is already a parent.";
                    }//endif
                    return strResult;
                }//endif
            }//endforeach
            
            // This exact string is the success sentinel tested with Equals in OnParentChildSave.
            return "PASSES";
        }//end ValidateNewRelationShip

        /// <summary>
        /// display the modal view for editing the parent relationship:
        /// </summary>
        /// <returns>Result</returns>
        public Result OnParentAdd()
        {
            // Clears the shared relationship component, flags add mode for OnParentChildSave, and
            // opens the parent editor page at 575 by 366.
            Result iapiResult = Result.Success;

            //setting up the parent child relationship 
            IParentChildRelationship rt = (IParentChildRelationship)CompList.GetByID(m_Relationship);
            rt.Clear();
            SaveStateValue(m_IsAddNotUpdate, true);

            iapiResult = OpenModalWindow(PagePath + "/CaseViewerRelationShipEditorParent.aspx", 575, 366, "Parent Relationship");
            return iapiResult;

        }//end OnParentAdd

        /// <summary>
        /// obj[0] must be a boxed int relationship key, or the cast throws. The relationship is
        /// loaded by that key before the modal opens in update mode.
        /// </summary>
        public Result OnParentUpdate(params object[] obj)
        {
            Result iapiResult = Result.Success;

            //setting up the parent child relationship 
            IParentChildRelationship rt = (IParentChildRelationship)CompList.GetByID(m_Relationship);
            rt.Clear();
            rt.ParentChildRelationshipsKey = (int)obj[0];
            rt.Load();
            SaveStateValue(m_IsAddNotUpdate, false);
            iapiResult = OpenModalWindow(PagePath + "/CaseViewerRelationShipEditorParent.aspx", 575, 366, "Parent Relationship");
            return iapiResult;
        }

        /// <summary>
        /// display the modal view for editing the child relationship:
        /// </summary>
        /// <returns>Result</returns>
        public Result OnChildAdd()
        {
            // Same as OnParentAdd but opens the child editor page.
            Result iapiResult = Result.Success;

            //setting up the parent child relationship 
            IParentChildRelationship rt = (IParentChildRelationship)CompList.GetByID(m_Relationship);
            rt.Clear();
            SaveStateValue(m_IsAddNotUpdate, true);

            iapiResult = OpenModalWindow(PagePath + "/CaseViewerRelationShipEditorChild.aspx", 575, 366, "Child Relationship");
            return iapiResult;

        }//end OnChildAdd

        /// <summary>
        /// Child counterpart of OnParentUpdate; obj[0] must be the boxed int key of the
        /// relationship to edit.
        /// </summary>
        public Result OnChildUpdate(params object[] obj)
        {
            Result iapiResult = Result.Success;
            //setting up the parent child relationship 
            IParentChildRelationship rt = (IParentChildRelationship)CompList.GetByID(m_Relationship);
            rt.Clear();

            rt.ParentChildRelationshipsKey = (int)obj[0];

            rt.Load();

            SaveStateValue(m_IsAddNotUpdate, false);

            iapiResult = OpenModalWindow(PagePath + "/CaseViewerRelationShipEditorChild.aspx", 575, 366, "Child Relationship");
            return iapiResult;
        }

        /// <summary>
        /// Saves the relationship being edited in the modal. obj[0] names the side, "Parent" or
        /// "Child". Add mode validates the number of the case on that side; update mode skips
        /// validation. Success closes the modal into RefreshParentChildGrids, while failure shows
        /// the message on the ebAppNo field.
        /// </summary>
        public Result OnParentChildSave(params object[] obj)
        {
            Result iapiResult = Result.Success;
            IParentChildRelationship rt = (IParentChildRelationship)CompList.GetByID(m_Relationship);
            ICase app = (ICase)CompList.GetByID(m_CASE);
            // The flag must already have been stored by one of the open methods; unboxing a
            // missing value throws.
            bool isAdd = (bool)GetStateValue(m_IsAddNotUpdate);
            //internal validation performed on the parent or child sides AND
            //on the add or update form. this may seem complicated but is really not:
            string passes = (string)obj[0];
            string results = "";
            if (isAdd)
            {
                // Example: with "Parent", the number validated is rt.ParentCase.CaseNumber, the
                // case proposed as app's parent.
                if (passes.Equals("Parent"))
                {
                    results = ValidateNewRelationShip(app, rt.ParentCase.CaseNumber, rt);
                }
                if (passes.Equals("Child"))
                {
                    results = ValidateNewRelationShip(app, rt.ChildCase.CaseNumber, rt);
                }
            }
            else { results = "PASSES"; }

            //upon validation we either save or fail.
            //parent/child is next in the if branch:
            
            if (results.Equals("PASSES"))
            {
                // Add mode and update mode take separate paths, and both refresh app's
                // relationship collection on success.
                if (isAdd) { iapiResult = AddRelationship(app, rt, passes); }
                else { iapiResult = UpdateRelationship(app, rt, passes); }
                if (iapiResult.IsSuccess)
                {
                    // The flag is cleared only after a successful save, so a failed save keeps its
                    // mode for the next attempt.
                    ClearStateValue(m_IsAddNotUpdate);
                    //refreshing the modal view
                    iapiResult = CloseModalView("RefreshParentChildGrids", new object[] { });
                }//end if
            }
            else
            {
                // A validation failure saves nothing and leaves the modal open with the message
                // shown.
                SetValidationMessage(GetDecoratedName("ebAppNo"), results);
            }//end if
            return iapiResult;
        }//end OnParentChildSave

        /// <summary>
        /// Add the relationship between the selected case and the added entity.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="relation"></param>
        /// <param name="parentOrchild"></param>
        /// <returns></returns>
        public Result AddRelationship(ICase app, IParentChildRelationship relation, string parentOrchild)
        {
            // Fills in app's own key on the opposite side before inserting. On success it reloads
            // app's matching relationship list and switches the flag to update mode, so a further
            // save before the flag is cleared takes the update path.
            Result iapiResult = Result.Success;
            //adding a new parent or child relationship:
            if (parentOrchild.Equals("Parent"))
            {
                relation.ChildCase.CaseKey = app.CaseKey;
                iapiResult = relation.AddParentChildRelationship();
                if (iapiResult.IsSuccess)
                {
                    SaveStateValue(m_IsAddNotUpdate, false);
                    app.ParentRelationships.Clear();
                    // Parents of app are the relationships whose child case is app, so the list is
                    // filtered by ChildCase.
                    app.ParentRelationships.ChildCase = app.CaseKey;
                    app.ParentRelationships.LoadByID();
                }//endif
            }//endif
            // The two checks are separate ifs; any other side string does nothing and returns
            // success.
            if (parentOrchild.Equals("Child"))
            {
                relation.ParentCase.CaseKey = app.CaseKey;
                iapiResult = relation.AddParentChildRelationship();
                if (iapiResult.IsSuccess)
                {
                    SaveStateValue(m_IsAddNotUpdate, false);
                    app.ChildRelationships.Clear();
                    app.ChildRelationships.ParentCase = app.CaseKey;
                    // Children of app are reloaded by filtering on ParentCase equal to app's key.
                    app.ChildRelationships.LoadByID();
                }//endif
            }//end if
            return iapiResult;
        }//end AddRelationship

        /// <summary>
        /// Update the relationship between the selected case and the added entity.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="relation"></param>
        /// <param name="parentOrchild"></param>
        /// <returns></returns>
        public Result UpdateRelationship(ICase app, IParentChildRelationship relation, string parentOrchild)
        {
            Result iapiResult = Result.Success;
            //updating a new parent or child relationship:
            if (parentOrchild.Equals("Parent"))
            {
                // Updates the stored relationship as the modal edited it, then reloads app's
                // parents filtered by ChildCase.
                iapiResult = relation.UpdateParentChildRelationship();
                if (iapiResult.IsSuccess)
                {
                    app.ParentRelationships.Clear();
                    app.ParentRelationships.ChildCase = app.CaseKey;
                    app.ParentRelationships.LoadByID();
                }//endif
            }//endif
            if (parentOrchild.Equals("Child"))
            {
                // Child-side update; on success app's children are reloaded by ParentCase.
                iapiResult = relation.UpdateParentChildRelationship();
                if (iapiResult.IsSuccess)
                {
                    app.ChildRelationships.Clear();
                    app.ChildRelationships.ParentCase = app.CaseKey;
                    app.ChildRelationships.LoadByID();
                }//endif
            }//end if
            return iapiResult;
        }

        /// <summary>
        /// Cancel path: clears the add-or-update flag and closes into the same refresh as a save,
        /// without saving anything.
        /// </summary>
        public Result OnRelationClose()
        {
            Result iapiResult = Result.Success;
            ClearStateValue(m_IsAddNotUpdate);
            iapiResult = CloseModalView("RefreshParentChildGrids", new object[] { });
            return iapiResult;
        }

        /// <summary>
        /// This function is used to do post processing of the parent child grids.
        /// </summary>
        /// <returns></returns>
        public Result RefreshParentChildGrids()
        {
            // Refreshes both grids only when both are found. It then advances the case state and
            // updates the header text, the header only if ProcessNextState succeeds.
            Result iapiResult = Result.Success;
            GridState gridChildren = (GridState)GetControlValueContaining("grChildren");
            GridState gridParents = (GridState)GetControlValueContaining("grParents");
            if ((gridChildren != null) && (gridParents != null))
            {
                gridChildren.Refresh(true);
                gridParents.Refresh(true);
            }//endif
            ICase app = (ICase)CompList.GetByID(m_CASE);
            if (app != null)
            {
                iapiResult = app.ProcessNextState();
                if (iapiResult.IsSuccess)
                {
                    iapiResult += SetHeaderAreaText();
                }//end if
            }//end if


            return iapiResult;
        }//end RefreshParentChildGrids

        /// <summary>
        /// Sets both grid titles on the client from the case type description. It queues one script
        /// per grid, each finding the grid control and calling setTitle.
        /// </summary>
        public Result SetParentChildGridTitles()
        {
            Result iapiResult = Result.Success;
            ICase app = (ICase)CompList.GetByID(m_CASE);
            if (app != null)
            {
                string parTitle = "This " + app.CaseType.Description + " application has the following applications as parents:";
                string childTitle = "This " + app.CaseType.Description + " application has the following applications as children:";

                string parGridID = GetDecoratedName("grParents");
                string childGridID = GetDecoratedName("grChildren");

                if ((childGridID != null) && (parGridID != null))
                {
                    // The variable names given here ("parentGrid", "childGrid") must match the
                    // ones used in the setTitle scripts built below.
                    string findParGridScript = ControlUtils.GetFindControlScript("parentGrid", parGridID);
                    string findChildGridScript = ControlUtils.GetFindControlScript("childGrid", childGridID);
                    string setParTitleScript = "parentGrid.setTitle(\"" + parTitle + "\");";
                    string setChildTitleScript = "childGrid.setTitle(\"" + childTitle + "\");";
                    Page.AddCommand(new CmdRenderScript(findParGridScript + setParTitleScript));
                    Page.AddCommand(new CmdRenderScript(findChildGridScript + setChildTitleScript));
                }//end if

            }//end if
            return iapiResult;
        }//end SetParentChildGridTitles

        #endregion ParentChild

        #region Associated PropertyChange

        /// <summary>
        /// Refreshes Associated Properties gridview 
        /// </summary>
        /// <returns></returns>
        public Result RefreshAssocPropGrid()
        {
            // Starts as NoDataFound, so that result is returned when the grid control is missing
            // or is not a GridState.
            Result iapiResult = Result.NoDataFound;

            object goViewer = GetControlValueContaining("grAssocProp");
            // The type test replaces a cast, so a control value of another type returns
            // NoDataFound instead of throwing.
            if (goViewer is GridState)
            {
                ((GridState)goViewer).Refresh(true);
                iapiResult = Result.Success;
            }//end if

            return iapiResult;
        }//end RefreshAssocPropGrid

        /// <summary>
        /// Fills the case's associated properties with auto-load off and recursive collection
        /// processing on, then refreshes the grid when that succeeds.
        /// </summary>
        public Result OnFillAssociatedProperties()
        {
            Result iapiResult = Result.Success;

            ICase acase = (ICase)CompList.GetByID(m_CASE);
            if (acase != null)
            {
                acase.AssociatedProperties.AutoLoad = false;
                acase.ProcessCollectionsRecursively = true;

                if (iapiResult.IsSuccess)
                {
                    iapiResult = acase.FillAssociatedProperties();
                }//end if
            }//end if

            if (iapiResult.IsSuccess)
            {
                // The grid refresh's own result is not returned.
                RefreshAssocPropGrid();
            }
            else
            {
                // Only these two exact descriptions are turned into a message box plus success.
                // Any other failure, or a change to these texts, is returned as a failure without
                // a message box.
                if ((iapiResult.Description.Equals("No primary sites found. Unable to load associated properties.")) ||
                    (iapiResult.Description.Equals("More than one primary site found. Unable to load associated properties.")))
                {
                    OpenMessageBox(iapiResult.Description);
                    iapiResult = Result.Success;
                }//end if
            }//end if

            return iapiResult;
        }//end OnFillAssociatedProperties

        #endregion //AssociatedPropertyChange
    }//end class
}//end namespace
