/*
 * Implements a code enforcement case viewer applet. It searches cases by name, number and address
 * criteria, steps through the matches, and resets the search. It also opens case-number, employee
 * and detail popups and handles switching between tabs. The methods share three components fetched
 * from CompList: the search case (m_COMPID_CASE_Search), the displayed case (m_CASE) and the
 * result collection (m_COMPID_CASE_SearchColl). CurrentlyViewedCaseIndex points into that
 * collection, so OnSearchCases must fill it before OnViewPrevious or OnViewNext can move.
 * HasViewAccess and ViewDisabled record whether the information area shows case details or a blank
 * group box, and the navigation methods choose their view swaps from ViewDisabled.
 */
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Events;
using Welririx.CDR.Financial;
using Welririx.CDR.ServiceRequest;
using Welririx.CDR.Incident;
using Welririx.CDR.Application;
using System;
using Welririx.Core.Data;
using Welririx.CDR;
using Welririx.CDR.Catalyst;
using Welririx.UI.Web.Controls.Grids;

namespace Welririx.CDR.CodeEnforcement
{
  public partial class CaseViewerApplet : ApplicationViewerBaseApplet
  {
    /// <summary>
    /// Builds three criteria sets: name and number filters, the case's own address, and linked
    /// property addresses. It loads matching cases into the collection and shows the first one.
    /// After the load, the steps are merged into result with += and are not gated on it, so every
    /// step after the load runs even if an earlier one fails.
    /// </summary>
    public Result OnSearchCases()
    {
      Result result = Result.Success;

      ICase searchCase = (ICase)CompList.GetByID(m_COMPID_CASE_Search);
      ICase theCase = (ICase)CompList.GetByID(m_CASE);
      ICaseCollection coll = (ICaseCollection)CompList.GetByID(m_COMPID_CASE_SearchColl);
      // The displayed case is cleared before anything else, even when the search cannot run. A
      // failed or empty search therefore never leaves the previous case on screen.
      if (theCase != null)
        theCase.Clear();

      // If any of the three components is missing, nothing else happens and Success is returned.
      if ((coll != null) && (searchCase != null) && (theCase != null))
      {
        DBOperativeCollection opcolldd = new DBOperativeCollection();
        DBOperativeCollection opcollSearchCase = new DBOperativeCollection();
        // opcolldd only identifies the Case entity and is always passed to the load. The count
        // test before the load ignores it, so on its own it never triggers a search.
        opcolldd.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case"));

        // A null or empty name adds no filter; a non-empty one is matched with the Like operator.
        // The case number below follows the same rule.
        if ((searchCase.CaseName != null) && (searchCase.CaseName.Length > 0))
          opcollSearchCase.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.CaseName", ComparisonOperator.Like, searchCase.CaseName));
        if ((searchCase.CaseNumber != null) && (searchCase.CaseNumber.Length > 0))
          opcollSearchCase.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.CaseNumber", ComparisonOperator.Like, searchCase.CaseNumber));

        VisualDelegate theAppletDelegate;
        theAppletDelegate = (VisualDelegate)FindChild("Welririx.Property.AddressSearchApplet");

        VisualApplet theApplet = null;
    
        DBOperativeCollection opcollAddress = new DBOperativeCollection();
        DBOperativeCollection opcollFieldValues = new DBOperativeCollection();
        // Both collections were just constructed, so only the address search child decides this
        // branch. Without that child the search, and the NeedSearchParams message, are both
        // skipped.
        if ((theAppletDelegate != null) && (opcollAddress != null) && (opcollFieldValues != null))
        {
          if (result.IsSuccess)
            result = VisualApplet.GetAppletInstance(out theApplet, new VisualContext(null, Page, null, theAppletDelegate.AppletID, theAppletDelegate.Moniker, VContext.Data));

          // The same posted control values are read twice by the address search applet, once per
          // target path. This first pass targets the addresses of the case's associated properties
          // and fills opcollAddress.
          if ((theApplet != null) && (result.IsSuccess))
            result = theApplet.GetSearchParams(VContext.ControlValues.GetEnumerator(), "CDR.CodeEnforcement", "Case.AssociatedProperties.Address", null, opcollAddress, null, false);

          // This second pass targets the case's own address and fills opcollFieldValues. Each call
          // only runs if the previous one succeeded.
          if ((theApplet != null) && (result.IsSuccess))
            result = theApplet.GetSearchParams(VContext.ControlValues.GetEnumerator(), "CDR.CodeEnforcement", "Case.Address", null, opcollFieldValues, null, false);

          // Only when some linked-property address criterion exists is the isLinkedLocation = "Y"
          // filter added. That restricts those address matches to properties flagged as linked
          // locations.
          if (opcollAddress.Count > 0)
          {
            opcollAddress.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equals, "Y"));
          }

          // At least one user-entered criterion is required. Name, number, case address or linked
          // address each counts; otherwise the NeedSearchParams message is shown instead of
          // loading.
          if ((opcollSearchCase.Count > 0) || (opcollFieldValues.Count > 0) || (opcollAddress.Count > 0))
          {
            result = coll.LoadByLinkedAssociatedAddress(opcolldd, opcollSearchCase, opcollFieldValues, opcollAddress, 101);
            if (result.IsSuccess)
            {
              if (coll.Count > 0)
              {
                // The first match becomes the displayed case. Index 0 is stored so the navigation
                // methods can move from it.
                CurrentlyViewedCaseIndex = 0;
                theCase.CaseKey = (int)coll[0].PrimaryKey;
                result += theCase.LoadByKey();
                result += SetPrimaryContact();

                // The account number is set only when the "CDR Billing" server license has been
                // purchased.
                if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                {
                  result += SetAccountNumber(theCase.Application.Account);
                }

                result += RefreshServiceRequestList();

                // The argument is a disable flag. With two or more matches navigation is enabled
                // (false); with exactly one it is disabled (true).
                if (coll.Count > 1)
                {
                  DisableNextAndPreviousButton(false);
                }
                else
                {
                  DisableNextAndPreviousButton(true);
                }

                // The right paths are built from the loaded case. For case type "Nuisance" and
                // status code "OPEN" they become ".../Case Types/Nuisance/Case/View Case/View
                // Case" and ".../View Case/View/Status/OPEN". The case must be loaded first,
                // because its type and status come from the load.
                bool HasViewAccess = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + theCase.CaseType.CaseType + "/Case/View Case/View Case",
                                                             "CDR/Code Enforcement/Status Codes/Case/View Case/View/Status/" + theCase.CaseInfoStatus.Code);
                // The flag is stored on the applet before SetNavBarButtonAccess runs, and that
                // call's result is asserted rather than merged into result.
                this.HasViewAccess = HasViewAccess;
                SetNavBarButtonAccess().Assert();

                if (!HasViewAccess)
                {
                  String gbTitle = null;
                  result += LoadLocalString(ref gbTitle, "GBInfoTitle");
                  if ((gbTitle != null) && (gbTitle.Length > 0))
                  {
                    // The localized title is used as a format string with the case number as its
                    // argument. This happens before the case is cleared, while the number is still
                    // available.
                    gbTitle = String.Format(gbTitle, theCase.CaseNumber);
                  }
                  // Without view rights the case data is cleared, the information area is swapped
                  // to the blank group box, and ViewDisabled is set. The navigation methods use
                  // that flag to decide how to restore the view.
                  result += ((IReadOnlyComponent)theCase).Clear();
                  result += SwapView(m_UCCID_InformationUCC, PagePath + "/CaseInformationViewerBlankGB.ascx");
                  result += SetBlankGBTitle(gbTitle, true);
                  ViewDisabled = true;
                }
                else
                {
                  // The search group box is collapsed first. The details view and title are
                  // applied only if everything so far has succeeded.
                  result += CollapseSearchGB();
                  if (result.IsSuccess)
                  {
                    result += SwapView(m_UCCID_InformationUCC, PagePath + "/CaseInformationViewerSwap.ascx");
                    result += SetViewerTitle(false);
                    ViewDisabled = false;
                  }
                }
              }
              else
              {
                // With no matches, navigation is disabled, the blank group box is shown and the
                // "No record found." label text is set if the label exists.
                result += DisableNextAndPreviousButton(true);
                result += SwapView(m_UCCID_InformationUCC, PagePath + "/CaseInformationViewerBlankGB.ascx");
                Label l = (Label)FindControl(GetDecoratedName("labelNoAccess"));
                if (l != null)
                {
                  l.Text = "No record found.";
                }
              }
              // The search text is updated with the match count, including zero.
              result += SetSearchText(coll.Count);
            }
          }
          else
          {
            result += DisplayMessage("NeedSearchParams");
          }
        }
      }
      return result;
    }
    
    #region Record Navigation Methods
    /// <summary>
    /// Moves one record back in the loaded collection. It reloads the case, contact and service
    /// requests, rechecks view rights and picks the view from ViewDisabled. At index 0 it shows the
    /// FirstRecord message.
    /// </summary>
    public Result OnViewPrevious()
    {
      Result result = Result.Success;

      if (CurrentlyViewedCaseIndex > 0)
      {
        ICase theCase = (ICase)CompList.GetByID(m_CASE);
        ICaseCollection coll = (ICaseCollection)CompList.GetByID(m_COMPID_CASE_SearchColl);

        if ((theCase != null) && (coll != null))
        {
          // The index is decremented before the key is read. For example, index 2 becomes 1 and
          // coll[1] is loaded.
          CurrentlyViewedCaseIndex -= 1;
          theCase.CaseKey = (int)coll[CurrentlyViewedCaseIndex].PrimaryKey;
          result = theCase.LoadByKey();
          result += SetPrimaryContact();
          result += RefreshServiceRequestList();
            
          bool HasViewAccess = false;
          HasViewAccess = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + theCase.CaseType.CaseType + "/Case/View Case/View Case",
                                   "CDR/Code Enforcement/Status Codes/Case/View Case/View/Status/" + theCase.CaseInfoStatus.Code);
          this.HasViewAccess = HasViewAccess;
          SetNavBarButtonAccess().Assert();

          if (!HasViewAccess)
          {
            String gbTitle = null;
            result += LoadLocalString(ref gbTitle, "GBInfoTitle");
            if ((gbTitle != null) && (gbTitle.Length > 0))
            {
              gbTitle = String.Format(gbTitle, theCase.CaseNumber);
            }
            result += theCase.Clear();
            // Only when details were visible is the area swapped to blank, the title set and the
            // hearing and violated-code child applets sent OnCleanup. If the area was already
            // blank, only the title is refreshed, with false as the second argument.
            if (!ViewDisabled)
            {
              result += SwapView(m_UCCID_InformationUCC, PagePath + "/CaseInformationViewerBlankGB.ascx");
              result += SetBlankGBTitle(gbTitle, true);
              VisualDelegate theApplet = FindChild("Welririx.CDR.CodeEnforcement.CodeEnforcementHearingApplet");
              if (theApplet != null)
                result += CallChildApplet(theApplet, "OnCleanup", null);
              theApplet = FindChild("Welririx.CDR.CodeEnforcement.ViolatedCodeGridApplet");
              if (theApplet != null)
                result += CallChildApplet(theApplet, "OnCleanup", null);
              ViewDisabled = true;
            }
            else
              result += SetBlankGBTitle(gbTitle, false);
          }
          else
          {
            // With access, a previously blanked area gets the details view back. Otherwise the
            // header and tab pages are reswapped for the new case and WasLastShown is set.
            if (ViewDisabled)
            {
              result += SwapView(m_UCCID_InformationUCC, PagePath + "/CaseInformationViewerSwap.ascx");
              ViewDisabled = false;
            }
            else
            {
              result += SwapView(uccHeaderDecoratedID + "uccHeader", PagePath + "/CaseViewerHeader.ascx");
              result += SwapView(uccHeaderDecoratedID + "uccTabPages", PagePath + "/CaseViewerTabPages.ascx");
              WasLastShown = true;
            }
            
            // The header text and title are applied only if the swaps succeeded.
            if (result.IsSuccess)
            {
              result += SetHeaderAreaText();
              result += SetViewerTitle(false);
            }
          }
        }
      }
      else
        result += DisplayMessage("FirstRecord");

      return result;
    }
    
    /// <summary>
    /// Moves one record forward, mirroring OnViewPrevious. The upper bound is coll.Count - 1: with
    /// 3 matches, index 2 yields LastRecord. An empty collection gives a bound of -1, so it also
    /// yields LastRecord.
    /// </summary>
    public Result OnViewNext()
    {
      Result result = Result.Success;
      
      ICase theCase = (ICase)CompList.GetByID(m_CASE);
      ICaseCollection coll = (ICaseCollection)CompList.GetByID(m_COMPID_CASE_SearchColl);

      if ((theCase != null) && (coll != null))
      {
        if (CurrentlyViewedCaseIndex < (coll.Count - 1))
        {
          // The index is incremented before the key is read. For example, index 0 becomes 1 and
          // coll[1] is loaded.
          CurrentlyViewedCaseIndex += 1;
          theCase.CaseKey = (int)coll[CurrentlyViewedCaseIndex].PrimaryKey;
          result = theCase.LoadByKey();
          result += SetPrimaryContact();
          result += RefreshServiceRequestList();
            
          bool HasViewAccess = false;
          HasViewAccess = CurrentUser.HaveAccRight("CDR/Code Enforcement/Case Types/" + theCase.CaseType.CaseType + "/Case/View Case/View Case",
                                   "CDR/Code Enforcement/Status Codes/Case/View Case/View/Status/" + theCase.CaseInfoStatus.Code);
          this.HasViewAccess = HasViewAccess;
          SetNavBarButtonAccess().Assert();

          if (!HasViewAccess)
          {
            String gbTitle = null;
            result += LoadLocalString(ref gbTitle, "GBInfoTitle");
            if ((gbTitle != null) && (gbTitle.Length > 0))
            {
              gbTitle = String.Format(gbTitle, theCase.CaseNumber);
            }
            result += theCase.Clear();
            // Cleanup of child applets and the blank swap happen only on the transition from
            // visible details. A repeated no-access record only updates the title.
            if (!ViewDisabled)
            {
              result += SwapView(m_UCCID_InformationUCC, PagePath + "/CaseInformationViewerBlankGB.ascx");
              result += SetBlankGBTitle(gbTitle, true);
              VisualDelegate theApplet = FindChild("Welririx.CDR.CodeEnforcement.CodeEnforcementHearingApplet");
              if (theApplet != null)
                result += CallChildApplet(theApplet, "OnCleanup", null);
              theApplet = FindChild("Welririx.CDR.CodeEnforcement.ViolatedCodeGridApplet");
              if (theApplet != null)
                result += CallChildApplet(theApplet, "OnCleanup", null);
              ViewDisabled = true;
            }
            else
              result += SetBlankGBTitle(gbTitle, false);
          }
          else
          {
            // Same restore-or-reswap choice as in OnViewPrevious, driven by ViewDisabled.
            if (ViewDisabled)
            {
              result += SwapView(m_UCCID_InformationUCC, PagePath + "/CaseInformationViewerSwap.ascx");
              ViewDisabled = false;
            }
            else
            {
              result += SwapView(uccHeaderDecoratedID + "uccHeader", PagePath + "/CaseViewerHeader.ascx");
              result += SwapView(uccHeaderDecoratedID + "uccTabPages", PagePath + "/CaseViewerTabPages.ascx");
              WasLastShown = true;
            }
            
            if (result.IsSuccess)
            {
              result += SetHeaderAreaText();
              result += SetViewerTitle(false);
            }
          }
        }
        else
          result += DisplayMessage("LastRecord");
      }
      
      return result;
    }
    #endregion //Record Navigation Methods
    
    #region Clear Methods
    /// <summary>
    /// Resets the viewer: it clears the displayed case, the search case and the collection, empties
    /// the search controls, disables the action and navigation buttons and shows the blank
    /// information view.
    /// </summary>
    public Result OnClear()
    {
      Result result = Result.Success;
      
      ICase theCaseSearch = (ICase)CompList.GetByID(m_COMPID_CASE_Search);
      ICase theCase = (ICase)CompList.GetByID(m_CASE);
      ICaseCollection coll = (ICaseCollection)CompList.GetByID(m_COMPID_CASE_SearchColl);
      VisualDelegate theAppletDelegate;
      
      if (theCase != null)
      {
        result = theCase.Clear();
        if (result.IsSuccess)
        {
          // Runs after the case is cleared, so the address read-only child is reloaded with the
          // cleared case's address key.
          theAppletDelegate = FindChild("Welririx.Property.AddressPrimaryReadOnlyApplet");
          if (theAppletDelegate != null)
            result += CallChildApplet(theAppletDelegate, "LoadPrimaryKey", theCase.Address.AddressKey);
        }
      }
      if (theCaseSearch != null)
        result += theCaseSearch.Clear();
      if (coll != null)
        result += coll.Clear();
      
      // Clear expando/checkbox/searchrange controls
      IDictionaryEnumerator valueEnum = VContext.ControlValues.GetEnumerator();
      // Matching keys are first copied into a list and changed in a second pass. This keeps the
      // enumeration of ControlValues separate from the SetControlValue calls.
      ArrayList arrRemoveControls = new ArrayList();

      while (valueEnum.MoveNext())
      {
        // IndexOf matches the prefix anywhere in the key, not only at its start.
        if ((valueEnum.Key.ToString().IndexOf("SearchEdit_") != -1) || (valueEnum.Key.ToString().IndexOf("SearchCheck_") != -1) || (valueEnum.Key.ToString().IndexOf("SearchRange_") != -1))
        {
          arrRemoveControls.Add(valueEnum.Key.ToString());
        }
      }
      foreach (object ctrlKey in arrRemoveControls)
      {
        // Edit controls get an empty string, check controls get false, and any other match is
        // treated as a SearchRange whose EditBox items are emptied through page commands.
        if (((String)ctrlKey).IndexOf("SearchEdit_") != -1)
        {
          // result is overwritten, not merged, so the break below reacts only to the latest
          // SetControlValue. The SearchRange branch never changes result.
          result = SetControlValue((String)ctrlKey, "");
        }
        else if (((String)ctrlKey).IndexOf("SearchCheck_") != -1)
        {
          result = SetControlValue((String)ctrlKey, false);
        }
        else
        {
          SearchRange sr = GetControlValue((String)ctrlKey) as SearchRange;
          foreach (object control in sr.Items)
          {
            if (control is EditBox)
            {
              Page.AddCommand(new CmdSetControlValue(((EditBox)control).ID, ""));
            }
          }
        }
        if (!result.IsSuccess)
        {
          break;
        }
      }

      // Disable action button, next and previous buttons, blank out GB Information
      result += Page.AddCommand(new CmdSetInternalButtonDisabled("btAction", true));
      result += DisableNextAndPreviousButton(true);
      // Unlike search and navigation, which use the BlankGB control, this swaps in
      // CaseInformationViewerBlank.ascx.
      result += SwapView(m_UCCID_InformationUCC, PagePath + "/CaseInformationViewerBlank.ascx");
      return result;
    }

    #endregion //Clear Methods

    #region Popup Methods
    /// <summary>
    /// Opens the case-number popup with a single true argument. The current popup source is saved
    /// in state, and this control's ID replaces it in session until OnCaseNoClosed restores it.
    /// </summary>
    public Result OnCaseNoPopup()
    {
      Result result = Result.Success;

      object[] a = new object[1];
      a[0] = true;
      
      SaveStateValue("PrevSource", VContext.Session[SessionPopupSource]);
      VContext.Session[SessionPopupSource] = VContext.SourceID;
      result = CallChildApplet("Welririx.CDR.CodeEnforcement.CodeEnforcementPopupApplet", new EventDelegate(OnCaseNoClosed), a);
      
      return result;
    }
    
    /// <summary>
    /// Same flow as OnCaseNoPopup, but passes true and false as two arguments to the popup applet.
    /// </summary>
    public Result OnCaseNoPopupWithoutExpired()
    {
      Result result = Result.Success;
      
      object[] a = new object[2];
      a[0] = true;
      a[1] = false;

      SaveStateValue("PrevSource", VContext.Session[SessionPopupSource]);
      VContext.Session[SessionPopupSource] = VContext.SourceID;
      result = CallChildApplet("Welririx.CDR.CodeEnforcement.CodeEnforcementPopupApplet", new EventDelegate(OnCaseNoClosed), a);
      
      return result;
    }
    
    /// <summary>
    /// Callback for both case-number popups. It restores the saved popup source, then copies the
    /// selected key into the control whose name contains "EBCaseNumber".
    /// </summary>
    public Result OnCaseNoClosed(params object[] obj)
    {
      Result result = Result.Success;
      
      // The session entry is removed first. It is put back only if a non-blank previous source was
      // saved.
      VContext.Session.Remove(SessionPopupSource);
      if (GetStateValue("PrevSource") != null)
      {
        string strPrevSource = GetStateValue("PrevSource").ToString();
        if (strPrevSource.Trim().Length > 0)
        {
          VContext.Session[SessionPopupSource] = strPrevSource;
        }
        // The state value is reset to "" rather than cleared. A later call still finds it
        // non-null, but the trim test then skips restoring it.
        SaveStateValue("PrevSource", "");
      }
      // The key is copied only when the first argument is a GridState; any other callback argument
      // leaves the control unchanged.
      if ((obj.Length > 0) && (obj[0] is GridState))
      {
        GridState gs = (GridState)obj[0];
        result += SetControlValueContaining("EBCaseNumber", gs.SelectedKey);
      }

      return result;
    }
    #endregion

    #region Tab Access Methods

    #region Contacts Methods
    /// <summary>
    /// Like most tab rules below, this clears BoolOnParentTab, records CurrentTab and fills
    /// tpApplInfo with the tab's control. keys[0] must be a string tab ID, since it is cast
    /// directly. AddTabId then registers the tab name, ID and rule name.
    /// </summary>
    public Result Rule_swpContacts(params object[] keys)
    {
      Result result = Result.Success;

      ClearStateValue("BoolOnParentTab");

      SaveStateValue("CurrentTab", "Contacts");
      // The contacts applet is reloaded before the tab is filled. Access on the contacts area is
      // set only if both succeeded.
      result = ReloadContactsApplet();

      result += FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/CaseViewerTabContacts.ascx");
      AddTabId("Contacts", (string)keys[0], "Rule_swpContacts");

      if (result.IsSuccess)
        result += SetAccessOnContactsArea();

      return result;
    }
    #endregion
    #region Status Methods
    public Result Rule_swpStatus(params object[] keys)
    {
      Result result = Result.Success;

      ClearStateValue("BoolOnParentTab");

      // Fills the source control instead of tpApplInfo, and neither records CurrentTab nor
      // registers the tab ID.
      result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/CaseViewerTabStatus.ascx");

      return result;
    }
    #endregion
    #region Reviews Methods
    public Result Rule_swpReviews(params object[] keys)
    {
      Result result = Result.Success;

      ClearStateValue("BoolOnParentTab");

      SaveStateValue("CurrentTab", "Reviews");
      
      result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/CaseViewerTabReviews.ascx");
      AddTabId("Reviews", (string)keys[0], "Rule_swpReviews");

      // Access on the reviews area is applied even if filling the tab failed.
      result += SetAccessOnReviewsArea();

      return result;
    }
    #endregion
    #region Inspections Methods
    public Result Rule_swpInspections(params object[] keys)
    {
      Result result = Result.Success;

      ClearStateValue("BoolOnParentTab");
      SaveStateValue("CurrentTab", "Inspections");

      result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/CaseViewerTabInspections.ascx");
      AddTabId("Inspections", (string)keys[0], "Rule_swpInspections");
      result += SetAccessOnInspectionsArea();

      return result;
    }
    #endregion
    #region Hearings Methods
    public Result Rule_swpHearings(params object[] keys)
    {
      Result result = Result.Success;

      ClearStateValue("BoolOnParentTab");
      SaveStateValue("CurrentTab", "Hearings");

      result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/CaseViewerTabHearings.ascx");
      AddTabId("Hearings", (string)keys[0], "Rule_swpHearings");
      result += SetAccessOnHearingsArea();

      return result;
    }
    #endregion
    #region Conditions Methods
    public Result Rule_swpConditions(params object[] keys)
    {
      Result result = Result.Success;

      ClearStateValue("BoolOnParentTab");
      SaveStateValue("CurrentTab", "Conditions");

      result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/CaseViewerTabConditions.ascx");
      AddTabId("Conditions", (string)keys[0], "Rule_swpConditions");
      result += SetAccessOnConditionsArea();

      return result;
    }
    #endregion
    #region Violations Methods
    public Result Rule_swpViolations(params object[] keys)
    {
      Result result = Result.Success;

      ClearStateValue("BoolOnParentTab");
      result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/CaseViewerTabViolations.ascx");
      // CurrentTab is saved after the fill, and this tab applies no area access call.
      SaveStateValue("CurrentTab", "Code Violations");
      AddTabId("Code Violations", (string)keys[0], "Rule_swpViolations");

      return result;
    }
    #endregion
    #region Details Methods
    public Result Rule_swpDetails(params object[] keys)
    {
      Result result = Result.Success;

      ClearStateValue("BoolOnParentTab");
      result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/CaseViewerDetails.ascx");
      SaveStateValue("CurrentTab", "Case Details");
      AddTabId("Case Details", (string)keys[0], "Rule_swpDetails");
      result += SetAccessOnDetailsArea();

      return result;
    }
    #endregion
    #region Attachments Methods
    public Result Rule_swpAttachments(params object[] keys)
    {
      Result result = Result.Success;

      ClearStateValue("BoolOnParentTab");
      SaveStateValue("CurrentTab", "Attachments");

      result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/CaseViewerTabAttachments.ascx");
      AddTabId("Attachments", (string)keys[0], "Rule_swpAttachments");

      // On success result is replaced, not merged, by the attachment access result.
      if (result.IsSuccess)
        result = SetAccessOnAttachmentArea();

      return result;
    }
    #endregion
    #region Parent/Child Methods
    public Result Rule_swpParentChild(params object[] keys)
    {
      Result result = Result.Success;

      ICase theCase = (ICase)CompList.GetByID(m_CASE);

      // Sets BoolOnParentTab to true, unlike the other tab rules, and fills the source control
      // without registering a tab ID.
      SaveStateValue("BoolOnParentTab", true);
      SaveStateValue("CurrentTab", "Related");

      result = FillTab(VContext.SourceID, (String)keys[0], PagePath + "/CaseViewerTabParentChild.ascx");
      SetParentChildGridTitles();

      return result;
    }
    #endregion
    #region Case Description Methods
    public Result Rule_swpCaseDescription(params object[] keys)
    {
      Result result = Result.Success;

      ICase theCase = (ICase)CompList.GetByID(m_CASE);

      // Also sets BoolOnParentTab. It uses m_defaultTabID both as CurrentTab and as the registered
      // tab name, and refreshes the parent/child grid titles.
      SaveStateValue("BoolOnParentTab", true);
      SaveStateValue("CurrentTab", m_defaultTabID);
      result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/CaseViewerTabCaseDesc.ascx");
      AddTabId(m_defaultTabID, (string)keys[0], "Rule_swpCaseDescription");
      result += SetAccessOnCaseDescriptionArea();
      SetParentChildGridTitles();

      return result;
    }
    #endregion
    #region Property Methods
    /// <summary>
    /// Fills the Sites tab, reviews the linked locations and sets access on the sites area.
    /// </summary>
    public Result Rule_swpProperty(params object[] keys)
    {
      Result result = Result.Success;

      ICase theCase = (ICase)CompList.GetByID(m_CASE);

      ClearStateValue("BoolOnParentTab");

      SaveStateValue("CurrentTab", "Sites");
      
      result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/CaseViewerTabProperty.ascx");
      AddTabId("Sites", (string)keys[0], "Rule_swpProperty");
      // Linked locations are reviewed after the tab control is filled, and access on the sites
      // area is applied last.
      result += OnReviewLinkedLocations();
      result += SetAccessOnSitesArea();

      return result;
    }
    #endregion
    #region Employees Methods
    public Result Rule_swpEmployees(params object[] keys)
    {
      Result result = Result.Success;
      ClearStateValue("BoolOnParentTab");
      SaveStateValue("CurrentTab", "Employees");

      result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/CaseViewerTabEmployees.ascx");
      AddTabId("Employees", (string)keys[0], "Rule_swpEmployees");
      result += SetAccessOnEmployeesArea();

      return result;
    }
    #endregion
    #region Logs Methods
    public Result Rule_swpLogs(params object[] keys)
    {
      Result result = Result.Success;

      ClearStateValue("BoolOnParentTab");
      SaveStateValue("CurrentTab", "Logs");
      result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/CaseViewerLogs.ascx");
      AddTabId("Logs", (string)keys[0], "Rule_swpLogs");
      result += SetAccessOnLogsArea();

      return result;
    }
    #endregion
    #region Related Records Methods
    public Result Rule_swpRelatedRecords(params object[] keys)
    {
      Result result = Result.Success;

      ClearStateValue("BoolOnParentTab");
      SaveStateValue("CurrentTab", "Related Records");

      // The related applications grid is set up before the tab control is filled.
      SetupRelatedApplicationsGrid();
      
      result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/CaseViewerTabRelatedRecords.ascx");
      AddTabId("Related Records", (string)keys[0], "Rule_swpRelatedRecords");
      result += ReloadApplicationServiceRequestCollection();
      result += ReloadServiceRequestCollection();
      // Incident collections reload only if the fill and both service request reloads succeeded.
      // Access on the area is set regardless.
      if (result.IsSuccess)
      {
        result += ReloadApplicationIncidentCollection();
        result += ReloadIncidentCollection();
      }

      result += SetAccessOnRelatedRecordsArea();

      return result;
    }
    #endregion

    #endregion

    #region Update Methods
    public Result AddCaseLinkedApplication()
    {
      Result result = Result.Success;
      return result;
    }

    public Result DeleteCaseLinkedApplication()
    {
      Result result = Result.Success;
      return result;
    }

    public Result UpdateCaseLinkedApplication()
    {
      Result result = Result.Success;
      return result;
    }

    /// <summary>
    /// Stores this control's ID in session as the popup source and opens the employee popup with
    /// false as its argument. Unlike the case-number popups, any previous source is overwritten
    /// rather than saved.
    /// </summary>
    public Result OnEmployeePopup()
    {
      Result result = Result.Success;

      VContext.Session[SessionPopupSource] = VContext.SourceID;
      result += CallChildApplet("Welririx.Resources.EmployeePopupIDApplet", new EventDelegate(EmployeePopupClosed), false);

      return result;
    }

    public Result EmployeePopupClosed(params object[] info)
    {
      Result result = Result.Success;

      // Acts only on a GridState result while a popup source is in session. That stored value is
      // the ID of the text box to fill.
      if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
      {
        string strTextBoxID = VContext.Session[SessionPopupSource].ToString();

        // The session entry is removed before the selection is checked, so closing without a
        // selection still ends the popup state.
        VContext.Session.Remove(SessionPopupSource);

        GridState gs = info[0] as GridState;
        if (gs.SelectedKey != null)
        {
          // The selected key is converted with Converter.CastToString before being written to the
          // text box.
          result = SetControlValue(strTextBoxID, Converter.CastToString(gs.SelectedKey));
        }
      }

      return result;
    }

    public Result UpdateDetailsGrid(params object[] val)
    {
      Result result = Result.Success;
      // Refreshes the "gridCaseDetails" grid, if it is found, by calling Refresh with true.
      GridState gsDetail = FindGridState("gridCaseDetails");
      if (gsDetail != null)
      {
        gsDetail.Refresh(true);
      }
      return result;
    }

    /// <summary>
    /// Opens the case details popup only when a case component exists. It passes the case type key
    /// and true, and DetailPopupClosed is registered as the callback. The session popup source is
    /// set to this control first.
    /// </summary>
    public Result OnAddDetail()
    {
      Result result = Result.Success;
      ICase theCase = (ICase)CompList.GetByID(m_CASE);
      if (theCase != null)
      {
        VContext.Session[SessionPopupSource] = VContext.SourceID;
        result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseDetailsPopupApplet", new EventDelegate(DetailPopupClosed), theCase.CaseType.CaseTypeKey, true);
      }
      return result;
    }
    #endregion Update Methods
  }
}
