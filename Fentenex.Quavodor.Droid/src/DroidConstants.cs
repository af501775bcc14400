using Android.App;
using Android.Content.Res;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// The device kind and orientation, read from the current configuration at each use.
    /// </summary>
    public static class DroidConstants
    {
        public static bool IsTablet => Application.Context.Resources.Configuration.SmallestScreenWidthDp >= 600;

        public static bool IsLand => Application.Context.Resources.Configuration.Orientation == Orientation.Landscape;
    }
}
