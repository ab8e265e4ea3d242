/*
 * Runs the app's start flow on a first visit: Help shows until its Exit button is tapped, which
 * puts the shell up, and a later start goes straight to the shell.
 */
using Xamarin.Forms;
using Xunit;

namespace ZALROZA.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstVisitShowsHelpUntilExitThenTheShellFromTheNextStartOn()
        {
            using var stage = new Stage(firstVisit: true);
            Assert.IsType<Pages.Help>(stage.Phone.Page);

            stage.Run("tap Btn_Howto");
            Assert.Equal("2. Click IP Setup Button \U000F070F", stage.Text("txt_Help2"));
            stage.Run("tap Btn_Exit");
            Assert.IsType<AppShell>(Application.Current.MainPage);
            Assert.IsType<Pages.Menu>(stage.Phone.Page);

            // The stage is not rebuilt, so preferences from this run carry over and this restart
            // must skip Help.
            stage.Phone.Start();
            Assert.IsType<AppShell>(Application.Current.MainPage);
            Assert.Contains("tabs: [Home] | Customer | Items | Images | Setting", stage.Phone.Show());
        }
    }
}
