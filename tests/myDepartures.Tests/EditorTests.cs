using MvvmHelpers.Commands;
using myDepartures.Model;
using myDepartures.Model_GoogleAPI;
using myDepartures.Model_HereAPI2;
using myDepartures.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace myDepartures.Tests
{
    /// <summary>
    /// Issue 6, the editors: a new departures board, a pick on the map, a new route board, and the
    /// rules they rest on.
    /// </summary>
    [Collection(PhoneCollection.Name)]
    public class EditorTests
    {
        private readonly PhoneLab lab;

        public EditorTests(PhoneLab lab)
        {
            this.lab = lab;
        }

        // The part of the screen from the line holding text on.
        private static string From(string screen, string text) => screen.Substring(screen.IndexOf(text, StringComparison.Ordinal));

        // With the network off, after home and the launcher icon, one tap on Search gives one
        // message.
        private static void OneTapSearchesOnceAfterTheAppWasAway(Android.Phone.Phone phone)
        {
            phone.Do("network off");
            phone.Do("widgets");
            phone.Do("launch");
            phone.Tap("search_btn");
            phone.Wait();
            Assert.Single(phone.Screen().Split('\n'), x => x.StartsWith("snackbar \"No internet connection."));
        }

        // Job 16: a place name, Search, a station and one of its lines ticked; Back saves the board
        // and fetches its first departures.
        [Fact]
        public void NewDeparturesBoardIsSavedWithItsFirstDepartures()
        {
            using var phone = lab.MainPage();
            PhoneLab.Drawer(phone, "nav_AddDepartures");
            phone.Type("departure_txtBox", "Trafalgar Square");
            phone.Tap("search_btn");
            phone.Wait();
            Assert.Contains("MaterialCheckBox #stationSelected \"Trafalgar Square\" [ ]", phone.Screen());
            phone.Tap("stationSelected");
            phone.Tap("lineSelected");
            phone.Do("back");
            phone.Wait();

            Assert.Contains("TextView #departureTime", From(phone.Screen(), "TextView #stationName \"Trafalgar Square\""));
        }

        // Job 16's checked mistakes and its help: Search is disabled on a cleared box, an unknown
        // place and no network give their messages (once a tap, after the app was away); the help
        // shows its three steps once.
        [Fact]
        public void DeparturesEditorMistakesAndHelp()
        {
            using var phone = lab.MainPage();
            PhoneLab.Drawer(phone, "nav_AddDepartures");
            Assert.Contains("RelativeLayout #helpLayout", phone.Screen());
            phone.Tap("help_btn");
            Assert.Contains("pick the place on a map", phone.Screen());
            phone.Tap("help_btn");
            Assert.DoesNotContain("#helpLayout", phone.Screen());

            phone.Type("departure_txtBox", "Atlantis");
            phone.Tap("search_btn");
            phone.Wait();
            Assert.Contains("snackbar \"No place found with that name.", phone.Screen());
            OneTapSearchesOnceAfterTheAppWasAway(phone);
            phone.Type("departure_txtBox", "");
            Assert.Contains("MaterialButton #search_btn \"Search\" disabled", phone.Screen());

            phone.Do("back");
            PhoneLab.Drawer(phone, "nav_AddDepartures");
            Assert.DoesNotContain("#helpLayout", phone.Screen());
        }

        // Job 17: the map icon opens the map on the phone's position (after the permission is
        // given); a tap on the map puts that point into the field.
        [Fact]
        public void MapPickPutsThePointIntoTheField()
        {
            using var phone = lab.MainPage();
            phone.Do("location 51.5152 -0.1419");
            PhoneLab.Drawer(phone, "nav_AddDepartures");
            phone.Tap("departure_layout");
            phone.Do("button positive");
            phone.Do("button positive");
            phone.Wait();
            Assert.Contains("MapSurface (map at 51.5152, -0.1419 zoom 17)", phone.Screen());
            phone.Do("mapclick 51.501 -0.1248");
            phone.Do("back");
            phone.Wait();

            Assert.Contains("TextInputEditText #departure_txtBox \"51.501,-0.1248\"", phone.Screen());
        }

        // Job 18: origin and destination by name, Search lists trips with their legs; Back saves the
        // route board stamped with the search's time; one whose destination was not found is not saved.
        [Fact]
        public void NewRouteBoardIsSavedOnlyWithAFoundDestination()
        {
            using var phone = lab.MainPage();
            PhoneLab.Drawer(phone, "nav_AddRoute");
            phone.Type("departureStop_txtBox", "British Library");
            phone.Type("arrivalStop_txtBox", "Big Ben");
            var searched = DateTime.Now;
            phone.Tap("search_btn");
            phone.Wait();
            var trips = phone.Screen();
            Assert.Contains("TextView #routes_card_duration", trips);
            Assert.Contains("TextView #arrivalName \"Westminster\"", trips);
            phone.Do("back");
            phone.Wait();
            var boards = phone.Screen();
            Assert.Contains(new[] { searched, DateTime.Now }, t => boards.Contains("TextView #routeName \"King's Cross St. Pancras - Westminster\"\n        TextView #updateTime \"Updated: " + t.ToShortTimeString()));

            PhoneLab.Drawer(phone, "nav_AddRoute");
            phone.Type("departureStop_txtBox", "British Library");
            phone.Type("arrivalStop_txtBox", "Atlantis");
            phone.Tap("search_btn");
            phone.Wait();
            phone.Do("back");
            phone.Wait();
            Assert.Equal(3, phone.Screen().Split('\n').Count(x => x.Contains("CardView #constraintLayout")));
        }

        // Job 18's Search needs both stops, and one tap searches once, also after the app was away.
        [Fact]
        public void RouteSearchNeedsBothStopsAndRunsOncePerTap()
        {
            using var phone = lab.MainPage();
            PhoneLab.Drawer(phone, "nav_AddRoute");
            phone.Type("departureStop_txtBox", "British Library");
            Assert.Contains("MaterialButton #search_btn \"Search\" disabled", phone.Screen());
            phone.Type("arrivalStop_txtBox", "Big Ben");
            Assert.Contains("MaterialButton #search_btn \"Search\"\n", phone.Screen());
            phone.Type("departureStop_txtBox", "");
            Assert.Contains("MaterialButton #search_btn \"Search\" disabled", phone.Screen());

            phone.Type("departureStop_txtBox", "British Library");
            OneTapSearchesOnceAfterTheAppWasAway(phone);
        }

        // Editing a board through long-press and Edit changes that board, not a copy.
        [Fact]
        public void EditingABoardChangesThatBoard()
        {
            using var phone = lab.MainPage();
            phone.Do("longtap constraintLayout 1");
            phone.Do("menu actionEdit");
            phone.Wait();
            phone.Type("departure_txtBox", "Trafalgar Square");
            phone.Tap("search_btn");
            phone.Wait();
            phone.Tap("stationSelected");
            phone.Tap("lineSelected");
            phone.Do("back");
            phone.Wait();

            var lines = phone.Screen().Split('\n');
            Assert.Contains("TextView #stationName \"Trafalgar Square\"", lines.First(x => x.Contains("#stationName")));
            Assert.Equal(2, lines.Count(x => x.Contains("CardView #constraintLayout")));
        }

        // Coordinate text is digits, commas, dots and minus signs (or nothing); anything else is a
        // place name.
        [Fact]
        public void CoordinateTextIsTellTaleCharactersOnly()
        {
            Assert.True(LatLngValidation.Validate("51.501,-0.1248"));
            Assert.True(LatLngValidation.Validate(""));
            Assert.False(LatLngValidation.Validate("Big Ben"));
            Assert.False(LatLngValidation.Validate("51.5, -0.12"));
            Assert.False(LatLngValidation.Validate(null));
        }

        // "lat,lng" is parsed with a dot in any language and asks no place service; coordinate-like
        // text that is not two numbers gives no place and no message.
        [Fact]
        public async Task PlaceLocationParsesCoordinatesWithoutAPlaceSearch()
        {
            using var phone = lab.MainPage();
            var vm = new MainViewModel();
            var events = new List<string>();
            vm.PlaceSearchStarted += (s, e) => events.Add("search");
            vm.UserErrorMessage += ex => events.Add(ex.Message);
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("cs-CZ");
            try
            {
                Assert.Equal(new[] { 50.0841, 14.4237 }, await vm.GetPlaceLocation("50.0841,14.4237"));
                Assert.Empty(await vm.GetPlaceLocation("10115"));
                Assert.Empty(await vm.GetPlaceLocation("1.2.3,4"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Empty(events);
        }

        // Lines whose headsign is the station itself (they end there) are not offered.
        [Fact]
        public async Task StationsDropTheLinesThatEndThere()
        {
            using var phone = lab.MainPage();
            var vm = new MainViewModel();
            var board = new WidgetDeparturesData { SearchStringDeparture = "51.501,-0.1248" };
            vm.TmpWidgetData = board;
            await ((AsyncCommand)vm.ApiCallCommand).ExecuteAsync();

            var westminster = Assert.Single(board.Stations, x => x.Place.Name == "Westminster");
            Assert.Equal(new[] { "Oxford Circus" }, westminster.Transports.Select(x => x.Headsign));
        }

        // A departures board is saved once it has a chosen line, a route board once its destination
        // is a real point; a board already on the page is not added again.
        [Fact]
        public void SaveRulesOfTheEditedBoard()
        {
            var vm = new MainViewModel();
            var departures = new WidgetDeparturesData();
            departures.Stations.Add(new Station { Place = new Place { Id = "a", Name = "Alpha" }, Transports = new List<Transport> { new Transport { Name = "1" } } });
            var route = new WidgetRouteData { StopArrivalLocation = new Geometry { Location = new Location(0, 0) } };

            foreach (var board in new WidgetBaseData[] { departures, route })
            {
                vm.TmpWidgetData = board;
                vm.SaveWidgetConfigCommand.Execute(null);
            }
            Assert.Empty(vm.WidgetCollection);

            departures.Stations[0].Transports[0].IsEnbledOnWidget = true;
            route.StopArrivalLocation.Location = new Location(51.501, -0.1248);
            foreach (var board in new WidgetBaseData[] { departures, route, departures })
            {
                vm.TmpWidgetData = board;
                vm.SaveWidgetConfigCommand.Execute(null);
            }
            Assert.Equal(new WidgetBaseData[] { departures, route }, vm.WidgetCollection);
        }
    }
}
