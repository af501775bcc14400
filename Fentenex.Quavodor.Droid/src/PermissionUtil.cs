/*
 * Treats a permission request as successful only when there is at least one result and every
 * result is Granted.
 */
using Android.Content.PM;
using Java.Util;

namespace Fentenex.Quavodor.Droid
{
    public class PermissionUtil
    {
        public static bool VerifyPermissions(Permission[] grantResults)
        {
            // An empty result array counts as not granted.
            if (grantResults.Length < 1)
            {
                return false;
            }
            foreach (Permission result in grantResults)
            {
                if (result != Permission.Granted)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
