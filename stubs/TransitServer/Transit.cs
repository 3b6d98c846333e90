// Stand-in of HERE OAuth / HERE Public Transit v8 / Google Places for the myDepartures app,
// not the real service. This file: GET /v8/stations, /v8/departures and /v8/routes, computed
// from the data file's lines and timetables and the clock.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TransitServer
{
    /// <summary>
    /// Answers station searches, departure boards and route requests from TransitData's lines,
    /// timetables and the passed-in clock, not from any live feed. Each public method reads the
    /// query dictionary through the Get, Int, TryParseIn and TryTime helpers and returns a status
    /// and a body; malformed input gives a 400 body from BadRequest. Stations and Departures look
    /// stations up by distance or by id, and Departures merges every direction's trips within a
    /// 24-hour horizon, ordered by time and then by line name. Routes pairs stations within walking
    /// distance of the origin with stations within walking distance of the destination, builds
    /// direct and one-change journeys, and drops any that another journey beats, then keeps
    /// alternatives + 1 of them.
    /// </summary>
    public sealed class Transit
    {
        private static readonly TimeSpan Horizon = TimeSpan.FromHours(24);
        private readonly TransitData data;

        public Transit(TransitData data) => this.data = data;

        // ---- /v8/stations ------------------------------------------------------------------

        public (int Status, object Body) Stations(IDictionary<string, string> q, DateTimeOffset now)
        {
            if (!TryParseIn(q, data.StationSearchRadiusMetres, out double lat, out double lng, out double radius, out var error))
                return error;
            int maxPlaces = Int(q, "maxPlaces", 5, 1, 50);
            bool withTransports = (Get(q, "return") ?? "").Split(',').Contains("transport");

            var near = data.StationsNear(lat, lng, radius).Take(maxPlaces).ToList();
            if (near.Count == 0)
                return (200, new { stations = new object[0], notices = new[] { new { title = "No stations found", code = "noStationsFound" } } });

            var stations = near.Select(n =>
            {
                var station = new Dictionary<string, object> { ["place"] = PlaceOf(n.Station) };
                if (withTransports)
                    station["transports"] = data.DirectionsServing(n.Station).Select(TransportOf).ToList();
                return station;
            }).ToList();
            return (200, new { stations });
        }

        // ---- /v8/departures ----------------------------------------------------------------

        public (int Status, object Body) Departures(IDictionary<string, string> q, DateTimeOffset now)
        {
            if (!TryTime(q, "time", now, out var from, out var error)) return error;
            int maxPerBoard = Int(q, "maxPerBoard", 40, 1, 100);
            int maxPerTransport = Int(q, "maxPerTransport", int.MaxValue, 1, int.MaxValue);

            List<Station> stations;
            string ids = Get(q, "ids");
            if (!string.IsNullOrEmpty(ids))
            {
                stations = ids.Split(',').Select(id => id.Trim()).Distinct()
                              .Where(data.StationsById.ContainsKey).Select(id => data.StationsById[id]).ToList();
            }
            else if (Get(q, "in") != null)
            {
                if (!TryParseIn(q, 500, out double lat, out double lng, out double radius, out error)) return error;
                stations = data.StationsNear(lat, lng, radius).Select(n => n.Station)
                               .Take(Int(q, "maxPlaces", int.MaxValue, 1, int.MaxValue)).ToList();
            }
            else
            {
                return BadRequest("Either 'ids' or 'in' is required.");
            }

            var boards = stations.Select(s => new
            {
                place = PlaceOf(s),
                departures = DeparturesAt(s, from, maxPerBoard, maxPerTransport),
            }).ToList();
            return (200, new { boards });
        }

        /// <summary>
        /// Next departures at a station over all its lines and directions, the one ending here
        /// included (its headsign is the station's own name, as the real boards show it).
        /// </summary>
        private List<Dictionary<string, object>> DeparturesAt(Station station, DateTimeOffset from, int maxPerBoard, int maxPerTransport)
        {
            var found = new List<(Trip Trip, int Stop, DateTimeOffset Time)>();
            foreach (var dir in data.DirectionsServing(station))
            {
                int i = dir.IndexOf(station);
                // A late trip whose time has passed has not left yet.
                found.AddRange(dir.TripsAt(i, from.AddSeconds(-data.DelaySeconds), from + Horizon)
                                  .Select(t => (Trip: t, Stop: i, Time: t.TimeAt(i)))
                                  .Where(x => x.Time.AddSeconds(Delay(x.Trip)) >= from)
                                  .Take(maxPerTransport));
            }
            return found.OrderBy(x => x.Time).ThenBy(x => x.Trip.Direction.Line.Name).Take(maxPerBoard).Select(x =>
            {
                var departure = new Dictionary<string, object> { ["time"] = station.City.FormatTime(x.Time) };
                // Delays are not live here: a trip runs DelaySeconds late only when its number
                // modulo DelayEveryNthTrip equals DelayEveryNthTrip - 1 (with 5, trips 4, 9, 14
                // and so on), and a delay of 0 leaves the key out.
                int delay = Delay(x.Trip);
                if (delay != 0) departure["delay"] = delay;
                departure["transport"] = TransportOf(x.Trip.Direction);
                departure["agency"] = AgencyOf(x.Trip.Direction.Line);
                return departure;
            }).ToList();
        }

        /// <summary>Every n-th trip of a direction's day runs late, the same for all its stops.</summary>
        private int Delay(Trip trip) =>
            data.DelayEveryNthTrip > 0 && trip.Number % data.DelayEveryNthTrip == data.DelayEveryNthTrip - 1 ? data.DelaySeconds : 0;

        // ---- /v8/routes --------------------------------------------------------------------

        private sealed class Leg
        {
            public Trip Trip;
            public int From, To;
            public DateTimeOffset Departure => Trip.TimeAt(From);
            public DateTimeOffset Arrival => Trip.TimeAt(To);
        }

        private sealed class Journey
        {
            public double WalkIn, WalkOut;
            public List<Leg> Legs;
            public DateTimeOffset Depart, Arrive;
            public int Changes => Legs.Count - 1;
        }

        public (int Status, object Body) Routes(IDictionary<string, string> q, DateTimeOffset now)
        {
            if (!Geo.TryParsePoint(Get(q, "origin"), out double oLat, out double oLng))
                return BadRequest("Parameter 'origin' must be 'lat,lng'.");
            if (!Geo.TryParsePoint(Get(q, "destination"), out double dLat, out double dLng))
                return BadRequest("Parameter 'destination' must be 'lat,lng'.");
            if (!TryTime(q, "departureTime", now, out var start, out var error)) return error;
            int alternatives = Int(q, "alternatives", 0, 0, 6);
            int maxWalk = Int(q, "pedestrian[maxDistance]", 2000, 0, 6000);
            bool withSummary = (Get(q, "return") ?? "").Split(',').Contains("travelSummary");
            double speed = data.WalkingSpeedMetresPerSecond;

            var destinations = data.StationsNear(dLat, dLng, maxWalk).ToDictionary(n => n.Station, n => n.Distance);
            var journeys = new List<Journey>();
            foreach (var (board, walkIn) in data.StationsNear(oLat, oLng, maxWalk))
            {
                var atStation = start.AddSeconds(Math.Ceiling(walkIn / speed));
                foreach (var dir in data.DirectionsServing(board))
                {
                    int i = dir.IndexOf(board);
                    if (i == dir.Stops.Length - 1) continue;
                    // Enough first trips that, after dropping those that wait for the same later
                    // connection, alternatives + 1 routes are usually left.
                    foreach (var trip in dir.TripsAt(i, atStation, atStation + Horizon).Take(4 * (alternatives + 1) + 2))
                    {
                        for (int j = i + 1; j < dir.Stops.Length; j++)
                        {
                            var first = new Leg { Trip = trip, From = i, To = j };
                            var alight = dir.Stops[j];
                            if (destinations.TryGetValue(alight, out double walkOut))
                                journeys.Add(Make(walkIn, walkOut, first));
                            // One change, at the same station, onto another line.
                            foreach (var next in data.DirectionsServing(alight).Where(d => d.Line != dir.Line))
                            {
                                int i2 = next.IndexOf(alight);
                                if (i2 == next.Stops.Length - 1) continue;
                                var ready = first.Arrival.AddSeconds(data.TransferSeconds);
                                var trip2 = next.TripsAt(i2, ready, ready + Horizon).FirstOrDefault();
                                if (trip2 == null) continue;
                                for (int j2 = i2 + 1; j2 < next.Stops.Length; j2++)
                                {
                                    var end = next.Stops[j2];
                                    if (end != board && destinations.TryGetValue(end, out double walkOut2))
                                        journeys.Add(Make(walkIn, walkOut2, first, new Leg { Trip = trip2, From = i2, To = j2 }));
                                }
                            }
                        }
                    }
                }
            }

            // Keep only journeys no other one beats: leaving no earlier, arriving no later, changing no more.
            var kept = new List<Journey>();
            foreach (var j in journeys.OrderBy(j => j.Arrive).ThenByDescending(j => j.Depart).ThenBy(j => j.Changes).ThenBy(j => j.WalkIn + j.WalkOut))
                if (!kept.Any(k => k.Depart >= j.Depart && k.Arrive <= j.Arrive && k.Changes <= j.Changes))
                    kept.Add(j);

            if (kept.Count == 0)
                return (200, new { routes = new object[0], notices = new[] { new { title = "Couldn't find a route.", code = "noRouteFound" } } });

            var routes = kept.Take(alternatives + 1)
                             .Select((j, n) => RouteOf(j, "R" + n, oLat, oLng, dLat, dLng, withSummary))
                             .ToList();
            return (200, new { routes });

            Journey Make(double walkIn, double walkOut, params Leg[] legs) => new Journey
            {
                WalkIn = walkIn,
                WalkOut = walkOut,
                Legs = legs.ToList(),
                Depart = legs[0].Departure.AddSeconds(-Math.Ceiling(walkIn / speed)),
                Arrive = legs[^1].Arrival.AddSeconds(Math.Ceiling(walkOut / speed)),
            };
        }

        private object RouteOf(Journey j, string id, double oLat, double oLng, double dLat, double dLng, bool withSummary)
        {
            var sections = new List<Dictionary<string, object>>();
            var city = j.Legs[0].Trip.Direction.Line.City;
            var firstStop = j.Legs[0].Trip.Direction.Stops[j.Legs[0].From];
            var lastLeg = j.Legs[^1];
            var lastStop = lastLeg.Trip.Direction.Stops[lastLeg.To];

            if (Math.Round(j.WalkIn) >= 1)
                sections.Add(Walk(city, j.Depart, j.Legs[0].Departure, OpenPlace(oLat, oLng), PlaceOf(firstStop), j.WalkIn));
            foreach (var leg in j.Legs)
            {
                var stops = leg.Trip.Direction.Stops;
                double length = 0;
                for (int k = leg.From; k < leg.To; k++)
                    length += Geo.Distance(stops[k].Lat, stops[k].Lng, stops[k + 1].Lat, stops[k + 1].Lng);
                sections.Add(Section("transit", city, leg.Departure, PlaceOf(stops[leg.From]), leg.Arrival, PlaceOf(stops[leg.To]),
                    TransportOf(leg.Trip.Direction), (leg.Arrival - leg.Departure).TotalSeconds, length, AgencyOf(leg.Trip.Direction.Line)));
            }
            if (Math.Round(j.WalkOut) >= 1)
                sections.Add(Walk(city, lastLeg.Arrival, j.Arrive, PlaceOf(lastStop), OpenPlace(dLat, dLng), j.WalkOut));

            for (int n = 0; n < sections.Count; n++)
            {
                sections[n]["id"] = id + "-S" + n;
                if (!withSummary) sections[n].Remove("travelSummary");
            }
            return new { id, sections };

            Dictionary<string, object> Walk(City c, DateTimeOffset dep, DateTimeOffset arr, object from, object to, double metres) =>
                Section("pedestrian", c, dep, from, arr, to, new { mode = "pedestrian" }, (arr - dep).TotalSeconds, metres, null);
        }

        private static Dictionary<string, object> Section(string type, City city, DateTimeOffset dep, object depPlace,
            DateTimeOffset arr, object arrPlace, object transport, double seconds, double metres, object agency)
        {
            var section = new Dictionary<string, object>
            {
                ["id"] = null,
                ["type"] = type,
                ["departure"] = new { time = city.FormatTime(dep), place = depPlace },
                ["arrival"] = new { time = city.FormatTime(arr), place = arrPlace },
                ["transport"] = transport,
            };
            if (agency != null) section["agency"] = agency;
            section["travelSummary"] = new { duration = (int)Math.Round(seconds), length = (int)Math.Round(metres) };
            return section;
        }

        // ---- shapes ------------------------------------------------------------------------

        public static object PlaceOf(Station s) =>
            new { name = s.Name, type = "station", location = new { lat = s.Lat, lng = s.Lng }, id = s.Id };

        private static object OpenPlace(double lat, double lng) =>
            new { type = "place", location = new { lat, lng } };

        public static object TransportOf(Direction d) => new
        {
            mode = d.Line.Mode,
            name = d.Line.Name,
            category = d.Line.Category,
            headsign = d.Headsign,
            color = d.Line.Color,
            textColor = d.Line.TextColor,
        };

        private static object AgencyOf(Line line) =>
            new { id = line.AgencyInfo.Id, name = line.AgencyInfo.Name, website = line.AgencyInfo.Website };

        // ---- query helpers -----------------------------------------------------------------

        private static string Get(IDictionary<string, string> q, string key) => q.TryGetValue(key, out var v) ? v : null;

        private static int Int(IDictionary<string, string> q, string key, int fallback, int min, int max) =>
            int.TryParse(Get(q, key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? Math.Clamp(v, min, max) : fallback;

        /// <summary>in=lat,lng or in=lat,lng;r=metres.</summary>
        private static bool TryParseIn(IDictionary<string, string> q, double defaultRadius,
            out double lat, out double lng, out double radius, out (int, object) error)
        {
            radius = defaultRadius;
            lat = lng = 0;
            error = default;
            var parts = (Get(q, "in") ?? "").Split(';');
            if (!Geo.TryParsePoint(parts[0], out lat, out lng))
            {
                error = BadRequest("Parameter 'in' must be 'lat,lng' or 'lat,lng;r=metres'.");
                return false;
            }
            foreach (var part in parts.Skip(1))
            {
                if (part.StartsWith("r=") && double.TryParse(part.Substring(2), NumberStyles.Float, CultureInfo.InvariantCulture, out double r) && r > 0)
                    radius = r;
                else
                {
                    error = BadRequest($"Unknown part '{part}' of parameter 'in'.");
                    return false;
                }
            }
            return true;
        }

        private static bool TryTime(IDictionary<string, string> q, string key, DateTimeOffset now, out DateTimeOffset time, out (int, object) error)
        {
            error = default;
            time = now;
            var text = Get(q, key);
            if (text == null) return true;
            if (DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out time)) return true;
            error = BadRequest($"Parameter '{key}' must be an ISO 8601 time.");
            return false;
        }

        private static (int, object) BadRequest(string cause) =>
            (400, new { title = "Malformed request", status = 400, code = "E605001", cause, action = "", correlationId = Guid.NewGuid().ToString() });
    }
}
