/*
 * Maps rows of the GoodsBarcodes table, linking one barcode string to a good's ID.
 */
using SQLite;
using System.Runtime.CompilerServices;

namespace AllaNix.ItemsData
{
    [Table("GoodsBarcodes")]
    public class BarcodesItems
	{
		[PrimaryKey]
		[Column("ID")]
		public int ID { get; set; }
		public int GoodID { get; set; }
        public string Barcode { get; set; }
    }
}
