using Android.Content;
using Android.Net.Wifi;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// Decides whether the current Wi-Fi connection reaches the presentation device.
    /// </summary>
    public abstract class QuavodorDiscovery
    {
        protected readonly Context Context;

        protected QuavodorDiscovery(Context context)
        {
            Context = context;
        }

        public abstract bool IsConnectedToCBNetwork(WifiInfo connectionInfo);
    }

    /// <summary>
    /// The device streams on the Wi-Fi network the phone joins for it, so a connection to a named
    /// network counts; Android reports "&lt;unknown ssid&gt;" when there is none.
    /// </summary>
    public class QuavodorDiscoverySsid : QuavodorDiscovery
    {
        private const string UnknownSsid = "<unknown ssid>";

        public QuavodorDiscoverySsid(Context context) : base(context)
        {
        }

        public override bool IsConnectedToCBNetwork(WifiInfo connectionInfo)
        {
            var ssid = connectionInfo?.SSID?.Trim('"');
            return !string.IsNullOrEmpty(ssid) && ssid != UnknownSsid;
        }
    }

    /// <summary>
    /// Service discovery on the network; not wired, DroidNetworkService always uses the SSID.
    /// </summary>
    public class QuavodorDiscoveryNsd : QuavodorDiscovery
    {
        public QuavodorDiscoveryNsd(Context context) : base(context)
        {
        }

        public override bool IsConnectedToCBNetwork(WifiInfo connectionInfo)
        {
            return false;
        }
    }
}
