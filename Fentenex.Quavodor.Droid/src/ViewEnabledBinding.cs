/*
 * Target binding that sets a View's Enabled flag from a bool source value.
 */
using System;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.Target;

namespace Fentenex.Quavodor.Droid
{
    public class ViewEnabledBinding : MvxAndroidTargetBinding    
    {
        public ViewEnabledBinding(View view) : base(view)
        {
        }

        public override Type TargetType
        {
            get { return typeof(bool); }
        }

        protected override void SetValueImpl(object target, object value)
        {
            var view = target as View;
            // A direct unboxing cast, so a null value throws NullReferenceException and a non-bool
            // value throws InvalidCastException.
            var enabled = (bool)value;
            view.Enabled = enabled;
        }
    }
}
