// Stand-in for Mono.Android (not served here): Android.Graphics and its drawables. Bitmap, BitmapFactory
// and Canvas hand on to SkiaSharp: pixels are real, decoding and JPEG/PNG compression are Skia's.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content.Res;
using Android.Runtime;
using SkiaSharp;

namespace Android.Graphics
{
	public enum Format
	{
		Translucent = -3,
		Transparent = -2,
		Opaque = -1,
		Unknown = 0,
		Rgba8888 = 1,
		Rgbx8888 = 2,
		Rgb888 = 3,
		Rgb565 = 4,
	}

	public struct Color
	{
		readonly int argb;

		public Color (int argb) { this.argb = argb; }
		public Color (int r, int g, int b) : this (r, g, b, 255) { }
		public Color (int r, int g, int b, int a) { argb = Argb (a, r, g, b); }

		public byte A => (byte) (argb >> 24);
		public byte R => (byte) (argb >> 16);
		public byte G => (byte) (argb >> 8);
		public byte B => (byte) argb;

		public int ToArgb () => argb;

		public static int Argb (int alpha, int red, int green, int blue) => (alpha & 0xFF) << 24 | (red & 0xFF) << 16 | (green & 0xFF) << 8 | (blue & 0xFF);


		public static Color Black => new Color (unchecked ((int) 0xFF000000));
		public static Color White => new Color (unchecked ((int) 0xFFFFFFFF));
		public static Color Red => new Color (unchecked ((int) 0xFFFF0000));
		public static Color Gray => new Color (unchecked ((int) 0xFF888888));
		public static Color Transparent => new Color (0);

		public static bool operator == (Color a, Color b) => a.argb == b.argb;
		public static bool operator != (Color a, Color b) => a.argb != b.argb;
		public override bool Equals (object obj) => obj is Color c && c.argb == argb;
		public override int GetHashCode () => argb;

		internal SKColor Sk => new SKColor ((uint) argb);
	}

	public class Rect : Java.Lang.Object
	{
		public Rect () { }
		public Rect (int left, int top, int right, int bottom) { Set (left, top, right, bottom); }

		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }

		public int Width () => Right - Left;
		public int Height () => Bottom - Top;

		public void Set (int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		internal SKRect Sk => new SKRect (Left, Top, Right, Bottom);
	}

	[Register ("android/graphics/RectF", DoNotGenerateAcw = true)]
	public class RectF : Java.Lang.Object
	{
		public RectF () { }
		protected RectF (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("android/graphics/Bitmap", DoNotGenerateAcw = true)]
	public sealed class Bitmap : Java.Lang.Object
	{
		internal SKBitmap Sk;

		Bitmap (SKBitmap bitmap) { Sk = bitmap; }

		public int Width => Sk?.Width ?? 0;
		public int Height => Sk?.Height ?? 0;
		public bool IsRecycled => Sk == null;

		public void Recycle ()
		{
			Sk?.Dispose ();
			Sk = null;
		}

		protected override void Dispose (bool disposing) => Recycle ();

		public static Bitmap CreateBitmap (int width, int height, Config config)
		{
			var bitmap = new SKBitmap (new SKImageInfo (width, height, config == Config.Rgb565 ? SKColorType.Rgb565 : SKColorType.Rgba8888, SKAlphaType.Premul));
			bitmap.Erase (SKColors.Transparent);
			return new Bitmap (bitmap);
		}

		public static Bitmap CreateBitmap (Bitmap src) => new Bitmap (src.Sk.Copy ());

		public static Bitmap CreateScaledBitmap (Bitmap src, int dstWidth, int dstHeight, bool filter)
			=> new Bitmap (src.Sk.Resize (new SKImageInfo (dstWidth, dstHeight, src.Sk.ColorType, src.Sk.AlphaType),
				filter ? SKFilterQuality.Medium : SKFilterQuality.None));

		internal static Bitmap From (SKBitmap bitmap) => bitmap == null ? null : new Bitmap (bitmap);

		public bool Compress (CompressFormat format, int quality, Stream stream)
		{
			using (var image = SKImage.FromBitmap (Sk))
			using (var data = image.Encode (format.Sk, quality)) {
				if (data == null)
					return false;
				data.SaveTo (stream);
				return true;
			}
		}

		public Task<bool> CompressAsync (CompressFormat format, int quality, Stream stream)
			=> Task.Run (() => Compress (format, quality, stream));

		public sealed class CompressFormat : Java.Lang.Object
		{
			CompressFormat (SKEncodedImageFormat format) { Sk = format; }
			internal SKEncodedImageFormat Sk { get; }
			public static CompressFormat Jpeg { get; } = new CompressFormat (SKEncodedImageFormat.Jpeg);
			public static CompressFormat Png { get; } = new CompressFormat (SKEncodedImageFormat.Png);
		}

