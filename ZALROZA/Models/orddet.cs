/*
 * One order line being picked: the item's identity and text, its quantity and prices, and a list
 * of departments to choose from, with the chosen one held in two fields.
 */
using System.Collections.Generic;

namespace ZALROZA.Models
{
    /// <summary>An order line being picked on the order pages.</summary>
    public class orddet
    {
        public int od_seq { get; set; }
        public string od_id { get; set; }
        public string od_main { get; set; }
        public string od_cust { get; set; }
        public string od_user { get; set; }
        public string od_desc1 { get; set; }
        public string od_desc2 { get; set; }
        public string od_size { get; set; }
        public string od_unit { get; set; }
        public string od_ispack { get; set; }
        public string od_color { get; set; }
        public string od_timestamp { get; set; }
        public int od_qty { get; set; }
        public decimal od_pri { get; set; }
        public decimal od_damt { get; set; }
        public decimal od_minpri { get; set; }
        public decimal od_onhand { get; set; }
        /// <summary>
        /// Nullable, like the customer cost in it_orcupr, so a line with no known cost keeps null.
        /// </summary>
        public decimal? od_cost { get; set; }
        /// <summary>
        /// The departments offered for this line; od_selectedDept and od_selectedDept_n hold the
        /// choice.
        /// </summary>
        public List<DEPT> od_dept { get; set; }
        public string od_selectedDept { get; set; }
        public string od_selectedDept_n { get; set; }
        public decimal od_deptdiscP { get; set; }
    }
}
