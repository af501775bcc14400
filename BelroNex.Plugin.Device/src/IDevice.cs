/*
 * Read-only view of platform, form factor and language, which BaseDevice implements with protected
 * setters.
 */
namespace BelroNex.Plugin.Device {
    public interface IDevice {
        bool IsDroid { get; }
        bool IsTouch { get; }
        bool IsWindows { get; }
        bool IsMac { get; }

        bool IsPhone { get; }
        bool IsTablet { get; }
        string Language { get; }
    }
}
