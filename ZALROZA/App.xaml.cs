using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZALROZA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // Help's Exit stores "NO"; until then every start shows Help.
            if (Preferences.Get("FirstVisit", "YES") == "NO")
                MainPage = new AppShell();
            else
                MainPage = new Pages.Help();
        }
    }
}
