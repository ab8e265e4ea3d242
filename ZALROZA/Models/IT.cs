/*
 * A row of the local IT table, which each data download replaces in full; the Item page lists only
 * rows whose I_ACTIVE is exactly "Y", ordered by I_ID.
 */
namespace ZALROZA.Models
{
    /// <summary>An item with its stock, cost and price tiers.</summary>
    public class IT
    {
        public string I_ID { get; set; }
        public string I_DESC1 { get; set; }
        public string I_DESC2 { get; set; }
        public string I_CLASS { get; set; }
        public string I_SIZE { get; set; }
        public string I_PREUNIT { get; set; }
        public string I_UPCCODE1 { get; set; }
        public string I_ISPACK { get; set; }
        /// <summary>
        /// The Item page compares this with "Y" exactly, so any other value, lowercase "y"
        /// included, hides the item.
        /// </summary>
        public string I_ACTIVE { get; set; }
        public decimal I_ONHAND { get; set; }
        public decimal I_COSTC { get; set; }
        public decimal I_MINPRIC { get; set; }
        public decimal I_PRIC { get; set; }
        public decimal I_PRIB { get; set; }
        public decimal I_PRIB1 { get; set; }
        public decimal I_PRIB2 { get; set; }
        public decimal I_PRIB3 { get; set; }
        public decimal I_PRIB4 { get; set; }
        public decimal I_PRIB5 { get; set; }
    }
}
