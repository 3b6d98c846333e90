// Stand-in of HERE OAuth / HERE Public Transit v8 / Google Places for the myDepartures app,
// not the real service. This file: GET /maps/api/place/findplacefromtext/json.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace TransitServer
{
    public sealed class PlaceSearch
    {
        private readonly TransitData data;

        public PlaceSearch(TransitData data) => this.data = data;

        /// <summary>Google answers 200 with a status field in every case.</summary>
        public object Find(IDictionary<string, string> query)
        {
            query.TryGetValue("key", out var key);
            query.TryGetValue("input", out var input);
            query.TryGetValue("inputtype", out var inputType);
            query.TryGetValue("fields", out var fieldsText);

            if (string.IsNullOrEmpty(key))
                return Denied("You must use an API key to authenticate each request to Google Maps Platform APIs. " +
                              "For additional information, please refer to http://g.co/dev/maps-no-account");
            if (key != data.MapsApiKey)
                return Denied("The provided API key is invalid.");
            if (string.IsNullOrWhiteSpace(input))
                return new { candidates = new object[0], error_message = "Invalid request. Missing the 'input' parameter.", status = "INVALID_REQUEST" };
            if (inputType != "textquery" && inputType != "phonenumber")
                return new { candidates = new object[0], error_message = "Invalid request. Invalid 'inputtype' parameter.", status = "INVALID_REQUEST" };

            var fields = new HashSet<string>((fieldsText ?? "").Split(',').Select(f => f.Trim()), StringComparer.Ordinal);
            // A phonenumber query never finds anything here; it always ends in ZERO_RESULTS, where
            // Google looks the place up by its phone number.
            var best = inputType == "textquery" ? BestMatch(input) : null;
            if (best == null)
                return new { candidates = new object[0], status = "ZERO_RESULTS" };

            var candidate = new Dictionary<string, object>();
            // This is built as "name, city, country" from the data file rather than being a full
            // street address.
            if (fields.Contains("formatted_address")) candidate["formatted_address"] = $"{best.Value.Name}, {best.Value.City.Name}, {best.Value.City.Country}";
            if (fields.Contains("geometry") || fields.Contains("geometry/location"))
                candidate["geometry"] = Geometry(best.Value.Lat, best.Value.Lng);
            if (fields.Contains("name")) candidate["name"] = best.Value.Name;
            if (fields.Count == 0 || fields.Contains("place_id")) candidate["place_id"] = best.Value.Id;
            return new { candidates = new[] { candidate }, status = "OK" };
        }

        private static object Denied(string message) =>
            new { candidates = new object[0], error_message = message, status = "REQUEST_DENIED" };

        private static object Geometry(double lat, double lng)
        {
            const double half = 0.00135; // about 150 m, the size of Google's viewport for a single place
            return new
            {
                location = new { lat, lng },
                viewport = new
                {
                    northeast = new { lat = Math.Round(lat + half, 7), lng = Math.Round(lng + half, 7) },
                    southwest = new { lat = Math.Round(lat - half, 7), lng = Math.Round(lng - half, 7) },
                },
            };
        }

        private record struct Match(string Id, string Name, City City, double Lat, double Lng, int Rank);

        /// <summary>
        /// The whole input as a case- and accent-insensitive substring of a named place (or its
        /// aliases, or "name, city") or of a station name. Exact names rank above prefixes above
        /// other substrings, named places above stations.
        /// </summary>
        private Match? BestMatch(string input)
        {
            string needle = Fold(input);
            var matches = new List<Match>();
            foreach (var city in data.Cities)
            {
                foreach (var p in city.Places)
                {
                    int rank = new[] { p.Name }.Concat(p.Aliases).SelectMany(n => new[] { n, n + ", " + city.Name })
                                               .Select(n => Rank(Fold(n), needle)).Min();
                    if (rank < int.MaxValue)
                        matches.Add(new Match(city.Id + "-place-" + Slug(p.Name), p.Name, city, p.Lat, p.Lng, rank * 2));
                }
                foreach (var s in city.Stations)
                {
                    int rank = Math.Min(Rank(Fold(s.Name), needle), Rank(Fold(s.Name + ", " + city.Name), needle));
                    if (rank < int.MaxValue)
                        matches.Add(new Match(s.Id, s.Name, city, s.Lat, s.Lng, rank * 2 + 1));
                }
            }
            // Only places and stations in the data file can match, and only when the folded input
            // is a substring of a folded name. There is no fuzzy or nearby search over a wider
            // database.
            return matches.Count == 0 ? null : matches.OrderBy(m => m.Rank).ThenBy(m => m.Name.Length).First();
        }

        private static int Rank(string name, string needle) =>
            name == needle ? 0 : name.StartsWith(needle, StringComparison.Ordinal) ? 1 :
            name.Contains(needle, StringComparison.Ordinal) ? 2 : int.MaxValue;

        private static string Slug(string name) =>
            string.Concat(Fold(name).Select(c => char.IsLetterOrDigit(c) ? c : '-')).Trim('-');

        /// <summary>
        /// Lower case, without accents, apostrophes and dots, hyphens as spaces, runs of spaces made one:
        /// "Náměstí  Míru" → "namesti miru", "King's Cross St. Pancras" → "kings cross st pancras".
        /// </summary>
        public static string Fold(string text)
        {
            string decomposed;
            try { decomposed = text.Normalize(NormalizationForm.FormD); }
            catch (PlatformNotSupportedException) { decomposed = text; }
            var sb = new StringBuilder();
            foreach (char c in decomposed)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark) continue;
                char lower = char.ToLowerInvariant(c);
                if (lower == 'ß') { sb.Append("ss"); continue; }
                if (lower == '\'' || lower == '\u2019' || lower == '.') continue;
                if (char.IsWhiteSpace(lower) || lower == '-')
                {
                    if (sb.Length > 0 && sb[^1] != ' ') sb.Append(' ');
                    continue;
                }
                sb.Append(lower);
            }
            return sb.ToString().Trim();
        }
    }
}
