using System.Collections.Generic;
using System.Drawing;
using SkiaSharp;

namespace Fentenex.Quavodor.Core.Colors
{
	/// <summary>
	/// The app's colours: the annotation palette and the page background.
	/// </summary>
	public static class CBColors
	{
		public static Color White => Color.FromArgb(255, 255, 255, 255);

		/// <summary>
		/// Pen, shape and note colours offered in the editor, as System.Drawing.Color values.
		/// </summary>
		public static List<object> Colors { get; } = new List<object>
		{
			Color.FromArgb(255, 0, 0, 0),
			Color.FromArgb(255, 229, 57, 53),
			Color.FromArgb(255, 251, 140, 0),
			Color.FromArgb(255, 253, 216, 53),
			Color.FromArgb(255, 67, 160, 71),
			Color.FromArgb(255, 30, 136, 229),
			Color.FromArgb(255, 142, 36, 170),
			Color.FromArgb(255, 255, 255, 255),
		};

		public static SKColor ConvertColorToSKColor(Color color)
		{
			return new SKColor(color.R, color.G, color.B, color.A);
		}
	}
}
