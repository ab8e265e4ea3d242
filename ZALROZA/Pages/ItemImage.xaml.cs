/*
 * Lets the user browse item pictures in two steps. When the page appears, every ITG row, ordered
 * by I_ID, fills GroupList, or an alert asks for a download if that table is missing. Picking a
 * group fills FileNames with the IT rows whose I_CLASS matches the group's trimmed I_ID. Picking
 * an item looks for its image in the Images folder under the documents directory. All database
 * calls share the LocalDb field.
 */
using System;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ZALROZA.ProjectClass;
using ZALROZA.Models;


namespace ZALROZA.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemImage : ContentPage
    {
        private JALVANIXDatabase LocalDb = new JALVANIXDatabase();

        public ItemImage()
        {
            Title = "Image Gallery";

            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            //  Exists Table
            if (await LocalDb.TableExists("ITG"))
            {
                string strSql = " SELECT *\r\n" +
                                "                                FROM ITG\r\n" +
                                "                                ORDER BY I_ID";

                // This runs on every appearance, so coming back to the page reloads the group
                // list.
                GroupList.ItemsSource = await LocalDb.db.QueryAsync<ITG>(strSql, new object[] { });
            }
            else
            {
                // Without the ITG table, GroupList keeps whatever source it already had.
                await DisplayAlert("STOP!", "Please Download Item Data First", "OK");
            }
        }

        private async void OnGroupViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //  Item Group Class
            ITG ItemGrp = e.CurrentSelection.FirstOrDefault() as ITG;

            try
            {
                string strSql = "SELECT * \r\n" +
                                "                                FROM IT \r\n" +
                                "                                WHERE I_CLASS = ?\r\n" +
                                "                                ORDER BY I_ID";
                // The trimmed group I_ID binds to the single ? placeholder. If the selection is
                // null, the I_ID access throws inside the try, and the catch shows the message as
                // an alert.
                FileNames.ItemsSource = await LocalDb.db.QueryAsync<IT>(strSql, new object[] { ItemGrp.I_ID.Trim() });
            }
            catch (Exception ex) { await DisplayAlert("Alerts", ex.Message, "ok"); }
        }

        private void OnItemViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //  Item Class
            IT Item = e.CurrentSelection.FirstOrDefault() as IT;

            ShowImageFile(Item.I_ID.Trim());
        }

        //  ItemID에따른 Image Show
        protected void ShowImageFile(string itemID)
        {
            String filePath = "";

            // Both handled platforms build the same folder path; any other platform throws before
            // the file lookup.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    filePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/Images";
                    break;
                case Device.Android:
                    filePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/Images";
                    break;
                default:
                    throw new NotImplementedException("Platform not supported");
            }

            string jpgPath = "";

            //  파일 확장자 jpg
            string fName = itemID + ".jpg";

            try
            {
                jpgPath = Path.Combine(filePath, fName);

                // For itemID "A100", Images/A100.jpg is tried first, then Images/A100.JPG, and
                // NoImage.png is shown if neither exists.
                if (File.Exists(jpgPath))
                { img_item.Source = jpgPath; }
                else
                {
                    // jpg -> JPG
                    jpgPath = Path.Combine(filePath, itemID + ".JPG");
                    if (File.Exists(jpgPath))
                    { img_item.Source = jpgPath; }
                    else
                    { img_item.Source = "NoImage.png"; }
                }
            }
            catch (Exception ex) { DisplayAlert("Alert", ex.Message, "ok"); }

            // The label always shows the lowercase ".jpg" name, even when the ".JPG" file or the
            // fallback image was shown.
            File_Name.Text = fName;
        }
    }
}
