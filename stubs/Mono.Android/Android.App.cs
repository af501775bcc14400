// Stand-in for Mono.Android (not served here): Android.App. Starting an intent that names an activity
// of the app creates it on the main loop and runs its lifecycle (the previous activity is paused and
// stopped, and finished if it has NoHistory); Finish runs it back. Any other intent goes to the
// stand-in's other apps (ExternalApps): it is recorded, and StartActivityForResult is answered from
// the results a run queued (none queued = the other app was cancelled).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	/// <summary>
	/// Imitates part of Android.App. Activities live on one static stack, and lifecycle steps and
	/// results run on the main loop. Intents for other apps are answered from the ExternalApps
	/// queues.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public string Theme { get; set; }
		public string Icon { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
	}

	public enum Result
	{
		Canceled = 0,
		FirstUser = 1,
		Ok = -1,
	}

	[Flags]
	public enum PopBackStackFlags
	{
		None = 0,
		Inclusive = 1,
	}

	public enum DialogFragmentStyle
	{
		Normal = 0,
		NoTitle = 1,
		NoFrame = 2,
		NoInput = 3,
	}

	public class Application : ContextWrapper
	{
		static Application current;
		readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks> ();

		public Application () : base (null)
		{
			if (current == null)
				current = this;
		}

		// The application context: the first Application made, or a plain one.
		public static Context Context => current ?? new Application ();

		internal static Application Current => (Application) Context;

		public virtual void OnCreate () { }

		public void RegisterActivityLifecycleCallbacks (IActivityLifecycleCallbacks callback) => callbacks.Add (callback);

		internal void Notify (Action<IActivityLifecycleCallbacks> call)
		{
			foreach (var callback in callbacks.ToList ())
				call (callback);
		}

		public interface IActivityLifecycleCallbacks : IJavaObject
		{
			void OnActivityCreated (Activity activity, Bundle savedInstanceState);
			void OnActivityStarted (Activity activity);
			void OnActivityResumed (Activity activity);
			void OnActivityPaused (Activity activity);
			void OnActivityStopped (Activity activity);
			void OnActivitySaveInstanceState (Activity activity, Bundle outState);
			void OnActivityDestroyed (Activity activity);
		}
	}

	public class Activity : ContextWrapper
	{
		static readonly List<Activity> stack = new List<Activity> ();
		Window window;
		bool started, resumed;

		public Activity () : base (Application.Context) { }

		public Intent Intent { get; set; }
		public Application Application => Application.Current;
		public Window Window => window ?? (window = new Window (this));
		public LayoutInflater LayoutInflater => LayoutInflater.From (this);
		public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
		/// <summary>
		/// This always gives null here, whereas Android returns the view in the window that has
		/// focus.
		/// </summary>
		public View CurrentFocus => null;
		public bool IsFinishing { get; private set; }
		public bool IsDestroyed { get; private set; }

		protected virtual void OnCreate (Bundle savedInstanceState) { }
		protected virtual void OnStart () { }
		protected virtual void OnRestart () { }
		protected virtual void OnResume () { }
		protected virtual void OnPause () { }
		protected virtual void OnStop () { }
		protected virtual void OnDestroy () { }
		protected virtual void OnActivityResult (int requestCode, Result resultCode, Intent data) { }
		public virtual void OnRequestPermissionsResult (int requestCode, string[] permissions, Permission[] grantResults) { }

		public virtual void OnBackPressed () => Finish ();

		public virtual void SetContentView (int layoutResID) => SetContentView (LayoutInflater.Inflate (layoutResID, null));

		public virtual void SetContentView (View view)
		{
			var content = (ViewGroup) Window.DecorView;
			content.RemoveAllViews ();
			content.AddView (view);
		}

		public View FindViewById (int id) => Window.DecorView.FindViewById (id);
		public T FindViewById<T> (int id) where T : View => Window.DecorView.FindViewById<T> (id);

		public void RunOnUiThread (Action action)
		{
			if (Looper.MainLooper.IsCurrentThread)
				action ();
			else
				Looper.MainLooper.Enqueue (action, 0);
		}

		public virtual void StartActivityForResult (Intent intent, int requestCode) => Start (intent, this, requestCode);

		// The stand-in's user grants every permission.
		public void RequestPermissions (string[] permissions, int requestCode)
			=> Looper.MainLooper.Enqueue (() => OnRequestPermissionsResult (requestCode, permissions,
				permissions.Select (p => Permission.Granted).ToArray ()), 0);

		public virtual void Finish ()
		{
			IsFinishing = true;
			Looper.MainLooper.Enqueue (() => {
				if (IsDestroyed)
					return;
				bool top = Top == this;
				lock (stack)
					stack.Remove (this);
				PerformPause ();
				var next = top ? Top : null;
				if (next != null) {
					if (!next.started) {
						next.OnRestart ();
						next.PerformStart ();
					}
					next.PerformResume ();
				}
				PerformDestroy ();
			}, 0);
		}

		internal void DeliverResult (int requestCode, Result resultCode, Intent data) => OnActivityResult (requestCode, resultCode, data);

		static Activity Top {
			get {
				lock (stack)
					return stack.LastOrDefault ();
			}
		}

		internal static void Start (Intent intent, Activity requester, int requestCode)
		{
			var type = intent.ComponentType;
			if (type == null || !typeof (Activity).IsAssignableFrom (type)) {
				ExternalApps.Start (intent, requester, requestCode);
				return;
			}
			Looper.MainLooper.Enqueue (() => Launch (type, intent), 0);
		}

		static void Launch (Type type, Intent intent)
		{
			var previous = Top;
			previous?.PerformPause ();
			var activity = (Activity) Activator.CreateInstance (type);
			activity.Intent = intent;
			lock (stack)
				stack.Add (activity);
			// Registered callbacks hear of the creation here before the activity's OnCreate runs.
			// On Android they hear of it from inside the base onCreate.
			Application.Current.Notify (c => c.OnActivityCreated (activity, null));
			activity.OnCreate (null);
			activity.PerformStart ();
			activity.PerformResume ();
			if (previous != null) {
				previous.PerformStop ();
				if (previous.GetType ().GetCustomAttribute<ActivityAttribute> ()?.NoHistory == true
					|| (previous.Intent != null && previous.Intent.Flags.HasFlag (ActivityFlags.NoHistory)))
					previous.Finish ();
			}
		}

		void PerformStart ()
		{
			started = true;
			OnStart ();
			Application.Current.Notify (c => c.OnActivityStarted (this));
		}

		void PerformResume ()
		{
			resumed = true;
			OnResume ();
			Application.Current.Notify (c => c.OnActivityResumed (this));
		}

		void PerformPause ()
		{
			if (!resumed)
				return;
			resumed = false;
			OnPause ();
			Application.Current.Notify (c => c.OnActivityPaused (this));
		}

		void PerformStop ()
		{
			if (!started)
				return;
			started = false;
			OnStop ();
			Application.Current.Notify (c => c.OnActivityStopped (this));
		}

		void PerformDestroy ()
		{
			PerformPause ();
			PerformStop ();
			IsDestroyed = true;
			OnDestroy ();
			Application.Current.Notify (c => c.OnActivityDestroyed (this));
		}
	}

	// The other apps of the stand-in device (PDF viewer, store, gallery picker...).
	public static class ExternalApps
	{
		// Every intent that left the app, oldest first.
		public static readonly ConcurrentQueue<Intent> Started = new ConcurrentQueue<Intent> ();

		// Answers for StartActivityForResult, taken in order (e.g. a picked picture: an Intent whose
		// Data is Android.Net.Uri.FromFile(new Java.IO.File(path))). None queued = Result.Canceled.
		public static readonly ConcurrentQueue<(Result ResultCode, Intent Data)> Results = new ConcurrentQueue<(Result, Intent)> ();

		public static void QueueResult (Intent data, Result resultCode = Result.Ok) => Results.Enqueue ((resultCode, data));

		internal static void Start (Intent intent, Activity requester, int requestCode)
		{
			Started.Enqueue (intent);
			if (requester == null || requestCode < 0)
				return;
			Looper.MainLooper.Enqueue (() => {
				var (resultCode, data) = Results.TryDequeue (out var result) ? result : (Result.Canceled, null);
				requester.DeliverResult (requestCode, resultCode, data);
			}, 0);
		}
	}

	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		Window window;

		public Dialog (Context context) : this (context, 0) { }
		public Dialog (Context context, int themeResId)
		{
			Context = context;
			ThemeResId = themeResId;
		}

		public Context Context { get; }
		public int ThemeResId { get; }
		public Window Window => window ?? (window = new Window (Context));
		public bool IsShowing { get; private set; }
		public bool Cancelable { get; private set; } = true;

		public event EventHandler DismissEvent;
		public event EventHandler CancelEvent;

		public virtual void SetContentView (View view)
		{
			var content = (ViewGroup) Window.DecorView;
			content.RemoveAllViews ();
			content.AddView (view);
		}

		public T FindViewById<T> (int id) where T : View => Window.DecorView.FindViewById<T> (id);

		public void SetCancelable (bool flag) => Cancelable = flag;

		/// <summary>
		/// This only marks the dialog as showing and draws no window, whereas Android's show()
		/// displays the dialog's window.
		/// </summary>
		public virtual void Show () => IsShowing = true;

		public virtual void Dismiss ()
		{
			if (!IsShowing)
				return;
			IsShowing = false;
			DismissEvent?.Invoke (this, EventArgs.Empty);
		}

		public virtual void Cancel ()
		{
			CancelEvent?.Invoke (this, EventArgs.Empty);
			Dismiss ();
		}
	}

	// android.app.Fragment: stored state and lifecycle hooks; whoever hosts it calls them.
	public class Fragment : Java.Lang.Object
	{
		public Activity Activity { get; set; }
		public Context Context => Activity;
		public View View { get; set; }
		public Bundle Arguments { get; set; }
		public bool RetainInstance { get; set; }
		public Resources Resources => (Activity ?? Application.Context).Resources;
		public LayoutInflater LayoutInflater => LayoutInflater.From (Activity ?? Application.Context);

		public virtual void OnAttach (Context context) { }
		public virtual void OnCreate (Bundle savedInstanceState) { }
		public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnViewCreated (View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated (Bundle savedInstanceState) { }
		public virtual void OnStart () { }
		public virtual void OnResume () { }
		public virtual void OnPause () { }
		public virtual void OnStop () { }
		public virtual void OnDestroyView () { }
		public virtual void OnDestroy () { }
		public virtual void OnDetach () { }
		public virtual void OnActivityResult (int requestCode, Result resultCode, Intent data) { }
		public virtual void OnRequestPermissionsResult (int requestCode, string[] permissions, Permission[] grantResults) { }
	}
}
