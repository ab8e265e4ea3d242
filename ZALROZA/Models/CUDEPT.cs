/*
 * A row of the local CUDEPT table, which the data download fills from the server's CUDEPT call;
 * sqlite-net names the table and its columns after this class and its properties.
 */
namespace ZALROZA.Models
{
    /// <summary>A customer's department discount percents.</summary>
    public class CUDEPT
    {
        public string CD_CUST { get; set; }
        public decimal CD_PRODP { get; set; }
        public decimal CD_DELIP { get; set; }
        public decimal CD_FISHP { get; set; }
        public decimal CD_MEATP { get; set; }
        public decimal CD_SUSHIP { get; set; }
        public decimal CD_DAIRYP { get; set; }
        public decimal CD_GROCP { get; set; }
        public decimal CD_OFFIP { get; set; }
        public decimal CD_OTHEP { get; set; }
        public decimal CD_RECEP { get; set; }
    }
}
