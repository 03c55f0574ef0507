/*
 * Checks DataGridView behaviour through its public API and the text Grids.Text prints. The tests
 * cover cell formats, generated columns, live updates, summaries, sorting, grouping, filtering,
 * editing and validation, the edit form, selection, unbound columns and renderer gestures. Every
 * test builds its own grid over a fresh basket: Apple 1.5×10, Banana 0.5×20, Carrot 0.8×30, Daikon
 * 2×5. The traced numbers below start from those values. Names lists the visible rows in order,
 * with each group row shown as its group value in brackets.
 */
using System.Collections.ObjectModel;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.XtraGrid;
using DevExpress.Maui.DataGrid;

namespace Tests;

/// <summary>The grid's jobs, through its public API and the provider its renderer reads.</summary>
public class GridTests
{
    /// <summary>
    /// A null format leaves the grid's default summary text, which shows the value in the column's
    /// own display format.
    /// </summary>
    static GridColumnSummary Summary(string field, SummaryItemType type, string format = null) => new() { FieldName = field, Type = type, DisplayFormat = format };

    /// <summary>
    /// Shows Name, Kind, Price with three decimals, and Count, over the given items or a new
    /// basket.
    /// </summary>
    static DataGridView Basket(object items = null) => Grids.Create(items ?? Produce.Basket(),
        new TextColumn { FieldName = "Name" }, new TextColumn { FieldName = "Kind" }, new NumberColumn { FieldName = "Price", DisplayFormat = "N3" },
        new NumberColumn { FieldName = "Count" });

    [Fact]
    public void RowsShowEachColumnsValuesInItsFormat()
    {
        var template = new DataTemplate(() => new Label());
        var grid = Grids.Create(Produce.Basket(), new TextColumn { FieldName = "Name", Caption = "Товар" }, new NumberColumn { FieldName = "Price", DisplayFormat = "N3" },
            new DateColumn { FieldName = "Picked", DisplayFormat = "yyyy-MM-dd" }, new CheckBoxColumn { FieldName = "Organic" },
            new ComboBoxColumn { FieldName = "Kind", ItemsSource = new[] { "Fruit", "Vegetable" } }, new TemplateColumn { FieldName = "Count", DisplayTemplate = template }, new TimeColumn { FieldName = "Ready", TimeFormatMode = DevExpress.Maui.Editors.TimeFormatMode.HourFormat24 });
        var text = grid.Text();
        // The caption replaces the field name in the header, and each column formats its value its
        // own way: price 1.5 under N3 prints as 1.500, and the time is in 24-hour form.
        Assert.StartsWith("| Товар | Price | Picked | Organic | Kind | Count | Ready |\n| Apple | 1.500 | 2026-12-01 | True | Fruit | 10 | 14:05 |", text);
        Assert.Contains("| Daikon | 2.000 | 2026-10-02 | False | Vegetable | 5 | 14:05 |", text);
        // The text passes through the column's mask before it is printed.
        Assert.Contains("| 12_-45 |", Grids.Create(new[] { new Produce { Name = "12_45" } }, new TextColumn { FieldName = "Name", Mask = "000-00" }).Text());
    }

    [Fact]
    public void ColumnsAreGeneratedFromTheItemTypeWhenNoneAreGiven()
    {
        var grid = Grids.Create(Produce.Basket());
        // Seven columns are generated, one per public property of Produce, each with a column type
        // chosen by the property's type. For a DataTable, a column's Caption becomes its
        // ActualCaption.
        Assert.Equal(new[] { typeof(TextColumn), typeof(TextColumn), typeof(NumberColumn), typeof(NumberColumn), typeof(DateColumn), typeof(CheckBoxColumn), typeof(TimeColumn) },
            grid.Columns.Select(c => c.GetType()));
        Assert.StartsWith("| Name | Kind | Price | Count | Picked | Organic |", grid.Text());
        var table = new System.Data.DataTable();
        table.Columns.Add("Name").Caption = "Товар";
        Assert.Equal("Товар", Grids.Create(table).Columns["Name"].ActualCaption);
    }

