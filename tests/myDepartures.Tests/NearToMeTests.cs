using Android.Phone;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace myDepartures.Tests
{
    // Issue 7, job 19: departures near the phone's position, from the launcher shortcut.
    [Collection(PhoneCollection.Name)]
    public class NearToMeTests
    {
        private readonly PhoneLab lab;

        public NearToMeTests(PhoneLab lab)
        {
            this.lab = lab;
        }

        // A fresh phone at the position, started from the shortcut, location allowed.
        private Phone Near(string locale, string position)
        {
            var phone = lab.Start(locale);
            phone.Launch();
            phone.Do("location " + position);
            phone.Do("shortcut nearToMe");
            phone.Do("button positive");
            phone.Do("button positive");
            phone.Wait();
            return phone;
        }

        private static string[] Rows(string screen) => Regex.Split(screen, @"\n    \[\d+\] ").Skip(1).ToArray();

        // One stop near King's Cross: its departures straight away; the map item shows the stop;
        // Back returns to the departures.
        [Fact]
        public void ShortcutShowsTheDeparturesOfTheStopNearby()
        {
            using var phone = Near("en-GB", "51.5308 -0.1238");
            var screen = phone.Screen();
            Assert.Contains("CollapsingToolbarLayout #collapsingToolbarNearToMe \"King's Cross St. Pancras\"", screen);
            Assert.Contains("TextView #Identifier \"Victoria\"", screen);
            phone.Do("menu menu_item_map");
            Assert.Contains("(map at 51.5308, -0.1238 zoom 17) marker 51.5308, -0.1238", phone.Screen());
            phone.Do("back");
            Assert.Contains("\"King's Cross St. Pancras\"", phone.Screen());
        }

        // The radius set in Settings: 1000 m from King's Cross reaches Euston too, so the stops are
        // listed; picking Euston shows its departures; after its map and Up the list is whole.
        [Fact]
        public void RadiusFromSettingsDecidesTheStopsListed()
        {
            using var phone = lab.Start("en-GB");
            phone.Launch();
            phone.Tap("btn_skip");
            phone.Do("drawer");
            phone.Do("menu nav_settings");
            phone.Do("pick nearToMeRadius 1000");
            phone.Do("location 51.5308 -0.1238");
            phone.Do("shortcut nearToMe");
            phone.Do("button positive");
            phone.Do("button positive");
            phone.Wait();
            var rows = Rows(phone.Screen());
            Assert.Equal(new[] { "King's Cross St. Pancras", "Euston" }, rows.Select(r => Regex.Match(r, "#stationName \"(.*)\"").Groups[1].Value));
            phone.Tap("selectStationList", 2);
            phone.Wait();
            Assert.Contains("#collapsingToolbarNearToMe \"Euston\"", phone.Screen());
            // Back from the map and Up: the list still knows the position and the lines.
            phone.Do("menu menu_item_map");
            phone.Do("back");
            phone.Do("up");
            phone.Wait();
            Assert.All(Rows(phone.Screen()), r => Assert.Matches("#stationDistance \"\\d+ m\"[\\s\\S]*#Identifier", r));
        }

        // A stop whose departures all end there is left out of the list; picking the stop listed
        // after it still opens that stop.
        [Fact]
        public void PickedStopOpensWhenAnotherIsLeftOut()
        {
            using var phone = Near("de-DE", "52.5186 13.3878");
            phone.Tap("selectStationList", 2);
            phone.Wait();
            Assert.Contains("#collapsingToolbarNearToMe \"Unter den Linden\"", phone.Screen());
            // Friedrichstraße's departures all end there; no new fetch replaces them.
            dynamic boards = ((dynamic)Android.App.Application.Context.GetType().Assembly.GetType("myDepartures.App").GetProperty("Locator").GetValue(null)).NearToMeVM.WidgetDeparturesData.Boards;
            foreach (dynamic departure in boards[0].Departures)
            {
                departure.Transport.Headsign = boards[0].Place.Name;
            }
            phone.Do("network off");
            phone.Do("back");
            Assert.Single(Rows(phone.Screen()));
            phone.Tap("selectStationList", 1);
            phone.Wait();
            Assert.Contains("#collapsingToolbarNearToMe \"Unter den Linden\"", phone.Screen());
        }

        // A mode chip shows its label and keeps only that mode; a headsign chip narrows further.
        [Fact]
        public void ChipsFilterTheDepartures()
        {
            using var phone = Near("es-ES", "40.4066 -3.6894");
            phone.Tap("imageIcon", Array.FindIndex(Rows(phone.Screen()), r => r.Contains("(icons8_bus_96)")) + 1);
            phone.Wait();
            var screen = phone.Screen();
            var buses = Rows(screen);
            Assert.Contains("Chip \"" + phone.AppString("nearToMe_depLoc_Filter_TransportType_bus") + "\"", screen);
            Assert.All(buses, r => Assert.Contains("(icons8_bus_96)", r));
            var headsign = Regex.Match(buses[0], "#headsignTextView (\".*\")").Groups[1].Value;
            phone.Tap("headsignTextView", 1);
            phone.Wait();
            var rows = Rows(phone.Screen());
            Assert.All(rows, r => Assert.Contains("(icons8_bus_96)", r));
            Assert.All(rows, r => Assert.Contains("#headsignTextView " + headsign, r));
            Assert.InRange(rows.Length, 1, buses.Length - 1);
        }

        // Far from every stop: not found; Try again after moving into a city finds the stop.
        // Without a network or a position the loading page stays and App Center gets the message;
        // a denied position brings the explanation back.
        [Fact]
        public void NotFoundTryAgainAndCheckedMistakes()
        {
            using (var phone = Near("en-GB", "45.0 10.0"))
            {
                Assert.Contains("#neartome_depLoc_tryagain_btn \"Try again\"", phone.Screen());
                phone.Do("location 51.5308 -0.1238");
                phone.Tap("neartome_depLoc_tryagain_btn");
                phone.Wait();
                Assert.Contains("\"King's Cross St. Pancras\"", phone.Screen());
                phone.Do("network off");
                phone.Do("back");
                phone.Do("shortcut nearToMe");
                phone.Wait();
                var screen = phone.Screen();
                Assert.Contains("#locationPin", screen);
                Assert.Contains("snackbar \"" + phone.AppString("networkNotAvailable") + "\"", screen);
            }
            using var denied = lab.Start("en-GB");
            denied.Launch();
            denied.Do("location 51.5308 -0.1238");
            denied.Do("shortcut nearToMe");
            denied.Do("button positive");
            denied.Do("button negative");
            var deniedScreen = denied.Screen();
            Assert.Contains("message \"To find the departures near you", deniedScreen);
            Assert.Contains("snackbar \"Unknown user location!\"", deniedScreen);
        }

        // The stop list's distances: a degree of latitude on the app's Earth, in km and in miles.
        [Fact]
        public void DistanceOnTheGlobeInKilometresAndMiles()
        {
            Assert.Equal(111.23, HaversineFormula.CalculateDistance(false, 50, 14, 51, 14), 2);
            Assert.Equal(69.10, HaversineFormula.CalculateDistance(true, 50, 14, 51, 14), 2);
            Assert.Equal(0.19, HaversineFormula.CalculateDistance(false, 52.5186, 13.3878, 52.5202, 13.3868), 2);
        }
    }
}
