/*
 * Wraps a native GStreamer player for Android video. LoadPipeline takes WiFi and multicast locks
 * and registers a WiFi network callback that binds the process to WiFi and runs a keep-alive to
 * the gateway. It then starts the player on the attached surface view, and UnloadPipeline undoes
 * all of this. The player reports back through text messages, which OnMessageReceived turns into
 * state changes and restart requests. A one-shot ten-second timer checks that playback reached
 * PLAYING, and restarts go through the main looper so an unload and its reload never overlap.
 * Zoom, pan and fling reach the player only while it reports PLAYING.
 */
using System;
using System.Threading.Tasks;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Services.Interfaces;
using System.IO;
using Android.Content;
using Android.Graphics;
using Com.Belronex.Gstreamer;
using Fentenex.Quavodor.Core.Utils;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Java.Net;
using MvvmCross;
using PCLStorage;
using System.Timers;
using InetAddress = Java.Net.InetAddress;

namespace Fentenex.Quavodor.Droid
{
    public class DroidGstreamerService : Java.Lang.Object, Fentenex.Quavodor.Core.Services.Interfaces.IGstreamerService, IGStreamerPlayerListener, IZoomListener
    {
        private readonly Android.Content.Context _context;
        private const string WIFI_LOCK = "quavodor";
        /// <summary>
        /// Most recent snapshot frame; it is recycled and disposed when the next successful
        /// snapshot replaces it.
        /// </summary>
        private Android.Graphics.Bitmap _lastBitmap;
        private GStreamerSurfaceView _videoContainerView;
        private GStreamerPlayer _gstBackend;
        /// <summary>
        /// Last state parsed from player messages; it stays NONE until the first state message
        /// arrives.
        /// </summary>
        private EState _pipelineState = EState.NONE;
        private WifiManager.WifiLock _wifiLock;
        private WifiManager.MulticastLock _multicastLock;
        /// <summary>
        /// One-shot watchdog timer; it is null whenever no check is pending.
        /// </summary>
        private System.Timers.Timer _isPlayingMonitorTimer;
        private WifiNetworkCallback _wifiNetworkCallback;
        /// <summary>
        /// True between LoadPipeline and UnloadPipeline; while it is set, any reported state other
        /// than PLAYING or READY re-arms the watchdog.
        /// </summary>
        private bool _shouldPlay = false;
        /// <summary>
        /// Set when the player reports entering its main loop and cleared on unload;
        /// RestartPipeline drops every request made while it is false.
        /// </summary>
        private bool _hasEnteredMainLoop = false;
        /// <summary>
        /// The zoom and fling flags live here so they survive reloads; each new player receives
        /// them in Init.
        /// </summary>
        private bool _enablezoom;
        private bool _enableFling;

        public bool CanTakeSnapshots => _pipelineState == EState.PLAYING;
        public IGstreamerDelegate Delegate { get ; set ; }

        public DroidGstreamerService(Context context)
        {
            _context = context;
        }

        /// <summary>
        /// The cast maps by numeric value, so each GStreamerStatus value stands for the EState with
        /// the same number.
        /// </summary>
        public GStreamerStatus Status => (GStreamerStatus)_pipelineState;

        /// <summary>
        /// Attaching a view tears down any running pipeline, so playback resumes only when
        /// LoadPipeline is called again, and it then renders into this view's holder.
        /// </summary>
        public void SetVideoView(object view)
        {
            _videoContainerView = view as GStreamerSurfaceView;
            _videoContainerView.ZoomListener = this;
            UnloadPipeline();
        }

        public void LoadPipeline()
        {
            Log("Load Pipeline");

            // Loading while a player exists does nothing, and so does loading before a view is
            // attached.
            if (_gstBackend != null || _videoContainerView == null)
            {
                return;
            }

            var connectivityManager = (ConnectivityManager) _context.ApplicationContext.GetSystemService(Context.ConnectivityService);
            // The callback must exist before StartKeepAlive runs, because that method registers
            // this instance with the connectivity manager.
            _wifiNetworkCallback = new WifiNetworkCallback(connectivityManager);
            
            // Both locks are reference counted, so each load takes one hold that the matching
            // unload gives back.
            KeepWiFiOn(true);
            KeepMulticastOn(true);
            StartKeepAlive();
            
            _gstBackend = new GStreamerPlayer();
            _gstBackend.Init(_context, Constants.DroidPipeLine, _videoContainerView.Holder, _enablezoom, _enableFling);
            _gstBackend.SetListener(this);
            // Set before Play so that state messages arriving during startup already count as
            // wanted playback and re-arm the watchdog.
            _shouldPlay = true;
            _gstBackend.Play();
            // Arms the first check; if PLAYING has not been reported ten seconds from now, the
            // pipeline is restarted.
            StartIsPlayingMonitor();
        }

