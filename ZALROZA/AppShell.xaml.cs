/*
 * Builds the app's Shell and registers four page types as named routes for Shell navigation.
 */
using Xamarin.Forms;

namespace ZALROZA
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();

            // Each route name is its page class name via nameof, so navigation strings must match
            // that name exactly.
            Routing.RegisterRoute(nameof(Pages.DataManagement), typeof(Pages.DataManagement));
            Routing.RegisterRoute(nameof(Pages.DailyList), typeof(Pages.DailyList));
            Routing.RegisterRoute(nameof(Pages.Customer), typeof(Pages.Customer));
            Routing.RegisterRoute(nameof(Pages.CustomerBal), typeof(Pages.CustomerBal));
        }
    }
}
