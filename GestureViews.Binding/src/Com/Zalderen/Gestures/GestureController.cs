// Written for the build: the binding generator's output for this type is not in the repository.
// Same generated pattern as StateController; only what this binding and the app use.
using System;
using Android.Runtime;

namespace Com.Zalderen.Gestures {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.zalderen.gestures']/class[@name='GestureController']"
	[global::Android.Runtime.Register ("com/zalderen/gestures/GestureController", DoNotGenerateAcw=true)]
	public partial class GestureController : global::Java.Lang.Object {

		/// <summary>
		/// Cached handle for the Java class, filled by the first class_ref read.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Looks up the Java class by name and stores it in java_class_handle, which later reads
		/// reuse.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/zalderen/gestures/GestureController", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Compared with GetType() in the Settings getter to tell a managed subclass from this
		/// exact type.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (GestureController); }
		}

		/// <summary>
		/// Wraps a Java object that already exists; the runtime uses it when a Java reference comes
		/// back from a call.
		/// </summary>
		protected GestureController (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static Delegate cb_getSettings;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on the getter; the runtime asks for it when Java calls
		/// getSettings on a managed subclass, and the delegate is built only once.
		/// </summary>
		static Delegate GetGetSettingsHandler ()
		{
			if (cb_getSettings == null)
				cb_getSettings = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSettings);
			return cb_getSettings;
		}

		static IntPtr n_GetSettings (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zalderen.Gestures.GestureController __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.GestureController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reads the managed property and gives Java a new local reference to the result.
			return JNIEnv.ToLocalJniHandle (__this.Settings);
		}
#pragma warning restore 0169

		static IntPtr id_getSettings;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zalderen.gestures']/class[@name='GestureController']/method[@name='getSettings' and count(parameter)=0]"
		public virtual unsafe global::Com.Zalderen.Gestures.Settings Settings {
			[Register ("getSettings", "()Lcom/zalderen/gestures/Settings;", "GetGetSettingsHandler")]
			get {
				// The method ID is looked up on first use and kept for later calls.
				if (id_getSettings == IntPtr.Zero)
					id_getSettings = JNIEnv.GetMethodID (class_ref, "getSettings", "()Lcom/zalderen/gestures/Settings;");
				// For this exact type a virtual call runs; for a subclass a nonvirtual call runs
				// Java's own method, so an override that calls the base does not come back to
				// itself.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Settings> (JNIEnv.CallObjectMethod  (Handle, id_getSettings), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Settings> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSettings", "()Lcom/zalderen/gestures/Settings;")), JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
