/*
 * Describes a good as kept in the local Goods table and as returned by the goods endpoint, with
 * quantities per venue and prices per price group carried alongside but kept out of storage.
 */
using SQLite;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace AllaNix.ItemsData
{
    [SQLite.Table("Goods")]
    public class GoodsItems
    {
        [PrimaryKey]
        [SQLite.Column("ID")]
        public int ID { get; set; }
        public string DisplayName { get; set; }
        public string Code { get; set; }
        public string Barcode { get; set; }
        public string BarcodeWeight { get; set; } = string.Empty;
        public string MeasureMain { get; set; }
        /// <summary>
        /// Starts at 1; RevisionPage adds the fetched good's value to a row on each scan, so a good
        /// with the default adds one unit per scan.
        /// </summary>
        public decimal CurrentQuantity { get; set; } = 1;
        public decimal RealQuantity { get; set; }
        public decimal PriceIn { get; set; }
        public decimal PriceOut { get; set; }

        /// <summary>
        /// Neither SQLite nor data-annotation mapping stores this list, and it starts empty rather
        /// than null.
        /// </summary>
        [NotMapped]
        [Ignore]
        public List<QuantitiesItem> QuantitiesItem { get; set; } = new List<QuantitiesItem>();


        [NotMapped]
        [Ignore]
        public List<PricesItem> PricesItem { get; set; } = new List<PricesItem>();
                
    }


    public class QuantitiesItem
    {
        public string ObjectName { get; set; }
        public decimal Quantity { get; set; }
    }


    public class PricesItem
    {
        public string PriceGroupName { get; set; }
        public decimal Price { get; set; }
    }


}
