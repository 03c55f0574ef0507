/*
 * Holds one bonus record for a partner, mapped with data-annotation attributes; a new instance
 * starts with the current time, status 1 and an empty transaction and note.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace AllaNix.ItemsData
{
    public class Bonuses
	{
		[Key]
		[Column("ID")]
		public int ID { get; set; }
		public int PartnerID { get; set; }
		public decimal Sum { get; set; }
		public DateTime CreatedDate { get; set; } = DateTime.Now;
		public string Transaction { get; set; } = string.Empty;
		public byte Status { get; set; } = 1;
		public string Note { get; set; } = string.Empty;
		public int UserID { get; set; }
		public int ObjectID { get; set; }
	}
}
