namespace AllaNix.ItemsData
{
    /// <summary>
    /// Prepaid record for a partner; a negative Sum is a charge.
    /// </summary>
    public class Prepayments
    {
        public int PartnerID { get; set; }
        public decimal Sum { get; set; }
        public string Transaction { get; set; } = string.Empty;
        public string Note { get; set; } = string.Empty;
        public int UserID { get; set; }
        public int ObjectID { get; set; }
        public string MachineName { get; set; }
    }
}
