/*
 * Runs a modal view that lists the service requests linked to one code enforcement case and lets
 * the user link or unlink them. InitView saves the case key in page state and opens the page, and
 * SetDefaultValues registers two collections in CompList that the other methods fetch by ID. On
 * load, the link collection is filled from the case's application and the service request
 * collection is rebuilt from those links. Adding goes through a lookup applet whose callback,
 * RefreshServiceRequestList, reloads both collections and the grid. Removing deletes one link and
 * drops it from both collections.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.CDR;
using Welririx.CDR.CodeEnforcement;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.CRM;
using Welririx.Property;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.EventsArgs;
using Welririx.UI.Web.Logic.Security;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// CodeEnforcementAssociatedServiceRequest - class file for Associated service request View
	/// </summary>
	public class CodeEnforcementAssociatedServiceRequestApplet : ChildVisualApplet
	{
		/// <summary>
		/// CompList IDs for the link collection and for the service request collection rebuilt from
		/// it; GetMainBusObjPageCollection names the second as the page's main collection.
		/// </summary>
		protected const string m_APSRCOL = "ApplicationServiceRequest";
		protected const string m_SRCOL = "ServiceRequest";
		/// <summary>
		/// Control ID of the grid, whose control value is read as a GridState for its deleted keys
		/// and for refreshing.
		/// </summary>
		private const string m_SR_GRID_ID = "gdServiceRequest";

		override protected string PageUrl
		{
			get { return PagePath + "/CodeEnforcementAssociatedServiceRequest.aspx"; }
		}

		/// <summary>
		/// Both collections must be registered here before any Reload method runs, since those
		/// methods look them up by ID and skip their work when the lookup returns null.
		/// </summary>
		override protected Result SetDefaultValues()
		{
			Result result = Result.Success;
			try
			{
				result = base.SetDefaultValues();
				if(result.IsSuccess)
					{
						CompList.Add(NewComponent("Welririx.CDR.ApplicationServiceRequestCollection", CurrentUser), m_APSRCOL);
						CompList.Add(NewComponent("Welririx.CRM.ServiceRequestCollection", CurrentUser), m_SRCOL);
						}
			}
			catch(Exception x)
			{
				OpenErrorBox(x);
			}
			return result;
		}

		override protected void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("CaseKey");
		}

		override public Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add(new BusObjPageItem("CodeEnforcementAssociatedServiceRequest.aspx", "Welririx.CRM.ServiceRequestCollection", m_SRCOL));
			return Result.Success;
		}

		/// <summary>
		/// objKey must be a boxed int, because every later read casts the CaseKey state value to
		/// int and a failed cast ends up in the error box. The key is saved before the window opens
		/// so the loading page can find it.
		/// </summary>
		override public Result InitView(object objKey)
		{
			Result result = Result.Success;
			try
			{				
				SaveStateValue("CaseKey", objKey);
				result = OpenModalWindow(PageUrl, 800, 636, "Associated Service Requests");
			}
			catch(Exception x)
			{
				OpenErrorBox(x);
			}
			return result;
		}

		/// <summary>
		/// A NoDataFound code from loading the case or its links skips the service request rebuild.
		/// </summary>
		override protected Result InitialLoad()
		{
			Result result = Result.Success;
			try
			{
				result = base.InitialLoad();
				if(result.IsSuccess)
				{
					result = ReloadApplicationServiceRequestCollection();
					if(result.IsSuccess && result.Code != Result.NoDataFound.Code)
					{
						result = ReloadServiceRequestCollection();
					}
				}
			}
			catch(Exception x)
			{
				OpenErrorBox(x);
			}
			return result;
		}

		/// <summary>
		/// Opens the service request lookup for the case, with RefreshServiceRequestList as the
		/// callback that reloads the lists afterwards.
		/// </summary>
		public Result AddAssociatedServiceRequest()
		{
			Result result = Result.Success;
			try
			{
				int nCaseKey = (int) GetStateValue("CaseKey");
				DataTablePager dtCases = null;
				result = SearchServiceRequestByAddress(out dtCases);

				if (result.HasFailed )
					return result;

				// dtCases is null when the case is not found or its address key is 1 or less, and
				// the lookup then opens without a preset table.
				if ( dtCases != null )
				{
					ArrayList al = new ArrayList();
					// Rows whose SERVNO is already in the service request collection are marked,
					// so the lookup offers only unlinked requests; rows 101, 102 and 103 with 102
					// linked leave 101 and 103.
					foreach ( DataRow dr in dtCases.Rows )
					{
						int nServiceRequestNumber = CurrentUser.UsersDefaultProvider.GetInt(dr["SERVNO"]);
						if ( HasLinkRelationship(nServiceRequestNumber) )
							al.Add(dr);
					}

					// Rows are removed after the first loop because changing a DataRowCollection
					// while enumerating it throws.
					foreach ( object o in al )
						dtCases.Rows.Remove((DataRow)o);
					result = CallChildApplet("Welririx.CRM.SRLookupApplet", new EventDelegate(RefreshServiceRequestList), nCaseKey, true, false, dtCases);
				}
				else
					result = CallChildApplet("Welririx.CRM.SRLookupApplet", new EventDelegate(RefreshServiceRequestList), nCaseKey, true, false);
			}
			catch(Exception x)
			{
				OpenErrorBox(x);
			}
			return result;
		}		

		/// <summary>
		/// Unlinks only the first key the grid reports as deleted; an empty key list throws into
		/// the error box.
		/// </summary>
		public Result RemoveAssociatedServiceRequest()
		{
			Result result = Result.Success;
			try
			{
				GridState gsSR = GetControlValue(m_SR_GRID_ID) as GridState;
				if ( gsSR != null )
				{
					int servReqNo = int.Parse(gsSR.DeletedKeys[0].ToString());
					// Keys of 1 or less are ignored, the same cutoff SearchServiceRequestByAddress
					// uses for address keys.
					if(servReqNo > 1)
					{
						IApplicationServiceRequestCollection apsrc = (IApplicationServiceRequestCollection) CompList.GetByID(m_APSRCOL);
						foreach(IApplicationServiceRequest apsr in apsrc)
						{
							int apsrID = apsr.ServiceRequestApplicationKey;
							IServiceRequest sr = apsr.ServiceRequest;
							if(servReqNo == sr.ServiceRequestNumber)
							{
								// A new link component deletes the link by its key, and the
								// in-memory collections change only after that succeeds.
								IApplicationServiceRequest apsr2 = (IApplicationServiceRequest) ServerApplication.NewComponent("Welririx.CDR.ApplicationServiceRequest", null, CurrentUser);
								if(apsr2 != null)
								{
									result = apsr2.RemoveExistingLink(apsrID);						
									if(result.IsSuccess)
										apsrc.Remove(apsr);
	
									if(result.IsSuccess)
									{	
										IServiceRequestCollection src = (IServiceRequestCollection)CompList.GetByID(m_SRCOL);
										if(src != null)
										{
											foreach(IServiceRequest removeSR in src)
											{
												if(servReqNo == removeSR.ServiceRequestNumber)
												{
													src.Remove(removeSR);
													break;
												}
											}
										}
									}
									// Leaving the loop right after apsrc.Remove keeps the
									// enumerator from moving on over the changed collection.
									break;
								}
							}
						}
					}
				}
			}
			catch(Exception x)
			{
				OpenErrorBox(x);
			}
			return result;
		}

		/// <summary>
		/// Lookup callback; args are ignored. Unlike InitialLoad, it does not stop on NoDataFound,
		/// so the service request collection is rebuilt from whatever links loaded before the grid
		/// refreshes.
		/// </summary>
		public Result RefreshServiceRequestList(params object[] args)
		{
			Result result = Result.Success;
			try
			{
				result = ReloadApplicationServiceRequestCollection();
				if(result.IsSuccess)
				{
					result = ReloadServiceRequestCollection();
					if(result.IsSuccess)
					{
						GridState gsSR = GetControlValue(m_SR_GRID_ID) as GridState;
						if ( gsSR != null )
						{
							gsSR.Refresh(true);
						}
					}
				}
			}
			catch(Exception x)
			{
				OpenErrorBox(x);
			}
			return result;
		}

		/// <summary>
		/// If the case is not found, the link collection stays cleared and the NoDataFound result
		/// is returned.
		/// </summary>
		private Result ReloadApplicationServiceRequestCollection()
		{
			Result result = Result.Success;
			try
			{
				IApplicationServiceRequestCollection apsrc = (IApplicationServiceRequestCollection)CompList.GetByID(m_APSRCOL);
				if(apsrc != null)
				{
					result = apsrc.Clear();
					if(result.IsSuccess)
					{
						ICase c = (ICase)	ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Case", null, CurrentUser);
						if(c != null)
						{
							c.CaseKey = (int) GetStateValue("CaseKey");
							result = c.LoadByKey();
							if(result.IsSuccess && result.Code != Result.NoDataFound.Code)
							{
								apsrc.Application = c.Application.ApplicationKey;
								result = apsrc.Load();
							}
						}
					}
				}
			}
			catch(Exception x)
			{
				OpenErrorBox(x);
			}
			return result;
		}

		/// <summary>
		/// Returns the result of the last Add, or of Clear when there are no links.
		/// </summary>
		private Result ReloadServiceRequestCollection()
		{
			Result result = Result.Success;
			try
			{
				IApplicationServiceRequestCollection apsrc = (IApplicationServiceRequestCollection)CompList.GetByID(m_APSRCOL);
				if(apsrc != null)
				{
					IServiceRequestCollection src = (IServiceRequestCollection)CompList.GetByID(m_SRCOL);
					if(src != null)
					{
						result = src.Clear();
						if(result.IsSuccess)
						{
							foreach(IApplicationServiceRequest apsr in apsrc)
							{
								IServiceRequest sr = (IServiceRequest)ServerApplication.NewComponent("Welririx.CRM.ServiceRequest", null, CurrentUser);
								if(sr != null)
								{
									sr = apsr.ServiceRequest;
									result = src.Add(sr);
								}
							}
						}
					}
				}
			}
			catch(Exception x)
			{
				OpenErrorBox(x);
			}
			return result;
		}

		/// <summary>
		/// Loads the case again from state and searches by its address.
		/// </summary>
		private Result SearchServiceRequestByAddress(out DataTablePager dtCases)
		{
			Result result = Result.Success;
			dtCases = null;
			try
			{
				ICase c = ( ICase ) ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Case", null, CurrentUser);
				if ( c != null )
				{
					c.CaseKey = ( int ) GetStateValue("CaseKey");
					result = c.LoadByKey();
					if ( result.IsSuccess && result.Code != Result.NoDataFound.Code )
					{
						IAddress address = c.Address;
						if ( address.AddressKey > 1 )
						{
							IServiceRequest sr = ( IServiceRequest ) ServerApplication.NewComponent("Welririx.CRM.ServiceRequest", null, CurrentUser);
							if ( sr != null )
							{
								result = sr.SearchServiceRequestByAddress(address.AddressKey, ref dtCases);
							}
						}
					}
				}
			}
			catch( Exception x )
			{
				OpenErrorBox(x);
			}
			return result;
		}

		/// <summary>
		/// Linear scan that returns false when the collection is missing or an error occurs.
		/// </summary>
		private bool HasLinkRelationship(int nServiceRequestNumber)
		{
			bool bExist = false;
			try
			{
				IServiceRequestCollection src = ( IServiceRequestCollection) CompList.GetByID(m_SRCOL);
				if ( src != null )
				{
					foreach ( IServiceRequest sr in src ) 
						if ( nServiceRequestNumber == sr.ServiceRequestNumber  )
						{
							bExist = true;
							break;
						}
				}
			}
			catch( Exception x )
			{
				OpenErrorBox(x);
			}
			return bExist;
		}
	}
}
