/*
 * Two-way MvvmCross target binding for an EditText's text. Edits typed by the user are pushed to
 * the source through FireValueChanged, and values from the source replace the text and move the
 * cursor to its end.
 */
using System;
using Android.Support.V7.Widget;
using Android.Widget;
using Android.Text;
using MvvmCross.Platforms.Android.Binding.Target;
using Android.Support.V7.RecyclerView.Extensions;
using MvvmCross.Binding;

namespace Fentenex.Quavodor.Droid
{
    public class TextWithCursorBinding : MvxAndroidTargetBinding
    {
        public TextWithCursorBinding(EditText editText) : base(editText)
        {
            // Subscribed for the whole life of the binding and removed again in Dispose.
            editText.TextChanged += OnTextChanged;  
              
        }

        public override Type TargetType
        {
            get { return typeof(string); }
        }

        protected override void SetValueImpl(Object target, Object value) 
        {
            var editText = target as EditText;
            var text = value as string;

            // A target that is not an EditText is ignored. A non-string value becomes null text.
            if (editText == null)
                return;
            
            editText.Text = text;
            // Posted to run after the text update, it places the cursor after the last character;
            // for "abc" the selection moves to 3.
            editText.Post(() => { editText.SetSelection(editText.Length() ); });
        }

        public override MvvmCross.Binding.MvxBindingMode DefaultMode
        {
            get { return MvvmCross.Binding.MvxBindingMode.TwoWay; }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && Target is EditText editText)
                editText.TextChanged -= OnTextChanged;
            base.Dispose(isDisposing);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            FireValueChanged(e.Text);
        }
    }
}
