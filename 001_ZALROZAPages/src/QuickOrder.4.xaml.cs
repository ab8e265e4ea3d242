using System;
using ZALROZA.Constants;
using ZALROZA.DataAccess;
using ZALROZA.Messages;
using ZALROZA.Models;
using ZALROZA.Singleton;
using ZALROZA.Util;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZALROZA.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuickOrder : ContentPage
    {
        private static Logger _logger = Logger.Instance;
        public static bool IsRecallable = false;

        public QuickOrder()
        {
            InitializeComponent();
        }

        private void OnButtonClicked(object sender, System.EventArgs e)
        {
            // Ignores events raised by anything other than a Button.
            if (!(sender is Button btn)) return;

            // The message is published under the AppShell type, so only subscribers registered for
            // AppShell with this trigger key receive it; the new instance serves as the sender.
            MessagingCenter.Send<AppShell>(new AppShell(), Constants.PageTriggers.CALL_TRIGGER);
        }
    }
}
