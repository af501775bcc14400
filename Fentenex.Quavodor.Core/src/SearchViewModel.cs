/*
 * Backs a deck picker. It loads the user's decks with snapshot counts and first snapshots, filters
 * them by a search string, and lets the user select a deck or create one through a prompt.
 * AllDecks holds the full list and Decks the shown, possibly filtered, list: FilterDeckList
 * derives Decks from AllDecks, and OnCreateDeck appends to both. Selecting a deck updates
 * GlobalState and publishes DeckSelectionChangedMessage. Deck add, update, rename and delete
 * messages trigger a full reload through GetOrReloadDecks, which subclasses may override.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Fentenex.Quavodor.Core.Messages;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.Utils.Extensions;
using Fentenex.Quavodor.Core.ViewModels.Base;

namespace Fentenex.Quavodor.Core
{
    public class SearchViewModel : BaseViewModel
    {
        protected readonly IMvxMessenger _messenger;
        protected readonly IDeckRepository _deckRepository;
        protected readonly ISettingsService _settings;
        private readonly ISnapshotRepository _snapshotRepository;
        /// <summary>
        /// Held for the life of the view model, because MvvmCross messenger subscriptions are weak
        /// by default and end when their token is collected.
        /// </summary>
        private readonly MvxSubscriptionToken[] _deckChangedTokens;
        
        private Deck _selectedDeck;
        private ObservableCollection<Deck> _decks;
        private IEnumerable<Deck> _allDecks;
        private string _deckSearchString;
        private bool _noDecks;
        private MvxCommand<Deck> _selectDeckCommand;

        /// <summary>
        /// Gets the select deck text.
        /// </summary>
        /// <value>The txt select deck.</value>
        public string TxtSelectDeck => I18n.Translate("Connect-SelectDeck");

        /// <summary>
        /// Gets the create deck text.
        /// </summary>
        /// <value>The txt create deck.</value>
        public string TxtCreateDeck => "+";

        /// <summary>
        /// Gets the search deck text.
        /// </summary>
        /// <value>The txt search deck.</value>
        public string TxtSearchDeck => I18n.Translate("Connect-SearchDeck");

        /// <summary>
        /// Gets or sets the decks.
        /// </summary>
        /// <value>The decks.</value>
        public ObservableCollection<Deck> Decks
        {
            get => _decks;
            set
            {
                if (Equals(this.Decks, value))
                {
                    return;
                }
                _decks = value;

                // SelectedDeckIndex and SelectedDeck are raised too, because the index is looked
                // up in the new list.
                this.RaisePropertyChanged(() => this.SelectedDeckIndex);
                this.RaisePropertyChanged(() => this.SelectedDeck);
                this.RaisePropertyChanged(() => this.Decks);
            }
        }

        /// <summary>
        /// The unfiltered deck list for the user; it is null until the first load or creation, and
        /// Decks is derived from it by filtering.
        /// </summary>
        public IEnumerable<Deck> AllDecks
        {
            get => _allDecks;
            protected set
            {
                if (Equals(this.AllDecks, value))
                {
                    return;
                }
                _allDecks = value;

                this.RaisePropertyChanged(() => this.AllDecks);
            }
        }

        /// <summary>
        /// Gets or sets the deck search string.
        /// </summary>
        /// <value>The deck search string.</value>
        public string DeckSearchString
        {
            get => _deckSearchString;
            set
            {
                // Ordinal comparison, so an unchanged string does not refilter.
                if (string.Equals(_deckSearchString, value, StringComparison.Ordinal))
                {
                    return;
                }
                _deckSearchString = value;
                // The filter starts before the change is announced.
                OnDeckSearchStringChanged();
                this.RaisePropertyChanged(() => this.DeckSearchString);
            }
        }

        /// <summary>
        /// Gets or sets the chosen deck.
        /// </summary>
        /// <value>The chosen deck.</value>
        public Deck SelectedDeck
        {
            get => _selectedDeck;
            set
            {
                if (Equals(_selectedDeck, value))
                {
                    return;
                }

                _selectedDeck = value;
                this.RaisePropertyChanged(() => this.SelectedDeckIndex);
                this.RaisePropertyChanged(() => this.SelectedDeck);
                
                // Published on every actual change, including a change to null. OnSelectDeck and
                // OnCreateDeck set GlobalState first, so listeners see it already updated.
                _messenger.Publish(new DeckSelectionChangedMessage(this, _selectedDeck));
            }
        }

        /// <summary>
        /// Gets the selected deck index.
        /// </summary>
        /// <value>The selected deck index.</value>
        public int SelectedDeckIndex => Decks?.IndexOf(SelectedDeck) ?? -1;

        /// <summary>
        /// No Decks
        /// </summary>
        public bool NoDecks
        {
            get => _noDecks;
            set
            {
                if (_noDecks == value)
                {
                    return;
                }

                _noDecks = value;
                this.RaisePropertyChanged(() => this.NoDecks);
            }
        }

        /// <summary>
        /// Selects the deck command.
        /// </summary>
        public ICommand SelectDeckCommand
        {
            get
            {
                this._selectDeckCommand =
                    this._selectDeckCommand ?? new MvxCommand<Deck>(this.OnSelectDeck);
                return this._selectDeckCommand;
            }
        }

        public SearchViewModel(
            IMvxMessenger messenger, 
            ISnapshotRepository snapshotRepository, 
            IDeckRepository deckRepository,
            ISettingsService settings)
        {
            _messenger = messenger;
            _deckRepository = deckRepository;
            _snapshotRepository = snapshotRepository;
            _settings = settings;
            // Every deck list follows decks that are added, changed, renamed or deleted elsewhere.
            _deckChangedTokens = new[]
            {
                messenger.SubscribeOnMainThread<DeckAddedMessage>(msg => GetOrReloadDecks().Forget()),
                messenger.SubscribeOnMainThread<DeckUpdatedMessage>(msg => GetOrReloadDecks().Forget()),
                messenger.SubscribeOnMainThread<DeckRenameMessage>(msg => GetOrReloadDecks().Forget()),
                messenger.SubscribeOnMainThread<DeckDeletedMessage>(msg => GetOrReloadDecks().Forget()),
            };
            // Changing the string from null calls OnDeckSearchStringChanged; if FilterDeckList
            // runs now it does nothing, because AllDecks is still null. Decks starts empty so
            // OnCreateDeck can insert into it before any load.
            this.DeckSearchString = string.Empty;
            this.Decks = new ObservableCollection<Deck>();
        }

        /// <summary>
        /// Filters the deck list.
        /// </summary>
        public void OnDeckSearchStringChanged()
        {
            // FilterDeckList is passed as a callback and reads DeckSearchString itself rather than
            // taking a result from the repository.
            _deckRepository.SearchDeck(this.DeckSearchString, FilterDeckList);
        }

        /// <summary>
        /// Fills the deck list.
        /// </summary>
        protected virtual async Task GetOrReloadDecks()
        {
            try
            {
                this.SetLoading(true);

                // Selection is taken from GlobalState before the list loads, without announcing it
                // again; Decks raises it and SelectedDeckIndex when it is set.
                _selectedDeck = GlobalState.Instance.SelectedDeck;
                // Decks are fetched for the current user id from settings.
                this.AllDecks = await _deckRepository.GetByUserIdAsync(_settings.UserId);
                this.Decks = new ObservableCollection<Deck>(AllDecks);
                // Runs two sequential queries per deck, so 10 decks mean 20 awaited repository
                // calls before the string reset and the NoDecks update.
                foreach (var deck in Decks)
                {
                    deck.Count = await _snapshotRepository.GetCountInDeckAsync(deck.Id);
                    deck.Snapshot = await _snapshotRepository.GetFirstInDeckAsync(deck.Id);
                }

                // Clearing the string refilters only if it was non-empty; when it is already empty
                // the setter returns early and the full list stays.
                this.DeckSearchString = string.Empty;
                // True only when the loaded list has zero decks.
                this.NoDecks = this.Decks?.Count() == 0;
            }
            finally
            {
                this.SetLoading(false);
            }
        }

        /// <summary>
        /// Opens the deck dialog.
        /// </summary>
        protected void OnCreateDeck(bool setAsGlobalDeck, Action onCompletion = null)
        {
            ButtonClick("CreateDeck");
            // This PopupShownMessage(true) is matched by PopupShownMessage(false) at the end of
            // OnAction, whatever the prompt result.
            _messenger.Publish(new PopupShownMessage(this, true));

            var createDeckConfig = new Acr.UserDialogs.PromptConfig
            {
                IsCancellable = true,
                CancelText = I18n.Translate("Cancel"),
                Title = I18n.Translate("Decks-Alert-NewFolder"),
                Placeholder = I18n.Translate("Create-Deck-Alert-Placeholder"),
                Message = I18n.Translate("Decks-Alert-Message"),
            };

            createDeckConfig.OnAction += async result =>
            {
                // Undoes the HidePlayerOnTouchPhone call made before the prompt, for every result.
                ShowPlayerOnTouchPhone();

                if (result.Ok)
                {
                    // An empty name shows an alert and creates nothing; whitespace-only names pass
                    // this check.
                    if (string.IsNullOrEmpty(result.Text))
                    {
                        ShowEmptyNameFolderInfo();
                    }
                    else
                    {
                        var newDeck = new Deck
                        {
                            Name = result.Text,
                            UserId = _settings.UserId,
                            DeckCreatedAt = DateTime.Now
                        };
                        try
                        {
                            await _deckRepository.InsertAsync(newDeck);
                            // Appended to the shown list and to AllDecks, so a later filter keeps it.
                            Decks.Insert(Decks.Count(), newDeck);
                            // The ?. operator leaves AllDecks null when no list has been loaded
                            // yet.
                            AllDecks = AllDecks?.Append(newDeck).ToList();
                            NoDecks = false;
                            // GlobalState is set before SelectedDeck, so the published selection
                            // message sees the new global deck.
                            if (setAsGlobalDeck)
                            {
                                GlobalState.Instance.SelectedDeck = newDeck;
                                this.SelectedDeck = newDeck;
                            }
                            // onCompletion runs only after a successful insert, before Decks is
                            // announced as changed.
                            onCompletion?.Invoke();
                            this.RaisePropertyChanged(() => Decks);
                        }
                        catch (System.Exception e)
                        {
                            // Insert failures are tracked and swallowed, so the popup-hidden
                            // message below is still sent.
                            this.TrackException(e);
                        }
                    }
                }
                _messenger.Publish(new PopupShownMessage(this, false));
            };
            
            // The player is hidden before the prompt shows; the deck is created in OnAction, not
            // here.
            HidePlayerOnTouchPhone();
            Acr.UserDialogs.UserDialogs.Instance.Prompt(createDeckConfig);
        }

        private async void ShowEmptyNameFolderInfo()
        {
            await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(I18n.Translate("DeckInfo-EmptyDeckName-Alert"), I18n.Translate("Error"), I18n.Translate("Ok"));
        }

        /// <summary>
        /// Called when [select deck].
        /// </summary>
        protected virtual void OnSelectDeck(Deck deckToSelect)
        {
            // GlobalState is set first, then the property, whose setter publishes
            // DeckSelectionChangedMessage.
            GlobalState.Instance.SelectedDeck = deckToSelect;
            this.SelectedDeck = deckToSelect;
        }

        /// <summary>
        /// Filters the deck list.
        /// </summary>
        protected async void FilterDeckList()
        {
            // Before the first load there is nothing to filter.
            if (this.AllDecks != null)
            {
                // Matches deck names against the current search string, ignoring case.
                var decks = this.AllDecks.Where(x => x.Name.ContainsIgnoreCase(this.DeckSearchString)).ToList();
                // Decks is shown before counts and first snapshots are fetched; the loop then
                // fills those in on the same deck objects.
                this.Decks = new ObservableCollection<Deck>(decks);
                foreach (var deck in decks)
                {
                    deck.Count = await _snapshotRepository.GetCountInDeckAsync(deck.Id);
                    deck.Snapshot = await _snapshotRepository.GetFirstInDeckAsync(deck.Id);
                }
                // NoDecks follows the filtered list, so a search with no matches also sets it.
                this.NoDecks = decks.Count == 0;
            }
        }
    }
}
