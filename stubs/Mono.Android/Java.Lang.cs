// Stand-in for Mono.Android (not served here): java.lang. Java.Lang.Object is the peer of an object on
// the stand-in's Java side (Android.Runtime.JavaSide); its Handle is a key of that side's handle table.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
	/// <summary>
	/// Core java.lang types for the stub: String and Integer are plain value wrappers, the
	/// exceptions are ordinary .NET exceptions, and Thread runs on a background host thread.
	/// </summary>
	[Register ("java/lang/Object", DoNotGenerateAcw = true)]
	public class Object : IJavaObject, IJavaPeerable, IDisposable
	{
		IntPtr handle;
		// Made through (IntPtr, JniHandleOwnership): the handle comes from the binding, never lazily.
		readonly bool wrapped;

		public Object () { }

		public Object (IntPtr handle, JniHandleOwnership transfer)
		{
			wrapped = true;
			if (handle != IntPtr.Zero)
				SetHandle (handle, transfer);
		}

		// A plain managed object gets its Java-side object when its handle is first needed.
		public IntPtr Handle {
			get {
				if (handle == IntPtr.Zero && !wrapped)
					handle = JavaSide.NewPeer (this);
				return handle;
			}
		}

		public JniObjectReference PeerReference => new JniObjectReference (Handle);

		public virtual JniPeerMembers JniPeerMembers => null;

		protected virtual IntPtr ThresholdClass => IntPtr.Zero;

		protected virtual Type ThresholdType => typeof (Object);

		protected void SetHandle (IntPtr value, JniHandleOwnership transfer)
		{
			handle = value;
			JavaSide.Attach (value, this);
		}

		public static T GetObject<T> (IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
			=> JavaSide.GetPeer<T> (handle);

		public static T GetObject<T> (IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
			=> JavaSide.GetPeer<T> (handle);

		public void Dispose ()
		{
			Dispose (true);
			JavaSide.Release (handle);
			handle = IntPtr.Zero;
			GC.SuppressFinalize (this);
		}

		protected virtual void Dispose (bool disposing) { }

		public static implicit operator Object (int value) => new Integer (value);

		public static implicit operator Object (string value) => value == null ? null : new String (value);
	}

	public interface ICharSequence : IJavaObject
	{
		int Length ();
		char CharAt (int index);
	}

	public interface IRunnable : IJavaObject
	{
		void Run ();
	}

	[Register ("java/lang/String", DoNotGenerateAcw = true)]
	public sealed class String : Object, ICharSequence
	{
		readonly string value;
		public String (string value) { this.value = value ?? ""; }
		public int Length () => value.Length;
		public char CharAt (int index) => value [index];
		public override string ToString () => value;
		public override bool Equals (object obj) => obj is String s && s.value == value;
		public override int GetHashCode () => value.GetHashCode ();
	}

	[Register ("java/lang/Integer", DoNotGenerateAcw = true)]
	public sealed class Integer : Object
	{
		readonly int value;
		public Integer (int value) { this.value = value; }
		public override string ToString () => value.ToString ();
		public override bool Equals (object obj) => obj is Integer i && i.value == value;
		public override int GetHashCode () => value;
	}

	// A thread of the host; Run goes to the runnable it was made with.
	public class Thread : Object, IRunnable
	{
		readonly IRunnable target;
		System.Threading.Thread thread;

		public Thread () { }
		public Thread (IRunnable runnable) { target = runnable; }

		public virtual void Run () => target?.Run ();

		/// <summary>
		/// Calling Start twice starts a second host thread here, where java.lang.Thread throws
		/// IllegalThreadStateException.
		/// </summary>
		public virtual void Start ()
		{
			thread = new System.Threading.Thread (Run) { IsBackground = true };
			thread.Start ();
		}

		public void Join () => thread?.Join ();

		public static void Sleep (long millis) => System.Threading.Thread.Sleep ((int) millis);
	}

	public class Throwable : System.Exception
	{
		public Throwable () { }
		public Throwable (string message) : base (message) { }
	}

	public class Exception : Throwable
	{
		public Exception () { }
		public Exception (string message) : base (message) { }
	}

	public class RuntimeException : Exception
	{
		public RuntimeException () { }
		public RuntimeException (string message) : base (message) { }
	}

	public class InterruptedException : Exception
	{
		public InterruptedException () { }
	}
}
