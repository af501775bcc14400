/*
 * Drives the running app through the shared App fixture to check tagging snapshots, searching them
 * by category, and working through to-dos. Each test makes its own decks and blank snapshots named
 * with a random word, so searches and lists can be narrowed to what that test made. Work that
 * touches the app goes through _app.Run. Waits poll with _app.PumpUntil until a view model is
 * shown or a condition holds, and a test fails if a wait ends false. Helpers open the editor and
 * the tag screens through navigation and commands, read stored rows back through the repositories,
 * and press Back on the current top activity.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Relations.Model;
using Fentenex.Quavodor.Core.Repositories;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.Services.Interfaces;
using Fentenex.Quavodor.Core.ViewModels;
using Fentenex.Quavodor.Droid;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android;
using Xunit;

namespace Quavodor.Tests
{
	/// <summary>Jobs 13-15: tag a snapshot, search snapshots, to-dos.</summary>
	[Collection("App")]
	public class TagSearchTodoJobTests
	{
		/// <summary>
		/// The shared fixture of the App collection; shown view models and stored rows carry over
		/// between the tests that use it.
		/// </summary>
		readonly AppFixture _app;
		// Unique per test, so each test finds only what it made.
		readonly string _word = Guid.NewGuid().ToString("N").Substring(0, 10);

		public TagSearchTodoJobTests(AppFixture app)
		{
			_app = app;
		}

		// A blank page in a new deck, named and flagged as the editor leaves it.
		Snapshot NewSnapshot(string name, bool hasTodos = false)
		{
			return _app.Run(async () =>
			{
				// The deck carries the settings service's UserId.
				var deck = new Deck { Name = "Deck " + _word, UserId = _app.Resolve<ISettingsService>().UserId };
				await _app.Resolve<IDeckRepository>().InsertAsync(deck);
				// The name and HasTodos flag are set after creation and saved with UpdateAsync, so
				// searches and the to-do tab see them.
				var snapshot = await _app.Resolve<ISnapshotHelperService>().AddBlankSnapshot(deck.Id, 0);
				snapshot.Name = name;
				snapshot.HasTodos = hasTodos;
				await _app.Resolve<ISnapshotRepository>().UpdateAsync(snapshot);
				return snapshot;
			});
		}

		/// <summary>
		/// Not wrapped in _app.Run, so callers run it inside Run or inside the editor's meanwhile.
		/// dueInDays counts from today: for example, 2 gives a due date two days after
		/// DateTime.Today, and null leaves no due date. Number is always 1.
		/// </summary>
		async Task<Annotation> NewNote(Snapshot snapshot, string content, int? dueInDays = null, bool isChecked = false)
		{
			var dueDate = dueInDays.HasValue ? DateTime.Today.AddDays(dueInDays.Value) : (DateTime?)null;
			var note = new Annotation { SnapshotId = snapshot.Id, Number = 1, Content = content, Checked = isChecked, DueDate = dueDate };
			await _app.Resolve<IAnnotationRepository>().UpdateOrInsertAsync(note);
			return note;
		}

		/// <summary>
		/// Reads the row back by Id, to see what the app stored rather than the test's own object.
		/// </summary>
		Snapshot Stored(Snapshot snapshot) => _app.Run(() => _app.Resolve<ISnapshotRepository>().GetByIdAsync(snapshot.Id));

		Annotation Stored(Annotation note) => _app.Run(() => _app.Resolve<IAnnotationRepository>().GetByIdAsync(note.Id));

		/// <summary>
		/// Pumps until a T is shown and, when ready is given, ready holds for it. It fails with the
		/// type's name if that never happens, and otherwise returns the shown view model.
		/// </summary>
		T WaitShown<T>(Func<T, bool> ready = null) where T : class
		{
			Assert.True(_app.PumpUntil(() => _app.Shown<T>() is T vm && (ready == null || ready(vm))), typeof(T).Name + " not shown");
			return _app.Shown<T>();
		}

		/// <summary>
		/// Back is pressed on whatever activity is on top, so it closes the topmost screen.
		/// </summary>
		void Back() => _app.Run(() => _app.Resolve<IMvxAndroidCurrentTopActivity>().Activity.OnBackPressed());

		// The snapshot opened in the editor; meanwhile runs there, then Back returns to the tabs.
		void AwayInTheEditor(Snapshot snapshot, Func<Task> meanwhile)
		{
			_app.Run(() => _app.Resolve<IMvxNavigationService>().Navigate<EditSnapshotViewModel, EditSnapshotViewModelParameter>(new EditSnapshotViewModelParameter { SnapshotId = snapshot.Id }));
			WaitShown<EditSnapshotViewModel>();
			_app.Run(meanwhile);
			Back();
			// Waits for the editor to close, so the next step starts back on the tabs.
			Assert.True(_app.PumpUntil(() => _app.Shown<EditSnapshotViewModel>() == null));
		}

		// From the search tab: the snapshot's tags, the add-tag screen, edit, save; the tags shown after.
		string[] EditTags(Snapshot snapshot, Action<AddTagViewModel> edit)
		{
			// Needs the search tab to be shown. The snapshot's tags screen opens, and its add-tag
			// screen opens once loading has ended.
			_app.Run(() => _app.Shown<GeneralSearchViewModel>().AddTagsCommand.Execute(snapshot));
			var tags = WaitShown<SnapshotTagsDetailViewModel>(vm => !vm.IsLoading);
			_app.Run(() => tags.AddTagsCommand.Execute(null));
			var add = WaitShown<AddTagViewModel>(vm => !vm.IsLoading);
			_app.Run(() => edit(add));
			_app.Run(() => add.SaveCommand.Execute(null));
			// After saving, the add-tag screen closes and the tags screen reloads; Assert.Same
			// checks that it is the same view model, not a new one.
			Assert.Same(tags, WaitShown<SnapshotTagsDetailViewModel>(vm => _app.Shown<AddTagViewModel>() == null && !vm.IsLoading));
			_app.Run(() => tags.CloseCommand.Execute(null));
			// The tag contents shown are returned sorted, so tests can compare them with ordered
			// arrays.
			return tags.Items.Select(t => t.Content).OrderBy(t => t).ToArray();
		}

		[Fact]
		public void TagsAreAddedNewOrExistingAndRemovedPerSnapshot()
		{
			var first = NewSnapshot("First " + _word);
			var second = NewSnapshot("Second " + _word);
			string alpha = "alpha " + _word, beta = "beta " + _word;

			// Spaces around the typed tag are expected to be trimmed, leaving alpha.
			Assert.Equal(new[] { alpha }, EditTags(first, add => add.AddTagCommand.Execute(" " + alpha + " ")));
			Assert.Equal(new[] { alpha, beta }, EditTags(second, add =>
			{
				// Typing the upper-case name should list the existing alpha tag. Picking the one
				// item that is not the add-new entry reuses that tag instead of making a second
				// one.
				add.TagTextChangedCommand.Execute("ALPHA " + _word);
				add.TagSelectedCommand.Execute(add.Items.Single(t => !t.IsAddTag));
				add.AddTagCommand.Execute(beta);
			}));
			// Removing alpha from first leaves first with no tags, while second keeps it.
			Assert.Empty(EditTags(first, add => add.TagRemovedCommand.Execute(alpha)));

			var stored = _app.Run(() => _app.Resolve<ITagRepository>().GetAllByTypeAsync(TagType.Tag));
			// Only one stored tag has alpha's content, though two snapshots were given it.
			Assert.Single(stored, t => t.Content == alpha);
			var relations = _app.Run(() => _app.Resolve<ITagRelationRepository>().GetAsync<TagRelation>(r => r.RelationID == second.Id || r.RelationID == first.Id));
			// second has two Tag relations, alpha and beta, and first has none after the removal.
			Assert.Equal(2, relations.Count(r => r.RelationID == second.Id && r.TagType == TagType.Tag));
			Assert.DoesNotContain(relations, r => r.RelationID == first.Id);
			var tagged = _app.Run(() => _app.Resolve<ISnapshotRepository>().SearchSnapshots(SearchCategory.SearchTags, alpha));
			Assert.Equal(second.Id, Assert.Single(tagged).Id);
		}

		[Fact]
		public void SearchFollowsTheCategoryButtonsAndSharesTheSelection()
		{
			// The word is upper-cased here while searches use it in lower case, so the title only
			// matches if case is ignored.
			var titled = NewSnapshot("Report " + _word.ToUpper());
			var noted = NewSnapshot("Minutes " + _word);
			// later has no matching text yet; a note added in the editor brings it into the
			// comment results.
			var later = NewSnapshot("Later");
			_app.Run(() => NewNote(noted, "Ask about " + _word));
			var search = _app.Shown<GeneralSearchViewModel>();
			// Runs action and waits until search.Snapshots is replaced by a new list, then returns
			// the result names sorted. If the same list object were kept, the wait would time out.
			string[] Results(Action action)
			{
				var shown = search.Snapshots;
				action();
				Assert.True(_app.PumpUntil(() => search.Snapshots != shown), "no new results");
				return search.Snapshots.Select(s => s.Name).OrderBy(n => n).ToArray();
			}

			// Comments (shown selected at the start, else tapped); the results follow notes made away from the tab.
			_app.Run(() => search.SelectedCategoryIndex = 0);
			Assert.Equal("Comments", search.SelectedCategoryValue);
			// The search text has spaces around the word; only noted's note contains it.
			Assert.Equal(new[] { noted.Name }, Results(() => _app.Run(() => search.SearchCommand.Execute(" " + _word + " "))));
			// Adding a note in the editor and coming back refreshes the comment results without a
			// new search command, which adds later.
			Assert.Equal(new[] { later.Name, noted.Name }, Results(() => AwayInTheEditor(later, () => NewNote(later, _word + " follow-up"))));
			// Index 1 reruns the same word against titles: titled matches through its upper-cased
			// name, and noted matches through its name.
			Assert.Equal(new[] { noted.Name, titled.Name }, Results(() => _app.Run(() => search.SelectedCategoryIndex = 1)));
			Assert.Equal("Titles", search.SelectedCategoryValue);

			// Only titled is marked, so the updated count is one.
			_app.Run(() =>
			{
				search.StartSnapshotMultiSelectionCommand.Execute(null);
				search.Snapshots.Single(s => s.Id == titled.Id).IsSelected = true;
				search.UpdateSnapshotMultiSelectionCountCommand.Execute(null);
			});
			Assert.Equal(1, search.SnapshotMultiSelectionCount);
			// The old export is deleted first, so the read below sees only the new file.
			var pdf = Path.Combine(_app.DataFolder, "files", "export.pdf");
			File.Delete(pdf);
			// The share counts as done once ExternalApps.Started grows past this count.
			var opened = ExternalApps.Started.Count;
			_app.Run(() =>
			{
				search.ShareSnapshotMultiSelectionWithoutRemarksAsPdfCommand.Execute(null);
				search.CancelSnapshotMultiSelectionCommand.Execute(null);
			});
			Assert.True(_app.PumpUntil(() => ExternalApps.Started.Count > opened));
			// One page object means one snapshot was exported. Latin1 maps every byte to one char,
			// so the regex can scan the binary file.
			Assert.Single(Regex.Matches(File.ReadAllText(pdf, Encoding.Latin1), @"/Type\s*/Page\b"));
		}

		[Fact]
		public void ASearchResultOpensTheSnapshotOfTheRowTapped()
		{
			var search = _app.Shown<GeneralSearchViewModel>();
			_app.Run(() => search.SelectedCategoryIndex = 0);
			var activity = (FragmentActivity)_app.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
			// The search fragment is a child of the activity's fragments, and Single fails if
			// there is none or more than one.
			var view = activity.SupportFragmentManager.Fragments.SelectMany(f => f.ChildFragmentManager.Fragments).OfType<GeneralSearchView>().Single();
			var results = view.View.FindViewById<RecyclerView>(Resource.Id.snapshotLeftList);
			// Paused and resumed (the app in the background and back), the list keeps its dividers.
			var decorations = results.ItemDecorationCount;
			_app.Run(() => { view.OnPause(); view.OnResume(); });
			Assert.Equal(decorations, results.ItemDecorationCount);
			// The search that the resume repeats ends before the next one.
			_app.PumpUntil(() => false, 1);
			// Two rounds with different snapshots check that the tap opens the row's own snapshot
			// and not an earlier one.
			foreach (var (name, word) in new[] { ("Revenue chart", "finance"), ("Roadmap", "road") })
			{
				var snapshot = NewSnapshot(name);
				_app.Run(() => NewNote(snapshot, word + _word));
				_app.Run(() => search.SearchCommand.Execute(word + _word));
				// The tap comes once the list shows the one result.
				Assert.True(_app.PumpUntil(() => search.Snapshots?.Count == 1 && search.Snapshots[0].Id == snapshot.Id && ((SearchAdapter)results.GetAdapter()).ItemsSource == search.Snapshots));
				// The click goes to the snapshotClickContent view of the first child, which holds
				// the only result.
				_app.Run(() => results.GetChildAt(0).FindViewById<Android.Views.View>(Resource.Id.snapshotClickContent).PerformClick());
				// Waits until the viewer has loaded a snapshot, then closes it, so the next round
				// starts on the search tab.
				var viewer = WaitShown<SnapshotViewModel>(vm => vm.SelectedSnapshot != null);
				Assert.Equal(snapshot.Id, viewer.SelectedSnapshot.Id);
				_app.Run(() => viewer.CloseCommand.Execute(null));
				Assert.True(_app.PumpUntil(() => _app.Shown<SnapshotViewModel>() == null));
			}
		}

		/// <summary>
		/// Each case searches one category for prefix plus the upper-cased word, then lists,
		/// sorted, the first words of this test's snapshots that were found. With the prefix "no ",
		/// none of them contains the text, so the result is empty.
		/// </summary>
		[Theory]
		[InlineData(SearchCategory.SearchAll, "", "both note tag title")]
		[InlineData(SearchCategory.SearchAnnotations, "", "both note")]
		[InlineData(SearchCategory.SearchTitles, "", "both title")]
		[InlineData(SearchCategory.SearchTags, "", "tag")]
		[InlineData(SearchCategory.SearchAll, "no ", "")]
		public void EachCategorySearchesItsOwnField(SearchCategory category, string prefix, string expected)
		{
			// title can match only by name, note only by its note, tag only by a tag holding the
			// word, and both by its name and its note.
			var title = NewSnapshot("title " + _word.ToUpper());
			var note = NewSnapshot("note");
			var tag = NewSnapshot("tag");
			var both = NewSnapshot("both " + _word);
			_app.Run(async () =>
			{
				await NewNote(note, "See " + _word);
				await NewNote(both, _word + " again");
				await _app.Resolve<ITagRepository>().InsertOrUpdateTagAsync(new Tag(tag.Id, TagType.Tag, "Tag" + _word));
			});

			var found = _app.Run(() => _app.Resolve<ISnapshotRepository>().SearchSnapshots(category, prefix + _word.ToUpper()));
			var mine = new[] { title, note, tag, both }.Where(s => found.Any(f => f.Id == s.Id)).Select(s => s.Name.Split(' ')[0]);
			Assert.Equal(expected, string.Join(" ", mine.OrderBy(n => n)));
			// No snapshot is returned twice, even though both matches on two fields.
			Assert.Equal(found.Count(), found.Select(f => f.Id).Distinct().Count());
		}

		[Fact]
		public void OpenToDosAreListedSoonestFirstAndTickedOff()
		{
			var snapshot = NewSnapshot("Todos " + _word, hasTodos: true);
			Annotation later = null, sooner = null;
			// Notes are added while the editor is open; on return, the to-do tab lists them.
			AwayInTheEditor(snapshot, async () =>
			{
				later = await NewNote(snapshot, "later", 5);
				sooner = await NewNote(snapshot, "sooner", 2);
				await NewNote(snapshot, "no date");
				await NewNote(snapshot, "done", 1, isChecked: true);
			});
			var todo = _app.Shown<TodoViewModel>();
			Annotation[] Mine() => todo.Items.Where(a => a.SnapshotId == snapshot.Id).ToArray();
			Assert.True(_app.PumpUntil(() => Mine().Length > 0));
			// Only open notes with a due date appear, soonest first: sooner (2 days) comes before
			// later (5 days), and the undated note and the checked note are left out.
			Assert.Equal(new[] { "sooner", "later" }, Mine().Select(a => a.Content));
			Assert.All(Mine(), a => Assert.Equal(snapshot.Name, a.Snapshot.Name));

			// Mine()[1] is later; the detail must show that note and its snapshot.
			_app.Run(() => todo.ShowTodoDetailCommand.Execute(Mine()[1]));
			var detail = WaitShown<TodoDetailViewModel>(vm => vm.Snapshot != null);
			Assert.Equal((later.Id, snapshot.Id), (detail.Annotation.Id, detail.Snapshot.Id));
			Back();

			// Ticked off with the rows' check buttons; no other test's to-do is due as late, so "later" is the last row.
			var activity = (FragmentActivity)_app.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
			var list = activity.SupportFragmentManager.Fragments.SelectMany(f => f.ChildFragmentManager.Fragments).OfType<TodoView>().Single().View.FindViewById<RecyclerView>(Resource.Id.recyclerView);
			Android.Views.View check = null;
			Snapshot updated = null;
			// The strong subscription keeps the handler alive for the whole using block; it
			// records the last snapshot sent in an update.
			using (_app.Resolve<IMvxMessenger>().Subscribe<SnapshotUpdatedMessage>(m => updated = m.Snapshot, MvxReference.Strong))
			{
				// Ticking sooner leaves later open, so HasTodos stays true. Ticking later closes
				// the last open to-do and clears HasTodos.
				foreach (var (note, stillHasTodos) in new[] { (sooner, true), (later, false) })
				{
					updated = null;
					var rows = list.ChildCount;
					check = list.GetChildAt(todo.Items.IndexOf(todo.Items.Single(a => a.Id == note.Id))).FindViewById<Android.Views.View>(Resource.Id.check_button);
					_app.Run(() => check.PerformClick());
					Assert.True(_app.PumpUntil(() => updated?.Id == snapshot.Id));
					// The note leaves the list, and the RecyclerView shows one row fewer.
					Assert.True(_app.PumpUntil(() => todo.Items.All(a => a.Id != note.Id) && list.ChildCount == rows - 1));
					Assert.True(Stored(note).Checked);
					Assert.Equal(stillHasTodos, Stored(snapshot).HasTodos);
				}
			}
			// A second tap on the row that left the list ticks nothing.
			var left = todo.Items.Count;
			_app.Run(() => check.PerformClick());
			Assert.Equal(left, todo.Items.Count);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void TheDetailResolvesItsToDoOnlyWhenConfirmed(bool confirmed)
		{
			// Due in one day, so the note counts as an open to-do.
			var snapshot = NewSnapshot("Detail " + _word, hasTodos: true);
			var note = _app.Run(() => NewNote(snapshot, "call back", 1));
			var todo = _app.Shown<TodoViewModel>();
			// DidAppear reloads the tab so that the new note gets listed.
			_app.Run(() => todo.DidAppear(true));
			Assert.True(_app.PumpUntil(() => todo.Items?.Any(a => a.Id == note.Id) == true));
			_app.Run(() => todo.ShowTodoDetailCommand.Execute(note));
			var detail = WaitShown<TodoDetailViewModel>(vm => vm.Snapshot != null);

			// The queued answer is given to the confirmation dialog; an empty queue afterwards
			// shows that the dialog was asked.
			AndroidUserDialogs.Answers.Enqueue(confirmed ? DialogAnswer.Ok : DialogAnswer.Cancel);
			_app.Run(() => detail.TodoDoneCommand.Execute(null));
			// When confirmed, the detail closes; when cancelled, it stays shown and Back closes
			// it.
			Assert.True(_app.PumpUntil(() => (_app.Shown<TodoDetailViewModel>() == null) == confirmed && AndroidUserDialogs.Answers.IsEmpty));
			if (!confirmed)
				Back();
			// Stored state follows the answer: the note is checked and HasTodos is cleared only
			// when confirmed, since this is the snapshot's only to-do.
			Assert.Equal(confirmed, Stored(note).Checked);
			Assert.Equal(!confirmed, Stored(snapshot).HasTodos);
			// The To-do tab drops a resolved to-do without appearing again.
			Assert.True(_app.PumpUntil(() => todo.Items.Any(a => a.Id == note.Id) != confirmed));
		}
	}
}
