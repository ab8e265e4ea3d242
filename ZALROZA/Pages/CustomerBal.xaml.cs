/*
 * Loads, once each time the page is created, the invoices the server lists for the chosen
 * customer, and shows them. Tapping one opens its detail with its number, discount and amount. The
 * request carries a key header computed from today's date, as the app's other server calls do.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using JALVANIX.UTILITY;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZALROZA.Models;

namespace ZALROZA.Pages
{
    /// <summary>The chosen customer's invoices, from the server.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerBal : ContentPage
    {
        public CustomerBal()
        {
            InitializeComponent();
            Show_Balance();
        }

        async void Show_Balance()
        {
            string custID = Preferences.Get("CustID", "XXXX");
            Title = "Balance - " + custID;
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Add("JALVANIXKey", JALVANIXUtility.GetMd5Hash(JALVANIXUtility.JALVANIXPasswordGenerator(DateTime.Today)));
            try
            {
                // A non-success status, an unreachable server or JSON that cannot be read all end
                // in the alert, and the list stays empty.
                string json = await client.GetStringAsync(Preferences.Get("ServerIpAddress", "XXXX") + "/MOBILE/CustomerBal/" + custID);
                BalListView.ItemsSource = JsonConvert.DeserializeObject<List<invhdr>>(json);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Alert", "Server not reached: " + ex.Message, "OK");
            }
        }

        async void BalListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var inv = (invhdr)e.Item;
            await Navigation.PushAsync(new InvoiceDetail(inv.h_invno, inv.h_disc, inv.h_amt));
        }
    }
}
