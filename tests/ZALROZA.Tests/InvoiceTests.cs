/*
 * Checks the daily list of submitted orders and the customer balance list. Each opens a detail
 * page whose quantity, amount, discount, profit and margin are worked out from the invoice lines.
 * SubmitTwoApples places a real order through the Multi page and ends on the daily list, so its
 * detail is read back after submission. Detail pages are also pushed directly with an invoice id
 * that has no lines, to check the empty case. Two tests then stop the server and show that opening
 * a detail raises an alert.
 */
using Xunit;

namespace ZALROZA.Tests
{
    public class InvoiceTests
    {
        /// <summary>
        /// Picker index 0 puts both apples in department 1, so the order gets the customer's PROD
        /// discount. The trailing answers accept the submit prompt and its success alert, then the
        /// script moves to Home and the daily list.
        /// </summary>
        static void SubmitTwoApples(Stage stage, int customer, string user, string password)
        {
            stage.Ready(customer, user, password);
            stage.Run("tap btn_Multi", "type txt_itemgroup apple", "tap ItemListView 0 btn_Plus", "tap ItemListView 0 btn_Plus",
                "pick ItemListView 0 txt_dept 0", "tap btn_cart", "tap btn_submit", "answer YES", "answer OK", "tab Home", "tap btn_DailyList");
        }

        [Fact]
        public void TodaysOrderOpensItsDetailWithProfitAndMargin()
        {
            using var stage = new Stage();
            SubmitTwoApples(stage, Customers.GreenMarket, "JOHN", "1234");
            // Two apples at $29.50 = $59.00, less 5 % ($2.95) = $56.05. Profit is 56.05 − 2 × 20
            // cost = 16.05. The margin is taken over the gross amount, 16.05 / 59.00 = 27.20 %,
            // not over 56.05.
            Assert.Equal("1004  GREEN MARKET  $56.05", stage.Row("DailyListView", 0));
            stage.Run("select DailyListView 0");
            Assert.Equal("1001  APPLE GALA 40CT  2  $29.50  $59.00", stage.Row("DailyDetListView", 0));
            Assert.Equal("2", stage.Text("lbl_totqty"));
            Assert.Equal("$59.00", stage.Text("lbl_totamt"));
            Assert.Equal("$2.95", stage.Text("lbl_discamt"));
            Assert.Equal("Total Invoice Amount : $56.05", stage.Text("lbl_totinvoice"));
            Assert.Equal("Profit : $16.05", stage.Text("lbl_totprofit"));
            Assert.Equal("Margin : 27.20%", stage.Text("lbl_totmargin"));

            // With the server stopped, reopening the detail raises an alert, and going back to the
            // data page still works.
            stage.Server.StopAsync().Wait();
            stage.Run("back", "select DailyListView 0");
            Assert.StartsWith("Alert: Server not reached", stage.AlertText);
            stage.Run("answer ok", "back", "back", "tap btn_Data");
            Assert.IsType<Pages.DataManagement>(stage.Phone.Page);
        }

        [Fact]
        public void MarginIsZeroForSalesStaffAndForAnInvoiceWithoutLines()
        {
            using var stage = new Stage();
            // AMY logs in under the SLS sales category, and BLUE DELI's price gives $32.00 a unit.
            // Two apples are therefore $64.00, with profit and margin shown as zero.
            SubmitTwoApples(stage, Customers.BlueDeli, "AMY", "5678");
            stage.Run("select DailyListView 0");
            Assert.Equal("$64.00", stage.Text("lbl_totamt"));
            Assert.Equal("Profit : $0.00", stage.Text("lbl_totprofit"));
            Assert.Equal("Margin : 0.00%", stage.Text("lbl_totmargin"));

            // Pushed directly with no lines, the page shows $0.00 even though 10 is passed in, so
            // the totals come from the lines. The margin is 0.00 % since there is nothing to
            // divide.
            stage.Phone.Do(() => stage.Phone.Page.Navigation.PushAsync(new Pages.DailyDetList("9999", 10m, 0m, 0m)));
            Assert.Equal("Order Detail - Invoice : 9999", stage.Phone.Page.Title);
            Assert.Contains("DailyDetListView: (empty)", stage.Phone.Show());
            Assert.Equal("$0.00", stage.Text("lbl_totamt"));
            Assert.Equal("Margin : 0.00%", stage.Text("lbl_totmargin"));
        }

        [Fact]
        public void BalanceListsTheCustomersInvoicesAndOpensTheirLinesByDepartment()
        {
            using var stage = new Stage();
            stage.Ready(Customers.GreenMarket);
            stage.Run("tap btn_Balance");
            // The later invoice, 1003, is listed above 1001.
            Assert.Equal("1003  12/01/2026  $58.90", stage.Row("BalListView", 0));
            Assert.Equal("1001  11/02/2026  $141.20", stage.Row("BalListView", 1));

            stage.Run("select BalListView 1");
            Assert.Equal("Invoice Detail (1001)", stage.Phone.Page.Title);
            // Invoice 1001 has apples 4 × $29.50 = $118.00 in department 1 and milk 10 × $3.00 =
            // $30.00 in department 6. The discount is 5 % of 118 + 3 % of 30 = 5.90 + 0.90 =
            // $6.80, and 148.00 − 6.80 = $141.20 matches the balance row.
            Assert.Equal("1001  APPLE GALA  1  4  $29.50  $118.00", stage.Row("InvdetListView", 0));
            Assert.Equal("2001  MILK WHOLE  6  10  $3.00  $30.00", stage.Row("InvdetListView", 1));
            Assert.Equal("14", stage.Text("lbl_totQty"));
            Assert.Equal("$148.00", stage.Text("lbl_totDamt"));
            Assert.Equal("$6.80", stage.Text("lbl_discount"));
            Assert.Equal("$141.20", stage.Text("lbl_totInvoice"));

            stage.Phone.Do(() => stage.Phone.Page.Navigation.PushAsync(new Pages.InvoiceDetail("9999", 0m, 0m)));
            Assert.Contains("InvdetListView: (empty)", stage.Phone.Show());
            // With no lines, the quantity total is 0.
            Assert.Equal("0", stage.Text("lbl_totQty"));

            stage.Server.StopAsync().Wait();
            stage.Run("back", "back", "select BalListView 1");
            Assert.StartsWith("Alert: Server not reached", stage.AlertText);
        }
    }
}
