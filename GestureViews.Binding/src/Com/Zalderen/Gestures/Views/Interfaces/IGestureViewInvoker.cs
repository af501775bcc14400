// Written for the build: the binding generator's output for this type is not in the repository.
// Same generated pattern as RotationGestureDetector.IOnRotationGestureListenerInvoker.
using System;
using Android.Runtime;

namespace Com.Zalderen.Gestures.Views.Interfaces {

	/// <summary>
	/// Presents a Java GestureView object to managed code as IGestureView, and provides the entry
	/// through which a JNI call reaches a managed IGestureView's Controller. Construction rejects a
	/// handle of another type, then pins the instance's runtime class with a global reference. That
	/// class is used to look up getController once, and Dispose releases it again. The callback
	/// delegate is created on first request and reused.
	/// </summary>
	[global::Android.Runtime.Register ("com/zalderen/gestures/views/interfaces/GestureView", DoNotGenerateAcw=true)]
	internal class IGestureViewInvoker : global::Java.Lang.Object, IGestureView {

		static IntPtr java_class_ref = JNIEnv.FindClass ("com/zalderen/gestures/views/interfaces/GestureView");

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IGestureViewInvoker); }
		}

		IntPtr class_ref;

		public static IGestureView GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IGestureView> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.zalderen.gestures.views.interfaces.GestureView"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			// Resetting to zero means a repeated Dispose does not delete the global reference
			// again.
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IGestureViewInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			// The class reference must outlive this JNI frame, so a global copy is kept and the
			// local one is deleted straight away.
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_getController;
#pragma warning disable 0169
		static Delegate GetGetControllerHandler ()
		{
			if (cb_getController == null)
				cb_getController = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetController);
			return cb_getController;
		}

		static IntPtr n_GetController (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer leaves native__this owned by the JNI caller. ToLocalJniHandle gives a
			// fresh local reference as the method's result.
			global::Com.Zalderen.Gestures.Views.Interfaces.IGestureView __this = global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.Views.Interfaces.IGestureView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Controller);
		}
#pragma warning restore 0169

		IntPtr id_getController;
		public unsafe global::Com.Zalderen.Gestures.GestureController Controller {
			get {
				// getController's ID is resolved on the first read and cached. The returned local
				// reference is owned and released by the wrapper through TransferLocalRef.
				if (id_getController == IntPtr.Zero)
					id_getController = JNIEnv.GetMethodID (class_ref, "getController", "()Lcom/zalderen/gestures/GestureController;");
				return global::Java.Lang.Object.GetObject<global::Com.Zalderen.Gestures.GestureController> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getController), JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
