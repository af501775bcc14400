/*
 * Exposes a Java player class to managed code and lets managed subclasses override its methods.
 * Calls from managed code work the same way in each method: arguments are packed into a
 * stack-allocated JniArgumentValue array, and the Java method is invoked virtually through
 * _members under a "name.signature" key. Calls from Java go the other way: each Register attribute
 * names a static getter that creates one delegate around an n_ method and caches it. That n_
 * method looks up the managed instance behind the JNI handle, converts the arguments and calls the
 * public virtual method. The class also implements ISurfaceHolderCallback, so surface lifecycle
 * calls can be routed to the Java methods.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Belronex.Gstreamer
{
	// <file qualifiedName="com.belronex.gstreamer.GStreamerPlayer">
	[global::Android.Runtime.Register ("com/belronex/gstreamer/GStreamerPlayer", DoNotGenerateAcw=true)]
	public class GStreamerPlayer : global::Java.Lang.Object, Android.Views.ISurfaceHolderCallback
	{
		/// <summary>
		/// Binds this type to the Java class by its JNI name; every call below goes through these
		/// members. Each key such as "Close.()V" must match the Java method's name and signature
		/// exactly, including case, or the lookup fails at run time.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/belronex/gstreamer/GStreamerPlayer", typeof (GStreamerPlayer));

		/// <summary>
		/// Delegates for the Java-to-managed callbacks, one per overridable method, each null until
		/// its handler getter first runs. Keeping them in static fields keeps them reachable for
		/// the life of the process after they are handed to the runtime.
		/// </summary>
		static Delegate cb_GetGStreamerVersion;
		static Delegate cb_Close;
		static Delegate cb_Init_Landroid_content_Context_Ljava_lang_String_Landroid_view_SurfaceHolder_ZZ;
		static Delegate cb_Pause;
		static Delegate cb_Play;
		static Delegate cb_SetListener_Lcom_belronex_gstreamer_GStreamerPlayerListener_;
		static Delegate cb_enableZoom_ZZ;
		static Delegate cb_fling_FFD;
		static Delegate cb_pan_FF;
		static Delegate cb_surfaceChanged_Landroid_view_SurfaceHolder_III;
		static Delegate cb_surfaceCreated_Landroid_view_SurfaceHolder_;
		static Delegate cb_surfaceDestroyed_Landroid_view_SurfaceHolder_;
		static Delegate cb_takeSnapshot;
		static Delegate cb_takeSnapshotWithTee;
		static Delegate cb_zoom_F;

		/// <summary>
		/// JNI handle of the bound Java class, read from the shared peer members.
		/// </summary>
		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// This and ThresholdType identify the Java class and managed type this binding stands for
		/// to the Java.Lang.Object base class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer says whether this wrapper takes over the JNI
		/// reference it is given or leaves it with the caller.
		/// </summary>
		protected GStreamerPlayer (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe GStreamerPlayer () : base (global::System.IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// The handle can already be set before this body runs, for example when the Java side
			// created the object first and a managed peer is being attached to it; creating a
			// second Java instance then must be skipped.
			if (Handle != global::System.IntPtr.Zero)
				return;

			// GetType() is passed instead of this class, so a managed subclass gets the Java class
			// that stands for it rather than the base Java class.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// Takes ownership of the local reference returned by StartCreateInstance, so the
			// wrapper manages its lifetime from here on.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			// Runs the Java no-argument constructor only after the handle is set, so any callbacks
			// it makes into managed code can find this instance.
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Returns the cached delegate that the runtime binds to the Java method, creating it only
		/// on first request; JNINativeWrapper.CreateDelegate wraps n_GetGStreamerVersion so that
		/// managed exceptions are handled at the JNI boundary.
		/// </summary>
		static Delegate GetGetGStreamerVersionHandler ()
		{
			if (cb_GetGStreamerVersion == null)
				cb_GetGStreamerVersion = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PP_L (n_GetGStreamerVersion));
			return cb_GetGStreamerVersion;
		}

		/// <summary>
		/// Entry point when Java calls the method: DoNotTransfer leaves native__this owned by JNI.
		/// The managed string result is turned into a new Java string for the caller.
		/// </summary>
		static IntPtr n_GetGStreamerVersion (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<GStreamerPlayer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.GStreamerVersion);
		}

		public virtual unsafe string GStreamerVersion {
			[Register ("GetGStreamerVersion", "()Ljava/lang/String;", "GetGetGStreamerVersionHandler")]
			get {
				// Called virtually, so a Java subclass's override runs.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("GetGStreamerVersion.()Ljava/lang/String;", this, null);
				// TransferLocalRef lets GetString release the returned Java string's local
				// reference after copying it into a managed string.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetCloseHandler ()
		{
			if (cb_Close == null)
				cb_Close = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PP_V (n_Close));
			return cb_Close;
		}

		/// <summary>
		/// Resolves the managed instance and calls its Close, so a managed override of Close also
		/// runs when the call starts in Java.
		/// </summary>
		static void n_Close (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<GStreamerPlayer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Close ();
		}

		[Register ("Close", "()V", "GetCloseHandler")]
		public virtual unsafe void Close ()
		{
			// No arguments, so null stands in for the argument array.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("Close.()V", this, null);
		}

		static Delegate GetInit_Landroid_content_Context_Ljava_lang_String_Landroid_view_SurfaceHolder_ZZHandler ()
		{
			if (cb_Init_Landroid_content_Context_Ljava_lang_String_Landroid_view_SurfaceHolder_ZZ == null)
				cb_Init_Landroid_content_Context_Ljava_lang_String_Landroid_view_SurfaceHolder_ZZ = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PPLLLZZ_Z (n_Init_Landroid_content_Context_Ljava_lang_String_Landroid_view_SurfaceHolder_ZZ));
			return cb_Init_Landroid_content_Context_Ljava_lang_String_Landroid_view_SurfaceHolder_ZZ;
		}

		/// <summary>
		/// Converts each JNI argument back to its managed form: the pipeline becomes a managed copy
		/// of the Java string, while context and holder become managed wrappers over the same Java
		/// objects. The two booleans arrive unchanged.
		/// </summary>
		static bool n_Init_Landroid_content_Context_Ljava_lang_String_Landroid_view_SurfaceHolder_ZZ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, IntPtr native_pipeline, IntPtr native_holder, bool enableZoom, bool enableFling)
		{
			var __this = global::Java.Lang.Object.GetObject<GStreamerPlayer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			var pipeline = JNIEnv.GetString (native_pipeline, JniHandleOwnership.DoNotTransfer);
			var holder = global::Java.Lang.Object.GetObject<global::Android.Views.ISurfaceHolder> (native_holder, JniHandleOwnership.DoNotTransfer);
			return __this.Init (context, pipeline, holder, enableZoom, enableFling);
		}

		[Register ("Init", "(Landroid/content/Context;Ljava/lang/String;Landroid/view/SurfaceHolder;ZZ)Z", "GetInit_Landroid_content_Context_Ljava_lang_String_Landroid_view_SurfaceHolder_ZZHandler")]
		public virtual unsafe bool Init (global::Android.Content.Context context, string pipeline, global::Android.Views.ISurfaceHolder holder, bool enableZoom, bool enableFling)
		{
			// NewString creates a local reference that this method owns; the finally block deletes
			// it whether the Java call returns or throws.
			IntPtr native_pipeline = JNIEnv.NewString (pipeline);
			try {
				// Five slots in the order of the Java signature (Context, String, SurfaceHolder,
				// boolean, boolean); a null context or holder is passed as IntPtr.Zero, which Java
				// receives as null.
				JniArgumentValue* __args = stackalloc JniArgumentValue [5];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_pipeline);
				__args [2] = new JniArgumentValue ((holder == null) ? IntPtr.Zero : ((global::Java.Lang.Object) holder).Handle);
				__args [3] = new JniArgumentValue (enableZoom);
				__args [4] = new JniArgumentValue (enableFling);
				// Returns the boolean produced by the Java Init.
				return _members.InstanceMethods.InvokeVirtualBooleanMethod ("Init.(Landroid/content/Context;Ljava/lang/String;Landroid/view/SurfaceHolder;ZZ)Z", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_pipeline);
			}
		}

		static Delegate GetPauseHandler ()
		{
			if (cb_Pause == null)
				cb_Pause = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PP_V (n_Pause));
			return cb_Pause;
		}

		static void n_Pause (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<GStreamerPlayer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Pause ();
		}

		[Register ("Pause", "()V", "GetPauseHandler")]
		public virtual unsafe void Pause ()
		{
			// Pause and Play below follow the same no-argument virtual call as Close.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("Pause.()V", this, null);
		}

		static Delegate GetPlayHandler ()
		{
			if (cb_Play == null)
				cb_Play = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PP_V (n_Play));
			return cb_Play;
		}

		static void n_Play (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<GStreamerPlayer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Play ();
		}

		[Register ("Play", "()V", "GetPlayHandler")]
		public virtual unsafe void Play ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("Play.()V", this, null);
		}

		static Delegate GetSetListener_Lcom_belronex_gstreamer_GStreamerPlayerListener_Handler ()
		{
			if (cb_SetListener_Lcom_belronex_gstreamer_GStreamerPlayerListener_ == null)
				cb_SetListener_Lcom_belronex_gstreamer_GStreamerPlayerListener_ = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PPL_V (n_SetListener_Lcom_belronex_gstreamer_GStreamerPlayerListener_));
			return cb_SetListener_Lcom_belronex_gstreamer_GStreamerPlayerListener_;
		}

		/// <summary>
		/// The listener is resolved through GetObject with DoNotTransfer, so the reference passed
		/// in from Java stays owned by the caller.
		/// </summary>
		static void n_SetListener_Lcom_belronex_gstreamer_GStreamerPlayerListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_listener)
		{
			var __this = global::Java.Lang.Object.GetObject<GStreamerPlayer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var listener = global::Java.Lang.Object.GetObject<IGStreamerPlayerListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			__this.SetListener (listener);
		}

		[Register ("SetListener", "(Lcom/belronex/gstreamer/GStreamerPlayerListener;)V", "GetSetListener_Lcom_belronex_gstreamer_GStreamerPlayerListener_Handler")]
		public virtual unsafe void SetListener (IGStreamerPlayerListener listener)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null listener is passed as IntPtr.Zero, so Java receives null.
			__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("SetListener.(Lcom/belronex/gstreamer/GStreamerPlayerListener;)V", this, __args);
		}

		static Delegate GetEnableZoom_ZZHandler ()
		{
			if (cb_enableZoom_ZZ == null)
				cb_enableZoom_ZZ = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PPZZ_V (n_EnableZoom_ZZ));
			return cb_enableZoom_ZZ;
		}

		static void n_EnableZoom_ZZ (IntPtr jnienv, IntPtr native__this, bool enableZoom, bool enableFling)
		{
			var __this = global::Java.Lang.Object.GetObject<GStreamerPlayer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.EnableZoom (enableZoom, enableFling);
		}

		/// <summary>
		/// The Java name here is lowercase enableZoom, while the managed method is EnableZoom; the
		/// key string must use the Java spelling.
		/// </summary>
		[Register ("enableZoom", "(ZZ)V", "GetEnableZoom_ZZHandler")]
		public virtual unsafe void EnableZoom (bool enableZoom, bool enableFling)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (enableZoom);
			__args [1] = new JniArgumentValue (enableFling);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("enableZoom.(ZZ)V", this, __args);
		}

		static Delegate GetFling_FFDHandler ()
		{
			if (cb_fling_FFD == null)
				cb_fling_FFD = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PPFFD_V (n_Fling_FFD));
			return cb_fling_FFD;
		}

		static void n_Fling_FFD (IntPtr jnienv, IntPtr native__this, float dx, float dy, double flingDuration)
		{
			var __this = global::Java.Lang.Object.GetObject<GStreamerPlayer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Fling (dx, dy, flingDuration);
		}

		[Register ("fling", "(FFD)V", "GetFling_FFDHandler")]
		public virtual unsafe void Fling (float dx, float dy, double flingDuration)
		{
			// Signature (FFD): dx and dy go as Java floats and flingDuration as a Java double, in
			// that order.
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue (dx);
			__args [1] = new JniArgumentValue (dy);
			__args [2] = new JniArgumentValue (flingDuration);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("fling.(FFD)V", this, __args);
		}

		static Delegate GetPan_FFHandler ()
		{
			if (cb_pan_FF == null)
				cb_pan_FF = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PPFF_V (n_Pan_FF));
			return cb_pan_FF;
		}

		static void n_Pan_FF (IntPtr jnienv, IntPtr native__this, float dx, float dy)
		{
			var __this = global::Java.Lang.Object.GetObject<GStreamerPlayer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Pan (dx, dy);
		}

		[Register ("pan", "(FF)V", "GetPan_FFHandler")]
		public virtual unsafe void Pan (float dx, float dy)
		{
			// Signature (FF): the two offsets are passed as Java floats in the order dx, dy.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (dx);
			__args [1] = new JniArgumentValue (dy);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("pan.(FF)V", this, __args);
		}

		static Delegate GetSurfaceChanged_Landroid_view_SurfaceHolder_IIIHandler ()
		{
			if (cb_surfaceChanged_Landroid_view_SurfaceHolder_III == null)
				cb_surfaceChanged_Landroid_view_SurfaceHolder_III = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PPLIII_V (n_SurfaceChanged_Landroid_view_SurfaceHolder_III));
			return cb_surfaceChanged_Landroid_view_SurfaceHolder_III;
		}

		/// <summary>
		/// The int format is cast straight to Android.Graphics.Format, and a C# enum cast keeps any
		/// value, so a number with no named member still reaches SurfaceChanged unchanged.
		/// </summary>
		static void n_SurfaceChanged_Landroid_view_SurfaceHolder_III (IntPtr jnienv, IntPtr native__this, IntPtr native_holder, int native_format, int width, int height)
		{
			var __this = global::Java.Lang.Object.GetObject<GStreamerPlayer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var holder = global::Java.Lang.Object.GetObject<global::Android.Views.ISurfaceHolder> (native_holder, JniHandleOwnership.DoNotTransfer);
			var format = (global::Android.Graphics.Format) native_format;
			__this.SurfaceChanged (holder, format, width, height);
		}

		[Register ("surfaceChanged", "(Landroid/view/SurfaceHolder;III)V", "GetSurfaceChanged_Landroid_view_SurfaceHolder_IIIHandler")]
		public virtual unsafe void SurfaceChanged (global::Android.Views.ISurfaceHolder holder, [global::Android.Runtime.GeneratedEnum] global::Android.Graphics.Format format, int width, int height)
		{
			// Format is cast back to int to match the III part of the Java signature, followed by
			// width and height.
			JniArgumentValue* __args = stackalloc JniArgumentValue [4];
			__args [0] = new JniArgumentValue ((holder == null) ? IntPtr.Zero : ((global::Java.Lang.Object) holder).Handle);
			__args [1] = new JniArgumentValue ((int) format);
			__args [2] = new JniArgumentValue (width);
			__args [3] = new JniArgumentValue (height);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("surfaceChanged.(Landroid/view/SurfaceHolder;III)V", this, __args);
		}

		static Delegate GetSurfaceCreated_Landroid_view_SurfaceHolder_Handler ()
		{
			if (cb_surfaceCreated_Landroid_view_SurfaceHolder_ == null)
				cb_surfaceCreated_Landroid_view_SurfaceHolder_ = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PPL_V (n_SurfaceCreated_Landroid_view_SurfaceHolder_));
			return cb_surfaceCreated_Landroid_view_SurfaceHolder_;
		}

		static void n_SurfaceCreated_Landroid_view_SurfaceHolder_ (IntPtr jnienv, IntPtr native__this, IntPtr native_holder)
		{
			var __this = global::Java.Lang.Object.GetObject<GStreamerPlayer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var holder = global::Java.Lang.Object.GetObject<global::Android.Views.ISurfaceHolder> (native_holder, JniHandleOwnership.DoNotTransfer);
			__this.SurfaceCreated (holder);
		}

		[Register ("surfaceCreated", "(Landroid/view/SurfaceHolder;)V", "GetSurfaceCreated_Landroid_view_SurfaceHolder_Handler")]
		public virtual unsafe void SurfaceCreated (global::Android.Views.ISurfaceHolder holder)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// surfaceCreated and surfaceDestroyed each pass just the holder, with null going to
			// Java as IntPtr.Zero.
			__args [0] = new JniArgumentValue ((holder == null) ? IntPtr.Zero : ((global::Java.Lang.Object) holder).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("surfaceCreated.(Landroid/view/SurfaceHolder;)V", this, __args);
		}

		static Delegate GetSurfaceDestroyed_Landroid_view_SurfaceHolder_Handler ()
		{
			if (cb_surfaceDestroyed_Landroid_view_SurfaceHolder_ == null)
				cb_surfaceDestroyed_Landroid_view_SurfaceHolder_ = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PPL_V (n_SurfaceDestroyed_Landroid_view_SurfaceHolder_));
			return cb_surfaceDestroyed_Landroid_view_SurfaceHolder_;
		}

		static void n_SurfaceDestroyed_Landroid_view_SurfaceHolder_ (IntPtr jnienv, IntPtr native__this, IntPtr native_holder)
		{
			var __this = global::Java.Lang.Object.GetObject<GStreamerPlayer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var holder = global::Java.Lang.Object.GetObject<global::Android.Views.ISurfaceHolder> (native_holder, JniHandleOwnership.DoNotTransfer);
			__this.SurfaceDestroyed (holder);
		}

		[Register ("surfaceDestroyed", "(Landroid/view/SurfaceHolder;)V", "GetSurfaceDestroyed_Landroid_view_SurfaceHolder_Handler")]
		public virtual unsafe void SurfaceDestroyed (global::Android.Views.ISurfaceHolder holder)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((holder == null) ? IntPtr.Zero : ((global::Java.Lang.Object) holder).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("surfaceDestroyed.(Landroid/view/SurfaceHolder;)V", this, __args);
		}

		static Delegate GetTakeSnapshotHandler ()
		{
			if (cb_takeSnapshot == null)
				cb_takeSnapshot = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PP_L (n_TakeSnapshot));
			return cb_takeSnapshot;
		}

		static IntPtr n_TakeSnapshot (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<GStreamerPlayer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle hands Java a new local reference to the bitmap; a null bitmap
			// returns IntPtr.Zero.
			return JNIEnv.ToLocalJniHandle (__this.TakeSnapshot ());
		}

		[Register ("takeSnapshot", "()Landroid/graphics/Bitmap;", "GetTakeSnapshotHandler")]
		public virtual unsafe global::Android.Graphics.Bitmap TakeSnapshot ()
		{
			// A null result from Java yields a null handle here, and GetObject then returns null
			// instead of a wrapper.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("takeSnapshot.()Landroid/graphics/Bitmap;", this, null);
			// TransferLocalRef gives the returned Bitmap wrapper ownership of the local reference.
			return global::Java.Lang.Object.GetObject<global::Android.Graphics.Bitmap> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		static Delegate GetTakeSnapshotWithTeeHandler ()
		{
			if (cb_takeSnapshotWithTee == null)
				cb_takeSnapshotWithTee = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PP_L (n_TakeSnapshotWithTee));
			return cb_takeSnapshotWithTee;
		}

		static IntPtr n_TakeSnapshotWithTee (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<GStreamerPlayer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.TakeSnapshotWithTee ());
		}

		[Register ("takeSnapshotWithTee", "()Landroid/graphics/Bitmap;", "GetTakeSnapshotWithTeeHandler")]
		public virtual unsafe global::Android.Graphics.Bitmap TakeSnapshotWithTee ()
		{
			// Marshals exactly as TakeSnapshot does; only the Java method invoked differs.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("takeSnapshotWithTee.()Landroid/graphics/Bitmap;", this, null);
			return global::Java.Lang.Object.GetObject<global::Android.Graphics.Bitmap> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		static Delegate GetZoom_FHandler ()
		{
			if (cb_zoom_F == null)
				cb_zoom_F = JNINativeWrapper.CreateDelegate ((Delegate) new _JniMarshal_PPF_V (n_Zoom_F));
			return cb_zoom_F;
		}

		static void n_Zoom_F (IntPtr jnienv, IntPtr native__this, float scale)
		{
			var __this = global::Java.Lang.Object.GetObject<GStreamerPlayer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Zoom (scale);
		}

		[Register ("zoom", "(F)V", "GetZoom_FHandler")]
		public virtual unsafe void Zoom (float scale)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The scale is passed through unchanged as a Java float.
			__args [0] = new JniArgumentValue (scale);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("zoom.(F)V", this, __args);
		}

		/// <summary>
		/// Builds a listener implementor that reports this player as the sender of its events.
		/// </summary>
		IGStreamerPlayerListenerImplementor __CreateIGStreamerPlayerListenerImplementor ()
		{
			return new IGStreamerPlayerListenerImplementor (this);
		}
	}
}
