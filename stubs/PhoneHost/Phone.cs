// The phone-host stand-in: starts the app from MauiProgram as a phone would, creates its window
// and lets a person (or a test) see the screen and touch it through one command a line.
using System.Collections;
using System.Reflection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Extensions.DependencyInjection;

namespace PhoneHost;

public sealed class Phone
{
    readonly TextWriter output;
    readonly Queue<string> answers = new();
    MauiContext context;

    public Phone(string dataFolder, TextWriter output)
    {
        this.output = output;
        Directory.CreateDirectory(dataFolder);
        Loop = new MainLoop(e => Print("exception: " + (e is TargetInvocationException t ? t.InnerException : e)));
        DispatcherProvider.SetCurrent(Loop);
        Essentials.Install(dataFolder, Print);
    }

    public MainLoop Loop { get; }
    public MauiApp App { get; private set; }
    public Window Window { get; private set; }

    /// <summary>The page on top: the last modal page, else the navigation page's current page.</summary>
    public Page Top => Window.Navigation.ModalStack.LastOrDefault() is Page modal ? Current(modal) : Current(Window.Page);

    static Page Current(Page page) => page is NavigationPage navigation ? navigation.CurrentPage : page;

    void Print(string line) => output.WriteLine(line);

    public void Start() => Do(() =>
    {
        App = AllaNix.MauiProgram.CreateMauiApp();
        foreach (var service in App.Services.GetServices<IMauiInitializeService>())
            service.Initialize(App.Services);
        context = new MauiContext(new HostServices(App.Services, Alert, ActionSheet));
        var application = (IApplication)App.Services.GetRequiredService<IApplication>();
        Window = (Window)application.CreateWindow(new ActivationState(context));
        Attach(Window);
        ((IWindow)Window).Created();
        ((IWindow)Window).Activated();
        // As a platform does once the window has its handler: alerts go to the keyed services.
        var alerts = typeof(Window).GetProperty("AlertManager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Window);
        alerts.GetType().GetMethod("Subscribe").Invoke(alerts, null);
    });

    /// <summary>Runs one command, then queued UI work until the app is idle.</summary>
    public void Execute(string line)
    {
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        string Arg(int i) => words.Length > i ? words[i] : string.Empty;
        string Rest() => line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries).Skip(2).FirstOrDefault() ?? string.Empty;
        switch (words[0])
        {
            case "screen": Do(() => Screen.Print(Top, output)); break;
            case "type": Do(() => Find<BindableObject>(Arg(1)).GetType().GetProperty("Text").SetValue(Find<BindableObject>(Arg(1)), Rest())); break;
            case "enter": Do(() => Find<BindableObject>(Arg(1)).GetType().GetMethod("SendCompleted", Type.EmptyTypes).Invoke(Find<BindableObject>(Arg(1)), null)); break;
            case "tap": Do(() => Tap(Find<BindableObject>(string.Join(' ', words.Skip(1))))); break;
            case "pick": Do(() => Pick(Find<Picker>(Arg(1)), Rest())); break;
            case "tile": Do(() => Tap(Screen.Tiles(Find<ItemsView>(Arg(1))).ElementAt(int.Parse(Arg(2))).OfType<Button>().First())); break;
            case "outside": Do(() => Find<BindableObject>(Arg(1)).GetType().GetMethod("TapOutside").Invoke(Find<BindableObject>(Arg(1)), null)); break;
            case "scan": Do(() => Scan(string.Join(' ', words.Skip(1)))); break;
            case "answer": answers.Enqueue(string.Join(' ', words.Skip(1))); break;
            case "back": Do(Back); break;
            default: Print($"unknown command: {words[0]}"); break;
        }
    }

    void Do(Action action)
    {
        Loop.Run(action);
        Attach(Window);
        for (var i = 0; i < 20 && !Loop.RunUntilIdle(TimeSpan.FromSeconds(30)); i++)
            Print("(the app is still busy)");
        Attach(Window);
    }