        public void UnloadPipeline()
        {
            // Stopped first so a pending check cannot request a restart in the middle of teardown.
            StopIsPlayingMonitor();

            // Cleared before pausing so the state changes caused by the pause do not re-arm the
            // watchdog.
            _shouldPlay = false;
            _hasEnteredMainLoop = false;

            Log("Unload Pipeline");

            if (_gstBackend != null)
            {
                // The player is paused before Close, and its listener is detached afterwards so
                // late messages from the closed player no longer reach this service.
                _gstBackend.Pause();
                _gstBackend.Close();
                _gstBackend.SetListener(null);
                _gstBackend = null;

            }

            // Each call releases one hold, and only if the lock is held, so unloading with nothing
            // loaded leaves the locks as they are.
            KeepMulticastOn(false);
            KeepWiFiOn(false);

            // Unregistering stops further OnAvailable calls, and StopKeepAlive then ends the
            // keep-alive that the last call started.
            if (_wifiNetworkCallback != null)
            {
                ((ConnectivityManager) _context.ApplicationContext.GetSystemService(Context.ConnectivityService)).UnregisterNetworkCallback(_wifiNetworkCallback);
                _wifiNetworkCallback.StopKeepAlive();
                _wifiNetworkCallback = null;
            }
        }

        /// <summary>
        /// Grabs the current frame, keeps it as the last bitmap and writes it as a quality-100 JPEG
        /// to desiredPath. The folder is created if needed and an existing file is replaced. Any
        /// exception, including one raised when no player exists, gives a failed response; on
        /// success the response carries the frame's pixel size.
        /// </summary>
        public async Task<PictureResponse> TakeScreenShot(string desiredPath)
        {

            int width;
            int height;
			
            try
            {
                Bitmap bitmap = _gstBackend.TakeSnapshotWithTee();
                if (bitmap == null)
                {
                    return PictureResponse.Failed();
                }

                // The previous frame is freed only after a new one was obtained, so a grab that
                // returns null keeps the old bitmap.
                if (_lastBitmap != null)
                {
                    _lastBitmap.Recycle();
                    _lastBitmap.Dispose();
                }

                _lastBitmap = bitmap;
                width = bitmap.Width;
                height = bitmap.Height;

                string folder = System.IO.Path.GetDirectoryName(desiredPath);
                string imageName = System.IO.Path.GetFileName(desiredPath);
                var fileService = Mvx.IoCProvider.Resolve<IFileService>();
                var imagesFolder = await fileService.GetOrCreateFolder(folder);
                var imageFile = await imagesFolder.CreateFileAsync(imageName, CreationCollisionOption.ReplaceExisting);
                using (var finalFilestream = await imageFile.OpenAsync(PCLStorage.FileAccess.ReadAndWrite))
                {
                    await bitmap.CompressAsync(Bitmap.CompressFormat.Jpeg, 100, finalFilestream);
                }

            }
            catch (Exception)
            {
                return PictureResponse.Failed();
            }

             return new PictureResponse(true, width, height);

        }

        public void UpdateViewPort(bool shouldUpdateViewPort, bool updateNow)
        {
        }

        /// <summary>
        /// Stores the flags for the next Init and pushes them to a live player; when both flags are
        /// unchanged, it returns early without touching the player.
        /// </summary>
        public void EnableZoom(bool enableZoom, bool enableFling)
        {
            if (enableZoom == _enablezoom && enableFling == _enableFling)
            {
                return;
            }

            this._enablezoom = enableZoom;
            this._enableFling = enableFling;

            if (_gstBackend != null)
            {
                _gstBackend.EnableZoom(_enablezoom, _enableFling);
            }
        }

        /// <summary>
        /// Gesture calls are dropped silently unless a player exists and the last reported state is
        /// PLAYING.
        /// </summary>
        public void Zoom(float scale)
        {
            if (_gstBackend != null && _pipelineState == EState.PLAYING)
            {
                _gstBackend.Zoom(scale);
            }
        }

