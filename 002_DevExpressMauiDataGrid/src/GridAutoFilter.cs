/*
 * Pairs one grid column with its auto-filter criteria expression.
 */
using DevExpress.Data.Filtering;

namespace DevExpress.Maui.DataGrid
{
    class GridAutoFilter
    {
        public CriteriaOperator FilterExpression { get; set; }
        public GridColumn Column { get; set; }
    }
}
