using Xunit;

namespace ZALROZA.Tests
{
    public class QuickOrderTests
    {
        [Fact]
        public void ABranchCustomersPreviousItemsGoToTheCartBilledToItsMain()
        {
            using var stage = new Stage();
            stage.Ready(Customers.BlueDeliEast);
            stage.Run("tap btn_Quick");
            Assert.Equal("BLUE DELI EAST", stage.Text("lbl_NAME"));
            Assert.Equal("GROC: 2.00 %", stage.Text("lbl_7"));
            Assert.Contains("BANANA (40LB)  -3  txt_pric=$19.00", stage.Row("ItemListView", 0));
            Assert.Contains("RICE JASMINE (50LB)  8  txt_pric=$40.00", stage.Row("ItemListView", 1));

            stage.Run("tap ItemListView 0 btn_Plus", "tap ItemListView 0 btn_Plus", "tap ItemListView 1 txt_qty", "answer 1", "tap btn_cart");
            var lines = stage.Cart("C210");
            Assert.Equal(2, lines.Count);
            Assert.Equal(("1002", "1", 2m, 38m, 8m, 0m), (lines[0].i_item, lines[0].i_dept, lines[0].i_qty, lines[0].i_damt, lines[0].i_profit, lines[0].i_comm));
            Assert.Equal("C200", lines[0].i_billmain);
            Assert.Equal("$78.00", stage.Text("lbl_grand_damt"));

            stage.Run("tap btn_multi");
            Assert.IsType<Pages.Cart_NewX>(stage.Phone.Page);
        }

        [Fact]
        public void AHistoryPriceReachesTheCartAndACustomerWithNoPreviousOrderIsTold()
        {
            using var stage = new Stage();
            stage.Ready(Customers.GreenMarket);
            stage.Run("tap btn_Quick");
            Assert.Contains("APPLE GALA (40CT)  25  txt_pric=$29.50", stage.Row("ItemListView", 0));
            stage.Run("tap ItemListView 0 btn_Plus", "tap ItemListView 0 btn_Hist", "tap detHistoryView 0 btn_Invdet", "tap btn_Close");
            Assert.Contains("lbl_damt=$31.00", stage.Row("ItemListView", 0));
            stage.Run("tap btn_cart");
            Assert.Equal(31m, Assert.Single(stage.Cart("C100")).i_pri);

            stage.Run("back", "tap btn_Customer", "select CustListView " + Customers.SunFoods, "tap btn_Quick");
            Assert.Equal("Previous Order Search!: No Previous Order Found!, Please Use New Entry(Multi) Order", stage.AlertText);
        }
    }
}