        public void Pan(float dx, float dy)
        {
            if (_gstBackend != null && _pipelineState == EState.PLAYING)
            {
                _gstBackend.Pan(dx, dy);
            }
        }

        public void Fling(float dx, float dy, double duration)
        {
            if (_gstBackend != null && _pipelineState == EState.PLAYING)
            {
                _gstBackend.Fling(dx, dy, duration);
            }
        }
        
        #region IGstreamerPlayerListener

        /// <summary>
        /// Checks a message for a state change first, then for the main-loop marker, then for error
        /// text. For example, "State changed to PLAYING" loses its 17-character prefix, leaving
        /// "PLAYING", which parses case-sensitively to EState.PLAYING; text that names no EState
        /// member is ignored.
        /// </summary>
        public void OnMessageReceived(string message)
        {
            Log($@"Message: {message}");

            if (message.StartsWith("State changed to ", StringComparison.Ordinal) && Enum.TryParse(message.Substring(17), out EState state))
            {
                OnStateChanged(state);
            }

            if (message.Contains("entering main loop"))
            {
                _hasEnteredMainLoop = true;
            }
            else if (message.ToLowerInvariant().Contains("error received"))
            {
                RestartPipeline();
            }
            else if (message.ToLowerInvariant().Contains("eaddrinuse"))
            {
                RestartPipeline();
            }
        }

        /// <summary>
        /// Every reported state is stored and forwarded to the delegate. While playback is wanted,
        /// a state other than PLAYING or READY restarts the ten-second window, so a pipeline stuck
        /// in a transitional state gets reloaded.
        /// </summary>
        private void OnStateChanged(EState newState)
        {
            _pipelineState = newState;
            Delegate?.OnStatusChanged((GStreamerStatus)newState);
            Log($@"State: {newState}");
            if (_shouldPlay && newState != EState.PLAYING && newState != EState.READY)
            {
                StartIsPlayingMonitor();
            }
        }

        #endregion

        #region Pipeline Checks

        /// <summary>
        /// Replaces any pending check with a fresh one-shot timer. Elapsed runs on a thread-pool
        /// thread, which is why the restart it can trigger is posted to the main looper.
        /// </summary>
        private void StartIsPlayingMonitor()
        {
            StopIsPlayingMonitor();

            _isPlayingMonitorTimer = new System.Timers.Timer();
            _isPlayingMonitorTimer.Elapsed += VerifyIsPlaying;
            _isPlayingMonitorTimer.Interval = 10000;
            _isPlayingMonitorTimer.AutoReset = false;
            _isPlayingMonitorTimer.Start();
        }

        private void StopIsPlayingMonitor()
        {
            if (_isPlayingMonitorTimer != null)
            {
                _isPlayingMonitorTimer.Stop();
                _isPlayingMonitorTimer.Elapsed -= VerifyIsPlaying;
                _isPlayingMonitorTimer.Dispose();
                _isPlayingMonitorTimer = null;
            }
        }

        /// <summary>
        /// Runs once per arming; a pipeline in any state other than PLAYING after ten seconds is
        /// restarted.
        /// </summary>
        private void VerifyIsPlaying(object sender, ElapsedEventArgs e)
        {
            if (_pipelineState != EState.PLAYING)
            {
                RestartPipeline();
            }
        }

        /// <summary>
        /// The main-loop flag is cleared by every unload, so requests made between a reload and the
        /// new player's main loop are ignored.
        /// </summary>
        private void RestartPipeline()
        {
            if (!_hasEnteredMainLoop)
            {
                return;
            }

            // Unload and load run together on the main thread so they do not interleave with view
            // and lifecycle calls. A restart for a player that is gone by then is dropped, so the
            // messages of one failure restart it once.
            var player = _gstBackend;
            new Handler(_context.MainLooper).Post(() =>
            {
                if (player != _gstBackend)
                {
                    return;
                }
                Log("Restarting Pipeline");
                this.UnloadPipeline();
                this.LoadPipeline();
            });
        }

        #endregion

        #region Keep Alive

        /// <summary>
        /// Asks for callbacks on any network with WiFi transport; the callback registered is the
        /// one LoadPipeline just created, and UnloadPipeline unregisters it.
        /// </summary>
        private void StartKeepAlive()
        {
            var connectivityManager = (ConnectivityManager)_context.ApplicationContext.GetSystemService(Context.ConnectivityService);

            var wifiNetworkRequest = new NetworkRequest.Builder()
                .AddTransportType(TransportType.Wifi)
                .Build();

            connectivityManager.RegisterNetworkCallback(wifiNetworkRequest, _wifiNetworkCallback);
        }

