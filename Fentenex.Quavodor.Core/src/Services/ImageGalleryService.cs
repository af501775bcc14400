/*
 * Renders a snapshot's annotations as black text on 1920 by 1080 white pages and returns each page
 * as JPEG bytes. The public method loads the annotations sorted by number, wraps each into lines
 * of about FullLineMaxChar characters and draws them. CreateNewPageAndResetLineCountIfNeeded
 * encodes the current page and starts a new one once PageLineCount lines are used. The surface,
 * canvas, paint, page index and page list are instance fields shared by these calls, so an
 * instance builds one gallery at a time.
 */
namespace Fentenex.Quavodor.Core.Services
{
  using Utils.Extensions;
  using Model;
  using Repositories.Interface;
  using SkiaSharp;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading.Tasks;

  /// <summary>
  /// Image Gallery Service
  /// </summary>
  public class ImageGalleryService : IImageGalleryService
  {
    private readonly IAnnotationRepository _annotationRepository;

    private SKSurface _sksurface;

    private SKCanvas _skcanvas;

    private SKPaint _paint;

    private int _pageIndex;

    private Snapshot _snapshot;

    private List<byte[]> _pageImages;

    /// <summary>
    /// Left margin in pixels for the title and every text line.
    /// </summary>
    private const int BaseMargin = 20;

    /// <summary>
    /// Body lines per page. Lines start at y = 80, so the last one sits at 80 + 20 × 44 = 960,
    /// above the page number at 1040.
    /// </summary>
    private const int PageLineCount = 45;

    /// <summary>
    /// Character budget for a line; a single word longer than this is cut at this length.
    /// </summary>
    private const int FullLineMaxChar = 190;

    private const int LineHeight = 20;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="annotationRepository">Annotation repostory for datamanagement.</param>
    public ImageGalleryService(IAnnotationRepository annotationRepository)
    {
      this._annotationRepository = annotationRepository;
    }

    ///<inheritdoc />
    public async Task<List<byte[]>> CreateSnapshotGalleryImageWithRemarks(string deckId, Snapshot snapshot)
    {
      List<Annotation> annotations = (await this._annotationRepository.GetBySnapshotIdAsync(snapshot.Id)).OrderBy(x => x.Number).ToList();
      // Returns null, not an empty list, when the snapshot has no annotations.
      if (!annotations.Any())
      {
        return null;
      }

      // These fields carry over between calls on the same instance, so each call resets them
      // first.
      this._pageIndex = 0;
      this._pageImages = new List<byte[]>();
      this._snapshot = snapshot;
      this._paint = new SKPaint
      {
        Color = SKColors.Black,
        IsAntialias = true,
        TextSize = 20,
      };

      try
      {
        // Draws the first page with the title and page number 1.
        this.CreateNewPage();

        var lineCount = 0;
        foreach (var annotation in annotations)
        {
          var wordIndex = 0;
          var line = string.Empty;
          // The number becomes a prefix. Example: number 3 with content "a b" gives the words "3",
          // "-", "a", "b".
          string[] words = $"{annotation.Number} - {annotation.Content}".Split(' ');
          var linebreak = false;

          string textToDraw;
          // Each pass fills one line from words and leaves the rest in textToDraw; the loop
          // repeats until no text is left over.
          do
          {
            textToDraw = string.Empty;
            foreach (var word in words)
            {
              // A word longer than the budget at the start of a line is split. Its first 190
              // characters become the line and the remainder replaces it in words. Example: a
              // 250-character word leaves 60 characters for the next pass.
              if (line.Length == 0 && word.Length > FullLineMaxChar && !linebreak)
              {
                line = word.Substring(0, FullLineMaxChar);
                words[wordIndex] = word.Substring(FullLineMaxChar);
                textToDraw = string.Join(" ", words, wordIndex, words.Length - wordIndex);
                linebreak = true;
              }
              else if (line.Length + word.Length > FullLineMaxChar && !linebreak)
              {
                // The words from index wordIndex onward are carried to the next line when the
                // current word would overflow the line.
                textToDraw = string.Join(" ", words, wordIndex, words.Length - wordIndex);
                linebreak = true;
              }
              else if (!linebreak)
              {
                line += " " + word;
                wordIndex++;
              }
              else
              {
                // After a break, each remaining word only rebuilds the same leftover text; nothing
                // more is added to the line.
                textToDraw = string.Join(" ", words, wordIndex, words.Length - wordIndex);
              }
            }

            this._skcanvas.DrawText(line, BaseMargin, 80 + (LineHeight * lineCount), this._paint);
            if (textToDraw.Length > 0)
            {
              words = textToDraw.Split(' ');
              line = "";
              wordIndex = 0;
              lineCount++;
              linebreak = false;
              // Continuation lines count toward the page limit too, so a long annotation can run
              // onto the next page.
              lineCount = this.CreateNewPageAndResetLineCountIfNeeded(lineCount);
            }
          }
          while (textToDraw.Length > 0);

          // Moves past the last drawn line and leaves one blank line before the next annotation.
          lineCount += 2;
          lineCount = this.CreateNewPageAndResetLineCountIfNeeded(lineCount);
        }

        // The current page is always added here, even when the page check has just started it and
        // it holds only the title and page number.
        using var image = this._sksurface.Snapshot();
        using var data = image.Encode(SKEncodedImageFormat.Jpeg, 90);
        this._pageImages.Add(data.AsStream().ConvertToByteArray());
        return this._pageImages;
      }
      finally
      {
        // Runs on success and on failure. The returned list is the old one, and the field gets a
        // new empty list, so later calls don't change the list the caller holds.
        if (this._sksurface != null)
        {
          this._sksurface.Dispose();
          this._sksurface = null;
        }

        this._paint.Dispose();
        this._pageImages = new List<byte[]>();
      }
    }

    private int CreateNewPageAndResetLineCountIfNeeded(int lineCount)
    {
      if (lineCount >= PageLineCount)
      {
        using var image = this._sksurface.Snapshot();
        using var data = image.Encode(SKEncodedImageFormat.Jpeg, 90);
        this._pageImages.Add(data.AsStream().ConvertToByteArray());
        this.CreateNewPage();
        lineCount = 0;
      }

      return lineCount;
    }

    private void CreateNewPage()
    {
      // Numbering starts at 1 because the public method resets the index to 0 before the first
      // page.
      this._pageIndex = this._pageIndex + 1;
      var width = 1920;
      var height = 1080;
      var info = new SKImageInfo(
          width,
          height,
          SKImageInfo.PlatformColorType,
          SKAlphaType.Premul);
      // The old surface is disposed before it is replaced; its canvas goes with it.
      this._sksurface?.Dispose();
      this._sksurface = SKSurface.Create(info);
      this._skcanvas = this._sksurface.Canvas;
      // SKBlendMode.Src fills every pixel with opaque white and replaces what the new surface
      // held.
      this._skcanvas.DrawColor(SKColors.White, SKBlendMode.Src);

      // The title is the snapshot name at y = 36, above the first body line at y = 80.
      this._skcanvas.DrawText(this._snapshot.Name, BaseMargin, 36, this._paint);

      this.WritePageNr();
    }

    private void WritePageNr()
    {
      // x is 1890 minus the digit count. Example: page 12 is drawn from x = 1888 at y = 1040.
      var xCoords = 1920 - 30 - this._pageIndex.ToString().Length;
      var yCoords = 1080 - 40;
      this._skcanvas.DrawText(this._pageIndex.ToString(), xCoords, yCoords, this._paint);
    }
  }
}
