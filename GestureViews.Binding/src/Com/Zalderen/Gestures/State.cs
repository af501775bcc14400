// Written for the build: the binding generator's output for this type is not in the repository.
// Same generated pattern as StateController; only what this binding and the app use.
using System;
using Android.Runtime;

namespace Com.Zalderen.Gestures {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.zalderen.gestures']/class[@name='State']"
	[global::Android.Runtime.Register ("com/zalderen/gestures/State", DoNotGenerateAcw=true)]
	public partial class State : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/zalderen/gestures/State", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (State); }
		}

		protected State (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
