/*
 * Exposes a Java rotation gesture detector and its listener interface to C#, forwarding each
 * member through JNI. The detector wrapper caches its Java class and method IDs in static fields
 * on first use. Its constructor creates the Java peer, and each property or OnTouchEvent call goes
 * to that peer: a virtual call for this exact type, a non-virtual one for managed subclasses. In
 * the other direction, static n_ callbacks let Java reach managed overrides; they are obtained
 * through handler getters named in Register attributes. A nested invoker wraps Java objects that
 * implement the listener but have no managed implementation.
 */
using System;
using Android.Runtime;

namespace Com.Zalderen.Gestures.Internal.Detectors {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.zalderen.gestures.internal.detectors']/class[@name='RotationGestureDetector']"
	[global::Android.Runtime.Register ("com/zalderen/gestures/internal/detectors/RotationGestureDetector", DoNotGenerateAcw=true)]
	public class RotationGestureDetector : global::Java.Lang.Object {
		/// <summary>
		/// Cached JNI global reference to the Java class; it stays IntPtr.Zero until class_ref is
		/// first read. `new` hides the same-named member inherited from Java.Lang.Object.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				// FindClass with a ref argument looks the class up only while java_class_handle is
				// zero and stores the result there, so every later read returns the same handle.
				return JNIEnv.FindClass ("com/zalderen/gestures/internal/detectors/RotationGestureDetector", ref java_class_handle);
			}
		}

		/// <summary>
		/// Together with ThresholdType, tells each member call below whether a non-virtual call to
		/// this Java class's implementation is needed instead of a normal virtual call.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Each member compares this with GetType(): equal means the object is exactly this wrapper
		/// type, and anything else means a managed subclass.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (RotationGestureDetector); }
		}

		/// <summary>
		/// Used by the runtime to wrap an already existing Java object; transfer says whether this
		/// wrapper takes over the JNI reference it is given.
		/// </summary>
		protected RotationGestureDetector (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// JNI method ID of the two-argument Java constructor, filled lazily by the public
		/// constructor and shared by all instances.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_OnRotationGestureListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zalderen.gestures.internal.detectors']/class[@name='RotationGestureDetector']/constructor[@name='RotationGestureDetector' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.zalderen.gestures.internal.detectors.RotationGestureDetector.OnRotationGestureListener']]"
		[Register (".ctor", "(Landroid/content/Context;Lcom/zalderen/gestures/internal/detectors/RotationGestureDetector$OnRotationGestureListener;)V", "")]
		public unsafe RotationGestureDetector (global::Android.Content.Context p0, global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector.IOnRotationGestureListener p1)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle is already set when the Java object existed first and this managed wrapper
			// is being built for it, so no second Java instance may be created.
			if (Handle != IntPtr.Zero)
				return;

			// Both arguments live in stack memory that is valid only during this call, which is
			// enough because each create path finishes before the constructor returns.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// A managed subclass needs a Java instance of its own peer class, not of this class,
			// so creation goes by managed type and signature rather than by the cached constructor
			// ID.
			if (GetType () != typeof (RotationGestureDetector)) {
				// Start allocates the Java object; TransferLocalRef makes SetHandle take over the
				// returned local reference and release it.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;Lcom/zalderen/gestures/internal/detectors/RotationGestureDetector$OnRotationGestureListener;)V", __args),
						JniHandleOwnership.TransferLocalRef);
				// Finish runs the Java constructor with the same arguments on the handle set just
				// above, so the two steps cannot be swapped.
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/Context;Lcom/zalderen/gestures/internal/detectors/RotationGestureDetector$OnRotationGestureListener;)V", __args);
				return;
			}

			// The constructor ID is fetched only on the first construction of this exact type;
			// later constructions skip GetMethodID.
			if (id_ctor_Landroid_content_Context_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_OnRotationGestureListener_ == IntPtr.Zero)
				id_ctor_Landroid_content_Context_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_OnRotationGestureListener_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;Lcom/zalderen/gestures/internal/detectors/RotationGestureDetector$OnRotationGestureListener;)V");
			// Same two-step creation as the subclass path, but it uses the cached class reference
			// and constructor ID.
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_OnRotationGestureListener_, __args),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_OnRotationGestureListener_, __args);
		}

		/// <summary>
		/// Delegate through which Java reaches a managed override of FocusX; it is built on first
		/// request and then reused.
		/// </summary>
		static Delegate cb_getFocusX;
