/*
 * Gets an OAuth 1.0 client-credentials token by signing a POST with HMAC-SHA256, then uses a
 * bearer token to query transit endpoints: stations near a point, departures by ids or by area,
 * and routes between two points. Responses are deserialized with Newtonsoft. Each public call
 * raises UpdateStarted and UpdateFinished around its work. Errors are sent to App Center Crashes
 * and rethrown. A 401 empties the stored "AuthToken" and zeroes "AuthTokenExpIn" through
 * DataStoreHelper. Base URLs and credentials come from Android string resources, and each request
 * builds and disposes its own HttpClient.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using myDepartures.Model_HereAPI2;
using Microsoft.AppCenter.Crashes;

namespace myDepartures
{
    public class HereApi
    {
        /// <summary>
        /// Raised when a request cycle begins. Authorization raises it only after the POST has
        /// answered; the GET methods raise it before building their request.
        /// </summary>
        public event EventHandler? UpdateStarted;
        /// <summary>
        /// Raised once for each started cycle. On the cancellation paths the sender gets null args
        /// instead of EventArgs.Empty.
        /// </summary>
        public event EventHandler? UpdateFinished;

        /// <summary>
        /// Builds the OAuth signature base string from the method, the escaped URL and the escaped
        /// parameter string, then signs it. The key is the escaped secret plus "&amp;", with an
        /// empty token secret. It sends the resulting header with a form body
        /// grant_type=client_credentials and returns the deserialized JSON.
        /// </summary>
        public async Task<AuthResponse> Authorization()
        {
            try
            {
                // Create a POST request with dynamic content
                string url = Android.App.Application.Context.GetString(Resource.String.here_account_url) + "/oauth2/token";
                string oauthAppKey = Android.App.Application.Context.GetString(Resource.String.kh_app_id);
                string oauthSecret = Android.App.Application.Context.GetString(Resource.String.kh_app_sec);

                // Generate oauth_nonce (use a new random string for each request)
                string oauthNonce = Guid.NewGuid().ToString();
                // Seconds since the Unix epoch, the unit the OAuth timestamp parameter expects.
                long oauthTimestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

                // Create oauth_signature_base_string
                string baseString = $"grant_type=client_credentials&oauth_consumer_key={oauthAppKey}" +
                                    $"&oauth_nonce={oauthNonce}&oauth_signature_method=HMAC-SHA256" +
                                    $"&oauth_timestamp={oauthTimestamp}&oauth_version=1.0";

                // Encode parameters
                List<string> keyValueParams = new List<string>();
                // The literal above already lists its parameters in alphabetical order, which
                // OAuth's normalized string requires; nothing here sorts them. A new parameter
                // must be inserted in the right place.
                foreach (var param in baseString.Split('&').ToList())
                {
                    // Each "key=value" pair is escaped as a whole, so "oauth_version=1.0" becomes
                    // "oauth_version%3D1.0". Split('=')[1] takes only the text up to the next '=',
                    // so keys and values must contain no '=' or '&'.
                    keyValueParams.Add(Uri.EscapeDataString(param.Split('=')[0] + "=" + param.Split('=')[1].Trim()));
                }
                // Joining with "%26" gives the parameter string in its once-escaped form, e.g.
                // "grant_type%3Dclient_credentials%26oauth_consumer_key%3D…".
                string sortedParams = string.Join(Uri.EscapeDataString("&"), keyValueParams.ToArray());

                // Create the final signature base string
                string signatureBaseString = $"POST&{Uri.EscapeDataString(url)}&{sortedParams}";

                // Sign the base string using HMAC-SHA256 with the secret key
                string oauthSignature = CreateSignature(signatureBaseString, Uri.EscapeDataString(oauthSecret) + "&");

                // Create the Authorization header
                string authorizationHeader = $"OAuth oauth_consumer_key=\"{oauthAppKey}\"," +
                                             $"oauth_signature_method=\"HMAC-SHA256\"," +
                                             $"oauth_timestamp=\"{oauthTimestamp}\"," +
                                             $"oauth_nonce=\"{oauthNonce}\"," +
                                             $"oauth_version=\"1.0\"," +
                                             $"oauth_signature=\"{Uri.EscapeDataString(oauthSignature)}\"";

                // The client is disposed when this block ends, after the events and the return or
                // throw.
                using (HttpClient client = new HttpClient())
                {
                    // Add the Authorization header to the request
                    client.DefaultRequestHeaders.Add("Authorization", authorizationHeader);

                    // Send the POST request
                    HttpResponseMessage response = await client.PostAsync(
                        url, new StringContent($"grant_type=" + Uri.EscapeDataString("client_credentials"),
                        Encoding.UTF8, "application/x-www-form-urlencoded"));

                    // UpdateStarted is raised here, where the finally block below is sure to raise
                    // its UpdateFinished, so listeners see one pair for each answered attempt.
                    UpdateStarted?.Invoke(this, EventArgs.Empty);
                    // This inner try makes the finally below raise UpdateFinished on success, on a
                    // non-success status and on deserialization errors alike.
                    try
                    {
                        // Ensure the request was successful
                        if (!response.IsSuccessStatusCode)
                        {
                            // For debuging
                            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                            {
                                // Clears the stored token and its expiry, so the stored values no
                                // longer hold a token the server rejected.
                                DataStoreHelper.SaveValue("AuthToken", string.Empty);
                                DataStoreHelper.SaveValue("AuthTokenExpIn", 0L);
                            }

                            // No data
                            throw new Exception(response.StatusCode.ToString());
                        }

                        // Get the response
                        string jsonResponse = await response.Content.ReadAsStringAsync();

                        // Desirialize
                        AuthResponse? data = JsonConvert.DeserializeObject<AuthResponse>(jsonResponse);

                        // Return result
                        return data;
                    }
                    catch (Exception e)
                    {
                        // The exception passes on to the outer catch, so a failure after the
                        // response is tracked twice.
                        Crashes.TrackError(e);
                        throw e;
                    }
                    finally
                    {
                        UpdateFinished?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures before a response exists, such as resource lookup, signing or sending,
                // are tracked only here and raise neither update event.
                Crashes.TrackError(e);
                throw e;
            }
        }

        /// <summary>
        /// Asks for stations around lat,lon and includes their transport data. The coordinates use
        /// the invariant culture so the decimal separator is always '.'. For example, 52.52 stays
        /// "52.52" under a locale that would write "52,52" and break the comma-separated pair.
        /// </summary>
        public async Task<StationsResponse> GetStations(double lat, double lon, string authToken, CancellationToken cancellationToken)
        {
            // UpdateStarted is raised before any request work. Each path below that leaves the
            // method must raise UpdateFinished exactly once. Send failures do it in their own
            // catches, because the finally block is only attached to the second try.
            UpdateStarted?.Invoke(this, EventArgs.Empty);

            // Get the result from the request, this could throw an execption that should be catch in the  call using this method.
            string paramsQuery = $"{Android.App.Application.Context.GetString(Resource.String.here_transit_url)}/v8/stations?in={lat.ToString(CultureInfo.InvariantCulture)},{lon.ToString(CultureInfo.InvariantCulture)}&return=transport";
            string jsonResponse = string.Empty;
            Uri uri = new Uri(new Uri("ms-appx://"), paramsQuery);
            // A new HttpClient is created per call and disposed when the call ends.
            using HttpClient client = new HttpClient();
            // The token is used as passed. An expired one comes back as 401 and takes the branch
            // that clears the stored token.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken);
            HttpResponseMessage response;
            try
            {
                // ResponseContentRead waits for the whole body. Cancelling the token, or reaching
                // HttpClient's timeout, ends the call with TaskCanceledException.
                response = await client.GetAsync(uri, HttpCompletionOption.ResponseContentRead, cancellationToken);
                // The body is already buffered by the option above; this keeps it readable in the
                // second try.
                await response.Content.LoadIntoBufferAsync();
            }
            catch (TaskCanceledException ex)
            {
                // Track
                Crashes.TrackError(ex);

                // Stop
                UpdateFinished?.Invoke(this, null);

                // No data
                throw ex;
            }
            catch (Exception e)
            {
                // Covers every send failure other than cancellation, e.g. no network.
                Crashes.TrackError(e);
                UpdateFinished?.Invoke(this, EventArgs.Empty);
                throw e;
            }
            // Ensure the request was successful
            try
            {
                // A non-success status becomes an exception whose message is the status name, e.g.
                // "NotFound" or "Unauthorized".
                if (!response.IsSuccessStatusCode)
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        DataStoreHelper.SaveValue("AuthToken", string.Empty);
                        DataStoreHelper.SaveValue("AuthTokenExpIn", 0L);
                    }

                    // No data
                    throw new Exception(response.StatusCode.ToString());
                }
                jsonResponse = await response.Content.ReadAsStringAsync();

                // Desirialize
                StationsResponse? data = JsonConvert.DeserializeObject<StationsResponse>(jsonResponse);

                // Return result
                return data;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                throw e;
            }
            finally
            {
                // Runs on return as well as on throw. The response is disposed before listeners
                // hear UpdateFinished.
                response.Dispose();
                UpdateFinished?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Departures for the given station ids, at most 50 per board and 10 per transport. ids
        /// goes into the query unescaped, so the caller must pass it already in query form.
        /// </summary>
        public async Task<NextDepartureResponse> GetNextDepartures(string ids, string authToken,
            CancellationToken cancellationToken)
        {
            UpdateStarted?.Invoke(this, EventArgs.Empty);

            // Get the result from the request, this could throw an execption that should be catch in the  call using this method.
            string paramsQuery = $"{Android.App.Application.Context.GetString(Resource.String.here_transit_url)}/v8/departures?ids={ids}&maxPerBoard=50&maxPerTransport=10";
            string jsonResponse = string.Empty;
            Uri uri = new Uri(new Uri("ms-appx://"), paramsQuery);
            using HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken);
            // Starts as null so the catch below can test whether GetAsync returned before the
            // failure.
            HttpResponseMessage? response = null;
            try
            {
                response = await client.GetAsync(uri, HttpCompletionOption.ResponseContentRead, cancellationToken);
                await response.Content.LoadIntoBufferAsync();
            }
            catch (TaskCanceledException ex)
            {
                // Track
                Crashes.TrackError(ex);

                // Stop
                UpdateFinished?.Invoke(this, null);

                // No data
                throw ex;
            }
            catch (Exception e)
            {
                // response is non-null here only if GetAsync returned and LoadIntoBufferAsync then
                // threw. Only then can its status be 401 and clear the token.
                if (response?.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    DataStoreHelper.SaveValue("AuthToken", string.Empty);
                    DataStoreHelper.SaveValue("AuthTokenExpIn", 0L);
                }

                // Track
                Crashes.TrackError(e);

                // Stop
                UpdateFinished?.Invoke(this, EventArgs.Empty);

                // No data
                throw e;
            }
            // Ensure the request was successful
            try
            {
                // A 401 returned normally reaches this branch, not the one above, so the stored
                // token is cleared here too.
                if (!response.IsSuccessStatusCode)
                {
                    // Get status
                    var status = response.StatusCode;
                    // Same token reset as in GetStations; the message of the thrown exception
                    // carries the status name.
                    if (status == System.Net.HttpStatusCode.Unauthorized)
                    {
                        DataStoreHelper.SaveValue("AuthToken", string.Empty);
                        DataStoreHelper.SaveValue("AuthTokenExpIn", 0L);
                    }

                    // No data
                    throw new Exception(status.ToString());
                }
                // Read from the buffer loaded in the first try.
                jsonResponse = await response.Content.ReadAsStringAsync();

                // Desirialize
                NextDepartureResponse? data = JsonConvert.DeserializeObject<NextDepartureResponse>(jsonResponse);

                // Return result
                return data;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                throw e;
            }
            finally
            {
                // response is never null here: the first try either assigned it or the method
                // already left through one of its catches.
                response.Dispose();
                UpdateFinished?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Departures within radius of a point, sent as "in=lat,lon;r=radius", e.g.
        /// "in=52.52,13.4;r=500". The ';' goes in unescaped, and the same caps apply as in the
        /// id-based overload.
        /// </summary>
        public async Task<NextDepartureResponse> GetNextDepartures(double latitude, double longitude, int radius,
            string authToken, CancellationToken cancellationToken)
        {
            UpdateStarted?.Invoke(this, EventArgs.Empty);

            // Get the result from the request, this could throw an execption that should be catch in the  call using this method.
            string paramsQuery = $"{Android.App.Application.Context.GetString(Resource.String.here_transit_url)}/v8/departures?in={latitude.ToString(CultureInfo.InvariantCulture)},{longitude.ToString(CultureInfo.InvariantCulture)};r={radius}&maxPerBoard=50&maxPerTransport=10";
            string jsonResponse = string.Empty;
            Uri uri = new Uri(new Uri("ms-appx://"), paramsQuery);
            using HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken);
            HttpResponseMessage? response = null;
            try
            {
                response = await client.GetAsync(uri, HttpCompletionOption.ResponseContentRead, cancellationToken);
                await response.Content.LoadIntoBufferAsync();
            }
            catch (TaskCanceledException ex)
            {
                // Track
                Crashes.TrackError(ex);

                // Stop
                UpdateFinished?.Invoke(this, null);

                // No data
                throw ex;
            }
            catch (Exception e)
            {
                // As in the id-based overload, this can only fire when a response arrived but
                // buffering it failed.
                if (response?.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    DataStoreHelper.SaveValue("AuthToken", string.Empty);
                    DataStoreHelper.SaveValue("AuthTokenExpIn", 0L);
                }
                
                // Track
                Crashes.TrackError(e);

                // Stop
                UpdateFinished?.Invoke(this, EventArgs.Empty);

                // No data
                throw e;
            }
            // Ensure the request was successful
            try
            {
                // Any non-2xx status ends here, and only 401 touches the stored token.
                if (!response.IsSuccessStatusCode)
                {
                    // Get status
                    var status = response.StatusCode;
                    if (status == System.Net.HttpStatusCode.Unauthorized)
                    {
                        DataStoreHelper.SaveValue("AuthToken", string.Empty);
                        DataStoreHelper.SaveValue("AuthTokenExpIn", 0L);
                    }

                    // No data
                    throw new Exception(status.ToString());
                }
                // Deserialized with the same NextDepartureResponse model as the id-based overload.
                jsonResponse = await response.Content.ReadAsStringAsync();

                // Desirialize
                NextDepartureResponse? data = JsonConvert.DeserializeObject<NextDepartureResponse>(jsonResponse);

                // Return result
                return data;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                throw e;
            }
            finally
            {
                // Disposes the response and ends the cycle whatever the try above did.
                response.Dispose();
                UpdateFinished?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Routes from origin to destination. Walking legs are limited by
        /// pedestrian[maxDistance]=500, and only the travel summary is returned. Both points go
        /// into the query unescaped, so the caller must format them.
        /// </summary>
        public async Task<TransitRouteResponse> GetTransitRoute(string origin, string destination, string authToken,
            CancellationToken cancellationToken)
        {
            UpdateStarted?.Invoke(this, EventArgs.Empty);

            // Get the result from the request, this could throw an execption that should be catch in the  call using this method. Limited to show only 6 results
            string paramsQuery = $"{Android.App.Application.Context.GetString(Resource.String.here_transit_url)}/v8/routes?origin={origin}&destination={destination}&alternatives=6&pedestrian[maxDistance]=500&return=travelSummary";
            string jsonResponse = string.Empty;
            Uri uri = new Uri(new Uri("ms-appx://"), paramsQuery);
            using HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken);
            HttpResponseMessage? response = null;
            try
            {
                response = await client.GetAsync(uri, HttpCompletionOption.ResponseContentRead, cancellationToken);
                await response.Content.LoadIntoBufferAsync();
            }
            catch (TaskCanceledException ex)
            {
                // Track
                Crashes.TrackError(ex);

                // Stop
                UpdateFinished?.Invoke(this, null);

                // No data
                throw ex;
            }
            catch (Exception e)
            {
                // Reached only when a response exists but buffering it failed.
                if (response?.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    DataStoreHelper.SaveValue("AuthToken", string.Empty);
                    DataStoreHelper.SaveValue("AuthTokenExpIn", 0L);
                }

                // Track
                Crashes.TrackError(e);

                // Stop
                UpdateFinished?.Invoke(this, EventArgs.Empty);

                // No data
                throw e;
            }
            // Ensure the request was successful
            try
            {
                // A 401 here resets the stored token before the status is thrown as an exception.
                if (!response.IsSuccessStatusCode)
                {
                    // Get status
                    var status = response.StatusCode;
                    if (status == System.Net.HttpStatusCode.Unauthorized)
                    {
                        DataStoreHelper.SaveValue("AuthToken", string.Empty);
                        DataStoreHelper.SaveValue("AuthTokenExpIn", 0L);
                    }

                    // No data
                    throw new Exception(status.ToString());
                }
                // The body is read only for a successful status.
                jsonResponse = await response.Content.ReadAsStringAsync();

                // Desirialize
                TransitRouteResponse? data = JsonConvert.DeserializeObject<TransitRouteResponse>(jsonResponse);

                // Return result
                return data;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                throw e;
            }
            finally
            {
                // Disposes the response and raises UpdateFinished for both the success and the
                // failure paths of the second try.
                response.Dispose();
                UpdateFinished?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns the Base64 HMAC-SHA256 of message keyed by secret. The 32-byte hash always gives
        /// 44 characters ending in one '='. Authorization escapes that before putting it in the
        /// header.
        /// </summary>
        private string CreateSignature(string message, string secret)
        {
            // A null secret becomes an empty key, so the call still produces a hash instead of
            // throwing.
            secret = secret ?? "";
            // ASCII encoding turns each non-ASCII character into '?', so both strings must be
            // ASCII; the escaped inputs from Authorization are.
            var encoding = new ASCIIEncoding();
            byte[] keyByte = encoding.GetBytes(secret);
            byte[] messageBytes = encoding.GetBytes(message);
            using (var hmacsha256 = new HMACSHA256(keyByte))
            {
                byte[] hashmessage = hmacsha256.ComputeHash(messageBytes);
                return Convert.ToBase64String(hashmessage);
            }
        }
    }
}
