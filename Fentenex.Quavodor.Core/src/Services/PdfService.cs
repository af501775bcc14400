/*
 * Builds a PDF with PDFjet on the given stream and starts one page per snapshot, in the order
 * given. Each page has the name and the picture from IFileService. With remarks, that picture
 * carries the annotations, and the notes are listed below it, sorted by Number and wrapped to the
 * text width by WrapText. A single running y coordinate tracks the next baseline and starts a
 * fresh page whenever it passes the bottom margin. The PDF is closed only after every snapshot is
 * written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using PDFjet.NET;

namespace Fentenex.Quavodor.Core.Services
{
    /// <summary>
    /// Writes snapshots as an A4 PDF, one page per snapshot: its name, its picture and, with
    /// remarks, the annotated picture and the numbered notes below it. Notes that do not fit go on
    /// to a further page.
    /// </summary>
    public class PdfService : IPdfService
    {
        /// <summary>
        /// All sizes are in PDF points; LineHeight is the step between baselines.
        /// </summary>
        private const float Margin = 40;
        private const float TitleSize = 16;
        private const float TextSize = 11;
        private const float LineHeight = 16;

        private readonly IFileService _fileService;
        private readonly IAnnotationRepository _annotationRepository;
        private readonly ISnapshotRepository _snapshotRepository;

        public PdfService(IFileService fileService, IAnnotationRepository annotationRepository, ISnapshotRepository snapshotRepository)
        {
            _fileService = fileService;
            _annotationRepository = annotationRepository;
            _snapshotRepository = snapshotRepository;
        }

        public async Task CreateFullDeckExportPdf(string deckId, Stream stream, bool withRemarks)
        {
            await CreateSnapshotSelectionExportPdf(stream, await _snapshotRepository.GetByDeckIdAsync(deckId), withRemarks);
        }

        public async Task CreateSnapshotSelectionExportPdf(Stream stream, IEnumerable<Snapshot> snapshots, bool withRemarks)
        {
            var pdf = new PDF(stream);
            var titleFont = new Font(pdf, CoreFont.HELVETICA_BOLD);
            titleFont.SetSize(TitleSize);
            var textFont = new Font(pdf, CoreFont.HELVETICA);
            textFont.SetSize(TextSize);
            // This is the usable width for both the picture and the wrapped note lines.
            var width = A4.PORTRAIT[0] - 2 * Margin;

            foreach (var snapshot in snapshots)
            {
                var page = new Page(pdf, A4.PORTRAIT);
                // The first baseline sits at the margin plus the title size, so the title's top
                // lands near the margin; y grows downward.
                var y = Margin + TitleSize;
                page.DrawStringWithUnicodeSupport(pdf, titleFont, snapshot.Name ?? string.Empty, Margin, y);
                y += LineHeight;

                // withRemarks decides whether this file is the annotated picture or the plain one;
                // a null file leaves only the title on the page.
                var file = await _fileService.GetSnapshotWithAnnotations(snapshot.DeckId, snapshot.Id, withRemarks);
                if (file != null)
                {
                    using (var imageStream = await file.OpenAsync(PCLStorage.FileAccess.Read))
                    {
                        var image = new Image(pdf, imageStream, ImageType.JPG);
                        // The picture is scaled to fit both the width and the height left below
                        // the title. For example, with 515 points of width and 700 of height left,
                        // a 1030×700 image scales by min(0.5, 1.0) = 0.5. A smaller image can be
                        // scaled up.
                        image.ScaleBy(Math.Min(width / image.GetWidth(), (A4.PORTRAIT[1] - Margin - y) / image.GetHeight()));
                        image.SetPosition(Margin, y);
                        image.DrawOn(page);
                        // This leaves a gap of two lines between the picture and the first note.
                        y += image.GetHeight() + 2 * LineHeight;
                    }
                }

                // Without remarks the page ends after the picture, and no annotations are read.
                if (!withRemarks)
                {
                    continue;
                }

                var annotations = (await _annotationRepository.GetBySnapshotIdAsync(snapshot.Id)).OrderBy(x => x.Number);
                foreach (var annotation in annotations)
                {
                    var note = $"{annotation.Number} - {annotation.Content}";
                    if (annotation.DueDate.HasValue)
                    {
                        // The "g" format gives a short date and time in the current culture.
                        note += $" ({annotation.DueDate.Value:g})";
                    }

                    // Lines are measured and drawn in the same fonts: the note's CJK font, Cyrillic
                    // and the text font.
                    var cjkFont = pdf.CJKFontFor(textFont, note);
                    foreach (var line in WrapText(s => textFont.StringWidthWithUnicodeSupport(pdf, cjkFont, s), note, width))
                    {
                        // The check comes before drawing, so a note runs onto a new page in
                        // mid-note rather than being cut off. The next snapshot still starts its
                        // own page.
                        if (y > A4.PORTRAIT[1] - Margin)
                        {
                            page = new Page(pdf, A4.PORTRAIT);
                            // A continuation page has no title, so its first baseline is one text
                            // size below the margin.
                            y = Margin + TextSize;
                        }
                        page.DrawStringWithUnicodeSupport(pdf, textFont, cjkFont, line, Margin, y);
                        y += LineHeight;
                    }
                }
            }

            pdf.Close();
        }

        /// <summary>
        /// Splits the text into lines no wider than width, breaking between words; a word wider
        /// than a line is broken between characters.
        /// </summary>
        private static IEnumerable<string> WrapText(Func<string, float> stringWidth, string text, float width)
        {
            // Each line break in a note starts a new line of output. Trimming '\r' handles Windows
            // line endings, and an empty paragraph comes out as a blank line.
            foreach (var paragraph in text.Split('\n'))
            {
                var line = string.Empty;
                foreach (var word in paragraph.TrimEnd('\r').Split(' '))
                {
                    // Words are added greedily while the joined line still fits the width.
                    var candidate = line.Length == 0 ? word : line + " " + word;
                    if (stringWidth(candidate) <= width)
                    {
                        line = candidate;
                        continue;
                    }

                    // A word that does not fit pushes out the current line, unless the line is
                    // still empty.
                    if (line.Length > 0)
                    {
                        yield return line;
                    }

                    line = word;
                    // A word alone that is too wide is cut into pieces. At a width of five
                    // characters, "abcdefghijk" yields "abcde" and "fghij" and keeps "k" as the
                    // start of the next line. A single character wider than the line stays on its
                    // own, so the loop always ends.
                    while (line.Length > 1 && stringWidth(line) > width)
                    {
                        var fit = 1;
                        // fit starts at 1, so every piece holds at least one character and the
                        // remainder always shrinks.
                        while (fit < line.Length && stringWidth(line.Substring(0, fit + 1)) <= width)
                        {
                            fit++;
                        }
                        yield return line.Substring(0, fit);
                        line = line.Substring(fit);
                    }
                }
                // The last, partly filled line of each paragraph is yielded here, even if it is
                // empty.
                yield return line;
            }
        }
    }
}
