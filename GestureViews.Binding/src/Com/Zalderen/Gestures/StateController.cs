/*
 * Binds a Java class to managed code through JNI, exposing two zoom getters, three query methods
 * that take State and RectF objects, and static interpolate and restrict helpers. Each instance
 * member resolves and caches a Java method ID on first use. It then calls the Java method
 * virtually, or non-virtually on the Java class when the object is a managed subclass. Going the
 * other way, the connector names in the RegisterAttribute lines lead the runtime to the static
 * Get...Handler methods, whose n_ delegates let Java calls reach managed overrides. The static
 * members only call out to Java and have no handler.
 */
using System;
using Android.Runtime;

namespace Com.Zalderen.Gestures {

	/// <summary>
	/// DoNotGenerateAcw tells the build not to emit a Java callable wrapper for this type, because
	/// the Java class named in the attribute already exists and is only bound here.
	/// </summary>
	[global::Android.Runtime.RegisterAttribute ("com/zalderen/gestures/StateController", DoNotGenerateAcw=true)]
	public class StateController : global::Java.Lang.Object {
		/// <summary>
		/// Global JNI reference to the Java class, filled in by the first read of class_ref and
		/// reused afterwards; zero means not yet resolved.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// The handle is passed by ref, so the class is looked up once and every method ID
				// lookup and static call below shares that one reference.
				return JNIEnv.FindClass ("com/zalderen/gestures/StateController", ref java_class_handle);
			}
		}

		/// <summary>
		/// Used with ThresholdType to choose the dispatch in every instance member: this is the
		/// Java class whose own implementation is called non-virtually when the runtime type
		/// differs.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Compared against GetType(). If they are equal, the object is exactly this binding type,
		/// so a plain virtual Java call cannot land back in a managed override.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (StateController); }
		}

		/// <summary>
		/// Used by the runtime to wrap an existing Java instance; transfer says whether this
		/// wrapper takes over the passed JNI reference or leaves it with the caller.
		/// </summary>
		protected StateController (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Delegate returned by GetGetEffectiveMaxZoomHandler, created once and held in a static
		/// field so Java keeps calling the same instance.
		/// </summary>
		static Delegate cb_getEffectiveMaxZoom;
		/// <summary>
		/// Method ID of getEffectiveMaxZoom with signature ()F on this class; zero until the getter
		/// first runs.
		/// </summary>
		static IntPtr id_getEffectiveMaxZoom;
		public virtual unsafe float EffectiveMaxZoom {
			[global::Android.Runtime.RegisterAttribute ("getEffectiveMaxZoom", "()F", "GetGetEffectiveMaxZoomHandler")]
			get {
				// A JNI method ID stays valid while its class is loaded, so one lookup serves
				// every later call on any instance.
				if (id_getEffectiveMaxZoom == IntPtr.Zero)
					id_getEffectiveMaxZoom = JNIEnv.GetMethodID (class_ref, "getEffectiveMaxZoom", "()F");
				// A managed subclass that overrides this property and calls base would recurse if
				// this used a virtual Java call, because Java would dispatch back through the
				// handler into that override. The non-virtual call on ThresholdClass runs the Java
				// class's own getter instead, and that branch looks up its method ID on every call
				// rather than caching it.
				if (GetType () == ThresholdType)
					return JNIEnv.CallFloatMethod (Handle, id_getEffectiveMaxZoom);
				else
					return JNIEnv.CallNonvirtualFloatMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getEffectiveMaxZoom", "()F"));
			}
		}

		static Delegate cb_getEffectiveMinZoom;
		static IntPtr id_getEffectiveMinZoom;
		public virtual unsafe float EffectiveMinZoom {
			[global::Android.Runtime.RegisterAttribute ("getEffectiveMinZoom", "()F", "GetGetEffectiveMinZoomHandler")]
			get {
				// Same lazy lookup and dispatch rule as EffectiveMaxZoom, with the
				// getEffectiveMinZoom ID cached separately.
				if (id_getEffectiveMinZoom == IntPtr.Zero)
					id_getEffectiveMinZoom = JNIEnv.GetMethodID (class_ref, "getEffectiveMinZoom", "()F");
				if (GetType () == ThresholdType)
					return JNIEnv.CallFloatMethod (Handle, id_getEffectiveMinZoom);
				else
					return JNIEnv.CallNonvirtualFloatMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getEffectiveMinZoom", "()F"));
			}
		}

		static Delegate cb_getEffectiveMovementArea_Landroid_graphics_RectF_Lcom_zalderen_gestures_State_;
		static IntPtr id_getEffectiveMovementArea_Landroid_graphics_RectF_Lcom_zalderen_gestures_State_;
		[global::Android.Runtime.RegisterAttribute ("getEffectiveMovementArea", "(Landroid/graphics/RectF;Lcom/zalderen/gestures/State;)V", "GetGetEffectiveMovementArea_Landroid_graphics_RectF_Lcom_zalderen_gestures_State_Handler")]
		public virtual unsafe void GetEffectiveMovementArea (global::Android.Graphics.RectF p0, global::Com.Zalderen.Gestures.State p1)
		{
			if (id_getEffectiveMovementArea_Landroid_graphics_RectF_Lcom_zalderen_gestures_State_ == IntPtr.Zero)
				id_getEffectiveMovementArea_Landroid_graphics_RectF_Lcom_zalderen_gestures_State_ = JNIEnv.GetMethodID (class_ref, "getEffectiveMovementArea", "(Landroid/graphics/RectF;Lcom/zalderen/gestures/State;)V");
			// The argument block lives on the stack only for the duration of this call. Each
			// JValue carries the Java reference behind a managed wrapper, in signature order:
			// RectF first, then State.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// Same dispatch rule as EffectiveMaxZoom; the Java method returns void, so nothing is
			// read back here.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_getEffectiveMovementArea_Landroid_graphics_RectF_Lcom_zalderen_gestures_State_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getEffectiveMovementArea", "(Landroid/graphics/RectF;Lcom/zalderen/gestures/State;)V"), __args);
		}

		static Delegate cb_getMaxZoom_Lcom_zalderen_gestures_State_;
		static IntPtr id_getMaxZoom_Lcom_zalderen_gestures_State_;
		[global::Android.Runtime.RegisterAttribute ("getMaxZoom", "(Lcom/zalderen/gestures/State;)F", "GetGetMaxZoom_Lcom_zalderen_gestures_State_Handler")]
		public virtual unsafe float GetMaxZoom (global::Com.Zalderen.Gestures.State p0)
		{
			if (id_getMaxZoom_Lcom_zalderen_gestures_State_ == IntPtr.Zero)
				id_getMaxZoom_Lcom_zalderen_gestures_State_ = JNIEnv.GetMethodID (class_ref, "getMaxZoom", "(Lcom/zalderen/gestures/State;)F");
			// A single State argument, matching the (State)F signature.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			float __ret;
			// __ret is assigned on both branches, so the float returned is whatever the chosen
			// Java implementation produced.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallFloatMethod  (Handle, id_getMaxZoom_Lcom_zalderen_gestures_State_, __args);
			else
				__ret = JNIEnv.CallNonvirtualFloatMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMaxZoom", "(Lcom/zalderen/gestures/State;)F"), __args);
			return __ret;
		}

		static Delegate cb_getMinZoom_Lcom_zalderen_gestures_State_;
		static IntPtr id_getMinZoom_Lcom_zalderen_gestures_State_;
		[global::Android.Runtime.RegisterAttribute ("getMinZoom", "(Lcom/zalderen/gestures/State;)F", "GetGetMinZoom_Lcom_zalderen_gestures_State_Handler")]
		public virtual unsafe float GetMinZoom (global::Com.Zalderen.Gestures.State p0)
		{
			if (id_getMinZoom_Lcom_zalderen_gestures_State_ == IntPtr.Zero)
				id_getMinZoom_Lcom_zalderen_gestures_State_ = JNIEnv.GetMethodID (class_ref, "getMinZoom", "(Lcom/zalderen/gestures/State;)F");
			// Same pattern as GetMaxZoom, with its own method ID for getMinZoom.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			float __ret;
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallFloatMethod  (Handle, id_getMinZoom_Lcom_zalderen_gestures_State_, __args);
			else
				__ret = JNIEnv.CallNonvirtualFloatMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMinZoom", "(Lcom/zalderen/gestures/State;)F"), __args);
			return __ret;
		}

		static Delegate cb_getMovementArea_Lcom_zalderen_gestures_State_Landroid_graphics_RectF_;
		static IntPtr id_getMovementArea_Lcom_zalderen_gestures_State_Landroid_graphics_RectF_;
		[global::Android.Runtime.RegisterAttribute ("getMovementArea", "(Lcom/zalderen/gestures/State;Landroid/graphics/RectF;)V", "GetGetMovementArea_Lcom_zalderen_gestures_State_Landroid_graphics_RectF_Handler")]
		public virtual unsafe void GetMovementArea (global::Com.Zalderen.Gestures.State p0, global::Android.Graphics.RectF p1)
		{
			if (id_getMovementArea_Lcom_zalderen_gestures_State_Landroid_graphics_RectF_ == IntPtr.Zero)
				id_getMovementArea_Lcom_zalderen_gestures_State_Landroid_graphics_RectF_ = JNIEnv.GetMethodID (class_ref, "getMovementArea", "(Lcom/zalderen/gestures/State;Landroid/graphics/RectF;)V");
			// Argument order is the reverse of GetEffectiveMovementArea: State first, then RectF.
			// It must match this method's signature, because JNI passes the slots positionally.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_getMovementArea_Lcom_zalderen_gestures_State_Landroid_graphics_RectF_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMovementArea", "(Lcom/zalderen/gestures/State;Landroid/graphics/RectF;)V"), __args);
		}

		/// <summary>
		/// Static members keep only a method ID, with no cb_ delegate. The empty connector string
		/// in the attribute means no handler exists for Java to call into managed code.
		/// </summary>
		static IntPtr id_interpolate_Landroid_graphics_RectF_Landroid_graphics_RectF_Landroid_graphics_RectF_F;
		[global::Android.Runtime.RegisterAttribute ("interpolate", "(Landroid/graphics/RectF;Landroid/graphics/RectF;Landroid/graphics/RectF;F)V", "")]
		public unsafe static void Interpolate (global::Android.Graphics.RectF p0, global::Android.Graphics.RectF p1, global::Android.Graphics.RectF p2, float p3)
		{
			// GetStaticMethodID is used because the Java method is static. Each interpolate
			// overload keeps its own ID because JNI identifies a method by name plus signature.
			if (id_interpolate_Landroid_graphics_RectF_Landroid_graphics_RectF_Landroid_graphics_RectF_F == IntPtr.Zero)
				id_interpolate_Landroid_graphics_RectF_Landroid_graphics_RectF_Landroid_graphics_RectF_F = JNIEnv.GetStaticMethodID (class_ref, "interpolate", "(Landroid/graphics/RectF;Landroid/graphics/RectF;Landroid/graphics/RectF;F)V");
			// Four slots in signature order: three RectF references and then the float.
			JValue* __args = stackalloc JValue [4];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			__args [3] = new JValue (p3);
			// Called on the class reference with no instance Handle and no ThresholdType check, so
			// subclasses cannot change what runs.
			JNIEnv.CallStaticVoidMethod (class_ref, id_interpolate_Landroid_graphics_RectF_Landroid_graphics_RectF_Landroid_graphics_RectF_F, __args);
		}

		static IntPtr id_interpolate_Lcom_zalderen_gestures_State_Lcom_zalderen_gestures_State_Lcom_zalderen_gestures_State_F;
		[global::Android.Runtime.RegisterAttribute ("interpolate", "(Lcom/zalderen/gestures/State;Lcom/zalderen/gestures/State;Lcom/zalderen/gestures/State;F)V", "")]
		public unsafe static void Interpolate (global::Com.Zalderen.Gestures.State p0, global::Com.Zalderen.Gestures.State p1, global::Com.Zalderen.Gestures.State p2, float p3)
		{
			// This overload differs from the RectF one only in its parameter types, so it resolves
			// and caches a separate ID.
			if (id_interpolate_Lcom_zalderen_gestures_State_Lcom_zalderen_gestures_State_Lcom_zalderen_gestures_State_F == IntPtr.Zero)
				id_interpolate_Lcom_zalderen_gestures_State_Lcom_zalderen_gestures_State_Lcom_zalderen_gestures_State_F = JNIEnv.GetStaticMethodID (class_ref, "interpolate", "(Lcom/zalderen/gestures/State;Lcom/zalderen/gestures/State;Lcom/zalderen/gestures/State;F)V");
			JValue* __args = stackalloc JValue [4];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			__args [3] = new JValue (p3);
			JNIEnv.CallStaticVoidMethod (class_ref, id_interpolate_Lcom_zalderen_gestures_State_Lcom_zalderen_gestures_State_Lcom_zalderen_gestures_State_F, __args);
		}

		static IntPtr id_interpolate_Lcom_zalderen_gestures_State_Lcom_zalderen_gestures_State_FFLcom_zalderen_gestures_State_FFF;
		[global::Android.Runtime.RegisterAttribute ("interpolate", "(Lcom/zalderen/gestures/State;Lcom/zalderen/gestures/State;FFLcom/zalderen/gestures/State;FFF)V", "")]
		public unsafe static void Interpolate (global::Com.Zalderen.Gestures.State p0, global::Com.Zalderen.Gestures.State p1, float p2, float p3, global::Com.Zalderen.Gestures.State p4, float p5, float p6, float p7)
		{
			if (id_interpolate_Lcom_zalderen_gestures_State_Lcom_zalderen_gestures_State_FFLcom_zalderen_gestures_State_FFF == IntPtr.Zero)
				id_interpolate_Lcom_zalderen_gestures_State_Lcom_zalderen_gestures_State_FFLcom_zalderen_gestures_State_FFF = JNIEnv.GetStaticMethodID (class_ref, "interpolate", "(Lcom/zalderen/gestures/State;Lcom/zalderen/gestures/State;FFLcom/zalderen/gestures/State;FFF)V");
			// Eight slots mixing State references and floats in exactly the order State, State, F,
			// F, State, F, F, F; reordering the p-values changes which Java parameter receives
			// each one.
			JValue* __args = stackalloc JValue [8];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			__args [3] = new JValue (p3);
			__args [4] = new JValue (p4);
			__args [5] = new JValue (p5);
			__args [6] = new JValue (p6);
			__args [7] = new JValue (p7);
			JNIEnv.CallStaticVoidMethod (class_ref, id_interpolate_Lcom_zalderen_gestures_State_Lcom_zalderen_gestures_State_FFLcom_zalderen_gestures_State_FFF, __args);
		}

		static IntPtr id_interpolate_FFF;
		[global::Android.Runtime.RegisterAttribute ("interpolate", "(FFF)F", "")]
		public unsafe static float Interpolate (float p0, float p1, float p2)
		{
			// This float-only overload resolves the (FFF)F signature and returns the Java result
			// directly.
			if (id_interpolate_FFF == IntPtr.Zero)
				id_interpolate_FFF = JNIEnv.GetStaticMethodID (class_ref, "interpolate", "(FFF)F");
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			// CallStaticFloatMethod returns Java's float as is. For example, Interpolate(1, 3,
			// 0.5f) sends 1, 3 and 0.5 to Java and hands back whatever it returns, with no
			// managed-side checks.
			float __ret = JNIEnv.CallStaticFloatMethod (class_ref, id_interpolate_FFF, __args);
			return __ret;
		}

		static IntPtr id_restrict_FFF;
		[global::Android.Runtime.RegisterAttribute ("restrict", "(FFF)F", "")]
		public unsafe static float Restrict (float p0, float p1, float p2)
		{
			// Same pattern as the float Interpolate. For example, Restrict(5, 0, 1) sends 5, 0 and
			// 1 to the Java restrict(FFF)F method unchanged and returns its float.
			if (id_restrict_FFF == IntPtr.Zero)
				id_restrict_FFF = JNIEnv.GetStaticMethodID (class_ref, "restrict", "(FFF)F");
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			float __ret = JNIEnv.CallStaticFloatMethod (class_ref, id_restrict_FFF, __args);
			return __ret;
		}

		/// <summary>
		/// The runtime finds this method through the connector name in the EffectiveMaxZoom
		/// attribute when it registers a managed subclass with Java. The delegate it returns
		/// becomes the native implementation Java calls.
		/// </summary>
		static Delegate GetGetEffectiveMaxZoomHandler ()
		{
			// JNINativeWrapper.CreateDelegate wraps n_GetEffectiveMaxZoom for calls across the JNI
			// boundary; the result is kept so later registrations reuse it.
			if (cb_getEffectiveMaxZoom == null)
				cb_getEffectiveMaxZoom = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float>) n_GetEffectiveMaxZoom);
			return cb_getEffectiveMaxZoom;
		}

		/// <summary>
		/// Java-side entry point: jnienv is the calling thread's JNI environment and native__this
		/// the Java object. It reads the virtual property on the managed peer, so a subclass
		/// override supplies the value returned to Java.
		/// </summary>
		static float n_GetEffectiveMaxZoom (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer leaves the reference owned by the JNI caller, so wrapping it here must
			// not release it.
			global::Com.Zalderen.Gestures.StateController __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.StateController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.EffectiveMaxZoom;
		}

		static Delegate GetGetEffectiveMinZoomHandler ()
		{
			if (cb_getEffectiveMinZoom == null)
				cb_getEffectiveMinZoom = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float>) n_GetEffectiveMinZoom);
			return cb_getEffectiveMinZoom;
		}

		static float n_GetEffectiveMinZoom (IntPtr jnienv, IntPtr native__this)
		{
			// Same lookup as n_GetEffectiveMaxZoom, reading EffectiveMinZoom instead.
			global::Com.Zalderen.Gestures.StateController __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.StateController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.EffectiveMinZoom;
		}

		static Delegate GetGetEffectiveMovementArea_Landroid_graphics_RectF_Lcom_zalderen_gestures_State_Handler ()
		{
			// The delegate type has four IntPtr parameters: the JNI environment, this object and
			// the two object arguments, with no return value.
			if (cb_getEffectiveMovementArea_Landroid_graphics_RectF_Lcom_zalderen_gestures_State_ == null)
				cb_getEffectiveMovementArea_Landroid_graphics_RectF_Lcom_zalderen_gestures_State_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetEffectiveMovementArea_Landroid_graphics_RectF_Lcom_zalderen_gestures_State_);
			return cb_getEffectiveMovementArea_Landroid_graphics_RectF_Lcom_zalderen_gestures_State_;
		}

		static void n_GetEffectiveMovementArea_Landroid_graphics_RectF_Lcom_zalderen_gestures_State_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Zalderen.Gestures.StateController __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.StateController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Each argument handle is wrapped without taking ownership, in the same
			// RectF-then-State order as the Java signature.
			global::Android.Graphics.RectF p0 = global::Java.Lang.Object.GetObject<global::Android.Graphics.RectF> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Zalderen.Gestures.State p1 = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.State> (native_p1, JniHandleOwnership.DoNotTransfer);
			// Goes through the virtual method, so an override of GetEffectiveMovementArea handles
			// the Java call.
			__this.GetEffectiveMovementArea (p0, p1);
		}

		static Delegate GetGetMaxZoom_Lcom_zalderen_gestures_State_Handler ()
		{
			// Func with a float result matches the (State)F signature: the environment, this
			// object and one State handle in, a float out.
			if (cb_getMaxZoom_Lcom_zalderen_gestures_State_ == null)
				cb_getMaxZoom_Lcom_zalderen_gestures_State_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, float>) n_GetMaxZoom_Lcom_zalderen_gestures_State_);
			return cb_getMaxZoom_Lcom_zalderen_gestures_State_;
		}

		static float n_GetMaxZoom_Lcom_zalderen_gestures_State_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zalderen.Gestures.StateController __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.StateController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zalderen.Gestures.State p0 = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.State> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Returns the override's float, or the base binding's if none, straight to the Java
			// caller.
			return __this.GetMaxZoom (p0);
		}

		static Delegate GetGetMinZoom_Lcom_zalderen_gestures_State_Handler ()
		{
			if (cb_getMinZoom_Lcom_zalderen_gestures_State_ == null)
				cb_getMinZoom_Lcom_zalderen_gestures_State_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, float>) n_GetMinZoom_Lcom_zalderen_gestures_State_);
			return cb_getMinZoom_Lcom_zalderen_gestures_State_;
		}

		static float n_GetMinZoom_Lcom_zalderen_gestures_State_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zalderen.Gestures.StateController __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.StateController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zalderen.Gestures.State p0 = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.State> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Same flow as n_GetMaxZoom_Lcom_zalderen_gestures_State_, calling GetMinZoom.
			return __this.GetMinZoom (p0);
		}

		static Delegate GetGetMovementArea_Lcom_zalderen_gestures_State_Landroid_graphics_RectF_Handler ()
		{
			// Built once and cached like the other handlers.
			if (cb_getMovementArea_Lcom_zalderen_gestures_State_Landroid_graphics_RectF_ == null)
				cb_getMovementArea_Lcom_zalderen_gestures_State_Landroid_graphics_RectF_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetMovementArea_Lcom_zalderen_gestures_State_Landroid_graphics_RectF_);
			return cb_getMovementArea_Lcom_zalderen_gestures_State_Landroid_graphics_RectF_;
		}

		static void n_GetMovementArea_Lcom_zalderen_gestures_State_Landroid_graphics_RectF_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Zalderen.Gestures.StateController __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.StateController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Handles are converted in State-then-RectF order, matching getMovementArea's
			// signature rather than getEffectiveMovementArea's.
			global::Com.Zalderen.Gestures.State p0 = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.State> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.Graphics.RectF p1 = global::Java.Lang.Object.GetObject<global::Android.Graphics.RectF> (native_p1, JniHandleOwnership.DoNotTransfer);
			// Virtual call, so a managed override of GetMovementArea runs whenever Java invokes
			// getMovementArea on this object.
			__this.GetMovementArea (p0, p1);
		}

	}
}