    [Fact]
    public void ObservableSourceAndLiveShapingUpdateRowsAndTotals()
    {
        var items = new ObservableCollection<Produce>(Produce.Basket());
        var grid = Basket(items);
        // Live data shaping lets a property change on an item move its row. Price raises
        // PropertyChanged, so Apple at 9 goes last.
        grid.AllowLiveDataShaping = true;
        grid.TotalSummaries.Add(Summary("Price", SummaryItemType.Sum, "N2"));
        grid.SortBy("Price");
        items.Add(new Produce { Name = "Eggplant", Kind = "Vegetable", Price = 3m });
        items.RemoveAt(1);
        items[0].Price = 9m;
        var text = grid.Text();
        // Banana is removed and Eggplant added, giving prices 0.8, 2, 3 and 9 in ascending order.
        // Their sum, 14.8, prints as 14.80 under N2.
        Assert.Equal(new[] { "Carrot", "Daikon", "Eggplant", "Apple" }, Enumerable.Range(0, grid.VisibleRowCount).Select(i => ((Produce)grid.GetRowItem(grid.GetRowHandleByVisibleIndex(i))).Name));
        Assert.EndsWith("totals:  |  | 14.80 | \n", text);
    }

    [Fact]
    public void TotalSummariesOfEachKindWithTheirFormats()
    {
        var grid = Basket();
        // With totals collapsed, the printed text has no totals line even though summaries exist.
        grid.TotalSummaryVisibility = VisibilityState.Collapsed;
        grid.CustomSummary += (s, e) =>
        {
            // Start sets the running total to 0m and each Calculate adds Price × Count; the
            // decimal cast relies on that start value.
            if (e.SummaryProcess == CustomSummaryProcess.Start) e.TotalValue = 0m;
            if (e.SummaryProcess == CustomSummaryProcess.Calculate) e.TotalValue = (decimal)e.TotalValue + ((Produce)e.Item).Price * ((Produce)e.Item).Count;
        };
        foreach (var summary in new[] { Summary("Price", SummaryItemType.Sum), Summary("Price", SummaryItemType.Min), Summary("Price", SummaryItemType.Max),
            Summary("Price", SummaryItemType.Average, "Среднее {0:N2}"), Summary("Count", SummaryItemType.Count), Summary("Count", SummaryItemType.Custom, "N1") })
            grid.TotalSummaries.Add(summary);
        Assert.DoesNotContain("totals", grid.Text());
        grid.TotalSummaryVisibility = VisibilityState.Visible;
        // Several summaries of one column share its cell, joined by "; ". Sum 4.8, min 0.5 and max
        // 2 use the column's N3, and the average 1.2 uses its own format. The custom total is 15 +
        // 10 + 24 + 10 = 59, printed under N1.
        Assert.EndsWith("totals:  |  | SUM=4.800; MIN=0.500; MAX=2.000; Среднее 1.20 | COUNT=4; 59.0\n", grid.Text());
        Assert.Equal(59m, grid.GetTotalSummaryValue(grid.TotalSummaries[5]));
        var previous = DevExpress.Maui.Core.Localizer.StringLoader;
        // The loader's caption and its "{0}: {2}" format replace the built-in ones for the sum.
        // The finally block restores the previous loader even if the check fails.
        DevExpress.Maui.Core.Localizer.StringLoader = new Russian();
        try { Assert.Contains("| СУММА: 4.800;", grid.Text()); }
        finally { DevExpress.Maui.Core.Localizer.StringLoader = previous; }
    }

    sealed class Russian : DevExpress.Maui.Core.Localizer.IStringLoader
    {
        public bool TryGetString(string key, out string value)
        {
            // Only these two grid string keys are translated; every other key falls back to the
            // built-in text.
            value = key switch { "GridStringId.Caption_SummarySum" => "СУММА", "GridStringId.TotalSummaryDisplayFormat" => "{0}: {2}", _ => null };
            return value != null;
        }
    }

    static string[] Names(DataGridView grid) => Enumerable.Range(0, grid.VisibleRowCount)
        .Select(i => grid.GetRowHandleByVisibleIndex(i)).Select(h => grid.IsGroupRow(h) ? "[" + grid.GetGroupValue(h) + "]" : ((Produce)grid.GetRowItem(h)).Name).ToArray();

