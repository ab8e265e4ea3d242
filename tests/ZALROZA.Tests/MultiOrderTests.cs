/*
 * Checks the Multi order page: the customer header, the item search, how each row is priced, and
 * how a row's quantity, price, department and history price become cart lines. Rows are changed
 * with taps, typed answers and a department picker. Each result is read both from the row text and
 * from the saved cart table. The prices expected depend on the customer and its ORCUPR rows, so
 * the same item is checked under three customers. Lines with the same item, department and price
 * are merged, and their discount, profit and commission follow the merged quantity.
 */
using System.Linq;
using Xamarin.Forms;
using Xunit;
using ZALROZA.Models;
using ZALROZA.ProjectClass;

namespace ZALROZA.Tests
{
    public class MultiOrderTests
    {
        [Fact]
        public void HeaderShowsTheCustomersDepartmentDiscountsAndAnEmptyOrBlankSearchIsRefused()
        {
            using var stage = new Stage();
            stage.Ready(Customers.GreenMarket);
            stage.Run("tap btn_Multi");
            Assert.Equal("GREEN MARKET", stage.Text("lbl_NAME"));
            Assert.Equal("Pri Code : 1", stage.Text("lbl_PriCode"));
            // Each lbl_ number is a department id (lbl_1 PROD, lbl_7 GROC, lbl_10 RECE), shown
            // with the customer's discount for that department.
            Assert.Equal("PROD: 5.00 %", stage.Text("lbl_1"));
            Assert.Equal("GROC: 1.50 %", stage.Text("lbl_7"));
            Assert.Equal("RECE: 10.00 %", stage.Text("lbl_10"));

            stage.Run("type txt_itemgroup ");
            Assert.Equal("Item Description!: Please Enter Item Description", stage.AlertText);
            // Nothing typed and only spaces typed give two different alerts.
            stage.Run("answer OK", "type txt_itemgroup    ");
            Assert.Equal("Item Description!: Search Keyword must be larger than 3 characters long", stage.AlertText);

            // A customer with no discount row gets 0 % in every department.
            stage.Run("answer OK", "back", "tap btn_Customer", "select CustListView " + Customers.SunFoods, "tap btn_Multi");
            Assert.Equal("PROD: 0.00 %", stage.Text("lbl_1"));
        }

        [Fact]
        public void RowsArePricedByTheCustomersPriceOrItsPriceCodeAndOversoldItemsAreRed()
        {
            using var stage = new Stage();
            stage.Ready(Customers.GreenMarket);
            stage.Run("tap btn_Multi", "type txt_itemgroup an");
            // Price code 1; BANANA has no customer price of its own, ORCUPR gives none for it.
            Assert.Contains("BANANA 40LB (40LB)  -3  txt_pric=$18.00", stage.Row("ItemListView", 0));
            // Negative on-hand stock (−3) is shown in red, and a positive count (25) in black.
            Assert.Equal(Color.Red, ((Label)stage.Phone.InRow("ItemListView", 0, "-3")).TextColor);
            stage.Run("type txt_itemgroup l");
            Assert.Contains("APPLE GALA 40CT (40CT)  25  txt_pric=$29.50", stage.Row("ItemListView", 0));
            Assert.Equal(Color.Black, ((Label)stage.Phone.InRow("ItemListView", 0, "25")).TextColor);
            Assert.Contains("YOGURT PLAIN 32OZ (32OZ)  12  txt_pric=$2.80", stage.Row("ItemListView", 3));

            // Price code 2, with an ORCUPR price for YOGURT only.
            stage.Run("back", "tap btn_Customer", "select CustListView " + Customers.BlueDeli, "tap btn_Multi", "type txt_itemgroup l");
            // Price code 2 gives APPLE GALA $32.00, compared with $29.50 under price code 1.
            Assert.Contains("txt_pric=$32.00", stage.Row("ItemListView", 0));
            Assert.Contains("txt_pric=$2.60", stage.Row("ItemListView", 3));
            // An item with no ORCUPR row of its own is found again by the same search.
            stage.Run("type txt_itemgroup milk", "type txt_itemgroup milk");
            Assert.Contains("MILK WHOLE 1GAL (1GAL)  50  txt_pric=$3.40", stage.Row("ItemListView", 0));

            // No ORCUPR rows at all: the item's own price, whatever the price code.
            stage.Run("back", "tap btn_Customer", "select CustListView " + Customers.SunFoods, "tap btn_Multi", "type txt_itemgroup milk");
            Assert.Contains("txt_pric=$3.30", stage.Row("ItemListView", 0));

            stage.Run("type txt_itemgroup nothing like it");
            // A search that matches no item raises an alert.
            Assert.Equal("Item Search!: No Item Found, Make Sure To Enter Proper Search Keyword!", stage.AlertText);
        }

