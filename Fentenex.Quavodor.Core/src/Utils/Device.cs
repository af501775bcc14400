/*
 * Reads each platform flag from the IDevice that the MvvmCross IoC container resolves on every
 * access, so IDevice must be registered before any flag is read.
 */
using BelroNex.Plugin.Device;
using MvvmCross;

namespace Fentenex.Quavodor.Core.Utils
{
	/// <summary>
	/// Static access to the registered IDevice.
	/// </summary>
	public static class Device
	{
		static IDevice Current => Mvx.IoCProvider.Resolve<IDevice>();

		public static bool IsDroid => Current.IsDroid;

		public static bool IsTouch => Current.IsTouch;

		public static bool IsWindows => Current.IsWindows;

		public static bool IsMac => Current.IsMac;

		public static bool IsPhone => Current.IsPhone;

		public static bool IsTablet => Current.IsTablet;
	}
}
