/*
 * Shows the line items of one invoice, fetched as JSON from the server and bound to a list view
 * with quantity and amount totals. The constructor stores the trimmed invoice number plus the
 * discount and invoice total the caller passes in, then starts the load; the discount and total
 * are displayed as given, not recomputed from the items.
 */
namespace ZALROZA.Pages {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net.Http;
	using JALVANIX.UTILITY;
	using Newtonsoft.Json;
	using ZALROZA.Models;
	using ZALROZA.ProjectClass;
	using Xamarin.Essentials;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class InvoiceDetail : ContentPage {

		private string _InvNo = "";

		private JALVANIXDatabase LocalDb = new JALVANIXDatabase ();

		/// <summary>
		/// Read once when the page is created; without a stored server address the given default is
		/// used.
		/// </summary>
		private string endPoint = Preferences.Get ("ServerIpAddress", "XXXX") + "/MOBILE/";

		private decimal invDiscount = 0.00m;

		private decimal totInvAmt = 0.00m;

		/// <summary>
		/// invNo must not be null, because it is trimmed.
		/// </summary>
		public InvoiceDetail (string invNo, decimal discount, decimal totinvamt) {
			InitializeComponent ();
			_InvNo = invNo.Trim ();
			invDiscount = discount;
			totInvAmt = totinvamt;
			Title = "Invoice Detail (" + _InvNo + ")";
			Show_inv ();
			// Show_Invdet is async void, so the constructor returns before the list has loaded.
			Show_Invdet ();
		}

		public void Show_inv () {
		}

		public async void Show_Invdet () {
			List<invdetlist> invdet = null;
			if (Connectivity.NetworkAccess != NetworkAccess.Internet) {
				await DisplayAlert ("Alert", "Please check Iternet Connection", "ok");
				return;
			}
			HttpClient client = new HttpClient ();
			// The key is derived from today's date, so it changes each day.
			string key = JALVANIXUtility.GetMd5Hash (JALVANIXUtility.JALVANIXPasswordGenerator (DateTime.Today));
			client.DefaultRequestHeaders.Add ("JALVANIXKey", key);
			string url = endPoint + "INVDETLIST/" + _InvNo;
			string json;
			try {
				json = await client.GetStringAsync (url);
			}
			catch (Exception ex) {
				await DisplayAlert ("Alert", "Server not reached: " + ex.Message, "ok");
				return;
			}
			// Sorting by i_dept keeps items of the same department next to each other in the list.
			invdet = JsonConvert.DeserializeObject<List<invdetlist>> (json).OrderBy (x => x.i_dept).ToList ();

			decimal totQty = invdet.Sum (x => x.i_qty);
			lbl_totQty.Text = totQty.ToString ().Trim ();
			decimal totDamt = invdet.Sum (x => x.i_damt);
			// The C format uses the current culture's currency symbol and decimal places.
			lbl_totDamt.Text = string.Format ("{0:C}", totDamt);
			lbl_discount.Text = string.Format ("{0:C}", invDiscount);
			lbl_totInvoice.Text = string.Format ("{0:C}", totInvAmt);

			InvdetListView.ItemsSource = string.Empty;
			InvdetListView.ItemsSource = invdet;
		}
	}
}
