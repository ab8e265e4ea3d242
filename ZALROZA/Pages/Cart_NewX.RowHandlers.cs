/*
 * Backs the rows of the order page's item list and cart. The item list is built by Show_Item from
 * the local database as orddet lines held in orddets, and the price and quantity taps edit those
 * lines in place. The history popup needs btn_Hist_Clicked to run before btn_Invdet_Clicked,
 * because the first stores the row's labels in page fields and the second writes the chosen past
 * price into them. Btn_ViewCart_Clicked sets itSwitch, which decides whether a later Show_Item
 * call reuses orddets or rebuilds it. The swipe handlers delete or edit CART rows and then call
 * Show_Cart.
 */
using ZALROZA.Models;
using ZALROZA.ProjectClass;

using System;
using System.Collections.Generic;

using System.Linq;


using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;


namespace ZALROZA.Pages
{
    public partial class Cart_NewX : ContentPage
    {
        /// <summary>
        /// Keeps the row's price, quantity and amount labels in historyRowPri, historyRowQty,
        /// historyRowPric and historyRowDamt so that a tap in the history popup can write to this
        /// row.
        /// </summary>
        private void btn_Hist_Clicked(object sender, EventArgs e)
        {
            // The button sits directly in the row's Grid, so the row's other labels are found by
            // name from that parent.
            Grid parentGrid = (Grid)((Button)sender).Parent;

            historyRowPri = (Label)parentGrid.FindByName("txt_pri");
            historyRowQty = (Label)parentGrid.FindByName("txt_qty");
            historyRowPric = (Label)parentGrid.FindByName("txt_pric");
            
            historyRowDamt = (Label)parentGrid.FindByName("lbl_damt");

            orddet orddet = (orddet)((Button)sender).BindingContext;
            string item = orddet.od_id;
            string custID = Preferences.Get("CustID", "XXXX");
            string userID = Preferences.Get("UserID", "XXXX");

            // custID is matched against i_bill, so the rows are this customer's past invoice lines
            // for the item, newest i_id first, at most three.
            string query = @"SELECT * FROM invdet 
                            WHERE i_bill = ? AND i_item = ?
                            ORDER BY i_id DESC LIMIT 3";
            // The query is awaited synchronously through Result, so the handler blocks until the
            // rows come back.
            var invdets = LocalDb.db.QueryAsync<invdet>(query, custID, item).Result.ToList();

            List<invdet> invdetdumps = new List<invdet>();

            foreach (var p in invdets)
            {
                // Each row is copied into a new invdet carrying only id, bill, invoice date, item,
                // price and quantity.
                var invdetdump = new invdet
                {
                    i_id = p.i_id,
                    i_bill = p.i_bill,
                    i_invdate = p.i_invdate,
                    i_item = p.i_item,
                    i_pri = p.i_pri,
                    i_qty = p.i_qty
                };
                invdetdumps.Add(invdetdump);
            }

            detHistoryView.ItemsSource = string.Empty;
            detHistoryView.ItemsSource = invdetdumps;
            // With no past lines the popup stays hidden and only an alert is shown.
            if (invdetdumps.Count() > 0)
            {
                popupDetHistoryView.IsVisible = true;
            }
            else
            {
                DisplayAlert("History", $"No sold history found", "Cancel");
            }
        }

        /// <summary>
        /// Depends on btn_Hist_Clicked having set historyRowPri, historyRowQty, historyRowPric and
        /// historyRowDamt for the row that opened the popup. The sold price comes through
        /// CommandParameter.
        /// </summary>
        private void btn_Invdet_Clicked(object sender, EventArgs e)
        {
            Vibration.Vibrate(TimeSpan.FromSeconds(0.1));

            // The history row's button carries its sold price as CommandParameter, which is parsed
            // back from text with decimal.Parse.
            decimal pri = decimal.Parse(((Button)sender).CommandParameter.ToString());

            // The editable price label holds the plain "F2" text while the display label uses
            // currency format "C2"; the orddet behind the row is updated too, so the new price
            // persists in the line and not only on screen.
            historyRowPri.Text = pri.ToString("F2");
            ((orddet)historyRowPri.BindingContext).od_pri = pri;
            // The quantity is read from the row's label, and the amount is price times quantity;
            // for example a price of 12.50 with quantity 4 shows 50.00 in currency form.
            var vQty = int.Parse(historyRowQty.Text);
            historyRowPric.Text = pri.ToString("C2");
            historyRowDamt.Text = (pri * vQty).ToString("C2");

        }

