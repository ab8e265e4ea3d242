namespace ZALROZA.Models
{
    /// <summary>A customer with its ten department discount percents, as the pages' CUST/CUDEPT join returns it.</summary>
    public class CUST_CUDEPT : CUST
    {
        public decimal CD_1 { get; set; }
        public decimal CD_2 { get; set; }
        public decimal CD_3 { get; set; }
        public decimal CD_4 { get; set; }
        public decimal CD_5 { get; set; }
        public decimal CD_6 { get; set; }
        public decimal CD_7 { get; set; }
        public decimal CD_8 { get; set; }
        public decimal CD_9 { get; set; }
        public decimal CD_10 { get; set; }
    }
}
