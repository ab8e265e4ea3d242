/*
 * Checks the item list, the picture gallery and the zoom container used to view a picture.
 * Pictures are found by item id in an Images folder under the user's documents, which the tests
 * write into before the Stage starts. Either a .jpg or a .JPG file is matched, and NoImage.png is
 * the fallback. The last test drives PinchToZoomAndPanContainer with no Stage at all: it sends
 * gesture events through the container's two recognizers and reads the content's Scale and
 * Translation.
 */
using System.IO;
using Xamarin.Forms;
using Xunit;
using ZALROZA.ProjectClass;

namespace ZALROZA.Tests
{
    public class ItemTests
    {
        /// <summary>
        /// DoNotVerify returns the path even when the folder does not exist yet; the tests create
        /// it themselves.
        /// </summary>
        static string Images => Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments, System.Environment.SpecialFolderOption.DoNotVerify), "Images");

        [Fact]
        public void ItemsTabListsTheActiveItemsOnly()
        {
            using var stage = new Stage();
            stage.Ready(Customers.GreenMarket);
            stage.Run("tab Items");
            Assert.Equal("APPLE GALA 40CT | 1001", stage.Row("ItemListView", 0));
            Assert.Equal("PALLET PACK CHARGE | 3002", stage.Row("ItemListView", 5));
            Assert.DoesNotContain("SOY SAUCE", stage.Phone.Show());
        }

        [Fact]
        public void GalleryShowsAnItemsJpgOrJPGPictureElseTheNoImagePicture()
        {
            Directory.CreateDirectory(Images);
            File.WriteAllBytes(Path.Combine(Images, "1001.jpg"), new byte[] { 1 });
            File.WriteAllBytes(Path.Combine(Images, "1002.JPG"), new byte[] { 2 });
            // Item 1002 is left with only an upper-case .JPG, to check that this extension is
            // found too.
            File.Delete(Path.Combine(Images, "1002.jpg"));
            using var stage = new Stage();
            stage.Run("tab Images");
            // Before Ready there is no item data, so the Images tab stops with an alert.
            Assert.Equal("STOP!: Please Download Item Data First", stage.AlertText);

            stage.Run("answer OK");
            stage.Ready(Customers.GreenMarket);
            stage.Run("tab Images", "select GroupList 2");
            Assert.Equal("APPLE GALA", stage.Row("FileNames", 0));
            stage.Run("select FileNames 0");
            // The image source is the full file path, while File_Name shows the item id with a
            // lower-case .jpg whatever case the file has.
            Assert.Equal(Path.Combine(Images, "1001.jpg"), stage.Text("img_item"));
            Assert.Equal("1001.jpg", stage.Text("File_Name"));
            stage.Run("select FileNames 1");
            Assert.Equal(Path.Combine(Images, "1002.JPG"), stage.Text("img_item"));
            Assert.Equal("1002.jpg", stage.Text("File_Name"));
            stage.Run("select GroupList 0", "select FileNames 0");
            // Item 2001 has no file, so the fallback picture shows under the file name it would
            // have had.
            Assert.Equal("NoImage.png", stage.Text("img_item"));
            Assert.Equal("2001.jpg", stage.Text("File_Name"));
        }

        [Fact]
        public void AnOrderRowsDescriptionOpensItsPictureUntilClose()
        {
            Directory.CreateDirectory(Images);
            File.WriteAllBytes(Path.Combine(Images, "1001.jpg"), new byte[] { 1 });
            using var stage = new Stage();
            stage.Ready(Customers.GreenMarket);
            // Tapping the row's description label opens the picture page; Close returns to the
            // order page.
            stage.Run("tap btn_Multi", "type txt_itemgroup apple", "tap ItemListView 0 APPLE GALA 40CT (40CT)");
            Assert.IsType<Pages.Image>(stage.Phone.Page);
            Assert.Equal(Path.Combine(Images, "1001.jpg"), stage.Text("img_item"));
            stage.Run("tap Close");
            Assert.IsType<Pages.Cart_NewX>(stage.Phone.Page);
        }

        [Fact]
        public void PinchZoomsBetweenOneAndTheMaximumAndPanStaysWithinTheZoomedView()
        {
            var content = new BoxView();
            var container = new PinchToZoomAndPanContainer { Content = content };
            // Layout gives the content a 400 × 500 size, and the zoom and pan limits below are
            // worked out from it.
            content.Layout(new Rectangle(0, 0, 400, 500));
            // The container's first recognizer handles pinches and its second handles pans.
            var pinch = (IPinchGestureController)container.GestureRecognizers[0];
            var pan = (IPanGestureController)container.GestureRecognizers[1];

            void Pinch(double scale)
            {
                pinch.SendPinchStarted(container, new Point(0.5, 0.5));
                pinch.SendPinch(container, scale, new Point(0.5, 0.5));
                pinch.SendPinchEnded(container);
            }
            void Pan(double x, double y)
            {
                pan.SendPanStarted(container, 1);
                pan.SendPan(container, x, y, 1);
                pan.SendPanCompleted(container, 1);
            }

            Pan(-50, -50);
            // At scale 1 there is nothing to pan into, so the translation stays at 0.
            Assert.Equal((0d, 0d), (content.TranslationX, content.TranslationY));

            Pinch(3);
            Assert.Equal(3, content.Scale);
            // A 3× pinch about the centre (0.5, 0.5) shifts the content by (scale − 1) × size ×
            // 0.5. That is 2 × 400 × 0.5 = 400 and 2 × 500 × 0.5 = 500, both negative.
            Assert.Equal((-400d, -500d), (content.TranslationX, content.TranslationY));
            Pinch(3);
            // A second 3× would give 9, but the scale stops at MaxScale.
            Assert.Equal(PinchToZoomAndPanContainer.MaxScale, content.Scale);

            Pan(1000, -5000);
            // A pan is held between 0 and the zoomed overflow: x 1000 clamps to 0 and y −5000
            // clamps to −1500.
            Assert.Equal((0d, -1500d), (content.TranslationX, content.TranslationY));
            Pan(-100, 100);
            // Later pans add to the current position: (0 − 100, −1500 + 100).
            Assert.Equal((-100d, -1400d), (content.TranslationX, content.TranslationY));

            Pinch(0.01);
            Assert.Equal(1, content.Scale);
            // Zooming below 1 clamps the scale to 1 and sets the translation back to 0.
            Assert.Equal((0d, 0d), (content.TranslationX, content.TranslationY));
        }
    }
}
