// Stand-in for PDFjet (not served here): the page sizes, core fonts and images that the core's
// PdfService uses, drawn through SkiaSharp's PDF backend.
using System.IO;
using SkiaSharp;

namespace PDFjet.NET
{
    public static class A4
    {
        public static readonly float[] PORTRAIT = { 595.0f, 842.0f };
        public static readonly float[] LANDSCAPE = { 842.0f, 595.0f };
    }

    public class CoreFont
    {
        public static readonly CoreFont HELVETICA = new CoreFont("Helvetica", SKFontStyle.Normal);
        public static readonly CoreFont HELVETICA_BOLD = new CoreFont("Helvetica", SKFontStyle.Bold);

        internal readonly string Family;
        internal readonly SKFontStyle Style;

        CoreFont(string family, SKFontStyle style)
        {
            Family = family;
            Style = style;
        }
    }

    public partial class Font
    {
        public Font(PDF pdf, CoreFont coreFont)
        {
            Paint = new SKPaint { Typeface = SKTypeface.FromFamilyName(coreFont.Family, coreFont.Style), TextSize = 12, IsAntialias = true };
        }
    }

    public static class ImageType
    {
        public const int JPG = 0;
        public const int PNG = 1;
    }

    /// <summary>
    /// An encoded picture placed on a page at its pixel size times the scale, in points.
    /// </summary>
    public class Image
    {
        readonly SKImage _image;
        float _x;
        float _y;
        float _scale = 1;

        public Image(PDF pdf, Stream inputStream, int imageType)
        {
            _image = SKImage.FromEncodedData(SKData.Create(inputStream));
        }

        public void SetPosition(float x, float y)
        {
            _x = x;
            _y = y;
        }

        public void ScaleBy(float factor)
        {
            _scale = factor;
        }

        public float GetWidth()
        {
            return _image.Width * _scale;
        }

        public float GetHeight()
        {
            return _image.Height * _scale;
        }

        public void DrawOn(Page page)
        {
            page.Canvas.DrawImage(_image, new SKRect(_x, _y, _x + GetWidth(), _y + GetHeight()));
        }
    }
}