    [Fact]
    public void SortBySeveralColumnsCustomAndClear()
    {
        var grid = Basket();
        grid.SortBy("Price", ColumnSortOrder.Descending);
        Assert.Equal(new[] { "Daikon", "Apple", "Carrot", "Banana" }, Names(grid));
        grid.SortMode = GridSortMode.Multiple;
        grid.SortBy("Kind", ColumnSortOrder.Descending, 0);
        grid.SortBy("Price", ColumnSortOrder.Ascending, 1);
        // Kind descending puts vegetables first, then price ascending within each kind: Carrot
        // 0.8, Daikon 2, Banana 0.5, Apple 1.5.
        Assert.Equal(new[] { "Carrot", "Daikon", "Banana", "Apple" }, Names(grid));
        grid.ClearSorting();
        grid.Columns["Name"].SortMode = ColumnSortMode.Custom;
        // The handler stays attached and serves whichever column has a custom sort mode. Strings
        // compare by length, and other values by reversed default order.
        grid.CustomSort += (s, e) => e.Result = e.Value1 is string a ? a.Length.CompareTo(((string)e.Value2).Length) : -Comparer<object>.Default.Compare(e.Value1, e.Value2);
        grid.Columns["Name"].SortOrder = ColumnSortOrder.Ascending;
        // The names are 5, 6, 6 and 6 letters long, and the tied rows keep their source order.
        Assert.Equal(new[] { "Apple", "Banana", "Carrot", "Daikon" }, Names(grid));
        grid.ClearSorting();
        grid.Columns["Price"].SortMode = ColumnSortMode.Custom;
        grid.SortBy("Price");
        // The reversed comparison turns an ascending request on Price into highest first: 2, 1.5,
        // 0.8, 0.5.
        Assert.Equal(new[] { "Daikon", "Apple", "Carrot", "Banana" }, Names(grid));
        grid.ClearSorting();
        Assert.Equal(new[] { "Apple", "Banana", "Carrot", "Daikon" }, Names(grid));
    }

    [Fact]
    public void GroupRowsShowCaptionsAndSummariesAndCollapse()
    {
        var grid = Basket();
        grid.GroupSummaries.Add(Summary("Count", SummaryItemType.Sum));
        var events = new List<string>();
        // The first collapse is cancelled because the event list then holds one entry. The second
        // goes through, so the events read collapsing, collapsing, collapsed, expanded.
        grid.GroupCollapsing += (s, e) => { events.Add("collapsing"); e.Cancel = events.Count == 1; };
        grid.GroupCollapsed += (s, e) => events.Add("collapsed");
        grid.GroupExpanded += (s, e) => events.Add("expanded");
        grid.GroupBy("Kind");
        Assert.Equal(new[] { "[Fruit]", "Apple", "Banana", "[Vegetable]", "Carrot", "Daikon" }, Names(grid));
        // The grouped Kind column drops out of the header, and the Fruit group row carries its
        // count sum, 10 + 20 = 30.
        Assert.StartsWith("| Name | Price | Count |\n- Kind: Fruit Count: SUM=30\n", grid.Text());
        var fruit = grid.GetRowHandleByVisibleIndex(0);
        grid.CollapseGroupRow(fruit);
        Assert.False(grid.IsGroupCollapsed(fruit));
        grid.CollapseGroupRow(fruit);
        Assert.Equal(new[] { "[Fruit]", "[Vegetable]", "Carrot", "Daikon" }, Names(grid));
        grid.ExpandGroupRow(fruit);
        Assert.Equal(new[] { "collapsing", "collapsing", "collapsed", "expanded" }, events);
        // Rows share a group when both prices are at least 1 or both are below 1. The handler
        // decides the groups once Price is given a custom sort mode below.
        grid.CustomGroup += (s, e) => e.GroupsEqual = ((Produce)grid.GetRowItemBySourceIndex(e.SourceIndex1)).Price >= 1 == ((Produce)grid.GetRowItemBySourceIndex(e.SourceIndex2)).Price >= 1;
        grid.ClearGrouping();
        Assert.Equal(new[] { "Apple", "Banana", "Carrot", "Daikon" }, Names(grid));
        grid.Columns["Price"].SortMode = ColumnSortMode.Custom;
        grid.GroupBy("Price");
        // Groups come in ascending price order, each labelled with its first row's price: 0.5 for
        // Banana and Carrot, 1.5 for Apple and Daikon.
        Assert.Equal(new[] { "[0.5]", "Banana", "Carrot", "[1.5]", "Apple", "Daikon" }, Names(grid));
        grid.ClearGrouping();
        ((Produce)grid.GetRowItem(3)).Picked = new DateTime(2025, 12, 30);
        // Row handle 3 is Daikon, whose pick date was just moved into an earlier year. Grouping by
        // year therefore puts it first, with the other three following in source order.
        grid.Columns.Add(new DateColumn { FieldName = "Picked", GroupInterval = ColumnGroupInterval.DateYear });
        grid.GroupBy("Picked");
        Assert.Equal(new[] { "Daikon", "Apple", "Banana", "Carrot" }, Names(grid).Where(n => n[0] != '['));
    }

