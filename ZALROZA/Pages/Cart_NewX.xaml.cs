/*
 * Runs a cart page for one customer and one invoice date, keeping the cart in a local SQLite CART
 * table. A search fills the in-memory orddets list, and the plus and minus buttons change
 * quantities on those pending lines. The cart button turns the pending lines into CART rows: a
 * line merges into an existing row for the same customer, item, department and price, and
 * otherwise becomes a new row. Show_Cart re-reads the CART rows and totals after every change.
 * Submitting hands the customer's rows to the database class and then opens the customer page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using ZALROZA.Models;
using SQLite;
using JALVANIX.DATE;
using ZALROZA.ProjectClass;

namespace ZALROZA.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Cart_NewX : ContentPage
    {
        /// <summary>
        /// Every query on this page goes through this one database wrapper's db connection.
        /// </summary>
        JALVANIXDatabase LocalDb = new JALVANIXDatabase();

        /// <summary>
        /// Pending search results with the quantities the user has entered; the cart button copies
        /// lines from here into CART.
        /// </summary>
        List<orddet> orddets = new List<orddet>();

        /// <summary>
        /// Read once when the page is built, so these values are the preferences as they stood
        /// then; "XXXX" and "2" are used when a key is missing.
        /// </summary>
        string _UserID = Preferences.Get("UserID", "XXXX");
        string _CustID = Preferences.Get("CustID", "XXXX");
        string _CustPriCode = Preferences.Get("CustPriCode", "2");

        string itemgroup;
        decimal enteredPrice;
        int enteredQty;

        Label historyRowPri = new Label();
        Label historyRowQty = new Label();
        Label historyRowPric = new Label();
        Label historyRowDamt = new Label();

        bool itSwitch;

        DateTime selectedInvDate = DateTime.Today;

        /// <summary>
        /// Cust_Info and Show_Cart run before selectedInvDate is set, so neither can use the passed
        /// date; only the cart button reads it later, when it stamps new rows.
        /// </summary>
        public Cart_NewX(DateTime invoiceDate) : this()
        {

            Cust_Info();
            Show_Cart();

            // The page opens in cart view with search results hidden, and the add and back buttons
            // stay off until something enables them.
            slo_ItemListView.IsVisible = false;
            slo_btn_cart.IsVisible = false;
            btn_cart.IsEnabled = false;
            btn_back.IsEnabled = false;

            // Store the selected date
            this.selectedInvDate = invoiceDate;

            // Update page title to show the date
            Title = "Order Cart - " + invoiceDate.ToString("MM/dd/yyyy");

        }
        /// <summary>
        /// Fills the header with the customer's name, price code and ten department discount
        /// percentages from one joined row.
        /// </summary>
        public void Cust_Info()
        {
            // This local copy hides the field, so the query uses the preference value as it is
            // when the method is called.
            string _CustID = Preferences.Get("CustID", "XXXX");

            // The LEFT OUTER JOIN keeps the customer row when there is no CUDEPT row, and ifnull
            // then shows every department percentage as 0.
            string strQry = "SELECT CUST.*,\r\n" +
                                  "            ifnull(CUDEPT.CD_PRODP, 0) AS CD_1,\r\n" +
                                  "            ifnull(CUDEPT.CD_DELIP, 0) AS CD_2,\r\n" +
                                  "            ifnull(CUDEPT.CD_FISHP, 0) AS CD_3,\r\n" +
                                  "            ifnull(CUDEPT.CD_MEATP, 0) AS CD_4,\r\n" +
                                  "            ifnull(CUDEPT.CD_SUSHIP, 0) AS CD_5,\r\n" +
                                  "            ifnull(CUDEPT.CD_DAIRYP, 0) AS CD_6,\r\n" +
                                  "            ifnull(CUDEPT.CD_GROCP, 0) AS CD_7,\r\n" +
                                  "            ifnull(CUDEPT.CD_OFFIP, 0) AS CD_8,\r\n" +
                                  "            ifnull(CUDEPT.CD_OTHEP, 0) AS CD_9,\r\n" +
                                  "            ifnull(CUDEPT.CD_RECEP, 0) AS CD_10\r\n" +
                                  "            FROM CUST \r\n" +
                                  "            LEFT OUTER JOIN CUDEPT ON CUDEPT.CD_CUST = CUST.C_ID\r\n" +
                                 "            WHERE C_ID = ?";

            // Blocks on the async query with .Result, so the header is filled before the
            // constructor goes on.
            var custCudept = LocalDb.db.QueryAsync<CUST_CUDEPT>(strQry, _CustID).Result.ToList();

            // Uses the first row only; if no CUST row matches the id, the list is empty and
            // indexing [0] throws.
            lbl_NAME.Text = custCudept[0].C_NAME.ToString();
            lbl_PriCode.Text = "Pri Code : " + custCudept[0].C_PRICODE.ToString();
            lbl_1.Text = "PROD: " + custCudept[0].CD_1.ToString("F2") + " %";
            lbl_2.Text = "DELI: " + custCudept[0].CD_2.ToString("F2") + " %";
            lbl_3.Text = "FISH: " + custCudept[0].CD_3.ToString("F2") + " %";
            lbl_4.Text = "MEAT: " + custCudept[0].CD_4.ToString("F2") + " %";
            lbl_5.Text = "SUSH: " + custCudept[0].CD_5.ToString("F2") + " %";
            lbl_6.Text = "DAIR: " + custCudept[0].CD_6.ToString("F2") + " %";
            lbl_7.Text = "GROC: " + custCudept[0].CD_7.ToString("F2") + " %";
            lbl_8.Text = "OFFI: " + custCudept[0].CD_8.ToString("F2") + " %";
            lbl_9.Text = "OTHE: " + custCudept[0].CD_9.ToString("F2") + " %";
            lbl_10.Text = "RECE: " + custCudept[0].CD_10.ToString("F2") + " %";
        }
        /// <summary>
        /// Runs when the search box is submitted: old results are dropped first, so a new search
        /// never mixes with earlier pending quantities.
        /// </summary>
        private async void txt_itemgroup_Completed(object sender, EventArgs e)
        {
            this.orddets.Clear();
            this.ItemListView.ItemsSource = null;
            slo_ItemListView.IsVisible = true;
            slo_btn_cart.IsVisible = true;

            // The keyword is trimmed and upper-cased; an empty box hides the results area again
            // and stops here.
            if (!String.IsNullOrEmpty(txt_itemgroup.Text))
                this.itemgroup = txt_itemgroup.Text.Trim().ToUpper();
            else
            {
                slo_ItemListView.IsVisible = false;
                slo_btn_cart.IsVisible = false;
                await DisplayAlert("Item Description!", "Please Enter Item Description", "OK");
                return;
            }

            // After trimming, any keyword of one or more characters passes this check.
            if(itemgroup.Length < 1)
            {
                await DisplayAlert("Item Description!", "Search Keyword must be larger than 3 characters long", "OK");
                return;
            }
            
            try
            {
                // Reloads orddets and the list for this keyword with the customer's id and price
                // code; an exception it throws is shown as an alert.
                Show_Item(itemgroup, _CustID, _CustPriCode);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Alert!", "error: " + ex.Message, "OK");
            }
        }
        /// <summary>
        /// Adds one unit to a result row and copies the new quantity into the pending orddet with
        /// the same id.
        /// </summary>
        private async void btn_Plus_Clicked(object sender, EventArgs e)
        {
            Vibration.Vibrate(TimeSpan.FromSeconds(0.1));
            var button = (Button)sender;
            // Relies on the row layout: the button's parent grid holds the quantity and amount
            // labels, and the grid above that holds the price and timestamp labels.
            var grd_qp = (Grid)button.Parent;
            var grd_all = (Grid)button.Parent.Parent;

            var grd_pri = (Label)grd_all.FindByName("txt_pri");
            var grd_qty = (Label)grd_qp.FindByName("txt_qty");
            var grd_damt = (Label)grd_qp.FindByName("lbl_damt");
            var grd_timestamp = (Label)grd_all.FindByName("lbl_timestamp");

            // The price must be non-empty and parse to a value of zero or more; text that does not
            // parse throws here.
            if (!String.IsNullOrEmpty(grd_pri.Text) && decimal.Parse(grd_pri.Text) >= 0)
            {
                decimal newPri = decimal.Parse(grd_pri.Text);
                int newQty = int.Parse(grd_qty.Text);
                newQty += 1;
                this.enteredQty = newQty;
                grd_qty.Text = newQty.ToString();
                // Line amount is price times quantity, e.g. price 2.50 going from 3 to 4 shows
                // $10.00.
                grd_damt.Text = (newPri * newQty).ToString("C2");
                // The timestamp is set on the first increment only, so later clicks keep the time
                // the item was first picked.
                if (String.IsNullOrEmpty(grd_timestamp.Text))
                {
                    grd_timestamp.Text = JALVANIXDate.GetTimestamp(DateTime.Now);
                }
                string itemID = button.CommandParameter.ToString().Trim();
                // The pending line is found by its exact id.
                orddet orid = orddets.Where(i => i.od_id.Trim() == itemID).FirstOrDefault();
                // Assumes the row's CommandParameter id is in orddets; if no line matches, orid is
                // null and this assignment throws.
                orid.od_qty = newQty;
                orid.od_timestamp = grd_timestamp.Text;

                // Any change to a quantity turns the add-to-cart button on.
                btn_cart.IsEnabled = true;
            }
            else
            {
                await DisplayAlert("Price!", "The Price Can Not Be Zero", "OK");
            }
        }
        /// <summary>
        /// Takes one unit off a result row, updating the label, the amount and the pending line's
        /// quantity.
        /// </summary>
        private async void btn_Minus_Clicked(object sender, EventArgs e)
        {
            Vibration.Vibrate(TimeSpan.FromSeconds(0.1));
            var button = (Button)sender;
            var grd_qp = (Grid)button.Parent;
            var grd_all = (Grid)button.Parent.Parent;

            var grd_pri = (Label)grd_all.FindByName("txt_pri");
            var grd_qty = (Label)grd_qp.FindByName("txt_qty");
            var grd_damt = (Label)grd_qp.FindByName("lbl_damt");

            // An empty or zero quantity is refused here, so it never goes below zero.
            if (!String.IsNullOrEmpty(grd_qty.Text) && int.Parse(grd_qty.Text) > 0)
            {
                decimal newPri = decimal.Parse(grd_pri.Text);
                int newQty = int.Parse(grd_qty.Text);

                // Going from 1 to 0 is allowed; the cart button then skips the line unless it is a
                // pack.
                newQty -= 1;
                this.enteredQty = newQty;
                grd_qty.Text = newQty.ToString();
                grd_damt.Text = (newPri * newQty).ToString("C2");
                string itemID = button.CommandParameter.ToString().Trim();
                orddet orid = orddets.Where(i => i.od_id.Trim() == itemID).FirstOrDefault();
                orid.od_qty = newQty;


                btn_cart.IsEnabled = true;
            }
            else
            {
                await DisplayAlert("Quantity!", "The Quantity Can Not Be Zero", "OK");
            }
        }
        /// <summary>
        /// Turns pending lines into CART rows, then clears the search and shows the cart again.
        /// </summary>
        private async void btn_cart_Clicked(object sender, EventArgs e)
        {
            List<CART> listCart = new List<CART>();
            listCart.Clear();

            // Only lines with a quantity, or marked as a pack with "Y", are taken, ordered by
            // selected department.
            var orddets2 = orddets.Where(i => i.od_qty > 0 || i.od_ispack == "Y").OrderBy(i => i.od_selectedDept).ToList();

            if (orddets2.Count() > 0)
            {
                for (int i = 0; i < orddets2.Count(); i++)
                {
                    CART cart = new CART();

                    // Only items that exist in the local item table are added
                    var itemFromDb = (await LocalDb.db.Table<IT>().ToListAsync()).Where(x => x.I_ID == orddets2[i].od_id).FirstOrDefault();

                    if (itemFromDb != null)
                    {
                        cart.i_cartdisplay1 = orddets2[i].od_id + " : " + orddets2[i].od_desc1 + "-" + orddets2[i].od_size;
                        cart.i_cartdisplay2 = orddets2[i].od_unit + "  MinPrice: " + orddets2[i].od_minpri.ToString("C") + "  Onhand: " + orddets2[i].od_onhand.ToString();
                        cart.i_item = orddets2[i].od_id.Trim();
                        cart.i_desc1 = orddets2[i].od_desc1.Trim();
                        cart.i_qty = orddets2[i].od_qty;
                        cart.i_unit = "";
                        cart.i_size = orddets2[i].od_size.Trim();
                        cart.i_user = _UserID;
                        cart.i_pri = orddets2[i].od_pri;
                        cart.i_dept = orddets2[i].od_selectedDept;
                        cart.i_deptdiscP = orddets2[i].od_deptdiscP;
                        // Starts at 0 here; for a new row it is set below from the line amount.
                        cart.i_deptdiscA = 0;
                        cart.i_oderdate = DateTime.Now;
                        cart.i_invoicedate = selectedInvDate;
                        cart.i_ispack = orddets2[i].od_ispack;

                        // When a matching cart row was merged, this new CART is not inserted.
                        if (!await CartItemFound(orddets2[i].od_id.Trim(), orddets2[i].od_qty, orddets2[i].od_selectedDept))
                        {
                            // A missing cost counts as 0, so the whole line amount becomes profit.
                            cart.i_cost = (orddets2[i].od_cost != null) ? orddets2[i].od_cost.Value : 0;
                            cart.i_damt = cart.i_pri * orddets2[i].od_qty;
                            cart.i_deptdiscA = cart.i_damt * orddets2[i].od_deptdiscP / 100;

                            decimal costAmt = cart.i_cost * orddets2[i].od_qty;
                            decimal profit = cart.i_damt - costAmt;
                            cart.i_profit = profit;

                            decimal margin = 0;
                            if (cart.i_damt != 0)
                            {
                                // Margin stays 0 when the line amount is 0, so the division below
                                // is never by zero.
                                margin = profit / cart.i_damt;
                            }
                            // Commission works out to profit × 4 / 25. Example: amount 100, cost
                            // 80, profit 20, margin 0.2, so 100 × 4 × 0.2 / 25 = 3.2.
                            decimal Comm = cart.i_damt * 4 * margin / 25;
                            cart.i_comm = Comm;
                            cart.i_billmain = orddets2[i].od_main;
                            cart.i_cust = orddets2[i].od_cust;
                            listCart.Add(cart);
                        }
                    }
                }

                // ✅ Insert into database
                await LocalDb.db.InsertAllAsync(listCart, true);

                // ✅ Clear cart and update UI
                this.orddets.Clear();
                Btn_Viewcart.IsEnabled = false;
                itSwitch = false;
                Clear();
                Show_Cart();
            }
            else
            {
                await DisplayAlert("No Quantity!", "You Need To Enter Quantity First.", "OK");
            }
        }

        /// <summary>
        /// Merges a pending line into existing CART rows for the same customer, item and
        /// department, returning true if any row was updated.
        /// </summary>
        private async Task<bool> CartItemFound(string itemID, decimal iQty, string dept)
        {
            bool rtn = false;

            // This lookup uses an exact id match, as the plus and minus handlers do.
            orddet orderLine = orddets.Where(o => o.od_id == itemID.Trim()).FirstOrDefault();

            // Rows are matched on the trimmed item id passed in, with the customer id this page
            // read when it was built.
            var cart = await LocalDb.db.Table<CART>().Where(c => c.i_cust == _CustID && c.i_item == itemID && c.i_dept == dept).ToListAsync();
            if (cart.Count() > 0)
            {
                for (int i = 0; i < cart.Count(); i++)
                {
                    // Only a row at the same unit price is merged; a different price leaves the
                    // line for a separate new row.
                    if (cart[i].i_pri == orderLine.od_pri)
                    {

                        int nKey = cart[i].i_num;
                        // Quantities are summed with the existing row. Example: 3 in the cart plus
                        // 2 new at price 5 gives i_qty 5 and i_damt 25. i_cost stays the unit cost;
                        // discount, profit and commission are worked out again as for a new line.
                        decimal nQty = cart[i].i_qty + orderLine.od_qty;
                        // The amount is recomputed from the pending price. Since the prices are
                        // equal here, it matches the row's own price.
                        decimal nDamt = nQty * orderLine.od_pri;
                        decimal nProfit = nDamt - cart[i].i_cost * nQty;
                        string StrUpDateQry = "update CART set i_qty = ?, i_damt = ?, i_deptdiscA = ?, i_profit = ?, i_comm = ? where i_num = ?";
                        // Commission here is profit × 4 / 25, which gives the same value as the
                        // new-row formula. It is set to 0 when the amount is 0.
                        await LocalDb.db.ExecuteAsync(StrUpDateQry, nQty, nDamt, nDamt * cart[i].i_deptdiscP / 100, nProfit, nDamt == 0 ? 0 : nProfit * 4 / 25, nKey);
                        rtn = true;
                    }
                }
            }
            // If several rows at the same price match, each one gets the pending quantity added.
            if (rtn) { return true; }
            return false;
        }
        /// <summary>
        /// Only the search box is cleared; result visibility is handled by Show_Cart afterwards.
        /// </summary>
        private void Clear()
        {
            txt_itemgroup.Text = "";
        }
        /// <summary>
        /// Only warns when no CART table exists; it changes nothing and returns either way.
        /// </summary>
        public async void CheckCart()
        {
            if (!await LocalDb.TableExists("CART"))
            {
                await DisplayAlert("STOP!", "Create Cart First!", "OK");
                return;
            }
        }
        /// <summary>
        /// Rebuilds the cart list and the summary labels from the database, so they always match
        /// the stored rows after a change.
        /// </summary>
        private async void Show_Cart()
        {
            // ✅ Hide search-related UI elements
            slo_ItemListView.IsVisible = false;
            btn_cart.IsEnabled = false;

            // ✅ Show cart-related UI elements
            SL_CartListView.IsVisible = true;
            btn_back.IsEnabled = true;

            // ✅ Fetch cart items filtered by customer
            var carts = await LocalDb.db.Table<CART>()
                .Where(i => i.i_cust == _CustID)
                .OrderBy(i => i.i_dept)
                .OrderBy(i => i.i_ispack)
                .OrderBy(i => i.i_num)
                .ToListAsync();

            var cart = carts.ToList();

            if (cart.Count() > 0)
            {
                // ✅ Calculate totals
                decimal total_sub_damt = await LocalDb.GetTotalAmt(_CustID);
                decimal total_qty = await LocalDb.GetTotalQty(_CustID);
                decimal total_deptDisc = await LocalDb.GetTotalDeptDisc(_CustID);

                // ✅ Update UI summary fields
                lbl_sub_damt.Text = total_sub_damt.ToString("C2");
                lbl_total_qry.Text = total_qty.ToString();
                lbl_total_deptdisc.Text = total_deptDisc.ToString("C2");
                // The hidden label keeps the discount as plain F2 text without a currency sign.
                // Submit reads this text instead of the formatted label.
                lbl_total_deptdisc_hidden.Text = total_deptDisc.ToString("F2");
                // Grand total is subtotal minus department discount, e.g. 120.00 − 6.00 gives
                // $114.00.
                lbl_grand_damt.Text = (total_sub_damt - total_deptDisc).ToString("C2");

                // ✅ Display cart items
                CartListView.ItemsSource = null; // Reset first to ensure proper UI update
                // Setting ItemsSource to null first makes the list redraw even when the new list
                // holds the same items.
                CartListView.ItemsSource = cart;
            }
            else
            {
                // ✅ Handle empty cart
                CartListView.ItemsSource = null;
                // With no cart rows, the whole cart section is hidden and the summary is reset to
                // zero.
                SL_CartListView.IsVisible = false;
                btn_cart.IsEnabled = false;

                // ✅ Reset UI summary fields
                lbl_sub_damt.Text = (0).ToString("C2");
                lbl_total_qry.Text = (0).ToString();
                lbl_total_deptdisc.Text = (0).ToString("C2");
                lbl_total_deptdisc_hidden.Text = (0).ToString("F2");
                lbl_grand_damt.Text = (0).ToString("C2");
            }
        }
        /// <summary>
        /// Deletes one cart row after the user confirms; the button's BindingContext is the CART
        /// row it was drawn for.
        /// </summary>
        private async void btn_remove_item_Clicked(object sender, EventArgs e)
        {
            var grd = (Button)sender;
            CART cart = (CART)((Button)sender).BindingContext;

            // i_num is the row key, so only that row is removed.
            int nNum = cart.i_num;
            string itemCode = cart.i_item.Trim();
            string itemDesc = cart.i_desc1.Trim();

            string askTxt = "Would you like to remove [" + itemCode + "] item ?";

            Vibration.Vibrate(TimeSpan.FromSeconds(0.1));

            bool confirmAnswer = await DisplayAlert(itemDesc, askTxt, "Yes", "No");

            if (confirmAnswer)
            {
                string strDelete1 = string.Format("DELETE FROM CART WHERE i_num = {0}", nNum);

                await LocalDb.db.ExecuteAsync(strDelete1);
                Show_Cart();
            }
            else
            {
                return;
            }
        }
        /// <summary>
        /// Deletes every CART row for the customer after the user confirms, then clears the view
        /// through Show_Cart.
        /// </summary>
        private async void btn_cancel_Clicked(object sender, EventArgs e)
        {
            // Re-read at click time, so it uses the current preference rather than the value
            // stored when the page was built.
            string _CustID = Preferences.Get("CustID", "XXXX");

            var response = await DisplayAlert("Question?", "Would you like to cancel order?", "Yes", "No");
            if (!response) return;  // 🔴 Stops execution if user selects NO

            // ✅ User confirmed "Yes"
            string strDelete1 = "DELETE FROM CART WHERE i_cust = ?";
            await LocalDb.db.ExecuteAsync(strDelete1, _CustID);

            Show_Cart();
        }
        /// <summary>
        /// Sends the customer's cart through SubmitOrder, then always returns to the customer page,
        /// whether or not the user confirmed or the submit worked.
        /// </summary>
        private async void btn_submit_Clicked(object sender, EventArgs e)
        {
            // Submitting stops with an alert when there is no internet access.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await DisplayAlert("STOP!", "No Internet Connection!, Please Check Internet Connection First!", "OK");
                return;
            }
            activity_indicator.IsRunning = true;

            string _CustID = Preferences.Get("CustID", "XXXX");
            string _UserID = Preferences.Get("UserID", "XXXX");
            string _CustType = Preferences.Get("CustType", "XXXX");
            string _CustPriCode = Preferences.Get("CustPriCode", "XXXX");
            // The F2 discount text from the hidden label, set by Show_Cart.
            string _cdeptdiscAmt = lbl_total_deptdisc_hidden.Text.ToString();

            // "XXXX" is the default when the preference is missing, so a customer without a price
            // code is stopped before the confirm dialog.
            if (_CustPriCode.TrimEnd() == "XXXX")
            {
                activity_indicator.IsRunning = false;
                await DisplayAlert("STOP!", "Customer Price Code Error!, Please Check Customer Price Code First!", "OK");
                return;
            }

            var response = await DisplayAlert("SUBMIT ORDER!", "Do You Want To Submit This Order Now?", "YES", "NO");
            if (response)
            {
                // The button stays off while the submit runs, so a second tap cannot send the
                // order twice.
                btn_submit.IsEnabled = false;

                string result = await LocalDb.SubmitOrder(_CustID, _UserID, _CustType, _CustPriCode, _cdeptdiscAmt);

                // A result starting with "Invoice" counts as success, and any other text is shown
                // as a warning.
                if (result.StartsWith("Invoice"))
                {
                    await DisplayAlert("SUBMIT SUCCESS !", result, "OK");
                }
                else
                {
                    await DisplayAlert("ALERT !", result, "OK");
                }
            }

            // The cart is redrawn and the controls reset before leaving, so going back shows the
            // state after the submit.
            Show_Cart();
            btn_submit.IsEnabled = true;
            activity_indicator.IsRunning = false;

            Preferences.Get("PageFrom", "Customer");
            await Navigation.PushAsync(new Cust());
        }
        /// <summary>
        /// Context-menu delete: the MenuItem's CommandParameter holds the row's i_num and is turned
        /// into an int before the delete.
        /// </summary>
        private async void OnDelete(object sender, EventArgs e)
        {
            int nNum = System.Convert.ToInt32((sender as MenuItem).CommandParameter);

            try
            {
                string strDelete1 = string.Format("DELETE FROM CART WHERE i_num = {0}", nNum);
                await LocalDb.db.ExecuteAsync(strDelete1);
                Show_Cart();
            }
            catch (Exception ex)
            {
                // On failure the message is shown and the cart is still re-read, so the list
                // matches the stored rows.
                DisplayAlert("Alert", ex.Message, "Ok");
                Show_Cart();
            }
        }
    }
}
