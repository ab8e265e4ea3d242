/*
 * Replaces each local table with the server's copy, one call after another. It then makes sure the
 * CART table exists and shows how many rows each table got. One HttpClient, made with the page,
 * carries the day's key for all seven calls.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using JALVANIX.UTILITY;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZALROZA.Models;
using ZALROZA.ProjectClass;

namespace ZALROZA.Pages
{
    /// <summary>Downloads the server's tables into the local database.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataManagement : ContentPage
    {
        JALVANIXDatabase LocalDb = new JALVANIXDatabase();

        HttpClient client = new HttpClient();

        public DataManagement()
        {
            InitializeComponent();
            client.DefaultRequestHeaders.Add("JALVANIXKey", JALVANIXUtility.GetMd5Hash(JALVANIXUtility.JALVANIXPasswordGenerator(DateTime.Today)));
        }

        async void btn_Download_Clicked(object sender, EventArgs e)
        {
            activity_indicator.IsRunning = true;
            try
            {
                // The calls are awaited in order. If one fails, the rest are skipped, the tables
                // already replaced keep their new rows, and the counts label keeps its old text.
                string counts = await Download<CUST>("CUST")
                    + await Download<CUDEPT>("CUDEPT")
                    + await Download<IT>("IT")
                    + await Download<ITG>("ITG")
                    + await Download<DEPT>("DEPT")
                    + await Download<orcupr>("ORCUPR")
                    + await Download<invdet>("INVDET");
                // CART is not downloaded, so it is only created when missing, and any cart lines
                // survive a download.
                await LocalDb.db.CreateTableAsync<CART>();
                lbl_Counts.Text = counts.TrimEnd();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Download Failed!", ex.Message, "OK");
            }
            activity_indicator.IsRunning = false;
        }

        /// <summary>Replaces the local table with the server's rows and tells how many came.</summary>
        async Task<string> Download<T>(string call) where T : new()
        {
            string json = await client.GetStringAsync(Preferences.Get("ServerIpAddress", "XXXX") + "/MOBILE/" + call);
            var rows = JsonConvert.DeserializeObject<List<T>>(json);
            await LocalDb.db.DropTableAsync<T>();
            await LocalDb.db.CreateTableAsync<T>();
            await LocalDb.db.InsertAllAsync(rows);
            // For example, 12 customers give "CUST : 12" and a newline; the caller joins these
            // strings and trims the last newline.
            return typeof(T).Name + " : " + rows.Count + "\n";
        }
    }
}
