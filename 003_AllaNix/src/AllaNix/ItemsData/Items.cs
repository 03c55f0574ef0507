/*
 * Carries a single barcode string into RevisionPage.AddGood.
 */
using SQLite;
using System.ComponentModel.DataAnnotations.Schema;

namespace AllaNix.ItemsData
{
    public class Items
    {
        public string item { get; set; }

    }
}
