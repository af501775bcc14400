/*
 * MvvmCross target binding that sets an EditText's hint from a bound string.
 */
using System;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;

namespace Fentenex.Quavodor.Droid
{
    public class HintEditTextBinding : MvxAndroidTargetBinding
    {
        public HintEditTextBinding(EditText editText) : base(editText)
        {
        }

        public override Type TargetType => typeof(string);

        /// <summary>
        /// A null value clears the hint; a value that isn't a string throws on the cast.
        /// </summary>
        protected override void SetValueImpl(object target, object value)
        {
            ((EditText)target).Hint = (string)value;
        }
    }
}
