/*
 * Checks logging in and downloading data, reading the results from the stored preferences and from
 * the page labels. The app reads the server address and user from Preferences, so a test can
 * redirect the app to another server or break the connection by setting ServerIpAddress itself.
 * Download runs twice to show that each table is replaced, not added to.
 */
using Xamarin.Essentials;
using Xunit;

namespace ZALROZA.Tests
{
    public class SettingTests
    {
        [Fact]
        public void LoginStoresTheServersUserAndAWrongPasswordShowsItsRefusal()
        {
            using var stage = new Stage();
            stage.LogIn("AMY", "0000");
            // A wrong password leaves UserID unset, so the XXXX default comes back.
            Assert.Equal("Login Failed!: Wrong User ID or Password", stage.AlertText);
            Assert.Equal("XXXX", Preferences.Get("UserID", "XXXX"));

            // After a correct login the server address, the user and the user's sales category are
            // stored.
            stage.Run("answer OK", "type txt_Password 5678", "tap btn_Login");
            Assert.Null(stage.Phone.Alert);
            Assert.Equal(stage.Url, Preferences.Get("ServerIpAddress", ""));
            Assert.Equal("AMY", Preferences.Get("UserID", ""));
            Assert.Equal("SLS", Preferences.Get("SalesCat", ""));
            Assert.Equal("Logged in : AMY", stage.Text("lbl_User"));
        }

        [Fact]
        public void DownloadReplacesEachTableWithTheServersRowsAndCreatesTheCart()
        {
            using var stage = new Stage();
            stage.LogIn();
            stage.Run("tap btn_Data", "tap btn_Download");
            // One count per downloaded table, each on its own line.
            const string counts = "CUST : 4\nCUDEPT : 3\nIT : 7\nITG : 3\nDEPT : 10\norcupr : 3\ninvdet : 5";
            Assert.Equal(counts, stage.Text("lbl_Counts"));

            // A second download gives the same counts, so rows are replaced rather than added. The
            // local cart table exists afterwards.
            stage.Run("tap btn_Download");
            Assert.Equal(counts, stage.Text("lbl_Counts"));
            Assert.True(new ProjectClass.JALVANIXDatabase().TableExists("cart").Result);
        }

        [Fact]
        public void DownloadFromAnUnreachableServerShowsAnAlert()
        {
            using var stage = new Stage();
            stage.Run("tab Home", "tap btn_Data");
            // Points the download at port 1 on the local machine, where the test expects no
            // server.
            Preferences.Set("ServerIpAddress", "http://127.0.0.1:1");
            stage.Run("tap btn_Download");
            Assert.StartsWith("Download Failed!: ", stage.AlertText);
            // After a failed download the counts label stays empty or unset.
            Assert.Equal("", stage.Text("lbl_Counts") ?? "");
        }
    }
}
