/*
 * Checks PDF export, saving to the gallery and the choice of text language through the running
 * app. Each export test builds a new deck with two named blank pages, the first with a red drawing
 * and two notes, selects pages and runs a share command. The PDF, written to one fixed path, is
 * then read with the pdfinfo, pdftotext and pdftoppm tools; gallery pictures, found by the deck's
 * name, are decoded with SkiaSharp and their red or inked pixels are counted. The language test
 * builds its own translator for a set device locale and resets the locale and the stored language
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Acr.UserDialogs;
using Android.App;
using BelroNex.Plugin.Device.Droid;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.Services;
using Fentenex.Quavodor.Core.Services.Interfaces;
using Fentenex.Quavodor.Core.ViewModels;
using SkiaSharp;
using Xunit;

namespace Quavodor.Tests
{
	/// <summary>
	/// Jobs 16, 17 and 19: export as PDF, save to the gallery, texts in the device's language.
	/// </summary>
	[Collection("App")]
	public class ExportJobTests
	{
		// Notes in three scripts; the second has a word longer than a gallery line (190 characters).
		static readonly string[] Notes = { "Check 안녕하세요 and 你好 now", "Привет " + new string('x', 250) + " end" };

		/// <summary>
		/// Shared with the rest of the collection, so the export and gallery folders keep files
		/// from earlier tests.
		/// </summary>
		readonly AppFixture _app;

		public ExportJobTests(AppFixture app)
		{
			_app = app;
		}

		string Pictures => Path.Combine(_app.DataFolder, "sdcard", "Pictures", "Quavodor");

		/// <summary>
		/// Every PDF export writes here, so each test reads it right after its own share.
		/// </summary>
		string ExportPdf => Path.Combine(_app.DataFolder, "files", "export.pdf");

		/// <summary>
		/// A new deck opened from My decks with two blank pages named after the deck: the first
		/// annotated (a red drawing and the two notes), the second without remarks.
		/// </summary>
		DecksDetailsViewModel OpenDeckWithTwoPages(out string name)
		{
			// "Export " plus eight hex digits. Page names and gallery file names start with it, so
			// GetFiles with name + "*" finds only this test's pictures.
			var deck = new Deck { Name = name = "Export " + Guid.NewGuid().ToString("N").Substring(0, 8), UserId = _app.Resolve<ISettingsService>().UserId };
			_app.Run(() => _app.Resolve<IDeckRepository>().InsertAsync(deck));
			_app.Run(() => _app.Shown<DecksListViewModel>().DeckSelectCommand.Execute(deck));
			DecksDetailsViewModel details = null;
			Assert.True(_app.PumpUntil(() => (details = _app.Shown<DecksDetailsViewModel>())?.SelectedDeck?.Id == deck.Id && details.Snapshots != null));
			for (var i = 1; i <= 2; i++)
			{
				_app.Run(() => details.AddBlankSnapshotCommand.Execute(null));
				// Each add is awaited before the next, so the two pages keep their order.
				Assert.True(_app.PumpUntil(() => Pages(details).Count == i));
			}

			var pages = Pages(details);
			for (var i = 0; i < 2; i++)
			{
				pages[i].Name = $"{name} P{i + 1}";
				// Run finishes before i changes, so each lambda updates the page it was made for.
				_app.Run(() => _app.Resolve<ISnapshotRepository>().UpdateAsync(pages[i]));
			}
			using (var surface = SKSurface.Create(new SKImageInfo(1920, 1080)))
			{
				surface.Canvas.Clear(SKColors.White);
				// DrawRect takes x, y, width and height, so the red block is 1500 by 700 at (200,
				// 200). That is about half of the 1920 by 1080 picture, which the red share
				// thresholds later rely on.
				surface.Canvas.DrawRect(200, 200, 1500, 700, new SKPaint { Color = SKColors.Red });
				_app.Run(() => _app.Resolve<IFileService>().SaveSnapshotWithAnnotations(surface.Snapshot().Encode(SKEncodedImageFormat.Jpeg, 90), pages[0].Id, deck.Id));
			}
			for (var i = 0; i < Notes.Length; i++)
				_app.Run(() => _app.Resolve<IAnnotationRepository>().UpdateOrInsertAsync(new Annotation { SnapshotId = pages[0].Id, Number = i + 1, Content = Notes[i] }));
			return details;
		}

		/// <summary>
		/// Leaves out the add-page tile.
		/// </summary>
		static List<Snapshot> Pages(DecksDetailsViewModel details) => details.Snapshots.Where(x => !(x is NewSnapshot)).ToList();

		/// <summary>Runs a share command and pumps until it has shown something or started an app.</summary>
		void Share(System.Windows.Input.ICommand command)
		{
			int shown = AndroidUserDialogs.Shown.Count, started = ExternalApps.Started.Count;
			_app.Run(() => command.Execute(null));
			// The PDF export is expected to start an app, and the gallery save to show a dialog;
			// either ends the wait.
			Assert.True(_app.PumpUntil(() => AndroidUserDialogs.Shown.Count > shown || ExternalApps.Started.Count > started));
		}

		static string Run(string tool, string arguments)
		{
			using (var process = Process.Start(new ProcessStartInfo(tool, arguments) { RedirectStandardOutput = true, RedirectStandardError = true }))
			{
				// Standard output is read to the end before WaitForExit, so the process is not
				// blocked on a full output pipe.
				var output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output;
			}
		}

		/// <summary>
		/// "Pages:" is six characters long, so a line "Pages:   2" leaves "   2", which int.Parse
		/// accepts with its spaces. With no such line the result is 0.
		/// </summary>
		static int PageCount(string pdf) => int.Parse(Run("pdfinfo", $"\"{pdf}\"").Split('\n').Where(x => x.StartsWith("Pages:")).Select(x => x.Substring(6)).DefaultIfEmpty("0").First());

		/// <summary>The share of clearly red pixels in a picture.</summary>
		static double Red(SKBitmap bitmap) => bitmap.Pixels.Count(p => p.Red > 180 && p.Green < 90 && p.Blue < 90) / (double)bitmap.Pixels.Length;

		static double RedOnPage(string pdf, int page)
		{
			var png = pdf + page;
			// One page rendered at 30 dpi; with -singlefile the tool writes the name given plus
			// ".png".
			Run("pdftoppm", $"-f {page} -l {page} -r 30 -png -singlefile \"{pdf}\" \"{png}\"");
			return Red(SKBitmap.Decode(png + ".png"));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void SelectedPagesExportAsPdfWithOrWithoutRemarks(bool withRemarks)
		{
			var details = OpenDeckWithTwoPages(out var name);
			var started = ExternalApps.Started.Count;
			Pages(details).ForEach(x => x.IsSelected = true);
			Share(withRemarks ? details.ShareSnapshotMultiSelectionWithRemarksAsPdfCommand : details.ShareSnapshotMultiSelectionWithoutRemarksAsPdfCommand);

			// Exactly one app, the PDF viewer, opened on the exported file.
			var open = Assert.Single(ExternalApps.Started.Skip(started));
			Assert.Equal("application/pdf", open.Type);
			Assert.EndsWith(ExportPdf, open.Data.Path);
			Assert.Equal(2, PageCount(ExportPdf));
			var text = Run("pdftotext", $"\"{ExportPdf}\" -");
			Assert.Contains($"{name} P1", text);
			Assert.Contains($"{name} P2", text);
			Assert.Equal(withRemarks, text.Contains("1 - Check 안녕하세요 and 你好 now"));
			Assert.Equal(withRemarks, text.Contains("2 - Привет"));
			// Page 1 shows the red drawing only with remarks, and page 2 has no red pixel at all.
			Assert.Equal(withRemarks, RedOnPage(ExportPdf, 1) > 0.05);
			Assert.Equal(0, RedOnPage(ExportPdf, 2));
		}

		[Fact]
		public void TheViewerExportsItsCurrentPageAsPdf()
		{
			var details = OpenDeckWithTwoPages(out var name);
			_app.Run(() => details.SelectSnapshotCommand.Execute(Pages(details)[1]));
			SnapshotViewModel viewer = null;
			Assert.True(_app.PumpUntil(() => (viewer = _app.Shown<SnapshotViewModel>())?.Snapshots.Count == 2));
			// The viewer opened on page 2 and moved to page 1; the export takes only the page
			// shown, so the PDF has one page named P1.
			_app.Run(() => viewer.PageChangedCommand.Execute(0));
			Share(viewer.ShareSnapshotMultiSelectionWithRemarksAsPdfCommand);

			Assert.Equal(1, PageCount(ExportPdf));
			var text = Run("pdftotext", $"\"{ExportPdf}\" -");
			Assert.Contains($"{name} P1", text);
			Assert.Contains("안녕하세요", text);
			// Closed, so later tests don't find the viewer on top.
			_app.Run(() => viewer.CloseCommand.Execute(null));
		}

		[Fact]
		public void ALongJapaneseNoteIsWrappedWhollyOntoThePage()
		{
			const string note = "会議の議事録を来週の月曜日までに全員へ送付し、次回の議題について各部署の意見をまとめて必ず報告してください。";
			var details = OpenDeckWithTwoPages(out _);
			var page = Pages(details)[1];
			_app.Run(() => _app.Resolve<IAnnotationRepository>().UpdateOrInsertAsync(new Annotation { SnapshotId = page.Id, Number = 1, Content = note }));
			page.IsSelected = true;
			Share(details.ShareSnapshotMultiSelectionWithRemarksAsPdfCommand);

			var text = Run("pdftotext", $"\"{ExportPdf}\" -");
			// pdftotext breaks wrapped lines, so the lines are joined before the search; the note
			// is found only if all of it is printed in order.
			Assert.Contains(note, string.Concat(text.Split('\n')));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void SelectedPagesGoToTheGalleryWithOrWithoutRemarks(bool withRemarks)
		{
			var details = OpenDeckWithTwoPages(out var name);
			var pages = Pages(details);
			pages.ForEach(x => x.IsSelected = true);
			Share(withRemarks ? details.ShareSnapshotMultiSelectionWithRemarksAsImageCommand : details.ShareSnapshotMultiSelectionWithoutRemarksAsImageCommand);

			Assert.Equal("Saved to the gallery.", AndroidUserDialogs.Shown.Last().Message);
			var saved = Directory.GetFiles(Pictures, name + "*").Select(Path.GetFileName).OrderBy(x => x, StringComparer.Ordinal).ToList();
			// With remarks: the P1 picture, its notes page and P2. Without remarks: the two
			// pictures.
			Assert.Equal(withRemarks ? 3 : 2, saved.Count);
			Assert.All(saved, x => Assert.Matches(@" P\d(-Annotation-\d)?\d{8}-\d{4}-\d\d-\d{3}\.jpg$", x));
			var image = SKBitmap.Decode(Path.Combine(Pictures, saved.First(x => x.StartsWith(name + " P1") && !x.Contains("Annotation"))));
			Assert.Equal(withRemarks, Red(image) > 0.2);
			// Under ordinal order the " P2" name sorts after every " P1" name, so Last is page 2,
			// which has no red.
			Assert.Equal(0, Red(SKBitmap.Decode(Path.Combine(Pictures, saved.Last()))));
			if (!withRemarks)
				return;

			// The notes page: note 1 on one line, a blank line, note 2 over three lines (its long word cut).
			var notes = SKBitmap.Decode(Path.Combine(Pictures, saved.Single(x => x.Contains("-Annotation-0"))));
			var inked = Enumerable.Range(0, 6).Select(line => Enumerable.Range(80 + 20 * line - 14, 18).Any(y => Enumerable.Range(20, 1800).Any(x => notes.GetPixel(x, y).Red < 100))).ToArray();
			Assert.Equal(new[] { true, false, true, true, true, false }, inked);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void WithNoSelectionNothingIsExported(bool asPdf)
		{
			var details = OpenDeckWithTwoPages(out var name);
			Share(asPdf ? details.ShareSnapshotMultiSelectionWithRemarksAsPdfCommand : details.ShareSnapshotMultiSelectionWithRemarksAsImageCommand);

			if (asPdf)
				Assert.Equal(0, PageCount(ExportPdf));
			else
				Assert.False(Directory.Exists(Pictures) && Directory.GetFiles(Pictures, name + "*").Any());
		}

		[Theory]
		[InlineData(true, "The PDF could not be created.")]
		[InlineData(false, "The snapshots could not be saved to the gallery.")]
		public void AFailedWriteShowsTheErrorAlert(bool asPdf, string message)
		{
			var details = OpenDeckWithTwoPages(out _);
			Pages(details).ForEach(x => x.IsSelected = true);
			// A folder where the PDF goes, or a file where the gallery folder goes.
			var blocker = asPdf ? ExportPdf : Pictures;
			Directory.CreateDirectory(Path.GetDirectoryName(blocker));
			if (asPdf)
			{
				// File.Delete does nothing when the file is missing. The directory then takes the
				// PDF's path, so writing the file fails.
				File.Delete(blocker);
				Directory.CreateDirectory(blocker);
			}
			else
			{
				// Removes gallery pictures from earlier tests, so a file can take the folder's
				// name.
				if (Directory.Exists(blocker))
					Directory.Delete(blocker, true);
				File.WriteAllText(blocker, "");
			}
			try
			{
				Share(asPdf ? details.ShareSnapshotMultiSelectionWithoutRemarksAsPdfCommand : details.ShareSnapshotMultiSelectionWithoutRemarksAsImageCommand);
				var alert = AndroidUserDialogs.Shown.Last();
				Assert.Equal(("Alert", "Error", message), (alert.Kind, alert.Title, alert.Message));
			}
			finally
			{
				// Removes the blocker so later exports can write.
				if (asPdf)
					Directory.Delete(blocker);
				else
					File.Delete(blocker);
			}
		}

		[Theory]
		[InlineData("ja", null, ELanguage.Japanese)]
		[InlineData("ja", ELanguage.German, ELanguage.German)]
		[InlineData("iv", null, ELanguage.English)]
		[InlineData("fr-BE", null, ELanguage.French)]
		public void TextsComeInTheDeviceOrStoredLanguageWithEnglishWhereItHasNone(string device, ELanguage? stored, ELanguage expected)
		{
			// The shown tab still has the app's language from its start.
			Assert.Equal("Share as PDF with remarks", _app.Shown<ConnectViewModel>().TxtSharePdfWithRemarks);
			var settings = _app.Resolve<ISettingsService>();
			var configuration = Application.Context.Resources.Configuration;
			configuration.Locale = new Java.Util.Locale(device);
			try
			{
				// A translator of its own built for the device locale. "ja" gives Japanese, a
				// stored German overrides it, "iv" falls back to English, and "fr-BE" gives
				// French.
				var i18n = new I18nService(settings, new DroidDevice(Application.Context));
				if (stored.HasValue)
					i18n.Language = stored.Value;
				Assert.Equal(expected, i18n.Language);
				// English in every case, so a language without this text falls back to English.
				Assert.Equal("Share as PDF with remarks", i18n.Translate("Decks-Options-ShareWithRemarks"));
			}
			finally
			{
				// Clears the locale and the stored language code, which the stored case sets
				// through Language, so later tests get the defaults.
				configuration.Locale = null;
				settings.LanguageCode = null;
			}
		}
	}
}
