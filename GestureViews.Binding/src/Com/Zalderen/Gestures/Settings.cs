// Written for the build: the binding generator's output for this type is not in the repository.
// Same generated pattern as StateController; only what this binding and the app use.
using System;
using Android.Runtime;

namespace Com.Zalderen.Gestures {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.zalderen.gestures']/class[@name='Settings']"
	[global::Android.Runtime.Register ("com/zalderen/gestures/Settings", DoNotGenerateAcw=true)]
	public partial class Settings : global::Java.Lang.Object {

		/// <summary>
		/// Filled by the first class_ref read and reused by every later one.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Every method ID below is looked up against the class this returns.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/zalderen/gestures/Settings", ref java_class_handle);
			}
		}

		/// <summary>
		/// The class that the nonvirtual calls below pass when a managed subclass calls through to
		/// Java.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// When GetType() equals this, the object is exactly Settings and the plain virtual JNI
		/// call applies.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (Settings); }
		}

		/// <summary>
		/// Wraps an existing Java Settings; each method here that returns Settings produces its
		/// wrapper through GetObject.
		/// </summary>
		protected Settings (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Built at most once, on the first request for the handler.
		/// </summary>
		static Delegate cb_isGesturesEnabled;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute of IsGesturesEnabled; the runtime uses it when Java
		/// calls isGesturesEnabled on a managed subclass.
		/// </summary>
		static Delegate GetIsGesturesEnabledHandler ()
		{
			if (cb_isGesturesEnabled == null)
				cb_isGesturesEnabled = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsGesturesEnabled);
			return cb_isGesturesEnabled;
		}

		/// <summary>
		/// Finds the managed peer without taking over the handle, which stays with Java, and
		/// returns the managed property's value.
		/// </summary>
		static bool n_IsGesturesEnabled (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zalderen.Gestures.Settings __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Settings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsGesturesEnabled;
		}
#pragma warning restore 0169

		/// <summary>
		/// Zero until the first read of IsGesturesEnabled, which then fills it.
		/// </summary>
		static IntPtr id_isGesturesEnabled;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zalderen.gestures']/class[@name='Settings']/method[@name='isGesturesEnabled' and count(parameter)=0]"
		public virtual unsafe bool IsGesturesEnabled {
			// "()Z" is the JNI signature of a method with no arguments that returns a boolean.
			[Register ("isGesturesEnabled", "()Z", "GetIsGesturesEnabledHandler")]
			get {
				if (id_isGesturesEnabled == IntPtr.Zero)
					id_isGesturesEnabled = JNIEnv.GetMethodID (class_ref, "isGesturesEnabled", "()Z");
				// A subclass gets the nonvirtual call, so Java's own isGesturesEnabled runs
				// instead of dispatching back into a managed override.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_isGesturesEnabled);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isGesturesEnabled", "()Z"));
			}
		}

		static Delegate cb_disableGestures;
#pragma warning disable 0169
		/// <summary>
		/// Like the other handlers, the delegate is created on the first request and returned as is
		/// afterwards.
		/// </summary>
		static Delegate GetDisableGesturesHandler ()
		{
			if (cb_disableGestures == null)
				cb_disableGestures = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_DisableGestures);
			return cb_disableGestures;
		}

		/// <summary>
		/// The result goes back to Java as a new local reference to the Settings that
		/// DisableGestures returned.
		/// </summary>
		static IntPtr n_DisableGestures (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zalderen.Gestures.Settings __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Settings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.DisableGestures ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Kept after the first DisableGestures call, so the lookup by name and signature happens
		/// once.
		/// </summary>
		static IntPtr id_disableGestures;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zalderen.gestures']/class[@name='Settings']/method[@name='disableGestures' and count(parameter)=0]"
		[Register ("disableGestures", "()Lcom/zalderen/gestures/Settings;", "GetDisableGesturesHandler")]
		public virtual unsafe global::Com.Zalderen.Gestures.Settings DisableGestures ()
		{
			if (id_disableGestures == IntPtr.Zero)
				id_disableGestures = JNIEnv.GetMethodID (class_ref, "disableGestures", "()Lcom/zalderen/gestures/Settings;");
			// The local reference Java returns is given to the wrapper with TransferLocalRef, so
			// the wrapper takes over releasing it.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Settings> (JNIEnv.CallObjectMethod  (Handle, id_disableGestures), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Settings> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "disableGestures", "()Lcom/zalderen/gestures/Settings;")), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_enableGestures;
#pragma warning disable 0169
		/// <summary>
		/// Same once-only creation as the handler for disableGestures, for enableGestures.
		/// </summary>
		static Delegate GetEnableGesturesHandler ()
		{
			if (cb_enableGestures == null)
				cb_enableGestures = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_EnableGestures);
			return cb_enableGestures;
		}

		/// <summary>
		/// Mirrors n_DisableGestures: the managed EnableGestures result goes back to Java as a new
		/// local reference.
		/// </summary>
		static IntPtr n_EnableGestures (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zalderen.Gestures.Settings __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Settings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.EnableGestures ());
		}
