/*
 * Stores one document row in the local Operations table, keyed by an auto-increment ID and grouped
 * into documents by number, type and venue.
 */
using AllaNix.Methods;
using SQLite;

namespace AllaNix.ItemsData
{
    [Table("Operations")]
    public class Operations
    {
        [PrimaryKey, AutoIncrement, Column("ID")]
        public int ID { get; set; }
        public int DocNumber { get; set; }
        public int OperType { get; set; }
        public int GoodID { get; set; }
        public int PartnerID { get; set; }
        public int ObjectID { get; set; }
        public string Code { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// Assigned values are dropped, so Code 105 with DisplayName Milk always reads as "105.
        /// Milk".
        /// </summary>
        public string Name { get => Code + ". " + DisplayName; set { } }
        public decimal RealQuantity { get; set; }
        public decimal CurrentQuantity { get; set; }
        public decimal PriceIn { get; set; }
        public decimal PriceOut { get; set; }
    }
}
