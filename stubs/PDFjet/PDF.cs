// Stand-in for PDFjet (not served here): a PDF document written through SkiaSharp's PDF backend.
using System.IO;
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
            Canvas.DrawText(str, x, y, font.Paint);
        }
    }

    public static class CodePage
    {
        public const int UNICODE = -1;
    }

    public partial class Font
    {
        internal readonly SKPaint Paint;

        public Font(PDF pdf, string fontName, int codePage)
        {
            Paint = new SKPaint { Typeface = SKTypeface.FromFamilyName(fontName), TextSize = 12, IsAntialias = true };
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
            return Paint.MeasureText(str);
        }
    }
}
