// How the phone-host stand-in shows a page as text: title, toolbar items, each visible view with
// its x:Name and text or value, pickers, open popups, collection items through their template.
using System.Collections;
using System.Reflection;

namespace PhoneHost;

public static class Screen
{
    public static void Print(Page page, TextWriter output)
    {
        var names = Named(page);
        output.WriteLine($"page {page.GetType().Name} \"{page.Title}\"");
        foreach (var item in page.ToolbarItems)
            output.WriteLine($"  toolbar {NameOf(item, names)}: {item.Text?.Replace("\n", "\\n")}");
        Print(page, names, output, "  ");
    }

    static void Print(IVisualTreeElement parent, Dictionary<object, string> names, TextWriter output, string indent)
    {
        foreach (var child in parent.GetVisualChildren())
        {
            if (child is VisualElement { IsVisible: false })
                continue;
            var line = Describe(child, names);
            if (line != null)
                output.WriteLine(indent + line.Replace("\n", "\\n"));
            if (child is DevExpress.Maui.DataGrid.DataGridView grid)
                PrintGrid(grid, output, indent + "  ");
            else if (child is ItemsView items)
            {
                var i = 0;
                foreach (var tile in Tiles(items))
                    output.WriteLine($"{indent}  [{i++}] {string.Join(" | ", tile.Select(v => TextOf(v)).Where(t => t != null))}");
            }
            else
                Print(child, names, output, line != null && child.GetType().Name == "DXPopup" ? indent + "  " : indent);
        }
    }

    /// <summary>A grid as its renderer reads it: captions, rows (group rows with caption and summaries), totals where its panel shows.</summary>
    public static void PrintGrid(DevExpress.Maui.DataGrid.DataGridView grid, TextWriter output, string indent)
    {
        var provider = (DevExpress.Maui.DataGrid.Internal.IGridDataProvider)grid;
        var columns = grid.VisibleColumns;
        output.WriteLine($"{indent}| {string.Join(" | ", columns.Select(c => c.ActualCaption))} |");
        for (var i = 0; i < provider.VisibleRowCount; i++)
        {
            if (provider.IsGroupRow(i))
            {
                var group = provider.GetGroupRowData(i, null);
                output.WriteLine($"{indent}{(group.IsCollapsed ? "+" : "-")} {group.GroupText} {group.Summary}".TrimEnd());
            }
            else
                output.WriteLine($"{indent}| {string.Join(" | ", columns.Select(c => provider.GetCellDisplayText(c.FieldName, i)))} |");
        }
        var totals = columns.Select((c, i) => string.Join("; ", provider.GetTotalSummary(i))).ToList();
        if (grid.IsTotalSummaryVisible && totals.Any(t => t.Length > 0))
            output.WriteLine($"{indent}totals: {string.Join(" | ", totals)}");
    }

    static string Describe(object view, Dictionary<object, string> names)
    {
        var type = view.GetType().Name;
        var name = NameOf(view, names);
        switch (view)
        {
            case Picker picker:
                return $"{type} {name}: [{string.Join(", ", picker.Items)}] selected: {picker.SelectedItem switch { null => "none", string s => s, _ => picker.Items.ElementAtOrDefault(picker.SelectedIndex) }}";
            case ItemsView items:
                return $"{type} {name}: {(items.ItemsSource as IEnumerable)?.Cast<object>().Count() ?? 0} items";
            case DevExpress.Maui.DataGrid.DataGridView grid:
                return $"{type} {name}: {grid.VisibleRowCount} rows";
            case ZXing.Net.Maui.Controls.CameraBarcodeReaderView camera:
                return $"{type} {name}: detecting {camera.IsDetecting}, torch {camera.IsTorchOn}";
        }
        if (type == "DXPopup")
            return $"popup {name} (open)";
        var text = TextOf(view);
        return text != null ? $"{type} {name}: {text}" : names.ContainsKey(view) && view is not Layout ? $"{type} {name}" : null;
    }

    public static string TextOf(object view) =>
        view is Layout || view is Page || view.GetType().GetProperty("Text") is not { PropertyType: var t } p || t != typeof(string) ? null : (string)p.GetValue(view) ?? "";

    static string NameOf(object element, Dictionary<object, string> names) => names.TryGetValue(element, out var name) ? name : "-";

    /// <summary>The elements that the page's XAML names, by the fields it generates for them.</summary>
    public static Dictionary<object, string> Named(Page page) =>
        page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
            .Where(f => typeof(Element).IsAssignableFrom(f.FieldType) && f.GetValue(page) != null)
            .GroupBy(f => f.GetValue(page)).ToDictionary(g => g.Key, g => g.First().Name);

    public static IEnumerable<View> Views(IVisualTreeElement root) =>
        root.GetVisualTreeDescendants().OfType<View>().Where(v => v.IsVisible);

    /// <summary>Each item of a collection as its template shows it.</summary>
    public static IEnumerable<IEnumerable<View>> Tiles(ItemsView items)
    {
        foreach (var item in (items.ItemsSource as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>())
        {
            var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
            var view = (View)template.CreateContent();
            view.BindingContext = item;
            yield return Views(view).Prepend(view);
        }
    }
}
