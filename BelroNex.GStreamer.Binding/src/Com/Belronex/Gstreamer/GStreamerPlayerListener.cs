/*
 * Bridges a Java listener interface whose single callback, OnMessageReceived, takes a String. The
 * invoker wraps a Java object that implements the interface so managed code can call it. It checks
 * the type when constructed, keeps a global reference to the object's class and looks up the
 * method ID on first use. The implementor goes the other way: it is a Java object created from
 * managed code, and its callback raises a .NET EventHandler with a stored sender and a
 * GStreamerPlayerEventArgs.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Belronex.Gstreamer
{
	[global::Android.Runtime.Register ("com/belronex/gstreamer/GStreamerPlayerListener", DoNotGenerateAcw=true)]
	internal class IGStreamerPlayerListenerInvoker : global::Java.Lang.Object, IGStreamerPlayerListener
	{
		/// <summary>
		/// Named after the interface; java_class_ref is the interface class used by Validate,
		/// whereas the class_ref field holds each object's class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/belronex/gstreamer/GStreamerPlayerListener", typeof (IGStreamerPlayerListenerInvoker));

		/// <summary>
		/// Global reference owned by this invoker and released in Dispose; it is IntPtr.Zero before
		/// construction finishes and after disposal.
		/// </summary>
		IntPtr class_ref;
		static Delegate cb_OnMessageReceived_Ljava_lang_String_;
		/// <summary>
		/// Method ID cache; IntPtr.Zero means it has not been looked up yet.
		/// </summary>
		IntPtr id_OnMessageReceived_Ljava_lang_String_;

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Returns the object's class rather than the interface class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public static IGStreamerPlayerListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IGStreamerPlayerListener> (handle, transfer);
		}

		/// <summary>
		/// Runs as part of the base constructor call, so a handle that does not implement the
		/// interface throws InvalidCastException before the base constructor wraps it.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.belronex.gstreamer.GStreamerPlayerListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing the field after the delete means a second Dispose skips the delete instead
			// of freeing the same global reference again.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IGStreamerPlayerListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference; it is promoted to a global one so it
			// remains valid after the current JNI call, and the local is then deleted.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate GetOnMessageReceived_Ljava_lang_String_Handler ()
		{
			if (cb_OnMessageReceived_Ljava_lang_String_ == null)
				cb_OnMessageReceived_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PPL_V (n_OnMessageReceived_Ljava_lang_String_));
			return cb_OnMessageReceived_Ljava_lang_String_;
		}

		/// <summary>
		/// Resolves the managed listener behind the Java object and passes it a managed copy of the
		/// message string.
		/// </summary>
		static void n_OnMessageReceived_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_message)
		{
			var __this = global::Java.Lang.Object.GetObject<IGStreamerPlayerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var message = JNIEnv.GetString (native_message, JniHandleOwnership.DoNotTransfer);
			__this.OnMessageReceived (message);
		}

		public unsafe void OnMessageReceived (string message)
		{
			// Looks the ID up against the object's class on the first call only and reuses it
			// afterwards.
			if (id_OnMessageReceived_Ljava_lang_String_ == IntPtr.Zero)
				id_OnMessageReceived_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "OnMessageReceived", "(Ljava/lang/String;)V");
			// The Java string is a local reference created for this call and deleted once
			// CallVoidMethod returns.
			IntPtr native_message = JNIEnv.NewString (message);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_message);
			JNIEnv.CallVoidMethod (Handle, id_OnMessageReceived_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_message);
		}
	}

	[global::Android.Runtime.Register ("mono/com/belronex/gstreamer/GStreamerPlayerListenerImplementor")]
	internal sealed class IGStreamerPlayerListenerImplementor : global::Java.Lang.Object, IGStreamerPlayerListener
	{
		object sender;

		/// <summary>
		/// Public event delegate; while it is null, incoming messages are dropped.
		/// </summary>
		public EventHandler<GStreamerPlayerEventArgs> Handler;

		/// <summary>
		/// Creates the Java implementor instance through its no-argument constructor and takes
		/// ownership of the returned local reference; the Java constructor runs via
		/// FinishCreateInstance only after the handle is set.
		/// </summary>
		public IGStreamerPlayerListenerImplementor (object sender)
			: base (
				JNIEnv.StartCreateInstance ("mono/com/belronex/gstreamer/GStreamerPlayerListenerImplementor", "()V", Array.Empty<JValue> ()),
				JniHandleOwnership.TransferLocalRef)
		{
			JNIEnv.FinishCreateInstance (Handle, "()V", Array.Empty<JValue> ());
			this.sender = sender;
		}

		public void OnMessageReceived (string message)
		{
			// Copies the delegate first so that a handler removed between the null check and the
			// call cannot cause a null invocation.
			var __h = Handler;
			if (__h != null)
				__h (sender, new GStreamerPlayerEventArgs (message));
		}

		internal static bool __IsEmpty (IGStreamerPlayerListenerImplementor value)
		{
			// True when no handler is attached; value itself must not be null, or the field access
			// throws.
			return value.Handler == null;
		}
	}
}
