// Stand-in for Mono.Android (not served here): java.io, java.net, java.text and java.util.
// Files are real files of this machine; the network classes send no packet.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Runtime;

namespace Java.IO
{
	/// <summary>
	/// Java types are backed by .NET: File works on real paths through System.IO, and DecimalFormat
	/// formats with .NET custom format strings in the current culture.
	/// </summary>
	[Register ("java/io/File", DoNotGenerateAcw = true)]
	public class File : Java.Lang.Object
	{
		public File (string path)
		{
			// java.io.File drops doubled and trailing separators.
			path = Regex.Replace (path ?? "", "/{2,}", "/");
			Path = path.Length > 1 ? path.TrimEnd ('/') : path;
		}

		public File (string parent, string child) : this (parent + "/" + child) { }
		public File (File parent, string child) : this (parent.Path, child) { }

		public string Path { get; }
		public string AbsolutePath => System.IO.Path.GetFullPath (Path);
		public string Name => System.IO.Path.GetFileName (Path);
		public string Parent => System.IO.Path.GetDirectoryName (Path);
		public bool IsDirectory => System.IO.Directory.Exists (Path);
		public bool IsFile => System.IO.File.Exists (Path);

		public bool Exists () => IsFile || IsDirectory;

		public bool Mkdirs ()
		{
			if (Exists ())
				return false;
			System.IO.Directory.CreateDirectory (Path);
			return true;
		}

		/// <summary>
		/// A non-empty directory makes Directory.Delete throw IOException here, where
		/// java.io.File.delete just returns false.
		/// </summary>
		public bool Delete ()
		{
			if (IsFile)
				System.IO.File.Delete (Path);
			else if (IsDirectory)
				System.IO.Directory.Delete (Path);
			else
				return false;
			return true;
		}

		public override string ToString () => Path;
	}

	public class IOException : Java.Lang.Exception
	{
		public IOException () { }
		public IOException (string message) : base (message) { }
	}
}

namespace Java.Net
{
	[Register ("java/net/InetAddress", DoNotGenerateAcw = true)]
	public class InetAddress : Java.Lang.Object
	{
		readonly System.Net.IPAddress address;

		InetAddress (System.Net.IPAddress address) { this.address = address; }

		// Literal addresses only: the stand-in makes no name lookups.
		public static InetAddress GetByName (string host)
		{
			// A null host is also rejected with UnknownHostException here, where Java's
			// InetAddress.getByName(null) returns the loopback address.
			if (!System.Net.IPAddress.TryParse (host, out var address))
				throw new UnknownHostException (host);
			return new InetAddress (address);
		}

	}

	public abstract class SocketAddress : Java.Lang.Object { }

	public class DatagramPacket : Java.Lang.Object
	{
		public DatagramPacket (byte[] buf, int length, InetAddress address, int port)
		{
			Data = buf;
			Length = length;
			Address = address;
			Port = port;
		}

		public byte[] Data { get; }
		public int Length { get; }
		public InetAddress Address { get; }
		public int Port { get; }
	}

	// No packet leaves this machine: Send drops the packet.
	public class DatagramSocket : Java.Lang.Object
	{
		public DatagramSocket () { }
		public DatagramSocket (SocketAddress bindaddr) { }

		public bool IsClosed { get; private set; }

		public virtual void Send (DatagramPacket p)
		{
			if (IsClosed)
				throw new SocketException ("Socket is closed");
		}

		public virtual void Close () => IsClosed = true;
	}

	public class SocketException : Java.IO.IOException
	{
		public SocketException () { }
		public SocketException (string message) : base (message) { }
	}

	public class UnknownHostException : Java.IO.IOException
	{
		public UnknownHostException () { }
		public UnknownHostException (string host) : base (host) { }
	}
}

namespace Java.Text
{
	public abstract class NumberFormat : Java.Lang.Object
	{
		public abstract string Format (long number);
		public abstract string Format (double number);
	}

	// The simple patterns ("00", "#.##") read the same in .NET custom format strings.
	public class DecimalFormat : NumberFormat
	{
		readonly string pattern;
		public DecimalFormat (string pattern) { this.pattern = pattern; }
		public override string Format (long number) => number.ToString (pattern, CultureInfo.CurrentCulture);
		public override string Format (double number) => number.ToString (pattern, CultureInfo.CurrentCulture);
	}
}

namespace Java.Util
{
	[Register ("java/util/Locale", DoNotGenerateAcw = true)]
	public class Locale : Java.Lang.Object
	{
		public Locale (string language) : this (language, "") { }

		public Locale (string language, string country)
		{
			Language = (language ?? "").ToLowerInvariant ();
			Country = (country ?? "").ToUpperInvariant ();
		}

		// The host's UI culture is the device's language.
		public static Locale Default {
			get {
				var culture = CultureInfo.CurrentUICulture;
				var parts = culture.Name.Split ('-');
				return new Locale (culture.TwoLetterISOLanguageName, parts.Length > 1 ? parts [parts.Length - 1] : "");
			}
		}

		public string Language { get; }
		public string Country { get; }

		public override string ToString () => Country.Length > 0 ? Language + "_" + Country : Language;
	}
}
