// The stand-in phone's view of the installed app package (not Android's package manager or
// aapt): the app assembly loaded in its own load context per process, its Resource ids, the
// values/layout/menu/xml files and assets embedded in it, and its manifest.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Runtime.Loader;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Phone;

internal sealed class AppPackage
{
    public static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
    public static readonly XNamespace AppNs = "http://schemas.android.com/apk/res-auto";

    // Resource class names in Resource.designer.cs whose XML type is not their lower-case name.
    static readonly Dictionary<string, string> kinds = new Dictionary<string, string>
    {
        ["Animation"] = "anim", ["Attribute"] = "attr", ["Boolean"] = "bool", ["Dimension"] = "dimen"
    };

    readonly Dictionary<string, int> ids = new Dictionary<string, int>();
    readonly Dictionary<int, (string Type, string Name)> names = new Dictionary<int, (string, string)>();
    readonly Dictionary<string, string> files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, string[]> arrays = new Dictionary<string, string[]>();
    readonly Dictionary<string, XElement> styles = new Dictionary<string, XElement>();
    readonly Dictionary<string, string> colorValues = new Dictionary<string, string>();
    readonly Dictionary<string, string> strings = new Dictionary<string, string>();
    int nextGeneratedId = 0x7f7f0000;

    public Assembly Assembly { get; private set; }

    public Resources Resources { get; } = new Resources();

    public PackageInfo Info { get; } = new PackageInfo();

    public string Label { get; private set; }

    public string AppTheme { get; private set; }

    public HashSet<string> Permissions { get; } = new HashSet<string>();

    // Finds the app beside the phone: the assembly that embeds an AndroidManifest.xml.
    public static string Find(string directory)
    {
        foreach (var path in Directory.GetFiles(directory, "*.dll"))
        {
            try
            {
                using var pe = new PEReader(File.OpenRead(path));
                if (!pe.HasMetadata)
                {
                    continue;
                }
                var md = pe.GetMetadataReader();
                if (md.ManifestResources.Any(h => md.GetString(md.GetManifestResource(h).Name) == "Properties/AndroidManifest.xml"))
                {
                    return path;
                }
            }
            catch (BadImageFormatException)
            {
            }
        }
        throw new PhoneException("no app found in " + directory + " (an assembly embedding Properties/AndroidManifest.xml)");
    }

    // Loads a fresh copy of the app and its libraries (a new process); the stand-in stays shared.
    public static AppPackage Load(string appPath, float density)
    {
        var package = new AppPackage();
        package.Assembly = new ProcessLoadContext(Path.GetDirectoryName(appPath)).LoadFromAssemblyPath(appPath);
        package.Read(density);
        return package;
    }

    sealed class ProcessLoadContext : AssemblyLoadContext
    {
        readonly string directory;

        public ProcessLoadContext(string directory)
            : base("app process")
        {
            this.directory = directory;
        }

        protected override Assembly Load(AssemblyName name)
        {
            var n = name.Name;
            if (n == "Android" || n.StartsWith("System", StringComparison.Ordinal) || n.StartsWith("Microsoft", StringComparison.Ordinal)
                || n == "netstandard" || n == "mscorlib" || n.StartsWith("xunit", StringComparison.Ordinal))
            {
                return null;
            }
            var path = Path.Combine(directory, n + ".dll");
            return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }

