/*
 * Read/write settings split into user choices (language, first start, overlay) and application
 * state (database version, user id, last sync); LastSync is held as a string.
 */
using MvvmCross;

namespace Fentenex.Quavodor.Core
{
    public interface ISettingsService
    {
        #region UserSettings

        string LanguageCode { get; set; }

        bool IsFirstStartup { get; set; }

        bool ShouldShowLiveStreamOverlay { get; set; }

        #endregion

        #region Application Stuff

        int DbVersion { get; set; }

        string UserId { get; set; }

        string LastSync { get; set; }

        #endregion
    }
}