        private void RemarkPressed(object sender, FocusEventArgs e)
        {
        }

        private void btn_Close_Clicked(object sender, EventArgs e)
        {
            popupDetHistoryView.IsVisible = false;
        }

        /// <summary>
        /// PageFrom is stored before the push so QuickOrder can learn which page opened it;
        /// selectedInvDate is passed to its constructor.
        /// </summary>
        private async void btn_quick_Clicked(object sender, EventArgs e)
        {
            Page quickOrder = new QuickOrder(selectedInvDate);
            Preferences.Set("PageFrom", "Cart_NewX");
            await Navigation.PushAsync(quickOrder);
        }

        private async void lbl_item_Tapped(object sender, EventArgs e)
        {
            // The tapped label's text, which is the item id, is handed to the Image page shown
            // modally.
            Page imagePage = new Image((sender as Label).Text);
            await Navigation.PushModalAsync(imagePage);
        }

        private async void lbl_desc_Tapped(object sender, EventArgs e)
        {
            // The description label takes the item id from its bound orddet instead of its own
            // text.
            Page imagePage = new Image(((orddet)((Label)sender).BindingContext).od_id);
            await Navigation.PushModalAsync(imagePage);
        }

        private async void lbl_price_Tapped(object sender, EventArgs e)
        {
            Label lbl_pric = (Label)sender;
            Grid ParentGrid = (Grid)lbl_pric.Parent;
            Label lbl_pri = (Label)ParentGrid.FindByName("txt_pri");

            // The prompt has no length limit (-1), a numeric keyboard, and starts with the row's
            // current price text.
            string result = await DisplayPromptAsync("Price!", "Enter price", "OK", "", null, -1, Keyboard.Numeric, lbl_pri.Text);

            // An empty prompt, one that was cancelled, or text that is not a number is rejected
            // with the alert. Zero is accepted.
            if (!string.IsNullOrEmpty(result) && decimal.TryParse(result, out enteredPrice) && enteredPrice >= 0)
            {
                enteredPrice = decimal.Parse(result);
            }
            else
            {
                await DisplayAlert("Price!", "Please Enter Price Greater Than Zero", "OK");
                return;
            }

            // The display label gets the currency form and the price label keeps the text exactly
            // as typed.
            lbl_pric.Text = Convert.ToDecimal(result).ToString("C2");

            Label lbl_damt = (Label)ParentGrid.FindByName("lbl_damt");
            lbl_pri.Text = result;

            var i = (orddet)((Label)sender).BindingContext;


            if (enteredPrice < 0)
            {
                await DisplayAlert("Price!", "Price can not below zero.", "OK");
                return;
            }
            else if (enteredPrice != i.od_pri)
            { 
                i.od_pri = enteredPrice;
            }

            // The amount is recomputed even when the price is unchanged; for example a price of
            // 2.50 with quantity 6 gives 15.00.
            i.od_damt = i.od_pri * i.od_qty;

            lbl_damt.Text = i.od_damt.ToString("C2");

            // enteredPrice and enteredQty are page fields used as TryParse targets, so both are
            // reset to zero after each edit.
            enteredPrice = 0;
            enteredQty = 0;
            // Any price or quantity change re-enables the cart button.
            btn_cart.IsEnabled = true;


        }

        private async void lbl_qty_Tapped(object sender, EventArgs e)
        {
            Label lbl_qty = (Label)sender;

            Grid ParentGrid = (Grid)lbl_qty.Parent;

            // The prompt starts with the current quantity, so pressing OK without typing keeps it.
            string result = await DisplayPromptAsync("Quantity!", "Enter Quantity", "OK", "", null, -1, Keyboard.Numeric, lbl_qty.Text);

            // Cancelling, or text that is not an integer, leaves the line unchanged.
            if (!string.IsNullOrEmpty(result) && int.TryParse(result, out enteredQty))
            {
                enteredQty = int.Parse(result);
            }
            else
            {
                enteredQty = 0;
                return;
            }

            Label lbl_damt = (Label)ParentGrid.FindByName("lbl_damt");

            lbl_qty.Text = result;

            var i = (orddet)((Label)sender).BindingContext;
            i.od_qty = enteredQty;
            // The amount uses the line's stored price; for example a price of 3.00 with a new
            // quantity of 5 gives 15.00.
            i.od_damt = i.od_pri * enteredQty;
            lbl_damt.Text = i.od_damt.ToString("C2");

            enteredPrice = 0;
            enteredQty = 0;
            btn_cart.IsEnabled = true;

        }

