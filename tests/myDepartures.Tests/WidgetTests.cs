using Android.Phone;
using myDepartures.Model;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xunit;

namespace myDepartures.Tests
{
    // Issue 9: the home-screen widgets (jobs 22 and 23) through the phone's home screen.
    [Collection(PhoneCollection.Name)]
    public class WidgetTests
    {
        private readonly PhoneLab lab;

        public WidgetTests(PhoneLab lab)
        {
            this.lab = lab;
        }

        // Past the intro, a widget of the provider placed with the N-th board of the configure list.
        private Phone PhoneWithWidget(string provider, int board)
        {
            var phone = lab.MainPage();
            Assert.Contains("widget 1 ", phone.Do("widget add " + provider));
            Assert.StartsWith("[ConfigActivity]", phone.Screen());
            phone.Tap("widgetsList", board);
            phone.Tap("add_btn");
            return phone;
        }

        private static string Refreshed(Phone phone, string button)
        {
            phone.Do("widget tap 1 " + button);
            phone.Wait();
            return phone.Do("widgets");
        }

        private static ObservableCollection<WidgetBaseData> Boards(Phone phone)
        {
            return JsonConvert.DeserializeObject<ObservableCollection<WidgetBaseData>>(PhoneLab.Pref(phone, "UserData")[1].GetString(), new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All });
        }

        // Job 22: the departures widget shows its board in the stored colours, its refresh fetches
        // departures, a row opens the board's detail page, removing it unlinks the board.
        [Fact]
        public void DeparturesWidgetShowsRefreshesOpensAndUnlinks()
        {
            using var phone = PhoneWithWidget("AppWidgetDepartures", 1);
            var widgets = phone.Do("widgets");
            Assert.Contains("widget 1 \"Departures\"", widgets);
            Assert.Contains("ImageView #imageView2 (widget_title_background) tint #FFF44336", widgets);
            Assert.Contains("TextView #nameTXT \"Oxford Circus\"", widgets);
            Assert.Equal(1, Boards(phone).First(x => x.Name == "Oxford Circus").WidgetID);

            widgets = Refreshed(phone, "btnUpdate");
            Assert.Contains("TextView #shortName \"Victoria\" color #FFFFFFFF", widgets);
            Assert.Contains("TextView #textViewHeadsign \"Westminster\" color #FF202020", widgets);
            Assert.DoesNotContain("Updated: 00:00", widgets);

            phone.Do("widget tap 1 Holder 1");
            Assert.Contains("Toolbar #toolbar \"Oxford Circus\" [←]", phone.Screen());

            Assert.Contains("widget 1 removed", phone.Do("widget remove 1"));
            Assert.All(Boards(phone), x => Assert.Equal(0, x.WidgetID));
        }
    
        // Job 23: the routes widget shows its route board, its refresh fetches trips with their
        // lines and stops, a row opens the route's detail page.
        [Fact]
        public void RoutesWidgetShowsRefreshesAndOpens()
        {
            using var phone = PhoneWithWidget("AppWidgetRoutes", 2);
            var widgets = phone.Do("widgets");
            Assert.Contains("widget 1 \"Routes\"", widgets);
            Assert.Contains("TextView #tv_title \"British Library - Big Ben\"", widgets);

            widgets = Refreshed(phone, "iv_refresh");
            Assert.Contains("TextView #shortName1 \"Victoria\" color #FFFFFFFF", widgets);
            Assert.Contains("TextView #shortName2 \"12\"", widgets);
            Assert.Contains("TextView #stationDestName \"King's Cross St. Pancras - Oxford Circus - Westminster\" color #FF202020", widgets);

            phone.Do("widget tap 1 Holder 1");
            var screen = phone.Screen();
            Assert.Contains("Toolbar #toolbar \"King's Cross St. Pancras - Westminster\" [←]", screen);
            Assert.Contains("TextView #routes_card_duration", screen);
        }

        // The receiver sees what its refresh stored: a second tap within 10 seconds fetches
        // nothing, and removing the widget keeps the fetched trips.
        [Fact]
        public void RefreshIsKeptAndNotRepeatedWithinTenSeconds()
        {
            using var phone = PhoneWithWidget("AppWidgetRoutes", 2);
            Refreshed(phone, "iv_refresh");
            var first = Boards(phone).OfType<WidgetRouteData>().Single();
            phone.Do("widget tap 1 iv_refresh");
            phone.Wait();
            phone.Do("widget remove 1");
            var board = Boards(phone).OfType<WidgetRouteData>().Single();
            Assert.Equal(first.UpdateTime, board.UpdateTime);
            Assert.NotEmpty(board.Routes);
            Assert.Equal(0, board.WidgetID);
        }

        // Two widgets of a kind refreshed together both keep what they fetched, and removing a
        // widget keeps what the others fetched since its receiver last read the boards.
        [Fact]
        public void RefreshesOfSeveralWidgetsAreAllKept()
        {
            using var phone = lab.MainPage();
            PhoneLab.Drawer(phone, "nav_AddDepartures");
            phone.Type("departure_txtBox", "Trafalgar Square");
            phone.Tap("search_btn");
            phone.Wait();
            phone.Tap("stationSelected");
            phone.Tap("lineSelected");
            phone.Do("back");
            PhoneLab.Drawer(phone, "nav_AddRoute");
            phone.Type("departureStop_txtBox", "British Library");
            phone.Type("arrivalStop_txtBox", "National Gallery");
            phone.Tap("search_btn");
            phone.Wait();
            phone.Do("back");
            phone.Do("sleep 11");
            foreach (var (provider, board) in new[] { ("AppWidgetDepartures", 1), ("AppWidgetDepartures", 3), ("AppWidgetRoutes", 2), ("AppWidgetRoutes", 4) })
            {
                phone.Do("widget add " + provider);
                phone.Tap("widgetsList", board);
                phone.Tap("add_btn");
            }
            var tapped = DateTime.Now;
            foreach (var taps in new[] { "1 btnUpdate,2 btnUpdate", "3 iv_refresh,4 iv_refresh", "3 iv_refresh" })
            {
                taps.Split(',').ToList().ForEach(x => phone.Do("widget tap " + x));
                phone.Wait();
            }
            phone.Do("widget remove 1");
            Assert.All(Boards(phone), x => Assert.True(x.UpdateTime > tapped, x.Name));
        }

        // Job 22 [22]: what the app changes reaches the widgets when it pauses.
        [Fact]
        public void AppChangesReachTheWidgetWhenTheAppPauses()
        {
            using var phone = PhoneWithWidget("AppWidgetDepartures", 1);
            phone.Launch();
            phone.Do("drawer");
            phone.Do("menu nav_Customization");
            if (phone.Screen().Contains("dialog:"))
            {
                phone.Do("button negative");
            }
            phone.Do("pick WidgetTitleOpacity 100");
            Assert.Contains("ImageView #imageView2 (widget_title_background) tint #FFF44336 alpha 100", phone.Do("widgets"));
        }
    }
}
