namespace AllaNix.ItemsData
{
    /// <summary>
    /// A guest's card account with its bonus and prepaid balances.
    /// </summary>
    public class Partner
    {
        public int ID { get; set; }
        public decimal BalanceBonuses { get; set; }
        public decimal BalancePrePayment { get; set; }
    }
}