        private void btn_back_Clicked(object sender, EventArgs e)
        {
            // Returning from the cart shows the item list again with the same item group, customer
            // and price code that were last used.
            slo_btn_cart.IsVisible = true;
            btn_cart.IsEnabled = true;
            btn_back.IsEnabled = false;
            Btn_Viewcart.IsEnabled = true;
            Show_Item(itemgroup, _CustID, _CustPriCode);
        }

        /// <summary>
        /// Builds one orddet per active item whose description matches itemgroup, priced from the
        /// customer's price list when one exists and otherwise from the item record.
        /// </summary>
        private async void Show_Item(string itemgroup, string cID, string cCustPriCode)
        {
            // When the cart view found lines with a quantity, the existing orddets is shown again
            // unchanged, so quantities and prices typed earlier are kept.
            if (itSwitch == true)
            {
                slo_ItemListView.IsVisible = true;
                btn_cart.IsEnabled = true;
                SL_CartListView.IsVisible = false;
                btn_back.IsEnabled = false;
                ItemListView.ItemsSource = orddets;
                return;
            }

            // On a rebuild every line in orddets is discarded, including entered quantities.
            orddets.Clear();

            ItemListView.ItemsSource = null;

            List<DEPT> deptList = await LocalDb.db.Table<DEPT>().OrderBy(i => i.D_NUM).ToListAsync();
            List<it_orcupr> io_orcuprs = new List<it_orcupr>();

            // Only the description is upper-cased before the Contains test, so itemgroup is
            // compared exactly as passed against the upper-case description.
            List<IT> its = LocalDb.db.Table<IT>().Where(i => i.I_ACTIVE == "Y" && i.I_DESC2.ToUpper().Contains(itemgroup)).ToListAsync().Result;
            // The first orcupr row for the customer gives the o_main key; every orcupr row sharing
            // that key then forms the customer's price list.
            orcupr orcuprMain = LocalDb.db.Table<orcupr>().Where(o => o.o_cust.Equals(cID)).FirstOrDefaultAsync().Result;

            List<orcupr> orcuprs = new List<orcupr>();


            if (orcuprMain != null)
            {
                orcuprs = LocalDb.db.Table<orcupr>().Where(c => c.o_main.Equals(orcuprMain.o_main)).ToListAsync().Result;
                foreach (var item in its)
                {
                    var io_orcupr = new it_orcupr();

#pragma warning disable CA1310 // Specify StringComparison
                    // A matched row supplies the list price (o_iprice), the order price
                    // (o_oprice), cost and minimum price; size, stock and the price-code columns
                    // come from the item.
                    foreach (var row in orcuprs)
                    {
                        // Matching trims both ids; the row keeps the item's own id.
                        if (item.I_ID.Trim() == row.o_item.Trim())
                        {
                            io_orcupr.io_id = item.I_ID;
                            io_orcupr.io_class = item.I_CLASS;
                            io_orcupr.io_desc1 = item.I_DESC2;
                            io_orcupr.io_main = row.o_main;
                            io_orcupr.io_pric = row.o_iprice;
                            io_orcupr.io_price = row.o_oprice;
                            io_orcupr.io_costc = row.o_icostc;
                            io_orcupr.io_minpric = row.o_iminpric;
                            io_orcupr.io_onhand = item.I_ONHAND;
                            io_orcupr.io_size = item.I_SIZE;
                            io_orcupr.io_prib = item.I_PRIB;
                            io_orcupr.io_prib1 = item.I_PRIB1;
                            io_orcupr.io_prib2 = item.I_PRIB2;
                            io_orcupr.io_prib3 = item.I_PRIB3;
                            io_orcupr.io_prib4 = item.I_PRIB4;
                            io_orcupr.io_prib5 = item.I_PRIB5;
                            io_orcupr.io_preunit = item.I_PREUNIT;
                            io_orcupr.io_ispack = item.I_ISPACK;

                            io_orcuprs.Add(io_orcupr);                            

                        }
                    }
                    
                    // An item that no orcupr row filled gets a base-price row, so one it_orcupr
                    // instance is filled either by the match loop or by this block, never both.
                    if (io_orcupr.io_id == null)
                    {
                        io_orcupr.io_id = item.I_ID;
                        io_orcupr.io_class = item.I_CLASS;
                        io_orcupr.io_desc1 = item.I_DESC2;
                        io_orcupr.io_main = orcuprMain.o_main;
                        // A zero I_PRIC falls back to the base price I_PRIB.
                        if (item.I_PRIC == 0 )
                        {
                            io_orcupr.io_pric = item.I_PRIB; 
                        }
                        else
                        {
                            io_orcupr.io_pric = item.I_PRIC; 
                        }
                        // A null io_price makes the line take its price from the customer's price
                        // code further down.
                        io_orcupr.io_price = null;
                        io_orcupr.io_costc = item.I_COSTC;
                        io_orcupr.io_minpric = item.I_MINPRIC;
                        io_orcupr.io_onhand = item.I_ONHAND;
                        io_orcupr.io_size = item.I_SIZE;
                        io_orcupr.io_prib = item.I_PRIB;
                        io_orcupr.io_prib1 = item.I_PRIB1;
                        io_orcupr.io_prib2 = item.I_PRIB2;
                        io_orcupr.io_prib3 = item.I_PRIB3;
                        io_orcupr.io_prib4 = item.I_PRIB4;
                        io_orcupr.io_prib5 = item.I_PRIB5;
                        io_orcupr.io_preunit = item.I_PREUNIT;
                        io_orcupr.io_ispack = item.I_ISPACK;

                        io_orcuprs.Add(io_orcupr);                       

                    }
                }
#pragma warning restore CA1310
            }
            else
            {
                // Without a price list, io_main is the customer id and I_PRIC is used for list,
                // order and minimum price alike.
                foreach (var item in its)
                {
                    var io_orcupr = new it_orcupr();
                    io_orcupr.io_id = item.I_ID;
                    io_orcupr.io_class = item.I_CLASS;
                    io_orcupr.io_desc1 = item.I_DESC2;
                    io_orcupr.io_main = _CustID;
                    io_orcupr.io_pric = item.I_PRIC;
                    // Because io_price is set here, these lines always take I_PRIC as their price
                    // rather than a price-code column.
                    io_orcupr.io_price = item.I_PRIC;
                    io_orcupr.io_costc = item.I_COSTC;
                    io_orcupr.io_minpric = item.I_PRIC;
                    io_orcupr.io_onhand = item.I_ONHAND;
                    io_orcupr.io_size = item.I_SIZE;
                    io_orcupr.io_prib = item.I_PRIB;
                    io_orcupr.io_prib1 = item.I_PRIB1;
                    io_orcupr.io_prib2 = item.I_PRIB2;
                    io_orcupr.io_prib3 = item.I_PRIB3;
                    io_orcupr.io_prib4 = item.I_PRIB4;
                    io_orcupr.io_prib5 = item.I_PRIB5;
                    io_orcupr.io_preunit = item.I_PREUNIT;
                    io_orcupr.io_ispack = item.I_ISPACK;

                    io_orcuprs.Add(io_orcupr);
                }
            }

            // An empty result leaves orddets cleared and ItemListView without a source, and only
            // the alert is shown.
            if (io_orcuprs.Count == 0)
            {
                await DisplayAlert("Item Search!", "No Item Found, Make Sure To Enter Proper Search Keyword!", "OK");
                return;
            }
            // Lines are numbered from 1 in od_seq, in the order the items were gathered.
            int i = 0;

            foreach (var p in io_orcuprs)
            {
                i++;
                var output = new orddet();

                output.od_id = p.io_id;
                // A missing io_main is stored as an empty string, so od_main is never null.
                if (string.IsNullOrEmpty(p.io_main))
                {
                    output.od_main = "";
                }
                else
                {
                    output.od_main = p.io_main.Trim();
                }

                output.od_desc1 = p.io_desc1.Trim();
                // od_desc2 adds the size in brackets; for example "APPLE" with size "5LB" gives
                // "APPLE (5LB)".
                output.od_desc2 = p.io_desc1.Trim() + " (" + p.io_size.Trim() + ")";
                output.od_minpri = p.io_minpric;
                output.od_onhand = p.io_onhand;
                output.od_size = p.io_size;
                output.od_qty = 0;
                output.od_cost = p.io_costc;
                output.od_cust = cID.Trim();
                output.od_user = _UserID.Trim();
                // Every line gets the same department list for its picker and starts with no
                // department and a zero discount.
                output.od_dept = deptList;
                output.od_selectedDept = "";
                output.od_deptdiscP = 0.00M;
                output.od_seq = i;
                output.od_ispack = p.io_ispack;

                decimal defprice = 0;

                // Price codes "1", "2" and "3" choose io_prib1, io_prib2 and io_prib3; any other
                // code, null included, falls back to io_prib2.
                switch (cCustPriCode)
                {
                    case "1":
                        {
                            defprice = p.io_prib1;
                            break;
                        }
                    case "2":
                        {
                            defprice = p.io_prib2;
                            break;
                        }
                    case "3":
                        {
                            defprice = p.io_prib3;
                            break;
                        }
                    default:
                        {
                            defprice = p.io_prib2;
                            break;
                        }
                }


                // A price-list order price wins over the price-code price; for example an o_oprice
                // of 9.99 is used even when io_prib2 is 10.50.
                if (p.io_price != null)
                {
                    output.od_pri = p.io_price.Value;
                }
                else
                {
                    output.od_pri = defprice;
                }

                // Items with negative stock on hand are shown in red.
                if (p.io_onhand < 0)
                {
                    output.od_color = "Red";
                }

                else
                {
                    output.od_color = "Black";
                }

                // New lines start with zero quantity and zero amount until a quantity is entered.
                output.od_damt = 0.00M;

                orddets.Add(output);
            }

            SL_CartListView.IsVisible = false;
            slo_ItemListView.IsVisible = true;
            ItemListView.ItemsSource = orddets;
            btn_cart.IsEnabled = true;
        }

