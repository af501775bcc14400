// Stand-in for Square.Picasso (not served here). Into decodes the file through Mono.Android's
// BitmapFactory and sets it on the ImageView (Fit with CenterInside scales it into the view's size
// once the view has one); a file that is missing or no image leaves the view empty. There is no
// memory cache, every load reads the file afresh, so Invalidate has nothing to drop.
using System;
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace Square.Picasso
{
	public class Picasso : Java.Lang.Object
	{
		static Picasso singleton;

		Picasso () { }

		public static Picasso With (Context context) => singleton ?? (singleton = new Picasso ());

		public RequestCreator Load (Java.IO.File file) => new RequestCreator (file);

		public void Invalidate (Java.IO.File file) { }
	}

	public class RequestCreator : Java.Lang.Object
	{
		readonly Java.IO.File file;
		bool fit, centerInside;

		internal RequestCreator (Java.IO.File file) { this.file = file; }

		public RequestCreator Fit ()
		{
			fit = true;
			return this;
		}

		public RequestCreator CenterInside ()
		{
			centerInside = true;
			return this;
		}

		public void Into (ImageView target)
		{
			var bitmap = BitmapFactory.DecodeFile (file.AbsolutePath);
			if (bitmap == null) {
				target.SetImageDrawable (null);
				return;
			}
			if (fit && centerInside && target.Width > 0 && target.Height > 0) {
				float scale = Math.Min ((float) target.Width / bitmap.Width, (float) target.Height / bitmap.Height);
				bitmap = Bitmap.CreateScaledBitmap (bitmap, Math.Max (1, (int) (bitmap.Width * scale)), Math.Max (1, (int) (bitmap.Height * scale)), true);
			}
			target.SetImageBitmap (bitmap);
		}
	}
}