        /// <summary>
        /// The lock is created once and reused across loads; FullHighPerf keeps the radio in
        /// high-performance mode while the lock is held. Each on-call adds one hold, and each
        /// off-call removes one, but only while the lock is held.
        /// </summary>
        private void KeepWiFiOn(bool on)
        {
            if (_wifiLock == null)
            {
                var wifiManager = (WifiManager)_context.ApplicationContext.GetSystemService(Context.WifiService);
                if (wifiManager != null)
                {
                    _wifiLock = wifiManager.CreateWifiLock(WifiMode.FullHighPerf, WIFI_LOCK);
                    _wifiLock.SetReferenceCounted(true);
                }
            }

            if (_wifiLock != null)
            {
                if (on)
                {
                    _wifiLock.Acquire();
                    Log("Acquired WiFi lock");
                }
                else if (_wifiLock.IsHeld)
                {
                    _wifiLock.Release();
                    Log("Released WiFi lock");
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as the WiFi lock, with a multicast lock that lets the device
        /// receive multicast packets while it is held.
        /// </summary>
        private void KeepMulticastOn(bool on)
        {
            if (_multicastLock == null)
            {
                var wifiManager = (WifiManager)_context.ApplicationContext.GetSystemService(Context.WifiService);
                if (wifiManager != null)
                {
                    _multicastLock = wifiManager.CreateMulticastLock(WIFI_LOCK);
                    _multicastLock.SetReferenceCounted(true);
                }
            }

            if (_multicastLock != null)
            {
                if (on)
                {
                    _multicastLock.Acquire();
                    Log("Acquired Multicast lock");
                }
                else if (_multicastLock.IsHeld)
                {
                    _multicastLock.Release();
                    Log("Released Multicast lock");
                }
            }
        }

        #endregion

        private void Log(string message)
        {
        }
    }

    /// <summary>
    /// When a WiFi network becomes available, routes the whole process over it and starts a
    /// keep-alive aimed at that network's gateway.
    /// </summary>
    class WifiNetworkCallback : ConnectivityManager.NetworkCallback
    {

        /// <summary>
        /// Fallback target, used only when the WiFi manager returns no DHCP info.
        /// </summary>
        private const string _defGatewayAddress = "192.168.0.1";
        private const int _keepAlivePort = 13337;
        private const int _keepAliveInterval = 20;
        private KeepAlive _keepAlive;
        private ConnectivityManager _connectivityManager;

        public WifiNetworkCallback(ConnectivityManager connectivityManager)
        {
            _connectivityManager = connectivityManager;
        }

        /// <summary>
        /// On Android M and later the process is bound to the network, and from Lollipop up to M
        /// the older process-default call is used; earlier versions skip binding.
        /// </summary>
        public override void OnAvailable(Network network)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                _connectivityManager.BindProcessToNetwork(network);
            }
            else if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                ConnectivityManager.SetProcessDefaultNetwork(network);
            }

            // A gateway that cannot be resolved is swallowed below, leaving no keep-alive running.
            try
            {
                string addressStr = _defGatewayAddress;
                var wifiManager = (WifiManager)Android.App.Application.Context.GetSystemService(Context.WifiService);
                var dhcpInfo = wifiManager.DhcpInfo;
                if (dhcpInfo != null)
                {
                    // The gateway arrives as a packed integer, and the formatter turns it into
                    // dotted text that GetByName can resolve.
                    addressStr = Android.Text.Format.Formatter.FormatIpAddress(dhcpInfo.Gateway);
                }

                // Each new availability replaces the running keep-alive, so repeated callbacks
                // never leave two running.
                StopKeepAlive();
                _keepAlive = new KeepAlive(InetAddress.GetByName(addressStr), _keepAlivePort, _keepAliveInterval);
                _keepAlive.Start();
            }
            catch (UnknownHostException)
            {
            }

        }

        /// <summary>
        /// Does nothing when no keep-alive is running, so it can be called repeatedly.
        /// </summary>
        public void StopKeepAlive()
        {
            if (_keepAlive != null)
            {
                _keepAlive.Stop();
                _keepAlive = null;
            }
        }
    }
}
