// Stand-in for Mono.Android (not served here): Android.Content, Android.Content.PM, Android.Content.Res.
// A context's folders are real folders under the app's data folder (QUAVODOR_DATA, read at each use):
// files/, cache/, sdcard/ (external storage). Resource values come from Resources.Values (by id);
// an id with no value gives the type's default. The display and configuration are a phone in portrait
// in the host's UI language until a run changes them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string ConnectivityService = "connectivity";
		public const string WifiService = "wifi";
		public const string LocationService = "location";
		public const string LayoutInflaterService = "layout_inflater";
		public const string InputMethodService = "input_method";

		static string packageName = "fentenex.quavodor.droid";
		static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object> {
			{ ConnectivityService, new Android.Net.ConnectivityManager () },
			{ WifiService, new Android.Net.Wifi.WifiManager () },
			{ LocationService, new Android.Locations.LocationManager () },
			{ InputMethodService, new Android.Views.InputMethods.InputMethodManager () },
		};

		public virtual Context ApplicationContext => Application.Context;
		public virtual string PackageName { get => packageName; set => packageName = value; }
		public virtual PackageManager PackageManager { get; } = new PackageManager ();
		public virtual Resources Resources => Resources.System;
		public virtual Looper MainLooper => Looper.MainLooper;
		public virtual ContentResolver ContentResolver { get; } = new ContentResolver ();

		public virtual Java.IO.File FilesDir => Android.OS.Environment.Folder ("files", true);


		public virtual Java.Lang.Object GetSystemService (string name)
		{
			if (name == LayoutInflaterService)
				return LayoutInflater.From (this);
			return services.TryGetValue (name, out var service) ? service : null;
		}

		public TypedArray ObtainStyledAttributes (IAttributeSet set, int[] attrs) => ObtainStyledAttributes (set, attrs, 0, 0);

		// No attributes are read from layouts: every styled attribute has its default.
		public virtual TypedArray ObtainStyledAttributes (IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => new TypedArray ();

		public int GetColor (int id) => Resources.GetColor (id);
		public Drawable GetDrawable (int id) => Resources.GetDrawable (id);
		public string GetString (int resId) => Resources.GetString (resId);

		public virtual Permission CheckSelfPermission (string permission) => Permission.Granted;

		// An intent naming an activity of the app launches it on the main loop; any other goes to
		// the stand-in's other apps (ExternalApps).
		public virtual void StartActivity (Intent intent) => Activity.Start (intent, null, -1);
	}

	public class ContextWrapper : Context
	{
		public ContextWrapper (Context @base) { BaseContext = @base; }
		public Context BaseContext { get; protected set; }
	}

	[Register ("android/content/Intent", DoNotGenerateAcw = true)]
	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionPick = "android.intent.action.PICK";
		public const string ActionGetContent = "android.intent.action.GET_CONTENT";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionMain = "android.intent.action.MAIN";

		readonly Bundle extras = new Bundle ();

		public Intent () { }
		public Intent (string action) { Action = action; }
		public Intent (string action, Android.Net.Uri uri) { Action = action; Data = uri; }
		public Intent (Context packageContext, Type type) { ComponentType = type; }

		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string Type { get; set; }
		public ActivityFlags Flags { get; set; }
		// The activity class an explicit intent names.
		public Type ComponentType { get; set; }

		public Intent SetData (Android.Net.Uri data) { Data = data; return this; }
		public Intent SetType (string type) { Type = type; return this; }
		public Intent SetDataAndType (Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
		public Intent AddFlags (ActivityFlags flags) { Flags |= flags; return this; }
		public Intent PutExtra (string name, string value) { extras.PutString (name, value); return this; }
		public Intent PutExtra (string name, int value) { extras.PutInt (name, value); return this; }
		public Intent PutExtra (string name, bool value) { extras.PutBoolean (name, value); return this; }
		public int GetIntExtra (string name, int defaultValue) => extras.ContainsKey (name) ? extras.GetInt (name) : defaultValue;

		// The stand-in has no chooser screen: the target intent itself is started.
		public static Intent CreateChooser (Intent target, string title) => target;
	}

	[Flags]
	public enum ActivityFlags
	{
		GrantReadUriPermission = 0x1,
		GrantWriteUriPermission = 0x2,
		ClearTask = 0x8000,
		NoAnimation = 0x10000,
		SingleTop = 0x20000000,
		ClearTop = 0x4000000,
		NewTask = 0x10000000,
		NoHistory = 0x40000000,
	}

	public class ActivityNotFoundException : Java.Lang.RuntimeException
	{
		public ActivityNotFoundException () { }
		public ActivityNotFoundException (string message) : base (message) { }
	}

	// Reads what a content:// or file:// Uri names. A content Uri's path is a file path, with or
	// without a leading root segment ("content://authority/root/<path>").
	public class ContentResolver : Java.Lang.Object
	{
		public virtual Stream OpenInputStream (Android.Net.Uri uri) => File.OpenRead (LocalPath (uri));

		internal static string LocalPath (Android.Net.Uri uri)
		{
			var path = uri.Path;
			if (uri.Scheme == "content" && !File.Exists (path)) {
				int slash = path.IndexOf ('/', 1);
				path = slash < 0 ? path : path.Substring (slash);
			}
			return path;
		}
	}

	// What a dialog fragment's OnCancel is handed: the dialog that was cancelled.
	public interface IDialogInterface
	{
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation
	{
		Unspecified = -1,
		Landscape = 0,
		Portrait = 1,
		Sensor = 4,
	}

	[Flags]
	public enum ConfigChanges
	{
		Locale = 0x4,
		Keyboard = 0x10,
		KeyboardHidden = 0x20,
		Orientation = 0x80,
		ScreenLayout = 0x100,
		ScreenSize = 0x400,
		SmallestScreenSize = 0x800,
	}

	public enum Permission
	{
		Denied = -1,
		Granted = 0,
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }
		public string VersionName { get; set; }
		public int VersionCode { get; set; }
	}

	public class ResolveInfo : Java.Lang.Object { }

	public class PackageManager : Java.Lang.Object
	{
		public const string FeatureLocationGps = "android.hardware.location.gps";

		public virtual PackageInfo GetPackageInfo (string packageName, int flags)
			=> new PackageInfo { PackageName = packageName, VersionName = "1.0", VersionCode = 1 };

		// The stand-in's other apps (ExternalApps) take any intent.
		public virtual ResolveInfo ResolveActivity (Intent intent, int flags) => new ResolveInfo ();

		public virtual bool HasSystemFeature (string name) => true;
	}
}

