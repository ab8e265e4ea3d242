namespace ZALROZA.Models
{
    /// <summary>An invoice line as the server's DailyDetList call answers it.</summary>
    public class DailyDet
    {
        public string i_item { get; set; }
        public string i_desc1 { get; set; }
        public int i_qty { get; set; }
        public decimal i_pri { get; set; }
        public decimal i_damt { get; set; }
    }
}
