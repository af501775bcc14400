/*
 * Drives the app's page editor end to end through the shared AppFixture. Each test makes a deck
 * with a blank page, opens the editor by navigation and feeds touch events straight into its
 * canvas. It then runs the view model's commands through app.Run and checks the page row, the note
 * repository and the saved JPEG files. Points are given in the canvas's laid-out units, and Pixel
 * scales them to each image's size. Work that finishes later is waited for with PumpUntil, and
 * confirm dialogs are answered by queuing a DialogAnswer before the command that asks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Android.Support.V4.App;
using Android.Views;
using Fentenex.Quavodor.Core.Graphics.Drawable;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Core.Services.Interfaces;
using Fentenex.Quavodor.Core.ViewModels;
using Fentenex.Quavodor.Core.ViewModels.EditSnapshot;
using Fentenex.Quavodor.Droid;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android;
using SkiaSharp;
using Xunit;

namespace Quavodor.Tests
{
	/// <summary>
	/// Annotating a page and its notes, in the editor the app opens, on a blank page the app made.
	/// The canvas is laid out at 960x540 as Android's layout pass would; the page is 1920x1080.
	/// </summary>
	[Collection("App")]
	public class AnnotateJobTests : IDisposable
	{
		/// <summary>
		/// White is the blank page, so a colour not near White means something was drawn there. Red
		/// is what the first test expects from a shape drawn after picking Colors[1].
		/// </summary>
		static readonly SKColor White = SKColors.White, Red = new SKColor(229, 57, 53);
		readonly AppFixture app;
		/// <summary>
		/// Every editor Open brings up, so Dispose can close any that a test leaves shown before
		/// the next test in the App collection runs.
		/// </summary>
		readonly List<EditSnapshotViewModel> opened = new List<EditSnapshotViewModel>();

		public AnnotateJobTests(AppFixture app) => this.app = app;

		public void Dispose()
		{
			foreach (var vm in opened.Where(IsShown))
				app.Run(() => app.Resolve<IMvxNavigationService>().Close(vm));
		}

		[Fact]
		public void DrawingWithEachToolIsSavedAndShownAgainOnReopening()
		{
			var page = NewPage();
			var (vm, canvas) = Open(page);
			app.Run(() => vm.ColorSelectedCommand.Execute(vm.Colors[1]));
			app.Run(() => vm.PenThicknessSelectedCommand.Execute(LineThickness.Thick));
			// No tool is chosen yet, so the editor's starting tool draws this stroke with the
			// picked colour and thickness.
			Drag(canvas, (100, 100), (300, 100));
			var shapes = new[] { vm.MarkerCommand, vm.RectangleCommand, vm.CircleCommand, vm.StarCommand, vm.HeartCommand };
			// Shape i spans x 180i+50 to 180i+150 and y 200 to 400, centred on (180i+100, 300).
			// For i = 1, the rectangle, that is x 230 to 330, centred on (280, 300), the point
			// later checked for Red.
			for (var i = 0; i < shapes.Length; i++)
			{
				app.Run(() => shapes[i].Execute(null));
				// Each shape dragged up and left from its press point.
				Drag(canvas, (180 * i + 150, 400), (180 * i + 100, 300), (180 * i + 50, 200));
			}
			// (200, 115) is off the pen's middle by less than half its thick width.
			var inside = new[] { (200f, 100f), (200f, 115f), (125f, 350f), (280f, 300f), (460f, 300f), (640f, 350f), (820f, 350f) };
			// The points are, in order: the pen's middle, a point beside it, and the marker's path
			// at y 350 (halfway from (150, 400) to (100, 300)). Then come the centres of the
			// rectangle and circle, and points 50 below the centres of the star and heart.
			Assert.All(inside, p => Assert.NotEqual(White, Pixel(canvas.Snapshot, p), Near));
			Assert.Equal(Red, Pixel(canvas.Snapshot, (280, 300)), Near);

			Tap(vm, vm.SaveCommand);

			var row = app.Run(() => app.Resolve<ISnapshotRepository>().GetByIdAsync(page.Id));
			Assert.True(row.HasScribles);
			Assert.False(row.HasNotes || row.HasTodos);
			// Scribbles show in all three images, WithoutAnnotation included; the note test shows
			// that pins are what that file leaves out.
			foreach (var file in new[] { "WithoutAnnotation", "Annotation", "Thumbnail" })
				Assert.All(inside, p => Assert.NotEqual(White, Pixel(File(page, file), p), Near));
			Assert.All(inside, p => Assert.Equal(White, Pixel(File(page, "Image"), p), Near));

			Tap(vm, vm.CloseCommand);
			(_, canvas) = Open(page);
			Assert.All(inside, p => Assert.NotEqual(White, Pixel(canvas.Snapshot, p), Near));
		}

		[Fact]
		public void UndoRedoShowHideAndCloseSaveWhatIsShown()
		{
			var page = NewPage();
			var (vm, canvas) = Open(page);
			Drag(canvas, (100, 100), (300, 100));
			Drag(canvas, (100, 300), (300, 300));
			// Undo takes away the later stroke at y 300; the one at y 100 stays.
			app.Run(() => vm.UndoCommand.Execute(null));
			Assert.Equal(White, Pixel(canvas.Snapshot, (200, 300)), Near);
			Assert.True(vm.UndoEnabled && vm.RedoEnabled);
			app.Run(() => vm.RedoCommand.Execute(null));
			Assert.NotEqual(White, Pixel(canvas.Snapshot, (200, 300)), Near);
			Assert.False(vm.RedoEnabled);

			app.Run(() => vm.ShowHideCommand.Execute(null));
			// Hiding and showing redraw later, so the canvas is polled, with 5 as PumpUntil's
			// limit.
			Assert.True(app.PumpUntil(() => Near.Equals(White, Pixel(canvas.Snapshot, (200, 100))), 5), "hidden");
			Assert.False(vm.ShowAllAnnotations);
			app.Run(() => vm.ShowHideCommand.Execute(null));
			Assert.True(app.PumpUntil(() => !Near.Equals(White, Pixel(canvas.Snapshot, (200, 100))), 5), "shown");
			Assert.True(vm.ShowAllAnnotations);

			// After this undo, Close saves with no separate Save and stores only the stroke at y
			// 100.
			app.Run(() => vm.UndoCommand.Execute(null));
			Tap(vm, vm.CloseCommand);

			Assert.False(IsShown(vm));
			Assert.NotEqual(White, Pixel(File(page, "Annotation"), (200, 100)), Near);
			Assert.Equal(White, Pixel(File(page, "Annotation"), (200, 300)), Near);
		}

		// A step undone before saving leaves no scribble or note behind; a new step drops the redo tail.
		[Fact]
		public void UndoneStepsAreNotSavedAndANewStepDropsTheRedoTail()
		{
			var page = NewPage();
			var (vm, canvas) = Open(page);
			Drag(canvas, (100, 100), (300, 100));
			// The stroke is saved before it is undone, so the final Save has to remove files that
			// are already on disk.
			Tap(vm, vm.SaveCommand);
			app.Run(() => vm.UndoCommand.Execute(null));
			app.Run(() => vm.AnnotationCommand.Execute(null));
			var note = AddNote(canvas, (800, 400), "note", DateTime.Today);
			app.Run(() => vm.UndoCommand.Execute(null));
			app.Run(() => vm.RectangleCommand.Execute(null));
			Drag(canvas, (500, 300), (600, 400));
			app.Run(() => vm.UndoCommand.Execute(null));
			// Three steps undone (stroke, note, rectangle) leave nothing to undo and something to
			// redo.
			Assert.True(vm.RedoEnabled);
			Assert.False(vm.UndoEnabled);
			app.Run(() => vm.PenCommand.Execute(null));
			Drag(canvas, (100, 300), (300, 300));
			// A new stroke after the undos clears the redo steps.
			Assert.False(vm.RedoEnabled);

			app.Run(() => vm.UndoCommand.Execute(null));
			Tap(vm, vm.SaveCommand);

			var row = app.Run(() => app.Resolve<ISnapshotRepository>().GetByIdAsync(page.Id));
			Assert.False(row.HasScribles || row.HasTodos);
			// The note was stored when its form saved; once undone, it is gone from the repository
			// after Save.
			Assert.Null(app.Run(() => app.Resolve<IAnnotationRepository>().GetByIdAsync(note)));
			Assert.False(System.IO.File.Exists(Path(page, "Annotation")) || System.IO.File.Exists(Path(page, "WithoutAnnotation")));
			// (550, 350) is the rectangle's centre; the other two points lie on the strokes.
			Assert.All(new[] { (200f, 100f), (550f, 350f), (200f, 300f) }, p => Assert.Equal(White, Pixel(File(page, "Thumbnail"), p), Near));
		}

		[Fact]
		public void NotesAreNumberedStoredMovedEditedAndDeleted()
		{
			var page = NewPage();
			var (vm, canvas) = Open(page);
			app.Run(() => vm.AnnotationCommand.Execute(null));
			var due = DateTime.Today.AddDays(3);
			var first = AddNote(canvas, (200, 200), "first", due);
			var second = AddNote(canvas, (600, 200), "second", null);
			var notes = app.Resolve<IAnnotationRepository>();
			Assert.Equal(new[] { 1, 2 }, new[] { first, second }.Select(id => app.Run(() => notes.GetByIdAsync(id)).Number));

			// Pressing on a stored pin and moving drags it. The stored X changes before any Save,
			// so the repository is polled.
			Drag(canvas, (200, 200), (300, 300), (400, 400));
			Assert.True(app.PumpUntil(() => app.Run(() => notes.GetByIdAsync(first)).X == 400), "moved");
			// The position is kept in canvas units, with the laid-out canvas size as its
			// reference.
			Assert.Equal(new[] { 400, 400, 960, 540 }, Place(app.Run(() => notes.GetByIdAsync(first))));

			// A tap on an existing pin opens that note's form instead of adding a note.
			var form = Form(() => Drag(canvas, (600, 200)));
			app.Run(() => form.Annotation.Content = "second, edited");
			app.Run(() => form.SaveAnnotationCommand.Execute(null));
			app.PumpUntil(() => app.Shown<EditAnnotationViewModel>() == null);
			Assert.Equal("second, edited", app.Run(() => notes.GetByIdAsync(second)).Content);
			form = Form(() => Drag(canvas, (600, 200)));
			AndroidUserDialogs.Answers.Enqueue(DialogAnswer.Ok);
			app.Run(() => form.DeleteCommand.Execute(null));
			app.PumpUntil(() => app.Run(() => notes.GetByIdAsync(second)) == null);

			Tap(vm, vm.SaveCommand);

			var stored = app.Run(() => notes.GetBySnapshotIdAsync(page.Id));
			Assert.Equal(first, Assert.Single(stored).Id);
			Assert.Equal(due, stored.Single().DueDate);
			Assert.Contains(app.Run(() => notes.GetAllUncheckedAnnotationWithADueDate()), x => x.Id == first);
			var row = app.Run(() => app.Resolve<ISnapshotRepository>().GetByIdAsync(page.Id));
			Assert.True(row.HasNotes && row.HasTodos);
			Assert.False(row.HasScribles);
			// Pins are checked 30 to the left of their point. The first note's pin, at (400, 400),
			// shows in Annotation but not in WithoutAnnotation, and the deleted second note's
			// place stays white.
			Assert.NotEqual(White, Pixel(File(page, "Annotation"), (370, 400)), Near);
			Assert.Equal(White, Pixel(File(page, "Annotation"), (570, 200)), Near);
			Assert.Equal(White, Pixel(File(page, "WithoutAnnotation"), (370, 400)), Near);

			// Numbers go on past 99, and a three-digit pin is drawn and saved.
			app.Run(() => notes.InsertAsync(new Annotation { Id = Guid.NewGuid().ToString(), SnapshotId = page.Id, Number = 99 }));
			// With notes 1 and 99 stored, the next note gets 100, not 3: numbering follows the
			// highest stored number, not the count.
			Assert.Equal(100, app.Run(() => notes.GetByIdAsync(AddNote(canvas, (800, 400), "hundredth", null))).Number);
			Tap(vm, vm.SaveCommand);
			// The three-digit pin is checked 15 above its tap point at (800, 400).
			Assert.NotEqual(White, Pixel(File(page, "Annotation"), (800, 385)), Near);
		}

		[Fact]
		public void ClearingAllRemarksAfterTheConfirmRemovesNotesFlagsAndTheAnnotatedImage()
		{
			var page = NewPage();
			var (vm, canvas) = Open(page);
			Drag(canvas, (100, 100), (300, 100));
			app.Run(() => vm.AnnotationCommand.Execute(null));
			AddNote(canvas, (600, 200), "note", DateTime.Today);
			Tap(vm, vm.SaveCommand);

			app.Run(() => vm.DeleteRemarksCommand.Execute(null));
			Assert.True(System.IO.File.Exists(Path(page, "Annotation")), "no confirm, nothing cleared");
			AndroidUserDialogs.Answers.Enqueue(DialogAnswer.Ok);
			app.Run(() => vm.DeleteRemarksCommand.Execute(null));
			// Clearing is done once the canvas holds no drawables and loading is over; only then
			// are the flags, notes and files read.
			app.PumpUntil(() => !vm.SkiaView.Drawables.Any() && !vm.IsLoading);

			var row = app.Run(() => app.Resolve<ISnapshotRepository>().GetByIdAsync(page.Id));
			Assert.False(row.HasScribles || row.HasNotes || row.HasTodos);
			Assert.Empty(app.Run(() => app.Resolve<IAnnotationRepository>().GetBySnapshotIdAsync(page.Id)));
			Assert.False(System.IO.File.Exists(Path(page, "Annotation")) || System.IO.File.Exists(Path(page, "WithoutAnnotation")));
			Assert.All(new[] { (200f, 100f), (600f, 200f) }, p => Assert.Equal(White, Pixel(File(page, "Thumbnail"), p), Near));
		}

		[Fact]
		public void CancellingANewNotesDialogDoesWhatItsCancelDoes()
		{
			var page = NewPage();
			var (vm, canvas) = Open(page);
			app.Run(() => vm.AnnotationCommand.Execute(null));
			Form(() => Drag(canvas, (400, 300)));
			var activity = (FragmentActivity)app.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
			// Back, or a tap outside the form.
			app.Run(() => activity.SupportFragmentManager.Fragments.OfType<EditAnnotationView>().Single().Dialog.Cancel());
			// Cancelling the dialog of a new note takes its pin off the canvas, so nothing is left
			// to save as a note.
			Assert.True(app.PumpUntil(() => app.Shown<EditAnnotationViewModel>() == null && !vm.SkiaView.Drawables.Any()), "the pin stays");
			Tap(vm, vm.SaveCommand);
			Assert.False(app.Run(() => app.Resolve<ISnapshotRepository>().GetByIdAsync(page.Id)).HasNotes);
		}

		// A stored note deleted on the canvas, brought back by undo, then deleted in its form:
		// its history goes with it, and drawing goes on.
		[Fact]
		public void ANoteDeletedInItsFormLeavesNoStepToUndoOrRedo()
		{
			var page = NewPage();
			var (vm, canvas) = Open(page);
			app.Run(() => vm.AnnotationCommand.Execute(null));
			var id = AddNote(canvas, (400, 300), "note", null);
			// The note was already stored by its form, so the reopened editor loads it as a stored
			// note.
			Tap(vm, vm.CloseCommand);
			(vm, canvas) = Open(page);
			app.Run(() => vm.AnnotationCommand.Execute(null));
			var form = Form(() => Drag(canvas, (400, 300)));
			app.Run(() => form.CancelCommand.Execute(null));
			AndroidUserDialogs.Answers.Enqueue(DialogAnswer.Ok);
			// Deleting on the canvas is an undoable step; the undo brings the pin back for its
			// form to delete.
			app.Run(() => vm.DeleteAnnotationCommand.Execute(null));
			app.PumpUntil(() => vm.UndoEnabled);
			app.Run(() => vm.UndoCommand.Execute(null));

			form = Form(() => Drag(canvas, (400, 300)));
			AndroidUserDialogs.Answers.Enqueue(DialogAnswer.Ok);
			app.Run(() => form.DeleteCommand.Execute(null));
			app.PumpUntil(() => !vm.SkiaView.Drawables.Any());
			// Deleting in the form takes the pin's steps with it, so neither undo nor redo is
			// left.
			Assert.False(vm.UndoEnabled || vm.RedoEnabled);
			app.Run(() => vm.PenCommand.Execute(null));
			Drag(canvas, (100, 100), (300, 100));
			Assert.True(vm.UndoEnabled);
			Assert.Null(app.Run(() => app.Resolve<IAnnotationRepository>().GetByIdAsync(id)));
		}

		/// <summary>
		/// A fresh deck name per call keeps each test's page apart from pages made by other tests.
		/// </summary>
		Snapshot NewPage()
		{
			var deck = new Deck { Name = "Annotate " + Guid.NewGuid(), UserId = app.Resolve<ISettingsService>().UserId };
			app.Run(() => app.Resolve<IDeckRepository>().InsertAsync(deck));
			return app.Run(() => app.Resolve<ISnapshotHelperService>().AddBlankSnapshot(deck.Id, 0));
		}

		// Opens the editor as the deck's page list does, and lays its canvas out.
		(EditSnapshotViewModel, NativeSkiaView) Open(Snapshot page)
		{
			app.Run(() => app.Resolve<IMvxNavigationService>().Navigate<EditSnapshotViewModel, EditSnapshotViewModelParameter>(new EditSnapshotViewModelParameter { SnapshotId = page.Id }));
			var activity = (FragmentActivity)app.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
			// Last picks the editor just opened when an earlier one is still in the fragment
			// manager.
			var view = activity.SupportFragmentManager.Fragments.OfType<EditSnapshotView>().Last();
			var canvas = view.View.FindViewById<NativeSkiaView>(Resource.Id.snapshotVw);
			// The size is set directly, with no measure pass; the touch points and Pixel's 960 and
			// 540 rely on it.
			canvas.Layout(0, 0, 960, 540);
			canvas.Invalidate();
			opened.Add(view.ViewModel);
			return (view.ViewModel, canvas);
		}

		// Runs a command that saves (or saves and closes) and waits until it is done.
		void Tap(EditSnapshotViewModel vm, System.Windows.Input.ICommand command)
		{
			app.Run(() => command.Execute(null));
			// Close counts as done only once the editor's fragment is gone; Save only needs
			// IsLoading to drop.
			Assert.True(app.PumpUntil(() => !vm.IsLoading && (command != vm.CloseCommand || !IsShown(vm))));
		}

		bool IsShown(EditSnapshotViewModel vm)
		{
			var activity = (FragmentActivity)app.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
			return activity.SupportFragmentManager.Fragments.OfType<EditSnapshotView>().Any(x => x.ViewModel == vm);
		}

		// A tap with the note tool opens the note form; the note is stored when the form saves.
		string AddNote(NativeSkiaView canvas, (float, float) at, string content, DateTime? due)
		{
			var form = Form(() => Drag(canvas, at));
			app.Run(() => form.Annotation.Content = content);
			app.Run(() => form.SaveDueDateCommand.Execute(due));
			app.Run(() => form.SaveAnnotationCommand.Execute(null));
			app.PumpUntil(() => app.Shown<EditAnnotationViewModel>() == null);
			return form.Annotation.Id;
		}

		EditAnnotationViewModel Form(Action tap)
		{
			tap();
			// The form counts as shown only once it holds an Annotation, so callers can read and
			// set it straight away.
			Assert.True(app.PumpUntil(() => app.Shown<EditAnnotationViewModel>()?.Annotation != null), "no note form");
			return app.Shown<EditAnnotationViewModel>();
		}

		// Down at the first point, moves through the others, up at the last.
		void Drag(NativeSkiaView canvas, params (float X, float Y)[] points)
		{
			app.Run(() =>
			{
				// The first point is the press and the rest are moves. A single point gives only
				// Down and Up, which is a tap.
				for (var i = 0; i < points.Length; i++)
				{
					var action = i == 0 ? MotionEventActions.Down : MotionEventActions.Move;
					canvas.OnTouchEvent(MotionEvent.Obtain(0, 0, action, points[i].X, points[i].Y, 0));
				}
				// Up repeats the last point, so the gesture ends where it last moved.
				canvas.OnTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, points[^1].X, points[^1].Y, 0));
			});
		}

		static int[] Place(Annotation note) => new[] { note.X, note.Y, note.ReferenceWidth, note.ReferenceHeight };

		/// <summary>
		/// For kind Thumbnail this gives files/&lt;deck id&gt;/&lt;page id&gt;-Thumbnail.jpg under
		/// the app's data folder.
		/// </summary>
		string Path(Snapshot page, string kind) => System.IO.Path.Combine(app.DataFolder, "files", page.DeckId, $"{page.Id}-{kind}.jpg");

		SKImage File(Snapshot page, string kind) => SKImage.FromEncodedData(Path(page, kind));

		// The colour at a point given in the canvas's units, whatever the image's size.
		static SKColor Pixel(SKImage image, (float X, float Y) at)
		{
			using var bitmap = SKBitmap.FromImage(image);
			// A canvas point is scaled to the image. For example, (280, 300) in the 1920x1080 page
			// image reads pixel (560, 600), and a smaller thumbnail scales down the same way.
			return bitmap.GetPixel((int)(at.X * image.Width / 960), (int)(at.Y * image.Height / 540));
		}

		// JPEG is lossy: colours within a small distance are the same.
		static readonly IEqualityComparer<SKColor> Near = new NearColour();

		class NearColour : IEqualityComparer<SKColor>
		{
			/// <summary>
			/// The channel differences are summed, and alpha is ignored. For example, (229, 57, 53)
			/// and (240, 60, 50) differ by 11+3+3 = 17, so they count as equal.
			/// </summary>
			public bool Equals(SKColor a, SKColor b) => Math.Abs(a.Red - b.Red) + Math.Abs(a.Green - b.Green) + Math.Abs(a.Blue - b.Blue) < 40;
			/// <summary>
			/// A tolerance is not transitive, so no hash but a constant agrees with Equals; with a
			/// constant hash, every comparison goes to Equals.
			/// </summary>
			public int GetHashCode(SKColor c) => 0;
		}
	}
}
