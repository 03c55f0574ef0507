using SQLite;

namespace AllaNix.ItemsData
{
    /// <summary>
    /// A table of the venue, shown as a tile; Price is charged for each guest admitted at it.
    /// </summary>
    [Table("Tables")]
    public class TablesItems
    {
        [PrimaryKey]
        [Column("ID")]
        public int ID { get; set; }
        public string DisplayName { get; set; }
        public string Location { get; set; }
        public decimal Price { get; set; }
    }
}