    /// <summary>The window and each content page on it get a handler (a navigation page gets none:
    /// with one, MAUI would wait for a platform stack that the host does not have).</summary>
    void Attach(Window window)
    {
        if (window == null)
            return;
        if (window.Handler == null)
            SetHandler(window, new HostWindowHandler());
        var pages = window.Navigation.ModalStack.Prepend(window.Page)
            .SelectMany(p => p is NavigationPage n ? n.Navigation.NavigationStack : new[] { p });
        foreach (var page in pages.Where(p => p != null && p.Handler == null).ToList())
            SetHandler(page, new HostViewHandler());
    }

    void SetHandler(Element element, IElementHandler handler)
    {
        handler.SetMauiContext(context);
        element.Handler = handler;
    }

    T Find<T>(string name) where T : class
    {
        var found = Top.FindByName(name) ?? (object)Screen.Views(Top).FirstOrDefault(v => Screen.TextOf(v) == name)
            ?? Top.ToolbarItems.FirstOrDefault(t => t.Text == name);
        return found as T ?? throw new ArgumentException($"nothing named {name} on the screen");
    }

    static void Tap(BindableObject target)
    {
        if (target is Button button) button.SendClicked();
        else if (target is MenuItem item) ((IMenuItemController)item).Activate();
        else throw new ArgumentException("not a button");
    }

    static void Pick(Picker picker, string text)
    {
        var index = picker.Items.IndexOf(text);
        if (index < 0) throw new ArgumentException($"no item {text}");
        picker.SelectedIndex = index;
    }

    void Scan(string code)
    {
        var camera = Screen.Views(Top).OfType<ZXing.Net.Maui.Controls.CameraBarcodeReaderView>().FirstOrDefault()
            ?? throw new ArgumentException("no camera on the screen");
        if (!camera.ShowCode(code))
            Print("(the camera is not detecting)");
    }

    void Back()
    {
        if (Window.Navigation.ModalStack.Count > 0) Window.Navigation.PopModalAsync();
        else if (Window.Page is NavigationPage n && n.Navigation.NavigationStack.Count > 1) n.PopAsync();
    }

    /// <summary>The queued answer when it names one of the buttons, else the fallback.</summary>
    string Answer(string fallback, params string[] buttons) =>
        answers.Count > 0 && buttons.Contains(answers.Peek()) ? answers.Dequeue() : fallback;

    /// <summary>
    /// Unlike a phone's alert, which waits for a tap, this answers at once. A queued answer counts
    /// only if it names Accept or Cancel; otherwise Accept is taken, so with nothing queued the
    /// result is true, and it is always true when there is no Cancel button.
    /// </summary>
    Task<bool> Alert(Page page, AlertArguments args)
    {
        var result = Answer(args.Accept, args.Accept, args.Cancel) != args.Cancel || args.Cancel == null;
        Print($"alert \"{args.Title}\": {args.Message} [{string.Join(" | ", new[] { args.Accept, args.Cancel }.Where(b => b != null))}] -> {(result ? args.Accept ?? args.Cancel : args.Cancel)}");
        args.SetResult(result);
        return Task.FromResult(result);
    }

    /// <summary>
    /// Like Alert, this returns at once instead of waiting for a tap. The queued answer counts only
    /// if it names one of the buttons, Cancel or Destruction; otherwise the result is Cancel.
    /// </summary>
    Task<string> ActionSheet(Page page, ActionSheetArguments args)
    {
        var answer = Answer(args.Cancel, args.Buttons.Append(args.Cancel).Append(args.Destruction).ToArray());
        Print($"sheet \"{args.Title}\": [{string.Join(" | ", args.Buttons.Append(args.Cancel).Where(b => b != null))}] -> {answer}");
        args.SetResult(answer);
        return Task.FromResult(answer);
    }
}
