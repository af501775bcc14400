// Written for the build: the binding generator's output for this type is not in the repository.
// Same generated pattern as RotationGestureDetector; only what this binding and the app use.
using System;
using Android.Runtime;

namespace Com.Zalderen.Gestures.Views {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.zalderen.gestures.views']/class[@name='GestureFrameLayout']"
	[global::Android.Runtime.Register ("com/zalderen/gestures/views/GestureFrameLayout", DoNotGenerateAcw=true)]
	public partial class GestureFrameLayout : global::Android.Widget.FrameLayout, global::Com.Zalderen.Gestures.Views.Interfaces.IAnimatorView, global::Com.Zalderen.Gestures.Views.Interfaces.IGestureView {

		/// <summary>
		/// Shared by every GestureFrameLayout and filled on the first class_ref read.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Each method and constructor ID in this class is looked up against the class this
		/// returns.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/zalderen/gestures/views/GestureFrameLayout", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Lets the property getters below choose between virtual and nonvirtual calls by comparing
		/// it with GetType().
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (GestureFrameLayout); }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java GestureFrameLayout that already exists, without
		/// creating a new one.
		/// </summary>
		protected GestureFrameLayout (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Cached ID of the Java constructor that takes a Context and an AttributeSet, filled on
		/// the first exact-type construction.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.zalderen.gestures.views']/class[@name='GestureFrameLayout']/constructor[@name='GestureFrameLayout' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet']]"
		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
		public unsafe GestureFrameLayout (global::Android.Content.Context p0, global::Android.Util.IAttributeSet p1)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Handle is already non-zero when the runtime has bound a Java instance to this object
			// before the body runs; creating another would leave two Java objects for one managed
			// view.
			if (Handle != IntPtr.Zero)
				return;

			// Both arguments go into a stack array that StartCreateInstance and
			// FinishCreateInstance read during this constructor.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// A managed subclass needs its own Java class, found from GetType(), so that Java
			// calls to overridden methods reach the managed overrides.
			if (GetType () != typeof (GestureFrameLayout)) {
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;Landroid/util/AttributeSet;)V", __args),
						JniHandleOwnership.TransferLocalRef);
				// Finish runs the Java constructor on the instance that Start allocated; setting
				// the handle in between lets the managed object be found if that constructor calls
				// back.
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/Context;Landroid/util/AttributeSet;)V", __args);
				// Returns so the exact-type path below does not create a second instance.
				return;
			}

			// For this exact type the constructor ID is looked up once on class_ref and cached.
			if (id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_ == IntPtr.Zero)
				id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;Landroid/util/AttributeSet;)V");
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_, __args),
					JniHandleOwnership.TransferLocalRef);
			// After this the view owns the Java object whose local reference SetHandle took over.
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_, __args);
		}

		static Delegate cb_getController;
#pragma warning disable 0169
		/// <summary>
		/// The runtime asks for this delegate when Java calls getController on a managed subclass;
		/// it is built once.
		/// </summary>
		static Delegate GetGetControllerHandler ()
		{
			if (cb_getController == null)
				cb_getController = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetController);
			return cb_getController;
		}

		/// <summary>
		/// Resolves the peer without owning its handle and gives Java a new local reference to the
		/// controller.
		/// </summary>
		static IntPtr n_GetController (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zalderen.Gestures.Views.GestureFrameLayout __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Views.GestureFrameLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Controller);
		}
#pragma warning restore 0169

		static IntPtr id_getController;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zalderen.gestures.views']/class[@name='GestureFrameLayout']/method[@name='getController' and count(parameter)=0]"
		public virtual unsafe global::Com.Zalderen.Gestures.GestureController Controller {
			// The third argument names GetGetControllerHandler, the method the runtime calls for
			// the delegate that reaches overrides.
			[Register ("getController", "()Lcom/zalderen/gestures/GestureController;", "GetGetControllerHandler")]
			get {
				if (id_getController == IntPtr.Zero)
					id_getController = JNIEnv.GetMethodID (class_ref, "getController", "()Lcom/zalderen/gestures/GestureController;");
				// A subclass gets the nonvirtual call, so Java's getController runs rather than a
				// managed override calling itself.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.GestureController> (JNIEnv.CallObjectMethod  (Handle, id_getController), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.GestureController> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getController", "()Lcom/zalderen/gestures/GestureController;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getPositionAnimator;
#pragma warning disable 0169
		/// <summary>
		/// Built once, like the handler for getController, for Java calls to getPositionAnimator on
		/// a managed subclass.
		/// </summary>
		static Delegate GetGetPositionAnimatorHandler ()
		{
			if (cb_getPositionAnimator == null)
				cb_getPositionAnimator = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPositionAnimator);
			return cb_getPositionAnimator;
		}

		/// <summary>
		/// Hands Java a new local reference to the animator that the managed property returns.
		/// </summary>
		static IntPtr n_GetPositionAnimator (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zalderen.Gestures.Views.GestureFrameLayout __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Views.GestureFrameLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.PositionAnimator);
		}
#pragma warning restore 0169

		static IntPtr id_getPositionAnimator;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zalderen.gestures.views']/class[@name='GestureFrameLayout']/method[@name='getPositionAnimator' and count(parameter)=0]"
		public virtual unsafe global::Com.Zalderen.Gestures.Animation.ViewPositionAnimator PositionAnimator {
			[Register ("getPositionAnimator", "()Lcom/zalderen/gestures/animation/ViewPositionAnimator;", "GetGetPositionAnimatorHandler")]
			get {
				// The method ID is looked up on first use; the signature names the
				// ViewPositionAnimator return type.
				if (id_getPositionAnimator == IntPtr.Zero)
					id_getPositionAnimator = JNIEnv.GetMethodID (class_ref, "getPositionAnimator", "()Lcom/zalderen/gestures/animation/ViewPositionAnimator;");
				// The returned local reference goes to GetObject with TransferLocalRef, so the
				// ViewPositionAnimator wrapper takes over releasing it.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Animation.ViewPositionAnimator> (JNIEnv.CallObjectMethod  (Handle, id_getPositionAnimator), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Animation.ViewPositionAnimator> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPositionAnimator", "()Lcom/zalderen/gestures/animation/ViewPositionAnimator;")), JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