#pragma warning disable 0169
		/// <summary>
		/// Located by name through the Register attribute on the FocusX getter, not called directly
		/// from this code.
		/// </summary>
		static Delegate GetGetFocusXHandler ()
		{
			if (cb_getFocusX == null)
				cb_getFocusX = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float>) n_GetFocusX);
			return cb_getFocusX;
		}

		/// <summary>
		/// Resolves the managed wrapper for the Java this pointer without taking ownership of the
		/// reference, then reads FocusX, which dispatches to any managed override.
		/// </summary>
		static float n_GetFocusX (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.FocusX;
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for getFocusX, looked up against this class on first use and reused
		/// afterwards.
		/// </summary>
		static IntPtr id_getFocusX;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zalderen.gestures.internal.detectors']/class[@name='RotationGestureDetector']/method[@name='getFocusX' and count(parameter)=0]"
		public virtual unsafe float FocusX {
			[Register ("getFocusX", "()F", "GetGetFocusXHandler")]
			get {
				if (id_getFocusX == IntPtr.Zero)
					id_getFocusX = JNIEnv.GetMethodID (class_ref, "getFocusX", "()F");
				// Example: a subclass overrides FocusX and calls base.FocusX. GetType() then
				// differs from ThresholdType, so CallNonvirtualFloatMethod runs the Java getFocusX
				// of this class directly. A virtual call would reach the subclass's Java override,
				// which calls back into the managed override and recurses. The ID for this branch
				// is looked up again on every call.
				if (GetType () == ThresholdType)
					return JNIEnv.CallFloatMethod  (Handle, id_getFocusX);
				else
					return JNIEnv.CallNonvirtualFloatMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getFocusX", "()F"));
			}
		}

		/// <summary>
		/// Delegate for Java calls into a managed FocusY override, built once on first request.
		/// </summary>
		static Delegate cb_getFocusY;
#pragma warning disable 0169
		static Delegate GetGetFocusYHandler ()
		{
			if (cb_getFocusY == null)
				cb_getFocusY = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float>) n_GetFocusY);
			return cb_getFocusY;
		}

		/// <summary>
		/// Same path as n_GetFocusX: it wraps the Java this pointer without ownership and reads the
		/// possibly overridden FocusY.
		/// </summary>
		static float n_GetFocusY (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.FocusY;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached getFocusY method ID, filled on the first read of FocusY.
		/// </summary>
		static IntPtr id_getFocusY;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zalderen.gestures.internal.detectors']/class[@name='RotationGestureDetector']/method[@name='getFocusY' and count(parameter)=0]"
		public virtual unsafe float FocusY {
			[Register ("getFocusY", "()F", "GetGetFocusYHandler")]
			get {
				if (id_getFocusY == IntPtr.Zero)
					id_getFocusY = JNIEnv.GetMethodID (class_ref, "getFocusY", "()F");
				// Same virtual or non-virtual choice as FocusX, for the same reason.
				if (GetType () == ThresholdType)
					return JNIEnv.CallFloatMethod  (Handle, id_getFocusY);
				else
					return JNIEnv.CallNonvirtualFloatMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getFocusY", "()F"));
			}
		}

		/// <summary>
		/// Delegate for Java calls into a managed IsInProgress override, built once on first
		/// request.
		/// </summary>
		static Delegate cb_isInProgress;
#pragma warning disable 0169
		static Delegate GetIsInProgressHandler ()
		{
			if (cb_isInProgress == null)
				cb_isInProgress = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsInProgress);
			return cb_isInProgress;
		}

		/// <summary>
		/// Wraps the Java this pointer without ownership and returns the possibly overridden
		/// IsInProgress as the JNI boolean.
		/// </summary>
		static bool n_IsInProgress (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsInProgress;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached isInProgress method ID, typed ()Z, so the boolean call variants are used below.
		/// </summary>
		static IntPtr id_isInProgress;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zalderen.gestures.internal.detectors']/class[@name='RotationGestureDetector']/method[@name='isInProgress' and count(parameter)=0]"
		public virtual unsafe bool IsInProgress {
			[Register ("isInProgress", "()Z", "GetIsInProgressHandler")]
			get {
				if (id_isInProgress == IntPtr.Zero)
					id_isInProgress = JNIEnv.GetMethodID (class_ref, "isInProgress", "()Z");
				// Exact type gets a virtual call; a subclass gets a non-virtual call to this
				// class's Java method so an override calling base does not loop back.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_isInProgress);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isInProgress", "()Z"));
			}
		}

		/// <summary>
		/// Delegate for Java calls into a managed RotationDelta override, built once on first
		/// request.
		/// </summary>
		static Delegate cb_getRotationDelta;
#pragma warning disable 0169
		static Delegate GetGetRotationDeltaHandler ()
		{
			if (cb_getRotationDelta == null)
				cb_getRotationDelta = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float>) n_GetRotationDelta);
			return cb_getRotationDelta;
		}

		/// <summary>
		/// Wraps the Java this pointer without ownership and returns the possibly overridden
		/// RotationDelta as a float.
		/// </summary>
		static float n_GetRotationDelta (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.RotationDelta;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached getRotationDelta method ID, filled on the first read of RotationDelta.
		/// </summary>
		static IntPtr id_getRotationDelta;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zalderen.gestures.internal.detectors']/class[@name='RotationGestureDetector']/method[@name='getRotationDelta' and count(parameter)=0]"
		public virtual unsafe float RotationDelta {
			[Register ("getRotationDelta", "()F", "GetGetRotationDeltaHandler")]
			get {
				if (id_getRotationDelta == IntPtr.Zero)
					id_getRotationDelta = JNIEnv.GetMethodID (class_ref, "getRotationDelta", "()F");
				// Same dispatch rule as the other getters: virtual for this exact type,
				// non-virtual with a fresh ID lookup for subclasses.
				if (GetType () == ThresholdType)
					return JNIEnv.CallFloatMethod  (Handle, id_getRotationDelta);
				else
					return JNIEnv.CallNonvirtualFloatMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getRotationDelta", "()F"));
			}
		}

		/// <summary>
		/// Delegate for Java calls into a managed OnTouchEvent override; its Func takes an extra
		/// IntPtr for the event argument.
		/// </summary>
		static Delegate cb_onTouchEvent_Landroid_view_MotionEvent_;
#pragma warning disable 0169
		static Delegate GetOnTouchEvent_Landroid_view_MotionEvent_Handler ()
		{
			if (cb_onTouchEvent_Landroid_view_MotionEvent_ == null)
				cb_onTouchEvent_Landroid_view_MotionEvent_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_OnTouchEvent_Landroid_view_MotionEvent_);
			return cb_onTouchEvent_Landroid_view_MotionEvent_;
		}

		/// <summary>
		/// Java passes the event as a raw JNI reference, which is wrapped before the managed method
		/// is called.
		/// </summary>
		static bool n_OnTouchEvent_Landroid_view_MotionEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The MotionEvent is also wrapped with DoNotTransfer, so the Java caller keeps
			// ownership of its reference.
			global::Android.Views.MotionEvent p0 = global::Java.Lang.Object.GetObject<global::Android.Views.MotionEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Virtual call, so a managed override runs; its boolean result goes straight back to
			// Java.
			bool __ret = __this.OnTouchEvent (p0);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached onTouchEvent method ID, filled on the first OnTouchEvent call.
		/// </summary>
		static IntPtr id_onTouchEvent_Landroid_view_MotionEvent_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zalderen.gestures.internal.detectors']/class[@name='RotationGestureDetector']/method[@name='onTouchEvent' and count(parameter)=1 and parameter[1][@type='android.view.MotionEvent']]"
		[Register ("onTouchEvent", "(Landroid/view/MotionEvent;)Z", "GetOnTouchEvent_Landroid_view_MotionEvent_Handler")]
		public virtual unsafe bool OnTouchEvent (global::Android.Views.MotionEvent p0)
		{
			if (id_onTouchEvent_Landroid_view_MotionEvent_ == IntPtr.Zero)
				id_onTouchEvent_Landroid_view_MotionEvent_ = JNIEnv.GetMethodID (class_ref, "onTouchEvent", "(Landroid/view/MotionEvent;)Z");
			// One-slot argument array on the stack, holding the event's JNI handle for the call
			// below.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			bool __rsval;
			// Example: this exact type calls the Java onTouchEvent virtually. A subclass whose
			// override calls base.OnTouchEvent gets the non-virtual call, so Java's own handling
			// runs once.
			if (GetType () == ThresholdType)
				__rsval = JNIEnv.CallBooleanMethod  (Handle, id_onTouchEvent_Landroid_view_MotionEvent_, __args);
			else
				__rsval = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onTouchEvent", "(Landroid/view/MotionEvent;)Z"), __args);
			return __rsval;
		}
		// Metadata.xml XPath interface reference: path="/api/package[@name='com.zalderen.gestures.internal.detectors']/class[@name='RotationGestureDetector']/interface[@name='RotationGestureDetector.OnRotationGestureListener']"
		[Register ("com/zalderen/gestures/internal/detectors/RotationGestureDetector$OnRotationGestureListener", DoNotGenerateAcw=true)]
		internal class IOnRotationGestureListenerInvoker : global::Java.Lang.Object, IOnRotationGestureListener {

			/// <summary>
			/// Per-instance global reference to the runtime class of the wrapped Java object;
			/// Dispose releases it.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Returns the managed object for the handle, typed as the listener interface.
			/// </summary>
			public static IOnRotationGestureListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IOnRotationGestureListener> (handle, transfer);
			}

			/// <summary>
			/// Called from the base-constructor argument, so a handle whose object does not
			/// implement the Java listener interface throws InvalidCastException, naming both
			/// classes, before any wrapper state exists.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.zalderen.gestures.internal.detectors.RotationGestureDetector.OnRotationGestureListener"));
				return handle;
			}

			/// <summary>
			/// The global class reference is deleted at most once, because it is zeroed afterwards
			/// and a second Dispose skips the delete; base disposal then releases the object
			/// handle.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// Validate runs before the base constructor, and the class reference is created only
			/// after the handle is accepted.
			/// </summary>
			public IOnRotationGestureListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// GetObjectClass returns a local reference, which is promoted to a global one so
				// it outlives the current JNI frame; the local one is then freed.
				IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// Interface class, looked up once when the type is initialized; Validate checks each
			/// handle against it.
			/// </summary>
			static IntPtr java_class_ref = JNIEnv.FindClass ("com/zalderen/gestures/internal/detectors/RotationGestureDetector$OnRotationGestureListener");

			/// <summary>
			/// Returns the wrapped object's own runtime class, so the method IDs below are resolved
			/// against the concrete Java implementation.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (IOnRotationGestureListenerInvoker); }
			}

			/// <summary>
			/// Delegate through which Java calls OnRotate on a managed implementation of the
			/// listener, built once on first request.
			/// </summary>
			static Delegate cb_onRotate_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_;
