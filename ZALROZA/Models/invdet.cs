using System;

namespace ZALROZA.Models
{
    /// <summary>A sold invoice line; i_id is the invoice number and i_bill the customer.</summary>
    public class invdet
    {
        public int i_id { get; set; }
        public string i_bill { get; set; }
        public DateTime i_invdate { get; set; }
        public string i_item { get; set; }
        public string i_desc1 { get; set; }
        public string i_dept { get; set; }
        public decimal i_qty { get; set; }
        public decimal i_pri { get; set; }
    }
}
