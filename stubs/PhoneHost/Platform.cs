// The phone-host stand-in's platform part: what a phone gives a MAUI app and plain net10.0 lacks.
// One main thread runs all UI work; Essentials get stand-ins; windows and pages get handlers whose
// platform view is a plain object, with a MauiContext from the app's services.
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;

namespace PhoneHost;

/// <summary>The host's main thread: a queue of UI work and the count of running async handlers.</summary>
public sealed class MainLoop : SynchronizationContext, IDispatcherProvider, IDispatcher
{
    readonly BlockingCollection<Action> queue = new();
    readonly Action<Exception> onError;
    int running;

    public MainLoop(Action<Exception> onError)
    {
        this.onError = onError;
        ThreadId = Environment.CurrentManagedThreadId;
    }

    public int ThreadId { get; }
    public bool IsDispatchRequired => Environment.CurrentManagedThreadId != ThreadId;

    public IDispatcher GetForCurrentThread() => this;
    public bool Dispatch(Action action) { queue.Add(action); return true; }
    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }
    public IDispatcherTimer CreateTimer() => new Timer(this);

    public override void Post(SendOrPostCallback d, object state) => Dispatch(() => d(state));
    public override void Send(SendOrPostCallback d, object state)
    {
        if (!IsDispatchRequired) { d(state); return; }
        using var done = new ManualResetEventSlim();
        Dispatch(() => { try { d(state); } finally { done.Set(); } });
        done.Wait();
    }
    public override void OperationStarted() => Interlocked.Increment(ref running);
    public override void OperationCompleted() => Interlocked.Decrement(ref running);
    public override SynchronizationContext CreateCopy() => this;

    /// <summary>Runs queued work until nothing is queued and no async handler is still running.</summary>
    public bool RunUntilIdle(TimeSpan limit)
    {
        var previous = Current;
        SetSynchronizationContext(this);
        try
        {
            var end = DateTime.UtcNow + limit;
            while (true)
            {
                var wait = Volatile.Read(ref running) == 0 ? TimeSpan.FromMilliseconds(30) : end - DateTime.UtcNow;
                if (wait <= TimeSpan.Zero || !queue.TryTake(out var action, wait))
                    return Volatile.Read(ref running) == 0;
                Run(action);
            }
        }
        finally { SetSynchronizationContext(previous); }
    }

    public void Run(Action action)
    {
        var previous = Current;
        SetSynchronizationContext(this);
        try { action(); }
        catch (Exception e) { onError(e); }
        finally { SetSynchronizationContext(previous); }
    }

    sealed class Timer : IDispatcherTimer
    {
        readonly MainLoop loop;
        System.Threading.Timer timer;
        public Timer(MainLoop loop) => this.loop = loop;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => timer != null;
        public event EventHandler Tick;
        public void Start()
        {
            Stop();
            timer = new System.Threading.Timer(_ => loop.Dispatch(() =>
            {
                if (!IsRepeating) Stop();
                Tick?.Invoke(this, EventArgs.Empty);
            }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }
        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}

/// <summary>Handlers with a plain object as platform view, so that pages and windows have a MauiContext.</summary>
public sealed class HostViewHandler : ViewHandler<IView, object>
{
    public HostViewHandler() : base(ViewMapper) { }
    protected override object CreatePlatformView() => new();
}

public sealed class HostWindowHandler : ElementHandler<IWindow, object>
{
    public HostWindowHandler() : base(ElementMapper) { }
    protected override object CreatePlatformElement() => new();
}

/// <summary>The app's services, with the phone's alert and action-sheet services beside them.</summary>
public sealed class HostServices : IServiceProvider, IKeyedServiceProvider
{
    readonly IServiceProvider app;
    readonly Dictionary<object, object> keyed;

    public HostServices(IServiceProvider app, Func<Page, AlertArguments, Task<bool>> alert, Func<Page, ActionSheetArguments, Task<string>> sheet)
    {
        this.app = app;
        keyed = new() { ["Microsoft.Maui.Controls.DisplayAlert"] = alert, ["Microsoft.Maui.Controls.DisplayActionSheet"] = sheet };
    }

    public object GetService(Type serviceType) => app.GetService(serviceType);

    public object GetKeyedService(Type serviceType, object serviceKey) =>
        serviceKey != null && keyed.TryGetValue(serviceKey, out var service) && serviceType.IsInstanceOfType(service)
            ? service
            : (app as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

    public object GetRequiredKeyedService(Type serviceType, object serviceKey) =>
        GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service {serviceType} under {serviceKey}.");
}

/// <summary>Essentials stand-ins: an Android phone with its screen, preferences in a file, vibrations printed.</summary>
public static class Essentials
{
    public static void Install(string dataFolder, Action<string> print)
    {
        Set(typeof(Preferences), "SetDefault", new FilePreferences(Path.Combine(dataFolder, "preferences.json")));
        Set(typeof(FileSystem), "SetCurrent", new HostFileSystem(dataFolder));
        Set(typeof(Vibration), "SetDefault", new PrintedVibration(print));
        Set(typeof(DeviceInfo), "SetCurrent", new AndroidPhone());
        Set(typeof(DeviceDisplay), "SetCurrent", new PhoneScreen());
    }

    static void Set(Type type, string method, object value) =>
        type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, new[] { value });

    sealed class FilePreferences : IPreferences
    {
        readonly string path;
        readonly Dictionary<string, string> values;

        public FilePreferences(string path)
        {
            this.path = path;
            values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new();
        }

        static string Key(string key, string sharedName) => string.IsNullOrEmpty(sharedName) ? key : sharedName + "/" + key;
        public bool ContainsKey(string key, string sharedName = null) => values.ContainsKey(Key(key, sharedName));
        public void Remove(string key, string sharedName = null) { values.Remove(Key(key, sharedName)); Save(); }
        /// <summary>
        /// This empties every key whatever sharedName is given, unlike MAUI's Preferences.Clear,
        /// which clears only the named shared container.
        /// </summary>
        public void Clear(string sharedName = null) { values.Clear(); Save(); }
        public void Set<T>(string key, T value, string sharedName = null)
        {
            values[Key(key, sharedName)] = Convert.ToString(value, CultureInfo.InvariantCulture);
            Save();
        }
        public T Get<T>(string key, T defaultValue, string sharedName = null) =>
            values.TryGetValue(Key(key, sharedName), out var text) ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture) : defaultValue;
        void Save() => File.WriteAllText(path, JsonSerializer.Serialize(values));
    }

    sealed class HostFileSystem : IFileSystem
    {
        public HostFileSystem(string dataFolder)
        {
            AppDataDirectory = Directory.CreateDirectory(Path.Combine(dataFolder, "files")).FullName;
            CacheDirectory = Directory.CreateDirectory(Path.Combine(dataFolder, "cache")).FullName;
        }
        public string CacheDirectory { get; }
        public string AppDataDirectory { get; }
        /// <summary>
        /// Package files are read from the program's output folder, not from the app package's
        /// bundled assets as on a device.
        /// </summary>
        public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
    }

    sealed class PrintedVibration : IVibration
    {
        readonly Action<string> print;
        public PrintedVibration(Action<string> print) => this.print = print;
        /// <summary>
        /// Always reports support, whatever the hardware, where MAUI's Vibration reports whether
        /// the device can vibrate.
        /// </summary>
        public bool IsSupported => true;
        public void Vibrate() => Vibrate(TimeSpan.FromMilliseconds(500));
        public void Vibrate(TimeSpan duration) => print($"vibrate {duration.TotalMilliseconds} ms");
        /// <summary>
        /// Does nothing here, where on a device Vibration.Cancel stops a vibration in progress.
        /// </summary>
        public void Cancel() { }
    }

    sealed class AndroidPhone : IDeviceInfo
    {
        public string Model => "Phone host";
        public string Manufacturer => "Phone host";
        public string Name => "phone-host";
        public string VersionString => "14";
        public Version Version => new(14, 0);
        public DevicePlatform Platform => DevicePlatform.Android;
        public DeviceIdiom Idiom => DeviceIdiom.Phone;
        public DeviceType DeviceType => DeviceType.Physical;
    }

    sealed class PhoneScreen : IDeviceDisplay
    {
        public bool KeepScreenOn { get; set; }
        /// <summary>
        /// A fixed portrait screen. MAUI reports the real display's size, density and rotation.
        /// </summary>
        public DisplayInfo MainDisplayInfo => new(1080, 2340, 2.625, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
        /// <summary>
        /// Subscriptions are dropped, so this event never fires, unlike MAUI, which raises it when
        /// the display info changes, for example on rotation.
        /// </summary>
        public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged { add { } remove { } }
    }
}
