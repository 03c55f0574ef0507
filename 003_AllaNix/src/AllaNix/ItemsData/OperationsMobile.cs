/*
 * Turns a stored operation into the row sent to the server, copying only venue, type, quantity,
 * prices, good and document number; the caller sets UserID.
 */
using AllaNix.Methods;
using SQLite;
using System.ComponentModel.DataAnnotations.Schema;

namespace AllaNix.ItemsData
{
    public class OperationsMobile
    {
        public OperationsMobile(Operations op)
        {
            ObjectID = op.ObjectID;
            OperType = op.OperType;
            // Adding 0.00000m raises the decimal scale to five places without changing the value:
            // 2m becomes 2.00000m.
            Quantity = op.CurrentQuantity + 0.00000m;
            PriceOut = op.PriceOut + 0.00000m;
            Pricein = op.PriceIn + 0.00000m;
            GoodID = op.GoodID;
            DocNumber = op.DocNumber;
        }

        public int ObjectID { get; set; }
        public int OperType { get; set; }

        public decimal Quantity { get; set; }
        public decimal PriceOut { get; set; }
        public decimal Pricein { get; set; }
        public int GoodID { get; set; }

        public int DocNumber { get; set; }

        public int UserID { get; set; }
    }
}
