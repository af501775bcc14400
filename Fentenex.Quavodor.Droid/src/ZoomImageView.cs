/*
 * Wraps a TouchImageView and a progress bar, both inflated from zoom_image_view into this frame.
 * Setting Path loads the image from that string parsed as a URI and hides the spinner. A null or
 * empty path clears the image and shows the spinner instead. Zoom is capped at 4x. Dispose clears
 * and releases the image view.
 */
using Android.Views;
using System;
using Android.Runtime;
using Android.Graphics;
using Android.Content;
using Android.Util;
using Android.Widget;
using Square.Picasso;

namespace Fentenex.Quavodor.Droid
{
    public class ZoomImageView : FrameLayout
    {
        private TouchImageView _imageView;
        private ProgressBar _progressBar;

        private string _path;

        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                this._path = value;
                // Every assignment reloads, even when the value has not changed.
                this.LoadImage();
            }
        }

        public ZoomImageView (Context context) :
            base (context)
        {
            this.Initialize ();
        }

        public ZoomImageView (Context context, IAttributeSet attrs)
            :base (context, attrs)
        {
            this.Initialize ();
        }

        /// <summary>
        /// This JNI constructor skips Initialize, so the inner views stay null when the view is
        /// created this way.
        /// </summary>
        public ZoomImageView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        void Initialize()
        {
            var view = ((LayoutInflater)this.Context.GetSystemService(Context.LayoutInflaterService)).Inflate (Resource.Layout.zoom_image_view, this);
            this._imageView = view.FindViewById<TouchImageView> (Resource.Id.imageView);
            this._progressBar = view.FindViewById<ProgressBar> (Resource.Id.loadingProgressBar);
            this._imageView.SetMaxZoom(4.0f);
        }

        void LoadImage()
        {
            if (!string.IsNullOrEmpty(this._path))
            {
                this._imageView.SetImageURI(Android.Net.Uri.Parse(this._path));
                this._progressBar.Visibility = ViewStates.Gone;
            }
            else
            {
                // Resource id 0 clears the current drawable rather than loading a resource.
                this._imageView.SetImageResource(0);
                this._progressBar.Visibility = ViewStates.Visible;
            }
           
        }

        protected override void Dispose(bool disposing)
        {
            // The null check and reset mean a second Dispose call skips the image view.
            if(this._imageView != null)
            {
                this._imageView.SetImageResource(0);
                this._imageView.Dispose();
                this._imageView = null;
            }

            base.Dispose(disposing);
        }
    }
}
