/*
 * Runs a debounced snapshot search over a chosen category and keeps the results, plus a count of
 * all-category hits for the category picker. Text from SearchCommand goes through OnSearch, which
 * stores it in LastSearchString and starts a 300 ms timer. Changing the category, appearing and
 * reloading all rerun the stored text. Search queries the repository for the selected category and
 * replaces Snapshots; for any other category it runs a second SearchAll query, so the first picker
 * entry can show the total. Phones list no All entry, so on phones picker indices and
 * SearchCategory values are offset by one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.Services.Interfaces;
using Fentenex.Quavodor.Core.Utils;
using Fentenex.Quavodor.Core.Utils.Extensions;
using Fentenex.Quavodor.Core.ViewModels.Base;

namespace Fentenex.Quavodor.Core
{
    public class GeneralSearchViewModel : BaseSnapshotListViewModel
    {
        private int _selectedCategoryIndex;
        /// <summary>
        /// Results of the SearchAll query for the current text; only its count is read, for the
        /// first picker entry off phone.
        /// </summary>
        private ObservableCollection<Snapshot> _allResults;
        /// <summary>
        /// Debounce timer, replaced on each timed search so that only the last text within the
        /// timeout is searched.
        /// </summary>
        private CoreTimer _delayedTextChangedTimer;

        /// <summary>
        /// Last non-null text passed to OnSearch; a null call reuses it, and while it is null no
        /// search runs.
        /// </summary>
        public string LastSearchString;

        private readonly TimeSpan _delayedTextChangedTimeout = TimeSpan.FromMilliseconds(300);
        private SearchCategory _selectedCategory;
        private MvxCommand<string> _searchCommand;
        private bool _isListView = true;

        public string TxtTitle => I18n.Translate("Search-Title");
        public string TxtSearchPlaceholder => I18n.Translate("Search-Search-Placeholder");
        public string TxtEmpty => I18n.Translate("Search-Empty");        
        
        /// <summary>
        /// Built anew on every read. Off phone, the first entry formats the all-category hit count
        /// into translated text, so 12 hits put the number 12 in that entry; Search raises a change
        /// for this property so the view rereads it.
        /// </summary>
        public List<string> SearchCategories
        {
            get
            {
                List<string> categories;
                if (Device.IsPhone)
                {
                    categories = new List<string>
                    {
                       I18n.Translate("Search-Comments"),
                       I18n.Translate("Search-Titles")
                    };
                }
                else
                {
                    categories = new List<string>
                    {
                        string.Format(I18n.Translate("Search-All"), _allResults?.Count ?? 0),
                        I18n.Translate("Search-Comments"),
                        I18n.Translate("Search-Titles")
                    };
                }
                return categories;
            }
        }

        public int SelectedCategoryIndex
        {
            get => _selectedCategoryIndex;
            set
            {
                if (_selectedCategoryIndex == value)
                {
                    return;
                }

                _selectedCategoryIndex = value;
                this.RaisePropertyChanged(() => SelectedCategoryValue);
                this.RaisePropertyChanged(() => SelectedCategoryIndex);

                // Phone lists start at comments and have no All entry, so phone index 0 maps to
                // enum value 1; elsewhere the index and the enum value match.
                if (Device.IsPhone)
                {
                    SelectedCategory = (SearchCategory)(value + 1);
                }
                else
                {
                    SelectedCategory = (SearchCategory)(value);
                }

                // On touch and Android devices a tag search is swapped for a title search.
                if (Device.IsTouch || Device.IsDroid)
                {
                    if (SelectedCategory == SearchCategory.SearchTags)
                    {
                        SelectedCategory = SearchCategory.SearchTitles;
                    }
                }

                // Reruns the stored text at once, without the debounce timer; nothing happens if
                // no text has been searched yet.
                OnSearch(null, false);
            }
        }

        public SearchCategory SelectedCategory
        {
            get => _selectedCategory;
            set
            {
                if (_selectedCategory == value)
                {
                    return;
                }

                _selectedCategory = value;
                this.RaisePropertyChanged(() => SelectedCategory);
            }
        }

        /// <summary>
        /// Relies on SelectedCategoryIndex being in range for the list built for this device.
        /// </summary>
        public string SelectedCategoryValue
        {
            get
            {
                return SearchCategories[SelectedCategoryIndex];
            }
        }

        /// <summary>
        /// Gets or sets view mode kind of presentation
        /// </summary>
        public bool IsListView
        {
            get => _isListView;
            set
            {
                if (_isListView == value)
                {
                    return;
                }

                _isListView = value;
                this.RaisePropertyChanged(() => IsListView);
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                this._searchCommand =
                    this._searchCommand ?? new MvxCommand<string>(this.OnSearch);
                return this._searchCommand;
            }
        }

        public GeneralSearchViewModel(ISnapshotRepository snapshotRepository, IShareService shareService,
            IPdfService pdfService, IFileService fileService, IExceptionService exceptionService, IMvxMessenger messenger)
            :base(snapshotRepository, shareService, pdfService, fileService, exceptionService, messenger)
        {
            // Sets the initial category directly; _selectedCategoryIndex keeps its default of 0.
            this.SelectedCategory = Device.IsPhone ? SearchCategory.SearchAnnotations : SearchCategory.SearchAll;
        }

        /// <inheritdoc />
        public override void DidAppear(bool didAppear)
        {
            base.DidAppear(didAppear);

            // Appearing reruns the stored search through the timer; disappearing clears any
            // multi-selection.
            if (didAppear)
            {
                OnSearch(null);
            }
            else
            {
                this.OnCancelSnapshotMultiSelection();
            }
        }

        /// <inheritdoc />
        public override async Task ReloadDataAsync()
        {
            await base.ReloadDataAsync();
            // After the base reload, the stored search runs again so the results reflect the
            // reloaded data.
            OnSearch(null);
        }

        private void OnSearch(string searchString)
        {
            OnSearch(searchString, true);
        }

        private void OnSearch(string searchString, bool withTimer)
        {
            //When we update the search category list the SearchCommand is also triggered so we want to restore the previously searched string
            if (searchString == null)
            {
                searchString = LastSearchString;
            }
            else
            {
                LastSearchString = searchString;
            }

            // Both the argument and LastSearchString are null only before any search text arrives,
            // and then there is nothing to search.
            if (searchString == null)
            {
                return;
            }

            if (withTimer)
            {
                // Cancelling the previous timer means rapid typing, such as three keystrokes 100
                // ms apart, yields a single search for the last text.
                _delayedTextChangedTimer?.Cancel();
                _delayedTextChangedTimer = new CoreTimer(
                    async s =>
                    {
                        // The callback stops its own timer, then searches with the text captured
                        // when the timer was created.
                        _delayedTextChangedTimer.Cancel();
                        await Search(searchString);
                    }, null, _delayedTextChangedTimeout.Milliseconds);
            }
            else
            {
                // Untimed searches are fire-and-forget; errors are handled inside Search.
                Search(searchString).Forget();
            }
        }

        private async Task Search(string searchString)
        {
            try
            {
                this.SetLoading(true);

                // The text is trimmed before it reaches the repository.
                var results = await _snapshotRepository.SearchSnapshots(SelectedCategory, searchString.Trim());
                this.Snapshots = new ObservableCollection<Snapshot>(results);

                // For SearchAll, the main results already are the totals; any other category needs
                // a second SearchAll query for the picker count.
                if (this.SelectedCategory == SearchCategory.SearchAll)
                {
                    _allResults = this.Snapshots;
                }
                else
                {
                    var allResults = await _snapshotRepository.SearchSnapshots(SearchCategory.SearchAll, searchString.Trim());
                    _allResults = new ObservableCollection<Snapshot>(allResults);
                }

                RaisePropertyChanged(() => SearchCategories);
            }
            catch (System.Exception e)
            {
                // Failures are only tracked, and Snapshots keeps whatever it held before the
                // failing step; the loading flag is cleared in finally.
                this.TrackException(e);
            }
            finally
            {
                this.SetLoading(false);
            }
        }
    }
}
