using Android.Phone;
using myDepartures.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using Xunit;

namespace myDepartures.Tests
{
    // The stand-in phone is one per .NET process, so the tests that use it run one at a time.
    [CollectionDefinition(Name, DisableParallelization = true)]
    public sealed class PhoneCollection : ICollectionFixture<PhoneLab>
    {
        public const string Name = "Phone";
    }

    // Fresh phones, each with its own temporary data folder, and the transit stand-in in this
    // process (unless its address already answers).
    public sealed class PhoneLab : IDisposable
    {
        private readonly List<string> folders = new List<string>();
        private TransitServer.Server server;

        public Phone Start(string locale, string folder = null)
        {
            folder ??= Path.Combine(Path.GetTempPath(), "mydepartures-phone-" + Guid.NewGuid().ToString("N"));
            folders.Add(folder);
            var phone = Phone.Start(folder, locale);
            var prefix = phone.AppString("here_transit_url").TrimEnd('/') + "/";
            if (server == null && !TransitServer.Server.IsAnswering(prefix))
            {
                server = TransitServer.Server.Start(prefix);
            }
            return phone;
        }

        // A fresh phone past the intro, on the main page.
        public Phone MainPage(string locale = "en-GB")
        {
            var phone = Start(locale);
            phone.Launch();
            phone.Tap("btn_skip");
            phone.Wait();
            return phone;
        }

        // Picks a drawer item and lets the page settle; returns what the pick printed.
        public static string Drawer(Phone phone, string item)
        {
            phone.Do("drawer");
            var text = phone.Do("menu " + item);
            phone.Wait();
            return text;
        }

        // A stored preference as [type, value].
        public static JsonElement Pref(Phone phone, string key)
        {
            using var stored = JsonDocument.Parse(File.ReadAllText(Path.Combine(phone.DataDir, "shared_prefs", "com.tom.mydepartures_preferences.json")));
            return stored.RootElement.GetProperty(key).Clone();
        }

        public void Dispose()
        {
            server?.Dispose();
            foreach (var folder in folders.Where(Directory.Exists))
            {
                Directory.Delete(folder, true);
            }
        }
    }

    [Collection(PhoneCollection.Name)]
    public class PhoneJobTests
    {
        private readonly PhoneLab lab;

        public PhoneJobTests(PhoneLab lab)
        {
            this.lab = lab;
        }

        // Job 1: five slides with page dots; Next walks them; the last reads Finish without Skip;
        // Finish opens the main page, which a restart goes straight to; the coverage link sends a
        // view intent.
        [Fact]
        public void IntroSlidesWalkToTheMainPage()
        {
            using var phone = lab.Start("en-GB");
            phone.Launch();
            var screen = phone.Screen();
            Assert.StartsWith("[FirstLaunch]", screen);
            Assert.Contains("TabLayout #tab_layout ●○○○○", screen);
            Assert.Contains("Button #btn_skip \"Skip\"", screen);
            Assert.Contains("intent action=android.intent.action.VIEW data=https://", phone.Tap("coverageLink"));
            for (var page = 2; page <= 5; page++)
            {
                phone.Tap("btn_next");
                Assert.Contains("TabLayout #tab_layout " + new string('○', page - 1) + "●" + new string('○', 5 - page), phone.Screen());
            }
            screen = phone.Screen();
            Assert.Contains("Button #btn_next \"Finish\"", screen);
            Assert.DoesNotContain("#btn_skip", screen);
            phone.Tap("btn_next");
            Assert.StartsWith("[MainActivity]", phone.Screen());
            phone.Restart();
            Assert.StartsWith("[MainActivity]", phone.Screen());
        }

        [Fact]
        public void SkipOpensTheMainPageForGood()
        {
            using var phone = lab.Start("en-GB");
            phone.Launch();
            phone.Tap("btn_skip");
            Assert.StartsWith("[MainActivity]", phone.Screen());
            phone.Restart();
            Assert.StartsWith("[MainActivity]", phone.Screen());
        }

        // Job 2: the theme chosen in Settings is applied when the app starts again.
        [Fact]
        public void ThemeFromSettingsIsAppliedAtStart()
        {
            using var phone = lab.MainPage();
            Assert.StartsWith("[MainActivity] theme: system", phone.Screen());
            PhoneLab.Drawer(phone, "nav_settings");
            Assert.Contains("ListPreference #AppThemeStr", phone.Screen());
            phone.Do("pick AppThemeStr 1");
            phone.Restart();
            Assert.StartsWith("[MainActivity] theme: dark", phone.Screen());
            PhoneLab.Drawer(phone, "nav_settings");
            phone.Do("pick AppThemeStr 0");
            phone.Restart();
            Assert.StartsWith("[MainActivity] theme: light", phone.Screen());
        }

        // Job 3: the first start shows the example boards of the phone's country (others get GB's)
        // and stores the default widget colours.
        [Theory]
        [InlineData("en-GB", "GB")]
        [InlineData("en-US", "US")]
        [InlineData("cs-CZ", "CZ")]
        [InlineData("es-ES", "ES")]
        [InlineData("fr-FR", "FR")]
        [InlineData("de-DE", "DE")]
        [InlineData("it-IT", "GB")]
        public void FirstStartShowsTheCountrysExampleBoards(string locale, string country)
        {
            using var phone = lab.MainPage(locale);
            var screen = phone.Screen();
            var names = ExampleBoardNames(country);
            Assert.NotEmpty(names);
            var shown = names.Select(name => screen.IndexOf("\"" + name + "\"", StringComparison.Ordinal)).ToList();
            Assert.All(shown, index => Assert.True(index > 0, "a board is missing on\n" + screen));
            Assert.Equal(shown.OrderBy(x => x), shown);
            Assert.Equal(names.Count, screen.Split('\n').Count(line => line.TrimStart().StartsWith("[", StringComparison.Ordinal) && line.Contains("CardView #constraintLayout")));

            foreach (var key in new[] { "WidgetTitleBackgroundColor", "WidgetBackgroundColor", "WidgetForegroundColor", "WidgetLineIdentifierColor" })
            {
                Assert.Equal("int", PhoneLab.Pref(phone, key)[0].GetString());
            }
            Assert.Equal(255, PhoneLab.Pref(phone, "WidgetTitleOpacity")[1].GetInt32());
            Assert.Equal(255, PhoneLab.Pref(phone, "WidgetBackgroundOpacity")[1].GetInt32());
        }

        // The board names of an example asset, read as the app reads it (the first character, a
        // byte order mark, dropped).
        private static List<string> ExampleBoardNames(string country)
        {
            using var stream = typeof(MainApp).Assembly.GetManifestResourceStream("Assets/UserData_" + country);
            using var reader = new StreamReader(stream, new UTF8Encoding(false), false);
            var text = string.Concat(reader.ReadToEnd().Split('\n').Select(x => x.TrimEnd('\r'))).Substring(1);
            var boards = JsonConvert.DeserializeObject<ObservableCollection<WidgetBaseData>>(text, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All });
            return boards.Select(x => x.Name).ToList();
        }
    }
}
