/*
 * Wraps the app's single SQLite file: a check for whether a table exists, cart totals per
 * customer, and sending a customer's cart to the server. Each page makes its own instance, and
 * each instance opens its own async connection to the same file path.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JALVANIX.UTILITY;
using Newtonsoft.Json;
using SQLite;
using Xamarin.Essentials;
using ZALROZA.Models;

namespace ZALROZA.ProjectClass
{
    /// <summary>
    /// The phone's local database: one file in the app's data folder, one table per model class.
    /// </summary>
    public class JALVANIXDatabase
    {
        public static readonly string DbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZALROZA.db3");

        public SQLiteAsyncConnection db = new SQLiteAsyncConnection(DbPath);

        public async Task<bool> TableExists(string tableName)
        {
            // Looks in sqlite_master and compares names without case, so "cust" also finds the
            // CUST table.
            int found = await db.ExecuteScalarAsync<int>("SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = ? COLLATE NOCASE", tableName);
            return found > 0;
        }

        public Task<decimal> GetTotalAmt(string custID) => SumCart("i_damt", custID);

        public Task<decimal> GetTotalQty(string custID) => SumCart("i_qty", custID);

        public Task<decimal> GetTotalDeptDisc(string custID) => SumCart("i_deptdiscA", custID);

        /// <summary>
        /// The column name is pasted into the SQL, and only the three fixed names above are passed;
        /// ifnull turns the NULL sum of a customer with no lines into 0.
        /// </summary>
        Task<decimal> SumCart(string column, string custID) =>
            db.ExecuteScalarAsync<decimal>("SELECT ifnull(sum(" + column + "), 0) FROM CART WHERE i_cust = ?", custID);

        /// <summary>
        /// Sends the customer's cart to the server and returns its answer: "Invoice ..." when it
        /// stored the order, and then that cart is emptied; any other text is the refusal.
        /// </summary>
        public async Task<string> SubmitOrder(string custID, string userID, string custType, string custPriCode, string deptDiscAmt)
        {
            var lines = await db.Table<CART>().Where(c => c.i_cust == custID).ToListAsync();
            // The cart lines go out as they are stored, with every CART column.
            var order = new { CustID = custID, UserID = userID, CustType = custType, CustPriCode = custPriCode, DeptDiscAmt = deptDiscAmt, Lines = lines };

            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Add("JALVANIXKey", JALVANIXUtility.GetMd5Hash(JALVANIXUtility.JALVANIXPasswordGenerator(DateTime.Today)));
            string result;
            try
            {
                var content = new StringContent(JsonConvert.SerializeObject(order), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(Preferences.Get("ServerIpAddress", "XXXX") + "/MOBILE/SubmitOrder", content);
                result = await response.Content.ReadAsStringAsync();
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is InvalidOperationException)
            {
                return "Server not reached: " + ex.Message;
            }

            // The response status is not checked, only the text. The cart is kept unless the
            // answer starts with Invoice, so a refused or failed order can be sent again.
            if (result.StartsWith("Invoice"))
                await db.ExecuteAsync("DELETE FROM CART WHERE i_cust = ?", custID);
            return result;
        }
    }
}
