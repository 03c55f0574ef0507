namespace AllaNix.ItemsData
{
    /// <summary>
    /// One charge sent to the server: its prepaid part, its bonus part, or both.
    /// </summary>
    public class PaymentsSend
    {
        public Prepayments PrePay { get; set; }
        public Bonuses Bonus { get; set; }
    }
}