    [Fact]
    public void FiltersFromStringsExpressionsColumnsAndEvents()
    {
        var grid = Basket();
        grid.FilterString = "[Kind] = 'Fruit' Or [Price] Between(1.9, 3)";
        // The result is the Fruit rows plus Daikon, whose price 2 lies between 1.9 and 3.
        Assert.Equal(new[] { "Apple", "Banana", "Daikon" }, Names(grid));
        grid.FilterExpression = new FunctionOperator(FunctionOperatorType.StartsWith, new OperandProperty("Name"), "c");
        Assert.Equal(new[] { "Carrot" }, Names(grid));
        grid.FilterString = "[Kind] = 'Vegetable'";
        // The merged column filter keeps only Carrot, with count 30. Clearing the Count part alone
        // then brings Daikon back.
        grid.MergeColumnFilters("[Count] > 10");
        Assert.Equal(new[] { "Carrot" }, Names(grid));
        grid.ClearColumnFilter("Count");
        Assert.Equal(new[] { "Carrot", "Daikon" }, Names(grid));
        // An incomplete filter string leaves all four rows visible and does not throw.
        grid.FilterString = "[Price] >";
        Assert.Equal(4, grid.VisibleRowCount);
        grid.FilterString = "[Picked] > #yesterday#";
        Assert.Equal(4, grid.VisibleRowCount);
        // Comparing the numeric Count with text matches no row.
        grid.FilterString = "[Count] = 'many'";
        Assert.Equal(0, grid.VisibleRowCount);
        grid.ClearFilter();
        Assert.Equal(("", 4), (grid.FilterString, grid.VisibleRowCount));
        grid.FilterString = "[Count] = 'many'";
        Assert.Equal(0, grid.VisibleRowCount);
        grid.ClearFilter();
        grid.Columns["Name"].AutoFilterCondition = DevExpress.Maui.Core.DataFilterCondition.Contains;
        grid.Columns["Name"].AutoFilterValue = "an";
        Assert.Equal(new[] { "Banana" }, Names(grid));
        grid.ClearColumnAutoFilter("Name");
        grid.CustomFilter += (s, e) => e.Visible = ((Produce)e.Item).Count >= 10;
        // The CustomFilter handler takes effect after RefreshData: counts 10, 20 and 30 pass, and
        // Daikon's 5 does not.
        grid.RefreshData();
        Assert.Equal(new[] { "Apple", "Banana", "Carrot" }, Names(grid));
    }

    [Fact]
    public void EditsWriteValidateAndChangeTheSource()
    {
        var items = new ObservableCollection<Produce>(Produce.Basket());
        var grid = Basket(items);
        var provider = (DevExpress.Maui.DataGrid.Internal.IGridDataProvider)grid;
        var errors = new List<string>();
        grid.ValidateCell += (s, e) => { if (e.FieldName == "Count" && (int)e.NewValue < 0) e.ErrorContent = "Не меньше нуля"; };
        grid.ValidationError += (s, e) => errors.Add(e.ErrorContent);
        grid.SetCellValue(0, "Count", 42);
        Assert.Equal(42, items[0].Count);
        // Through the renderer's provider, SetCellValue returns error text instead of writing.
        // ValidateCell rejects -1 for Count, and for a price of -1 the setter's exception message
        // is returned. Each error is also raised as ValidationError.
        Assert.Equal("Не меньше нуля", provider.SetCellValue("Count", 1, -1));
        Assert.Equal(20, items[1].Count);
        Assert.Equal("Цена не может быть отрицательной", provider.SetCellValue("Price", 1, -1m));
        Assert.Equal(new[] { "Не меньше нуля", "Цена не может быть отрицательной" }, errors);
        // GetCellErrorText reads IDataErrorInfo: row 0's count is now 42, above 40, while row 1
        // keeps 20.
        Assert.Equal(("Слишком много", null), (provider.GetCellErrorText("Count", 0), provider.GetCellErrorText("Count", 1)));
        grid.DeleteRow(1);
        Assert.Equal(new[] { "Apple", "Carrot", "Daikon" }, items.Select(i => i.Name));
        grid.MoveRow(0, 2);
        // Deleting and moving rows change the ObservableCollection itself: Banana is removed, then
        // Apple is moved to the end.
        Assert.Equal(new[] { "Carrot", "Daikon", "Apple" }, items.Select(i => i.Name));
        grid.GroupBy("Kind");
        grid.MoveRow(grid.FindRowHandle(items[0]), grid.FindRowHandle(items[1]));
        // Within the Vegetable group, Carrot is moved to Daikon's place, so Daikon now comes
        // first.
        Assert.Equal(new[] { "[Fruit]", "Apple", "[Vegetable]", "Daikon", "Carrot" }, Names(grid));
        grid.ClearGrouping();
        grid.TotalSummaries.Add(Summary("Count", SummaryItemType.Sum));
        grid.SortBy("Count");
        // items[2] is Apple. Setting its count from 42 to 1 re-sorts the rows by count as 1, 5,
        // 30, and the sum becomes 36.
        grid.SetCellValue(grid.FindRowHandle(items[2]), "Count", 1);
        Assert.Equal(new[] { "Apple", "Daikon", "Carrot" }, Names(grid));
        Assert.EndsWith("totals:  |  |  | SUM=36\n", grid.Text());
        var kind = new ComboBoxColumn { FieldName = "Kind", ItemsSource = new[] { "Fruit", "Vegetable" } };
        grid.Columns.Add(kind);
        var changes = 0;
        kind.ValueChangedAction = () => changes++;
        ((DevExpress.Maui.Editors.ComboBoxEdit)kind.CreateEditor(0)).SelectedValue = "Vegetable";
        // Setting the editor's selected value calls ValueChangedAction once.
        Assert.Equal(1, changes);
        grid.IsReadOnly = true;
        grid.OpenEditor(0, "Name");
        // A read-only grid does not open an editor.
        Assert.False(grid.IsEditing);
    }

