/*
 * Lists the downloaded customers sorted by name. Tapping one stores its ID, price code and type as
 * preferences, which the order and balance pages read, and goes back.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZALROZA.Models;
using ZALROZA.ProjectClass;

namespace ZALROZA.Pages
{
    /// <summary>The customers of the local CUST table; a tap chooses one for the order pages.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Customer : ContentPage
    {
        JALVANIXDatabase LocalDb = new JALVANIXDatabase();

        public Customer()
        {
            InitializeComponent();
            // This call is not awaited, so the page can show empty while the query runs; a missing
            // CUST table gives an alert and leaves the list empty.
            Show_Customers();
        }

        async void Show_Customers()
        {
            if (!await LocalDb.TableExists("CUST"))
            {
                await DisplayAlert("STOP!", "Please Download Customer Data First", "OK");
                return;
            }
            CustListView.ItemsSource = await LocalDb.db.Table<CUST>().OrderBy(c => c.C_NAME).ToListAsync();
        }

        async void CustListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var cust = (CUST)e.Item;
            Preferences.Set("CustID", cust.C_ID);
            Preferences.Set("CustPriCode", cust.C_PRICODE);
            Preferences.Set("CustType", cust.C_TYPE);
            await Shell.Current.GoToAsync("..");
        }
    }
}
