/*
 * Shows the line items of one invoice. The constructor sets the title and starts an async fetch of
 * the invoice's detail rows from the server, then stores the invoice-level discount, total and
 * profit passed in. When the rows arrive, they fill the list view and the totals labels, which mix
 * row sums with those stored invoice figures. For users whose sales category is "SLS", profit and
 * margin are shown as zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using JALVANIX.UTILITY;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using ZALROZA.Models;
using ZALROZA.ProjectClass;

namespace ZALROZA.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DailyDetList : ContentPage
    {
        JALVANIXDatabase LocalDb = new JALVANIXDatabase();

        /// <summary>
        /// This is read once, when the page is created, so a server address changed later is not
        /// seen by this page.
        /// </summary>
        string endPoint = Preferences.Get("ServerIpAddress", "XXXX") + "/MOBILE/";

        decimal discAmt = 0.00m;
        decimal totinvAmt = 0.00m;
        decimal totProfit = 0.00m;

        public DailyDetList(string invNo, decimal invProfit, decimal invDiscAmt, decimal invamt)
        {
            InitializeComponent();

            Title = "Order Detail - Invoice : " + invNo;

            Show_DailyDetList(invNo);

            // Show_DailyDetList returns here at its first await that does not finish at once. It
            // reads these fields only after the server reply, so in that case they are already set
            // when the labels use them.
            discAmt = invDiscAmt;
            totinvAmt = invamt;
            totProfit = invProfit;
        }

        public async void Show_DailyDetList(string invNo)
        {
            var userID = Preferences.Get("UserID", "XXXX");
            var salesCat = Preferences.Get("SalesCat", "XXXX");

            List<DailyDet> items = null;

            var status = Connectivity.NetworkAccess;
            if (status != NetworkAccess.Internet)
            {
                await DisplayAlert("Alert", "Please check Iternet Connection", "ok");
                return;
            }

            HttpClient client = new HttpClient();

            // The header value is built from DateTime.Today, so it differs from one day to the
            // next.
            var jalvanixDaily = JALVANIXUtility.GetMd5Hash(JALVANIXUtility.JALVANIXPasswordGenerator(DateTime.Today));

            client.DefaultRequestHeaders.Add("JALVANIXKey", jalvanixDaily);

            var uri = endPoint + "DailyDetList/" + invNo;
            string response;
            try
            {
                response = await client.GetStringAsync(uri);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Alert", "Server not reached: " + ex.Message, "ok");
                return;
            }
            items = JsonConvert.DeserializeObject<List<DailyDet>>(response);

            DailyDetListView.ItemsSource = string.Empty;
            DailyDetListView.ItemsSource = items;

            // Quantity and amount totals come from the fetched rows, while discount, invoice total
            // and profit come from the constructor arguments.
            int totItemCnt = items.Sum(i => i.i_qty);

            lbl_totqty.Text = totItemCnt.ToString();

            decimal SubTotInvoicAmt = items.Sum(i => i.i_damt);

            lbl_totamt.Text = SubTotInvoicAmt.ToString("C2");

            lbl_discamt.Text = discAmt.ToString("C2");

            lbl_totinvoice.Text = "Total Invoice Amount : " + totinvAmt.ToString("C2");

            lbl_totprofit.Text = "Profit : " + totProfit.ToString("C2");

            decimal marginPer = 0m;

            // This guards the decimal division, which would throw on a zero subtotal. For example,
            // a profit of 25 over a subtotal of 200 gives a margin of 12.50%.
            if (totProfit == 0 || SubTotInvoicAmt == 0)
            {
                marginPer = 0m;
            }
            else
            {
                marginPer = (totProfit / SubTotInvoicAmt) * 100;
            }

            lbl_totmargin.Text = "Margin : " + marginPer.ToString("F2") + "%";

            // This runs after the labels are filled and overwrites profit and margin with zero for
            // this category. It also clears the stored totProfit.
            if (salesCat == "SLS")
            {
                totProfit = 0.00m;
                lbl_totprofit.Text = "Profit : " + totProfit.ToString("C2");

                marginPer = 0m;
                lbl_totmargin.Text = "Margin : " + marginPer.ToString("F2") + "%";
            }

        }


    }
}
