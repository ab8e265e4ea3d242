/*
 * Drives the cart page with scripted taps, swipes and alert answers on a Stage, and checks both
 * the screen text and the stored cart rows. Each test starts from WithMilkInCart, so edits,
 * deletes, cancels and submits all begin with a two-unit milk line for a chosen customer. Edits
 * are read twice: on the popup before saving, and in the cart table after, which shows that only
 * Continue writes the line. Submission goes to the Stage's server, and its reply decides whether
 * the cart is emptied or kept.
 */
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace ZALROZA.Tests
{
    public class CartTests
    {
        /// <summary>
        /// Leaves the cart page open with one milk line of two units. Picker index 5 reaches the
        /// cart as department "6". For GREEN MARKET that is 2 × $3.00 = $6.00, with a 3 %
        /// department discount of $0.18.
        /// </summary>
        static Stage WithMilkInCart(int customer)
        {
            var stage = new Stage();
            stage.Ready(customer);
            stage.Run("tap btn_Multi", "type txt_itemgroup milk", "tap ItemListView 0 btn_Plus", "tap ItemListView 0 btn_Plus", "pick ItemListView 0 txt_dept 5", "tap btn_cart");
            return stage;
        }

        [Fact]
        public void EditRecomputesAmountAndDiscountAndOnlyUpdateSavesIt()
        {
            using var stage = WithMilkInCart(Customers.GreenMarket);
            // Plus on the edit popup takes 2 to 3, so the popup shows 3 × $3.00 = $9.00 and 3 % of
            // that, $0.27. Back then closes the popup without saving, so the stored line stays at
            // 2.
            stage.Run("swipe CartListView 0 Edit", "tap btn_Plus");
            Assert.Equal(("3", "$9.00", "$0.27"), (stage.Text("txtQTY"), stage.Text("txtAMT"), stage.Text("txtDISCA")));
            stage.Run("back");
            Assert.Null(stage.Phone.Popup);
            Assert.Equal(2m, stage.Cart("C100")[0].i_qty);

            // Continue with nothing changed writes the same values back: 2, $6.00 and $0.18.
            stage.Run("swipe CartListView 0 Edit", "tap cmd_Continue");
            var line = stage.Cart("C100")[0];
            Assert.Equal((2m, 6m, 0.18m), (line.i_qty, line.i_damt, line.i_deptdiscA));

            // Minus, plus, plus ends at 3. Once saved, profit is 9 − 3 × 2.50 cost = 1.50,
            // commission is 16 % of that (0.24), and the cart subtotal follows.
            stage.Run("swipe CartListView 0 Edit", "tap btn_Minus", "tap btn_Plus", "tap btn_Plus", "tap cmd_Continue");
            line = stage.Cart("C100")[0];
            Assert.Equal((3m, 9m, 0.27m), (line.i_qty, line.i_damt, line.i_deptdiscA));
            Assert.Equal((1.5m, 0.24m), (line.i_profit, line.i_comm));
            Assert.Equal("$9.00", stage.Text("lbl_sub_damt"));
        }

        [Fact]
        public void DeleteAndRemoveAskFirstAndCancelEmptiesOnlyThisCustomersCart()
        {
            using var stage = WithMilkInCart(Customers.SunFoods);
            // SUN FOODS keeps its own milk line under C300. GREEN MARKET then gets one of each of
            // the first two quick-order rows, so two customers' carts exist at the same time.
            stage.Run("back", "tap btn_Customer", "select CustListView " + Customers.GreenMarket, "tap btn_Quick");
            stage.Run("tap ItemListView 0 btn_Plus", "tap ItemListView 1 btn_Plus", "tap btn_cart");
            Assert.Equal(2, stage.Cart("C100").Count);

            // Delete asks first, naming the item's description and id; answering No leaves both
            // lines.
            stage.Run("swipe CartListView 0 Delete");
            Assert.Equal("APPLE GALA: Would you like to remove [1001] item ?", stage.AlertText);
            stage.Run("answer No");
            Assert.Equal(2, stage.Cart("C100").Count);
            // Yes removes the apple line and leaves only the milk line, item 2001.
            stage.Run("swipe CartListView 0 Delete", "answer Yes");
            Assert.Equal("2001", Assert.Single(stage.Cart("C100")).i_item);

            // The row's remove button is never shown; its handler asks the same way.
            var cell = ((ListView)stage.Phone.Find("CartListView")).TemplatedItems[0];
            stage.Phone.Tap(Phone.Phone.Descendants(cell).First(v => v.StyleId == "btn_remove_item"));
            stage.Run("answer Yes");
            Assert.Empty(stage.Cart("C100"));

            // Cancel also asks first. No keeps the line; Yes empties C100, while SUN FOODS' C300
            // line survives.
            stage.Run("tap btn_back", "tap ItemListView 0 btn_Plus", "tap btn_cart", "tap btn_cancel", "answer No");
            Assert.Single(stage.Cart("C100"));
            stage.Run("tap btn_cancel", "answer Yes");
            Assert.Empty(stage.Cart("C100"));
            Assert.Single(stage.Cart("C300"));
        }

        [Fact]
        public void SubmitSendsTheCartEmptiesItAndOpensCustAndARefusalKeepsIt()
        {
            using var stage = WithMilkInCart(Customers.GreenMarket);
            // An order from a user the server does not know is refused with the server's reason,
            // and the cart is kept.
            Preferences.Set("UserID", "GHOST");
            stage.Run("tap btn_submit", "answer YES");
            Assert.Equal("ALERT !: Order refused: unknown user GHOST", stage.AlertText);
            stage.Run("answer OK");
            Assert.Single(stage.Cart("C100"));

            // After the refusal the app is on the customer page.
            Assert.IsType<Pages.Cust>(stage.Phone.Page);
            Preferences.Set("UserID", "JOHN");
            // Quick Order submits a cart it has not shown yet; a reply that is not an invoice is refused.
            Preferences.Set("ServerIpAddress", stage.Url + "/elsewhere");
            stage.Run("tap btn_Quick", "tap btn_submit", "answer YES");
            Assert.Equal("ALERT !: ", stage.AlertText);
            stage.Run("answer OK");
            Assert.Single(stage.Cart("C100"));
            Preferences.Set("ServerIpAddress", stage.Url);
            // With the real address the order goes through: 2 × $3.00 less 3 % = $5.82, as invoice
            // 1004. The cart is then empty and the customer page still shows the same customer.
            stage.Run("tap btn_Quick", "tap btn_submit");
            Assert.Equal("SUBMIT ORDER!: Do You Want To Submit This Order Now?", stage.AlertText);
            stage.Run("answer YES");
            Assert.Equal("SUBMIT SUCCESS !: Invoice : 1004 for GREEN MARKET, 1 lines, total 5.82", stage.AlertText);
            stage.Run("answer OK");
            Assert.Empty(stage.Cart("C100"));
            Assert.IsType<Pages.Cust>(stage.Phone.Page);
            Assert.Equal("C100 : GREEN MARKET", stage.Text("lbl_Customer"));

            // An empty cart is refused with the same "Order refused" prefix as the unknown user.
            stage.Run("tap btn_Multi", "tap btn_submit", "answer YES");
            Assert.Equal("ALERT !: Order refused: the cart is empty", stage.AlertText);
        }
    }
}
