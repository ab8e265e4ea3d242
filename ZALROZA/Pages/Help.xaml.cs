/*
 * Shows a help page whose instruction texts stay hidden until the how-to button reveals them; the
 * exit button marks the first visit as done, installs a new shell as the main page and navigates
 * to its main route.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZALROZA.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Help : ContentPage
	{
		public Help ()
		{
			InitializeComponent ();
            Shell.SetTabBarIsVisible(this, true);
        }

        void Btn_Howto_Clicked(object sender, EventArgs e)
        {
            // Revealing is one-way, since nothing in this class hides these texts again.
            txt_Help1.IsVisible = true;
            txt_Help2.IsVisible = true;
            txt_Help3.IsVisible = true;
            txt_Help4.IsVisible = true;
            txt_Help5.IsVisible = true;
            txt_Help6.IsVisible = true;
        }

        async void Btn_Exit_Clicked(object sender, EventArgs e)
        {
            // The flag is stored in preferences, so it persists across app launches.
            Xamarin.Essentials.Preferences.Set("FirstVisit", "NO");
            // The shell must be installed first, because Shell.Current on the next line is read
            // from the application's main page.
            Application.Current.MainPage = new AppShell();
            await Shell.Current.GoToAsync("//main");
        }
    }
}
