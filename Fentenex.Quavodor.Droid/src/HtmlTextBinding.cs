/*
 * A one-way binding that renders a bound string as HTML-formatted text in a TextView.
 */
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;
using System;

namespace Fentenex.Quavodor.Droid
{
    public class HtmlTextBinding : MvxAndroidTargetBinding
    {
        public HtmlTextBinding(TextView view) : base(view)
        {
        }

        public override Type TargetType => typeof(string);

        protected override void SetValueImpl(object target, object value)
        {
            TextView textView = target as TextView;

            // The cast fails if the bound value is not a string.
            string textToSet = (string)value;

            // A target that is not a TextView is ignored.
            if (textView != null)
            {
                textView.TextFormatted = DroidUtils.FromHtml( textToSet );
            }
        }
    }
}
