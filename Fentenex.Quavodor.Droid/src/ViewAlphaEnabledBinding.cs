using System;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.Target;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// Enables or disables a view and dims it while it is disabled.
    /// </summary>
    public class ViewAlphaEnabledBinding : MvxAndroidTargetBinding
    {
        private const float DisabledAlpha = 0.5f;

        public ViewAlphaEnabledBinding(View view) : base(view)
        {
        }

        public override Type TargetType => typeof(bool);

        protected override void SetValueImpl(object target, object value)
        {
            var view = (View)target;
            var enabled = (bool)value;
            view.Enabled = enabled;
            view.Alpha = enabled ? 1f : DisabledAlpha;
        }
    }
}
