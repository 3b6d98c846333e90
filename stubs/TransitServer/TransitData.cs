// Stand-in of HERE OAuth / HERE Public Transit v8 / Google Places for the myDepartures app,
// not the real service. This file: the data file's model (cities, stations, lines, places),
// loaded once and checked, plus the geometry and timetable arithmetic the answers are made of.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace TransitServer
{
    /// <summary>
    /// Loads the transit data from the JSON file beside the assembly, or from the embedded copy
    /// when that file is absent, and links it before returning it, so the stations lookup and each
    /// line's directions and first and last minute are filled only when loading goes through Load.
    /// Linking ties stations and lines to their city, resolves each line's agency and stops, and
    /// builds two directions per line with cumulative minute offsets. It rejects data it cannot
    /// use: duplicate or overlapping station ids, unknown agencies or stops, mismatched travel
    /// times, a headway that is not positive, and a service span that is reversed or a day or
    /// longer. Direction and Trip turn a line's first departure, headway and offsets into instants
    /// on the city's clock, and Geo gives great-circle distances and parses "lat,lng" text.
    /// </summary>
    public sealed class TransitData
    {
        public const string DefaultFileName = "transit-data.json";

        public string ConsumerKey { get; set; }
        public string ConsumerSecret { get; set; }
        public string MapsApiKey { get; set; }
        public string TokenKey { get; set; }
        public int TokenLifetimeSeconds { get; set; } = 86399;
        public int TimestampToleranceSeconds { get; set; } = 600;
        public double WalkingSpeedMetresPerSecond { get; set; } = 1.3;
        public int TransferSeconds { get; set; } = 120;
        public int StationSearchRadiusMetres { get; set; } = 500;
        public int DelayEveryNthTrip { get; set; } = 5;
        public int DelaySeconds { get; set; } = 120;
        public List<City> Cities { get; set; } = new List<City>();

        [JsonIgnore] public List<Station> AllStations { get; private set; }
        [JsonIgnore] public Dictionary<string, Station> StationsById { get; private set; }

        /// <summary>Loads the data file; null means the file beside this assembly.</summary>
        public static TransitData Load(string path = null)
        {
            path ??= DefaultPath;
            string json;
            if (File.Exists(path))
            {
                json = File.ReadAllText(path);
            }
            else
            {
                // The same file is also embedded, for hosts that copy only the assembly.
                using var stream = typeof(TransitData).Assembly.GetManifestResourceStream(DefaultFileName)
                    ?? throw new FileNotFoundException("Transit data file not found", path);
                using var reader = new StreamReader(stream);
                json = reader.ReadToEnd();
            }
            var data = JsonConvert.DeserializeObject<TransitData>(json);
            data.Link();
            return data;
        }

        public static string DefaultPath =>
            Path.Combine(Path.GetDirectoryName(typeof(TransitData).Assembly.Location) ?? AppContext.BaseDirectory, DefaultFileName);

        /// <summary>Resolves references and checks the file, so a slip in it fails at start, not mid-answer.</summary>
        private void Link()
        {
            AllStations = new List<Station>();
            StationsById = new Dictionary<string, Station>();
            foreach (var city in Cities)
            {
                city.Zone = TimeZoneInfo.FindSystemTimeZoneById(city.TimeZone);
                foreach (var s in city.Stations)
                {
                    s.City = city;
                    if (!StationsById.TryAdd(s.Id, s)) throw new InvalidDataException($"Duplicate station id {s.Id}");
                    AllStations.Add(s);
                }
                foreach (var line in city.Lines)
                {
                    line.City = city;
                    line.AgencyInfo = city.Agencies.FirstOrDefault(a => a.Id == line.Agency)
                        ?? throw new InvalidDataException($"Line {line.Name}: unknown agency {line.Agency}");
                    if (line.Stops.Count < 2 || line.TravelMinutes.Count != line.Stops.Count - 1)
                        throw new InvalidDataException($"Line {line.Name}: needs 2+ stops and one travel time between each pair");
                    if (line.HeadwayMinutes <= 0) throw new InvalidDataException($"Line {line.Name}: headway must be positive");
                    var stops = line.Stops.Select(id => city.Stations.FirstOrDefault(s => s.Id == id)
                        ?? throw new InvalidDataException($"Line {line.Name}: unknown stop {id}")).ToArray();
                    var forward = Cumulative(line.TravelMinutes);
                    var back = Cumulative(Enumerable.Reverse(line.TravelMinutes).ToList());
                    line.Directions = new[]
                    {
                        new Direction(line, 0, stops, forward),
                        new Direction(line, 1, stops.Reverse().ToArray(), back),
                    };
                    line.FirstMinute = ParseClock(line.FirstDeparture);
                    line.LastMinute = ParseClock(line.LastDeparture);
                    if (line.LastMinute < line.FirstMinute || line.LastMinute - line.FirstMinute >= 24 * 60)
                        throw new InvalidDataException($"Line {line.Name}: last departure must follow the first within a day");
                }
            }
            // The app finds a board by "board id contains station id", so no id may contain another.
            foreach (var a in AllStations)
                foreach (var b in AllStations)
                    if (a != b && a.Id.Contains(b.Id, StringComparison.Ordinal))
                        throw new InvalidDataException($"Station id {b.Id} is part of {a.Id}");
        }

        private static int[] Cumulative(IList<int> minutes)
        {
            var result = new int[minutes.Count + 1];
            for (int i = 0; i < minutes.Count; i++) result[i + 1] = result[i] + minutes[i];
            return result;
        }

        /// <summary>"HH:mm" with hours possibly past 24 (a trip after midnight of the same service day).</summary>
        private static int ParseClock(string text)
        {
            var parts = text.Split(':');
            return int.Parse(parts[0], CultureInfo.InvariantCulture) * 60 + int.Parse(parts[1], CultureInfo.InvariantCulture);
        }

        public IEnumerable<Direction> DirectionsServing(Station station) =>
            station.City.Lines.SelectMany(l => l.Directions).Where(d => d.IndexOf(station) >= 0);

        /// <summary>Stations within radius metres of the point, nearest first.</summary>
        public List<(Station Station, double Distance)> StationsNear(double lat, double lng, double radius) =>
            AllStations.Select(s => (Station: s, Distance: Geo.Distance(lat, lng, s.Lat, s.Lng)))
                       .Where(x => x.Distance <= radius)
                       .OrderBy(x => x.Distance)
                       .ToList();
    }

    public sealed class City
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Country { get; set; }
        public string TimeZone { get; set; }
        public List<Agency> Agencies { get; set; } = new List<Agency>();
        public List<Station> Stations { get; set; } = new List<Station>();
        public List<Line> Lines { get; set; } = new List<Line>();
        public List<NamedPlace> Places { get; set; } = new List<NamedPlace>();

        [JsonIgnore] public TimeZoneInfo Zone { get; set; }

        /// <summary>An instant as the city's clock shows it, e.g. 2026-12-14T18:31:00+01:00.</summary>
        public string FormatTime(DateTimeOffset instant) =>
            TimeZoneInfo.ConvertTime(instant, Zone).ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture);
    }

    public sealed class Agency
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Website { get; set; }
    }

    public sealed class Station
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public double Lat { get; set; }
        public double Lng { get; set; }
        [JsonIgnore] public City City { get; set; }
    }

    public sealed class NamedPlace
    {
        public string Name { get; set; }
        public List<string> Aliases { get; set; } = new List<string>();
        public double Lat { get; set; }
        public double Lng { get; set; }
    }

    public sealed class Line
    {
        public string Name { get; set; }
        public string Mode { get; set; }
        public string Category { get; set; }
        public string Agency { get; set; }
        public string Color { get; set; }
        public string TextColor { get; set; }
        public int HeadwayMinutes { get; set; }
        public string FirstDeparture { get; set; }
        public string LastDeparture { get; set; }
        public List<string> Stops { get; set; } = new List<string>();
        public List<int> TravelMinutes { get; set; } = new List<int>();

        [JsonIgnore] public City City { get; set; }
        [JsonIgnore] public Agency AgencyInfo { get; set; }
        [JsonIgnore] public Direction[] Directions { get; set; }
        [JsonIgnore] public int FirstMinute { get; set; }
        [JsonIgnore] public int LastMinute { get; set; }
    }

    /// <summary>A line run one way: its stops in order, minutes from the first stop to each.</summary>
    public sealed class Direction
    {
        public Direction(Line line, int index, Station[] stops, int[] offsets)
        {
            Line = line; Index = index; Stops = stops; Offsets = offsets;
        }

        public Line Line { get; }
        public int Index { get; }
        public Station[] Stops { get; }
        public int[] Offsets { get; }
        public Station Terminus => Stops[Stops.Length - 1];
        public string Headsign => Terminus.Name;

        public int IndexOf(Station station) => Array.IndexOf(Stops, station);

        /// <summary>
        /// Trips passing stop index from..until (instants), ordered by time. Trip k of a service day
        /// leaves the first stop at FirstDeparture + k * headway (the city's clock) while that is not
        /// after LastDeparture; each stop follows after the travel minutes before it.
        /// </summary>
        public List<Trip> TripsAt(int stopIndex, DateTimeOffset from, DateTimeOffset until)
        {
            // Departures are generated from one fixed headway between the first and last
            // departure, the same on every service day. HERE Public Transit answers from the
            // agencies' own timetables instead.
            var result = new List<Trip>();
            var zone = Line.City.Zone;
            var today = TimeZoneInfo.ConvertTime(from, zone).Date;
            long headway = Line.HeadwayMinutes;
            long lastK = (Line.LastMinute - Line.FirstMinute) / headway;
            for (int dayOffset = -1; dayOffset <= 1; dayOffset++)
            {
                var day = today.AddDays(dayOffset);
                // As GTFS counts: from noon minus 12 hours, so times stay right on a day the clocks change.
                var noon = DateTime.SpecifyKind(day.AddHours(12), DateTimeKind.Unspecified);
                var midnight = new DateTimeOffset(TimeZoneInfo.ConvertTimeToUtc(noon, zone), TimeSpan.Zero).AddHours(-12);
                var firstAtStop = midnight.AddMinutes(Line.FirstMinute + Offsets[stopIndex]);
                long k = Math.Max(0, (long)Math.Ceiling((from - firstAtStop).TotalMinutes / headway));
                for (; k <= lastK; k++)
                {
                    var time = firstAtStop.AddMinutes(k * headway);
                    if (time > until) break;
                    if (time >= from) result.Add(new Trip(this, midnight, (int)k));
                }
            }
            result.Sort((a, b) => a.TimeAt(stopIndex).CompareTo(b.TimeAt(stopIndex)));
            return result;
        }
    }

    /// <summary>One run of a direction on one service day.</summary>
    public sealed class Trip
    {
        public Trip(Direction direction, DateTimeOffset serviceMidnight, int number)
        {
            Direction = direction; ServiceMidnight = serviceMidnight; Number = number;
        }

        public Direction Direction { get; }
        public DateTimeOffset ServiceMidnight { get; }
        public int Number { get; }

        public DateTimeOffset TimeAt(int stopIndex) =>
            ServiceMidnight.AddMinutes(Direction.Line.FirstMinute + Number * Direction.Line.HeadwayMinutes + Direction.Offsets[stopIndex]);
    }

    public static class Geo
    {
        /// <summary>Great-circle distance in metres.</summary>
        public static double Distance(double lat1, double lng1, double lat2, double lng2)
        {
            const double R = 6371000;
            double dLat = ToRad(lat2 - lat1), dLng = ToRad(lng2 - lng1);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                       Math.Cos(ToRad(lat1)) * Math.Cos(ToRad(lat2)) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return 2 * R * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        private static double ToRad(double deg) => deg * Math.PI / 180;

        /// <summary>"lat,lng" in invariant notation, or false.</summary>
        public static bool TryParsePoint(string text, out double lat, out double lng)
        {
            lat = lng = 0;
            var parts = (text ?? "").Split(',');
            return parts.Length == 2
                && double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                && double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lng)
                && lat >= -90 && lat <= 90 && lng >= -180 && lng <= 180;
        }
    }
}