namespace Android.Content.Res
{
	public enum Orientation
	{
		Undefined = 0,
		Portrait = 1,
		Landscape = 2,
	}

	public class Configuration : Java.Lang.Object
	{
		Java.Util.Locale locale;

		public int SmallestScreenWidthDp { get; set; } = 360;
		public Orientation Orientation { get; set; } = Orientation.Portrait;
		// The host's UI culture unless a run sets one.
		public Java.Util.Locale Locale { get => locale ?? Java.Util.Locale.Default; set => locale = value; }
	}

	public class Resources : Java.Lang.Object
	{
		public static Resources System { get; } = new Resources ();

		// Values of the app's resources by id (bool, int, float dimension in px, color int, string,
		// Drawable), filled by the host or a run.
		public static readonly Dictionary<int, object> Values = new Dictionary<int, object> ();

		public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics ();
		public Configuration Configuration { get; } = new Configuration ();

		static T Value<T> (int id, T defaultValue)
		{
			lock (Values)
				return Values.TryGetValue (id, out var value) ? (T) Convert.ChangeType (value, typeof (T)) : defaultValue;
		}

		public virtual bool GetBoolean (int id) => Value (id, false);
		public virtual int GetInteger (int id) => Value (id, 0);
		public virtual float GetDimension (int id) => Value (id, 0f);
		public virtual int GetDimensionPixelSize (int id) => (int) Math.Round (GetDimension (id));
		public virtual int GetColor (int id) => Value (id, 0);
		public virtual string GetString (int id) => Value (id, "");

		// Without a value, a drawable inflates as a layer list of two shapes (no pixels).
		public virtual Drawable GetDrawable (int id)
		{
			lock (Values)
				if (Values.TryGetValue (id, out var value) && value is Drawable drawable)
					return drawable;
			return new LayerDrawable (new Drawable[] { new GradientDrawable (), new GradientDrawable () });
		}
	}

	public class ColorStateList : Java.Lang.Object
	{
		readonly int[][] states;
		readonly int[] colors;

		public ColorStateList (int[][] states, int[] colors)
		{
			this.states = states;
			this.colors = colors;
		}


	}

	public class TypedArray : Java.Lang.Object
	{
		public float GetDimension (int index, float defValue) => defValue;
		public int GetDimensionPixelSize (int index, int defValue) => defValue;
		public int GetInt (int index, int defValue) => defValue;
		public bool GetBoolean (int index, bool defValue) => defValue;
		public int GetColor (int index, int defValue) => defValue;
		public void Recycle () { }
	}
}
