namespace ZALROZA.Models
{
    /// <summary>A department of the picker, D_ID 1 to 10.</summary>
    public class DEPT
    {
        public string D_ID { get; set; }
        public int D_NUM { get; set; }
        public string D_DESC { get; set; }
        public string D_FULLDESC { get; set; }
    }
}
