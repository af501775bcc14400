/*
 * Binds a Java interface for .NET, so the gesture controller of a view can be read through a
 * single read-only property.
 */
using System;

using Android.Runtime;

namespace Com.Zalderen.Gestures.Views.Interfaces
{
	[Register("com/zalderen/gestures/views/interfaces/GestureView", "", "Com.Zalderen.Gestures.Views.Interfaces.IGestureViewInvoker")]
	public interface IGestureView : IJavaObject, IDisposable
	{

		global::Com.Zalderen.Gestures.GestureController Controller {
			// Ties this getter to the Java method getController, which takes no arguments, through
			// its JNI signature.
			[Register("getController", "()Lcom/zalderen/gestures/GestureController;", "GetGetControllerHandler:Com.Zalderen.Gestures.Views.Interfaces.IGestureViewInvoker, GestureViews.Binding")]
			get;
		}

	}
}
