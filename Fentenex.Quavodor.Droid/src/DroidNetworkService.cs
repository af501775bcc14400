/*
 * Decides whether the device is on the CB network by passing the current WiFi connection info to a
 * discovery strategy that the constructor picks once. Static helpers report whether WiFi is on,
 * whether GPS is on and whether the device has GPS hardware.
 */
using Android.Content;
using System.Threading.Tasks;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Core.Model;
using Android.Locations;

namespace Fentenex.Quavodor.Droid
{
    public class DroidNetworkService : INetworkService
    {
        private readonly Context _context;
        private readonly QuavodorDiscovery _discovery;
        /// <summary>
        /// Fixed to Ssid, so the constructor builds the SSID-based discovery.
        /// </summary>
        private ENetworkDetectionMethod NetworkDetectionMethod => ENetworkDetectionMethod.Ssid;
        private enum ENetworkDetectionMethod
        {
            Ssid,
            NsdDiscovery
        }
        public DroidNetworkService(Context context)
        {
            _context = context; 
            switch (NetworkDetectionMethod)
            {
                case ENetworkDetectionMethod.Ssid:
                    _discovery = new QuavodorDiscoverySsid(_context);
                    break;
                case ENetworkDetectionMethod.NsdDiscovery:
                    _discovery = new QuavodorDiscoveryNsd(_context);
                    break;
            }
        }

        /// <summary>
        /// Completes synchronously; any exception while reading the connection info or checking it
        /// yields false rather than a faulted task.
        /// </summary>
        public Task<bool> IsConnectedToCBNetwork()
        {
            bool isConnected = false;

            try
            {
                var wifiManager = (Android.Net.Wifi.WifiManager)_context.ApplicationContext.GetSystemService(Context.WifiService);
                var connectionInfo = wifiManager.ConnectionInfo;
                isConnected = _discovery.IsConnectedToCBNetwork(connectionInfo);
            }
            catch 
            {
            }
            
            return Task.FromResult(isConnected);
        }

        /// <summary>
        /// True if WiFi is currently turned on.
        /// </summary>
        public static bool IsWifiEnabled(Context context)
        {
            var wifiManager = (Android.Net.Wifi.WifiManager)context.ApplicationContext.GetSystemService(Context.WifiService);
            return wifiManager.IsWifiEnabled;
        }

        /// <summary>
        /// Android Only
        /// </summary>
        public static bool IsGpsEnabled(Context context)
        {
            var locationManager = (LocationManager)context.GetSystemService(Context.LocationService);
            // Only the GPS provider is checked, so network-based location being on does not make
            // this true.
            return locationManager.IsProviderEnabled(LocationManager.GpsProvider);
        }

        /// <summary>
        /// Android Only
        /// </summary>
        public static bool HasGps(Context context)
        {
            // Checks for the hardware feature only; whether GPS is switched on is answered by
            // IsGpsEnabled.
            return context.PackageManager.HasSystemFeature(Android.Content.PM.PackageManager.FeatureLocationGps);
        }
    }
}
