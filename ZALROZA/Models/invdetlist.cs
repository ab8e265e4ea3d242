namespace ZALROZA.Models
{
    /// <summary>An invoice line as the server's INVDETLIST call answers it.</summary>
    public class invdetlist
    {
        public string i_item { get; set; }
        public string i_desc1 { get; set; }
        public string i_dept { get; set; }
        public decimal i_qty { get; set; }
        public decimal i_pri { get; set; }
        public decimal i_damt { get; set; }
    }
}
