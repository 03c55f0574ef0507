/*
 * Supplies the grid tests' data and scaffolding. Produce rows carry change notification and two
 * kinds of validation. RendererView is a proxy that records each call a renderer's view receives,
 * and Grids builds a DataGridView over given items and prints it as text. Grids' static
 * constructor runs before the first grid is made. It installs the phone host's Essentials and a
 * PhoneHost.MainLoop dispatcher that rethrows any exception.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DevExpress.Maui.DataGrid;
using Microsoft.Maui.Dispatching;

namespace Tests;

public class Produce : INotifyPropertyChanged, IDataErrorInfo
{
    string name;
    decimal price;
    /// <summary>
    /// Only Name and Price raise PropertyChanged, so only their changes reach a grid listening to
    /// the items.
    /// </summary>
    public string Name { get => name; set { name = value; Changed(); } }
    public string Kind { get; set; }
    /// <summary>
    /// A negative price throws, and the grid tests read that message back as an edit's error text.
    /// </summary>
    public decimal Price { get => price; set { price = value < 0 ? throw new ArgumentException("Цена не может быть отрицательной") : value; Changed(); } }
    public int Count { get; set; }
    public DateTime Picked { get; set; }
    public bool Organic { get; set; }
    public TimeSpan Ready { get; set; } = new(14, 5, 0);
    string IDataErrorInfo.Error => null;
    /// <summary>
    /// Count above 40 reports an error for that column; every other column, and the row as a whole,
    /// report none.
    /// </summary>
    string IDataErrorInfo.this[string column] => column == "Count" && Count > 40 ? "Слишком много" : null;
    public event PropertyChangedEventHandler PropertyChanged;
    void Changed([CallerMemberName] string property = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));

    public static List<Produce> Basket() => new()
    {
        new() { Name = "Apple", Kind = "Fruit", Price = 1.5m, Count = 10, Picked = new DateTime(2026, 12, 1), Organic = true },
        new() { Name = "Banana", Kind = "Fruit", Price = 0.5m, Count = 20, Picked = new DateTime(2026, 11, 20) },
        new() { Name = "Carrot", Kind = "Vegetable", Price = 0.8m, Count = 30, Picked = new DateTime(2026, 12, 5), Organic = true },
        new() { Name = "Daikon", Kind = "Vegetable", Price = 2m, Count = 5, Picked = new DateTime(2026, 10, 2) },
    };
}

/// <summary>A renderer's view of a grid that notes each call it gets.</summary>
public class RendererView : System.Reflection.DispatchProxy
{
    public List<string> Calls { get; } = new();
    public Action<string> OnCall { get; set; }

    protected override object Invoke(System.Reflection.MethodInfo method, object[] args)
    {
        Calls.Add(method.Name);
        OnCall?.Invoke(method.Name);
        // Methods returning bool get false, and all others get null.
        return method.ReturnType == typeof(bool) ? false : null;
    }
}

/// <summary>A grid over the caller's items, initialized as a page initializes it, read as its renderer reads it.</summary>
public static class Grids
{
    static Grids()
    {
        PhoneHost.Essentials.Install(Directory.CreateTempSubdirectory("grid").FullName, _ => { });
        DispatcherProvider.SetCurrent(new PhoneHost.MainLoop(e => throw e));
    }

    public static DataGridView Create(object items, params GridColumn[] columns)
    {
        var grid = new DataGridView();
        // Columns are added before ItemsSource is set. Passing none leaves the grid to generate
        // them from the item type.
        foreach (var column in columns) grid.Columns.Add(column);
        grid.ItemsSource = items;
        // Putting the grid in a page gives it a parent; the page itself is not kept.
        new ContentPage { Content = grid };
        return grid;
    }

    public static string Text(this DataGridView grid)
    {
        var output = new StringWriter();
        PhoneHost.Screen.PrintGrid(grid, output, "");
        // Carriage returns are dropped so expected text can use "\n" alone.
        return output.ToString().Replace("\r", "");
    }
}