        private void Btn_ViewCart_Clicked(object sender, EventArgs e)
        {

            // itSwitch records whether any line has a non-zero quantity, so that Show_Item keeps
            // those lines when the user comes back from the cart.
            if (orddets.Where(q => q.od_qty != 0).OrderBy(i => i.od_id).ToList().Count() > 0)
            {
                itSwitch = true;
            }
            else
            {
                itSwitch = false;
            }

            Btn_Viewcart.IsEnabled = false;
            Show_Cart();
        }

        private void txt_dept_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            var selectedPickerItem = (DEPT)picker.SelectedItem;

            if (selectedPickerItem == null)
            {
                return;
            }
#pragma warning disable CA1305 // Specify IFormatProvider
            var deptID = selectedPickerItem.D_ID.ToString();
#pragma warning restore CA1305 // Specify IFormatProvider

            // The picker sits one level below the row Grid, so the grandparent is used to reach
            // the row's item label.
            var rowGrid = (Grid)picker.Parent.Parent;
            Label txt_item = (Label)rowGrid.FindByName("txt_item");

            string itemID = txt_item.Text;

#pragma warning disable CA1310 // Specify StringComparison
            // The line with exactly this item id gets the department.
            var GridFind = orddets
                .Where(i => i.od_id == itemID)
                .FirstOrDefault();
#pragma warning restore CA1310

