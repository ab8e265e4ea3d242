using System;

namespace ZALROZA.Models
{
    /// <summary>An invoice as the server's DailyList and CustomerBal calls answer it.</summary>
    public class invhdr
    {
        public string h_invno { get; set; }
        public string h_cust { get; set; }
        public string h_name { get; set; }
        public DateTime h_date { get; set; }
        public decimal h_amt { get; set; }
        public decimal h_disc { get; set; }
        public decimal h_profit { get; set; }
    }
}
