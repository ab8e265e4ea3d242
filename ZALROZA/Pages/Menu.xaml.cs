/*
 * A page with two buttons that open, through Shell routes named after the page classes, the user's
 * invoices of today and the data download.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZALROZA.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Menu : ContentPage
    {
        public Menu()
        {
            InitializeComponent();
        }

        async void btn_DailyList_Clicked(object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync(nameof(DailyList));
        }

        async void btn_Data_Clicked(object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync(nameof(DataManagement));
        }
    }
}
