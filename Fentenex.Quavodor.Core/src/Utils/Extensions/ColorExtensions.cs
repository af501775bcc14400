using SkiaSharp;

namespace Fentenex.Quavodor.Core.Utils.Extensions
{
    public static class ColorExtensions
    {
        /// <summary>
        /// The colour as "#aarrggbb", the form stored in Annotation.ArgbColor.
        /// </summary>
        public static string ToArgbColorString(this SKColor color)
        {
            return color.ToString();
        }

        public static SKColor ToSKColor(this string argbColor)
        {
            return SKColor.Parse(argbColor);
        }
    }
}
