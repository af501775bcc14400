/*
 * Abstract base implementation of IDevice holding platform, device, OS, app and screen details.
 * Derived classes must assign every value, since the constructor sets nothing and all setters are
 * protected.
 */
namespace BelroNex.Plugin.Device {
    public abstract class BaseDevice : IDevice {
        protected BaseDevice() {
        }

        public bool IsDroid { get; protected set; }
        public bool IsTouch { get; protected set; }
        public bool IsWindows { get; protected set; }
        public bool IsMac { get; protected set; }
        
        /// <summary>
        /// These members are write-only outside this class: the setter is protected but the getter
        /// private, so derived classes can assign them but never read them back.
        /// </summary>
        protected string Manufacturer { set; private get; }
        protected string Model { set; private get; }
        protected bool IsSimulator { set; private get; }
        protected string OSName { set; private get; }
        protected string OSVersion { set; private get; }

        public bool IsPhone { get; protected set; }
        public bool IsTablet { get; protected set; }
        public string Language { get; protected set; }

        protected string AppBundle { set; private get; }
        protected string AppVersionNumber { set; private get; }
        protected string AppVersionCode {set; private get; }

        protected int ScreenWidth { set; private get; }
        protected int ScreenHeight { set; private get; }
        protected int ScreenDensity { set; private get; }
    }
}
