/*
 * Checks that HereApi and GoogleApi calls return responses that read correctly into the app's
 * models, with each call run on a phone session from the shared PhoneLab fixture. Every test goes
 * through OnPhone, which starts a cs-CZ phone, launches it, gets a HERE authorization and passes
 * its access token to the call under test. Soon gives each request a five-second cancellation.
 */
using myDepartures.Model_HereAPI2;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace myDepartures.Tests
{
    /// <summary>
    /// The app's HereApi and GoogleApi against the transit stand-in, at the addresses and with the
    /// keys of the app's settings, read into the app's models.
    /// </summary>
    [Collection(PhoneCollection.Name)]
    public class ServiceTests
    {
        /// <summary>
        /// Shared by all tests in the collection, so phones started here must be disposed before
        /// the next test starts one.
        /// </summary>
        private readonly PhoneLab lab;

        public ServiceTests(PhoneLab lab)
        {
            this.lab = lab;
        }

        private async Task<T> OnPhone<T>(Func<string, Task<T>> call)
        {
            // The using declaration disposes the phone after the awaited call finishes, including
            // when the call throws.
            using var phone = lab.Start("cs-CZ");
            phone.Launch();
            var auth = await new HereApi().Authorization();
            // Fails early if the authorization holds no live token, so later failures point at the
            // call itself.
            Assert.True(auth.Expires_in > 0);
            return await call(auth.Access_token);
        }

        /// <summary>
        /// Each read builds a new source, and its timer cancels the token 5000 ms later.
        /// </summary>
        private static CancellationToken Soon => new CancellationTokenSource(5000).Token;

        [Fact]
        public async Task StationsNearAPointComeNearestFirstWithTheirLines()
        {
            var response = await OnPhone(token => new HereApi().GetStations(50.0841, 14.4237, token, Soon));

            Assert.Equal("cz-prague-mustek", response.Stations[0].Place.Id);
            Assert.Contains(response.Stations[0].Transports, x => x.Name == "A" && x.SimpleMode == TransitModesSimple.subway && x.Headsign == "Náměstí Míru");
        }

        [Fact]
        public async Task DeparturesByIdsAndByPositionAreAheadOfNowAndInOrder()
        {
            var byIds = await OnPhone(token => new HereApi().GetNextDepartures("cz-prague-mustek", token, Soon));
            var board = Assert.Single(byIds.boards);
            Assert.Equal("Můstek", board.Place.Name);
            // Time plus Delay in seconds gives the expected departure; for example, 12:00:00 with
            // a Delay of 30 gives 12:00:30, which must lie no more than ten seconds before the
            // check.
            Assert.All(board.Departures, x => Assert.True(x.Time.AddSeconds(x.Delay) > DateTime.Now.AddSeconds(-10)));
            // Compares the times element by element with a sorted copy, so equal neighbouring
            // times pass but any backwards step fails.
            Assert.Equal(board.Departures.Select(x => x.Time).OrderBy(x => x), board.Departures.Select(x => x.Time));

            var near = await OnPhone(token => new HereApi().GetNextDepartures(50.0841, 14.4237, 300, token, Soon));
            Assert.Equal("cz-prague-mustek", near.boards[0].Place.Id);
        }

        [Fact]
        public async Task ATripWithWalksReadsIntoRidesTimesAndStations()
        {
            var response = await OnPhone(token => new HereApi().GetTransitRoute("50.0875,14.4213", "50.0755,14.4141", token, Soon));

            var route = response.Routes[0];
            Assert.Contains(route.Sections, x => x.Type == "pedestrian");
            Assert.NotEmpty(route.SectionsTransitOnly);
            // Every transit ride adds one station name to a starting one, so two rides give three
            // names.
            Assert.Equal(route.SectionsTransitOnly.Count + 1, route.StationNames.Count);
            Assert.Equal(route.SectionsTransitOnly.Last().Arrival.Place.Name, route.StationNames.Last());
            // Measured to the arrival of the last section of any type, so a closing walk counts
            // toward Duration.
            Assert.Equal(route.Sections.Last().Arrival.Time - route.DepartureTime, route.Duration);
        }

        [Fact]
        public async Task AnUnknownTokenIsRefused()
        {
            // The appended character spoils the token; ThrowsAnyAsync also accepts exception
            // subclasses.
            var error = await Assert.ThrowsAnyAsync<Exception>(() => OnPhone(token => new HereApi().GetStations(50.0841, 14.4237, token + "x", Soon)));

            Assert.Equal("Unauthorized", error.Message);
        }

        [Fact]
        public async Task PlacesAreFoundByNameAndAnUnknownOneHasNoResult()
        {
            // The token is not used here; OnPhone still supplies the running phone.
            var found = await OnPhone(token => new GoogleApi().GetPlaceLocation("Old Town Square", Soon));
            Assert.Equal("OK", found.Status);
            // Precision 3 compares both values rounded to three decimal places.
            Assert.Equal(50.0875, found.Candidates[0].Geometry.Location.Latitude, 3);

            var unknown = await OnPhone(token => new GoogleApi().GetPlaceLocation("Atlantis", Soon));
            Assert.Equal("ZERO_RESULTS", unknown.Status);
            Assert.Empty(unknown.Candidates);
        }
    }
}