#pragma warning disable 0169
			static Delegate GetOnRotate_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_Handler ()
			{
				if (cb_onRotate_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_ == null)
					cb_onRotate_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_OnRotate_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_);
				return cb_onRotate_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_;
			}

			/// <summary>
			/// Wraps both the listener and the detector argument without taking ownership, calls
			/// the managed OnRotate and returns its result to Java.
			/// </summary>
			static bool n_OnRotate_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector.IOnRotationGestureListener __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector.IOnRotationGestureListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector p0 = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector> (native_p0, JniHandleOwnership.DoNotTransfer);
				bool __ret = __this.OnRotate (p0);
				return __ret;
			}
#pragma warning restore 0169

			/// <summary>
			/// Unlike the detector's static IDs, this is an instance field, because each invoker
			/// may wrap a different Java class and looks up the ID against its own class_ref.
			/// </summary>
			IntPtr id_onRotate_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_;
			public unsafe bool OnRotate (global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector p0)
			{
				if (id_onRotate_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_ == IntPtr.Zero)
					id_onRotate_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_ = JNIEnv.GetMethodID (class_ref, "onRotate", "(Lcom/zalderen/gestures/internal/detectors/RotationGestureDetector;)Z");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// Always a virtual call: the invoker only stands in for a Java object, so there is
				// no managed subclass to route around.
				bool __rsval = JNIEnv.CallBooleanMethod  (Handle, id_onRotate_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_, __args);
				return __rsval;
			}

			/// <summary>
			/// Delegate for Java calls into a managed OnRotationBegin, built once on first request.
			/// </summary>
			static Delegate cb_onRotationBegin_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_;
