/*
 * Handles the per-row actions of the quick-order page. These are showing an item's recent sold
 * prices and applying one, prompting for a row's price or quantity, changing a row's department
 * and its discount percentage, and editing or deleting cart rows. Show_Item builds the shared
 * orddets list from the customer's past invoice lines and prices each line from a customer
 * override or from the price column matching the customer's price code. btn_Hist_Clicked stores
 * the tapped row's price, quantity and amount labels in fields, and btn_Invdet_Clicked later
 * writes into those same labels. All reads and writes go through the local database in LocalDb.db.
 */
using ZALROZA.Models;
using ZALROZA.ProjectClass;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZALROZA.Pages
{
    public partial class QuickOrder : ContentPage
    {
        /// <summary>
        /// Opens the sold-history popup for one order row, listing up to three past invoice lines
        /// for this customer and item.
        /// </summary>
        private void btn_Hist_Clicked(object sender, EventArgs e)
        {
            Grid parentGrid;
            Button btn = (Button)sender;

            // The button's parent grid is the row itself, so name lookups inside it find that
            // row's labels; they are kept in fields for btn_Invdet_Clicked to update.
            parentGrid = (Grid)btn.Parent;
            historyRowPri = parentGrid.FindByName<Label>("txt_pri");
            historyRowQty = parentGrid.FindByName<Label>("txt_qty");
            historyRowDamt = parentGrid.FindByName<Label>("lbl_damt");

            orddet odd = (orddet)btn.BindingContext;
            string nItem_ID = odd.od_id;
            string nCustID = Preferences.Get("CustID", "XXXX");
            string nUserID = Preferences.Get("UserID", "XXXX");
            // i_bill holds the customer id here, and ordering by i_id descending with LIMIT 3
            // keeps the three newest invoice lines.
            var sqlQuery =
              "SELECT * FROM invdet \r\n" +
              "                            WHERE i_bill = ? AND i_item = ?\r\n" +
              "                            ORDER BY i_id DESC LIMIT 3";
            var invdets = LocalDb.db.QueryAsync<invdet>
                    (sqlQuery, nCustID, nItem_ID).Result.ToList();

            // Copies only id, bill, date, item, price and quantity into new invdet objects, which
            // become the popup's item source.
            List<invdet> invDetList = new List<invdet>();
            foreach (invdet sold in invdets)
            {
                invdet copy = new invdet();

                copy.i_id = sold.i_id;
                copy.i_bill = sold.i_bill;
                copy.i_invdate = sold.i_invdate;
                copy.i_item = sold.i_item;
                copy.i_pri = sold.i_pri;
                copy.i_qty = sold.i_qty;

                invDetList.Add(copy);
            }
            detHistoryView.ItemsSource = string.Empty;

            detHistoryView.ItemsSource = invDetList;
            // The popup opens only when at least one history line exists; otherwise an alert is
            // shown without being awaited and the popup stays hidden.
            if (invDetList.Count() > 0)
            {

                popupDetHistoryView.IsVisible = true;
            }
            else
            {
                DisplayAlert("History", "No sold history found", "Cancel");
            }

        }
        private void btn_Invdet_Clicked(object sender, EventArgs e)
        {
            Vibration.Vibrate(TimeSpan.FromSeconds(.1));
            // The button's CommandParameter carries the historical price. Choosing one copies it
            // into the row's price label and its orddet, and recomputes the line total from the
            // quantity label.
            decimal numPrice = decimal.Parse(((Button)sender).CommandParameter.ToString());
            // F2 writes the price with two decimals, e.g. 2.5 becomes "2.50".
            historyRowPri.Text = numPrice.ToString("F2");
            ((orddet)historyRowPri.BindingContext).od_pri = numPrice;
            // int.Parse throws if the stored quantity label does not hold a whole number.
            int numQty = int.Parse(historyRowQty.Text);

            // With price 2.50 and quantity 4 the amount label shows 10.00 in the current culture's
            // currency format.
            historyRowDamt.Text = (numPrice * numQty).ToString("C2");

        }
        private void RemarkPressed(object sender, FocusEventArgs e)
        {

        }
        /// <summary>
        /// Hides the history popup without changing any row.
        /// </summary>
        private void btn_Close_Clicked(object sender, EventArgs e)
        {
            popupDetHistoryView.IsVisible = false;
        }
        /// <summary>
        /// Opens the Image page modally, passing the item label's text as its argument.
        /// </summary>
        private async void lbl_item_Tapped(object sender, EventArgs e)
        {
            Label lbl_item = sender as Label;
            var Image_Page = new Image(lbl_item.Text);
            await Navigation.PushModalAsync(Image_Page);
        }
        /// <summary>
        /// Same as tapping the item label, but takes the item id from the row's orddet instead of
        /// the label text.
        /// </summary>
        private async void lbl_desc_Tapped(object sender, EventArgs e)
        {
            orddet odd = (orddet)((Label)sender).BindingContext;
            var Image_Page = new Image(odd.od_id);
            await Navigation.PushModalAsync(Image_Page);
        }
        /// <summary>
        /// Prompts for a new price for the tapped row, prefilled from the row's txt_pri label, then
        /// updates the row's price, orddet and line total.
        /// </summary>
        private async void lbl_price_Tapped(object sender, EventArgs e)
        {
            Label lbl_pric = (Label)sender;
            Grid ParentGrid = (Grid)lbl_pric.Parent;
            Label lbl_pri = ParentGrid.FindByName<Label>("txt_pri");

            string result = await DisplayPromptAsync(title: "Price!", message: "Enter price", initialValue: lbl_pri.Text, accept: "OK", cancel: "", maxLength: -1, keyboard: Keyboard.Numeric);
            // An empty entry, a cancel or non-numeric text is rejected, and a value of 0 is
            // accepted despite the message.
            if (!String.IsNullOrEmpty(result) && decimal.TryParse(result, out enteredPrice) && enteredPrice >= 0)
            {
                enteredPrice = decimal.Parse(result);
            }
            else
            {
                await DisplayAlert("Price!", "Please Enter Price Greater Than Zero", "OK");
                return;
            }

            // The tapped label gets the currency-formatted value while txt_pri keeps the raw text,
            // so entering "3.5" shows 3.50 in currency format and "3.5".
            lbl_pric.Text = Convert.ToDecimal(result).ToString("C2");

            Label lbl_damt = ParentGrid.FindByName<Label>("lbl_damt");

            lbl_pri.Text = result;

            orddet odd = (orddet)((Label)sender).BindingContext;

            if (enteredPrice < 0)
            {
                await DisplayAlert("Price!", "Price can not below zero.", "OK");
                return;
            }

            if (enteredPrice != odd.od_pri)
            {
                odd.od_pri = enteredPrice;
            }

            // The line total always uses the orddet's stored quantity, e.g. 3.50 × 4 gives 14.00.
            odd.od_damt = odd.od_pri * odd.od_qty;
            lbl_damt.Text = odd.od_damt.ToString("C2");

            // enteredPrice and enteredQty are field-level scratch values. Resetting them here keeps
            // a later prompt from reusing a stale value.
            enteredPrice = 0;
            enteredQty = 0;

            // Any successful price edit re-enables the cart button.
            btn_cart.IsEnabled = true;

        }
        /// <summary>
        /// Prompts for a whole-number quantity for the tapped row, then stores it and recomputes
        /// the row's total from its current price.
        /// </summary>
        private async void lbl_qty_Tapped(object sender, EventArgs e)
        {
            Label lbl_qty = (Label)sender;
            Grid ParentGrid = (Grid)lbl_qty.Parent;

            string result = await DisplayPromptAsync(title: "Quantity!", message: "Enter Quantity", accept: "OK", cancel: "", maxLength: -1, keyboard: Keyboard.Numeric, initialValue: lbl_qty.Text);
            // An empty entry, or decimal or non-numeric text, leaves the row's quantity unchanged.
            if (!String.IsNullOrEmpty(result) && int.TryParse(result, out enteredQty))
            {
                // int.TryParse also accepts negative whole numbers, so a value such as -2 passes
                // this check.
                enteredQty = int.Parse(result);
            }
            else
            {
                // Leaving early here keeps the label, orddet and total as they were.
                enteredQty = 0;
                return;
            }

            Label lbl_damt = ParentGrid.FindByName<Label>("lbl_damt");

            lbl_qty.Text = result;

            orddet orderDetails = (orddet)((Label)sender).BindingContext;
            orderDetails.od_qty = enteredQty;

            // The total uses the orddet's current od_pri, e.g. 2.25 × 6 gives 13.50.
            orderDetails.od_damt = orderDetails.od_pri * enteredQty;
            lbl_damt.Text = orderDetails.od_damt.ToString("C2");

            enteredPrice = 0;
            enteredQty = 0;
            btn_cart.IsEnabled = true;
        }
        /// <summary>
        /// Returns from the cart view to the item list, re-enabling view-cart and reloading items
        /// for the stored customer id and price code.
        /// </summary>
        private void btn_back_Clicked(object sender, EventArgs e)
        {
            slo_btn_cart.IsVisible = true;
            btn_cart.IsEnabled = true;
            btn_back.IsEnabled = false;
            Btn_Viewcart.IsEnabled = true;
            Show_Item(_CustID, _CustPriCode);
        }
        async void Show_Item(string cID, string cCustPriCode)
        {
            // When itSwitch is set, the existing orddets list is shown again as is, so quantities
            // and prices already entered stay on screen.
            if (itSwitch == true)
            {
                slo_ItemListView.IsVisible = true;
                btn_cart.IsEnabled = true;
                SL_CartListView.IsVisible = false;
                btn_back.IsEnabled = false;

                ItemListView.ItemsSource = orddets;

                return;
            }

            // Otherwise the list is rebuilt from the database, so any earlier edits to rows are
            // dropped.
            orddets.Clear();

            ItemListView.ItemsSource = null;

            var sqlQuery0 =
                "SELECT D_ID, D_DESC, D_FULLDESC FROM DEPT ORDER BY D_ID";
            var dept = LocalDb.db.QueryAsync<DEPT>
                            (sqlQuery0).Result.ToList();

            // A "10:NONE" department with an empty id is appended, and this single list object is
            // shared by every row's department picker.
            DEPT noDept = new DEPT();
            noDept.D_ID = "";
            noDept.D_DESC = "10:NONE";
            noDept.D_FULLDESC = "10:NONE";
            dept.Add(noDept);

            // Returns one row per item and department billed to the customer, ordered by
            // department, pack flag and item; items missing from IT get pack flag '0' through the
            // outer join.
            var sqlQuery =
                "SELECT ? AS qo_bill, INVDET.I_ITEM AS qo_id, INVDET.I_DEPT AS qo_dept, MAX(INVDET.I_DESC1) AS qo_desc1, MAX(IFNULL(IT.I_ISPACK,'0')) as qo_ispack \r\n                        FROM INVDET \r\n                        LEFT OUTER JOIN IT ON IT.I_ID = INVDET.I_ITEM\r\n                        WHERE I_BILL = ? GROUP BY INVDET.I_ITEM, INVDET.I_DEPT ORDER BY INVDET.I_DEPT, IFNULL(IT.I_ISPACK,'0'), INVDET.I_ITEM";
            var quickorders = LocalDb.db.QueryAsync<quickord>
                            (sqlQuery, cID.Trim(), cID).Result.ToList();

            // With no past invoice lines the alert is awaited and the list stays empty, since its
            // source was set to null above.
            if (quickorders.Count == 0)
            {
                await DisplayAlert("Previous Order Search!", "No Previous Order Found!, Please Use New Entry(Multi) Order", "OK");
                return;
            }
            foreach (var quickorder in quickorders)
            {
                orddet orderDetails = new orddet();

                orderDetails.od_id = quickorder.qo_id;
                orderDetails.od_desc1 = quickorder.qo_desc1;
                orderDetails.od_selectedDept = quickorder.qo_dept;
                orderDetails.od_selectedDept_n = quickorder.qo_dept_n;

                // Looks up the item's size, minimum price, stock, cost and three price columns; a
                // line whose item is not found in IT is skipped entirely.
                var sqlQuery1 =
                   "SELECT I_SIZE, I_MINPRIC, I_ONHAND, I_COSTC, I_PRIB1, I_PRIB2, I_PRIB3 FROM IT WHERE I_ID = ?";
                var ITs = LocalDb.db.QueryAsync<IT>
                            (sqlQuery1, quickorder.qo_id).Result.ToList().FirstOrDefault();

                if (ITs != null)
                {
                    orderDetails.od_desc2 = quickorder.qo_desc1.Trim() + " (" + ITs.I_SIZE.Trim() + ")";
                    orderDetails.od_minpri = ITs.I_MINPRIC;
                    orderDetails.od_onhand = ITs.I_ONHAND;
                    orderDetails.od_size = ITs.I_SIZE;
                    orderDetails.od_qty = 0;

                    orderDetails.od_cost = ITs.I_COSTC;
                    orderDetails.od_cust = cID.Trim();
                    orderDetails.od_user = _UserID.Trim();
                    orderDetails.od_dept = dept;

                    orderDetails.od_deptdiscP = quickorder.qo_deptdiscP;
                    orderDetails.od_ispack = quickorder.qo_ispack;

                    decimal mcPrice = 0;
                    // Price codes "1" to "3" pick the matching price column; any other code, null
                    // included, falls to the second column.
                    switch (cCustPriCode)
                    {
                        case "1":
                            mcPrice = ITs.I_PRIB1;
                            break;
                        case "2":
                            mcPrice = ITs.I_PRIB2;
                            break;
                        case "3":
                            mcPrice = ITs.I_PRIB3;
                            break;
                        default:
                            mcPrice = ITs.I_PRIB2;
                            break;
                    }

                    decimal? gprice = null;

                    // A customer-specific price in ORCUPR overrides the price-code price, e.g.
                    // code "3" with I_PRIB3 4.00 and an override of 3.75 gives 3.75.
                    var sqlQ =
                        "SELECT O_OPRICE FROM ORCUPR WHERE O_CUST = ? AND O_ITEM = ?";
                    var orcuprs = LocalDb.db.QueryAsync<orcupr>
                                (sqlQ, cID, quickorder.qo_id).Result.ToList().FirstOrDefault();

                    if (orcuprs != null)
                    {
                        gprice = orcuprs.o_oprice;
                    }
                    if (gprice.HasValue)
                    {
                        orderDetails.od_pri = gprice.Value;
                    }
                    else
                    {
                        orderDetails.od_pri = mcPrice;
                    }


                    // Items with negative stock on hand are shown in red.
                    if (ITs.I_ONHAND < 0)
                    {
                        orderDetails.od_color = "Red";
                    }
                    else
                    {
                        orderDetails.od_color = "Black";
                    }
                    // Quantity and amount start at zero, so no line counts as ordered until a
                    // quantity is entered.
                    orderDetails.od_damt = 0;

                    orddets.Add(orderDetails);
                }
            }
            SL_CartListView.IsVisible = false;
            slo_ItemListView.IsVisible = true;
            ItemListView.ItemsSource = orddets;
            btn_cart.IsEnabled = true;
            return;
        }


        /// <summary>
        /// Sets itSwitch to true when any line has a nonzero quantity, so a later Show_Item keeps
        /// the entered lines instead of reloading them.
        /// </summary>
        private void Btn_ViewCart_Clicked(object sender, EventArgs e)
        {
            if ((from q in orddets
                 where q.od_qty != 0
                 orderby q.od_id
                 select q
                 ).ToList().Count() > 0)
            {
                itSwitch = true;
            }
            else
            {
                itSwitch = false;
            }

            // The view-cart button stays disabled until btn_back_Clicked enables it again.
            Btn_Viewcart.IsEnabled = false;
            Show_Cart();
        }

        /// <summary>
        /// Records the department picked for a row and sets that row's department discount
        /// percentage from the customer's settings.
        /// </summary>
        private void txt_dept_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            DEPT selectedDept = (DEPT)picker.SelectedItem;
            // SelectedItem is null when the picker has no selection, and then the row is left
            // unchanged.
            if (selectedDept == null)
            {
                return;
            }
            string deptID = selectedDept.D_ID.ToString();


            // The row's own line is the picker's binding context, since one item id can stand in
            // several rows, one for each department.
            orddet orderDetails = (orddet)picker.BindingContext;

            orderDetails.od_selectedDept = deptID;


            // Reads the customer with the nine department discount percentages, each forced to 0
            // when the customer has no CUDEPT row.
            var sqlQuery =
                "SELECT CUST.*,\r\n" +
                "                            ifnull(CUDEPT.CD_PRODP, 0) AS CD_1,\r\n" +
                "                            ifnull(CUDEPT.CD_DELIP, 0) AS CD_2,\r\n" +
                "                            ifnull(CUDEPT.CD_FISHP, 0) AS CD_3,\r\n" +
                "                            ifnull(CUDEPT.CD_MEATP, 0) AS CD_4,\r\n" +
                "                            ifnull(CUDEPT.CD_SUSHIP, 0) AS CD_5,\r\n" +
                "                            ifnull(CUDEPT.CD_DAIRYP, 0) AS CD_6,\r\n" +
                "                            ifnull(CUDEPT.CD_GROCP, 0) AS CD_7,\r\n" +
                "                            ifnull(CUDEPT.CD_OFFIP, 0) AS CD_8,\r\n" +
                "                            ifnull(CUDEPT.CD_OTHEP, 0) AS CD_9\r\n" +
                "                            FROM CUST \r\n" +
                "                            LEFT OUTER JOIN CUDEPT ON CUDEPT.CD_CUST = CUST.C_ID\r\n" +
                "                            WHERE C_ID = ?";
            var cust_cudept = LocalDb.db.QueryAsync<CUST_CUDEPT>
                            (sqlQuery, _CustID).Result.ToList();

            decimal percent = 0.00M;
            // If the customer record is not found, the percentage stays 0.
            if (cust_cudept.Count() > 0)
            {
                // Department ids "1" to "9" pick CD_1 to CD_9, e.g. "4" takes CD_4; the empty id
                // of the NONE department and any other id give 0.
                switch (deptID)
                {
                    case "1":
                        percent = cust_cudept[0].CD_1;
                        break;

                    case "2":
                        percent = cust_cudept[0].CD_2;

                        break;

                    case "3":
                        percent = cust_cudept[0].CD_3;

                        break;

                    case "4":
                        percent = cust_cudept[0].CD_4;

                        break;

                    case "5":
                        percent = cust_cudept[0].CD_5;

                        break;

                    case "6":
                        percent = cust_cudept[0].CD_6;

                        break;

                    case "7":
                        percent = cust_cudept[0].CD_7;

                        break;

                    case "8":
                        percent = cust_cudept[0].CD_8;

                        break;

                    case "9":
                        percent = cust_cudept[0].CD_9;
                        break;

                    default:
                        percent = 0.00M;
                        break;
                }


            }

            // Only the percentage is stored; the row's line total is not recomputed here.
            orderDetails.od_deptdiscP = percent;
        }

        /// <summary>
        /// Opens the multi-entry order page for the selected invoice date, first recording
        /// "QuickOrder" under the PageFrom preference.
        /// </summary>
        private async void btn_multi_Clicked(object sender, EventArgs e)
        {
            var multiOrder = new Cart_NewX(selectedInvDate);
            Preferences.Set("PageFrom", "QuickOrder");
            await Navigation.PushAsync(multiOrder);
        }

        /// <summary>
        /// Opens the CartEdit popup for a cart row and, unless it answers "NO", writes the returned
        /// quantity, amount and discount back to that CART row.
        /// </summary>
        private async void EditSwipeItem_Invoked(object sender, EventArgs e)
        {
            CART cartData = (CART)((SwipeItem)sender).BindingContext;
            int nNum = cartData.i_num;
            string nItemID = cartData.i_item.Trim();
            string nDesc = cartData.i_desc1.Trim();
            decimal nQty = cartData.i_qty;
            decimal nAmt = cartData.i_damt;
            decimal ndisAmt = cartData.i_deptdiscA;

            var returnResult = await Navigation.ShowPopupAsync<CartEdit.Result>(new CartEdit(nNum));

            int cartNum = returnResult.cartNum;
            decimal ordQty = returnResult.ordQty;
            decimal ordAmt = returnResult.ordAmt;
            decimal disAmt = returnResult.disAmt;
            if (returnResult.OK == "NO")
            {
                cartNum = nNum;
                ordQty = nQty;
                ordAmt = nAmt;
                disAmt = ndisAmt;

                return;
            }

            // The row is re-read by the cart number the popup returns; if none matches, nothing is
            // saved and the cart is not refreshed.
            CART ordRecord = await LocalDb.db.Table<CART>().Where(c => c.i_num == cartNum).FirstOrDefaultAsync();

            if (ordRecord == null)
            {
                return;
            }
            else
            {
                ordRecord.i_qty = ordQty;
                ordRecord.i_damt = ordAmt;
                ordRecord.i_deptdiscA = disAmt;
                // Profit is the amount less unit cost times quantity, e.g. 20.00 − 3.00 × 5 gives
                // 5.00.
                ordRecord.i_profit = ordAmt - ordRecord.i_cost * ordQty;

                await LocalDb.db.UpdateAsync(ordRecord);
            }

            Show_Cart();

        }

        /// <summary>
        /// Asks for confirmation and, on Yes, deletes the cart row by its number and reloads the
        /// cart.
        /// </summary>
        private async void DeleteSwipeItem_Invoked(object sender, EventArgs e)
        {
            CART cartData = (CART)((SwipeItem)sender).BindingContext;
            int nNum = cartData.i_num;
            string nItemID = cartData.i_item.Trim();
            string nDesc = cartData.i_desc1.Trim();

            string nAsk = "Would you like to remove [" + nItemID + "] item ?";
            Vibration.Vibrate(TimeSpan.FromSeconds(.1));

            bool answer = await DisplayAlert(nDesc, nAsk, "Yes", "No");

            if (answer)
            {
                // i_num is an int, so the formatted statement contains only a number.
                string sql = String.Format("DELETE FROM CART WHERE i_num = {0}", nNum);

                await LocalDb.db.ExecuteAsync(sql);

                Show_Cart();
            }
            else
            {
                return;
            }


        }
    }
}