            GridFind.od_selectedDept = deptID;

            // The left outer join keeps the customer row when no CUDEPT row exists, and ifnull
            // turns each missing discount into 0.
            var query = @"SELECT CUST.*,
                            ifnull(CUDEPT.CD_PRODP, 0) AS CD_1,
                            ifnull(CUDEPT.CD_DELIP, 0) AS CD_2,
                            ifnull(CUDEPT.CD_FISHP, 0) AS CD_3,
                            ifnull(CUDEPT.CD_MEATP, 0) AS CD_4,
                            ifnull(CUDEPT.CD_SUSHIP, 0) AS CD_5,
                            ifnull(CUDEPT.CD_DAIRYP, 0) AS CD_6,
                            ifnull(CUDEPT.CD_GROCP, 0) AS CD_7,
                            ifnull(CUDEPT.CD_OFFIP, 0) AS CD_8,
                            ifnull(CUDEPT.CD_OTHEP, 0) AS CD_9,
                            ifnull(CUDEPT.CD_RECEP, 0) AS CD_10
                            FROM CUST 
                            LEFT OUTER JOIN CUDEPT ON CUDEPT.CD_CUST = CUST.C_ID
                            WHERE C_ID = ?";
            var caus = LocalDb.db.QueryAsync<CUST_CUDEPT>(query, _CustID).Result.ToList();