#pragma warning restore 0169

		static IntPtr id_enableGestures;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zalderen.gestures']/class[@name='Settings']/method[@name='enableGestures' and count(parameter)=0]"
		[Register ("enableGestures", "()Lcom/zalderen/gestures/Settings;", "GetEnableGesturesHandler")]
		public virtual unsafe global::Com.Zalderen.Gestures.Settings EnableGestures ()
		{
			if (id_enableGestures == IntPtr.Zero)
				id_enableGestures = JNIEnv.GetMethodID (class_ref, "enableGestures", "()Lcom/zalderen/gestures/Settings;");
			// Returning Settings lets calls be written one after another on the result, as with
			// DisableGestures and the setters.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Settings> (JNIEnv.CallObjectMethod  (Handle, id_enableGestures), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Settings> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "enableGestures", "()Lcom/zalderen/gestures/Settings;")), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_setMaxZoom_F;
#pragma warning disable 0169
		/// <summary>
		/// Its delegate type takes the float argument after the two pointers, matching
		/// n_SetMaxZoom_F.
		/// </summary>
		static Delegate GetSetMaxZoom_FHandler ()
		{
			if (cb_setMaxZoom_F == null)
				cb_setMaxZoom_F = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float, IntPtr>) n_SetMaxZoom_F);
			return cb_setMaxZoom_F;
		}

		/// <summary>
		/// p0 arrives from Java as a plain float and is passed unchanged to the managed SetMaxZoom.
		/// </summary>
		static IntPtr n_SetMaxZoom_F (IntPtr jnienv, IntPtr native__this, float p0)
		{
			global::Com.Zalderen.Gestures.Settings __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Settings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.SetMaxZoom (p0));
		}
#pragma warning restore 0169

		/// <summary>
		/// "(F)" in the signature marks the single float parameter that the ID lookup matches.
		/// </summary>
		static IntPtr id_setMaxZoom_F;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zalderen.gestures']/class[@name='Settings']/method[@name='setMaxZoom' and count(parameter)=1 and parameter[1][@type='float']]"
		[Register ("setMaxZoom", "(F)Lcom/zalderen/gestures/Settings;", "GetSetMaxZoom_FHandler")]
		public virtual unsafe global::Com.Zalderen.Gestures.Settings SetMaxZoom (float p0)
		{
			if (id_setMaxZoom_F == IntPtr.Zero)
				id_setMaxZoom_F = JNIEnv.GetMethodID (class_ref, "setMaxZoom", "(F)Lcom/zalderen/gestures/Settings;");
			// The argument array lives on the stack and is valid only during this call, which is
			// enough because the JNI call reads it before returning.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			global::Com.Zalderen.Gestures.Settings __ret;
			// Both branches pass the same argument array; only the dispatch differs, as in the
			// getters above.
			if (GetType () == ThresholdType)
				__ret = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Settings> (JNIEnv.CallObjectMethod  (Handle, id_setMaxZoom_F, __args), JniHandleOwnership.TransferLocalRef);
			else
				__ret = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Settings> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setMaxZoom", "(F)Lcom/zalderen/gestures/Settings;"), __args), JniHandleOwnership.TransferLocalRef);
			return __ret;
		}

		static Delegate cb_setOverscrollDistance_FF;
#pragma warning disable 0169
		/// <summary>
		/// The delegate type carries two floats, in the same order as n_SetOverscrollDistance_FF
		/// takes them.
		/// </summary>
		static Delegate GetSetOverscrollDistance_FFHandler ()
		{
			if (cb_setOverscrollDistance_FF == null)
				cb_setOverscrollDistance_FF = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float, float, IntPtr>) n_SetOverscrollDistance_FF);
			return cb_setOverscrollDistance_FF;
		}

		/// <summary>
		/// Passes p0 and p1 on in the order Java gave them.
		/// </summary>
		static IntPtr n_SetOverscrollDistance_FF (IntPtr jnienv, IntPtr native__this, float p0, float p1)
		{
			global::Com.Zalderen.Gestures.Settings __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Settings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.SetOverscrollDistance (p0, p1));
		}
#pragma warning restore 0169

		/// <summary>
		/// Looked up with "(FF)", two float parameters, on the first call and kept afterwards.
		/// </summary>
		static IntPtr id_setOverscrollDistance_FF;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zalderen.gestures']/class[@name='Settings']/method[@name='setOverscrollDistance' and count(parameter)=2 and parameter[1][@type='float'] and parameter[2][@type='float']]"
		[Register ("setOverscrollDistance", "(FF)Lcom/zalderen/gestures/Settings;", "GetSetOverscrollDistance_FFHandler")]
		public virtual unsafe global::Com.Zalderen.Gestures.Settings SetOverscrollDistance (float p0, float p1)
		{
			if (id_setOverscrollDistance_FF == IntPtr.Zero)
				id_setOverscrollDistance_FF = JNIEnv.GetMethodID (class_ref, "setOverscrollDistance", "(FF)Lcom/zalderen/gestures/Settings;");
			// Two slots, filled in the order of the signature: p0 first, then p1.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			global::Com.Zalderen.Gestures.Settings __ret;
			// The exact type calls through the cached ID; a subclass looks the ID up on
			// ThresholdClass on every call.
			if (GetType () == ThresholdType)
				__ret = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Settings> (JNIEnv.CallObjectMethod  (Handle, id_setOverscrollDistance_FF, __args), JniHandleOwnership.TransferLocalRef);
			else
				__ret = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Settings> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setOverscrollDistance", "(FF)Lcom/zalderen/gestures/Settings;"), __args), JniHandleOwnership.TransferLocalRef);
			// The wrapper for the Settings that Java returned, so calls can continue on it.
			return __ret;
		}
	}
}
