/*
 * Fills the inherited device description once, at construction, from Android's system display
 * metrics, build constants, the context's resource configuration and its package information. A
 * private helper decides whether the build strings look like an emulator.
 */
using System;
using BelroNex.Plugin.Device;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.OS;
using Android.Content.PM;

namespace BelroNex.Plugin.Device.Droid
{
	public class DroidDevice : BaseDevice
	{
		Context ctx;

		public DroidDevice (Context ctx)
		{
			this.ctx = ctx;

			// Screen size and density come from the system-wide resources, while the tablet check
			// and language below use the configuration of the passed context.
			var dm = Resources.System.DisplayMetrics;

			ScreenWidth = dm.WidthPixels;
			ScreenHeight = dm.HeightPixels;
			ScreenDensity = (int)dm.DensityDpi;
			IsDroid = true;
			IsTouch = false;
			IsWindows = false;
			IsMac = false;
			OSName = string.Format ("{0} - {1}", Build.VERSION.Codename, (int)Build.VERSION.SdkInt);
			OSVersion = Build.VERSION.Release;
			Manufacturer = Build.Manufacturer;
			Model = Build.Model;
			IsSimulator = IsDroidSimulator ();

			var smallestScreenWidthDp = ctx.Resources.Configuration.SmallestScreenWidthDp;

			// For example, a smallest width of 411 dp gives a phone, and 600 dp or more gives a
			// tablet.
			IsTablet = smallestScreenWidthDp >= 600;
			IsPhone = !IsTablet;
			Language = ctx.Resources.Configuration.Locale.Language;
			AppBundle = ctx.PackageName;
			// If no package info comes back, the version falls back to "0.0" and the code to "1".
			// An empty version name also gives "0.0".
			var info = ctx.PackageManager.GetPackageInfo (ctx.PackageName, 0);
			if (info != null && !string.IsNullOrEmpty (info.VersionName)) {
				AppVersionNumber = info.VersionName;
			} else {
				AppVersionNumber = "0.0";
			}
			if (info != null) {
				AppVersionCode = info.VersionCode.ToString ();
			} else {
				AppVersionCode = "1";
			}
		}

		/// <summary>
		/// Any single match is enough, but brand and device must both start with "generic" to
		/// count.
		/// </summary>
		private bool IsDroidSimulator()
		{
			return
				Build.Fingerprint.ToLowerInvariant().StartsWith("generic", StringComparison.InvariantCultureIgnoreCase) ||
				Build.Fingerprint.ToLowerInvariant().StartsWith("unknown", StringComparison.InvariantCultureIgnoreCase) ||
				Build.Model.ToLowerInvariant().Contains("google_sdk") ||
				Build.Model.ToLowerInvariant().Contains("emulator") ||
				Build.Model.ToLowerInvariant().Contains("android sdk built for x86") ||
				Build.Manufacturer.ToLowerInvariant().Contains("genymotion") ||
				(Build.Brand.ToLowerInvariant().StartsWith("generic", StringComparison.InvariantCultureIgnoreCase) && Build.Device.ToLowerInvariant().StartsWith("generic", StringComparison.InvariantCultureIgnoreCase)) ||
				Build.Product.ToLowerInvariant().Equals("google_sdk");
		}
	}
}
