// Stand-in for Mono.Android (not served here): the smaller namespaces (Android.Util, Android.Text,
// Android.Media, Android.Locations, Android.Renderscripts) and the framework's
// Android.Resource ids.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Java.Lang;

namespace Android
{
	public partial class Resource
	{
		public partial class Attribute
		{
			public const int StateChecked = 16842912;
			public const int StateEnabled = 16842910;
			public const int StateSelected = 16842913;
			public const int StatePressed = 16842919;
			public const int StateActivated = 16843518;
		}

		public partial class Id
		{
			public const int Content = 16908290;
		}
	}

	public static class Manifest
	{
		public static class Permission
		{
			public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
			public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
			public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
			public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
		}
	}
}

namespace Android.Util
{
	public interface IAttributeSet : IJavaObject { }

	public static class StateSet
	{
		public static readonly int[] WildCard = new int [0];
	}

	public enum DisplayMetricsDensity
	{
		Low = 120,
		Medium = 160,
		High = 240,
		Xhigh = 320,
		Xxhigh = 480,
	}

	// A phone in portrait until a run changes it.
	public class DisplayMetrics : Java.Lang.Object
	{
		public int WidthPixels { get; set; } = 1080;
		public int HeightPixels { get; set; } = 1920;
		public DisplayMetricsDensity DensityDpi { get; set; } = DisplayMetricsDensity.Xxhigh;
		public float Density { get; set; } = 3f;
	}
}

namespace Android.Text
{
	public enum SpanTypes
	{
		InclusiveExclusive = 17,
		ExclusiveExclusive = 33,
	}

	public enum FromHtmlOptions
	{
		ModeLegacy = 0,
		ModeCompact = 63,
	}

	public interface ISpanned : ICharSequence { }

	public class SpannableString : Java.Lang.Object, ISpanned
	{
		readonly string text;
		readonly List<(Java.Lang.Object What, int Start, int End)> spans = new List<(Java.Lang.Object, int, int)> ();

		public SpannableString (string source) { text = source ?? ""; }

		public int Length () => text.Length;
		public char CharAt (int index) => text [index];
		public void SetSpan (Java.Lang.Object what, int start, int end, SpanTypes flags) => spans.Add ((what, start, end));
		public override string ToString () => text;
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs (IEnumerable<char> text, int start, int before, int after)
		{
			Text = text;
			Start = start;
			BeforeCount = before;
			AfterCount = after;
		}

		public IEnumerable<char> Text { get; }
		public int Start { get; }
		public int BeforeCount { get; }
		public int AfterCount { get; }
	}

	// The text without its tags (line breaks kept), entities decoded.
	public static class Html
	{
		public static ISpanned FromHtml (string source) => FromHtml (source, FromHtmlOptions.ModeLegacy);

		/// <summary>
		/// The flags are ignored, so both modes give the same text, unlike Android, where the
		/// legacy and compact modes put different line breaks between paragraphs.
		/// </summary>
		public static ISpanned FromHtml (string source, FromHtmlOptions flags)
		{
			var text = Regex.Replace (source ?? "", @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase);
			return new SpannableString (WebUtility.HtmlDecode (Regex.Replace (text, "<[^>]*>", "")));
		}
	}
}

namespace Android.Text.Style
{
	public class CharacterStyle : Java.Lang.Object { }

	public class ForegroundColorSpan : CharacterStyle
	{
		public ForegroundColorSpan (Color color) { ForegroundColor = color.ToArgb (); }
		public int ForegroundColor { get; }
	}
}

namespace Android.Text.Format
{
	public static class Formatter
	{
		// Android packs IPv4 addresses little-endian.
		public static string FormatIpAddress (int ipv4Address)
			=> $"{ipv4Address & 0xFF}.{(ipv4Address >> 8) & 0xFF}.{(ipv4Address >> 16) & 0xFF}.{(ipv4Address >> 24) & 0xFF}";
	}
}

namespace Android.Media
{
	// The files are already in place; the scan only reports each one back.
	public static class MediaScannerConnection
	{
		/// <summary>
		/// The callback runs at once on the calling thread, once for each path in order, unlike
		/// Android, where it arrives later from the scanner connection.
		/// </summary>
		public static void ScanFile (Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback)
		{
			foreach (var path in paths)
				callback?.OnScanCompleted (path, Android.Net.Uri.FromFile (new Java.IO.File (path)));
		}

		public interface IOnScanCompletedListener : IJavaObject
		{
			void OnScanCompleted (string path, Android.Net.Uri uri);
		}
	}
}

namespace Android.Locations
{
	public class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps";
		public const string NetworkProvider = "network";

		/// <summary>
		/// Always true here, whatever provider is named, unlike Android, which reports whether that
		/// provider is turned on.
		/// </summary>
		public bool IsProviderEnabled (string provider) => true;
	}
}

namespace Android.Renderscripts
{
	// No script runs: a blur hands the input pixels on unchanged.
	public class RenderScript : Java.Lang.Object
	{
		public static RenderScript Create (Context ctx) => new RenderScript ();
		public void Destroy () { }
	}

	public class Element : Java.Lang.Object
	{
		public static Element U8_4 (RenderScript rs) => new Element ();
	}

	public class Allocation : Java.Lang.Object
	{
		internal Bitmap Bitmap;

		public static Allocation CreateFromBitmap (RenderScript rs, Bitmap b) => new Allocation { Bitmap = b };
		public void Destroy () { }

		public void CopyTo (Bitmap b)
		{
			if (Bitmap != null && Bitmap != b)
				Bitmap.Sk.CopyTo (b.Sk);
		}
	}

	public class ScriptIntrinsicBlur : Java.Lang.Object
	{
		Allocation input;

		public static ScriptIntrinsicBlur Create (RenderScript rs, Element e) => new ScriptIntrinsicBlur ();

		public void SetRadius (float radius) { }
		public void Destroy () { }
		public void SetInput (Allocation ain) => input = ain;
		public void ForEach (Allocation aout) => aout.Bitmap = input?.Bitmap;
	}
}
