/*
 * Maps venues from the Objects table, each tied to a price group.
 */
using SQLite;

namespace AllaNix.ItemsData
{
	[Table("Objects")]
	public class ObjectItems
	{
        [PrimaryKey]
        [Column("ID")]
        public int ID { get; set; }
        public string DisplayName { get; set; }
        public int PriceGroupId { get; set; }
	}
}