		public sealed class Config : Java.Lang.Object
		{
			Config () { }
			public static Config Argb8888 { get; } = new Config ();
			public static Config Rgb565 { get; } = new Config ();
		}
	}

	public static class BitmapFactory
	{
		// Null when the data is no image, as on Android.
		public static Bitmap DecodeStream (Stream stream)
		{
			using (var buffer = new MemoryStream ()) {
				stream.CopyTo (buffer);
				return Bitmap.From (SKBitmap.Decode (buffer.ToArray ()));
			}
		}

		public static Bitmap DecodeByteArray (byte[] data, int offset, int length)
		{
			var bytes = new byte [length];
			Array.Copy (data, offset, bytes, 0, length);
			return Bitmap.From (SKBitmap.Decode (bytes));
		}

		public static Bitmap DecodeFile (string pathName) => File.Exists (pathName) ? Bitmap.From (SKBitmap.Decode (pathName)) : null;
	}

	public class Paint : Java.Lang.Object
	{
	}

	public class Canvas : Java.Lang.Object
	{
		internal readonly SKCanvas Sk;

		public Canvas (Bitmap bitmap) { Sk = new SKCanvas (bitmap.Sk); }

		public void DrawColor (Color color) => Sk.DrawColor (color.Sk, SKBlendMode.SrcOver);

		/// <summary>
		/// The paint argument is ignored here, unlike Android, which applies the paint's alpha,
		/// color filter and filtering when it draws the bitmap.
		/// </summary>
		public void DrawBitmap (Bitmap bitmap, float left, float top, Paint paint) => Sk.DrawBitmap (bitmap.Sk, left, top);

		protected override void Dispose (bool disposing)
		{
			Sk.Flush ();
			Sk.Dispose ();
		}
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		public Rect Bounds { get; } = new Rect ();
		public virtual int IntrinsicWidth => -1;
		public virtual int IntrinsicHeight => -1;
		public ColorStateList TintList { get; private set; }

		public void SetBounds (int left, int top, int right, int bottom) => Bounds.Set (left, top, right, bottom);
		public virtual void Draw (Canvas canvas) { }
		/// <summary>
		/// The tint is only stored: no drawable in this stub applies it when drawing, unlike
		/// Android, which tints what the drawable paints.
		/// </summary>
		public virtual void SetTintList (ColorStateList tint) => TintList = tint;
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable () { }
		public ColorDrawable (Color color) { Color = color; }

		public Color Color { get; set; }

		public override void Draw (Canvas canvas)
		{
			using (var paint = new SkiaSharp.SKPaint { Color = new SkiaSharp.SKColor ((uint) Color.ToArgb ()) })
				canvas.Sk.DrawRect (Bounds.Sk, paint);
		}
	}

	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable (Resources res, Bitmap bitmap) { Bitmap = bitmap; }

		public Bitmap Bitmap { get; }
		public override int IntrinsicWidth => Bitmap?.Width ?? -1;
		public override int IntrinsicHeight => Bitmap?.Height ?? -1;

		public override void Draw (Canvas canvas)
		{
			if (Bitmap != null && !Bitmap.IsRecycled)
				canvas.Sk.DrawBitmap (Bitmap.Sk, Bounds.Sk);
		}
	}

	/// <summary>
	/// Keeps the state and drawable pairs but never picks or draws one, so it draws nothing, unlike
	/// Android, which draws the drawable that matches its current state.
	/// </summary>
	public class StateListDrawable : Drawable
	{
		readonly System.Collections.Generic.List<(int[] States, Drawable Drawable)> states = new System.Collections.Generic.List<(int[], Drawable)> ();

		public void AddState (int[] stateSet, Drawable drawable) => states.Add ((stateSet, drawable));
	}

	public class LayerDrawable : Drawable
	{
		readonly Drawable[] layers;

		public LayerDrawable (Drawable[] layers) { this.layers = layers; }

		public Drawable GetDrawable (int index) => layers [index];

		public override void Draw (Canvas canvas)
		{
			foreach (var layer in layers)
				layer.Draw (canvas);
		}
	}

	/// <summary>
	/// Has no Draw of its own, so it paints nothing here, unlike Android, where a gradient drawable
	/// fills and strokes its shape; its fill color also cannot be set.
	/// </summary>
	public class GradientDrawable : Drawable
	{
		public int StrokeWidth { get; private set; }
		public Color StrokeColor { get; private set; }
		public Color Color { get; private set; }

		public void SetStroke (int width, Color color)
		{
			StrokeWidth = width;
			StrokeColor = color;
		}

	}
}

namespace Android.Graphics.Drawables.Shapes
{
	public class Shape : Java.Lang.Object { }

	public class OvalShape : Shape { }
}
