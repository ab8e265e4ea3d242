/*
 * Asks the server, once when the page is created, for the invoices of the logged-in user and lists
 * them; a tap opens that invoice's lines with its profit, discount and amount. The user comes from
 * the UserID preference that the login stores, so before any login the address ends in XXXX.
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
    /// <summary>The logged-in user's invoices of today, from the server.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DailyList : ContentPage
    {
        public DailyList()
        {
            InitializeComponent();
            Show_DailyList();
        }

        async void Show_DailyList()
        {
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Add("JALVANIXKey", JALVANIXUtility.GetMd5Hash(JALVANIXUtility.JALVANIXPasswordGenerator(DateTime.Today)));
            try
            {
                // GetStringAsync throws on a non-success status, so a refused call reaches the
                // same alert as an unreachable server.
                string json = await client.GetStringAsync(Preferences.Get("ServerIpAddress", "XXXX") + "/MOBILE/DailyList/" + Preferences.Get("UserID", "XXXX"));
                DailyListView.ItemsSource = JsonConvert.DeserializeObject<List<invhdr>>(json);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Alert", "Server not reached: " + ex.Message, "OK");
            }
        }

        async void DailyListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var inv = (invhdr)e.Item;
            await Navigation.PushAsync(new DailyDetList(inv.h_invno, inv.h_profit, inv.h_disc, inv.h_amt));
        }
    }
}
