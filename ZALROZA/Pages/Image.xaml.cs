/*
 * Shows one item's picture on its own page. The constructor loads the layout, then looks in an
 * Images folder under the documents folder for a file named after the item code. It tries a ".jpg"
 * extension first, then ".JPG", and falls back to a placeholder image. The exit handler closes the
 * page by popping it from the modal stack.
 */
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZALROZA.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Image : ContentPage {
        public Image(string itemCode) {
            // This must run before ShowImageFile so that img_item and File_Name exist when they
            // are set.
            InitializeComponent();
            ShowImageFile(itemCode);
        }

        /// <summary>
        /// Being async void, an exception thrown here, such as for an unsupported platform, does not
        /// reach the constructor that calls it.
        /// </summary>
        protected async void ShowImageFile(string itemCode) {
            string directoryPath = "";
            // Both supported platforms build the same folder path; any other platform throws
            // before a file is checked.
            switch (Device.RuntimePlatform) {
                case Device.iOS:
                    directoryPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Images";
                    break;
                case Device.Android:
                    directoryPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Images";
                    break;
                default:
                    throw new NotImplementedException("Platform not supported");
            }
            string imagePath = "";
            string imageName = itemCode + ".jpg";
            try {
                imagePath = Path.Combine(directoryPath, imageName);
                if (File.Exists(imagePath)) {
                    img_item.Source = imagePath;
                }
                else {
                    // Only the extension changes to "JPG"; the folder and item code stay as they are.
                    imagePath = Path.Combine(directoryPath, itemCode + ".JPG");
                    if (File.Exists(imagePath)) {
                        img_item.Source = imagePath;
                    }
                    else {
                        // Reached when neither casing exists; for example, code A1 with only
                        // A1.png on disk shows this placeholder.
                        img_item.Source = "NoImage.png";
                    }
                }
            }
            catch (Exception ex) {
                // Failures from Path.Combine or File.Exists land here, for example when the item
                // code holds characters that are invalid in a path. The label below is still set
                // afterwards.
                await this.DisplayAlert("Alert", ex.Message, "ok");
            }
            // The label always shows the ".jpg" name, even when the ".JPG" file or the placeholder
            // is displayed.
            File_Name.Text = imageName;
        }

        public async void CMD_EXIT(object sender, EventArgs e) {
            // This expects the page to have been opened with PushModalAsync.
            await Navigation.PopModalAsync();
            return;
        }
    }
}
