namespace ZALROZA.Models
{
    /// <summary>A customer price of one item, shared by the customers under one main account.</summary>
    public class orcupr
    {
        public string o_cust { get; set; }
        public string o_main { get; set; }
        public string o_item { get; set; }
        public decimal o_iprice { get; set; }
        public decimal? o_oprice { get; set; }
        public decimal? o_icostc { get; set; }
        public decimal o_iminpric { get; set; }
    }
}
