<%@ Page Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:EditBox id="ebDetailType" runat="server" Bind="CaseDetail.CaseDetailType.Description" ReadOnly="true" />
<wx:TabPane id="tpViewerDetail" runat="server">
  <wx:TabPage id="tbDetail" runat="server" Title="Details" Method="Rule_swpDetails" />
  <wx:TabPage id="tbComment" runat="server" Title="Comments" Method="Rule_swpComments" />
</wx:TabPane>
<wx:Button id="saveButton" runat="server" Rule="OnSave" />
<wx:Button id="btnSaveClose" runat="server" Rule="OnClickSaveAndClose" />
