/*
 * A binding that loads an image into an ImageView with Picasso, treating the bound string as a
 * local file path. A null, empty or whitespace value clears the image.
 */
using Android.Graphics.Drawables;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;
using Square.Picasso;
using System;
using Java.IO;

namespace Fentenex.Quavodor.Droid
{
    public class ImageUrlBinding : MvxAndroidTargetBinding
    {
        public ImageUrlBinding(ImageView imageView) : base(imageView)
        {

        }

        public override Type TargetType => typeof(string);

        protected override void SetValueImpl(object target, object value)
        {
            ImageView imageView = target as ImageView;

            string imageUrl = (string)value;

            if (imageView != null && !string.IsNullOrWhiteSpace(imageUrl))
            {
                // The string becomes a Java.IO.File, so it is read as a file path rather than
                // fetched as a web address.
                Picasso.With(imageView.Context).Load(new Java.IO.File(imageUrl)).Into( imageView );
            }
            else
            {
                // Clearing the drawable keeps a reused view from showing a previous image.
                imageView?.SetImageDrawable(null);
            }
        }
    }
}
