/*
 * Builds the quick order page from its XAML, then gives three list views item templates from
 * cell-creating methods.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ZALROZA.Pages
{
    public partial class QuickOrder : ContentPage
    {
        public QuickOrder()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which assigns the named list view fields used here.
            ItemListView.ItemTemplate = new DataTemplate(CreateOrderLineCell);
            CartListView.ItemTemplate = new DataTemplate(CreateCartItemCell);
            detHistoryView.ItemTemplate = new DataTemplate(CreateHistoryCell);
        }
    }
}
