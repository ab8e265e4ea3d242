/*
 * A page that shows the customer chosen elsewhere and sends the user to choose one, to the quick
 * or multi-item order with the picked invoice date, or to the balance. The chosen customer lives
 * only in the CustID preference, where "XXXX" means none. So this page rereads it every time it
 * appears, and each order and balance button checks it first.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZALROZA.Models;
using ZALROZA.ProjectClass;

namespace ZALROZA.Pages
{
    /// <summary>The chosen customer and the invoice date, and the ways to take its order.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Cust : ContentPage
    {
        JALVANIXDatabase LocalDb = new JALVANIXDatabase();

        public Cust()
        {
            InitializeComponent();
        }

        /// <summary>Shows the customer again each time, since choosing one happens on the Customer page.</summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // XXXX is the default for as long as the Customer page has never stored a CustID.
            string custID = Preferences.Get("CustID", "XXXX");
            lbl_Customer.Text = "No Customer Chosen";
            if (custID == "XXXX")
                return;
            // A CustID whose row is gone from CUST, for example after a new download, gives null,
            // and the label then shows the ID followed by an empty name.
            CUST cust = await LocalDb.db.Table<CUST>().Where(c => c.C_ID == custID).FirstOrDefaultAsync();
            lbl_Customer.Text = custID + " : " + cust?.C_NAME;
        }

        async Task<bool> CustomerChosen()
        {
            if (Preferences.Get("CustID", "XXXX") != "XXXX")
                return true;
            await DisplayAlert("Customer!", "Please Choose Customer First", "OK");
            return false;
        }

        async void btn_Customer_Clicked(object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync(nameof(Customer));
        }

        async void btn_Quick_Clicked(object sender, EventArgs e)
        {
            if (await CustomerChosen())
                await Navigation.PushAsync(new QuickOrder(dtp_InvDate.Date));
        }

        async void btn_Multi_Clicked(object sender, EventArgs e)
        {
            if (await CustomerChosen())
                await Navigation.PushAsync(new Cart_NewX(dtp_InvDate.Date));
        }

        async void btn_Balance_Clicked(object sender, EventArgs e)
        {
            if (await CustomerChosen())
                await Shell.Current.GoToAsync(nameof(CustomerBal));
        }
    }
}