    [Fact]
    public void EditFormSavesItsValuesToTheRow()
    {
        var device = new Device();
        var items = Produce.Basket();
        var grid = Basket(items);
        var form = new EditFormPage(grid, items[1]);
        device.Phone.Loop.Run(() => ((NavigationPage)device.Phone.Window.Page).PushAsync(form));
        // The form's DataFormView items are looked up by field name, and Banana's values are
        // already filled in.
        var fields = ((DevExpress.Maui.DataForm.DataFormView)form.Content).Items.ToDictionary(i => i.FieldName);
        Assert.Equal("Banana", fields["Name"].Value);
        // The form holds Count as the decimal 7m, and saving stores it in the int property as 7.
        // The saved form is then popped off the navigation stack.
        fields["Count"].Value = 7m;
        fields["Name"].Value = "Plantain";
        device.Run("tap ToolbarSaveItem");
        Assert.Equal((7, "Plantain"), (items[1].Count, items[1].Name));
        Assert.IsNotType<EditFormPage>(device.Phone.Top);
    }

    [Fact]
    public void SelectionFollowsRowsAndFindsRows()
    {
        var items = Produce.Basket();
        var grid = Basket(items);
        var changes = new List<int>();
        grid.SelectionChanged += (s, e) => changes.Add(e.RowHandle);
        // Handle 2 selects Carrot, and selecting Daikon as an item gives handle 3. Only the last
        // two change events are checked.
        grid.SelectedRowHandle = 2;
        Assert.Same(items[2], grid.SelectedItem);
        grid.SelectedItem = items[3];
        Assert.Equal(3, grid.SelectedRowHandle);
        Assert.Equal(new[] { 2, 3 }, changes.TakeLast(2));
        Assert.Equal(1, grid.FindRowHandle("Name", "Banana"));
        Assert.Equal(3, grid.FindRowHandle(items[3]));
        // Rows can be found by field value, by item or by a predicate; Carrot is the only row with
        // a count of 30.
        Assert.Equal(2, grid.FindRowHandle(x => ((Produce)x).Count == 30));
        grid.SelectionMode = SelectionMode.None;
        grid.SelectedRowHandle = 1;
        // With selection mode None, setting a handle selects nothing.
        Assert.Null(grid.SelectedItem);
    }

    [Fact]
    public void UnboundColumnsTakeTheirValuesFromTheEvent()
    {
        var grid = Basket();
        // The handler supplies Price × Count whenever the grid asks for data, so Apple's 1.5 × 10
        // prints as 15.0 under N1.
        grid.CustomUnboundData += (s, e) => { if (e.IsGetData) e.Value = ((Produce)e.Item).Price * ((Produce)e.Item).Count; };
        grid.Columns.Add(new NumberColumn { FieldName = "Total", UnboundType = UnboundColumnType.Decimal, DisplayFormat = "N1" });
        Assert.Contains("| Apple | Fruit | 1.500 | 10 | 15.0 |", grid.Text());
    }

