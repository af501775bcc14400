/*
 * Persists application settings as key-value pairs in the platform preference store of
 * Xamarin.Essentials, so the values survive app restarts. Each property reads and writes one key
 * directly, with no cached copy in the object.
 */
using Xamarin.Essentials;

namespace Fentenex.Quavodor.Core
{
    /// <summary>
    /// Service used to store and retrieve application settings (preferences)
    /// </summary>
    public class SettingsService : ISettingsService
    {
        /// <summary>
        /// These strings are the stored keys, so renaming one makes the app stop finding any value
        /// saved under the old key.
        /// </summary>
        const string KeyLanguageCodeSetting = "key-language-code-setting";
        const string KeyFirstStartup = "key-first-startup";
        const string KeyShouldShowLivestream = "key-should-show-livestream";
        const string KeyDbVersion = "key-db-version";
        const string KeyUserId = "settings_userIdKey";
        const string KeyLastSync = "settings_lastSyncKey";

        public bool ShouldShowLiveStreamOverlay
        {
            // The two flags default to true and DbVersion to 2 when nothing has been stored yet,
            // while the string settings default to null.
            get => Preferences.Get(KeyShouldShowLivestream, true);
            set => Preferences.Set(KeyShouldShowLivestream, value);
        }

        public bool IsFirstStartup
        {
            get => Preferences.Get(KeyFirstStartup, true);
            set => Preferences.Set(KeyFirstStartup, value);
        }

        public string LanguageCode
        {
            get => Preferences.Get(KeyLanguageCodeSetting, null);
            set => Preferences.Set(KeyLanguageCodeSetting, value);
        }

        public int DbVersion
        {
            get => Preferences.Get(KeyDbVersion, 2);
            set => Preferences.Set(KeyDbVersion, value);
        }

        public string UserId
        {
            get => Preferences.Get(KeyUserId, null);
            set => Preferences.Set(KeyUserId, value);
        }

        public string LastSync
        {
            get => Preferences.Get(KeyLastSync, null);
            set => Preferences.Set(KeyLastSync, value);
        }
    }
}
