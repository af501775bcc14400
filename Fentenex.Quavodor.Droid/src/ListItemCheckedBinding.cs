/*
 * MvvmCross target binding that takes a position and marks that row checked in a ListView; it only
 * ever checks a row and never unchecks one.
 */
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;
using System;

namespace Fentenex.Quavodor.Droid
{
    public class ListItemCheckedBinding : MvxAndroidTargetBinding
    {
        public ListItemCheckedBinding(ListView listView) : base(listView)
        {
        }

        public override Type TargetType
        {
            get { return typeof(int); }
        }

        protected override void SetValueImpl(object target, object value)
        {
            ListView targetView = target as ListView;
            // Unboxing throws if the bound value is null or is not a boxed int.
            int position = (int)value;
            if (targetView != null)
            {
                targetView.SetItemChecked(position, true);
            }
        }
    }
}