    [Fact]
    public void RendererGesturesSortCollapseSwipeDragRefreshAndColor()
    {
        var items = Produce.Basket();
        var grid = Basket(items);
        grid.TapInHeader(grid.Columns["Count"]);
        grid.TapInHeader(grid.Columns["Count"]);
        // Two header taps sort Count ascending and then descending: 30, 20, 10, 5.
        Assert.Equal(new[] { "Carrot", "Banana", "Apple", "Daikon" }, Names(grid));
        grid.ClearSorting();
        grid.GroupBy("Kind");
        grid.TapInGroupRow(0);
        Assert.Equal(new[] { "[Fruit]", "[Vegetable]", "Carrot", "Daikon" }, Names(grid));
        grid.ClearGrouping();
        object swiped = null;
        var swipe = new DevExpress.Maui.DataGrid.SwipeItem { Caption = "Удалить" };
        swipe.Tap += (s, e) => swiped = e.Item;
        grid.EndSwipeItems.Add(swipe);
        // Executing the swipe item for row 1 passes Banana to its Tap handler. With a command set,
        // CanExecute receives the row's item, which is a Produce.
        swipe.ExecuteDelegate(1);
        Assert.Same(items[1], swiped);
        Assert.True(swipe.CanExecuteDelegate(1));
        swipe.Command = new Command(_ => { }, item => item is Produce);
        Assert.True(swipe.CanExecuteDelegate(1));
        grid.AllowDragDropRows = true;
        Assert.True(grid.CanDragRow(0));
        // Apple moves from the start to the end of the source list.
        grid.Drop(0, 3);
        Assert.Equal(new[] { "Banana", "Carrot", "Daikon", "Apple" }, items.Select(i => i.Name));
        grid.GroupBy("Kind");
        grid.ExpandGroupRow(grid.GetRowHandleByVisibleIndex(0));
        grid.AllowDragDropSortedRows = true;
        // With sorted-row dragging allowed, Banana moves out of the Fruit group into the Vegetable
        // group, after Carrot.
        grid.Drop(1, 4);
        Assert.Equal(new[] { "[Fruit]", "Apple", "[Vegetable]", "Carrot", "Banana", "Daikon" }, Names(grid));
        grid.ClearGrouping();
        var refreshed = 0;
        grid.IsPullToRefreshEnabled = true;
        grid.PullToRefreshCommand = new Command(() => refreshed++);
        grid.LoadMoreCommand = new Command(() => refreshed += 10);
        grid.StartPullToRefresh();
        grid.StartLoadMore();
        // Pull-to-refresh adds 1 and load-more adds 10, and IsRefreshing stays true after the
        // refresh starts.
        Assert.Equal((11, true), (refreshed, grid.IsRefreshing));
        grid.CustomCellAppearance += (s, e) => { if (((Produce)e.Item).Organic) e.BackgroundColor = Colors.Green; };
        // Apple is organic, so its cell gets the green background.
        Assert.Equal(Colors.Green, grid.RaiseCustomCellAppearance(grid.FindRowHandle(items.First(i => i.Organic)), grid.Columns["Name"]).BackgroundColor);
        // A renderer's view: an update asked for while a pass runs gets a pass of its own.
        var view = System.Reflection.DispatchProxy.Create<DevExpress.Maui.DataGrid.Internal.IGridView, RendererView>();
        var calls = ((RendererView)(object)view).Calls;
        ((RendererView)(object)view).OnCall = name => { if (name == "UpdateRows") grid.GridView.UpdateAppearance(); };
        // The hook asks for UpdateAppearance from inside the UpdateRows call the view receives.
        grid.SetGridView(view);
        var loop = (PhoneHost.MainLoop)grid.Dispatcher;
        // The MainLoop is the dispatcher Grids installed. Running it until idle delivers the calls
        // from attaching the view, which are then cleared.
        loop.RunUntilIdle(TimeSpan.FromSeconds(1));
        calls.Clear();
        grid.GridView.UpdateRows();
        loop.RunUntilIdle(TimeSpan.FromSeconds(1));
        Assert.Equal(new[] { "UpdateRows", "UpdateAppearance" }, calls);
    }
}
