using Zalroza.InventoryPages;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZALROZA.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Cart_NewX : ContentPage
    {
        /// <summary>
        /// Cart screen whose bindings resolve against a new CartviewModel created per page
        /// instance.
        /// </summary>
        public Cart_NewX()
        {
            InitializeComponent();
            // Set after InitializeComponent so the compiled layout exists before bindings attach.
            this.BindingContext = new CartviewModel();
        }
    }
}
