/*
 * Finds the device's position, keeps an unexpired HERE API access token on hand, and loads nearby
 * departure boards into WidgetDeparturesData. The token and its expiry are read from and written
 * to DataStoreHelper on every access, so they are shared with anything else using the same keys.
 * GetLocation must succeed before GetNextDepartureCommand runs, because the fetch rejects a null
 * or zero location. Progress and results are reported through the started, finished, updated and
 * error events, not through return values.
 */
using Android.App;
using Android.Gms.Maps.Model;
using GalaSoft.MvvmLight;
using Microsoft.AppCenter.Crashes;
using myDepartures.Model;
using myDepartures.Model_HereAPI2;
using MvvmHelpers.Commands;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;

namespace myDepartures.ViewModel

{
  public class NearToMeViewModel : ViewModelBase

  {
    private bool initialized;
    public bool Initialized
    {
      get { return initialized; }
      set { initialized = value; RaisePropertyChanged("Initialized"); }
    }
    private WidgetDeparturesData widgetDeparturesData;
    public WidgetDeparturesData WidgetDeparturesData
    {
      get
      {
        return widgetDeparturesData;
      }
      set
      {
        widgetDeparturesData = value;
        RaisePropertyChanged("WidgetDeparturesData");

      }
    }
    private HereApi hereApi = new HereApi();
    public string AuthToken
    {
      get => DataStoreHelper.LoadValueString("AuthToken");
      set
      {
        DataStoreHelper.SaveValue("AuthToken", value);
        RaisePropertyChanged("AuthToken");
      }
    }

    /// <summary>
    /// Unix seconds after which the stored token is treated as expired. The default of 0 makes any
    /// stored token count as expired.
    /// </summary>
    public long AuthTokenExpIn
    {
      get => DataStoreHelper.LoadValueLong("AuthTokenExpIn", 0);
      set
      {
        DataStoreHelper.SaveValue("AuthTokenExpIn", value);
        RaisePropertyChanged("AuthTokenExpIn");
      }
    }


    public LatLng UserLocation
    {
      get { return userLocation; }
      set { userLocation = value; RaisePropertyChanged("UserLocation"); }
    }
    public DateTime UserLocationTimestamp
    {
      get { return userLocationTimestamp; }
      set { userLocationTimestamp = value; RaisePropertyChanged("UserLocationTimestamp"); }
    }
    LatLng userLocation;
    DateTime userLocationTimestamp;
    public event EventHandler TransitSearchStarted;
    public event EventHandler TransitSearchFinished;
    public event EventHandler ConnectionsUpdated;
    public delegate void ExceptionHandler(Exception ex);
    public event ExceptionHandler UserErrorMessage;

    public NearToMeViewModel()
    {


      WidgetDeparturesData = new WidgetDeparturesData();
    }
    public Plugin.InAppBilling.Abstractions.PurchaseState Premium_noAds
    {
      // The stored int is cast straight to the enum. 9 is returned when nothing has been saved.
      get { return (Plugin.InAppBilling.Abstractions.PurchaseState)DataStoreHelper.LoadValueInt("Premium_noAds", 9); }
      set
      {
        DataStoreHelper.SaveValue("Premium_noAds", (int)value);
        RaisePropertyChanged("Premium_noAds");
      }
    }
    /// <summary>
    /// If the response is null or has an empty token, nothing is stored and no exception is raised.
    /// Callers must therefore check validity again afterwards.
    /// </summary>
    async Task GetAuthorizationToken()
    {
      try
      {
        if (!IsNetworkConnected())
        {
          throw new Exception(Application.Context.GetString(Resource.String.networkNotAvailable));
        }
        else
        {
          var authResponse = await hereApi.Authorization();
          if (authResponse != null && !string.IsNullOrEmpty(authResponse.Access_token))
          {
            AuthToken = authResponse.Access_token;
            // Expiry is moved 300 seconds earlier than the server's lifetime. For example, now =
            // 1000000 and Expires_in = 3600 store 1003300.
            AuthTokenExpIn = DateTimeOffset.Now.ToUnixTimeSeconds() + authResponse.Expires_in - 300;
          }
        }

      }
      catch (Exception ex)
      {
        // The error is recorded and then rethrown. In getNextDeparture it ends up in
        // UserErrorMessage.
        Crashes.TrackError(ex);
        throw ex;
      }
    }