#pragma warning disable 0169
			static Delegate GetOnRotationBegin_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_Handler ()
			{
				if (cb_onRotationBegin_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_ == null)
					cb_onRotationBegin_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_OnRotationBegin_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_);
				return cb_onRotationBegin_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_;
			}

			/// <summary>
			/// Same wrapping as the OnRotate callback; the boolean from the managed OnRotationBegin
			/// is returned to Java.
			/// </summary>
			static bool n_OnRotationBegin_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector.IOnRotationGestureListener __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector.IOnRotationGestureListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector p0 = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector> (native_p0, JniHandleOwnership.DoNotTransfer);
				bool __ret = __this.OnRotationBegin (p0);
				return __ret;
			}
#pragma warning restore 0169

			/// <summary>
			/// Per-instance ID, resolved against this object's class on the first call.
			/// </summary>
			IntPtr id_onRotationBegin_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_;
			public unsafe bool OnRotationBegin (global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector p0)
			{
				if (id_onRotationBegin_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_ == IntPtr.Zero)
					id_onRotationBegin_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_ = JNIEnv.GetMethodID (class_ref, "onRotationBegin", "(Lcom/zalderen/gestures/internal/detectors/RotationGestureDetector;)Z");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				bool __rsval = JNIEnv.CallBooleanMethod  (Handle, id_onRotationBegin_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_, __args);
				return __rsval;
			}

			/// <summary>
			/// OnRotationEnd returns nothing, so its delegate is an Action rather than a Func.
			/// </summary>
			static Delegate cb_onRotationEnd_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_;
