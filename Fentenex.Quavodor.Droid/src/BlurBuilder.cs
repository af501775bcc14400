/*
 * Makes a blurred, downscaled copy of a bitmap or of a view's current drawing, using the
 * RenderScript blur intrinsic. Every RenderScript object and intermediate bitmap is destroyed
 * before returning, and so is the caller's source image.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Renderscripts;
using Android.Views;

namespace Fentenex.Quavodor.Droid
{
    public class BlurBuilder
    {
        private static readonly double BITMAP_SCALE = 0.4f;
        private static readonly float BLUR_RADIUS = 7.5f;

        public static Bitmap Blur( View v )
        {
            return Blur( v.Context, GetScreenshot( v ) );
        }

        /// <summary>
        /// The passed image is recycled and disposed, so callers must not use it afterwards. The
        /// result is 40% of the source size, for example 1080×1920 becomes 432×768.
        /// </summary>
        public static Bitmap Blur( Context ctx, Bitmap image )
        {
            int width = (int)Math.Round( image.Width * BITMAP_SCALE );
            int height = (int)Math.Round( image.Height * BITMAP_SCALE );

            Bitmap inputBitmap = Bitmap.CreateScaledBitmap( image, width, height, false );
            // The output bitmap starts as a copy of the scaled input, which gives the blur a
            // target of matching size and format.
            Bitmap outputBitmap = Bitmap.CreateBitmap( inputBitmap );

            RenderScript rs = RenderScript.Create( ctx );
            ScriptIntrinsicBlur theIntrinsic = ScriptIntrinsicBlur.Create( rs, Element.U8_4( rs ) );
            Allocation tmpIn = Allocation.CreateFromBitmap( rs, inputBitmap );
            Allocation tmpOut = Allocation.CreateFromBitmap( rs, outputBitmap );
            theIntrinsic.SetRadius( BLUR_RADIUS );
            theIntrinsic.SetInput( tmpIn );
            theIntrinsic.ForEach( tmpOut );
            // The allocation holds the blurred pixels until they are copied back into the
            // Java-side bitmap.
            tmpOut.CopyTo( outputBitmap );
            tmpIn.Destroy();
            tmpOut.Destroy();
            theIntrinsic.Destroy();
            rs.Destroy();

            inputBitmap.Recycle();
            inputBitmap.Dispose();
            inputBitmap = null;

            image.Recycle();
            image.Dispose();
            image = null;

            return outputBitmap;
        }

        /// <summary>
        /// The view's current width and height fix the size, so a view that has not been laid out
        /// yet gives a zero size.
        /// </summary>
        private static Bitmap GetScreenshot( View v )
        {
            Bitmap b = Bitmap.CreateBitmap( v.Width, v.Height, Bitmap.Config.Argb8888 );
            Canvas c = new Canvas( b );
            v.Draw( c );

            c.Dispose();
            c = null;

            return b;
        }
    }
}
