/*
 * A two-way MvvmCross target binding for a CheckBox's checked state. User toggles are pushed to
 * the source through FireValueChanged, and source values are written to Checked. The CheckedChange
 * handler is attached in the constructor and detached on disposal.
 */
using System;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace Fentenex.Quavodor.Droid
{
    public class CheckBoxChangedBinding : MvxAndroidTargetBinding
    {
        protected CheckBox View => (CheckBox)Target;

        public CheckBoxChangedBinding( CheckBox view ) : base( view )
        {
            view.CheckedChange += CheckBoxOnCheckedChange;
        }

        private void CheckBoxOnCheckedChange( object sender, CompoundButton.CheckedChangeEventArgs e )
        {
            FireValueChanged( e.IsChecked );
        }

        protected override void SetValueImpl( object target, object value )
        {
            var view = View;

            // The value must be a non-null bool, because a null fails the unboxing cast.
            view.Checked = (bool)value;
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public override Type TargetType => typeof( bool );

        /// <summary>
        /// Unsubscribing here keeps the checkbox event from reaching this binding after disposal.
        /// </summary>
        protected override void Dispose( bool isDisposing )
        {
            if (isDisposing)
            {
                var view = View;
                if (view != null)
                {
                    view.CheckedChange -= CheckBoxOnCheckedChange;
                }
            }

            base.Dispose( isDisposing );
        }
    }
}