#pragma warning disable 0169
			static Delegate GetOnRotationEnd_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_Handler ()
			{
				if (cb_onRotationEnd_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_ == null)
					cb_onRotationEnd_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnRotationEnd_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_);
				return cb_onRotationEnd_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_;
			}

			/// <summary>
			/// Wraps both references without ownership and calls the managed OnRotationEnd; nothing
			/// is returned to Java.
			/// </summary>
			static void n_OnRotationEnd_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector.IOnRotationGestureListener __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector.IOnRotationGestureListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector p0 = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnRotationEnd (p0);
			}
#pragma warning restore 0169

			/// <summary>
			/// Per-instance ID for the void onRotationEnd signature, resolved lazily against
			/// class_ref.
			/// </summary>
			IntPtr id_onRotationEnd_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_;
			public unsafe void OnRotationEnd (global::Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector p0)
			{
				if (id_onRotationEnd_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_ == IntPtr.Zero)
					id_onRotationEnd_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_ = JNIEnv.GetMethodID (class_ref, "onRotationEnd", "(Lcom/zalderen/gestures/internal/detectors/RotationGestureDetector;)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// CallVoidMethod, because the Java method returns no result.
				JNIEnv.CallVoidMethod  (Handle, id_onRotationEnd_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_, __args);
			}
		}

		/// <summary>
		/// Names the invoker type, so a Java listener object that reaches managed code without a
		/// managed implementation is wrapped in IOnRotationGestureListenerInvoker.
		/// </summary>
		[Register ("com/zalderen/gestures/internal/detectors/RotationGestureDetector$OnRotationGestureListener", "", "Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector/IOnRotationGestureListenerInvoker")]

		public interface IOnRotationGestureListener : IJavaObject, IDisposable {

			// Metadata.xml XPath method reference: path="/api/package[@name='com.zalderen.gestures.internal.detectors']/class[@name='RotationGestureDetector']/interface[@name='RotationGestureDetector.OnRotationGestureListener']/method[@name='onRotate' and count(parameter)=1 and parameter[1][@type='com.zalderen.gestures.internal.detectors.RotationGestureDetector']]"
			[Register ("onRotate", "(Lcom/zalderen/gestures/internal/detectors/RotationGestureDetector;)Z", "GetOnRotate_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_Handler:Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector/IOnRotationGestureListenerInvoker, GestureViews.Binding")]
			bool OnRotate (RotationGestureDetector p0);

			// Metadata.xml XPath method reference: path="/api/package[@name='com.zalderen.gestures.internal.detectors']/class[@name='RotationGestureDetector']/interface[@name='RotationGestureDetector.OnRotationGestureListener']/method[@name='onRotationBegin' and count(parameter)=1 and parameter[1][@type='com.zalderen.gestures.internal.detectors.RotationGestureDetector']]"
			[Register ("onRotationBegin", "(Lcom/zalderen/gestures/internal/detectors/RotationGestureDetector;)Z", "GetOnRotationBegin_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_Handler:Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector/IOnRotationGestureListenerInvoker, GestureViews.Binding")]
			bool OnRotationBegin (RotationGestureDetector p0);

			// Metadata.xml XPath method reference: path="/api/package[@name='com.zalderen.gestures.internal.detectors']/class[@name='RotationGestureDetector']/interface[@name='RotationGestureDetector.OnRotationGestureListener']/method[@name='onRotationEnd' and count(parameter)=1 and parameter[1][@type='com.zalderen.gestures.internal.detectors.RotationGestureDetector']]"
			[Register ("onRotationEnd", "(Lcom/zalderen/gestures/internal/detectors/RotationGestureDetector;)V", "GetOnRotationEnd_Lcom_zalderen_gestures_internal_detectors_RotationGestureDetector_Handler:Com.Zalderen.Gestures.Internal.Detectors.RotationGestureDetector/IOnRotationGestureListenerInvoker, GestureViews.Binding")]
			void OnRotationEnd (RotationGestureDetector p0);

		}
	}
}
