namespace ZALROZA.Models
{
    /// <summary>An item and department the customer bought before, for the quick order.</summary>
    public class quickord
    {
        public string qo_bill { get; set; }
        public string qo_id { get; set; }
        public string qo_dept { get; set; }
        public string qo_dept_n { get; set; }
        public string qo_desc1 { get; set; }
        public string qo_ispack { get; set; }
        public decimal qo_deptdiscP { get; set; }
    }
}
