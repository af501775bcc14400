// Stand-in for Mono.Android (not served here): Android.Net and Android.Net.Wifi. The device's Wi-Fi is
// a setting: the environment variable QUAVODOR_WIFI_SSID, read at each use, names the network the
// device is on; unset or empty = not on Wi-Fi. The gateway is this machine (127.0.0.1), so nothing
// is aimed at another address; the process binding changes nothing.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;

namespace Android.Net
{
	[Register ("android/net/Uri", DoNotGenerateAcw = true)]
	public class Uri : Java.Lang.Object
	{
		readonly string text;

		Uri (string text) { this.text = text; }

		public static Uri Parse (string uriString) => new Uri (uriString);
		public static Uri FromFile (Java.IO.File file) => new Uri ("file://" + file.AbsolutePath);

		public string Scheme {
			get {
				int colon = text.IndexOf (':');
				return colon > 0 && text.IndexOf ('/') > colon ? text.Substring (0, colon) : null;
			}
		}

		public string Path {
			get {
				if (Scheme == null)
					return text;
				var rest = text.Substring (Scheme.Length + 1);
				if (!rest.StartsWith ("//"))
					return rest;
				int slash = rest.IndexOf ('/', 2);
				return slash < 0 ? "" : System.Uri.UnescapeDataString (rest.Substring (slash));
			}
		}


		public override string ToString () => text;
		public override bool Equals (object obj) => obj is Uri u && u.text == text;
		public override int GetHashCode () => text.GetHashCode ();
	}

	public enum TransportType
	{
		Cellular = 0,
		Wifi = 1,
	}

	public class Network : Java.Lang.Object { }

	public class NetworkRequest : Java.Lang.Object
	{
		NetworkRequest (ICollection<TransportType> transports) { Transports = transports; }

		public ICollection<TransportType> Transports { get; }

		public class Builder : Java.Lang.Object
		{
			readonly List<TransportType> transports = new List<TransportType> ();

			public Builder AddTransportType (TransportType transportType)
			{
				transports.Add (transportType);
				return this;
			}

			public NetworkRequest Build () => new NetworkRequest (transports.ToArray ());
		}
	}

	public class ConnectivityManager : Java.Lang.Object
	{
		// The callbacks registered and not unregistered since.
		public List<NetworkCallback> Callbacks { get; } = new List<NetworkCallback> ();

		// A Wi-Fi request is answered (on the main loop) when the device is on Wi-Fi at that time.
		public void RegisterNetworkCallback (NetworkRequest request, NetworkCallback networkCallback)
		{
			Callbacks.Add (networkCallback);
			if (request.Transports.Contains (TransportType.Wifi) && Android.Net.Wifi.WifiManager.Ssid () != null)
				Looper.MainLooper.Enqueue (() => networkCallback.OnAvailable (new Network ()), 0);
		}

		public void UnregisterNetworkCallback (NetworkCallback networkCallback) => Callbacks.Remove (networkCallback);

		public bool BindProcessToNetwork (Network network) => true;

		public static bool SetProcessDefaultNetwork (Network network) => true;

		public class NetworkCallback : Java.Lang.Object
		{
			public virtual void OnAvailable (Network network) { }
		}
	}
}

namespace Android.Net.Wifi
{
	public enum WifiMode
	{
		Full = 1,
		ScanOnly = 2,
		FullHighPerf = 3,
		FullLowLatency = 4,
	}

	// On Wi-Fi: SSID in quotes, as Android reports it; off: "<unknown ssid>" and network id -1.
	public class WifiInfo : Java.Lang.Object
	{
		internal WifiInfo (string ssid) { SSID = ssid == null ? "<unknown ssid>" : "\"" + ssid + "\""; NetworkId = ssid == null ? -1 : 1; IpAddress = ssid == null ? 0 : 0x0100007F; }

		public string SSID { get; }
		public int NetworkId { get; }
		public int IpAddress { get; }
	}

	// Addresses are packed little-endian, as Android does (127.0.0.1 = 0x0100007F).
	public class DhcpInfo : Java.Lang.Object
	{
		public int Gateway { get; set; }
		public int IpAddress { get; set; }
		public int Netmask { get; set; }
	}

	public class WifiManager : Java.Lang.Object
	{
		internal static string Ssid ()
		{
			var ssid = System.Environment.GetEnvironmentVariable ("QUAVODOR_WIFI_SSID");
			return string.IsNullOrEmpty (ssid) ? null : ssid;
		}

		public bool IsWifiEnabled => Ssid () != null;

		public WifiInfo ConnectionInfo => new WifiInfo (Ssid ());

		public DhcpInfo DhcpInfo => Ssid () == null ? new DhcpInfo () : new DhcpInfo { Gateway = 0x0100007F, IpAddress = 0x0100007F, Netmask = 0x000000FF };

		public WifiLock CreateWifiLock (WifiMode lockType, string tag) => new WifiLock ();

		public MulticastLock CreateMulticastLock (string tag) => new MulticastLock ();

		public class WifiLock : Java.Lang.Object
		{
			bool referenceCounted = true;
			int count;

			public void SetReferenceCounted (bool value) => referenceCounted = value;
			public bool IsHeld => count > 0;
			public void Acquire () => count = referenceCounted ? count + 1 : 1;
			public void Release () => count = referenceCounted ? Math.Max (0, count - 1) : 0;
		}

		public class MulticastLock : WifiLock { }
	}
}
