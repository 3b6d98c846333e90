// The stand-in phone's storage and preference screens (not Android's SharedPreferencesImpl or
// AndroidX's PreferenceInflater): preference files kept as JSON in the phone's data folder, and
// preference screens built from the app's xml resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Xml.Linq;
using Android.Phone;

namespace Android.Content
{
    public partial class SharedPreferences
    {
        static readonly object disk = new object();

        string FilePath => Path.Combine(Phone.Phone.Current.DataDir, "shared_prefs", Name + ".json");

        // A new process reads its preference files again.
        internal static void ForgetLoaded()
        {
            lock (files)
            {
                files.Clear();
            }
        }

        // Each value is kept with its type: {"key": ["int", 5]}.
        partial void HostLoad()
        {
            if (Phone.Phone.Current == null || !File.Exists(FilePath))
            {
                return;
            }
            lock (disk)
            {
                using var json = JsonDocument.Parse(File.ReadAllText(FilePath));
                foreach (var entry in json.RootElement.EnumerateObject())
                {
                    var value = entry.Value[1];
                    // A stored set comes back as a List<string> in file order, not as the
                    // unordered HashSet that Android's SharedPreferencesImpl returns.
                    values[entry.Name] = entry.Value[0].GetString() switch
                    {
                        "bool" => value.GetBoolean(),
                        "int" => value.GetInt32(),
                        "long" => value.GetInt64(),
                        "float" => value.GetSingle(),
                        "set" => value.EnumerateArray().Select(x => x.GetString()).ToList(),
                        _ => (object)value.GetString()
                    };
                }
            }
        }

        partial void HostSave()
        {
            if (Phone.Phone.Current == null)
            {
                return;
            }
            var typed = All.OrderBy(x => x.Key, StringComparer.Ordinal).ToDictionary(x => x.Key, x => new[]
            {
                x.Value switch { bool => "bool", int => "int", long => "long", float => "float", ICollection<string> => "set", _ => "string" }, x.Value
            });
            lock (disk)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonSerializer.Serialize(typed, new JsonSerializerOptions { WriteIndented = true }));
            }
        }
    }
}

namespace AndroidX.Preference
{
    public abstract partial class PreferenceFragmentCompat
    {
        // Builds the screen from the xml; a preference with no stored value stores its default.
        partial void HostSetPreferencesFromResource(int preferencesResId, string key)
        {
            var package = Android.Phone.Phone.Current.Package;
            var xml = package.TypeOf(preferencesResId) == "xml" ? package.Xml(preferencesResId) : null;
            if (xml == null)
            {
                throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + preferencesResId.ToString("x") + " (no xml file)");
            }
            var screen = PreferenceManager.Preferences;
            screen.Clear();
            var store = PreferenceManager.GetDefaultSharedPreferences(Context);
            // Only elements whose names end in Preference or PreferenceCompat become entries, so
            // PreferenceCategory and nested PreferenceScreen groups are dropped and their children
            // are listed flat, unlike AndroidX's PreferenceInflater, which builds the groups.
            foreach (var element in xml.Root.Descendants().Where(e => e.Name.LocalName.EndsWith("Preference") || e.Name.LocalName.EndsWith("PreferenceCompat")))
            {
                string Attr(string name) => (string)element.Attribute(AppPackage.AndroidNs + name) ?? (string)element.Attribute(AppPackage.AppNs + name);
                var type = Inflater.FindType(package, element.Name.LocalName) ?? typeof(AndroidX.Preference.Preference).Assembly.GetType("AndroidX.Preference." + element.Name.LocalName)
                    ?? throw new Android.Views.InflateException("Error inflating class " + element.Name.LocalName);
                var preference = (Preference)Activator.CreateInstance(type, Context);
                preference.Key = Attr("key");
                preference.Title = package.String(Attr("title"));
                preference.Summary = package.String(Attr("summary"));
                var fallback = Attr("defaultValue");
                var stored = preference.Key != null && ((Android.Content.SharedPreferences)store).All.ContainsKey(preference.Key);
                // Only list, switch and seek-bar preferences take their defaultValue here; other
                // types such as CheckBoxPreference or EditTextPreference never store it, unlike
                // AndroidX, where each persistent preference stores its default.
                switch (preference)
                {
                    case ListPreference list:
                        list.Entries = package.Array(Attr("entries"));
                        list.EntryValues = package.Array(Attr("entryValues"));
                        if (!stored && fallback != null)
                        {
                            list.Value = fallback;
                        }
                        break;
                    case SwitchPreferenceCompat toggle when !stored && fallback != null:
                        toggle.Checked = fallback == "true";
                        break;
                    case SeekBarPreference seek:
                        seek.Min = int.Parse(Attr("min") ?? "0");
                        seek.Max = int.Parse(Attr("max") ?? "100");
                        if (!stored && fallback != null)
                        {
                            seek.Value = int.Parse(fallback);
                        }
                        break;
                }
                screen.Add(preference);
            }
        }
    }
}
