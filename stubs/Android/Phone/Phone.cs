// The stand-in phone (not a real Android device or emulator): starts the app's process, runs its
// UI thread, and takes the commands of DESIGN.md ("screen", "tap", "back", ...), returning what it
// prints. The console (stubs/Device) and the tests drive it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Phone;

// A phone-side failure (unknown command, no such view, ...), as opposed to the app crashing.
public sealed class PhoneException : Exception
{
    public PhoneException(string message)
        : base(message)
    {
    }
}

public sealed partial class Phone : IDisposable
{
    static readonly string[] eea =
    {
        "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IS", "IE", "IT", "LV", "LI",
        "LT", "LU", "MT", "NL", "NO", "PL", "PT", "RO", "SK", "SI", "ES", "SE"
    };

    readonly string appPath;
    // What the phone changes in this .NET process, put back when it is switched off.
    readonly (CultureInfo, CultureInfo, CultureInfo, CultureInfo, Java.Util.Locale) before =
        (CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture, CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, Java.Util.Locale.Default);
    readonly StringBuilder output = new StringBuilder();
    readonly List<string> shown = new List<string>();
    readonly HashSet<string> granted = new HashSet<string>();
    (double Lat, double Lng)? position;

    Phone(string dataDir, string appPath)
    {
        DataDir = Path.GetFullPath(dataDir);
        this.appPath = appPath;
        Directory.CreateDirectory(DataDir);
    }

    // The phone that is switched on; hosts of the stand-in reach it here.
    internal static Phone Current { get; private set; }

    public string DataDir { get; }

    internal AppPackage Package { get; private set; }

    internal UiThread Ui { get; private set; }

    internal bool ProcessRunning => Ui != null;

    // How long `wait` lets the app settle.
    public TimeSpan WaitTimeout { get; set; } = TimeSpan.FromSeconds(20);

    // Switches a phone on: the app is installed (found beside this assembly unless given), its
    // process is not running yet. Only one phone can be on at a time.
    public static Phone Start(string dataDir, string locale = "en-GB", string appAssemblyPath = null)
    {
        if (Current != null)
        {
            throw new InvalidOperationException("A phone is already on; quit it first.");
        }
        var parts = (locale ?? "en-GB").Split('-', '_');
        var phone = new Phone(dataDir, appAssemblyPath ?? AppPackage.Find(AppContext.BaseDirectory));
        var culture = new CultureInfo(string.Join("-", parts));
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentUICulture = culture;
        var country = parts.Length > 1 ? parts[1].ToUpperInvariant() : "";
        Java.Util.Locale.Default = new Java.Util.Locale(parts[0].ToLowerInvariant(), country);
        ConsentLibrary.ConsentInformation.InEeaOrUnknown = eea.Contains(country);
        Android.Net.ConnectivityManager.NetworkOn = Android.Locations.LocationManager.LocationEnabled = true;
        var permissions = Path.Combine(phone.DataDir, "permissions.txt");
        if (File.Exists(permissions))
        {
            phone.granted.UnionWith(File.ReadAllLines(permissions).Where(x => x.Length > 0));
        }
        lock (Context.GrantedPermissions)
        {
            Context.GrantedPermissions.Clear();
            Context.GrantedPermissions.UnionWith(phone.granted);
        }
        Xamarin.Essentials.Geolocation.LocationProvider = (request, token) =>
            Task.FromResult(phone.position is var (lat, lng) ? new Xamarin.Essentials.Location(lat, lng) : null);
        phone.LoadHomeScreen();
        Background.Touch();
        Current = phone;
        return phone;
    }

    // Runs one command line and returns what the phone prints for it.
    public string Execute(string commandLine)
    {
        output.Clear();
        var previous = SynchronizationContext.Current;
        // Type names the app resolves (e.g. Newtonsoft's $type) resolve in the app's process.
        var reflection = System.Runtime.Loader.AssemblyLoadContext.EnterContextualReflection(Package?.Assembly);
        try
        {
            if (Ui != null)
            {
                SynchronizationContext.SetSynchronizationContext(Ui);
            }
            Run(commandLine.Trim());
            Settle();
        }
        catch (PhoneException e)
        {
            output.AppendLine("error: " + e.Message);
        }
        catch (Exception e)
        {
            Crash(e);
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(previous);
            reflection.Dispose();
        }
        return output.ToString();
    }

    public string Screen() => Execute("screen");

    // A string resource of the installed app (e.g. the service address in its values).
    public string AppString(string name)
    {
        var package = Package ?? AppPackage.Load(appPath, 2.75f);
        return package.Resources.GetString(package.Id("string", name) ?? throw new PhoneException("the app has no string " + name));
    }

    // Runs a command for a test, failing on an error line.
    public string Do(string commandLine)
    {
        var text = Execute(commandLine);
        return text.StartsWith("error:", StringComparison.Ordinal) || text.Contains(" crashed: ") ? throw new PhoneException(commandLine + " -> " + text.Trim()) : text;
    }

    public string Launch() => Do("launch");

    public string Tap(string id, int n = 1) => Do("tap " + id + " " + n);

