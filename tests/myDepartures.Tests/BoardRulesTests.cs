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
        private static Transport Line(string name, string headsign, bool enabled) =>
            new Transport { Name = name, Headsign = headsign, Mode = TransitModes.bus, Color = "#FF0000", IsEnbledOnWidget = enabled };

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
    }
}
