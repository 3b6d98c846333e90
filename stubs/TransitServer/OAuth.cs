// Stand-in of HERE OAuth / HERE Public Transit v8 / Google Places for the myDepartures app,
// not the real service. This file: POST /oauth2/token (OAuth 1.0 HMAC-SHA256 signed
// client-credentials grant) and the bearer tokens it hands out. A token carries its expiry and
// a signature made with the data file's token key, so any run of the stand-in accepts it.

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace TransitServer
{
    public sealed class OAuth
    {
        private readonly TransitData data;
        private readonly Func<DateTimeOffset> clock;
        private readonly ConcurrentDictionary<string, DateTimeOffset> usedNonces = new();

        public OAuth(TransitData data, Func<DateTimeOffset> clock)
        {
            this.data = data;
            this.clock = clock;
        }

        /// <summary>Answers a token request: (status, JSON body).</summary>
        public (int Status, object Body) IssueToken(string method, string scheme, string host, string rawPath,
            string authorizationHeader, IReadOnlyList<KeyValuePair<string, string>> queryAndBodyParams)
        {
            if (authorizationHeader == null || !authorizationHeader.StartsWith("OAuth ", StringComparison.OrdinalIgnoreCase))
                return Error(401202, "Invalid Client Authorization header, expecting signed request format.");

            var header = ParseHeader(authorizationHeader.Substring(6));
            header.TryGetValue("oauth_consumer_key", out var consumerKey);
            header.TryGetValue("oauth_signature", out var signature);
            header.TryGetValue("oauth_signature_method", out var signatureMethod);
            header.TryGetValue("oauth_timestamp", out var timestampText);
            header.TryGetValue("oauth_nonce", out var nonce);
            if (consumerKey == null || signature == null || timestampText == null || nonce == null)
                return Error(401202, "Invalid Client Authorization header, expecting signed request format.");
            if (signatureMethod != "HMAC-SHA256")
                return Error(401201, "Invalid signature method, only HMAC-SHA256 is supported.");
            if (header.TryGetValue("oauth_version", out var version) && version != "1.0")
                return Error(401202, "Invalid oauth_version, expecting 1.0.");
            // Only the single consumer key from the data file is known. Any other key gets the
            // same 401300 answer as a bad signature, so the two cases can't be told apart.
            if (consumerKey != data.ConsumerKey)
                return Error(401300, "Signature mismatch. Authorization signature or client credential is wrong.");

            var now = clock();
            if (!long.TryParse(timestampText, out long timestamp) ||
                Math.Abs(now.ToUnixTimeSeconds() - timestamp) > data.TimestampToleranceSeconds)
                return Error(401204, "Time stamp is outside the valid period.");

            // Signature base string as RFC 5849 section 3.4.1 builds it.
            var parameters = header.Where(p => p.Key.StartsWith("oauth_") && p.Key != "oauth_signature")
                                   .Concat(queryAndBodyParams)
                                   .Select(p => (Key: Encode(p.Key), Value: Encode(p.Value)))
                                   .OrderBy(p => p.Key, StringComparer.Ordinal)
                                   .ThenBy(p => p.Value, StringComparer.Ordinal)
                                   .Select(p => p.Key + "=" + p.Value);
            string baseUri = scheme.ToLowerInvariant() + "://" + NormalizeHost(scheme, host) + rawPath;
            string baseString = method.ToUpperInvariant() + "&" + Encode(baseUri) + "&" + Encode(string.Join("&", parameters));
            string expected = Sign(baseString, Encode(data.ConsumerSecret) + "&");

            if (!CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(expected), Encoding.ASCII.GetBytes(signature)))
                return Error(401300, "Signature mismatch. Authorization signature or client credential is wrong.");

            // A nonce may be used once within the time window.
            foreach (var old in usedNonces.Where(n => n.Value < now.AddSeconds(-2 * data.TimestampToleranceSeconds)).ToList())
                usedNonces.TryRemove(old.Key, out _);
            if (!usedNonces.TryAdd(consumerKey + ":" + timestamp + ":" + nonce, now))
                return Error(401205, "Nonce was already used.");

            string grantType = queryAndBodyParams.FirstOrDefault(p => p.Key == "grant_type").Value;
            if (grantType != "client_credentials")
                return (400, new
                {
                    errorId = "ERROR-" + Guid.NewGuid(),
                    httpStatus = 400,
                    errorCode = 400200,
                    message = "Invalid grant_type, expecting client_credentials.",
                    error = "unsupported_grant_type",
                    error_description = "errorCode: '400200'. Invalid grant_type, expecting client_credentials.",
                });

            int lifetime = data.TokenLifetimeSeconds;
            // The token is this stub's own "expiry.random.signature" string. Nothing is stored on
            // the server, so a token can't be revoked before it expires. CheckBearer validates it
            // only by its signature with data.TokenKey and its embedded expiry.
            string token = NewToken(now.AddSeconds(lifetime));
            return (200, new { access_token = token, token_type = "bearer", expires_in = lifetime });
        }

        /// <summary>Checks "Authorization: Bearer ..."; null when valid, else the 401 body.</summary>
        public object CheckBearer(string authorizationHeader)
        {
            const string prefix = "Bearer ";
            if (authorizationHeader == null || !authorizationHeader.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                return new { error = "Unauthorized", error_description = "No credentials found" };
            string token = authorizationHeader.Substring(prefix.Length).Trim();
            // payload "expiry.random" (expiry in Unix milliseconds), then "." and its signature
            string[] fields = token.Split('.');
            // Any token whose first two fields sign to the third under data.TokenKey passes,
            // including one issued by an earlier run with the same data file.
            if (fields.Length != 3 ||
                !CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(Sign(fields[0] + "." + fields[1], data.TokenKey)), Encoding.ASCII.GetBytes(fields[2])) ||
                !long.TryParse(fields[0], out long expiry))
                return new { error = "Unauthorized", error_description = "Token Validation Failure - invalid token" };
            if (clock().ToUnixTimeMilliseconds() >= expiry)
                return new { error = "Unauthorized", error_description = "Token Validation Failure - token is expired" };
            return null;
        }

        private static (int, object) Error(int code, string message) => (401, new
        {
            errorId = "ERROR-" + Guid.NewGuid(),
            httpStatus = 401,
            errorCode = code,
            message,
            error = "invalid_request",
            error_description = $"errorCode: '{code}'. {message}",
        });

        /// <summary>oauth_consumer_key="a", oauth_nonce="b", ... with percent-encoded values.</summary>
        private static Dictionary<string, string> ParseHeader(string text)
        {
            var result = new Dictionary<string, string>();
            foreach (var part in text.Split(','))
            {
                int eq = part.IndexOf('=');
                if (eq < 0) continue;
                string key = Uri.UnescapeDataString(part.Substring(0, eq).Trim());
                string value = part.Substring(eq + 1).Trim();
                if (value.Length >= 2 && value[0] == '"' && value[^1] == '"') value = value[1..^1];
                if (key != "realm") result[key] = Uri.UnescapeDataString(value);
            }
            return result;
        }

        /// <summary>Host as the client addressed it, lower case, without the scheme's default port.</summary>
        private static string NormalizeHost(string scheme, string host)
        {
            host = (host ?? "").ToLowerInvariant();
            if ((scheme == "http" && host.EndsWith(":80")) || (scheme == "https" && host.EndsWith(":443")))
                host = host.Substring(0, host.LastIndexOf(':'));
            return host;
        }

        /// <summary>RFC 3986 percent-encoding: everything but ALPHA DIGIT - . _ ~.</summary>
        private static string Encode(string value) => Uri.EscapeDataString(value ?? "");

        private static string Sign(string baseString, string key)
        {
            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key));
            return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(baseString)));
        }

        private string NewToken(DateTimeOffset expiry)
        {
            string payload = expiry.ToUnixTimeMilliseconds() + "." + Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
            return payload + "." + Sign(payload, data.TokenKey);
        }
    }
}
