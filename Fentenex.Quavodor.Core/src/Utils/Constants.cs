using System;
using System.IO;
using PCLStorage;

namespace Fentenex.Quavodor.Core.Utils
{
	public static class Constants
	{
		/// <summary>
		/// The database file of earlier versions, beside the app's local storage.
		/// </summary>
		public static string OldDatabaseFilePath => Path.Combine(FileSystem.Current.LocalStorage.Path, "QuavoDor.db3");

		/// <summary>
		/// The GStreamer pipeline that receives the device's RTP/H.264 stream. The address it
		/// listens on comes from the QUAVODOR_STREAM_ADDRESS setting, this machine when unset.
		/// </summary>
		public static string DroidPipeLine =>
			$"udpsrc address={Environment.GetEnvironmentVariable("QUAVODOR_STREAM_ADDRESS") ?? "127.0.0.1"} port=5004 " +
			"caps=\"application/x-rtp,media=video,encoding-name=H264,payload=96\" ! rtph264depay ! h264parse ! decodebin ! videoconvert ! autovideosink sync=false";
	}
}