        [Fact]
        public void QuantityPriceDepartmentAndHistoryPriceOfARowReachTheCartLine()
        {
            using var stage = new Stage();
            stage.Ready(Customers.GreenMarket);
            stage.Run("tap btn_Multi", "type txt_itemgroup apple",
                "tap ItemListView 0 btn_Plus", "tap ItemListView 0 btn_Plus", "tap ItemListView 0 btn_Minus");
            // Plus, plus, minus ends at 1. The department picker still shows its placeholder, and
            // the amount is 1 × $29.50.
            Assert.Contains("txt_qty=1  [btn_Minus]  [btn_Hist]  txt_dept=Dept.  lbl_damt=$29.50", stage.Row("ItemListView", 0));

            stage.Run("tap ItemListView 0 txt_qty", "answer 4");
            // A typed quantity of 4 gives 4 × 29.50 = $118.00; a typed price of 30 then gives 4 ×
            // 30 = $120.00.
            Assert.Contains("lbl_damt=$118.00", stage.Row("ItemListView", 0));
            stage.Run("tap ItemListView 0 txt_pric", "answer 30");
            Assert.Contains("txt_pric=$30.00", stage.Row("ItemListView", 0));
            Assert.Contains("lbl_damt=$120.00", stage.Row("ItemListView", 0));
            // Picker index 0 is department 1, whose 5 % PROD discount applies below.
            stage.Run("pick ItemListView 0 txt_dept 0");

            stage.Run("tap ItemListView 0 btn_Hist");
            // History lists the item's past sales with invoice, date and price, 1003 above 1001.
            // Choosing 1003 and closing copies its $31.00 into the row, so the amount becomes 4 ×
            // 31 = $124.00.
            Assert.Equal("1001  1003  12/01/2026  $31.00  [btn_Invdet]", stage.Row("detHistoryView", 0));
            Assert.Equal("1001  1001  11/02/2026  $29.50  [btn_Invdet]", stage.Row("detHistoryView", 1));
            stage.Run("tap detHistoryView 0 btn_Invdet", "tap btn_Close");
            Assert.Contains("txt_pric=$31.00", stage.Row("ItemListView", 0));
            Assert.Contains("lbl_damt=$124.00", stage.Row("ItemListView", 0));

            stage.Run("tap btn_cart");
            // The cart line keeps the final price and department, and is billed to the customer
            // itself, C100.
            var line = Assert.Single(stage.Cart("C100"));
            Assert.Equal(("1001", "1", 4m, 31m, 124m), (line.i_item, line.i_dept, line.i_qty, line.i_pri, line.i_damt));
            Assert.Equal(6.2m, line.i_deptdiscA);      // 5 % of PROD
            Assert.Equal(44m, line.i_profit);          // 124 less 4 x cost 20
            Assert.Equal(7.04m, line.i_comm);          // 16 % of the profit
            Assert.Equal("C100", line.i_billmain);

            // An item with no sold history says so.
            stage.Run("type txt_itemgroup yogurt", "tap ItemListView 0 btn_Hist");
            Assert.Equal("History: No sold history found", stage.AlertText);
        }

