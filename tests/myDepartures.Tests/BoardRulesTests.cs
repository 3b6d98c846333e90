/*
 * These tests build a small departures board and a route board in memory, with no server involved,
 * and check the values derived from them: which stations are requested, the board name, which
 * departures are shown and in what order, and a route's start, length and name.
 */
using myDepartures.Model;
using myDepartures.Model_HereAPI2;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace myDepartures.Tests
{
    /// <summary>
    /// The rules of a departures board: which stations and lines it asks for, and which of the
    /// fetched departures it shows.
    /// </summary>
    public class BoardRulesTests
    {
        /// <summary>
        /// Every transport here is a red bus, so the tests vary only the name, the headsign and the
        /// enabled flag that the board rules depend on.
        /// </summary>
        private static Transport Line(string name, string headsign, bool enabled) =>
            new Transport { Name = name, Headsign = headsign, Mode = TransitModes.bus, Color = "#FF0000", IsEnbledOnWidget = enabled };

        /// <summary>
        /// Times are minutes after 08:00 on one fixed day, so the assertions below can compare by
        /// Time.Minute while all offsets stay under 60.
        /// </summary>
        private static Departure At(int minutes, string name, string headsign) =>
            new Departure { Time = new DateTime(2026, 12, 14, 8, 0, 0).AddMinutes(minutes), Transport = new Transport { Name = name, Headsign = headsign, Mode = TransitModes.bus } };

        private static WidgetDeparturesData Board()
        {
            var data = new WidgetDeparturesData();
            data.Stations.Add(new Station { Place = new Place { Id = "a", Name = "Alpha" }, Transports = new List<Transport> { Line("1", "North", true), Line("2", "South", false) } });
            data.Stations.Add(new Station { Place = new Place { Id = "b", Name = "Beta" }, Transports = new List<Transport> { Line("3", "East", false) } });
            data.Boards.Add(new Board { Place = new Place { Id = "a", Name = "Alpha" }, Departures = new List<Departure> { At(9, "1", "North"), At(3, "2", "South"), At(1, "1", "North") } });
            data.Boards.Add(new Board { Place = new Place { Id = "b", Name = "Beta" }, Departures = new List<Departure> { At(2, "3", "East") } });
            return data;
        }

        [Fact]
        public void OnlyStationsWithAChosenLineAreAskedForAndNamed()
        {
            var data = Board();

            // Only "a" is expected, because Beta has no enabled line, and the name is taken from
            // Alpha alone.
            Assert.Equal("a", data.StopIds);
            Assert.Equal("Alpha", data.Name);
            Assert.True(data.IsSomeStopEnabled);
        }

        [Fact]
        public void RequestedDeparturesAreTheChosenLinesInTimeOrder()
        {
            var data = Board();

            Assert.Equal(new[] { 1, 9 }, data.RequestedDepartures.Select(x => x.Time.Minute));
            Assert.Equal(new[] { 1, 3, 9 }, data.AllDepartures.Select(x => x.Time.Minute));
        }

        [Fact]
        public void BoardsFilteredDropsABoardWhoseDeparturesAllEndThere()
        {
            var data = Board();
            // Gamma's only departure has the headsign "Gamma", its own name, so the assertion
            // expects that board to be dropped while a and b stay.
            data.Boards.Add(new Board { Place = new Place { Id = "c", Name = "Gamma" }, Departures = new List<Departure> { At(4, "5", "Gamma") } });

            Assert.Equal(new[] { "a", "b" }, data.BoardsFiltered.Select(x => x.Place.Id));
        }

        /// <summary>
        /// A section carries only a type, its times and its place names, with no transport.
        /// </summary>
        private static Section Leg(string type, int from, int to, string fromName, string toName) => new Section
        {
            Type = type,
            Departure = new Departure { Time = At(from, "", "").Time, Place = new Place { Name = fromName } },
            Arrival = new Departure { Time = At(to, "", "").Time, Place = new Place { Name = toName } },
        };

        // A trip starts with its first walk and lasts to its last arrival; a route board is named
        // after the stations its first trip rides from and to, else after the searched texts.
        [Fact]
        public void ATripRunsFromItsFirstWalkAndNamesItsBoard()
        {
            // With no routes yet, the name is the two search texts joined by " - ".
            var data = new WidgetRouteData { SearchStringDeparture = "Home", SearchStringArrival = "Work" };
            Assert.Equal("Home - Work", data.Name);

            // There is a walk from 2 to 6, rides from 8 to 20 and from 23 to 31, then a walk from
            // 31 to 38. So the trip starts at minute 2, lasts 38 − 2 = 36 minutes, and its name
            // spans the rides from Alpha to Gamma.
            data.Routes.Add(new Route { Sections = { Leg("pedestrian", 2, 6, "Home", "Alpha"), Leg("transit", 8, 20, "Alpha", "Beta"), Leg("transit", 23, 31, "Beta", "Gamma"), Leg("pedestrian", 31, 38, "Gamma", "Work") } });

            var trip = data.Routes[0];
            Assert.Equal(2, trip.DepartureTime.Minute);
            Assert.Equal(TimeSpan.FromMinutes(36), trip.Duration);
            Assert.Equal("Alpha - Gamma", data.Name);
        }
    }
}
