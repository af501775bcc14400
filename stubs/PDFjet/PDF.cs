// Stand-in for PDFjet (not served here): a PDF document written through SkiaSharp's PDF backend.
using System.IO;
using System.Linq;
using SkiaSharp;

namespace PDFjet.NET
{
    public class PDF
    {
        readonly Stream _stream;
        internal readonly SKDocument Document;
        internal Page CurrentPage;

        public PDF(Stream os)
        {
            _stream = os;
            Document = SKDocument.CreatePdf(os);
        }

        internal SKCanvas BeginPage(float width, float height)
        {
            EndPage();
            return Document.BeginPage(width, height);
        }

        internal void EndPage()
        {
            if (CurrentPage != null)
                Document.EndPage();
            CurrentPage = null;
        }

        public void Close()
        {
            EndPage();
            Document.Close();
            _stream.Flush();
        }
    }

    public class Page
    {
        internal readonly SKCanvas Canvas;

        public Page(PDF pdf, float[] pageSize)
        {
            Canvas = pdf.BeginPage(pageSize[0], pageSize[1]);
            pdf.CurrentPage = this;
        }

        public void DrawString(Font font, string str, float x, float y)
        {
            Canvas.DrawText(str, x, y, font.PaintFor(str));
        }
    }

    public static class CodePage
    {
        public const int UNICODE = -1;
    }

    public partial class Font
    {
        internal readonly SKPaint Paint;
        readonly bool _byCharacter;

        public Font(PDF pdf, string fontName, int codePage)
        {
            // A font this machine lacks (such as PDFjet's Adobe CJK fonts) is replaced, text by
            // text, by an installed font that has the characters (PaintFor).
            Paint = new SKPaint { Typeface = SKFontManager.Default.MatchFamily(fontName), TextSize = 12, IsAntialias = true };
            _byCharacter = Paint.Typeface == null;
        }

        internal SKPaint PaintFor(string str)
        {
            if (_byCharacter && !Paint.ContainsGlyphs(str))
            {
                var missing = str.FirstOrDefault(c => !Paint.ContainsGlyphs(c.ToString()));
                Paint.Typeface = SKFontManager.Default.MatchCharacter(missing) ?? Paint.Typeface;
            }
            return Paint;
        }

        public Font(PDF pdf, Stream inputStream)
        {
            Paint = new SKPaint { Typeface = SKTypeface.FromStream(inputStream), TextSize = 12, IsAntialias = true };
        }

        public void SetSize(float fontSize)
        {
            Paint.TextSize = fontSize;
        }

        public float GetSize()
        {
            return Paint.TextSize;
        }

        public float StringWidth(string str)
        {
            return PaintFor(str).MeasureText(str);
        }
    }
}
