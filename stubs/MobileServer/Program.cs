// Stand-in for the company server that ZALROZA talks to: the MOBILE/ API on the framework's own
// web server. Its data is seed.json, loaded into memory at start; submitted orders are added to
// that store, and every answer is computed from it.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using JALVANIX.UTILITY;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace ZALROZA.MobileServer
{
    public class Store
    {
        readonly JsonObject data;
        readonly object gate = new object();

        public Store(string seedPath)
        {
            data = JsonNode.Parse(File.ReadAllText(seedPath)).AsObject();
        }

        JsonArray Table(string name) => data[name].AsArray();

        static decimal Number(JsonNode node) => node == null ? 0m
            : decimal.Parse(Text(node), NumberStyles.Float, CultureInfo.InvariantCulture);

        static string Text(JsonNode node) => node == null ? null
            : node.GetValueKind() == JsonValueKind.String ? (string)node
            : node.ToJsonString();

        static DateTime Day(JsonNode node) => DateTime.Parse((string)node, CultureInfo.InvariantCulture).Date;

        public string Rows(string table)
        {
            lock (gate)
                return Table(table).ToJsonString();
        }

        /// <summary>The user's ID and sales category, or null when the ID or password is wrong.</summary>
        public JsonObject Login(string userID, string password)
        {
            var user = Table("USERS").FirstOrDefault(u => Text(u["UserID"]) == userID && Text(u["Password"]) == password);
            return user == null ? null : new JsonObject { ["UserID"] = Text(user["UserID"]), ["SalesCat"] = Text(user["SalesCat"]) };
        }

        /// <summary>Stores the order as the next invoice and tells its number, or tells why it is refused.</summary>
        public string SubmitOrder(JsonObject order)
        {
            lock (gate)
            {
                string custID = Text(order["CustID"]);
                string userID = Text(order["UserID"]);
                var lines = order["Lines"]?.AsArray();
                var cust = Table("CUST").FirstOrDefault(c => Text(c["C_ID"]) == custID);
                if (cust == null)
                    return "Order refused: unknown customer " + custID;
                if (!Table("USERS").Any(u => Text(u["UserID"]) == userID))
                    return "Order refused: unknown user " + userID;
                if (lines == null || lines.Count == 0)
                    return "Order refused: the cart is empty";

                int invNo = Table("INVOICES").Select(h => (int)Number(h["h_invno"])).DefaultIfEmpty(1000).Max() + 1;
                string invDate = Day(lines[0]["i_invoicedate"]).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                decimal disc = Number(order["DeptDiscAmt"]);
                Table("INVOICES").Add(new JsonObject
                {
                    ["h_invno"] = invNo,
                    ["h_cust"] = custID,
                    ["h_user"] = userID,
                    ["h_date"] = invDate,
                    ["h_odate"] = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                    ["h_disc"] = disc,
                });
                foreach (var line in lines)
                    Table("INVDET").Add(new JsonObject
                    {
                        ["i_id"] = invNo,
                        ["i_bill"] = custID,
                        ["i_invdate"] = invDate,
                        ["i_item"] = Text(line["i_item"]),
                        ["i_desc1"] = Text(line["i_desc1"]),
                        ["i_dept"] = Text(line["i_dept"]),
                        ["i_qty"] = Number(line["i_qty"]),
                        ["i_pri"] = Number(line["i_pri"]),
                        ["i_damt"] = Number(line["i_damt"]),
                        ["i_profit"] = Number(line["i_profit"]),
                    });
                return string.Format(CultureInfo.InvariantCulture, "Invoice : {0} for {1}, {2} lines, total {3:F2}", invNo, Text(cust["C_NAME"]), lines.Count, Header(invNo)["h_amt"].GetValue<decimal>());
            }
        }

        JsonNode[] Lines(int invNo) => Table("INVDET").Where(l => (int)Number(l["i_id"]) == invNo).ToArray();

        /// <summary>An invoice with its customer's name, amount (lines less discount) and profit.</summary>
        JsonObject Header(int invNo)
        {
            var h = Table("INVOICES").First(i => (int)Number(i["h_invno"]) == invNo);
            var lines = Lines(invNo);
            decimal disc = Number(h["h_disc"]);
            return new JsonObject
            {
                ["h_invno"] = invNo.ToString(CultureInfo.InvariantCulture),
                ["h_cust"] = Text(h["h_cust"]),
                ["h_name"] = Text(Table("CUST").FirstOrDefault(c => Text(c["C_ID"]) == Text(h["h_cust"]))?["C_NAME"]),
                ["h_date"] = Text(h["h_date"]),
                ["h_amt"] = lines.Sum(l => Number(l["i_damt"])) - disc,
                ["h_disc"] = disc,
                ["h_profit"] = lines.Sum(l => Number(l["i_profit"])) - disc,
            };
        }

        public string DailyList(string userID)
        {
            string today = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            lock (gate)
                return new JsonArray(Table("INVOICES")
                    .Where(h => Text(h["h_user"]) == userID && Text(h["h_odate"]) == today)
                    .Select(h => (JsonNode)Header((int)Number(h["h_invno"]))).ToArray()).ToJsonString();
        }

        public string CustomerBal(string custID)
        {
            lock (gate)
                return new JsonArray(Table("INVOICES")
                    .Where(h => Text(h["h_cust"]) == custID)
                    .OrderByDescending(h => Number(h["h_invno"]))
                    .Select(h => (JsonNode)Header((int)Number(h["h_invno"]))).ToArray()).ToJsonString();
        }

        /// <summary>An invoice's lines; DailyDet counts whole units, invdetlist also tells the department.</summary>
        public string InvoiceLines(string invNo, bool withDept)
        {
            int.TryParse(invNo, out int number);
            lock (gate)
                return new JsonArray(Lines(number).Select(l =>
                {
                    var row = new JsonObject
                    {
                        ["i_item"] = Text(l["i_item"]),
                        ["i_desc1"] = Text(l["i_desc1"]),
                        ["i_qty"] = withDept ? Number(l["i_qty"]) : (int)Number(l["i_qty"]),
                        ["i_pri"] = Number(l["i_pri"]),
                        ["i_damt"] = Number(l["i_damt"]),
                    };
                    if (withDept)
                        row["i_dept"] = Text(l["i_dept"]);
                    return (JsonNode)row;
                }).ToArray()).ToJsonString();
        }
    }

    public static class MobileServer
    {
        /// <summary>The server, its store loaded from the seed beside it; args as for any web app (--urls).</summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var app = builder.Build();
            var store = new Store(Path.Combine(AppContext.BaseDirectory, "seed.json"));

            // Every call carries the day's key, as the app computes it.
            app.Use(async (context, next) =>
            {
                string key = JALVANIXUtility.GetMd5Hash(JALVANIXUtility.JALVANIXPasswordGenerator(DateTime.Today));
                if (context.Request.Headers["JALVANIXKey"] != key)
                {
                    context.Response.StatusCode = 401;
                    await context.Response.WriteAsync("Wrong JALVANIXKey");
                    return;
                }
                await next();
            });

            var api = app.MapGroup("/MOBILE");
            foreach (var table in new[] { "CUST", "CUDEPT", "IT", "ITG", "DEPT", "ORCUPR", "INVDET" })
                api.MapGet("/" + table, () => Results.Text(store.Rows(table), "application/json"));
            api.MapPost("/Login", (JsonObject body) =>
            {
                var user = store.Login((string)body["UserID"], (string)body["Password"]);
                return user == null ? Results.Text("Wrong User ID or Password", statusCode: 401) : Results.Text(user.ToJsonString(), "application/json");
            });
            api.MapPost("/SubmitOrder", (JsonObject order) => Results.Text(store.SubmitOrder(order)));
            api.MapGet("/DailyList/{userID}", (string userID) => Results.Text(store.DailyList(userID), "application/json"));
            api.MapGet("/CustomerBal/{custID}", (string custID) => Results.Text(store.CustomerBal(custID), "application/json"));
            api.MapGet("/DailyDetList/{invNo}", (string invNo) => Results.Text(store.InvoiceLines(invNo, false), "application/json"));
            api.MapGet("/INVDETLIST/{invNo}", (string invNo) => Results.Text(store.InvoiceLines(invNo, true), "application/json"));
            return app;
        }

        public static void Main(string[] args) => Build(args).Run();
    }
}
