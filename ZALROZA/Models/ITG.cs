namespace ZALROZA.Models
{
    /// <summary>An item group; items name it in I_CLASS.</summary>
    public class ITG
    {
        public string I_ID { get; set; }
        public string I_DESC { get; set; }
    }
}
