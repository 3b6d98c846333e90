using myDepartures.Model;
using myDepartures.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace myDepartures.Tests
{
    /// <summary>
    /// Jobs 4 to 10 on the main page of a GB phone (a departures card, then a route card), and the
    /// refresh rules of MainViewModel they rest on.
    /// </summary>
    [Collection(PhoneCollection.Name)]
    public class MainPageJobTests
    {
        private readonly PhoneLab lab;

        public MainPageJobTests(PhoneLab lab)
        {
            this.lab = lab;
        }

        private static int Count(string screen, string text) => screen.Split(text).Length - 1;

        private static string FirstCard(string screen) => screen.Split("[1] CardView")[1].Split("[2] CardView")[0];

        // Cards stamped in the minute given or in the present one.
        private static int Stamped(string screen, string since) =>
            new[] { since, DateTime.Now.ToShortTimeString() }.Distinct().Sum(t => Count(screen, "#updateTime \"Updated: " + t + "\""));

        // Job 4: a right swipe (drawn "UPDATE") and the menu's Update fetch under the progress label
        // and stamp the time; a second refresh within 10 s and one offline are refused.
        [Fact]
        public void RefreshFetchesNewDataAndStampsTheTime()
        {
            using var phone = lab.MainPage();
            var since = DateTime.Now.ToShortTimeString();
            Assert.Contains("(drawn under the row: \"UPDATE\"", phone.Do("swipe recyclerView 1 right"));
            Assert.Contains("#updatingLabel \"" + phone.AppString("transit_updating") + "\"", phone.Screen());
            phone.Wait();
            var screen = phone.Screen();
            Assert.DoesNotContain("#updatingLabel", screen);
            Assert.Contains("#departureTime", screen);
            Assert.Equal(1, Stamped(screen, since));

            phone.Do("swipe recyclerView 1 right");
            phone.Wait();
            Assert.Contains("snackbar \"" + phone.AppString("string_tooManyRequests") + "\"", phone.Screen());

            phone.Do("longtap constraintLayout 2");
            phone.Do("menu actionUpdate");
            phone.Wait();
            screen = phone.Screen();
            Assert.Contains("#routes_card_departure_time", screen);
            Assert.Equal(2, Stamped(screen, since));

            phone.Do("network off");
            phone.Do("longtap constraintLayout 1");
            phone.Do("menu actionUpdate");
            phone.Wait();
            Assert.Contains("snackbar \"" + phone.AppString("str_no_internet_connection_error") + "\"", phone.Screen());
        }

        // Job 5: a left swipe (drawn "DELETE") or the menu's Delete asks; Cancel keeps, OK removes.
        [Fact]
        public void DeleteAsksAndOnlyOkRemoves()
        {
            using var phone = lab.MainPage();
            Assert.Contains("(drawn under the row: \"DELETE\"", phone.Do("swipe recyclerView 1 left"));
            Assert.Contains("title \"" + phone.AppString("removewidgettitle") + "\"", phone.Screen());
            phone.Do("button negative");
            Assert.Equal(2, Count(phone.Screen(), "CardView #constraintLayout"));

            phone.Do("longtap constraintLayout 2");
            phone.Do("menu actionDelete");
            phone.Do("button positive");
            var screen = phone.Screen();
            Assert.Equal(1, Count(screen, "CardView #constraintLayout"));
            Assert.DoesNotContain("#routeName", screen);
        }

        // Job 6: a dragged card keeps its new place after a restart.
        [Fact]
        public void DraggedOrderIsKept()
        {
            using var phone = lab.MainPage();
            phone.Do("drag recyclerView 1 2");
            Assert.Contains("#routeName", FirstCard(phone.Screen()));
            phone.Restart();
            Assert.Contains("#routeName", FirstCard(phone.Screen()));
        }

        // Job 7: Edit opens the board's own editor, filled in.
        [Fact]
        public void EditOpensTheBoardsEditorFilledIn()
        {
            using var phone = lab.MainPage();
            phone.Do("longtap constraintLayout 1");
            phone.Do("menu actionEdit");
            var screen = phone.Screen();
            Assert.Contains("#departure_txtBox \"Oxford Circus\"", screen);
            Assert.Contains("#stationSelected \"Oxford Circus\" [x]", screen);

            phone.Do("back");
            phone.Wait();
            phone.Do("longtap constraintLayout 2");
            phone.Do("menu actionEdit");
            screen = phone.Screen();
            Assert.Contains("#departureStop_txtBox \"British Library\"", screen);
            Assert.Contains("#arrivalStop_txtBox \"Big Ben\"", screen);
        }

        // Job 8: the departures detail starts on the chosen lines and toggles to all; the route
        // detail shows each trip with its legs.
        [Fact]
        public void DetailShowsDeparturesOrTripsWithLegs()
        {
            using var phone = lab.MainPage();
            phone.Do("swipe recyclerView 1 right");
            phone.Do("swipe recyclerView 2 right");
            phone.Wait();
            phone.Tap("showNextDepartures");
            var screen = phone.Screen();
            Assert.Contains("Toolbar #toolbar \"Oxford Circus\" [←]", screen);
            Assert.Contains("#btn_Requested \"" + phone.AppString("filteredDepartures") + "\" [x]", screen);
            var requested = Count(screen, "#departureTime");
            Assert.True(requested > 5);
            phone.Tap("btn_All");
            screen = phone.Screen();
            Assert.Contains("#btn_All \"" + phone.AppString("allDepartures") + "\" [x]", screen);
            Assert.True(Count(screen, "#departureTime") >= requested);

            phone.Do("back");
            phone.Tap("showDetail");
            screen = phone.Screen();
            Assert.Contains("#route_card_departure_time", screen);
            Assert.Contains("#routes_card_duration", screen);
            Assert.Contains("#departureName \"King's Cross St. Pancras\"", screen);
            Assert.Contains("#arrivalName \"Westminster\"", screen);
        }

        // Job 9: Up leaves a detail page; leaving the departures editor with no line chosen asks,
        // Cancel stays and OK leaves.
        [Fact]
        public void BackAndUpReturnAndAskWhenNoLineIsChosen()
        {
            using var phone = lab.MainPage();
            phone.Tap("showDetail");
            phone.Do("up");
            Assert.Contains("Toolbar #toolbar \"myDepartures\" [≡]", phone.Screen());

            phone.Do("longtap constraintLayout 1");
            phone.Do("menu actionEdit");
            phone.Tap("stationSelected");
            phone.Tap("selectAll");
            phone.Do("back");
            Assert.Contains("title \"" + phone.AppString("AddDeparturesAllDone_Dialog_Title") + "\"", phone.Screen());
            phone.Do("button negative");
            Assert.Contains("#departure_txtBox", phone.Screen());
            phone.Do("back");
            phone.Do("button positive");
            phone.Wait();
            Assert.Contains("#recyclerView", phone.Screen());
        }

        // Job 10: a board and its fetched departures are there after a restart.
        [Fact]
        public void FetchedBoardsAreKeptOverARestart()
        {
            using var phone = lab.MainPage();
            phone.Do("swipe recyclerView 1 right");
            phone.Wait();
            var card = FirstCard(phone.Screen());
            Assert.Contains("#departureTime", card);
            phone.Restart();
            Assert.Equal(card, FirstCard(phone.Screen()));
        }

        // The refresh guards in their order: a position outside the boards, no network, a board
        // updated less than 10 seconds ago; for departures and routes alike.
        [Fact]
        public void RefreshIsRefusedOutOfRangeOfflineAndWithinTenSeconds()
        {
            using var phone = lab.MainPage();
            var vm = new MainViewModel();
            var messages = new List<string>();
            vm.UserErrorMessage += ex => messages.Add(ex.Message);
            vm.WidgetCollection.Add(new WidgetDeparturesData { UpdateTime = DateTime.Now.AddSeconds(-9) });
            vm.WidgetCollection.Add(new WidgetRouteData { UpdateTime = DateTime.Now.AddSeconds(-9) });

            vm.GetNextDepartureCommand.Execute(2);
            vm.GetNextDepartureCommand.Execute(0);
            vm.UpdateRouteCommand.Execute(1);
            phone.Do("network off");
            vm.UpdateRouteCommand.Execute(1);

            var tooMany = phone.AppString("string_tooManyRequests");
            Assert.Equal(new[] { "Index out of WidgetCollection!", tooMany, tooMany, phone.AppString("str_no_internet_connection_error") }, messages);
        }

        // With no token, a refresh signs in first and keeps the token until 300 s before the
        // service's expiry; once that has passed, the next refresh (11 s later) signs in again.
        [Fact]
        public async Task ARefreshSignsInWhenTheTokenIsMissingOrExpired()
        {
            using var phone = lab.MainPage();
            var vm = new MainViewModel();
            var finished = new SemaphoreSlim(0);
            vm.TransitSearchFinished += (s, e) => finished.Release();
            vm.LoadConfigFile();
            Assert.False(vm.CheckValidityToken());

            vm.GetNextDepartureCommand.Execute(0);
            Assert.True(await finished.WaitAsync(TimeSpan.FromSeconds(10)));
            var lifetime = (await new HereApi().Authorization()).Expires_in;
            Assert.True(vm.CheckValidityToken());
            Assert.InRange(vm.AuthTokenExpIn - DateTimeOffset.Now.ToUnixTimeSeconds(), lifetime - 305, lifetime - 295);
            Assert.NotEmpty(((WidgetDeparturesData)vm.WidgetCollection[0]).Boards);

            vm.AuthTokenExpIn = DateTimeOffset.Now.ToUnixTimeSeconds();
            Assert.False(vm.CheckValidityToken());
            vm.WidgetCollection[0].UpdateTime = DateTime.Now.AddSeconds(-11);
            vm.GetNextDepartureCommand.Execute(0);
            Assert.True(await finished.WaitAsync(TimeSpan.FromSeconds(10)));
            Assert.True(vm.CheckValidityToken());
        }
    }
}
