using System.Drawing;

namespace Fentenex.Quavodor.Core.Services.Interfaces
{
	/// <summary>
	/// Configuration for choosing picture
	/// </summary>
	public class PictureChooserConfig
	{
		//SKColor-like
		public Color BackgroundColor { get; set; } = Color.White;
		/// <summary>
		/// No default is set, so both values start at 0.
		/// </summary>
		public int MaxPixelDimension { get; set; }
		public int PercentQuality { get; set; }

		//Some native properties
		public object SourceView { get; set; }
	}
}
