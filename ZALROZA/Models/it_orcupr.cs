/*
 * An item's fields, under io_ names, next to a customer price. io_price and io_costc are nullable,
 * like o_oprice and o_icostc in orcupr, so a missing customer price or cost stays null instead of
 * reading as 0.
 */
namespace ZALROZA.Models
{
    /// <summary>An item joined with the customer's price, before it becomes an order line.</summary>
    public class it_orcupr
    {
        public string io_id { get; set; }
        public string io_class { get; set; }
        public string io_desc1 { get; set; }
        public string io_main { get; set; }
        public decimal io_pric { get; set; }
        public decimal? io_price { get; set; }
        public decimal? io_costc { get; set; }
        public decimal io_minpric { get; set; }
        public decimal io_onhand { get; set; }
        public string io_size { get; set; }
        public decimal io_prib { get; set; }
        public decimal io_prib1 { get; set; }
        public decimal io_prib2 { get; set; }
        public decimal io_prib3 { get; set; }
        public decimal io_prib4 { get; set; }
        public decimal io_prib5 { get; set; }
        public string io_preunit { get; set; }
        public string io_ispack { get; set; }
    }
}
