/*
 * Lists the active items of the local IT table and reloads them each time the page appears, so a
 * new download shows up the next time it opens; before any download the list stays empty, with no
 * alert.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZALROZA.Models;
using ZALROZA.ProjectClass;

namespace ZALROZA.Pages
{
    /// <summary>The active items of the local IT table.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Item : ContentPage
    {
        JALVANIXDatabase LocalDb = new JALVANIXDatabase();

        public Item()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (await LocalDb.TableExists("IT"))
                ItemListView.ItemsSource = await LocalDb.db.Table<IT>().Where(i => i.I_ACTIVE == "Y").OrderBy(i => i.I_ID).ToListAsync();
        }
    }
}
