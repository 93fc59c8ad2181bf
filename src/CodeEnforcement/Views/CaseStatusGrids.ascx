<%@ Control Language="c#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.CDR.CodeEnforcement" %>
<wx:GroupBox id="gbStatus" runat="server" />
<wx:Grid id="gRequiredStatus" runat="server" />
<wx:Grid id="gOpenCaseStatus" runat="server" />
<wx:Grid id="gCondStatus" runat="server" />
<wx:Grid id="gFeeStatus" runat="server" />
<wx:Grid id="grevStatus" runat="server" />
<wx:Grid id="gInspStatus" runat="server" />
<wx:Grid id="gHearingStatus" runat="server" />
