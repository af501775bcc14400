// Written for the build: the binding generator's output for this type is not in the repository.
// Same generated pattern as RotationGestureDetector.IOnRotationGestureListenerInvoker.
using System;
using Android.Runtime;

namespace Com.Zalderen.Gestures.Views.Interfaces {

	/// <summary>
	/// Wraps a Java object that implements the AnimatorView interface so managed code can use it as
	/// IAnimatorView. The constructor first checks the handle's type, then keeps a global reference
	/// to the object's own runtime class. PositionAnimator finds getPositionAnimator on that class
	/// once and calls it through JNI. n_GetPositionAnimator runs the other way, from a JNI call
	/// into a managed IAnimatorView, through a delegate that is built once and kept in a static
	/// field. Dispose frees the class reference before the base object.
	/// </summary>
	[global::Android.Runtime.Register ("com/zalderen/gestures/views/interfaces/AnimatorView", DoNotGenerateAcw=true)]
	internal class IAnimatorViewInvoker : global::Java.Lang.Object, IAnimatorView {

		static IntPtr java_class_ref = JNIEnv.FindClass ("com/zalderen/gestures/views/interfaces/AnimatorView");

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IAnimatorViewInvoker); }
		}

		IntPtr class_ref;

		public static IAnimatorView GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IAnimatorView> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.zalderen.gestures.views.interfaces.AnimatorView"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			// Zeroing the field means a second Dispose skips the delete, so the same global
			// reference is never freed twice.
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IAnimatorViewInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass gives a local reference that is only valid in the current JNI frame,
			// so it is promoted to a global one for later method lookups and then freed.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_getPositionAnimator;
#pragma warning disable 0169
		static Delegate GetGetPositionAnimatorHandler ()
		{
			if (cb_getPositionAnimator == null)
				cb_getPositionAnimator = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPositionAnimator);
			return cb_getPositionAnimator;
		}

		static IntPtr n_GetPositionAnimator (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zalderen.Gestures.Views.Interfaces.IAnimatorView __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Views.Interfaces.IAnimatorView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.PositionAnimator);
		}
#pragma warning restore 0169

		IntPtr id_getPositionAnimator;
		public unsafe global::Com.Zalderen.Gestures.Animation.ViewPositionAnimator PositionAnimator {
			get {
				// The method ID is cached per instance after the first call. TransferLocalRef
				// hands the local reference that CallObjectMethod returns to the wrapper, which
				// releases it.
				if (id_getPositionAnimator == IntPtr.Zero)
					id_getPositionAnimator = JNIEnv.GetMethodID (class_ref, "getPositionAnimator", "()Lcom/zalderen/gestures/animation/ViewPositionAnimator;");
				return global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Animation.ViewPositionAnimator> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getPositionAnimator), JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
