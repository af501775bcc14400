/*
 * Binds a Java interface for .NET, so the position animator of a view can be read through a single
 * read-only property.
 */
using System;

using Android.Runtime;

namespace Com.Zalderen.Gestures.Views.Interfaces
{
	[Register("com/zalderen/gestures/views/interfaces/AnimatorView", "", "Com.Zalderen.Gestures.Views.Interfaces.IAnimatorViewInvoker")]
	public interface IAnimatorView : IJavaObject, IDisposable
	{

		global::Com.Zalderen.Gestures.Animation.ViewPositionAnimator PositionAnimator {
			// Maps this getter to the Java method getPositionAnimator, which takes no arguments,
			// through its JNI signature.
			[Register("getPositionAnimator", "()Lcom/zalderen/gestures/animation/ViewPositionAnimator;", "GetGetPositionAnimatorHandler:Com.Zalderen.Gestures.Views.Interfaces.IAnimatorViewInvoker, GestureViews.Binding")]
			get;
		}

	}
}
