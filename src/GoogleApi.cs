/*
 * Looks up a place's coordinates by sending a text query to a maps place-search endpoint and
 * turning the JSON reply into a PlaceResponse. GetPlaceLocation raises UpdateStarted after its
 * empty-string check. It raises UpdateFinished when the request is cancelled, when the transport
 * fails, or once the reply has been handled in its finally block. Errors along the way are
 * reported to App Center Crashes and rethrown to the caller.
 */
using Microsoft.AppCenter.Crashes;
using myDepartures.Model_GoogleAPI;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Application = Android.App.Application;

namespace myDepartures
{
    public class GoogleApi
    {
        public GoogleApi()
        {
        }

        public event EventHandler UpdateStarted;

        public event EventHandler UpdateFinished;

        public async Task<PlaceResponse> GetPlaceLocation(string place, CancellationToken cancellationToken)
        {
            // A null or empty query is rejected before UpdateStarted fires, so listeners see
            // neither a start nor a finish event for it.
            if (string.IsNullOrEmpty(place))
            {
                throw new Exception("Search string cannot be empty!");
            }
            UpdateStarted?.Invoke(this, EventArgs.Empty);

            string response = string.Empty;
            // The base address and the key come from string resources. If the resource address is
            // absolute, it replaces the ms-appx base when the two are combined.
            var uri = new Uri(new Uri("ms-appx://"), $"{Application.Context.GetString(Resource.String.google_maps_url)}/maps/api/place/findplacefromtext/json?input={place}&inputtype=textquery&fields=geometry&key={Application.Context.GetString(Resource.String.MapApiKey)}");

            using var client = new HttpClient();

            HttpResponseMessage httpResponse;
            try
            {
                // ResponseHeadersRead returns once the headers arrive, and the next line then
                // buffers the body. The cancellation token is passed only to GetAsync.
                httpResponse = await client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
                await httpResponse.Content.LoadIntoBufferAsync();
            }
            catch (TaskCanceledException tce)
            {
                Crashes.TrackError(tce);
                // A cancelled request raises UpdateFinished here, like the other network errors
                // below, so listeners do not stay in the started state.
                UpdateFinished?.Invoke(this, null);
                throw tce;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                UpdateFinished?.Invoke(this, EventArgs.Empty);
                throw ex;
            }

            try
            {
                // A non-success status becomes an exception whose message is the status name, for
                // example NotFound. It goes through the catch below, and the finally block still
                // disposes the response and raises UpdateFinished.
                if (!httpResponse.IsSuccessStatusCode)
                {
                    throw new Exception(httpResponse.StatusCode.ToString());
                }

                string jsonResponse = await httpResponse.Content.ReadAsStringAsync();
                var objResponse = JsonConvert.DeserializeObject<PlaceResponse>(jsonResponse);
                return objResponse;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                throw ex;
            }
            finally
            {
                // This runs after both a parsed reply and a failed one, so UpdateFinished fires
                // once for each request that reached this stage.
                httpResponse.Dispose();
                UpdateFinished?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
