/*
 * An ImageView that loads a local image file with Picasso, fitted and centered inside the view.
 * Setting ImageUrl loads right away if the view already has a width. Otherwise a global layout
 * listener waits for the first layout and then loads.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Square.Picasso;
using Java.IO;

namespace Fentenex.Quavodor.Droid
{
    public class OptimizeImageView : ImageView, ViewTreeObserver.IOnGlobalLayoutListener
    {
        private string url;
        public string ImageUrl
        {
            get { return url; } 
            // Every assignment triggers a load attempt, even when the value is the same as before.
            set
            {
                this.url = value;
                SetupImageView();
            }
        }

        public OptimizeImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public OptimizeImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {

        }


        /// <summary>
        /// The listener removes itself first, so it only reacts to a single layout pass. Below API
        /// 16 only the older, differently named removal method exists.
        /// </summary>
        public void OnGlobalLayout()
        {
            if ((int)Build.VERSION.SdkInt < 16)
            {
                ViewTreeObserver.RemoveGlobalOnLayoutListener( this );
            }
            else
            {
                ViewTreeObserver.RemoveOnGlobalLayoutListener( this );
            }

            LoadImage();
        }

        private void SetupImageView()
        {
            // Fit() needs the view's size, so a zero width means loading waits until layout has
            // measured the view.
            if (Width == 0)
            {
                ViewTreeObserver.AddOnGlobalLayoutListener( this );
            }
            else
            {
                LoadImage();
            }
        }

        private void LoadImage()
        {
            // A null or empty path loads nothing, and whatever image is already shown stays.
            if (!string.IsNullOrEmpty( ImageUrl ))
            {
                Picasso.With( Context ).Load( new Java.IO.File( ImageUrl ) ).Fit().CenterInside().Into( this );
            }
        }

        protected override void OnDraw( Canvas canvas )
        {
            base.OnDraw( canvas );

            LoadImage();
        }
    }
}
