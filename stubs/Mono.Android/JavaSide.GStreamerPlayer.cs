// Stand-in for the Java side of com.belronex.gstreamer.GStreamerPlayer (not served here: the .aar and
// the native GStreamer libraries): the presentation device's stream and its renderer. The listener is
// called back through the Java side (JavaSide.CallMethod), on the main loop as posted messages.
// Frames are drawn in memory at the stream's size, read from the pipeline text's width=/height=
// caps (1920x1080 when it names none). No packet is received or sent.
using System.Text.RegularExpressions;
using Android.Graphics;
using Android.OS;
using SkiaSharp;

namespace Android.Runtime
{
	sealed class GStreamerPlayerJavaSide : JavaSideObject
	{
		JavaSideObject listener;
		int width = 1920, height = 1080;
		int frames;
		bool playing;

		public override object Invoke (string name, string signature, object[] args)
		{
			switch (name) {
			case "Init":
				var pipeline = (string) args [1] ?? "";
				var w = Regex.Match (pipeline, @"width=(?:\(int\))?(\d+)");
				var h = Regex.Match (pipeline, @"height=(?:\(int\))?(\d+)");
				if (w.Success && h.Success) {
					width = int.Parse (w.Groups [1].Value);
					height = int.Parse (h.Groups [1].Value);
				}
				Report ("entering main loop");
				return true;
			case "SetListener":
				listener = args [0] as JavaSideObject;
				return null;
			case "Play":
				Report ("State changed to READY", "State changed to PAUSED", "State changed to PLAYING");
				return null;
			case "Pause":
				Report ("State changed to PAUSED");
				return null;
			case "Close":
				Report ("State changed to NULL");
				return null;
			case "GetGStreamerVersion":
				return "GStreamer (stand-in)";
			case "takeSnapshot":
			case "takeSnapshotWithTee":
				return playing ? Frame () : null;
			default:
				// enableZoom, fling, pan, zoom and the surface callbacks change nothing here.
				return base.Invoke (name, signature, args);
			}
		}

		// Each message reaches the listener set at the time it is delivered, as GStreamer's bus does.
		void Report (params string[] messages)
		{
			new Handler (Looper.MainLooper).Post (() => {
				foreach (var message in messages) {
					if (message.StartsWith ("State changed to "))
						playing = message == "State changed to PLAYING";
					if (listener != null)
						JavaSide.CallMethod (listener.Handle, "OnMessageReceived", "(Ljava/lang/String;)V", message);
				}
			});
		}

		// A slide-like picture: a gradient, a white page and a marker that moves with each frame.
		Bitmap Frame ()
		{
			var bitmap = Bitmap.CreateBitmap (width, height, Bitmap.Config.Argb8888);
			using (var canvas = new SKCanvas (bitmap.Sk))
			using (var paint = new SKPaint ()) {
				paint.Shader = SKShader.CreateLinearGradient (new SKPoint (0, 0), new SKPoint (width, height),
					new[] { SKColors.DarkBlue, SKColors.Teal, SKColors.Orange }, null, SKShaderTileMode.Clamp);
				canvas.DrawRect (0, 0, width, height, paint);
				paint.Shader = null;
				paint.Color = SKColors.White;
				canvas.DrawRect (width * 0.1f, height * 0.1f, width * 0.8f, height * 0.7f, paint);
				paint.Color = SKColors.Black;
				canvas.DrawRect (width * (0.1f + 0.08f * (frames++ % 10)), height * 0.85f, width * 0.08f, height * 0.05f, paint);
			}
			return bitmap;
		}
	}
}
