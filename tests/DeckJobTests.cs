/*
 * Drives the deck features through the one running app that all tests of the App collection share,
 * so every test makes decks with unique names and looks them up by id. Each tap goes through the
 * fixture's Run on the main loop, and PumpUntil then waits for the asynchronous work it started.
 * Dialog answers are queued on AndroidUserDialogs.Answers before the tap that asks, and selection
 * messages are caught through the messenger. Results are checked twice: on the view models shown
 * on screen, and in the rows read back through the repositories.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Acr.UserDialogs;
using Android.Support.V4.App;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Core.InfoItems;
using Fentenex.Quavodor.Core.Messages;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Relations.Model;
using Fentenex.Quavodor.Core.Repositories;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.Services.Interfaces;
using Fentenex.Quavodor.Core.ViewModels;
using Fentenex.Quavodor.Droid;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android;
using MvvmCross.Plugin.Messenger;
using Xunit;

namespace Quavodor.Tests
{
	/// <summary>
	/// The deck jobs: the Connect tab, creating, opening, renaming, describing and deleting decks.
	/// </summary>
	[Collection("App")]
	public class DeckJobTests
	{
		/// <summary>
		/// Shared with every other test of the collection, so decks, the selected deck and settings
		/// carry over from test to test.
		/// </summary>
		readonly AppFixture _app;

		public DeckJobTests(AppFixture app)
		{
			_app = app;
		}

		/// <summary>
		/// The N format gives 32 hex digits without hyphens, so decks from earlier tests never
		/// share a name, which the name searches and filters depend on.
		/// </summary>
		static string Unique(string name) => $"{name} {Guid.NewGuid():N}";

		IDeckRepository Decks => _app.Resolve<IDeckRepository>();

		/// <summary>
		/// Yields null once the row is gone, which the deletion tests poll for.
		/// </summary>
		Deck StoredDeck(string id) => _app.Run(() => Decks.GetByIdAsync(id));

		/// <summary>
		/// Reads UserId at each call, so it follows the temporary user that
		/// TheLastDeckOfTheUserIsNotDeleted sets.
		/// </summary>
		IEnumerable<Deck> UsersDecks() => _app.Run(() => Decks.GetByUserIdAsync(_app.Resolve<ISettingsService>().UserId));

		// A deck of the app's user, with blank pages made by the app's own service at these indexes.
		Deck NewDeck(string name, params int[] pageIndexes)
		{
			var deck = new Deck { Name = name, UserId = _app.Resolve<ISettingsService>().UserId, DeckCreatedAt = DateTime.Now };
			_app.Run(async () =>
			{
				// Pages are added after the deck row, in the order given. For example (1, 0) adds
				// index 1 and then index 0, which the Connect test later sees as a count of 2 with
				// a first page of index 0.
				await Decks.InsertAsync(deck);
				foreach (var index in pageIndexes)
					await _app.Resolve<ISnapshotHelperService>().AddBlankSnapshot(deck.Id, index);
			});
			return deck;
		}

		// The Connect tab as it shows when it appears again.
		ConnectViewModel Connect()
		{
			var connect = _app.Shown<ConnectViewModel>();
			// Appearing again makes the tab reload its list; IsLoading turning false marks the end
			// of that reload.
			_app.Run(() => connect.DidAppear(true));
			Assert.True(_app.PumpUntil(() => !connect.IsLoading));
			return connect;
		}

		// Selects the deck on the My decks tab, which opens its pages.
		DecksDetailsViewModel OpenDeck(Deck deck)
		{
			_app.Run(() => _app.Shown<DecksListViewModel>().DeckSelectCommand.Execute(deck));
			DecksDetailsViewModel details = null;
			// The details count as ready only when they show this deck and their list ends with
			// the add-page tile, so the loaded pages are in place.
			Assert.True(_app.PumpUntil(() => (details = _app.Shown<DecksDetailsViewModel>()) != null && details.Snapshots?.LastOrDefault() is NewSnapshot && details.SelectedDeck?.Id == deck.Id));
			return details;
		}

		DeckInfoViewModel ShowInfo(DecksDetailsViewModel details)
		{
			_app.Run(() => details.ShowDeckInfoCommand.Execute(details.SelectedDeck));
			DeckInfoViewModel info = null;
			// The three groups are the name, the presenters and the locations, which the tests
			// reach as Items[0], Items[1] and Items[2].
			Assert.True(_app.PumpUntil(() => (info = _app.Shown<DeckInfoViewModel>()) != null && info.Items?.Count == 3));
			return info;
		}

		/// <summary>
		/// Throws InvalidCastException if the item is not a text entry, which fails the test at
		/// once.
		/// </summary>
		static TextInputInfoItem Entry(object item) => (TextInputInfoItem)item;

		IEnumerable<string> StoredTags(Deck deck, TagType type)
		{
			// Sorted, so the assertions don't depend on the order in which the tags are stored.
			return _app.Run(() => _app.Resolve<ITagRepository>().GetAllTagsFromRelationIdAsync(deck.Id, type)).Select(x => x.Content).OrderBy(x => x);
		}

		void Save<T>(T screen, Action save) where T : class
		{
			_app.Run(save);
			// The screen closing is taken as the sign that its save has finished.
			Assert.True(_app.PumpUntil(() => _app.Shown<T>() != screen), "the screen did not close");
		}

		// The dialogs that the action shows.
		List<string> Dialogs(Action action)
		{
			// Counted first, so only the dialogs that this action shows are returned.
			var shown = AndroidUserDialogs.Shown.Count;
			_app.Run(action);
			// The condition is never true, so this pumps for one full second and lets late dialogs
			// appear; its false result is ignored.
			_app.PumpUntil(() => false, 1);
			// Answers left unused are dropped so that they can't answer a dialog of a later test.
			AndroidUserDialogs.Answers.Clear();
			return AndroidUserDialogs.Shown.Skip(shown).Select(x => x.ToString()).ToList();
		}

		// The decks whose selection the action announces.
		List<Deck> Selections(Action action)
		{
			var selections = new List<Deck>();
			// A strong reference keeps the lambda subscribed while the loop is pumped; disposing
			// the token ends the subscription before the list is returned.
			using (_app.Resolve<IMvxMessenger>().Subscribe<DeckSelectionChangedMessage>(m => selections.Add(m.DeckToSelect), MvxReference.Strong))
			{
				_app.Run(action);
				_app.PumpUntil(() => false, 1);
			}
			return selections;
		}

		[Fact]
		public void ConnectListsDecksWithCountsFiltersByNameAndSelectsOne()
		{
			var name = Unique("Connect");
			// Pages at index 1 and then 0, so the deck counts 2 pages and its first page has index
			// 0.
			var full = NewDeck(name + " full", 1, 0);
			var empty = NewDeck(name + " empty");
			// Loaded when the tab first appeared, at the start, after the default deck was made.
			Assert.NotEmpty(_app.Shown<ConnectViewModel>().AllDecks);
			var connect = Connect();
			Assert.Contains(connect.Decks, x => x.Id == full.Id && x.Count == 2);

			// With a name such as "Connect 1a2b…", ToUpper and Substring(8) drop "CONNECT " and
			// keep the upper-cased hex, to which " FULL" is added. The search is therefore
			// case-insensitive on part of the name, and it matches only the full deck.
			_app.Run(() => connect.DeckSearchString = name.ToUpper().Substring(8) + " FULL");
			// The page thumbnail loads after the list, so the test also waits for Snapshot.
			Assert.True(_app.PumpUntil(() => connect.Decks.Count == 1 && connect.Decks[0].Snapshot != null));
			var shown = connect.Decks.Single();
			// Count is compared as a long, hence 2L, because the tuples must have the same element
			// types to be equal.
			Assert.Equal((full.Id, 2L, 0), (shown.Id, shown.Count, shown.Snapshot.Index));

			var selections = Selections(() => connect.SelectDeckCommand.Execute(shown));
			Assert.Equal(full.Id, GlobalState.Instance.SelectedDeck.Id);
			Assert.Equal(full.Id, Assert.Single(selections).Id);

			// The repository's filter, run on the main loop, finds by tag or name only the user's decks.
			_app.Run(async () =>
			{
				// Same name as the user's full deck, but another user's, so the filter has to
				// leave it out.
				await Decks.InsertAsync(new Deck { Name = name + " full", UserId = Unique("Other"), DeckCreatedAt = DateTime.Now });
				// A tag holding the name on the full deck. The empty deck can match only by its
				// name, so both paths of the filter are checked.
				await _app.Resolve<ITagRepository>().InsertOrUpdateTagAsync(new Tag(full.Id, TagType.Tag, name));
			});
			var mine = UsersDecks().ToDictionary(x => x.Id);
			var found = _app.Run(() => Decks.FilterDecks(mine, name, _app.Resolve<ISettingsService>().UserId));
			// Exactly the user's two decks: the other user's deck with the same name is not found.
			Assert.Equal(new[] { full.Id, empty.Id }.OrderBy(x => x), found.Keys.OrderBy(x => x));
		}

		[Fact]
		public void TheConnectTabFollowsDecksMadeFilledAndDeletedElsewhere()
		{
			var name = Unique("Field Trip");
			_app.Run(() => _app.Resolve<IMvxNavigationService>().Navigate<CreateSearchDeckViewModel>());
			// Queued before the tap, so the name prompt takes it as the typed text.
			AndroidUserDialogs.Answers.Enqueue(DialogAnswer.Text(name));
			_app.Run(() => _app.Shown<CreateSearchDeckViewModel>().CreateDeckCommand.Execute(null));
			var connect = _app.Shown<ConnectViewModel>();
			// The same tab view model updates by itself, without appearing again.
			Assert.True(_app.PumpUntil(() => connect.Decks.Any(x => x.Name == name)));
			var deck = connect.Decks.Single(x => x.Name == name);

			var details = OpenDeck(deck);
			_app.Run(() => details.AddBlankSnapshotCommand.Execute(null));
			// A page added on the details screen raises the deck's count on the Connect tab.
			Assert.True(_app.PumpUntil(() => connect.Decks.Any(x => x.Id == deck.Id && x.Count == 1)));
			// Confirms the delete prompt.
			AndroidUserDialogs.Answers.Enqueue(DialogAnswer.Ok);
			_app.Run(() => details.DeleteFolderCommand.Execute(null));
			Assert.True(_app.PumpUntil(() => StoredDeck(deck.Id) == null && !connect.IsLoading));
			Assert.True(_app.PumpUntil(() => connect.Decks.All(x => x.Id != deck.Id)));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void CreatingADeckStoresItAndSelectsItOnce(bool onThePicker)
		{
			var name = Unique("Created");
			SearchViewModel screen = null;
			if (onThePicker)
				_app.Run(() => _app.Resolve<IMvxNavigationService>().Navigate<CreateSearchDeckViewModel>());
			// Both paths end on a screen that can search and create, so the same checks cover
			// them.
			screen = onThePicker ? _app.Shown<CreateSearchDeckViewModel>() : Connect();
			AndroidUserDialogs.Answers.Enqueue(DialogAnswer.Text(name));
			var selections = Selections(() => (onThePicker ? ((CreateSearchDeckViewModel)screen).CreateDeckCommand : ((ConnectViewModel)screen).CreateDeckCommand).Execute(null));

			// Exactly one stored deck of the user has the name, so the create ran once.
			var stored = Assert.Single(UsersDecks(), x => x.Name == name);
			Assert.Equal(stored.Id, GlobalState.Instance.SelectedDeck.Id);
			Assert.Equal(stored.Id, Assert.Single(selections).Id);
			if (onThePicker)
			{
				// Creating on the picker closes it.
				Assert.Null(_app.Shown<CreateSearchDeckViewModel>());
				return;
			}
			// A later search keeps the new deck.
			_app.Run(() => screen.DeckSearchString = name);
			Assert.True(_app.PumpUntil(() => screen.Decks.Count == 1 && screen.Decks[0].Id == stored.Id));
		}

		[Fact]
		public void MyDecksOpensTheDecksPagesInIndexOrderAndRenamesIt()
		{
			// Pages stored in the order 2, 0, 1, so the next check shows that the details sort
			// them by index.
			var deck = NewDeck(Unique("Pages"), 2, 0, 1);
			var list = _app.Shown<DecksListViewModel>();
			_app.Run(() => list.DidAppear(true));
			Assert.True(_app.PumpUntil(() => list.Decks.Any(x => x.Id == deck.Id)));
			var details = OpenDeck(list.Decks.Single(x => x.Id == deck.Id));

			Assert.Equal(new[] { 0, 1, 2 }, details.Snapshots.Where(x => !(x is NewSnapshot)).Select(x => x.Index));

			var name = Unique("Renamed");
			AndroidUserDialogs.Answers.Enqueue(DialogAnswer.Text(name));
			_app.Run(() => details.RenameFolderCommand.Execute(null));
			// The rename is stored asynchronously, so the stored row is polled.
			Assert.True(_app.PumpUntil(() => StoredDeck(deck.Id).Name == name));
			Assert.Equal(name, details.DeckName);
		}

		[Fact]
		public void DeckInfoRenamesTheDeckAndStoresItsPresentersAndLocations()
		{
			var deck = NewDeck(Unique("Info"));
			var details = OpenDeck(deck);
			var info = ShowInfo(details);
			var name = Unique("Described");
			// Setting Value does what typing in the name field would do.
			Entry(info.Items[0].Items[0]).Value = name;
			// One presenter entry and two location entries are added; the second location entry
			// stays empty, and the stored locations show that empty entries are not saved.
			_app.Run(() => { info.AddCommand.Execute(1); info.AddCommand.Execute(2); info.AddCommand.Execute(2); });
			Entry(info.Items[1].Items.Single()).Value = "Ada";
			Entry(info.Items[2].Items[0]).Value = "Hall";
			Save(info, () => info.SaveCommand.Execute(null));

			Assert.Equal(name, StoredDeck(deck.Id).Name);
			Assert.Equal(name, details.DeckName);
			Assert.Equal(new[] { "Ada" }, StoredTags(deck, TagType.Presenter));
			Assert.Equal(new[] { "Hall" }, StoredTags(deck, TagType.Location));

			// An edited entry is updated, a cleared one removed.
			info = ShowInfo(details);
			// Reopened, the screen lists the stored presenter as a single entry.
			Assert.Equal("Ada", Entry(info.Items[1].Items.Single()).Value);
			// The entry's field as its layout binds it ("TextWithCursor Value"); the stand-in reads no MvxBind.
			var field = new Android.Widget.EditText(Android.App.Application.Context);
			var target = _app.Resolve<IMvxTargetBindingFactoryRegistry>().CreateBinding(field, "TextWithCursor");
			using (new MvxFullBinding(target, new MvxBindingDescription { SourcePath = "Value" }) { DataContext = info.Items[1].Items.Single() })
			{
				Assert.Equal("Ada", field.Text);
				Entry(info.Items[1].Items.Single()).Value = "";
				Assert.Equal("", field.Text);
			}
			// Single, because the empty location entry is not listed again; Hall becomes Aula.
			Entry(info.Items[2].Items.Single()).Value = "Aula";
			Save(info, () => info.SaveCommand.Execute(null));
			// The cleared presenter entry removes the stored tag.
			Assert.Empty(StoredTags(deck, TagType.Presenter));
			Assert.Equal(new[] { "Aula" }, StoredTags(deck, TagType.Location));
		}

		[Theory]
		[InlineData(TagType.Presenter)]
		[InlineData(TagType.Location)]
		public void ThePhoneEditorAddsEditsAndRemovesEntries(TagType type)
		{
			var deck = NewDeck(Unique("Editor"));
			var details = OpenDeck(deck);
			EditDeckInfoViewModel Edit()
			{
				_app.Run(() => (type == TagType.Presenter ? details.EditPresenterCommand : details.EditLocationCommand).Execute(null));
				EditDeckInfoViewModel editor = null;
				// The editor is ready when its last item is the add tile.
				Assert.True(_app.PumpUntil(() => (editor = _app.Shown<EditDeckInfoViewModel>()) != null && editor.Items.LastOrDefault() is EditInfoAddItem));
				return editor;
			}
			void Prompt(EditDeckInfoViewModel editor, string answer, Action tap)
			{
				AndroidUserDialogs.Answers.Enqueue(DialogAnswer.Text(answer));
				_app.Run(tap);
				// Waits until an entry shows the answered text, so the prompt has been applied.
				Assert.True(_app.PumpUntil(() => editor.Items.OfType<TextInputInfoItem>().Any(x => x.Value == answer)));
			}

			var first = Edit();
			Prompt(first, "Ann", () => ((EditInfoAddItem)first.Items.Last()).CommandAdd.Execute());
			Prompt(first, "Ben", () => ((EditInfoAddItem)first.Items.Last()).CommandAdd.Execute());
			Save(first, () => first.SaveCommand.Execute(null));
			Assert.Equal(new[] { "Ann", "Ben" }, StoredTags(deck, type));

			var second = Edit();
			// The app is left and resumed: the entries are not listed again.
			var view = ((FragmentActivity)_app.Resolve<IMvxAndroidCurrentTopActivity>().Activity).SupportFragmentManager.Fragments.OfType<EditDeckInfoView>().Last();
			_app.Run(() => { view.OnPause(); view.OnResume(); });
			Assert.True(_app.PumpUntil(() => !second.IsLoading));
			// Ann, Ben and the add tile: the resume added no second copy of the entries.
			Assert.Equal(3, second.Items.Count);
			Prompt(second, "Anna", () => second.Items.OfType<TextInputInfoItem>().Single(x => x.Value == "Ann").CommandEditValue.Execute());
			_app.Run(() => second.Items.OfType<TextInputInfoItem>().Single(x => x.Value == "Ben").CommandRemove.Execute());
			Save(second, () => second.SaveCommand.Execute(null));
			// Ann was edited into Anna and Ben removed, and the stored tags match.
			Assert.Equal(new[] { "Anna" }, StoredTags(deck, type));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void DeletingADeckRemovesItsPagesNotesTagsFolderAndRowAndKeepsADeckSelected(bool fromInfo)
		{
			var deck = NewDeck(Unique("Doomed"), 0, 1);
			// The page ids, so that a note can be put on the first page.
			var pages = _app.Run(() => _app.Resolve<ISnapshotRepository>().GetByDeckIdAsync(deck.Id)).ToList();
			_app.Run(async () =>
			{
				await _app.Resolve<IAnnotationRepository>().InsertAsync(new Annotation { SnapshotId = pages[0].Id, Content = "note" });
				await _app.Resolve<ITagRepository>().InsertOrUpdateTagAsync(new Tag(deck.Id, TagType.Presenter, "Ada"));
			});
			// The deck's picture folder lies under files in the data folder and exists once pages
			// have been added.
			var folder = Path.Combine(_app.DataFolder, "files", deck.Id);
			Assert.True(Directory.Exists(folder));
			var details = OpenDeck(deck);
			var info = fromInfo ? ShowInfo(details) : null;

			AndroidUserDialogs.Answers.Enqueue(DialogAnswer.Ok);
			_app.Run(() => (fromInfo ? info.DeleteDeckCommand : details.DeleteFolderCommand).Execute(null));
			Assert.True(_app.PumpUntil(() => StoredDeck(deck.Id) == null));

			Assert.Empty(_app.Run(() => _app.Resolve<ISnapshotRepository>().GetByDeckIdAsync(deck.Id)));
			Assert.Empty(_app.Run(() => _app.Resolve<IAnnotationRepository>().GetBySnapshotIdAsync(pages[0].Id)));
			// No tag relation rows are left for the deck, covering the presenter tag added above.
			Assert.Empty(_app.Run(() => _app.Resolve<ITagRelationRepository>().GetAsync<TagRelation>(x => x.RelationID == deck.Id)));
			Assert.False(Directory.Exists(folder));
			// The row goes before another deck is selected, so the test waits for that too.
			Assert.True(_app.PumpUntil(() => GlobalState.Instance.SelectedDeck != null && GlobalState.Instance.SelectedDeck.Id != deck.Id));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void TheLastDeckOfTheUserIsNotDeleted(bool fromInfo)
		{
			var settings = _app.Resolve<ISettingsService>();
			var user = settings.UserId;
			// A fresh user, so the new deck is that user's only deck. The finally block puts the
			// real user back for the later tests.
			settings.UserId = Unique("Solo");
			try
			{
				var deck = NewDeck("Only deck");
				var details = OpenDeck(deck);
				var info = fromInfo ? ShowInfo(details) : null;
				AndroidUserDialogs.Answers.Enqueue(DialogAnswer.Ok);
				var dialogs = Dialogs(() => (fromInfo ? info.DeleteDeckCommand : details.DeleteFolderCommand).Execute(null));

				// The error alert is the only dialog recorded, and the deck row stays.
				Assert.Equal(new[] { "Alert: Error The last deck cannot be deleted." }, dialogs);
				Assert.NotNull(StoredDeck(deck.Id));
			}
			finally
			{
				settings.UserId = user;
			}
		}

		[Theory]
		[InlineData("create")]
		[InlineData("rename")]
		[InlineData("info")]
		public void AnEmptyDeckNameShowsTheAlertAndChangesNothing(string where)
		{
			var deck = NewDeck(Unique("Kept"));
			// Counted before, so the test can show that no deck was added.
			var decks = UsersDecks().Count();
			List<string> dialogs;
			if (where == "create")
			{
				var connect = Connect();
				AndroidUserDialogs.Answers.Enqueue(DialogAnswer.Text(""));
				dialogs = Dialogs(() => connect.CreateDeckCommand.Execute(null));
			}
			else if (where == "rename")
			{
				var details = OpenDeck(deck);
				AndroidUserDialogs.Answers.Enqueue(DialogAnswer.Text(""));
				dialogs = Dialogs(() => details.RenameFolderCommand.Execute(null));
			}
			else
			{
				var info = ShowInfo(OpenDeck(deck));
				Entry(info.Items[0].Items[0]).Value = "";
				dialogs = Dialogs(() => info.SaveCommand.Execute(null));
			}

			// Last, because the name prompt can come before the alert.
			Assert.Equal("Alert: Error Please enter a name for the deck.", dialogs.Last());
			Assert.Equal(decks, UsersDecks().Count());
			Assert.Equal(deck.Name, StoredDeck(deck.Id).Name);
		}
	}
}
