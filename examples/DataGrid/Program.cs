// The grid's one short example: a grid over a few items with total summaries, then sorted,
// grouped and filtered, each state printed as its renderer reads it (IGridDataProvider).
// Run: dotnet run --project examples/DataGrid
using DevExpress.Data;
using DevExpress.Maui.DataGrid;
using DevExpress.Maui.DataGrid.Internal;

var grid = new DataGridView { TotalSummaryVisibility = VisibilityState.Visible };
grid.Columns.Add(new TextColumn { FieldName = "Name", Caption = "Товар" });
grid.Columns.Add(new TextColumn { FieldName = "Shelf", Caption = "Полка" });
grid.Columns.Add(new NumberColumn { FieldName = "Price", Caption = "Цена", DisplayFormat = "N2" });
grid.Columns.Add(new NumberColumn { FieldName = "Stock", Caption = "Остаток" });
grid.TotalSummaries.Add(new GridColumnSummary { FieldName = "Stock", Type = SummaryItemType.Sum });
grid.TotalSummaries.Add(new GridColumnSummary { FieldName = "Price", Type = SummaryItemType.Average, DisplayFormat = "Средняя {0:N2}" });
grid.GroupSummaries.Add(new GridColumnSummary { FieldName = "Stock", Type = SummaryItemType.Sum });
// Totals for these five rows: Stock sums to 14 + 6 + 30 + 12 + 40 = 102, and Price averages 640 /
// 5 = 128, shown as "Средняя 128.00" with the current culture's separators.
grid.ItemsSource = new List<Good>
{
    new("Чай", "Напитки", 120m, 14), new("Кофе", "Напитки", 350m, 6),
    new("Сахар", "Бакалея", 80m, 30), new("Мука", "Бакалея", 65m, 12), new("Соль", "Бакалея", 25m, 40),
};
new Microsoft.Maui.Controls.ContentPage { Content = grid };

Print("rows and totals");
// Descending by price gives Кофе 350, Чай 120, Сахар 80, Мука 65, Соль 25.
grid.SortBy("Price", ColumnSortOrder.Descending);
Print("sorted by price, descending");
// The group summary sums Stock per shelf: 30 + 12 + 40 = 82 for Бакалея and 14 + 6 = 20 for
// Напитки.
grid.GroupBy("Shelf");
Print("grouped by shelf");
// Once rows are grouped, visible index 0 is a group row, so this collapses that group, and its
// data rows drop out of VisibleRowCount in the next print.
grid.CollapseGroupRow(grid.GetRowHandleByVisibleIndex(0));
Print("first group collapsed");
grid.ClearGrouping();
// Four rows pass. Кофе fails on Stock 6, and Мука passes at exactly 12 because the test is >=.
grid.FilterString = "[Stock] >= 12 And [Price] < 200";
Print("filtered: [Stock] >= 12 And [Price] < 200");

void Print(string title)
{
    var rows = (IGridDataProvider)grid;
    Console.WriteLine($"== {title}");
    Console.WriteLine("| " + string.Join(" | ", grid.VisibleColumns.Select(c => c.ActualCaption)) + " |");
    for (var i = 0; i < rows.VisibleRowCount; i++)
    {
        if (rows.IsGroupRow(i))
        {
            var group = rows.GetGroupRowData(i, null);
            // The leading "+" marks a collapsed group and "-" an expanded one.
            Console.WriteLine($"{(group.IsCollapsed ? "+" : "-")} {group.GroupText} {group.Summary}");
        }
        else
            Console.WriteLine("| " + string.Join(" | ", grid.VisibleColumns.Select(c => rows.GetCellDisplayText(c.FieldName, i))) + " |");
    }
    Console.WriteLine("totals: " + string.Join(" | ", grid.VisibleColumns.Select((c, i) => string.Join("; ", rows.GetTotalSummary(i)))));
}

/// <summary>
/// The FieldName strings of the columns and summaries above must match these property names.
/// </summary>
record Good(string Name, string Shelf, decimal Price, int Stock);