        [Fact]
        public void CartMergesTheSameItemDepartmentAndPriceAndTotalsTheCustomersLines()
        {
            using var stage = new Stage();
            stage.Ready(Customers.GreenMarket);
            stage.Run("tap btn_Multi");
            // With no quantity on any row, the cart button refuses.
            Assert.Equal("No Quantity!: You Need To Enter Quantity First.", TapCartWithNothingPicked(stage));
            // Two rounds in department 6 (2 units, then 3) and one round of 1 unit with no
            // department picked.
            stage.Run("type txt_itemgroup milk", "tap ItemListView 0 btn_Plus", "tap ItemListView 0 btn_Plus", "pick ItemListView 0 txt_dept 5", "tap btn_cart");
            stage.Run("tap btn_back", "type txt_itemgroup milk", "tap ItemListView 0 btn_Plus", "tap ItemListView 0 btn_Plus", "tap ItemListView 0 btn_Plus", "pick ItemListView 0 txt_dept 5", "tap btn_cart");
            stage.Run("tap btn_back", "type txt_itemgroup milk", "tap ItemListView 0 btn_Plus", "tap btn_cart");

            var lines = stage.Cart("C100");
            // The 2 + 3 units merge into one line of 5. The unpicked unit stays separate with an
            // empty department, giving two lines and two cart rows.
            Assert.Equal(2, lines.Count);
            Assert.Equal(2, stage.CartRows);
            // The merged line keeps its unit cost; its discount, profit and commission follow the new quantity.
            Assert.Equal(("6", 5m, 15m, 0.45m), (lines[0].i_dept, lines[0].i_qty, lines[0].i_damt, lines[0].i_deptdiscA));
            // 15 − 5 × 2.50 cost = 2.50 profit, and 16 % of that is 0.40 commission.
            Assert.Equal((2.5m, 2.5m, 0.4m), (lines[0].i_cost, lines[0].i_profit, lines[0].i_comm));
            Assert.Equal(("", 1m, 3m), (lines[1].i_dept, lines[1].i_qty, lines[1].i_damt));
            // Subtotal is 15 + 3 = $18.00 for 6 units. Only the department-6 line is discounted, 3
            // % of 15 = $0.45, which leaves $17.55.
            Assert.Equal("$18.00", stage.Text("lbl_sub_damt"));
            Assert.Equal("6", stage.Text("lbl_total_qry"));
            Assert.Equal("$0.45", stage.Text("lbl_total_deptdisc"));
            Assert.Equal("$17.55", stage.Text("lbl_grand_damt"));

            // View cart, then back to the items with the picks kept.
            stage.Run("tap btn_back", "type txt_itemgroup apple", "tap ItemListView 0 btn_Plus", "tap ItemListView 0 btn_Plus", "tap Btn_Viewcart");
            // View cart leaves the item page, so looking up the item list throws.
            Assert.Throws<Phone.PhoneException>(() => stage.Phone.Find("ItemListView"));
            stage.Run("tap btn_back");
            Assert.Contains("txt_qty=2", stage.Row("ItemListView", 0));

            // From the item page, btn_quick opens Quick Order.
            stage.Run("tap btn_quick");
            Assert.IsType<Pages.QuickOrder>(stage.Phone.Page);
        }

        [Fact]
        public void EachRowChangesItsOwnLineAndBadEntriesLeaveItAsItWas()
        {
            using var stage = new Stage();
            stage.Ready(Customers.GreenMarket);
            // An item whose id stands inside another's (1001).
            new JALVANIXDatabase().db.InsertAsync(new IT { I_ID = "100", I_DESC2 = "APPLE FUJI 100CT", I_SIZE = "100CT", I_ISPACK = "N", I_ACTIVE = "Y", I_ONHAND = 5, I_COSTC = 10, I_PRIB1 = 12 }).Wait();
            // The apple search now returns the inserted item as row 1, so every step below acts on
            // it and not on APPLE GALA. Minus at 0 is refused, and the row stays at 0.
            stage.Run("tap btn_Multi", "type txt_itemgroup apple", "tap ItemListView 1 btn_Minus");
            Assert.Equal("Quantity!: The Quantity Can Not Be Zero", stage.AlertText);
            stage.Run("answer OK");
            Assert.Contains("txt_qty=0", stage.Row("ItemListView", 1));

            stage.Run("tap ItemListView 1 btn_Plus", "tap ItemListView 1 btn_Plus", "tap ItemListView 1 btn_Minus", "pick ItemListView 1 txt_dept 0");
            // A quantity of 1.5 leaves the row at 1, and a price of 1..5 is refused.
            stage.Run("tap ItemListView 1 txt_qty", "answer 1.5");
            Assert.Contains("txt_qty=1", stage.Row("ItemListView", 1));
            stage.Run("tap ItemListView 1 txt_pric", "answer 1..5");
            Assert.Equal("Price!: Please Enter Price Greater Than Zero", stage.AlertText);
            stage.Run("answer OK", "tap btn_cart");
            var line = Assert.Single(stage.Cart("C100"));
            // Only item 100 reaches the cart, not 1001 whose id contains it. It goes as 1 × the 12
            // the inserted row carries, in department 1.
            Assert.Equal(("100", "1", 1m, 12m), (line.i_item, line.i_dept, line.i_qty, line.i_damt));
        }

        /// <summary>
        /// Searches for milk and taps the cart with no quantity entered, then dismisses the alert
        /// and returns its text.
        /// </summary>
        static string TapCartWithNothingPicked(Stage stage)
        {
            stage.Run("type txt_itemgroup milk", "tap btn_cart");
            string alert = stage.AlertText;
            stage.Run("answer OK");
            return alert;
        }
    }
}
