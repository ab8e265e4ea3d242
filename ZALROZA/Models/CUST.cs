namespace ZALROZA.Models
{
    /// <summary>A customer, downloaded from the server's CUST table.</summary>
    public class CUST
    {
        public string C_ID { get; set; }
        public string C_NAME { get; set; }
        public string C_PRICODE { get; set; }
        public string C_TYPE { get; set; }
        public string C_MAIN { get; set; }
    }
}
