/*
 * Binds a Java listener interface to .NET, so that a C# object can receive string messages passed
 * in from Java.
 */
using Java.Interop;
using System;
using Android.Runtime;

namespace Com.Belronex.Gstreamer
{
    /// <summary>
    /// The invoker type named here wraps Java objects that implement this interface, so .NET code
    /// can call them.
    /// </summary>
    [global::Android.Runtime.Register("com/belronex/gstreamer/GStreamerPlayerListener", "", "Com.Belronex.Gstreamer.IGStreamerPlayerListenerInvoker")]
    public interface IGStreamerPlayerListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// The JNI signature takes one String argument and returns void, and the handler named here
        /// connects the Java call to this method.
        /// </summary>
        [global::Android.Runtime.Register("OnMessageReceived", "(Ljava/lang/String;)V", "GetOnMessageReceived_Ljava_lang_String_Handler:Com.Belronex.Gstreamer.IGStreamerPlayerListenerInvoker, BelroNex.GStreamer.Binding")]
        void OnMessageReceived(string message);
    }
}
