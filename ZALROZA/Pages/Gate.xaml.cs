/*
 * Lets the user set the server address, log in, and open the data download. The address is saved
 * on every keystroke, trimmed and without a trailing slash, because each server call appends
 * "/MOBILE/..." to it. A successful login keeps the UserID and SalesCat from the server's answer
 * in preferences, where DailyList reads the UserID.
 */
using System;
using System.Net.Http;
using System.Text;
using JALVANIX.UTILITY;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZALROZA.Pages
{
    /// <summary>The server's web address, the salesperson's login, and the way to the data download.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Gate : ContentPage
    {
        public Gate()
        {
            InitializeComponent();
        }

        void btn_IpSetup_Clicked(object sender, EventArgs e)
        {
            // Shows the saved address, empty when none was saved, so it can be edited.
            txt_ServerIp.Text = Preferences.Get("ServerIpAddress", "");
            txt_ServerIp.IsVisible = true;
        }

        void txt_ServerIp_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TrimEnd removes every trailing slash, so the path added later starts with exactly
            // one.
            Preferences.Set("ServerIpAddress", e.NewTextValue.Trim().TrimEnd('/'));
        }

        async void btn_Login_Clicked(object sender, EventArgs e)
        {
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Add("JALVANIXKey", JALVANIXUtility.GetMd5Hash(JALVANIXUtility.JALVANIXPasswordGenerator(DateTime.Today)));
            string login = JsonConvert.SerializeObject(new { UserID = txt_UserID.Text, Password = txt_Password.Text });
            try
            {
                var response = await client.PostAsync(Preferences.Get("ServerIpAddress", "XXXX") + "/MOBILE/Login", new StringContent(login, Encoding.UTF8, "application/json"));
                string answer = await response.Content.ReadAsStringAsync();
                // On a refusal the server's answer text is shown as it is, and the stored UserID
                // and SalesCat stay unchanged.
                if (!response.IsSuccessStatusCode)
                {
                    await DisplayAlert("Login Failed!", answer, "OK");
                    return;
                }
                var user = JObject.Parse(answer);
                Preferences.Set("UserID", (string)user["UserID"]);
                Preferences.Set("SalesCat", (string)user["SalesCat"]);
                lbl_User.Text = "Logged in : " + user["UserID"];
            }
            catch (Exception ex)
            {
                await DisplayAlert("Server!", "Server not reached: " + ex.Message, "OK");
            }
        }

        async void btn_Data_Clicked(object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync(nameof(DataManagement));
        }
    }
}
