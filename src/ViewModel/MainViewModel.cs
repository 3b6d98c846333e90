/*
 * Holds the state behind the app's transit widgets and runs the network lookups that fill them.
 * WidgetCollection holds the saved widgets and is persisted through DataStoreHelper. TmpWidgetData
 * is the widget being configured; it is added to the collection only when SaveWidgetConfigCommand
 * accepts it. ApiCallCommand turns the widget's search text into coordinates through the Google
 * API, then asks the Here API for nearby stations or for a route. GetNextDepartureCommand and
 * UpdateRouteCommand refresh saved widgets, and every Here call first renews the stored token when
 * it is no longer valid. LoadConfigFile sets Initialized, and SaveConfigFile writes nothing until
 * that has happened.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Net;
using Android.OS;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Java.IO;
using Microsoft.AppCenter.Crashes;
using myDepartures.Model;
using myDepartures.Model_GoogleAPI;
using myDepartures.Model_HereAPI2;
using Plugin.InAppBilling.Abstractions;

namespace myDepartures.ViewModel {
  /// <summary>
  /// Views learn about progress and failures only through the events raised here, since most
  /// methods catch their exceptions and pass them to UserErrorMessage instead of throwing.
  /// </summary>
  public class MainViewModel : ViewModelBase {
    // -- Common fields --------------------------------------------------------------------- ***
    // -- Google Maps Api fields -----------------------------------------------------------------
    private GoogleApi myGoogleApi = new GoogleApi();
    // -- Here Api fields ------------------------------------------------------------------------
    private HereApi hereApi = new HereApi();
    // -- Common fields --------------------------------------------------------------------- ^^^


    // -- Common Methods -------------------------------------------------------------------- ***
    public MainViewModel() {
      // Start with an empty collection so bindings and LoadConfigFile can call Clear and Add
      // before any configuration is loaded.
      WidgetCollection = new ObservableCollection<WidgetBaseData>();
      // The widget being configured starts as a departures widget; apiCall and saveWidgetConfig
      // pick their branch from the runtime type of this object.
      TmpWidgetData = new WidgetDeparturesData();
    }

    //Called when the collection is changed.
    private void WidgetCollection_CollectionChanged(object sender,
                                                    NotifyCollectionChangedEventArgs e) {
      if (e.NewStartingIndex > -1 && e.NewStartingIndex < WidgetCollection.Count &&
          WidgetCollection[e.NewStartingIndex] is WidgetDeparturesData &&
          e.Action == NotifyCollectionChangedAction.Add &&
          (WidgetCollection[e.NewStartingIndex] as WidgetDeparturesData).AllDepartures.Count == 0) {
        try {
          GetNextDepartureCommand.Execute(e.NewStartingIndex);
        } catch (Exception ex) {
          // Send exception with diagnostic information
          Crashes.TrackError(ex);
        }
      }
    }
    // -- Common Methods -------------------------------------------------------------------- ^^^


    // -- BillingClient Methods ------------------------------------------------------------- ***
    /// <summary> 
    /// Stored state of the remove ads purchase.
    /// </summary>
    public PurchaseState Premium_noAds {
      // The stored int is cast straight to PurchaseState, so the number saved by the setter is
      // what comes back here.
      get { return (PurchaseState)DataStoreHelper.LoadValueInt(nameof(Premium_noAds), 9); }
      set {
        // Stored as an int because DataStoreHelper is given an int here rather than the enum.
        DataStoreHelper.SaveValue(nameof(Premium_noAds), (int)value);
        RaisePropertyChanged(nameof(Premium_noAds));
      }
    }
    // -- BillingClient Methods ------------------------------------------------------------- ^^^


    // -- HereAPI Methods ------------------------------------------------------------------- ***
    // -- Configuration Methods ------------------------------------------------------------- ***
    public string AuthToken {// Returns authorization token or loads from datastorage
      get {
        // Every read goes to storage, so CheckValidityToken always sees the last token saved, even
        // after a restart.
        return DataStoreHelper.LoadValueString(nameof(AuthToken));
      }
      set {
        // Save to datastorage
        DataStoreHelper.SaveValue(nameof(AuthToken), value);
        // Raise the notification after saving, so listeners that read the property get the new
        // value back from storage.
        RaisePropertyChanged(nameof(AuthToken));
      }
    }
    public long AuthTokenExpIn {// Returns authorization token expiration time or loads from datastorage
      get {
        // Holds an absolute Unix time in seconds, not a duration; CheckValidityToken compares it
        // with the current time.
        return DataStoreHelper.LoadValueLong(nameof(AuthTokenExpIn));
      }
      set {
        // Save to datastorage
        DataStoreHelper.SaveValue(nameof(AuthTokenExpIn), value);
        RaisePropertyChanged(nameof(AuthTokenExpIn));
      }
    }
    // -- Configuration Methods ------------------------------------------------------------- ^^^

    private async Task GetAuthorizationToken() {
      // Gets Authorization token
      try {
        //Checks that internet connection is active
        if (!IsNetworkConnected()) {
          throw new Exception(Application.Context.GetString(Resource.String.str_no_internet_connection_error));
        }
        // Only the Here authorization endpoint is called here; the result is kept only when it
        // contains a token.
        AuthResponse response = await hereApi.Authorization();
        // An empty or missing token leaves the previous token and expiry as they were, so callers
        // must check CheckValidityToken again after this returns.
        if (response?.Access_token != null && !string.IsNullOrEmpty(response.Access_token)) {
          AuthToken = response.Access_token;
          // The expiry is moved 300 seconds before the server's limit so a token is not used just
          // as it lapses. For example, at now = 1,000 with Expires_in = 3,600 the stored expiry is
          // 4,300, and the token is treated as valid until then.
          AuthTokenExpIn = DateTimeOffset.Now.ToUnixTimeSeconds() + response.Expires_in - 300L;
        }
      } catch (Exception ex) {
        // Send exception with diagnostic information
        Crashes.TrackError(ex);
        // Rethrown so the calling GetStations, GetRoutes, getNextDeparture or updateRoute catch
        // block shows the message to the user.
        throw ex;
      }
    }
    // -- HereAPI Methods ------------------------------------------------------------------- ^^^

    // -- Google Maps Api Methods ----------------------------------------------------------- ***
    public async Task<double[]> GetPlaceLocation(string searchString) {
      // An empty array means no location; callers test for exactly two elements before using the
      // result.
      double[] result = new double[0];
      try {
        //Checks that internet connection is active
        if (!IsNetworkConnected()) {
          throw new Exception(Application.Context.GetString(Resource.String.str_no_internet_connection_error));
        }
        //Checks coordinates 
        if (LatLngValidation.Validate(searchString)) {
          // Input that looks like coordinates is parsed locally and never sent to the place
          // search. For example, "50.08,14.42" gives [50.08, 14.42]. The invariant culture keeps
          // '.' as the decimal point on any device locale.
          string[] origins = searchString.Split(",");
          // If the text passes validation but one part fails to parse, this falls through to
          // return the empty array without trying a place search.
          if (origins != null && origins.Length == 2 &&
              Double.TryParse(origins[0], NumberStyles.Any, CultureInfo.InvariantCulture, out double latitude) &&
              Double.TryParse(origins[1], NumberStyles.Any, CultureInfo.InvariantCulture, out double longitude)) {
            result = new double[] { latitude, longitude };
            return result;
          }
        }
        else {
          // Only the place-search path raises this event, but PlaceSearchFinished is raised in the
          // finally block on every path. Listeners can therefore receive Finished without a
          // matching Started.
          PlaceSearchStarted?.Invoke(null, EventArgs.Empty);
          CancellationTokenSource cts = new CancellationTokenSource();
          // The token is cancelled after five seconds, so a slow lookup ends in the catch block
          // and is reported to the user.
          cts.CancelAfter(5000);//5 seconds timeout
          // Sends the free text to the Google API place search; only the first candidate it
          // returns is used.
          PlaceResponse response = await myGoogleApi.GetPlaceLocation(searchString, cts.Token);
          if (response != null) {
            if (response.Candidates?.Count > 0) {//Is Any
              // The first candidate's latitude and longitude become the result, in the same [lat,
              // lng] order as the coordinate path.
              result = new double[] { response.Candidates[0].Geometry.Location.Latitude,
                                      response.Candidates[0].Geometry.Location.Longitude };
              return result;
            }
            else if (String.Equals(response.Status,"ZERO_RESULTS",StringComparison.OrdinalIgnoreCase)) {
              // ZERO_RESULTS is shown as a localized "no result" message; any other status without
              // candidates shows the raw status and error text.
              UserErrorMessage?.Invoke(new Exception(Application.Context.GetString(Resource.String.str_NoResult)));
            }
            else {
              // Any other status without candidates is shown to the user as the raw status text
              // followed by the error message.
              UserErrorMessage?.Invoke(new Exception($"{response.Status} {response.ErrorMessage}"));
            }
          }
          else {
            // A null response from the place search is reported to the user only as a generic
            // error.
            UserErrorMessage?.Invoke(new Exception($"Error"));
          }
        }
      } catch (Exception ex) {
        // Failures are logged and shown to the user but not rethrown, so callers see only the
        // empty result.
        Crashes.TrackError(ex);
        UserErrorMessage?.Invoke(ex);
      } finally {
        // Runs on every path out of the method, including the coordinate path and each error path.
        PlaceSearchFinished?.Invoke(null, EventArgs.Empty);
      }
      // Reached when no location was found, so the caller receives the empty array.
      return result;
    }
    // -- Google Maps Api Methods ----------------------------------------------------------- ^^^    
    // -- Common Methods -------------------------------------------------------------------- ^^^


    #region Events & Fields & Properties
    public event EventHandler PlaceSearchStarted;
    /// <summary>
    /// Raised from the finally block of GetPlaceLocation on every exit.
    /// </summary>
    public event EventHandler PlaceSearchFinished;
    /// <summary>
    /// Raised by the station, route and next-departure requests once network and argument checks
    /// pass, before any token renewal.
    /// </summary>
    public event EventHandler TransitSearchStarted;
    /// <summary>
    /// Raised from the finally block of every transit request, including requests rejected before
    /// TransitSearchStarted was raised.
    /// </summary>
    public event EventHandler TransitSearchFinished;
    /// <summary>
    /// Raised only after a widget's Stations, Routes or Boards have been replaced with new data.
    /// </summary>
    public event EventHandler ConnectionsUpdated;
    /// <summary>
    /// Raised at the end of LoadConfigFile whether or not loading succeeded.
    /// </summary>
    public event EventHandler ConfigurationLoaded;
    /// <summary>
    /// Handler of exceptions
    /// </summary>
    /// <param name="ex">Exception type argument</param>
    public delegate void ExceptionHandler(Exception ex);
    /// <summary>
    /// Receives both localized user messages and raw exceptions caught while calling the APIs.
    /// </summary>
    public event ExceptionHandler UserErrorMessage;

    /// <summary>
    /// Set to true only by LoadConfigFile; SaveConfigFile checks it before writing.
    /// </summary>
    private bool initialized;
    public bool Initialized {
      get { return initialized; }
      set {
        initialized = value;
        RaisePropertyChanged(nameof(Initialized));
      }
    }
    /// <summary>
    /// May be replaced by LoadConfigFile after a failure, so views should rebind on the
    /// WidgetCollection property change instead of holding the old instance.
    /// </summary>
    private ObservableCollection<WidgetBaseData> widgetCollection;
    public ObservableCollection<WidgetBaseData> WidgetCollection {
      get {
        return widgetCollection;
      }
      set {
        widgetCollection = value;
        RaisePropertyChanged(() => WidgetCollection);
      }
    }
    /// <summary>
    /// Holds either a WidgetDeparturesData or a WidgetRouteData; the methods that use it check the
    /// runtime type first.
    /// </summary>
    private WidgetBaseData tmpWidgetData;
    public WidgetBaseData TmpWidgetData {
      get {
        return tmpWidgetData;
      }
      set {
        tmpWidgetData = value;
        RaisePropertyChanged(nameof(TmpWidgetData));
      }
    }

    /// <summary>
    /// Stored only here and raised as a property change; the methods shown never read it.
    /// </summary>
    private LatLng userLocation;
    public LatLng UserLocation {
      get {
        return userLocation;
      }
      set {
        userLocation = value;
        RaisePropertyChanged(nameof(UserLocation));
      }
    }
    /// <summary>
    /// Kept separate from UserLocation; setting one does not update the other.
    /// </summary>
    private DateTime userLocationTimestamp;
    public DateTime UserLocationTimestamp {
      get {
        return userLocationTimestamp;
      }
      set {
        userLocationTimestamp = value;
        RaisePropertyChanged(nameof(UserLocationTimestamp));
      }
    }

    #endregion
    #region Commads
    #region ApiCall
    private ICommand apiCallCommand;

    /// <summary>
    /// Call communication with Api
    /// </summary>
    public ICommand ApiCallCommand {
      get {
        // Created once on first access and then reused, so every binding shares the same command
        // instance.
        return apiCallCommand ??
          (apiCallCommand = new MvvmHelpers.Commands.AsyncCommand(async () => await apiCall()));
      }
    }

    private async Task apiCall() // Calls routing api
    {
      // Departures widget: geocode the departure text, store it as the stop location, then load
      // the stations around that point.
      if (TmpWidgetData is WidgetDeparturesData) {
        var widgetData = (TmpWidgetData as WidgetDeparturesData);
        //We have no coordinates or stations, so search for location first
        double[] departures = await GetPlaceLocation(widgetData.SearchStringDeparture);
        // GetPlaceLocation returns an empty array on any failure, so nothing else runs when there
        // is no location.
        if (departures.Count() == 2) {
          widgetData.StopDepartureLocation = new Geometry() {
            Location = new Location(departures[0], departures[1])
          };
          //Get Transits nearby departure 
          await GetStations(departures);
        }
      }
      // Route widget: both ends must resolve before the route is requested. If the origin fails,
      // the arrival text is never searched.
      if (TmpWidgetData is WidgetRouteData) {
        var widgetData = (TmpWidgetData as WidgetRouteData);
        // The departure text is geocoded first; its coordinates become the route origin.
        double[] origin = await GetPlaceLocation(widgetData.SearchStringDeparture);
        if (origin.Count() == 2) {
          widgetData.StopDepartureLocation = new Geometry() {
            Location = new Location(origin[0], origin[1])
          };
          // The arrival search runs only after the origin resolved, and both results go to
          // GetRoutes in [lat, lng] order.
          double[] destination = await GetPlaceLocation(widgetData.SearchStringArrival);
          if (destination.Count() == 2) {
            widgetData.StopArrivalLocation = new Geometry() {
              Location = new Location(destination[0], destination[1])
            };
            //Get transit route between these two stations
            await GetRoutes(origin, destination);
          }
        }
      }
    }

    private async Task GetStations(double[] latLng) {
      // Gets stations based on route searching coordinates(latitude,longitude double[2])
      StationsResponse response = null;
      // The five-second timer starts here, before the network check and any token renewal, so time
      // spent renewing the token counts against the station request.
      CancellationTokenSource cts = new CancellationTokenSource();
      cts.CancelAfter(5000);//5 seconds timeout
      try {
        //Checks that internet connection is active
        if (!IsNetworkConnected()) {
          throw new Exception(Application.Context.GetString(Resource.String.str_no_internet_connection_error));
        }
        TransitSearchStarted?.Invoke(null, EventArgs.Empty);
        // Renew the token only when it is missing or expired. If renewal throws, the catch block
        // below reports it.
        if (!CheckValidityToken()) {
          await GetAuthorizationToken();
        }
        // Checked again because renewal can return without saving a new token; in that case no
        // request is made and only TransitSearchFinished is raised.
        if (CheckValidityToken()) {
          var widgetData = (TmpWidgetData as WidgetDeparturesData);
          // Takes latLng as [latitude, longitude], the order GetPlaceLocation produces.
          response = await hereApi.GetStations(latLng[0], latLng[1], AuthToken, cts.Token);
          if (response != null) {
            if (response.Stations?.Count > 0) {//Is Any
              //Cleare all station
              widgetData.Stations.Clear();
              // The old stations were cleared only after the response proved to contain stations,
              // so an empty or failed response keeps the previous list.
              foreach (var station in response.Stations) {
                // Walks backwards so removing an item does not shift the next one past the loop.
                // Lines whose headsign equals the stop's own name are dropped, ignoring case. For
                // example, at stop "Main St" a line headed "main st" is removed and one headed
                // "Airport" is kept.
                for (int i = station.Transports.Count - 1; i >= 0; i--) {
                  if (string.Equals(station.Transports[i].Headsign, station.Place.Name, StringComparison.OrdinalIgnoreCase)) {
                    station.Transports.Remove(station.Transports[i]);
                  }
                }
                // A station whose lines were all removed is left out altogether.
                if (station.Transports.Count > 0) {
                  widgetData.Stations.Add(station);
                }
              }
              // Unlike GetRoutes, this path does not set UpdateTime.
              ConnectionsUpdated?.Invoke(null, EventArgs.Empty);
              return;
            }
          }
          // Reached when the response had no stations. Only the first notice is shown, as "Code:
          // Title". With neither stations nor notices the user gets no message.
          if (response != null) {
            if (response.Notices?.Count > 0) {//Is Any
              UserErrorMessage?.Invoke(new Exception($"{response.Notices[0].Code}: {response.Notices[0].Title}"));
            }
          }
        }
      } catch (Exception ex) {
        Crashes.TrackError(ex);
        UserErrorMessage?.Invoke(ex);
      } finally {
        TransitSearchFinished?.Invoke(null, EventArgs.Empty);
      }
    }

    private async Task GetRoutes(double[] origin, double[] destination) {
      TransitRouteResponse response = null;
      CancellationTokenSource cts = new CancellationTokenSource();
      cts.CancelAfter(5000);//5 seconds timeout
      try {
        //Checks that internet connection is active
        if (!IsNetworkConnected()) {
          throw new Exception(Application.Context.GetString(Resource.String.str_no_internet_connection_error));
        }
        TransitSearchStarted?.Invoke(null, EventArgs.Empty);
        if (!CheckValidityToken()) {
          await GetAuthorizationToken();
        }
        if (CheckValidityToken()) {
          var widgetData = (TmpWidgetData as WidgetRouteData);
          // Each coordinate pair is sent as "lat,lng" text in the invariant culture. For example,
          // [50.08, 14.42] becomes "50.08,14.42", so a comma decimal separator on the device
          // locale cannot break the format.
          response = await hereApi.GetTransitRoute(string.Join(",", origin.ToList().Select(x => x.ToString(CultureInfo.InvariantCulture))),
                                                   string.Join(",", destination.ToList().Select(x => x.ToString(CultureInfo.InvariantCulture))),
                                                   AuthToken, cts.Token);
          if (response != null) {
            // The stored routes are replaced only when at least one route came back. Otherwise the
            // old routes stay and the first notice, if there is one, is shown.
            if (response.Routes?.Count > 0) {//Is Any
              //Cleare all station
              widgetData.Routes.Clear();
              response.Routes.ForEach(x => {
                widgetData.Routes.Add(x);
              });
              // Recording the time starts the ten-second wait that updateRoute applies before this
              // widget can be refreshed again.
              widgetData.UpdateTime = DateTime.Now;
              ConnectionsUpdated?.Invoke(null, EventArgs.Empty);
              return;
            }
          }
          if (response != null) {
            if (response.Notices?.Count > 0) {//Is Any
              UserErrorMessage?.Invoke(new Exception($"{response.Notices[0].Code}: {response.Notices[0].Title}"));
            }
          }
        }
      } catch (Exception ex) {
        Crashes.TrackError(ex);
        UserErrorMessage?.Invoke(ex);
      } finally {
        TransitSearchFinished?.Invoke(null, EventArgs.Empty);
      }
    }

    #endregion
    #region getNextDeparture
    private ICommand getNextDepartureCommand;

    /// <summary>
    /// Call communication with Api to get next departure
    /// </summary>
    public ICommand GetNextDepartureCommand {
      get {
        // The command argument is the widget's index in WidgetCollection, not the widget itself.
        return getNextDepartureCommand ??
          (getNextDepartureCommand = new MvvmHelpers.Commands.AsyncCommand<int>(async (possition) => await getNextDeparture(possition)));
      }
    }
    private async Task getNextDeparture(int position) {
      try {
        //Checks that index out off range exception
        if (position < 0 || position >= WidgetCollection.Count) {
          // An index that does not exist is reported through UserErrorMessage like any other
          // failure, not thrown to the caller.
          throw new Exception("Index out of WidgetCollection!");
        }
        //Checks that internet connection is active
        if (!IsNetworkConnected()) {
          throw new Exception(Application.Context.GetString(Resource.String.str_no_internet_connection_error));
        }
        var widgetData = (WidgetCollection[position] as WidgetDeparturesData);
        //Checks request time
        if ((DateTime.Now - widgetData.UpdateTime) < TimeSpan.FromSeconds(10)) {
          // Requests closer than ten seconds to the last update are refused. For example, after an
          // update at 12:00:05 a call at 12:00:12 is 7 seconds later and is rejected, while one at
          // 12:00:16 goes through.
          throw new Exception(Application.Context.GetString(Resource.String.string_tooManyRequests));
        }
        NextDepartureResponse response = null;
        using CancellationTokenSource cts = new CancellationTokenSource();
        cts.CancelAfter(5000);//5 seconds timeout
        TransitSearchStarted?.Invoke(null, EventArgs.Empty);
        if (!CheckValidityToken()) {
          await GetAuthorizationToken();
        }
        if (CheckValidityToken()) {
          // Boards are cleared before the request, so after a failed or empty response the widget
          // shows no departures rather than the old ones.
          widgetData.Boards.Clear();
          // The request uses the stop ids stored on the widget, not coordinates, so no place
          // search is needed here.
          response = await hereApi.GetNextDepartures(widgetData.StopIds, AuthToken, cts.Token);
          if (response != null && response.boards != null) {
            response.boards.ForEach(x => {
              widgetData.Boards.Add(x);
            });
          }
          // Set even when the response had no boards, so the ten-second wait applies after every
          // request that reached the API.
          widgetData.UpdateTime = DateTime.Now;
          // This event is raised with the view model as sender; the other places that raise it
          // pass null.
          ConnectionsUpdated?.Invoke(this, EventArgs.Empty);
        }
      } catch (Exception ex) {
        UserErrorMessage?.Invoke(ex);
        Crashes.TrackError(ex);
      } finally {
        TransitSearchFinished?.Invoke(null, EventArgs.Empty);
      }
    }


    #endregion
    #region updateRoute
    private RelayCommand<int> updateRouteCommand;

    /// <summary>
    /// Calls for same route again with updated data
    /// </summary>
    public RelayCommand<int> UpdateRouteCommand {
      get {
        // The argument is an index into WidgetCollection, as with GetNextDepartureCommand.
        return updateRouteCommand ??
          (updateRouteCommand = new RelayCommand<int>(async (possition) => await updateRoute(possition)));
      }
    }
    private async Task updateRoute(int position) {
      try {
        //Checks that index out off range exception
        if (position < 0 || position >= WidgetCollection.Count) {
          throw new Exception("Index out of WidgetCollection!");
        }
        //Checks that internet connection is active
        if (!IsNetworkConnected()) {
          throw new Exception(Application.Context.GetString(Resource.String.str_no_internet_connection_error));
        }
        // Refreshes a saved route widget using the coordinates stored when it was configured, so
        // no place search runs again.
        var widgetData = (WidgetCollection[position] as WidgetRouteData);
        //Checks request time
        if ((DateTime.Now - widgetData.UpdateTime) < TimeSpan.FromSeconds(10)) {
          // Same ten-second limit as getNextDeparture, measured from the last successful route
          // update.
          throw new Exception(Application.Context.GetString(Resource.String.string_tooManyRequests));
        }
        TransitRouteResponse response = null;
        CancellationTokenSource cts = new CancellationTokenSource();
        cts.CancelAfter(5000);//5 seconds timeout
        TransitSearchStarted?.Invoke(null, EventArgs.Empty);
        if (!CheckValidityToken()) {
          await GetAuthorizationToken();
        }
        if (CheckValidityToken()) {
          // Builds the same "lat,lng" invariant-culture strings that GetRoutes makes from the
          // arrays, here taken from the stored locations.
          response = await hereApi.GetTransitRoute(widgetData.StopDepartureLocation.Location.Latitude.ToString(CultureInfo.InvariantCulture) + "," +
                                                   widgetData.StopDepartureLocation.Location.Longitude.ToString(CultureInfo.InvariantCulture),
                                                   widgetData.StopArrivalLocation.Location.Latitude.ToString(CultureInfo.InvariantCulture) + "," +
                                                   widgetData.StopArrivalLocation.Location.Longitude.ToString(CultureInfo.InvariantCulture),
                                                   AuthToken, cts.Token);
          if (response != null) {
            if (response.Routes?.Count > 0) {//Is Any
              //Cleare all station
              widgetData.Routes.Clear();
              response.Routes.ForEach(x => {
                widgetData.Routes.Add(x);
              });
              // Only a response that contains routes updates the time. A failed refresh can
              // therefore be retried at once, without the ten-second wait.
              widgetData.UpdateTime = DateTime.Now;
              ConnectionsUpdated?.Invoke(null, EventArgs.Empty);
              return;
            }
          }
          if (response != null) {
            if (response.Notices?.Count > 0) {//Is Any
              UserErrorMessage?.Invoke(new Exception($"{response.Notices[0].Code}: {response.Notices[0].Title}"));
            }
          }
        }
      } catch (Exception ex) {
        Crashes.TrackError(ex);
        UserErrorMessage?.Invoke(ex);
      } finally {
        TransitSearchFinished?.Invoke(null, EventArgs.Empty);
      }
    }
    #endregion
    #region saveConfiguration
    private RelayCommand saveWidgetConfigCommand;

    /// <summary>
    /// Save configuration to the next step
    /// </summary>
    public RelayCommand SaveWidgetConfigCommand {
      get {
        return saveWidgetConfigCommand ??
          (saveWidgetConfigCommand = new RelayCommand(() => saveWidgetConfig()));
      }
    }
    private void saveWidgetConfig() {
      // A departures widget is saved only if at least one of its stops is enabled. Otherwise the
      // call does nothing and no message is shown.
      if (TmpWidgetData is WidgetDeparturesData) {
        var widgetData = TmpWidgetData as WidgetDeparturesData;
        //Not disabled all stop
        if (!widgetData.IsSomeStopEnabled) {
          return;
        }
      }
      // A route widget needs a valid arrival location. A missing location counts as invalid
      // because of the "!= true" test.
      if (TmpWidgetData is WidgetRouteData) {
        var widgetData = TmpWidgetData as WidgetRouteData;
        //Not disabled all stop
        if (widgetData?.StopArrivalLocation?.IsValidLocation != true) {
          // Nothing is added and no message is shown, so the widget stays in TmpWidgetData.
          return;
        }
      }
      // Widgets are matched by Id, so saving the same TmpWidgetData twice adds it only once.
      var findWidgetData = WidgetCollection.FirstOrDefault(x => x.Id == TmpWidgetData.Id);
      // An existing widget with the same Id is left in place and is not replaced by TmpWidgetData.
      if (findWidgetData == null) {
        WidgetCollection.Add(TmpWidgetData);
      }
    }
    #endregion
    #endregion

    #region CommonMethods
    /// <summary>
    /// Check that actual token is valid
    /// </summary>
    /// <returns></returns>
    public bool CheckValidityToken() {
      // Valid means a non-empty stored token and a current time strictly before the stored expiry.
      // For example, with an expiry of 4,300 the token passes at 4,299 and fails at 4,300.
      if (!String.IsNullOrEmpty(AuthToken)) {
        if (DateTimeOffset.Now.ToUnixTimeSeconds() < AuthTokenExpIn) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Checks if native has active internet connection
    /// </summary>
    /// <returns>True if connection is active</returns>
    public bool IsNetworkConnected() {
      //Check if internet connection is available anywhere
      ConnectivityManager connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
      // Android 6.0 (API 23) and later examine the active network's transports; older versions
      // fall back to NetworkInfo.IsConnected.
      if (Build.VERSION.SdkInt >= BuildVersionCodes.M) {
        var activeNetwork = connectivityManager.ActiveNetwork;
        if (activeNetwork == null) {
          return false;//No active connection
        }
        var networkCapabilities = connectivityManager.GetNetworkCapabilities(activeNetwork);
        if (networkCapabilities == null) {
          return false;
        }
        // Only cellular, Wi-Fi, Wi-Fi Aware and Ethernet count as connected. An active network
        // with any other transport reaches the final return false.
        if (networkCapabilities.HasTransport(TransportType.Cellular)) {//Mobil internet
          return true;
        }
        if (networkCapabilities.HasTransport(TransportType.Wifi)) {//Wifi
          return true;
        }
        if (networkCapabilities.HasTransport(TransportType.WifiAware)) {//Wifi Aware
          return true;
        }
        if (networkCapabilities.HasTransport(TransportType.Ethernet)) {//Ethernet
          return true;
        }
      }
      else {
        // On older versions a null ActiveNetworkInfo counts as disconnected, because of the "!=
        // true" test.
        var activeNetworkInfo = connectivityManager.ActiveNetworkInfo;
        if (activeNetworkInfo?.IsConnected != true) {//No active connection
          return false;
        }
        return true;
      }
      // Reached on newer versions when the active network uses none of the four accepted
      // transports.
      return false;//No active connection
    }

    /// <summary>
    /// Loads saved configuration from datastore
    /// </summary>
    public void LoadConfigFile() {
      try {
        // A stored version number of 0 is the case in which the bundled default user data is
        // copied into storage before loading.
        int loadedVersionNumber = DataStoreHelper.LoadValueInt(nameof(Configuration.VersionNumber));
        if (loadedVersionNumber == 0) {
          // The device locale's country picks which bundled default set is copied. Countries
          // without a file of their own get the GB set.
          var country = Java.Util.Locale.Default.Country;
          string assetName = String.Empty;
          // nameof gives the identifier text, such as "UserData_GB", which is the asset name
          // passed to Assets.Open.
          switch (country) {
            case "GB":
              assetName = nameof(Resource.Raw.UserData_GB);
              break;
            case "US":
              assetName = nameof(Resource.Raw.UserData_US);
              break;
            case "CZ":
              assetName = nameof(Resource.Raw.UserData_CZ);
              break;
            case "ES":
              assetName = nameof(Resource.Raw.UserData_ES);
              break;
            case "FR":
              assetName = nameof(Resource.Raw.UserData_FR);
              break;
            case "DE":
              assetName = nameof(Resource.Raw.UserData_DE);
              break;
            default:
              assetName = nameof(Resource.Raw.UserData_GB);
              break;
          }
          try {
            // The stream is disposed at the end of this try block, and a failure here is only
            // logged, so loading below still runs.
            using var stream = Application.Context.Assets.Open(assetName);
            var text = new StringBuilder();
            var reader =
                 new BufferedReader(
                   new InputStreamReader(
                     stream, Java.Nio.Charset.StandardCharsets.Utf8));
            string line;
            // Lines are joined with no separator, so the line breaks of the asset are not kept in
            // the saved text.
            while ((line = reader.ReadLine()) != null) {
              text.Append(line);
            }
            // An empty asset writes nothing, so the stored data stays as it was.
            if (text?.Length > 0) {
              // The first character of the text is removed before the text is saved.
              text.Remove(0, 1);
              // Saved under the key "UserData"; the version number is not written here.
              DataStoreHelper.SaveValue("UserData", text.ToString());
            }
          } catch (Exception ex) {
            Crashes.TrackError(ex);
          }
        }
        // Reads the widgets from storage whether or not default data was just copied.
        var configList = DataStoreHelper.LoadConfig();
        // Clearing and refilling the existing collection keeps the same instance, so views bound
        // to it receive Add notifications.
        WidgetCollection?.Clear();
        if (configList != null) {
          configList.ToList().ForEach(x => {
            WidgetCollection.Add(x);
          });
        }
      } catch (Exception ex) {
        // Any load failure leaves the user with an empty widget list instead of a half-filled one.
        Crashes.TrackError(ex);
        WidgetCollection = new ObservableCollection<WidgetBaseData>();
      }
      // Guards the case where the property was set to null elsewhere before loading.
      if (WidgetCollection == null) {
        WidgetCollection = new ObservableCollection<WidgetBaseData>();
      }
      // Set even after a failed load, so a later SaveConfigFile writes the current collection,
      // possibly empty, over the stored configuration.
      Initialized = true;
      ConfigurationLoaded?.Invoke(null, EventArgs.Empty);
    }

    /// <summary>
    /// Saves configuration to datastore
    /// </summary>
    public void SaveConfigFile() {
      // No save happens before LoadConfigFile has run, so an early save cannot overwrite stored
      // widgets with the empty collection created by the constructor.
      if (Initialized) {
        try {
          DataStoreHelper.SaveConfig(WidgetCollection);
        } catch (Exception ex) {
          Crashes.TrackError(ex);
        }
      }
    }
    #endregion




  }
}
