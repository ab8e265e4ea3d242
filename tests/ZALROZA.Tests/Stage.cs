using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using ZALROZA.Models;
using ZALROZA.Phone;
using ZALROZA.ProjectClass;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZALROZA.Tests
{
    /// <summary>
    /// One test's world: the server stand-in on a free loopback port, an empty local database, and
    /// the phone stand-in, with the app's data in a folder of this test run.
    /// </summary>
    public sealed class Stage : IDisposable
    {
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "zalroza-tests-" + Environment.ProcessId);

        [ModuleInitializer]
        internal static void UseOwnHome()
        {
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
        }

        public readonly WebApplication Server;
        public readonly string Url;
        public readonly Phone.Phone Phone = new Phone.Phone();

        public Stage(bool firstVisit = false)
        {
            Server = MobileServer.MobileServer.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            Server.StartAsync().GetAwaiter().GetResult();
            Url = Server.Urls.First();
            var db = new JALVANIXDatabase().db;
            foreach (var table in db.QueryScalarsAsync<string>("SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%'").Result)
                db.ExecuteAsync("DROP TABLE " + table).Wait();
            foreach (var key in new[] { "ServerIpAddress", "UserID", "SalesCat", "CustID", "CustPriCode", "CustType" })
                Preferences.Set(key, "XXXX");
            Preferences.Set("FirstVisit", firstVisit ? "YES" : "NO");
            Phone.Start();
        }

        public void Run(params string[] commands)
        {
            foreach (var command in commands)
                Phone.Command(command);
        }

        public void LogIn(string user = "JOHN", string password = "1234") =>
            Run("tab Setting", "tap btn_IpSetup", "type txt_ServerIp " + Url, "type txt_UserID " + user, "type txt_Password " + password, "tap btn_Login");

        /// <summary>Logs in, downloads the data and chooses a customer (row of the Customer list, by name).</summary>
        public void Ready(int customerRow, string user = "JOHN", string password = "1234")
        {
            LogIn(user, password);
            Run("tap btn_Data", "tap btn_Download", "back", "tab Customer", "tap btn_Customer", "select CustListView " + customerRow);
        }

        public string Text(string name) => ZALROZA.Phone.Phone.Text(Phone.Find(name));

        public string Row(string list, int row) => Phone.Row(list, row);

        /// <summary>The customer's cart lines in the local database, in the order they were added.</summary>
        public List<CART> Cart(string custID) =>
            new JALVANIXDatabase().db.Table<CART>().Where(c => c.i_cust == custID).OrderBy(c => c.i_num).ToListAsync().Result;

        /// <summary>Every cart line in the local database, whatever its customer.</summary>
        public int CartRows => new JALVANIXDatabase().db.Table<CART>().CountAsync().Result;

        public string AlertText => Phone.Alert == null ? null : Phone.Alert.Title + ": " + Phone.Alert.Message;

        public void Dispose() => Server.DisposeAsync().AsTask().Wait();
    }

    /// <summary>The Customer list's rows, sorted by name.</summary>
    public static class Customers
    {
        public const int BlueDeli = 0, BlueDeliEast = 1, GreenMarket = 2, SunFoods = 3;
    }
}
