/*
 * Loads one cart row from the local database into a popup, lets the user step its quantity up or
 * down, and returns the resulting quantity, amount and discount as a Result. The constructor loads
 * and shows the row through ShowCartItem. The plus and minus handlers recompute from the price and
 * discount percent held in the text fields and keep ordQty, ordAmt and disAmt in step with the
 * display. Continue hands these values back with OK set to "YES"; tapping outside returns -1,
 * zeros and "NO".
 */
using ZALROZA.Models;
using ZALROZA.ProjectClass;
using System;
using System.Linq;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZALROZA.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartEdit : Popup<CartEdit.Result>
    {
        // Popup 결과값
        public class Result
        {
            public int cartNum { get; set; }
            public decimal ordQty { get; set; }
            public decimal ordAmt { get; set; }
            public decimal disAmt { get; set; }
            public string OK { get; set; }
        }


        /// <summary>
        /// Stays -1 until the constructor sets it; -1 is also the cart number sent back on a light
        /// dismiss.
        /// </summary>
        int cartNum = -1;
        decimal ordQty = 0.00m, ordAmt = 0.00m, disAmt = 0.00m;

        public CartEdit(int nCartNum)
        {
            InitializeComponent();
            cartNum = nCartNum;
            // Must follow InitializeComponent, because ShowCartItem writes into the named text
            // fields it creates.
            ShowCartItem();
        }


        JALVANIXDatabase LocalDb = new JALVANIXDatabase();


        public void ShowCartItem()
        {

            string strSQL = string.Format(@"SELECT CART.*
                     FROM CART 
                     WHERE I_NUM = {0}", cartNum);
            // Blocking on .Result makes the constructor wait until the row is read; only the first
            // matching row is used.
            var cartlist = LocalDb.db.QueryAsync<CART>(strSQL).Result;
            var cart = cartlist.FirstOrDefault();

            var d_code = cart.i_dept.Trim();
            string dpt = "";
            // A blank department code skips the lookup and leaves the department text empty; a
            // code with no DEPT row gives null.
            if (d_code != "")
            {
                string strSQL2 = @"SELECT DEPT.*
                         FROM DEPT 
                         WHERE D_ID = ?";
                var dptlist = LocalDb.db.QueryAsync<DEPT>(strSQL2, d_code).Result;
                var dept = dptlist.FirstOrDefault();
                dpt = dept?.D_FULLDESC;
            }


            // Get resuts from SQLITE DB (First Result)
            ordQty = cart.i_qty;
            ordAmt = cart.i_damt;
            disAmt = cart.i_deptdiscA;
            txtITEM.Text = cart.i_item;
            txtDESC.Text = cart.i_desc1;
            txtDEPT.Text = dpt;
            txtQTY.Text = cart.i_qty.ToString();
            txtPRI.Text = cart.i_pri.ToString("C2");
            // Each value is written twice: C2 with a currency symbol for display, and F2 as a
            // plain number that the plus and minus handlers parse back with Convert.ToDecimal.
            txtPRIF.Text = cart.i_pri.ToString("F2");
            txtAMT.Text = cart.i_damt.ToString("C2");
            txtAMTF.Text = cart.i_damt.ToString("F2");
            txtDISCP.Text = cart.i_deptdiscP.ToString("F2");
            txtDISCA.Text = cart.i_deptdiscA.ToString("C2");
            txtDISCAF.Text = cart.i_deptdiscA.ToString("F2");
        }

        private void cmd_Continue_Clicked(object sender, System.EventArgs e)
        {
            CartEdit.Result myResult = new CartEdit.Result
            {
                cartNum = cartNum,
                ordQty = ordQty,
                ordAmt = ordAmt,
                disAmt = disAmt,
                OK = "YES"

            };
            // Hands the Result to the code awaiting this popup and closes it.
            Dismiss(myResult);
        }


        /// <summary>
        /// Used when the popup is closed by tapping outside, so the caller can tell a cancel by OK
        /// being "NO".
        /// </summary>
        protected override Result GetLightDismissResult()
        {
            CartEdit.Result myResult = new CartEdit.Result
            {
                cartNum = -1,
                ordQty = 0.00m,
                ordAmt = 0.00m,
                disAmt = 0.00m,
                OK = "NO"
            };
            return myResult;
        }

        private void btn_Plus_Clicked(object sender, System.EventArgs e)
        {
            Vibration.Vibrate(System.TimeSpan.FromSeconds(.1));
            // Example: price 2.50, discount 10 and quantity 3 become quantity 4, amount 10.00 and
            // discount 4 × 2.50 × 10 / 100 = 1.00.
            var pri = Convert.ToDecimal(txtPRIF.Text);
            var dis = Convert.ToDecimal(txtDISCP.Text);
            var qty = Convert.ToDecimal(txtQTY.Text);
            qty = qty + 1;
            ordQty = qty;
            txtQTY.Text = qty.ToString();
            txtAMT.Text = (qty * pri).ToString("C2");
            txtAMTF.Text = (qty * pri).ToString("F2");
            ordAmt = qty * pri;
            txtDISCA.Text = (qty * pri * dis / 100.00m).ToString("C2");
            txtDISCAF.Text = (qty * pri * dis / 100.00m).ToString("F2");
            disAmt = qty * pri * dis / 100.00m;
        }

        private void btn_Minus_Clicked(object sender, System.EventArgs e)
        {
            Vibration.Vibrate(System.TimeSpan.FromSeconds(.1));
            var pri = Convert.ToDecimal(txtPRIF.Text);
            var dis = Convert.ToDecimal(txtDISCP.Text);
            var qty = Convert.ToDecimal(txtQTY.Text);
            // Quantity stops at zero; at zero the amount and discount are still recomputed and
            // come out as 0.
            if (qty > 0.00m)
            {
                qty = qty - 1;
            }
            txtQTY.Text = qty.ToString();
            ordQty = qty;
            txtAMT.Text = (qty * pri).ToString("C2");
            txtAMTF.Text = (qty * pri).ToString("F2");
            ordAmt = qty * pri;
            txtDISCA.Text = (qty * pri * dis / 100.00m).ToString("C2");
            txtDISCAF.Text = (qty * pri * dis / 100.00m).ToString("F2");
            disAmt = qty * pri * dis / 100.00m;
        }
    }
}
