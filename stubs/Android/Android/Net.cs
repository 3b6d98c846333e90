// Stand-in for Android.Net (Mono.Android), written for the myDepartures app on the stand-in phone; not the real library.
namespace Android.Net
{
    public enum TransportType
    {
        Cellular = 0,
        Wifi = 1,
        Bluetooth = 2,
        Ethernet = 3,
        Vpn = 4,
        WifiAware = 5
    }

    public partial class Network : Java.Lang.Object
    {
    }

    public partial class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected { get; internal set; }
    }

    public partial class NetworkCapabilities : Java.Lang.Object
    {
        readonly TransportType transport;

        internal NetworkCapabilities(TransportType transport)
        {
            this.transport = transport;
        }

        /// <summary>
        /// Only one transport is reported, so a network that Android shows with several transports,
        /// such as a VPN over Wi‑Fi, never does so here.
        /// </summary>
        public bool HasTransport(TransportType transportType) => transportType == transport;
    }

    // Answers from the phone's network switch.
    public partial class ConnectivityManager : Java.Lang.Object
    {
        public static bool NetworkOn { get; set; } = true;

        public static TransportType NetworkTransport { get; set; } = TransportType.Wifi;

        public Network ActiveNetwork => NetworkOn ? new Network() : null;

        public NetworkInfo ActiveNetworkInfo => NetworkOn ? new NetworkInfo { IsConnected = true } : null;

        public virtual NetworkCapabilities GetNetworkCapabilities(Network network) =>
            network == null ? null : new NetworkCapabilities(NetworkTransport);
    }

    public abstract partial class Uri : Java.Lang.Object
    {
        /// <summary>
        /// The string is kept as given and never parsed into scheme, host or path parts.
        /// </summary>
        public static Uri Parse(string uriString) => new StringUri(uriString);

        /// <summary>
        /// A null input gives an empty string here, where Android's Uri.encode returns null.
        /// </summary>
        public static string Encode(string s) => System.Uri.EscapeDataString(s ?? "");

        sealed partial class StringUri : Uri
        {
            readonly string text;

            public StringUri(string text)
            {
                this.text = text;
            }

            public override string ToString() => text;

            public override bool Equals(object obj) => obj is StringUri other && other.text == text;

            public override int GetHashCode() => text?.GetHashCode() ?? 0;
        }
    }
}
