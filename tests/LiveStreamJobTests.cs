/*
 * Tests the live stream, its network check and the deck's pages through the running app. Each test
 * makes a new deck on the Connect tab, which selects it and opens the stream on it, and then taps
 * through the stream, My decks, the gallery, the viewer and the editor. Do pairs each tap with the
 * condition that shows it took effect. Stored snapshot rows and the files in the deck's folder
 * under files/<deck id> are checked against the screens. An environment variable sets the current
 * Wi-Fi name, ExternalApps.QueueResult answers picture picks, and queued dialog answers reply to
 * prompts and confirms.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Acr.UserDialogs;
using Android.Support.V4.View;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.Services.Interfaces;
using Fentenex.Quavodor.Core.ViewModels;
using Fentenex.Quavodor.Droid;
using MvvmCross.Platforms.Android;
using SkiaSharp;
using Xunit;

namespace Quavodor.Tests
{
	/// <summary>
	/// The live stream and its Wi-Fi check, snapshots, blank and imported pages, the gallery and the
	/// viewer, renaming, reordering and deleting pages, the help overlay.
	/// </summary>
	[Collection("App")]
	public class LiveStreamJobTests
	{
		readonly AppFixture app;

		public LiveStreamJobTests(AppFixture app) => this.app = app;

		/// <summary>
		/// Null when the top activity is not the main view.
		/// </summary>
		DroidMainView Main => app.Resolve<IMvxAndroidCurrentTopActivity>().Activity as DroidMainView;

		/// <summary>
		/// The page shown by the pager inside the main content fragment, compared with the
		/// TabPageEnum values.
		/// </summary>
		int Tab => Main.SupportFragmentManager.FindFragmentById(Resource.Id.mainContent).View.FindViewById<ViewPager>(Resource.Id.view_pager).CurrentItem;

		List<Snapshot> Rows(Deck deck) => app.Run(async () => (await app.Resolve<ISnapshotRepository>().GetByDeckIdAsync(deck.Id)).ToList());

		/// <summary>
		/// Sorted by the same default comparer as the expected lists, so both sides compare in the
		/// same order.
		/// </summary>
		string[] Files(Deck deck) => Directory.GetFiles(Path.Combine(app.DataFolder, "files", deck.Id)).Select(Path.GetFileName).OrderBy(x => x).ToArray();

		// Runs the action as a tap and pumps until what it leads to is there.
		void Do(Action action, Func<bool> until)
		{
			app.Run(action);
			Assert.True(app.PumpUntil(until));
		}

		// A new deck made on the Connect tab, which selects it and opens the stream on it.
		Deck NewDeck()
		{
			var name = "Deck " + Guid.NewGuid().ToString("N");
			AndroidUserDialogs.Answers.Enqueue(DialogAnswer.Text(name));
			// The tap comes once the tab has loaded its list, as a user's does.
			var connect = app.Shown<ConnectViewModel>();
			// Waits for the list to load, then taps as a user would.
			Assert.True(app.PumpUntil(() => !connect.IsLoading));
			// The created deck is read back from the global selection once its name is there.
			Do(() => connect.CreateDeckCommand.Execute(null), () => GlobalState.Instance.SelectedDeck?.Name == name);
			return GlobalState.Instance.SelectedDeck;
		}

		LiveStreamViewModel Stream(Deck deck)
		{
			// Ready only when the stream can take snapshots, shows this deck and has loaded its
			// page list.
			Assert.True(app.PumpUntil(() => app.Shown<LiveStreamViewModel>() is LiveStreamViewModel vm && vm.CanTakeSnapshot && vm.SelectedDeck?.Id == deck.Id && vm.SnapShots != null));
			return app.Shown<LiveStreamViewModel>();
		}

		// The deck's pages (and the add-page tile), opened from the My decks tab.
		DecksDetailsViewModel Details(Deck deck, int pages)
		{
			// The earlier details screen is noted, so an old one can't pass the wait; pages + 1
			// counts the add tile.
			var before = app.Shown<DecksDetailsViewModel>();
			Do(() => app.Shown<DecksListViewModel>().DeckSelectCommand.Execute(deck),
				() => app.Shown<DecksDetailsViewModel>() is DecksDetailsViewModel d && d != before && d.Snapshots?.Count == pages + 1);
			return app.Shown<DecksDetailsViewModel>();
		}

		void AddBlankPages(LiveStreamViewModel stream, int count)
		{
			for (int i = 0; i < count; i++)
			{
				var pages = stream.SnapShots.Count;
				// Each page waits for the count to grow by one before the next is added, so the
				// pages are stored in order.
				Do(() => stream.AddBlankSnapshotCommand.Execute(null), () => stream.SnapShots.Count == pages + 1);
			}
		}

		static (int, int) Size(string path)
		{
			using (var bitmap = SKBitmap.Decode(path))
				return (bitmap.Width, bitmap.Height);
		}

		[Fact]
		public void OnTheDeviceNetworkTheStreamPlaysAndALostNetworkAsksToGoBackToConnect()
		{
			// Names the device's network as the current Wi-Fi. The finally block clears it for the
			// later tests.
			Environment.SetEnvironmentVariable("QUAVODOR_WIFI_SSID", "Quavodor-Device");
			try
			{
				var deck = NewDeck();
				// Up to 8 seconds for the player to go full screen.
				Assert.True(app.PumpUntil(() => Main.State == EPlayerState.FullScreen, 8));
				var stream = Stream(deck);
				Assert.Equal(GStreamerStatus.Playing, app.Resolve<IGstreamerService>().Status);
				Assert.Equal(LiveStreamScreenStateEnum.Maximized, stream.LiveStreamScreenState);
				Assert.False(stream.ShowConnectionWarning);

				app.Run(() => stream.MinimizeCommand.Execute(null));
				// Minimising makes the player small with buttons at once, and the tabs then move
				// to My decks.
				Assert.Equal((EPlayerState.Small, LiveStreamScreenStateEnum.MinimizedWithButtons), (Main.State, stream.LiveStreamScreenState));
				Assert.True(app.PumpUntil(() => Tab == (int)TabPageEnum.MyDecks));
				// The next check leaves the minimised player as it is.
				app.PumpUntil(() => false, 6);
				// After six seconds the player is still small and the same stream is shown.
				Assert.Equal(EPlayerState.Small, Main.State);
				Assert.Same(stream, app.Shown<LiveStreamViewModel>());

				app.Run(() => stream.FullScreenCommand.Execute(null));
				Assert.Equal(EPlayerState.FullScreen, Main.State);
				app.Run(() => stream.ShowOrHideButtonOverlayCommand.Execute(null));
				Assert.Equal(LiveStreamScreenStateEnum.MaximizedWithButtons, stream.LiveStreamScreenState);

				// Answers the lost-connection confirm. The count taken here limits the search to
				// dialogs shown after it.
				AndroidUserDialogs.Answers.Enqueue(DialogAnswer.Ok);
				var shown = AndroidUserDialogs.Shown.Count;
				// Clearing the name loses the network: within 10 seconds the tabs return to
				// Connect and the player is hidden.
				Environment.SetEnvironmentVariable("QUAVODOR_WIFI_SSID", null);
				Assert.True(app.PumpUntil(() => Tab == (int)TabPageEnum.Connect, 10));
				Assert.Equal(EPlayerState.Hidden, Main.State);
				// The expected text comes from the app's translator, so the check doesn't depend
				// on the language.
				var lost = app.Shown<MainViewModel>().I18n.Translate("Connect-Lost-Connection");
				Assert.Contains(AndroidUserDialogs.Shown.Skip(shown), d => d.Kind == "Confirm" && d.Message == lost);
			}
			finally
			{
				Environment.SetEnvironmentVariable("QUAVODOR_WIFI_SSID", null);
			}
		}

		[Fact]
		public void ASnapshotLeavesImageThumbnailAndRowAndTakeAndEditOpensTheEditorOnIt()
		{
			var deck = NewDeck();
			var stream = Stream(deck);
			Do(() => stream.TakeSnapshotCommand.Execute(null), () => stream.SnapShots.Count == 1);
			Do(() => stream.TakeAndEditSnapshotCommand.Execute(null), () => app.Shown<EditSnapshotViewModel>()?.Snapshot != null);

			var rows = Rows(deck);
			Assert.Equal(new[] { 0, 1 }, rows.Select(x => x.Index));
			Assert.All(rows, x => Assert.Equal((1920f, 1080f), (x.Width, x.Height)));
			// Each taken snapshot leaves only an image and a thumbnail file.
			Assert.Equal(rows.SelectMany(x => new[] { x.Id + "-Image.jpg", x.Id + "-Thumbnail.jpg" }).OrderBy(x => x), Files(deck));
			Assert.Equal((1920, 1080), Size(rows[0].ImagePath));
			// A 320 by 180 thumbnail, one sixth of 1920 by 1080 on each side.
			Assert.Equal((320, 180), Size(rows[0].ThumbImagePath));
			Assert.Equal(rows[1].Id, app.Shown<EditSnapshotViewModel>().Snapshot.Id);
			// Closed, so later tests don't find the editor shown.
			Do(() => app.Shown<EditSnapshotViewModel>().CloseCommand.Execute(null), () => app.Shown<EditSnapshotViewModel>() == null);
		}

		[Fact]
		public void WithoutAPipelineNothingIsTakenAndNoEditorOpens()
		{
			var deck = NewDeck();
			var stream = Stream(deck);
			var player = app.Resolve<IGstreamerService>();
			// With the pipeline unloaded, the test expects no network callback registered; after
			// reloading, exactly one.
			app.Run(() => player.UnloadPipeline());
			var network = (Android.Net.ConnectivityManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.ConnectivityService);
			try
			{
				Assert.Empty(network.Callbacks);
				app.Run(() => stream.TakeSnapshotCommand.Execute(null));
				app.Run(() => stream.TakeAndEditSnapshotCommand.Execute(null));
				// Pumps a full second so that any late work would show.
				app.PumpUntil(() => false, 1);
				Assert.Empty(Rows(deck));
				Assert.Empty(Files(deck));
				Assert.Empty(stream.SnapShots);
				Assert.Null(app.Shown<EditSnapshotViewModel>());
			}
			finally
			{
				// Reloaded in finally so the later tests have a stream.
				app.Run(() => player.LoadPipeline());
			}
			Assert.Single(network.Callbacks);
		}

		[Fact]
		public void TheScreenIsKeptOnWhileTheStreamIsOpenOnly()
		{
			var stream = Stream(NewDeck());
			// The keep-screen-on flag is set while the stream is open and cleared once navigation
			// closes it.
			Assert.True(Main.Window.Attributes.Flags.HasFlag(Android.Views.WindowManagerFlags.KeepScreenOn));
			app.Run(() => app.Resolve<MvvmCross.Navigation.IMvxNavigationService>().Close(stream));
			Assert.Null(app.Shown<LiveStreamViewModel>());
			Assert.False(Main.Window.Attributes.Flags.HasFlag(Android.Views.WindowManagerFlags.KeepScreenOn));
		}

		[Fact]
		public void BlankPagesAndAnImportedPictureBecomeTheNextPages()
		{
			var deck = NewDeck();
			AddBlankPages(Stream(deck), 1);
			var details = Details(deck, 1);
			// Three items: two pages and the add tile.
			Do(() => details.AddBlankSnapshotCommand.Execute(null), () => details.Snapshots.Count == 3);
			var picture = Path.Combine(app.DataFolder, "picked.png");
			using (var bitmap = new SKBitmap(3000, 2000))
			using (var file = File.Create(picture))
				bitmap.Encode(file, SKEncodedImageFormat.Png, 100);
			// The next picture pick returns this 3000 by 2000 file.
			Android.App.ExternalApps.QueueResult(new Android.Content.Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(picture))));
			Do(() => details.ChoosePictureFromLibraryCommand.Execute(null), () => details.Snapshots.Count == 4);
			Do(() => details.AddBlankSnapshotCommand.Execute(null), () => details.Snapshots.Count == 5);

			var rows = Rows(deck);
			Assert.Equal(new[] { 0, 1, 2, 3 }, rows.Select(x => x.Index));
			// The imported page is stored as 1080 by 720, keeping the picture's 3:2 ratio
			// (3000/2000 = 1080/720 = 1.5).
			Assert.Equal(new[] { (1920f, 1080f), (1920f, 1080f), (1080f, 720f), (1920f, 1080f) }, rows.Select(x => (x.Width, x.Height)));
			Assert.Equal((1080, 720), Size(rows[2].ImagePath));
			Assert.Equal((320, 180), Size(rows[2].ThumbImagePath));
			var blanks = new[] { rows[0], rows[1], rows[3] }.Select(x => x.Id + "-WithoutAnnotation.jpg");
			// Blank pages have an extra WithoutAnnotation file; the imported picture has none.
			Assert.Equal(rows.SelectMany(x => new[] { x.Id + "-Image.jpg", x.Id + "-Thumbnail.jpg" }).Concat(blanks).OrderBy(x => x), Files(deck));
			// The details list shows the pages in stored row order.
			Assert.Equal(rows.Select(x => x.Id), details.Snapshots.Where(x => !(x is NewSnapshot)).Select(x => x.Id));
		}

		[Fact]
		public void AnImportedPicturesTransparentPartsAreStoredWhite()
		{
			var deck = NewDeck();
			var details = Details(deck, 0);
			var picture = Path.Combine(app.DataFolder, "half-transparent.png");
			using (var bitmap = new SKBitmap(200, 100))
			using (var file = File.Create(picture))
			{
				bitmap.Erase(SKColors.Transparent);
				// The left half, x 0 to 99, is opaque blue and the right half stays transparent.
				bitmap.Erase(SKColors.Blue, new SKRectI(0, 0, 100, 100));
				bitmap.Encode(file, SKEncodedImageFormat.Png, 100);
			}
			Android.App.ExternalApps.QueueResult(new Android.Content.Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(picture))));
			Do(() => details.ChoosePictureFromLibraryCommand.Execute(null), () => details.Snapshots.Count == 2);

			using var stored = SKBitmap.Decode(Assert.Single(Rows(deck)).ImagePath);
			var (left, right) = (stored.GetPixel(50, 50), stored.GetPixel(150, 50));
			Assert.True(left.Blue > 200 && left.Red < 50, $"left {left}");
			// The transparent half is stored as white.
			Assert.True(right.Red > 240 && right.Green > 240 && right.Blue > 240, $"right {right}");
		}

		[Fact]
		public void ACancelledPickAddsNoPage()
		{
			var deck = NewDeck();
			var details = Details(deck, 0);
			// No pick result is queued, so the pick is cancelled and only the add tile remains.
			app.Run(() => details.ChoosePictureFromLibraryCommand.Execute(null));
			app.PumpUntil(() => false, 1);
			Assert.Empty(Rows(deck));
			Assert.Empty(Files(deck));
			Assert.IsType<NewSnapshot>(Assert.Single(details.Snapshots));
		}

		[Fact]
		public void TheGalleryAndTheViewerShowTheDecksPages()
		{
			var deck = NewDeck();
			var stream = Stream(deck);
			for (int i = 1; i <= 3; i++)
				Do(() => stream.TakeSnapshotCommand.Execute(null), () => stream.SnapShots.Count == i);
			var rows = Rows(deck);
			Do(() => stream.ShowSnapshots.Execute(null), () => app.Shown<LiveStreamGalleryViewModel>()?.SnapShots?.Count == 3);
			var gallery = app.Shown<LiveStreamGalleryViewModel>();
			Assert.Equal(deck.Name, gallery.FolderName);
			// The gallery lists the newest page first, the reverse of the row order.
			Assert.Equal(rows.Select(x => x.Id).Reverse(), gallery.SnapShots.Select(x => x.Id));

			// The gallery's second item is the middle page, so the viewer opens on index 1 with
			// the pages in row order.
			Do(() => gallery.ShowSnapshotGalleryCommand.Execute(gallery.SnapShots[1]), () => app.Shown<SnapshotViewModel>()?.SelectedSnapshot?.Id == rows[1].Id);
			var viewer = app.Shown<SnapshotViewModel>();
			Assert.Equal(rows.Select(x => x.Id), viewer.Snapshots.Select(x => x.Id));
			Assert.Equal(1, viewer.VisibleSnapshotIndex);
			app.Run(() => viewer.PageChangedCommand.Execute(2));
			Assert.Equal(rows[2].Id, viewer.SelectedSnapshot.Id);
			// Hides the annotations, which are shown at first.
			app.Run(() => viewer.ShowHideCommand.Execute(null));
			Assert.False(viewer.ShowAllAnnotations);
			Do(() => viewer.CloseCommand.Execute(null), () => app.Shown<SnapshotViewModel>() == null);
			// The viewer is closed first, then the gallery under it.
			Do(() => gallery.CloseCommand.Execute(null), () => app.Shown<LiveStreamGalleryViewModel>() == null);
		}

		[Fact]
		public void SwipingTheViewerMovesTitleEditAndShareToThePageShown()
		{
			var deck = NewDeck();
			var stream = Stream(deck);
			AddBlankPages(stream, 2);
			var rows = Rows(deck);
			Do(() => stream.ShowSnapshots.Execute(null), () => app.Shown<LiveStreamGalleryViewModel>()?.SnapShots?.Count == 2);
			var gallery = app.Shown<LiveStreamGalleryViewModel>();
			Do(() => gallery.ShowSnapshotGalleryCommand.Execute(gallery.SnapShots.Single(x => x.Id == rows[0].Id)), () => app.Shown<SnapshotViewModel>()?.SelectedSnapshot?.Id == rows[0].Id);
			var viewer = app.Shown<SnapshotViewModel>();
			var view = Main.SupportFragmentManager.Fragments.OfType<SnapshotView>().Single().View;
			var pager = view.FindViewById<ZoomViewPager>(Resource.Id.snapshots_zoomviewpager);
			// The pages that the layout's MvxBind gives the pager on a device; the stand-in reads no MvxBind.
			app.Run(() => pager.ItemsSource = viewer.Snapshots);

			// Moving the pager as a swipe would moves the viewer's selected page and index with
			// it.
			app.Run(() => pager.CurrentItem = 1);
			Assert.Equal((rows[1].Id, 1), (viewer.SelectedSnapshot.Id, viewer.VisibleSnapshotIndex));
			// The edit button then opens the editor on the page now shown.
			Do(() => view.FindViewById<Android.Widget.ImageButton>(Resource.Id.btn_edit).PerformClick(), () => app.Shown<EditSnapshotViewModel>()?.Snapshot?.Id == rows[1].Id);
			Do(() => app.Shown<EditSnapshotViewModel>().CloseCommand.Execute(null), () => app.Shown<EditSnapshotViewModel>() == null);
			Do(() => viewer.CloseCommand.Execute(null), () => app.Shown<SnapshotViewModel>() == null);
			Do(() => gallery.CloseCommand.Execute(null), () => app.Shown<LiveStreamGalleryViewModel>() == null);
		}

		[Fact]
		public void PagesAreRenamedReorderedAndDeletedFromTheListAndTheEditor()
		{
			var deck = NewDeck();
			AddBlankPages(Stream(deck), 3);
			var ids = Rows(deck).Select(x => x.Id).ToArray();
			var details = Details(deck, 3);

			AndroidUserDialogs.Answers.Enqueue(DialogAnswer.Text("Renamed page"));
			Do(() => details.StartChangeSnapshotNameCommand.Execute(details.Snapshots[0]), () => details.Snapshots[0].Name == "Renamed page");
			Assert.Equal("Renamed page", Rows(deck)[0].Name);

			var order = new ObservableCollection<Snapshot>(details.Snapshots);
			// The copy ends with the add tile; Move(2, 0) puts the third page first, giving
			// ids[2], ids[0], ids[1] and the tile.
			order.Move(2, 0);
			Do(() => details.SaveSnapshotOrderCommand.Execute(order), () => Rows(deck).Select(x => x.Id).SequenceEqual(new[] { ids[2], ids[0], ids[1] }));

			app.Run(() => details.StartSnapshotMultiSelectionCommand.Execute(null));
			app.Run(() => details.SelectAllSnapshotCommand.Execute(null));
			// Select all counts only the three pages, not the tile.
			Assert.Equal(3, details.SnapshotMultiSelectionCount);
			details.Snapshots.Single(x => x.Id == ids[1]).IsSelected = false;
			// The count updates only when the command runs after the change.
			app.Run(() => details.UpdateSnapshotMultiSelectionCountCommand.Execute(null));
			Assert.Equal(2, details.SnapshotMultiSelectionCount);
			AndroidUserDialogs.Answers.Enqueue(DialogAnswer.Ok);
			// Confirms the delete; ids[2] and ids[0] go, leaving ids[1] and the tile.
			Do(() => details.DeleteSnapshotMultiSelectionCommand.Execute(null), () => details.Snapshots.Count(x => !(x is NewSnapshot)) == 1);
			Assert.Equal(new[] { ids[1], null }, details.Snapshots.Select(x => x is NewSnapshot ? null : x.Id));
			Assert.Equal(ids[1], Assert.Single(Rows(deck)).Id);
			// The blank page left keeps its three files.
			Assert.Equal(new[] { "-Image.jpg", "-Thumbnail.jpg", "-WithoutAnnotation.jpg" }.Select(x => ids[1] + x), Files(deck));

			Do(() => details.EditSnapshotCommand.Execute(details.Snapshots[0]), () => app.Shown<EditSnapshotViewModel>()?.Snapshot?.Id == ids[1]);
			// Deleting from the editor removes the last row and its files and closes the editor.
			Do(() => app.Shown<EditSnapshotViewModel>().DeleteSnapshotCommand.Execute(null), () => app.Shown<EditSnapshotViewModel>() == null);
			Assert.Empty(Rows(deck));
			Assert.Empty(Files(deck));
		}

		[Fact]
		public void ACancelledConfirmDeletesNothing()
		{
			var deck = NewDeck();
			AddBlankPages(Stream(deck), 1);
			var details = Details(deck, 1);
			app.Run(() => details.StartSnapshotMultiSelectionCommand.Execute(null));
			app.Run(() => details.SelectAllSnapshotCommand.Execute(null));
			// No answer is queued, so the confirm is declined.
			app.Run(() => details.DeleteSnapshotMultiSelectionCommand.Execute(null));
			app.PumpUntil(() => false, 1);
			Assert.Single(Rows(deck));
			// The image, the thumbnail and the WithoutAnnotation file of the one blank page
			// remain.
			Assert.Equal(3, Files(deck).Length);
			// Ends the selection so it doesn't carry over.
			app.Run(() => details.CancelSnapshotMultiSelectionCommand.Execute(null));
		}

		[Fact]
		public void TheHelpOverlayOpensOnTheFirstMaximiseUntilItIsNotToBeShownAgain()
		{
			var settings = app.Resolve<ISettingsService>();
			// Turned on, so the overlay may show whatever earlier tests stored.
			settings.ShouldShowLiveStreamOverlay = true;
			var deck = NewDeck();
			var stream = Stream(deck);
			// As on a new start.
			GlobalState.Instance.HasSeenOverLayAfterDisconnecting = false;
			Do(() => stream.MinimizeCommand.Execute(null), () => Main.State == EPlayerState.Small);
			// The next full-screen after minimising opens the overlay, showing the deck's name.
			Do(() => stream.FullScreenCommand.Execute(null), () => app.Shown<LiveStreamOverlayViewModel>() != null);
			var overlay = app.Shown<LiveStreamOverlayViewModel>();
			Assert.Equal(deck.Name, overlay.TxtSelectedFolderName);
			// Unticking show again stores false once the overlay closes.
			app.Run(() => overlay.ShowAgainCommand.Execute(false));
			Do(() => overlay.CloseCommand.Execute(null), () => app.Shown<LiveStreamOverlayViewModel>() == null);
			Assert.False(settings.ShouldShowLiveStreamOverlay);

			// Reset again, so only the stored setting can keep the overlay away.
			GlobalState.Instance.HasSeenOverLayAfterDisconnecting = false;
			Do(() => stream.MinimizeCommand.Execute(null), () => Main.State == EPlayerState.Small);
			Do(() => stream.FullScreenCommand.Execute(null), () => Main.State == EPlayerState.FullScreen);
			// Pumps a second so that a late overlay would be there.
			app.PumpUntil(() => false, 1);
			Assert.Null(app.Shown<LiveStreamOverlayViewModel>());
		}
	}
}