    public string Type(string id, string text) => Do("type " + id + " " + text);

    public string Wait() => Do("wait");

    public string Restart() => Do("restart");

    public void Dispose() => Quit();

    // Switches the phone off: the app's process ends, its data stays in the data folder.
    public void Quit()
    {
        if (Current != this)
        {
            return;
        }
        Execute("quit");
        Current = null;
        (CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture, CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, Java.Util.Locale.Default) = before;
    }

    void Run(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#", StringComparison.Ordinal))
        {
            return;
        }
        if (!Commands().TryGetValue(w[0], out var command))
        {
            throw new PhoneException("unknown command: " + w[0]);
        }
        if (w.Length <= command.Args)
        {
            throw new PhoneException("usage: " + w[0] + " " + command.Usage);
        }
        command.Run(w, line);
    }

    static string Rest(string line, int from) => string.Join(" ", line.Split(' ', from + 1, StringSplitOptions.RemoveEmptyEntries).Skip(from));

    static int Number(string word) => int.TryParse(word, out var n) && n > 0 ? n : throw new PhoneException("not a number: " + word);

    static double Coordinate(string word) =>
        double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : throw new PhoneException("not a coordinate: " + word);

    // The commands of DESIGN.md: words after the command, usage, what they do.
    Dictionary<string, (int Args, string Usage, Action<string[], string> Run)> Commands() => new Dictionary<string, (int, string, Action<string[], string>)>
    {
        ["screen"] = (0, "", (w, l) =>
        {
            Settle();
            output.Append(PrintScreen());
        }),
        ["tap"] = (1, "ID [N]", (w, l) => Tap(w[1], w.Length > 2 ? Number(w[2]) : null, false)),
        ["longtap"] = (1, "ID [N]", (w, l) => Tap(w[1], w.Length > 2 ? Number(w[2]) : null, true)),
        ["type"] = (1, "ID TEXT", (w, l) => TypeText(w[1], Rest(l, 2))),
        ["menu"] = (1, "ID", (w, l) => PickMenu(w[1])),
        ["button"] = (1, "positive|negative|neutral", (w, l) => PressButton(w[1])),
        ["swipe"] = (3, "LIST N left|right", (w, l) => Swipe(w[1], Number(w[2]), w[3])),
        ["drag"] = (3, "LIST FROM TO", (w, l) => Drag(w[1], Number(w[2]), Number(w[3]))),
        ["back"] = (0, "", (w, l) => PressBack()),
        ["up"] = (0, "", (w, l) => Up()),
        ["drawer"] = (0, "", (w, l) => OpenDrawer()),
        ["pick"] = (2, "ID VALUE", (w, l) => Pick(w[1], Rest(l, 2))),
        ["mapclick"] = (2, "LAT LNG", (w, l) => MapClick(Coordinate(w[1]), Coordinate(w[2]))),
        ["location"] = (1, "LAT LNG|off", (w, l) =>
        {
            position = w[1] == "off" ? null : (Coordinate(w[1]), Coordinate(w.Length > 2 ? w[2] : ""));
            output.AppendLine(position is var (lat, lng) ? FormattableString.Invariant($"location: {lat}, {lng}") : "location: none");
        }),
        ["network"] = (1, "on|off", (w, l) =>
        {
            Android.Net.ConnectivityManager.NetworkOn = w[1] == "on" || (w[1] == "off" ? false : throw new PhoneException("usage: network on|off"));
            output.AppendLine("network: " + w[1]);
        }),
        ["launch"] = (0, "", (w, l) => LaunchApp(null)),
        ["shortcut"] = (1, "ID", (w, l) => LaunchApp(w[1])),
        ["widget"] = (2, "add PROVIDER | tap WIDGETID ID [N] | remove WIDGETID", (w, l) => WidgetCommand(w)),
        ["widgets"] = (0, "", (w, l) => ShowWidgets()),
        ["wait"] = (0, "", (w, l) => WaitIdle()),
        ["sleep"] = (1, "SECONDS", (w, l) => Pump(TimeSpan.FromSeconds(Coordinate(w[1])))),
        ["restart"] = (0, "", (w, l) =>
        {
            EndProcess();
            LaunchApp(null);
        }),
        ["quit"] = (0, "", (w, l) => EndProcess())
    };

    Microsoft.AppCenter.Crashes.ErrorReport crashed;

