/*
 * Code-behind for the "Case Parcel" page. It declares parcel ID, type and location edit boxes and
 * separate address and parcel grids in their own group boxes. During init it only sets the title
 * and attaches an empty Load handler.
 */
using System;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.Core.Business;
using Welririx.CDR;

namespace Welririx.CDR.CodeEnforcement
{
	public class SiteParcelEdit : Page
	{
		protected EditBox ParcelIDEditBox;
		protected NavigationBar NavigationBar1;
		protected GroupBox GroupBox1;
		protected Button button1;
		protected EditBox APTypeEditBox;
		protected Grid gAddressesGrid;
		protected GroupBox gbAddress;
		protected Grid gParcelsGrid;
		protected GroupBox gbParcel;
		protected EditBox PLocationEditBox;

		private void Page_Load(object sender, System.EventArgs e)
		{
		
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.HeaderTitle = "Case Parcel";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
