/*
 * Runs a quick-order page for one customer. It loads the customer's price code and department
 * discount percentages from the local SQLite database, lets the user raise or lower quantities on
 * item rows, and moves the picked lines into the CART table. The row buttons write quantities onto
 * the orddet line bound to each row. The cart button turns every line with a positive quantity
 * into a CART row, or merges it into an existing row with the same customer, item, department and
 * price. Show_Cart then replaces the item list with the cart list and its totals, and the cart can
 * be submitted, cancelled or trimmed row by row.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALVANIX.DATE;
using System.Linq;
using SQLite;
using ZALROZA.Models;
using ZALROZA.ProjectClass;
using System.Threading.Tasks;

namespace ZALROZA.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuickOrder : ContentPage
    {
        /// <summary>
        /// Database wrapper whose db connection serves every query, insert and delete on this page.
        /// </summary>
        private JALVANIXDatabase LocalDb = new JALVANIXDatabase();

        /// <summary>
        /// Lines for the items on the page. The cart step takes every line with od_qty above zero
        /// from this list and clears the list afterwards.
        /// </summary>
        private List<orddet> orddets = new List<orddet>();

        private decimal enteredPrice;
        /// <summary>
        /// Quantity set by the most recent plus or minus tap.
        /// </summary>
        private int enteredQty;


        /// <summary>
        /// These three are read once, when the page is built. A missing preference leaves the text
        /// XXXX, except the price code, which falls back to 2.
        /// </summary>
        private string _UserID = Preferences.Get("UserID", "XXXX");
        private string _CustID = Preferences.Get("CustID", "XXXX");
        private string _CustPriCode = Preferences.Get("CustPriCode", "2");

        /// <summary>
        /// Billing main account copied into i_billmain of each new cart line. Cust_Info sets it.
        /// </summary>
        private string orcuprMain = "";

        Label historyRowPri = new Label();
        Label historyRowQty = new Label();
        Label historyRowDamt = new Label();

        bool itSwitch = false;

        /// <summary>
        /// Invoice date stamped on every new cart line. It starts as today and the constructor
        /// replaces it with its argument.
        /// </summary>
        private DateTime selectedInvDate = DateTime.Today;     

        /// <summary>
        /// Cust_Info runs first, so the header labels and orcuprMain are filled before any cart
        /// line can be built. The title shows the invoice date as zero-padded month/day/year.
        /// </summary>
        public QuickOrder(DateTime invoiceDate) : this()
        {

            Cust_Info();

            Show_Item(_CustID, _CustPriCode);

            slo_ItemListView.IsVisible = true;
            slo_btn_cart.IsVisible = true;

            btn_cart.IsEnabled = true;
            btn_back.IsEnabled = true;

                       
            this.selectedInvDate = invoiceDate;
            
            this.Title = "Quick Order - " + invoiceDate.ToString("MM/dd/yyyy");
        }

        /// <summary>
        /// Fills the customer header and picks the billing main account. It reads the customer ID
        /// from Preferences again, so it follows the current preference rather than the field.
        /// </summary>
        public void Cust_Info()
        {
            string _CustID = Preferences.Get("CustID", "XXXX");

            // The LEFT OUTER JOIN keeps the customer even without a CUDEPT row, and ifnull turns
            // each missing department percentage into 0.
            string selsql = @"SELECT CUST.*,
                            ifnull(CUDEPT.CD_PRODP, 0) AS CD_1,
                            ifnull(CUDEPT.CD_DELIP, 0) AS CD_2,
                            ifnull(CUDEPT.CD_FISHP, 0) AS CD_3,
                            ifnull(CUDEPT.CD_MEATP, 0) AS CD_4,
                            ifnull(CUDEPT.CD_SUSHIP, 0) AS CD_5,
                            ifnull(CUDEPT.CD_DAIRYP, 0) AS CD_6,
                            ifnull(CUDEPT.CD_GROCP, 0) AS CD_7,
                            ifnull(CUDEPT.CD_OFFIP, 0) AS CD_8,
                            ifnull(CUDEPT.CD_OTHEP, 0) AS CD_9
                            FROM CUST 
                            LEFT OUTER JOIN CUDEPT ON CUDEPT.CD_CUST = CUST.C_ID
                            WHERE C_ID = ?";

            // The query is awaited through Result, and the code reads row 0, so a CUST row with
            // this ID must exist or the indexing throws.
            List<CUST_CUDEPT> _Cust = LocalDb.db.QueryAsync<CUST_CUDEPT>(selsql, _CustID).Result.ToList<CUST_CUDEPT>();
            lbl_NAME.Text = _Cust[0].C_NAME.ToString();
            lbl_PriCode.Text = "Pri Code : " + _Cust[0].C_PRICODE.ToString();
            // Each percentage prints with two decimals, so a stored 5 shows as "PROD: 5.00 %".
            lbl_1.Text = "PROD: " + _Cust[0].CD_1.ToString("F2") + " %";
            lbl_2.Text = "DELI: " + _Cust[0].CD_2.ToString("F2") + " %";
            lbl_3.Text = "FISH: " + _Cust[0].CD_3.ToString("F2") + " %";
            lbl_4.Text = "MEAT: " + _Cust[0].CD_4.ToString("F2") + " %";
            lbl_5.Text = "SUSH: " + _Cust[0].CD_5.ToString("F2") + " %";
            lbl_6.Text = "DAIR: " + _Cust[0].CD_6.ToString("F2") + " %";
            lbl_7.Text = "GROC: " + _Cust[0].CD_7.ToString("F2") + " %";
            lbl_8.Text = "OFFI: " + _Cust[0].CD_8.ToString("F2") + " %";

            // The orcupr lookup matches o_main against the customer ID. When a row is found,
            // orcuprMain therefore becomes the customer ID itself. Otherwise it takes C_MAIN from
            // the customer's CUST row.
            orcupr _orcuprMain = LocalDb.db.Table<orcupr>().Where(o => o.o_main.Equals(_CustID)).FirstOrDefaultAsync().Result;

            CUST _custMain = LocalDb.db.Table<CUST>().Where(c => c.C_ID.Equals(_CustID)).FirstOrDefaultAsync().Result;

            if (_orcuprMain != null)
            {
                orcuprMain = _orcuprMain.o_main;
            }
            else
            {

                orcuprMain = _custMain.C_MAIN;
            }
        }

        /// <summary>
        /// Adds one to a row's quantity, updates its amount label and stores the new quantity on
        /// the row's bound line.
        /// </summary>
        async void btn_Plus_Clicked(object sender, EventArgs e)
        {
            Vibration.Vibrate(TimeSpan.FromSeconds(0.1));
            var BtnPlus = (Button)sender;
            // The button's parent grid holds the quantity and amount labels, and the grandparent
            // grid holds the price and timestamp labels, so the two lookups search different
            // grids.
            Grid baseGrid = (Grid)BtnPlus.Parent;

            Grid itemGrid = (Grid)BtnPlus.Parent.Parent;
            Label lblPrice = (Label)itemGrid.FindByName("txt_pri");
            Label lblQty = (Label)baseGrid.FindByName("txt_qty");
            Label lblDamt = (Label)baseGrid.FindByName("lbl_damt");
            Label lbl_timestamp = (Label)itemGrid.FindByName("lbl_timestamp");

            // The price must be present and parse to a value of at least 0. An empty price shows
            // the alert instead, and a non-numeric one makes decimal.Parse throw.
            if (!string.IsNullOrEmpty(lblPrice.Text) && decimal.Parse(lblPrice.Text) >= 0)
            {
                var iPri = decimal.Parse(lblPrice.Text);
                var iQty = int.Parse(lblQty.Text);
                iQty = iQty + 1;
                enteredQty = iQty;
                lblQty.Text = iQty.ToString();
                // The amount is price times the new quantity: at price 2.50, a tap from 2 to 3
                // shows $7.50 in the current culture's currency format.
                lblDamt.Text = (iPri * iQty).ToString("C2");

                // The timestamp is set on the first tap only and kept on later taps, so it records
                // when the row was first picked.
                if (String.IsNullOrEmpty(lbl_timestamp.Text))
                {
                    lbl_timestamp.Text = JALVANIXDate.GetTimestamp(DateTime.Now);
                }

                // The row's own line is the button's binding context, since one item code can
                // stand in several rows, one for each department.
                orddet od_qty_Update = (orddet)BtnPlus.BindingContext;
                od_qty_Update.od_qty = iQty;
                od_qty_Update.od_timestamp = lbl_timestamp.Text;

                btn_cart.IsEnabled = true;
            }

            else
            {
                await DisplayAlert("Price!", "The Price Can Not Be Zero", "OK");
            }

        }

        /// <summary>
        /// Takes one from a row's quantity, mirroring the plus button. It does not touch the
        /// timestamp.
        /// </summary>
        async void btn_Minus_Clicked(object sender, EventArgs e)
        {
            Vibration.Vibrate(TimeSpan.FromSeconds(0.1));
            var BtnMinus = (Button)sender;
            Grid baseGrid = (Grid)BtnMinus.Parent;
            Grid itemGrid = (Grid)BtnMinus.Parent.Parent;

            Label lblPrice = (Label)itemGrid.FindByName("txt_pri");
            Label lblQty = (Label)baseGrid.FindByName("txt_qty");
            Label lblDamt = (Label)baseGrid.FindByName("lbl_damt");

            // The decrement runs only while the quantity is above 0, so the quantity never goes
            // negative; at 0 the alert appears instead.
            if (!String.IsNullOrEmpty(lblQty.Text) && int.Parse(lblQty.Text) > 0)
            {
                var _iPri = decimal.Parse(lblPrice.Text);
                var iQty = int.Parse(lblQty.Text);
                iQty = iQty - 1;
                enteredQty = iQty;
                lblQty.Text = iQty.ToString();
                // At price 2.50, a tap from 3 to 2 shows $5.00. A line brought back to 0 is left
                // out by the cart step.
                lblDamt.Text = (_iPri * iQty).ToString("C2");

                orddet od_qty_Update = (orddet)BtnMinus.BindingContext;
                od_qty_Update.od_qty = iQty;

                btn_cart.IsEnabled = true;
            }
            else
            {
                await DisplayAlert("Quantity!", "The Quantity Can Not Be Zero", "OK");

            }
        }

        /// <summary>
        /// Moves every picked line into CART, then shows the cart. Lines are handled in item-code
        /// order.
        /// </summary>
        async void btn_cart_Clicked(object sender, EventArgs e)
        {
            var listCart = new List<CART>();
            listCart.Clear();

            List<orddet> ordCart = orddets.Where(itemcart => (itemcart.od_qty > 0)).OrderBy(item => item.od_id).ToList<orddet>();
            if (ordCart.Count() > 0)
            {
                for (int i = 0; i < ordCart.Count(); i++)
                {
                    CART rs4 = new CART();
                    var allItems = await LocalDb.db.Table<IT>().ToListAsync();
                    // A picked line reaches the cart only if its code is an item id in the local
                    // IT table. Otherwise it is dropped.
                    var _ditem = allItems.Where(item => item.I_ID == ordCart[i].od_id.Trim()).FirstOrDefault();

                    if (_ditem != null)
                    {
                        // These display and detail fields are set before the merge check, so they
                        // are thrown away when the line merges into an existing cart row.
                        rs4.i_cartdisplay1 = $"{ordCart[i].od_id} : {ordCart[i].od_desc1}-{ordCart[i].od_size}";
                        rs4.i_cartdisplay2 = $"{ordCart[i].od_unit}  MinPrice: {ordCart[i].od_minpri:C}  Onhand: {ordCart[i].od_onhand}";
                        rs4.i_item = ordCart[i].od_id.Trim();
                        rs4.i_desc1 = ordCart[i].od_desc1.Trim();
                        rs4.i_qty = ordCart[i].od_qty;
                        rs4.i_unit = "";
                        rs4.i_size = ordCart[i].od_size.Trim();
                        rs4.i_user = _UserID;
                        rs4.i_pri = ordCart[i].od_pri;
                        rs4.i_dept = ordCart[i].od_selectedDept;
                        rs4.i_deptdiscP = ordCart[i].od_deptdiscP;
                        rs4.i_oderdate = DateTime.Now;
                        rs4.i_invoicedate = this.selectedInvDate;
                        rs4.i_ispack = ordCart[i].od_ispack;

                        // The line is filled in and inserted only when no existing cart line took
                        // this quantity.
                        if (!await CartItemFound(ordCart[i].od_id.Trim(), ordCart[i].od_qty, ordCart[i].od_selectedDept))
                        {
                            // A null unit cost counts as 0, which makes the whole amount count as
                            // profit.
                            decimal _cost = 0;
                            if (ordCart[i].od_cost != null)
                            {
                                _cost = ordCart[i].od_cost.Value;
                            }
                            rs4.i_cost = _cost;

                            decimal _pri = 0;
                            // Worked example: price 2.50, quantity 4, cost 1.80 and 5 percent
                            // discount give i_damt 10.00, i_deptdiscA 0.50 and i_profit 10.00 -
                            // 7.20 = 2.80. Commission is always 0 here.
                            _pri = rs4.i_pri * ordCart[i].od_qty;
                            rs4.i_damt = _pri;

                            rs4.i_deptdiscA = _pri * ordCart[i].od_deptdiscP / 100;

                            decimal _gammt = _cost * ordCart[i].od_qty;
                            decimal _prof = _pri - _gammt;
                            rs4.i_profit = _prof;

                            decimal _comm = 0;
                            rs4.i_comm = _comm;

                            rs4.i_billmain = orcuprMain;
                            rs4.i_cust = ordCart[i].od_cust;
                            listCart.Add(rs4);
                        }
                    }

                }

                // All new lines are inserted in one call with the transaction flag set. The picked
                // lines are cleared only afterwards, because CartItemFound reads orddets during
                // the loop.
                await LocalDb.db.InsertAllAsync(listCart, true);

                ////////////////// Clear All Item From orddet After Add To Cart ///////////////
                orddets.Clear();
                Btn_Viewcart.IsEnabled = false;
                itSwitch = false;
                //////////////// Clear All Item From orddet After Add To Cart ///////////////

                Clear();
                // Show_Cart hides the item list, so a further order on this page goes through the
                // cart view.
                Show_Cart();
            }
            else
            {
                await DisplayAlert("No Quantity!", "You Need To Enter Quantity First.", "OK");
            }
        }

        //////////// Check Cart Item ////////////
        private async Task<bool> CartItemFound(string itemID, decimal iQty, string dept)
        {
            // Returns true when at least one existing cart row took the picked quantity. In that
            // case the caller inserts nothing.
            bool rtn = false;

            // The picked line is looked up again in orddets by trimmed item code and department.
            // This call therefore has to come before orddets is cleared.
            orddet orderLine = orddets.Where(o => o.od_id == itemID.Trim() && o.od_selectedDept == dept).FirstOrDefault();

            List<CART> _citem = await LocalDb.db.Table<CART>().Where(c => c.i_cust ==  _CustID && c.i_item == itemID && c.i_dept == dept).ToListAsync();
            if (_citem.Count() > 0)
            {
                for (int i = 0; i < _citem.Count(); i++)
                {
                    // Every cart row with the same price is updated, so if several such rows
                    // exist, each one gets the picked quantity added.
                    if (_citem[i].i_pri == orderLine.od_pri)
                    {
                        int _i_num = _citem[i].i_num;

                        // Two lines merge only when customer, item, department and unit price all
                        // match. Quantities add, and amount becomes the new quantity times the
                        // price; discount and profit follow it, and i_cost stays the unit cost.
                        // Example: 3 in cart plus 2 picked at 2.50 gives i_qty 5 and i_damt 12.50.
                        decimal _qty = _citem[i].i_qty + orderLine.od_qty;
                        decimal _damt = _qty * orderLine.od_pri;
                        string exsql = "update CART set i_qty = ?, i_damt = ?, i_deptdiscA = ?, i_profit = ? where i_num = ?";
                        await LocalDb.db.ExecuteAsync(exsql, _qty, _damt, _damt * _citem[i].i_deptdiscP / 100, _damt - _citem[i].i_cost * _qty, _i_num);
                        rtn = true;
                    }
                }
            }

            if (rtn)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        private void Clear()
        {
        }

        /// <summary>
        /// Only warns when the CART table is missing. It neither creates the table nor reports a
        /// result to the caller.
        /// </summary>
        public async void CheckCart()
        {

            if (!await LocalDb.TableExists("CART"))
            {
                await DisplayAlert("STOP!", "Create Cart First!", "OK");
            }

        }

        /// <summary>
        /// Switches the page to the cart view and refreshes the list and totals from the database.
        /// Every add or delete ends by calling it.
        /// </summary>
        private async void Show_Cart()
        {
            slo_ItemListView.IsVisible = false;
            btn_cart.IsEnabled = false;

            SL_CartListView.IsVisible = true;

            btn_back.IsEnabled = true;

            // Each OrderBy call adds to the ones before, so the list is sorted by department, then
            // pack flag, then i_num.
            var rs1 = await LocalDb.db.Table<CART>().Where(i => i.i_cust == _CustID).OrderBy(i => i.i_dept).OrderBy(i => i.i_ispack).OrderBy(i => i.i_num).ToListAsync();
            List<CART> rs2 = rs1.ToList<CART>();

            if (rs2.Count() > 0)
            {
                // The totals come from the wrapper's queries for this customer, not from summing
                // rs2.
                decimal total_sub_damt = await LocalDb.GetTotalAmt(_CustID);
                decimal total_qty = await LocalDb.GetTotalQty(_CustID);
                decimal total_deptdisc = await LocalDb.GetTotalDeptDisc(_CustID);

                lbl_sub_damt.Text = total_sub_damt.ToString("C2");
                lbl_total_qry.Text = total_qty.ToString();

                lbl_total_deptdisc.Text = total_deptdisc.ToString("C2");
                // A plain two-decimal copy of the discount total; the currency text is for display
                // only.
                lbl_total_deptdisc_hidden.Text = total_deptdisc.ToString("F2");

                // The grand total is the subtotal less the discount total: 120.00 with 6.00
                // discount shows $114.00.
                lbl_grand_damt.Text = (total_sub_damt - total_deptdisc).ToString("C2");

                // The source is set to null before the new list is assigned, so the view is
                // rebuilt from the fresh query.
                CartListView.ItemsSource = null;
                CartListView.ItemsSource = rs2;
            }
            else
            {
                // With no rows for this customer, the cart list is hidden, the cart button stays
                // disabled and every total shows zero.
                CartListView.ItemsSource = null;
                SL_CartListView.IsVisible = false;
                btn_cart.IsEnabled = false;

                lbl_sub_damt.Text = 0.ToString("C2");
                lbl_total_qry.Text = 0.ToString();

                lbl_total_deptdisc.Text = 0.ToString("C2");
                lbl_total_deptdisc_hidden.Text = 0.ToString("F2");
                lbl_grand_damt.Text = 0.ToString("C2");
            }

        }

        /// <summary>
        /// Deletes the tapped cart row by its i_num after the user confirms, then refreshes the
        /// totals.
        /// </summary>
        async void btn_remove_item_Clicked(object sender, EventArgs e)
        {
            var BtnDel = (Button)sender;
            var ctx = (CART)BtnDel.BindingContext;
            int nNum = ctx.i_num;
            string itemcode = ctx.i_item.Trim();
            string desc1 = ctx.i_desc1.Trim();

            string Qsn = "Would you like to remove [" + itemcode + "] item ?";
            Vibration.Vibrate(TimeSpan.FromSeconds(0.1));
            if (await DisplayAlert(desc1, Qsn, "Yes", "No"))
            {
                string exsql = "DELETE FROM CART WHERE i_num = ?";
                await LocalDb.db.ExecuteAsync(exsql, nNum);
                Show_Cart();
            }


        }

        async void btn_cancel_Clicked(object sender, EventArgs e)
        {
            // The customer ID is read from Preferences at tap time, and every CART row for that
            // customer is deleted.
            string _CustID = Preferences.Get("CustID", "XXXX");

            if (await DisplayAlert("Question?", "Would you like to cancel order?", "Yes", "No"))
            {
                string exsql = "DELETE FROM CART WHERE i_cust = ?";
                await LocalDb.db.ExecuteAsync(exsql, _CustID);
                Show_Cart();
            }

        }

        /// <summary>
        /// Submits the customer's cart through the database wrapper, reports the outcome and goes
        /// to the customer page.
        /// </summary>
        async void btn_submit_Clicked(object sender, EventArgs e)
        {
            

            // Without internet access the method returns before the spinner starts or anything is
            // read.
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

            // The cart's discount total is read from the database, since the cart may not have
            // been shown on this page yet.
            string _cdeptdiscAmt = (await LocalDb.GetTotalDeptDisc(_CustID)).ToString("F2");

            // XXXX is the fallback text here, so it means no price code is stored. The spinner is
            // stopped before the alert.
            if (_CustPriCode.TrimEnd() == "XXXX")
            {
                activity_indicator.IsRunning = false;
                await DisplayAlert("STOP!", "Customer Price Code Error!, Please Check Customer Price Code First!", "OK");
                return;
            }
            else
            {
                if (await DisplayAlert("SUBMIT ORDER!", "Do You Want To Submit This Order Now?", "YES", "NO"))
                {
                    btn_submit.IsEnabled = false;

                    // The submit button stays disabled until the call returns. A message starting
                    // with "Invoice" counts as success, and any other text is shown as an alert.
                    string submitMsg = await LocalDb.SubmitOrder(_CustID, _UserID, _CustType, _CustPriCode, _cdeptdiscAmt);
                    if (!submitMsg.StartsWith("Invoice"))
                    {
                        await DisplayAlert("ALERT !", submitMsg, "OK");
                    }
                    else
                    {
                        await DisplayAlert("SUBMIT SUCCESS !", submitMsg, "OK");
                    }

                }



                // The refresh and the move to the customer page run whether the user answered YES
                // or NO.
                Show_Cart();

                btn_submit.IsEnabled = true;
                activity_indicator.IsRunning = false;
                string pageFrom = Preferences.Get("PageFrom", "Customer");
                await Navigation.PushAsync(new Cust());
            }
        }

        /// <summary>
        /// Deletes a cart row from a context-menu item whose CommandParameter holds the row's
        /// i_num.
        /// </summary>
        async void OnDelete(object sender, EventArgs e)
        {
            // The conversion runs before the try block, so only errors from the delete or the
            // refresh reach the alert.
            int idx = Convert.ToInt32(((MenuItem)sender).CommandParameter);
            try
            {

                string exsql = "DELETE FROM CART WHERE i_num = ?";
                await LocalDb.db.ExecuteAsync(exsql, idx);

                Show_Cart();
            }
            catch (System.Exception ex)
            {
                DisplayAlert("Alert", ex.Message, "Ok");
                Show_Cart();
            }
        }
    }
}
