/*
 * Checks the Quick Order page, which lists a customer's previously sold items, one row per item
 * and department, priced for that customer. Rows are filled and sent to the cart as on the Multi
 * page. The saved lines are read back to check quantity, price, department, profit and the
 * customer they are billed to. A history row inserted straight into the local database shows that
 * an item sold under two departments keeps a row for each.
 */
using Xunit;
using ZALROZA.Models;
using ZALROZA.ProjectClass;

namespace ZALROZA.Tests
{
    public class QuickOrderTests
    {
        [Fact]
        public void ABranchCustomersPreviousItemsGoToTheCartBilledToItsMain()
        {
            using var stage = new Stage();
            // BLUE DELI EAST's lines are saved under its own bill, C210, but billed to C200.
            stage.Ready(Customers.BlueDeliEast);
            stage.Run("tap btn_Quick");
            Assert.Equal("BLUE DELI EAST", stage.Text("lbl_NAME"));
            Assert.Equal("GROC: 2.00 %", stage.Text("lbl_7"));
            Assert.Contains("BANANA (40LB)  -3  txt_pric=$19.00", stage.Row("ItemListView", 0));
            Assert.Contains("RICE JASMINE (50LB)  8  txt_pric=$40.00", stage.Row("ItemListView", 1));

            // Banana is 2 × $19.00 = $38.00 with profit 8, and one rice is $40.00. 38 + 40 =
            // $78.00 shows that neither line got a department discount.
            stage.Run("tap ItemListView 0 btn_Plus", "tap ItemListView 0 btn_Plus", "tap ItemListView 1 txt_qty", "answer 1", "tap btn_cart");
            var lines = stage.Cart("C210");
            Assert.Equal(2, lines.Count);
            Assert.Equal(("1002", "1", 2m, 38m, 8m, 0m), (lines[0].i_item, lines[0].i_dept, lines[0].i_qty, lines[0].i_damt, lines[0].i_profit, lines[0].i_comm));
            Assert.Equal("C200", lines[0].i_billmain);
            Assert.Equal("$78.00", stage.Text("lbl_grand_damt"));

            // From Quick Order, btn_multi opens the Multi order page.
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
            // One apple at the $31.00 taken from history invoice 1003 gives $31.00, and that price
            // is saved on the line.
            stage.Run("tap ItemListView 0 btn_Plus", "tap ItemListView 0 btn_Hist", "tap detHistoryView 0 btn_Invdet", "tap btn_Close");
            Assert.Contains("lbl_damt=$31.00", stage.Row("ItemListView", 0));
            stage.Run("tap btn_cart");
            Assert.Equal(31m, Assert.Single(stage.Cart("C100")).i_pri);

            // SUN FOODS has no sold history, so Quick Order raises an alert.
            stage.Run("back", "tap btn_Customer", "select CustListView " + Customers.SunFoods, "tap btn_Quick");
            Assert.Equal("Previous Order Search!: No Previous Order Found!, Please Use New Entry(Multi) Order", stage.AlertText);
        }

        [Fact]
        public void AnItemSoldUnderTwoDepartmentsKeepsARowAndACartLineForEach()
        {
            using var stage = new Stage();
            stage.Ready(Customers.GreenMarket);
            // Adds a sale of APPLE GALA in department 7, so the item gets a second row, third in
            // the list.
            new JALVANIXDatabase().db.InsertAsync(new invdet { i_id = 1003, i_bill = "C100", i_item = "1001", i_desc1 = "APPLE GALA", i_dept = "7", i_qty = 1, i_pri = 29.5m }).Wait();
            stage.Run("tap btn_Quick");
            Assert.Contains("APPLE GALA (40CT)", stage.Row("ItemListView", 2));
            // As on the Multi page, a quantity of 1.5 leaves the row at 1 and a price of 1..5 is
            // refused.
            stage.Run("tap ItemListView 2 btn_Plus", "tap ItemListView 2 txt_qty", "answer 1.5");
            Assert.Contains("txt_qty=1", stage.Row("ItemListView", 2));
            stage.Run("tap ItemListView 2 txt_pric", "answer 1..5");
            Assert.Equal("Price!: Please Enter Price Greater Than Zero", stage.AlertText);
            stage.Run("answer OK", "tap btn_cart");
            Assert.Equal("7", Assert.Single(stage.Cart("C100")).i_dept);

            // Back on the list, two more plus taps on the department-7 row and one on row 0
            // (department 1) give two cart lines.
            stage.Run("tap btn_back", "tap ItemListView 2 btn_Plus", "tap ItemListView 2 btn_Plus", "tap ItemListView 0 btn_Plus", "tap btn_cart");
            var lines = stage.Cart("C100");
            Assert.Equal(2, stage.CartRows);
            // 3 × $29.50 = $88.50, less 3 × 20 cost, gives $28.50 profit.
            Assert.Equal(("7", 3m, 88.5m, 20m, 28.5m), (lines[0].i_dept, lines[0].i_qty, lines[0].i_damt, lines[0].i_cost, lines[0].i_profit));
            Assert.Equal(("1", 1m), (lines[1].i_dept, lines[1].i_qty));
        }
    }
}