            decimal discP = 0.00M;

            // Department ids "1" to "10" map to CD_1 to CD_10; any other id, or no customer row,
            // leaves the discount at 0.00.
            if (caus.Count() > 0)
            {
                switch (deptID)
                {
                    case "1":
                        {
                            discP = caus[0].CD_1;
                            break;
                        }
                    case "2":
                        {
                            discP = caus[0].CD_2;
                            break;
                        }
                    case "3":
                        {
                            discP = caus[0].CD_3;
                            break;
                        }
                    case "4":
                        {
                            discP = caus[0].CD_4;
                            break;
                        }
                    case "5":
                        {
                            discP = caus[0].CD_5;
                            break;
                        }
                    case "6":
                        {
                            discP = caus[0].CD_6;
                            break;
                        }
                    case "7":
                        {
                            discP = caus[0].CD_7;
                            break;
                        }
                    case "8":
                        {
                            discP = caus[0].CD_8;
                            break;
                        }
                    case "9":
                        {
                            discP = caus[0].CD_9;
                            break;
                        }
                    case "10":
                        {
                            discP = caus[0].CD_10;
                            break;
                        }
                    default:
                        {
                            discP = 0.00M;
                            break;
                        }
                }
            }

            GridFind.od_deptdiscP = discP;
        }

        private async void DeleteSwipeItem_Invoked(object sender, EventArgs e)
        {

            // The swipe item's BindingContext is the CART row it belongs to; its i_num identifies
            // the row in the table.
            var cartGrid = (CART)((SwipeItem)sender).BindingContext;

            int nNum = cartGrid.i_num;
            var pcode = cartGrid.i_item.Trim();
            var pdesc = cartGrid.i_desc1.Trim();

            Vibration.Vibrate(TimeSpan.FromSeconds(0.1));

            var answer = await DisplayAlert(pdesc, "Would you like to remove [" + pcode + "] item ?", "Yes", "No");

            // Only a Yes answer deletes the row by i_num and redraws the cart through Show_Cart.
            if (answer == true)
            {
                var query10 = $"DELETE FROM CART WHERE i_num = {nNum}";
                await LocalDb.db.ExecuteAsync(query10);
                Show_Cart();
            }
        }

        private async void EditSwipeItem_Invoked(object sender, EventArgs e)
        {
            var cartGrid = (CART)((SwipeItem)sender).BindingContext;

            int nNum = cartGrid.i_num;
            var pcode = cartGrid.i_item.Trim();
            var pdesc = cartGrid.i_desc1.Trim();
            var oQty = cartGrid.i_qty;
            var oAmt = cartGrid.i_damt;
            var oDisAmt = cartGrid.i_deptdiscA;
            // The CartEdit popup returns the row number with the new quantity, amount and discount
            // amount, plus an OK flag.
            var result = await Navigation.ShowPopupAsync<CartEdit.Result>(new CartEdit(nNum));
            int cartNum = result.cartNum;
            decimal ordQty = result.ordQty;
            decimal ordAmt = result.ordAmt;
            decimal disAmt = result.disAmt;

            // A result of "NO" returns at once, leaving the stored row unchanged and the cart not
            // redrawn.
            if (result.OK == "NO")
            {
                cartNum = nNum;
                ordQty = oQty;
                ordAmt = oAmt;
                disAmt = oDisAmt;
                return;
            }

            // The row is read again by the number the popup returned; if it no longer exists
            // nothing is written.
            var cartEdit = await LocalDb.db.Table<CART>().Where(c => c.i_num == cartNum).FirstOrDefaultAsync();

            if (cartEdit is null)
                return;

            cartEdit.i_qty = ordQty;
            cartEdit.i_damt = ordAmt;
            cartEdit.i_deptdiscA = disAmt;
            // Profit is amount minus unit cost times quantity, and commission is 4/25 of profit
            // (16%), or 0 for a zero amount; for example an amount of 100 with cost 5 and quantity
            // 10 gives profit 50 and commission 8.
            cartEdit.i_profit = ordAmt - cartEdit.i_cost * ordQty;
            cartEdit.i_comm = ordAmt == 0 ? 0 : cartEdit.i_profit * 4 / 25;
            await LocalDb.db.UpdateAsync(cartEdit);

            Show_Cart();

        }
    }
}
