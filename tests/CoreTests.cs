/*
 * Exercises DevExpress.Maui core helpers directly: summary calculators and display formats,
 * CollectionWrapper over several kinds of source, and property accessors. It also covers the weak
 * PropertyChanged manager, batched collection events, screen-size markup extensions, the string
 * localizer and UseDevExpress registration. Each test instance first installs the phone host's
 * Essentials into a new temp folder. Localizer.StringLoader is process-wide state, so the tests
 * that set it put the previous loader back.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using DevExpress.Maui;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Xaml;

namespace Tests;

/// <summary>Part 001's helpers, through its own classes.</summary>
public class CoreTests
{
    // ON and the display helpers read the phone's facts, which the phone host gives.
    public CoreTests() => PhoneHost.Essentials.Install(Directory.CreateTempSubdirectory("core").FullName, _ => { });

    [Fact]
    public void SummaryCalculatorsAndDisplayFormat()
    {
        var summary = new DataSummary("Price") { DisplayFormat = "N3" };
        object[] values = { 10, null, "20", 5.5m };
        // Drives one calculator through Begin, one ProcessValue per value, End and then
        // GetFinalResult. It reads the captured values variable at each call, so reassigning
        // values below changes what the Min and Max runs see.
        object Run(SummaryCalculator calculator)
        {
            calculator.Begin();
            foreach (var value in values) calculator.ProcessValue(null, value, summary);
            calculator.End();
            return calculator.GetFinalResult();
        }
        // The null is skipped and the string "20" counts as a number: 10 + 20 + 5.5 = 35.5. Count
        // gives 3 as a long, and Average is 35.5 / 3.
        Assert.Equal(35.5m, Run(new SummaryCalculatorSum()));
        Assert.Equal(3L, Run(new SummaryCalculatorCount()));
        Assert.Equal(35.5m / 3, Run(new SummaryCalculatorAverage()));
        values = new object[] { 7, null, 3, 9 };
        // Min and Max keep the values' own int type and again pass over the null.
        Assert.Equal(3, Run(new SummaryCalculatorMin()));
        Assert.Equal(9, Run(new SummaryCalculatorMax()));
        Assert.Equal("35.500", FormatStringConverter.GetFormattedValue(summary.DisplayFormat, 35.5m, System.Globalization.CultureInfo.InvariantCulture));
    }

    [Fact]
    public void CollectionWrapperReportsChangesOfEachKindOfSource()
    {
        var wrapper = new CollectionWrapper();
        var actions = new List<NotifyCollectionChangedAction>();
        wrapper.CollectionChanged += (s, e) => actions.Add(e.Action);
        var observable = new ObservableCollection<string> { "a" };
        // Each assignment of Collection reports a Reset. Changes on an ObservableCollection or a
        // BindingList are then passed on as Add, Remove or Replace.
        wrapper.Collection = observable;
        observable.Add("b");
        observable.RemoveAt(0);
        var binding = new BindingList<string>();
        wrapper.Collection = binding;
        binding.Add("c");
        binding.Add("d");
        NotifyCollectionChangedEventArgs replaced = null;
        wrapper.CollectionChanged += (s, e) => replaced = e;
        // Setting a BindingList item arrives as one Replace carrying index 1 and the new item "e".
        binding[1] = "e";
        Assert.Equal((NotifyCollectionChangedAction.Replace, 1, "e"), (replaced.Action, replaced.NewStartingIndex, replaced.NewItems[0]));
        // A plain List raises no change events, so its only entry is the Reset from the
        // assignment, making eight in all.
        wrapper.Collection = new List<int> { 1, 2 };
        Assert.Equal(new[] { NotifyCollectionChangedAction.Reset, NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Remove,
            NotifyCollectionChangedAction.Reset, NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Add,
            NotifyCollectionChangedAction.Replace, NotifyCollectionChangedAction.Reset }, actions);
        Assert.Equal((2, 2, typeof(int)), (wrapper.Count, wrapper[1], wrapper.ItemType));
        // Once another source is assigned, the old ObservableCollection is no longer listened to,
        // so the count stays at eight.
        observable.Add("not watched any more");
        Assert.Equal(8, actions.Count);
        wrapper.Collection = Sequence();
        // A plain iterator is read as a list of two. Index 1 gives 2, and an index past the end
        // gives null rather than throwing; a filter that yields nothing likewise gives null at
        // index 0.
        Assert.Equal((2, 2, null), (wrapper.Count, wrapper[1], wrapper[2]));
        wrapper.Collection = Sequence().Where(x => x > 2);
        Assert.Null(wrapper[0]);
    }

    static IEnumerable<int> Sequence()
    {
        yield return 1;
        yield return 2;
    }

    public class Customer { public string Name { get; set; } }
    public class Order { public int Id { get; set; } public Customer Customer { get; set; } public string Note; }
    public class Holder { public Holder(IEnumerable<int> items) => Items = items; public IEnumerable<int> Items { get; } }

    [Fact]
    public void PropertyAccessorsReadPlainNestedAndFieldPaths()
    {
        var order = new Order { Id = 7, Customer = new Customer { Name = "Анна" }, Note = "срочно" };
        // Create takes a dot-separated path to a property, a nested property or a public field. A
        // null link in the path reads as null, and a path naming no member makes Create return
        // null.
        Assert.Equal(7, PropertyAccessor.Create(typeof(Order), "Id", null).GetValue(order));
        Assert.Equal("Анна", PropertyAccessor.Create(typeof(Order), "Customer.Name", null).GetValue(order));
        Assert.Equal("срочно", PropertyAccessor.Create(typeof(Order), "Note", null).GetValue(order));
        Assert.Null(PropertyAccessor.Create(typeof(Order), "Customer.Name", null).GetValue(new Order()));
        Assert.Null(PropertyAccessor.Create(typeof(Order), "Customer.Phone", null));
        // CreateInstance hands its argument to Holder's constructor, and Items keeps the
        // argument's own runtime type, List<int> or int[].
        Assert.IsType<List<int>>(((Holder)ReflectionUtils.CreateInstance(typeof(Holder), new List<int>())).Items);
        Assert.IsType<int[]>(((Holder)ReflectionUtils.CreateInstance(typeof(Holder), new int[0])).Items);
    }

    sealed class Listener : IWeakEventListener
    {
        public int Count;
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e) { Count++; return true; }
    }

    sealed class Source : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void Raise() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("X"));
    }

    /// <summary>
    /// NoInlining keeps the listener local inside this frame. Once the method returns, nothing in
    /// the test method holds the listener, and the collector can reclaim it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static WeakReference AddCollectableListener(Source source)
    {
        var listener = new Listener();
        PropertyChangedEventManager.AddListener(source, listener, null);
        return new WeakReference(listener);
    }

    [Fact]
    public void WeakEventManagersDeliverAndLetCollectedListenersGo()
    {
        var source = new Source();
        var kept = new Listener();
        PropertyChangedEventManager.AddListener(source, kept, null);
        var collectable = AddCollectableListener(source);
        // The first raise reaches both listeners. After the collection, the second raise reaches
        // only the kept one, making two calls for it, and the collectable one is dead because the
        // manager held it only weakly.
        source.Raise();
        GC.Collect();
        GC.WaitForPendingFinalizers();
        source.Raise();
        Assert.Equal(2, kept.Count);
        Assert.False(collectable.IsAlive);
        PropertyChangedEventManager.RemoveListener(source, kept, null);
        source.Raise();
        Assert.Equal(2, kept.Count);
        // AddListener with a non-null property name throws here; only the null name is supported.
        Assert.Throws<NotImplementedException>(() => PropertyChangedEventManager.AddListener(source, kept, "X"));
    }

    sealed class Batch : DXObservableCollection<int>
    {
        public void Add(IEnumerable<int> items) => AddRange(items);
        public void Remove(int index, int count) => RemoveRange(index, count);
    }

    [Fact]
    public void ObservableCollectionRaisesOneEventForABatch()
    {
        var collection = new Batch();
        var events = new List<NotifyCollectionChangedEventArgs>();
        collection.CollectionChanged += (s, e) => events.Add(e);
        collection.Add(new[] { 1, 2, 3 });
        collection.Remove(0, 2);
        collection.Add(Array.Empty<int>());
        // Three added items give one Add event and removing two gives one Remove event. The empty
        // range raises none, and 3 is the only item left.
        Assert.Equal(2, events.Count);
        Assert.Equal((NotifyCollectionChangedAction.Add, 3), (events[0].Action, events[0].NewItems.Count));
        Assert.Equal((NotifyCollectionChangedAction.Remove, 2), (events[1].Action, events[1].OldItems.Count));
        Assert.Equal(new[] { 3 }, collection);
    }

    /// <summary>
    /// Returns itself for any requested service, so a markup extension finds a Label as target
    /// object and FontSize as target property. That is why the text values come back converted to
    /// double.
    /// </summary>
    sealed class Target : IServiceProvider, IProvideValueTarget
    {
        public object TargetObject { get; } = new Label();
        public object TargetProperty => Label.FontSizeProperty;
        public object GetService(Type serviceType) => this;
    }

    sealed class ScreenWidth : OnScreenSizeExtensionBase
    {
        public override double ExtraLargeThreshold { get; set; } = 800;
        public override double LargeThreshold { get; set; } = 600;
        public override double MediumThreshold { get; set; } = 400;
        public override double SmallThreshold { get; set; } = 300;
        protected override double GetCurrentScreenSize() => DisplayHelper.CurrentScreenWidth;
    }

    [Fact]
    public void SizeExtensionsPickTheValueForThePhonesScreen()
    {
        // The host's phone: 1080 x 2340 pixels at density 2.625, that is 411 x 891.
        var display = new OnDisplaySizeExtension { Small = "12", Medium = "14", Large = "16" };
        Assert.Equal(14.0, display.ProvideValue(new Target()));
        // Width 411 lies between the medium threshold 400 and the large threshold 600, and the
        // Medium value "20" is returned as 20.0.
        Assert.Equal(20.0, new ScreenWidth { Small = "10", Medium = "20", Large = "30" }.ProvideValue(new Target()));
    }

    enum Strings { Ok, Cancel }

    sealed class Texts : ViewLocalizerBase<Strings>
    {
        static Texts()
        {
            AddString(Strings.Ok, "OK");
            AddString(Strings.Cancel, "Cancel");
        }
    }

    sealed class Russian : Localizer.IStringLoader
    {
        public bool TryGetString(string key, out string value)
        {
            // Only the key "Strings.Ok", the enum type name and member joined by a dot, gets a
            // translation; any other key reports not found.
            value = key == "Strings.Ok" ? "Хорошо" : null;
            return value != null;
        }
    }

    [Fact]
    public void LocalizerUsesTheLoaderAndFallsBackToBuiltInStrings()
    {
        var previous = Localizer.StringLoader;
        try
        {
            Localizer.StringLoader = new Russian();
            Assert.Equal("Хорошо", ((IMarkupExtension<string>)new Texts { Id = Strings.Ok }).ProvideValue(null));
            // Cancel is unknown to the loader, so the built-in text registered in the static
            // constructor is used. With no loader at all, Ok also falls back to its built-in "OK".
            Assert.Equal("Cancel", ((IMarkupExtension<string>)new Texts { Id = Strings.Cancel }).ProvideValue(null));
            Localizer.StringLoader = null;
            Assert.Equal("OK", ((IMarkupExtension<string>)new Texts { Id = Strings.Ok }).ProvideValue(null));
        }
        finally { Localizer.StringLoader = previous; }
    }

    [Fact]
    public void UseDevExpressRegistersItsInitializerOnce()
    {
        var previous = Localizer.StringLoader;
        var builder = MauiApp.CreateBuilder();
        // Calling UseDevExpress twice still registers one Initializer service. The useLocalization
        // flag installs a ResourceStringLoader as the process-wide loader.
        builder.UseDevExpress().UseDevExpress(useLocalization: true);
        Assert.Single(builder.Services, d => d.ServiceType == typeof(IMauiInitializeService) && d.ImplementationType?.Name == "Initializer");
        Assert.IsType<ResourceStringLoader>(Localizer.StringLoader);
        // The loader is process-wide: other tests' grids run without an app's resources.
        Localizer.StringLoader = previous;
    }
}