    void Read(float density)
    {
        foreach (var name in Assembly.GetManifestResourceNames())
        {
            files[name] = name;
        }
        var designer = Assembly.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>()
            ?? throw new PhoneException("the app has no [assembly: ResourceDesigner]");
        var resourceClass = Assembly.GetType(designer.FullName, true);
        foreach (var nested in resourceClass.GetNestedTypes())
        {
            var kind = kinds.GetValueOrDefault(nested.Name, nested.Name.ToLowerInvariant());
            foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.FieldType == typeof(int))
                {
                    var id = (int)field.GetValue(null);
                    ids[kind + "/" + field.Name] = id;
                    names[id] = (kind, field.Name);
                    Resources.Identifiers[kind + "/" + field.Name] = id;
                }
            }
        }
        // Only files directly under Resources/values/ are read, so qualified folders such as
        // values-night or values-de are never chosen, unlike Android, which picks the best match
        // for the device configuration.
        var values = files.Keys.Where(x => x.StartsWith("Resources/values/", StringComparison.OrdinalIgnoreCase) && x.EndsWith(".xml")).Select(Xml).ToList();
        foreach (var element in values.SelectMany(x => x.Root.Elements()))
        {
            var name = (string)element.Attribute("name");
            if (element.Name == "style")
            {
                styles[name] = element;
            }
            else if (element.Name == "string")
            {
                strings[name] = element.Value;
            }
            else if (element.Name == "color")
            {
                colorValues[name] = element.Value.Trim();
            }
            else if (element.Name == "string-array" || element.Name == "array" || element.Name == "integer-array")
            {
                arrays[name] = element.Elements("item").Select(x => x.Value.Trim()).ToArray();
            }
        }
        foreach (var element in values.SelectMany(x => x.Root.Elements()))
        {
            var name = (string)element.Attribute("name");
            switch (element.Name.LocalName)
            {
                case "string":
                    if (Id("string", name) is int s)
                    {
                        Resources.Strings[s] = String("@string/" + name);
                    }
                    break;
                case "color":
                    if (Id("color", name) is int c)
                    {
                        Resources.Colors[c] = Color(element.Value.Trim());
                    }
                    break;
                case "dimen":
                    if (Id("dimen", name) is int d)
                    {
                        Resources.Dimensions[d] = Dimension(element.Value.Trim(), density);
                    }
                    break;
            }
        }
        Resources.DisplayMetrics.Density = density;
        var manifest = Xml("Properties/AndroidManifest.xml").Root;
        Info.PackageName = (string)manifest.Attribute("package");
        Info.VersionName = (string)manifest.Attribute(AndroidNs + "versionName");
        Info.LongVersionCode = long.Parse((string)manifest.Attribute(AndroidNs + "versionCode") ?? "0", CultureInfo.InvariantCulture);
        foreach (var permission in manifest.Elements("uses-permission"))
        {
            Permissions.Add((string)permission.Attribute(AndroidNs + "name"));
        }
        var application = manifest.Element("application");
        Label = String((string)application?.Attribute(AndroidNs + "label")) ?? Info.PackageName;
        AppTheme = (string)application?.Attribute(AndroidNs + "theme");
        ApplyTheme(Resources.AppTheme, AppTheme);
    }

    // Theme attributes (e.g. ?attr/cardview_light_background) from the style and its parents.
    void ApplyTheme(Resources.Theme theme, string style)
    {
        var chain = new List<XElement>();
        for (var name = StyleName(style); name != null && styles.TryGetValue(name, out var element);)
        {
            chain.Insert(0, element);
            var parent = (string)element.Attribute("parent");
            name = parent != null ? StyleName(parent) : name.Contains('.') ? name.Substring(0, name.LastIndexOf('.')) : null;
        }
        foreach (var item in chain.SelectMany(x => x.Elements("item")))
        {
            // Only theme items whose value is an @-reference to a known resource are kept, and
            // literal values such as true or a colour code are skipped, unlike an Android theme,
            // which holds literal attribute values too.
            if (Id("attr", (string)item.Attribute("name")) is int attr && Reference(item.Value.Trim()) is int value)
            {
                theme.Attributes[attr] = value;
            }
        }
    }

    static string StyleName(string reference) => reference?.Replace("@style/", "");

    Dictionary<string, Type> types;

    // An app class by its Java ([Register], [Activity] ...) name or its C# name.
    public Type FindType(string name)
    {
        if (types == null)
        {
            types = new Dictionary<string, Type>();
            foreach (var type in Assembly.GetTypes())
            {
                types[type.FullName.Replace('+', '.')] = type;
                types.TryAdd(Java.Lang.Class.RegisteredName(type), type);
            }
        }
        return types.TryGetValue(name, out var found) ? found : null;
    }

    public int? Id(string type, string name) => name != null && ids.TryGetValue(type + "/" + name, out var id) ? id : null;

    // An id for "@+id/name" (or a drawable a layout names) that the Resource class does not
    // declare: the app cannot name it in code.
    public int NewId(string name, string type = "id")
    {
        var id = nextGeneratedId++;
        ids[type + "/" + name] = id;
        names[id] = (type, name);
        return id;
    }

    public string Name(int id) => names.TryGetValue(id, out var n) ? n.Name : null;

    public string TypeOf(int id) => names.TryGetValue(id, out var n) ? n.Type : null;

    // "@type/name" (or "@+id/name") to its id.
    public int? Reference(string value)
    {
        if (value == null || !value.StartsWith("@", StringComparison.Ordinal) || !value.Contains('/'))
        {
            return null;
        }
        var slash = value.IndexOf('/');
        return Id(value.Substring(1, slash - 1).TrimStart('+'), value.Substring(slash + 1));
    }

    // A string attribute: a literal, or "@string/name" resolved.
    public string String(string value)
    {
        if (value == null)
        {
            return null;
        }
        if (value.StartsWith("@string/", StringComparison.Ordinal))
        {
            return strings.TryGetValue(value.Substring(8), out var raw) ? String(raw) : throw new PhoneException("no string resource " + value);
        }
        var text = value.Trim();
        if (text.Length > 1 && text[0] == '"' && text[text.Length - 1] == '"')
        {
            text = text.Substring(1, text.Length - 2);
        }
        // Only these four escapes are undone, and whitespace inside the text is kept as written,
        // unlike Android, which also collapses runs of whitespace in unquoted strings and decodes
        // unicode escapes.
        return text.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\@", "@");
    }

    public string[] Array(string reference)
    {
        var name = reference?.Replace("@array/", "");
        return name != null && arrays.TryGetValue(name, out var items) ? items.Select(String).ToArray() : null;
    }

    int Color(string value)
    {
        if (value.StartsWith("@color/", StringComparison.Ordinal))
        {
            return colorValues.TryGetValue(value.Substring(7), out var other) ? Color(other) : throw new PhoneException("no colour " + value);
        }
        return Android.Graphics.Color.ParseColor(value).ToArgb();
    }

    static float Dimension(string value, float density)
    {
        var unit = new string(value.SkipWhile(ch => char.IsDigit(ch) || ch == '.' || ch == '-').ToArray());
        var number = float.Parse(value.Substring(0, value.Length - unit.Length), CultureInfo.InvariantCulture);
        // sp is scaled by density alone with no font-scale factor, and units such as pt, in and mm
        // are returned as the bare number, unlike Android, which applies the user's font scale to
        // sp and converts pt, in and mm through the screen's dpi.
        return unit == "dp" || unit == "dip" || unit == "sp" ? number * density : number;
    }

    public bool Has(string file) => files.ContainsKey(file);

    public Stream Open(string file) => files.TryGetValue(file, out var name) ? Assembly.GetManifestResourceStream(name) : null;

    public XDocument Xml(string file)
    {
        using var stream = Open(file) ?? throw new PhoneException("no resource file " + file);
        return XDocument.Load(stream);
    }

    // The XML file behind a layout/menu/xml/drawable id, or null when there is none.
    public XDocument Xml(int id)
    {
        var type = TypeOf(id);
        var file = type == null ? null : "Resources/" + type + "/" + Name(id) + ".xml";
        return file != null && Has(file) ? Xml(file) : null;
    }
}
