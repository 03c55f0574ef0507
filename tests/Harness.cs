// Test helpers: the back-office server stand-in as a process on a free loopback port, and the app
// started in the phone host as a person starts it, driven by the host's own commands.
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using AllaNix;
using PhoneHost;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

public sealed class BackOffice : IDisposable
{
    readonly Process process;
    readonly List<string> lines = new();

    public BackOffice(string data = null)
    {
        Address = FreeAddress();
        var configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;
        var dll = Path.Combine(Root, "stubs", "BackOffice", "bin", configuration, "net10.0", "BackOffice.dll");
        process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://{Address}" + (data == null ? "" : $" --data \"{data}\"")) { RedirectStandardOutput = true, RedirectStandardError = true });
        process.ErrorDataReceived += (_, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
        process.OutputDataReceived += (_, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        using var client = new HttpClient();
        for (var i = 0; i < 100; i++)
        {
            try { if (client.GetAsync($"http://{Address}/api/checksettings").Result.IsSuccessStatusCode) return; }
            catch (AggregateException) { }
            Thread.Sleep(100);
        }
        throw new TimeoutException("the back-office stand-in did not start: " + Output);
    }

    public static string Root { get; } = FindRoot();

    /// <summary>A loopback address with a port nobody listens on.</summary>
    public static string FreeAddress()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var address = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return address;
    }
    public string Address { get; }

    public string Output
    {
        get { Thread.Sleep(200); lock (lines) return string.Join("\n", lines); }
    }

    static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "AllaNix.sln")))
            dir = dir.Parent;
        return dir.FullName;
    }

    public void Dispose()
    {
        process.Kill(true);
        process.Dispose();
    }
}

/// <summary>A back office that finds every card (prepaid 1000) and refuses every charge.</summary>
public sealed class RefusingBackOffice : IDisposable
{
    readonly HttpListener listener = new();

    public RefusingBackOffice()
    {
        Address = BackOffice.FreeAddress();
        listener.Prefixes.Add($"http://{Address}/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                var found = context.Request.HttpMethod == "GET";
                context.Response.StatusCode = found ? 200 : 500;
                if (found)
                    await context.Response.OutputStream.WriteAsync("""{ "ID": 1, "BalancePrePayment": 1000 }"""u8.ToArray());
                context.Response.Close();
            }
        });
    }

    public string Address { get; }

    public void Dispose() => listener.Close();
}

/// <summary>The app in the phone host with a data folder of its own; Run gives what the host printed.</summary>
public sealed class Device
{
    readonly StringWriter output = new();

    public Device(string data = null)
    {
        Data = data ?? Directory.CreateTempSubdirectory("allanix-phone").FullName;
        // A new process on a phone: nobody is signed in and no venue is chosen yet.
        Settings.CurrentUser = new();
        Settings.CurrentObject = new();
        Phone = new Phone(Data, output);
        Phone.Start();
    }

    public string Data { get; }
    public Phone Phone { get; }

    public string Run(params string[] commands)
    {
        var start = output.GetStringBuilder().Length;
        foreach (var command in commands)
            Phone.Execute(command);
        return output.ToString().Substring(start);
    }

    public string Screen => Run("screen");

    /// <summary>A device set up against the server: address, venue, location saved, then signed in.</summary>
    public static Device SignedIn(BackOffice server, string password = "1111", string location = "Зал", string venue = "Клуб на Лесной")
    {
        var device = new Device();
        device.Run($"type tbIP {server.Address}", "tap BtnTestConnect", $"pick pickerObjectSettings {venue}",
            $"pick pickerLocationSettings {location}", "tap ButtonSaveSettings", $"type tbPassword {password}", "tap btnApplyPassword");
        return device;
    }
}
