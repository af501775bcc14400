// Stand-in for Mono.Android (not served here): Android.OS. The main loop is a queue that the host
// program or a test pumps (Looper.MainLooper.RunUntilIdle / Pump / PumpUntil); the thread that pumps
// is the main thread. External storage is a folder under the app's data folder (QUAVODOR_DATA).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Android.Runtime;

namespace Android.OS
{
	public sealed class Looper : Java.Lang.Object
	{
		static readonly Looper main = new Looper ();
		readonly object gate = new object ();
		readonly List<(long Due, long Order, Action Action)> queue = new List<(long, long, Action)> ();
		readonly Stopwatch clock = Stopwatch.StartNew ();
		long order;
		System.Threading.Thread thread;

		Looper () { }

		public static Looper MainLooper => main;



		/// <summary>
		/// The thread is recorded only when RunUntilIdle runs, so before the first pump this is
		/// false on every thread; in Android, the main looper's thread is the main thread from the
		/// start.
		/// </summary>
		public bool IsCurrentThread => thread == System.Threading.Thread.CurrentThread;

		internal void Enqueue (Action action, long delayMillis)
		{
			lock (gate) {
				queue.Add ((clock.ElapsedMilliseconds + Math.Max (0, delayMillis), order++, action));
				Monitor.PulseAll (gate);
			}
		}

		internal void Remove (Action action)
		{
			lock (gate)
				queue.RemoveAll (m => m.Action == action);
		}

		Action NextDue (out long wait)
		{
			lock (gate) {
				wait = long.MaxValue;
				int best = -1;
				for (int i = 0; i < queue.Count; i++)
					if (best < 0 || queue [i].Due < queue [best].Due || (queue [i].Due == queue [best].Due && queue [i].Order < queue [best].Order))
						best = i;
				if (best < 0)
					return null;
				wait = queue [best].Due - clock.ElapsedMilliseconds;
				if (wait > 0)
					return null;
				var action = queue [best].Action;
				queue.RemoveAt (best);
				return action;
			}
		}

		// Runs every message that is due, including those posted meanwhile; returns how many ran.
		public int RunUntilIdle ()
		{
			thread = System.Threading.Thread.CurrentThread;
			var previous = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext (new LooperSynchronizationContext (this));
			try {
				int count = 0;
				for (var action = NextDue (out _); action != null; action = NextDue (out _), count++)
					action ();
				return count;
			} finally {
				SynchronizationContext.SetSynchronizationContext (previous);
			}
		}

		// Runs the loop for the given time, waiting for posted and delayed messages.
		public void Pump (TimeSpan duration) => PumpUntil (() => false, duration);

		// Runs the loop until the condition holds (checked after each batch) or the timeout passes.
		public bool PumpUntil (Func<bool> condition, TimeSpan timeout)
		{
			var end = clock.ElapsedMilliseconds + (long) timeout.TotalMilliseconds;
			while (true) {
				RunUntilIdle ();
				if (condition ())
					return true;
				long left = end - clock.ElapsedMilliseconds;
				if (left <= 0)
					return false;
				lock (gate) {
					NextDueWait (out long wait);
					Monitor.Wait (gate, (int) Math.Min (Math.Min (left, wait), 50));
				}
			}
		}

		void NextDueWait (out long wait)
		{
			wait = long.MaxValue;
			foreach (var m in queue)
				wait = Math.Min (wait, m.Due - clock.ElapsedMilliseconds);
			wait = Math.Max (0, wait);
		}

		sealed class LooperSynchronizationContext : SynchronizationContext
		{
			readonly Looper looper;
			public LooperSynchronizationContext (Looper looper) { this.looper = looper; }
			public override void Post (SendOrPostCallback d, object state) => looper.Enqueue (() => d (state), 0);
			public override SynchronizationContext CreateCopy () => this;
		}
	}

	public class Handler : Java.Lang.Object
	{
		public Handler () : this (Looper.MainLooper) { }
		/// <summary>
		/// A null looper falls back to the main looper in this stub, whereas Android's Handler
		/// throws on a null looper.
		/// </summary>
		public Handler (Looper looper) { Looper = looper ?? Looper.MainLooper; }

		public Looper Looper { get; }

		public bool Post (Action action)
		{
			Looper.Enqueue (action, 0);
			return true;
		}

		public bool Post (Java.Lang.IRunnable r) => Post (r.Run);

		public bool PostDelayed (Action action, long delayMillis)
		{
			Looper.Enqueue (action, delayMillis);
			return true;
		}

	}

	public interface IBinder : IJavaObject { }

	public class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object> ();

		public bool ContainsKey (string key) => values.ContainsKey (key);
		public void PutString (string key, string value) => values [key] = value;
		public string GetString (string key) => values.TryGetValue (key, out var v) ? v as string : null;
		public void PutInt (string key, int value) => values [key] = value;
		public int GetInt (string key) => values.TryGetValue (key, out var v) && v is int i ? i : 0;
		public void PutBoolean (string key, bool value) => values [key] = value;
		public bool GetBoolean (string key) => values.TryGetValue (key, out var v) && v is bool b && b;
		public ICollection<string> KeySet () => values.Keys;
	}

	public enum BuildVersionCodes
	{
		Lollipop = 21,
		LollipopMr1 = 22,
		M = 23,
		N = 24,
		NMr1 = 25,
		O = 26,
		OMr1 = 27,
		P = 28,
		Q = 29,
	}

	// The stand-in device.
	public static class Build
	{
		/// <summary>
		/// The device values are fixed strings in this stub, whereas Android reports the real
		/// device's values.
		/// </summary>
		public static string Brand => "standin";
		public static string Device => "host";
		public static string Fingerprint => "standin/host/host:9/PQ3A/1:user/release-keys";
		public static string Manufacturer => "Stand-in";
		public static string Model => "Stand-in host";
		public static string Product => "host";

		public static class VERSION
		{
			/// <summary>
			/// The SDK level is always P (28) in this stub, whatever the host; on Android it is the
			/// device's API level.
			/// </summary>
			public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
			public static string Codename => "REL";
			public static string Release => "9";
		}
	}

	public static class Environment
	{
		public static readonly string DirectoryPictures = "Pictures";
		public static readonly string DirectoryDownloads = "Download";
		public static readonly string DirectoryDocuments = "Documents";
		public static readonly string DirectoryDcim = "DCIM";

		// The app's data folder, read at each use so tests can point it at a fresh folder.
		internal static string DataFolder ()
		{
			var folder = System.Environment.GetEnvironmentVariable ("QUAVODOR_DATA");
			return string.IsNullOrEmpty (folder) ? System.IO.Path.Combine (System.IO.Path.GetTempPath (), "quavodor") : folder;
		}

		internal static Java.IO.File Folder (string path, bool create)
		{
			var file = new Java.IO.File (System.IO.Path.Combine (DataFolder (), path));
			if (create)
				file.Mkdirs ();
			return file;
		}


		public static Java.IO.File GetExternalStoragePublicDirectory (string type) => Folder (System.IO.Path.Combine ("sdcard", type), false);
	}
}