    /// <summary>
    /// Returns true only when a token exists and the current Unix time is still before the stored
    /// expiry.
    /// </summary>
    public bool CheckValidityToken()
    {
      if (!string.IsNullOrEmpty(AuthToken))
      {
        if (DateTimeOffset.Now.ToUnixTimeSeconds() < AuthTokenExpIn)
        {
          return true;
        }
      }
      return false;
    }
    public async Task GetLocation(CancellationToken cancellationToken)
    {
      try
      {
        // Asks for best accuracy and gives up after 10 seconds. The caller's token can cancel it
        // sooner.
        GeolocationRequest request = new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromSeconds(10));
        var location = await Geolocation.GetLocationAsync(request, cancellationToken);
        if (location != null)
        {
          UserLocation = new LatLng(location.Latitude, location.Longitude);
          return;
        }

      }
      catch (Exception ex)
      {
        Crashes.TrackError(ex);
      }

      // Reached on a null location or any exception. The resulting null makes getNextDeparture
      // throw "Unknown user location!".
      UserLocation = null;
    }


    public ICommand GetNextDepartureCommand => getNextDepartureCommand ??
        (getNextDepartureCommand = new AsyncCommand(() => getNextDeparture()));
    ICommand getNextDepartureCommand;
    async Task getNextDeparture()
    {
      try
      {
        if (!IsNetworkConnected())
        {
          throw new Exception(Application.Context.GetString(Resource.String.networkNotAvailable));
        }

        // A latitude or longitude of exactly 0 is treated as an unknown location.
        if (UserLocation == null
          || UserLocation.Latitude == 0
          || UserLocation.Longitude == 0)
        {
          throw new Exception("Unknown user location!");
        }

        using var cancellationTokenSource = new CancellationTokenSource();
        // The 5-second limit is passed only to the departures request. Token refresh is not
        // bounded by it.
        cancellationTokenSource.CancelAfter(5000);
        // Raised only after the network and location checks pass. TransitSearchFinished still
        // fires when those checks fail, so it can arrive without a matching start.
        TransitSearchStarted?.Invoke(null, EventArgs.Empty);
        if (!CheckValidityToken())
          await GetAuthorizationToken();

        // Checked again because the refresh can quietly fail. In that case the boards are left
        // unchanged and ConnectionsUpdated is not raised.
        if (CheckValidityToken())
        {
          // Cleared before the request. If the request throws, the boards stay empty.
          WidgetDeparturesData.Boards.Clear();
          // The radius comes from the "nearToMeRadius" setting and defaults to 300.
          NextDepartureResponse nextDeparture = await hereApi.GetNextDepartures(UserLocation.Latitude, UserLocation.Longitude, DataStoreHelper.LoadValueInt("nearToMeRadius", 300), AuthToken, cancellationTokenSource.Token);
          if (nextDeparture != null && nextDeparture.boards != null)
          {
            nextDeparture.boards.ForEach(x => WidgetDeparturesData.Boards.Add(x));
          }

          WidgetDeparturesData.UpdateTime = DateTime.Now;
          ConnectionsUpdated?.Invoke(this, EventArgs.Empty);
        }



      }
      catch (Exception ex)
      {
        UserErrorMessage?.Invoke(ex);
        Crashes.TrackError(ex);
      }
      finally
      {
        TransitSearchFinished?.Invoke(null, EventArgs.Empty);
      }

    }

    /// <summary>
    /// On Android M and later, only cellular, Wi-Fi, Wi-Fi Aware and Ethernet transports count as
    /// connected. Any other transport returns false. Whether the network actually reaches the
    /// internet is not checked.
    /// </summary>
    public bool IsNetworkConnected()
    {
      var connectivityManager = (Android.Net.ConnectivityManager)Application.Context.GetSystemService(Application.ConnectivityService);

      if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.M)
      {
        var activeNetwork = connectivityManager.ActiveNetwork;
        if (activeNetwork == null)
        {
          return false;
        }
        var networkCapabilities = connectivityManager.GetNetworkCapabilities(activeNetwork);

        if (networkCapabilities == null)
        {
          return false;
        }

        if (networkCapabilities.HasTransport(Android.Net.TransportType.Cellular))
        {
          return true;
        }

        if (networkCapabilities.HasTransport(Android.Net.TransportType.Wifi))
        {
          return true;
        }

        if (networkCapabilities.HasTransport(Android.Net.TransportType.WifiAware))
        {
          return true;
        }

        if (networkCapabilities.HasTransport(Android.Net.TransportType.Ethernet))
        {
          return true;
        }

        return false;
      }

      var activeNetworkInfo = connectivityManager.ActiveNetworkInfo;
      // On older versions, a missing active network also returns false.
      return activeNetworkInfo?.IsConnected ?? false;
    }



  }
}