    // The app's process: a fresh load of the app, its Application object and OnCreate.
    void StartProcess()
    {
        Ui = new UiThread();
        SynchronizationContext.SetSynchronizationContext(Ui);
        Package = AppPackage.Load(appPath, 2.75f);
        System.Runtime.Loader.AssemblyLoadContext.EnterContextualReflection(Package.Assembly);
        Context.InstalledPackageName = Package.Info.PackageName;
        Context.InstalledResources = Package.Resources;
        Context.InstalledAssets = new AssetManager();
        Context.InstalledPackageManager = new Android.Content.PM.PackageManager();
        Context.InstalledPackageManager.Packages[Package.Info.PackageName] = Package.Info;
        Context.SystemServices[Context.LocationService] = new Android.Locations.LocationManager();
        ResetProcessState();
        var type = Package.Assembly.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null);
        var application = type == null ? new Application()
            : (Application)Inflater.Invoke(() => Activator.CreateInstance(type, IntPtr.Zero, JniHandleOwnership.DoNotTransfer));
        Application.Context = application;
        // App Center reports the crash of the last run to the next one.
        Microsoft.AppCenter.Crashes.Crashes.LastSessionCrashReport = crashed;
        crashed = null;
        application.OnCreate();
    }

    // What a process holds in memory and loses when it ends (the stand-in's side of it).
    void ResetProcessState()
    {
        Android.Content.SharedPreferences.ForgetLoaded();
        AndroidX.AppCompat.App.AppCompatDelegate.DefaultNightMode = AndroidX.AppCompat.App.AppCompatDelegate.ModeNightFollowSystem;
        Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = null;
        Plugin.InAppBilling.CrossInAppBilling.Current = new Plugin.InAppBilling.InAppBillingImplementation();
        ConsentLibrary.ConsentForm.CloseForProcessEnd();
        Activities.Clear();
        backgroundTask.Clear();
        Dialogs.Clear();
        OpenPopup = null;
        lock (shown)
        {
            shown.Clear();
        }
    }

    // Ends the process as Android does for a backgrounded app: the top activity pauses and
    // stops, pending work runs, then everything in memory is dropped.
    void EndProcess()
    {
        if (!ProcessRunning)
        {
            return;
        }
        var top = Top;
        if (top != null)
        {
            Pause(top);
            Stop(top);
            Settle();
        }
        DropProcess();
    }

    void DropProcess()
    {
        Application.Context = null;
        ResetProcessState();
        Ui = null;
        SynchronizationContext.SetSynchronizationContext(null);
    }

    void Crash(Exception e)
    {
        var frame = new System.Diagnostics.StackTrace(e).GetFrames()?.Select(f => f.GetMethod())
            .FirstOrDefault(m => m?.DeclaringType?.Assembly == Package?.Assembly);
        output.AppendLine(Package?.Label + " crashed: " + e.GetType().FullName + ": " + e.Message
            + (frame == null ? "" : " (in " + frame.DeclaringType.FullName + "." + frame.Name + ")"));
        Console.Error.WriteLine("FATAL EXCEPTION in the app: " + e);
        crashed = new Microsoft.AppCenter.Crashes.ErrorReport { Id = Guid.NewGuid().ToString(), StackTrace = e.ToString() };
        DropProcess();
    }

    // Runs the UI work that is due now.
    void Settle()
    {
        for (var round = 0; Ui != null && round < 100; round++)
        {
            var ran = Ui.RunDue();
            var delivered = DeliverLocation();
            if (ran == 0 && !delivered)
            {
                break;
            }
        }
    }

    // Runs UI work until the queue is empty and the app's async work has ended.
    void WaitIdle()
    {
        var deadline = DateTime.UtcNow + WaitTimeout;
        while (Ui != null)
        {
            Settle();
            if (Ui == null || (!Ui.HasQueued && Ui.Operations == 0 && Background.Idle))
            {
                return;
            }
            if (DateTime.UtcNow > deadline)
            {
                output.AppendLine("(still busy after " + WaitTimeout.TotalSeconds + " s)");
                return;
            }
            Ui.WaitForPost(10);
        }
    }

    // Lets time pass, running what becomes due.
    void Pump(TimeSpan time)
    {
        var end = DateTime.UtcNow + time;
        while (DateTime.UtcNow < end)
        {
            Settle();
            Ui?.WaitForPost(Math.Max(1, Math.Min(20, (int)(end - DateTime.UtcNow).TotalMilliseconds)));
            if (Ui == null)
            {
                Thread.Sleep(Math.Max(0, (int)(end - DateTime.UtcNow).TotalMilliseconds));
            }
        }
        Settle();
    }

    bool DeliverLocation()
    {
        if (position is not var (lat, lng) || Application.Context?.GetSystemService(Context.LocationService) is not Android.Locations.LocationManager manager
            || manager.PendingSingleUpdates.Count == 0 || !manager.IsLocationEnabled)
        {
            return false;
        }
        manager.DeliverLocation(new Android.Locations.Location("gps") { Latitude = lat, Longitude = lng });
        return true;
    }

    // A toast or snackbar, printed on the next screen.
    internal void Show(string kind, string text)
    {
        lock (shown)
        {
            shown.Add(kind + " " + Quote(text));
        }
    }

    internal void Note(string line) => output.AppendLine(line);

    internal void Grant(IEnumerable<string> permissions)
    {
        granted.UnionWith(permissions);
        lock (Context.GrantedPermissions)
        {
            Context.GrantedPermissions.UnionWith(permissions);
        }
        File.WriteAllLines(Path.Combine(DataDir, "permissions.txt"), granted);
    }

    internal bool IsGranted(string permission) => granted.Contains(permission);

    internal string IdName(int id) => id == Android.Resource.Id.Home ? "home" : Package?.Name(id) ?? "0x" + id.ToString("x");

    internal int IdOf(string name) => Package.Id("id", name) ?? throw new PhoneException("the app has no id named " + name);
}
