/*
 * Shows the pages (snapshots) of the deck held in GlobalState, and lets the user reorder them, add
 * blank pages or pictures, rename the deck, edit its presenter and location tags, and delete it.
 * SelectDeck is the central load path: it reads the deck's pages from the snapshot repository and
 * builds the bound collection. On Mac it puts an add-page placeholder tile (a NewSnapshot) first,
 * on other non-Windows devices last, and on Windows nowhere. The add paths, the save-order path
 * and the multi-selection overrides all rely on where that tile sits. Messenger subscriptions are
 * made when the screen appears and mostly dropped when it disappears. Loading state and deck
 * changes go out to other screens as messages rather than being held here.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using MvvmCross;
using MvvmCross.Navigation;
using System.Windows.Input;
using Acr.UserDialogs;
using BelroNex.Plugin.Device;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Fentenex.Quavodor.Core.Colors;
using Fentenex.Quavodor.Core.Messages;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.Services.Interfaces;
using Fentenex.Quavodor.Core.ViewModels.Base;
using Fentenex.Quavodor.Core.ViewPresentation;

namespace Fentenex.Quavodor.Core.ViewModels
{
    /// <summary>
    /// The deck's pages live in the base class's Snapshots collection, and the deck itself lives in
    /// GlobalState. This class keeps only the list/grid flag, the subscription tokens and the
    /// lazily built commands.
    /// </summary>
    public class DecksDetailsViewModel : BaseSnapshotListViewModel
    {
        #region Image and Folder Name Strings

        //Texts
        public string TxtMoveTo => I18n.Translate("MoveTo");

        /// <summary>
        /// Each text property calls I18n.Translate on every read, so a binding always gets the
        /// current translation and no copy is kept. These two texts also label the placeholder tile
        /// that SelectDeck and InsertNewSnapshotOptions build.
        /// </summary>
        public string TxtAddBlancoPage => I18n.Translate("Decks-AddBlancoPageButtonTitle");
        public string TxtAddFiles => I18n.Translate("Decks-AddFilesButtonTitle");
        public string TxtEmptyDeck => I18n.Translate("Decks-Empty");

        /// <summary>
        /// These texts belong to the deck options and rename prompt. OnRenameFolder uses the rename
        /// placeholder text as both the prompt's placeholder and its message.
        /// </summary>
        public string TxtFolderOptions => I18n.Translate("Decks-Options-Title");
        public string TxtRenameFolder => I18n.Translate("Decks-Options-Rename-Folder");
        public string TxtEditPresenter => I18n.Translate("Decks-Options-Edit-Presenter");
        public string TxtEditLocation => I18n.Translate("Decks-Options-Edit-Location");
        public string TxtDeleteFolder => I18n.Translate("Decks-Options-Delete");

        public string TxtRenameFolderPlaceholder => I18n.Translate("Decks-Options-Rename-Folder-Placeholder");
        /// <summary>
        /// OnEditPresenter and OnEditLocation pass these texts on to the tag editing screen; the
        /// two groups differ only in their keys.
        /// </summary>
        public string TxtEditPresenterTitle => I18n.Translate("AddTag-Presenter");
        public string TxtEditPresenterAddText => I18n.Translate("AddTag-Add-Presenter");
        public string TxtEditPresenterPopupTitle => I18n.Translate("AddTag-Edit-Presenter-Title");
        public string TxtEditPresenterPopupMessage => I18n.Translate("AddTag-Edit-Presenter-Placeholder");
        public string TxtEditPresenterEmptyAlertMessage => I18n.Translate("AddTag-EmptyPresentorName-Alert");

        public string TxtEditLocationTitle => I18n.Translate("AddTag-Location");
        public string TxtEditLocationAddText => I18n.Translate("AddTag-Add-Location");
        public string TxtEditLocationPopupTitle => I18n.Translate("AddTag-Edit-Location-Title");
        public string TxtEditLocationPopupMessage => I18n.Translate("AddTag-Edit-Location-Placeholder");
        public string TxtEditLocationEmptyAlertMessage => I18n.Translate("AddTag-EmptyLocationName-Alert");

        /// <summary>
        /// OnDeleteFolder uses these texts for its confirm dialog and for the alert shown when only
        /// one deck is left.
        /// </summary>
        public string TxtDeleteDeckTitle => I18n.Translate("Decks-Delete-Title");
        public string TxtCantDeleteSelectedDeckMessage => I18n.Translate("Decks-DeleteSelectedDeck-Message");
        public string TxtError => I18n.Translate("Error");
        public string TxtOk => I18n.Translate("Ok");
        public string TxtDelete => I18n.Translate("Delete");

        public string TxtSelectAll => I18n.Translate("Decks-Select-AllScreenshot");

        #endregion Image and Folder Name Strings

        #region Privates

        /// <summary>
        /// The list/grid flag starts as a list; only the IsListView setter changes it.
        /// </summary>
        private bool _isListView = true;
        private readonly IMvxMessenger _messenger;
        private readonly ISnapshotHelperService _snapshotHelperService;
        private readonly IDevice _device;
        private readonly IDeckRepository _deckRepository;
        private readonly ISettingsService _settings;
        /// <summary>
        /// Each token holds its messenger subscription open until it is disposed. DidAppear uses a
        /// null token to mean "not subscribed".
        /// </summary>
        private MvxSubscriptionToken _deckSelectionChangedToken;
        private MvxSubscriptionToken _deckRenameToken;
        private MvxSubscriptionToken _playerMinimizeToken;
        private MvxSubscriptionToken _deckDeletedToken;
        /// <summary>
        /// Every command field starts null and is filled the first time its property is read.
        /// </summary>
        private MvxCommand<ObservableCollection<Snapshot>> _saveSnapshotOrderCommand;
        private MvxCommand _addBlankSnapshotCommand;
        private MvxCommand<Snapshot> _editSnapshotCommand;
        private MvxCommand<PictureChooserConfig> _choosePictureFromLibraryCommand;
        private MvxCommand _renameFolderCommand;
        private MvxCommand _editPresenterCommand;
        private MvxCommand _editLocationCommand;
        private MvxCommand _deleteFolderCommand;
        private MvxCommand _cancelSnapshotsMultiSelectionCommand;
        private MvxCommand _startSnapshotsMultiSelectionCommand;
        private MvxCommand<Deck> _showDeckInfoCommand;

        #endregion Privates

        #region Properties

        /// <summary>
        /// The selected deck is held in the GlobalState singleton, not in this object, so setting
        /// it here changes the selection for every screen that reads GlobalState. The Equals check
        /// skips both the write and the notifications when the same deck is set again.
        /// </summary>
        public Deck SelectedDeck
        {
            get { return GlobalState.Instance.SelectedDeck; }
            set
            {
                if (Equals(SelectedDeck, value))
                    return;

                GlobalState.Instance.SelectedDeck = value;

                // These notifications make bindings re-read every value that depends on the deck.
                // The two command notifications return the same lazily built command instances.
                RaisePropertyChanged(() => DeckName);
                RaisePropertyChanged(() => RenameFolderCommand);
                RaisePropertyChanged(() => DisableButtons);
                RaisePropertyChanged(() => SaveSnapshotOrderCommand);
                RaisePropertyChanged(() => SelectedDeck);
            }
        }

        /// <summary>
        /// This is null when no deck is selected, and the rename prompt then shows empty text.
        /// OnRenameFolder returns before that happens, though.
        /// </summary>
        public string DeckName => SelectedDeck?.Name;

        public bool IsListView
        {
            get { return _isListView; }
            set
            {
                if (_isListView == value)
                    return;

                _isListView = value;
                RaisePropertyChanged(() => IsListView);
            }
        }

        /// <summary>
        /// This is true exactly when SelectedDeck is null, so the deck actions can be bound off
        /// while nothing is selected.
        /// </summary>
        public bool DisableButtons => SelectedDeck == null;

        /// <summary>
        /// The view sets this command. The add paths call it with a null-conditional, so with no
        /// view command the add still completes without scrolling.
        /// </summary>
        public ICommand ScrollToBottom
        {
            get
            {
                return _scrollToBottom;
            }
            set
            {
                if (Equals(_scrollToBottom, value))
                    return;

                _scrollToBottom = value;
                RaisePropertyChanged(() => ScrollToBottom);
            }
        }
        private ICommand _scrollToBottom;

        public ICommand SaveSnapshotOrderCommand
        {
            get
            {
                // The command is created on the first read and the same instance is returned after
                // that. The same pattern is used for every command property below.
                _saveSnapshotOrderCommand = _saveSnapshotOrderCommand ?? new MvxCommand<ObservableCollection<Snapshot>>(OnSaveSnapshots);
                return _saveSnapshotOrderCommand;
            }
        }

        public ICommand AddBlankSnapshotCommand
        {
            get
            {
                _addBlankSnapshotCommand = _addBlankSnapshotCommand ?? new MvxCommand(OnAddBlankSnapshot);
                return _addBlankSnapshotCommand;
            }
        }

        public ICommand EditSnapshotCommand
        {
            get
            {
                _editSnapshotCommand = _editSnapshotCommand ?? new MvxCommand<Snapshot>(OnEditSnapshot);
                return _editSnapshotCommand;
            }
        }

        public ICommand ChoosePictureFromLibraryCommand
        {
            get
            {
                _choosePictureFromLibraryCommand = _choosePictureFromLibraryCommand ?? new MvxCommand<PictureChooserConfig>(OnChoosePictureFromLibrary);
                return _choosePictureFromLibraryCommand;
            }
        }

        public ICommand RenameFolderCommand
        {
            get
            {
                // The lambda wraps the parameterless method so it fits MvxCommand's Action.
                _renameFolderCommand = _renameFolderCommand ?? new MvxCommand(() => OnRenameFolder());
                return _renameFolderCommand;
            }
        }

        public ICommand EditPresenterCommand
        {
            get
            {
                _editPresenterCommand = _editPresenterCommand ?? new MvxCommand(() => OnEditPresenter());
                return _editPresenterCommand;
            }
        }

        public ICommand EditLocationCommand
        {
            get
            {
                _editLocationCommand = _editLocationCommand ?? new MvxCommand(() => OnEditLocation());
                return _editLocationCommand;
            }
        }

        public ICommand DeleteFolderCommand
        {
            get
            {
                _deleteFolderCommand = _deleteFolderCommand ?? new MvxCommand(() => OnDeleteFolder());
                return _deleteFolderCommand;
            }
        }

        public ICommand CancelSnapshotsMultiSelectionCommand
        {
            get
            {
                _cancelSnapshotsMultiSelectionCommand = _cancelSnapshotsMultiSelectionCommand ?? new MvxCommand(OnCancelSnapshotMultiSelection);
                return _cancelSnapshotsMultiSelectionCommand;
            }
        }

        public ICommand StartSnapshotsMultiSelectionCommand
        {
            get
            {
                _startSnapshotsMultiSelectionCommand = _startSnapshotsMultiSelectionCommand ?? new MvxCommand(OnStartSnapshotMultiSelection);
                return _startSnapshotsMultiSelectionCommand;
            }
        }

        public ICommand ShowDeckInfoCommand
        {
            get
            {
                _showDeckInfoCommand = _showDeckInfoCommand ?? new MvxCommand<Deck>(OnShowDeckInfo);
                return _showDeckInfoCommand;
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Six services go to the base class. The messenger is also kept here, because the
        /// subscriptions and the loading messages use it directly.
        /// </summary>
        public DecksDetailsViewModel(ISnapshotRepository snapshotRepository,
                                     IShareService shareService,
                                     IPdfService pdfService,
                                     IFileService fileService,
                                     IExceptionService exceptionService,
                                     IMvxMessenger messenger,
                                     ISnapshotHelperService snapshotHelperService,
                                     IDeckRepository deckRepository,
                                     IDevice device,
                                     ISettingsService settings)
            : base(snapshotRepository,
                   shareService,
                   pdfService,
                   fileService,
                   exceptionService,
                   messenger)
        {
            this._messenger = messenger;
            this._snapshotHelperService = snapshotHelperService;
            _deckRepository = deckRepository;
            _device = device;
            _settings = settings;

            UseSelectedDeck = true;
        }

        #endregion Constructor

        #region Override
        /// <summary>
        /// Loading is switched on in this call. ReloadDataAsync is not awaited and switches it off
        /// when done; without a reload, this call switches it off.
        /// </summary>
        public override void DidAppear(bool didAppear)
        {
            base.DidAppear(didAppear);
            try
            {
                SetLoading(true);

                if (didAppear)
                {
                    ReloadDataAsync().Forget();

                    // The ?? keeps a repeated appear from subscribing twice. Each token but the
                    // rename one is disposed and nulled on disappear, so the next appear subscribes
                    // afresh; renames come from the deck info screen, which hides this one.
                    _deckSelectionChangedToken = _deckSelectionChangedToken ?? _messenger.SubscribeOnMainThread<DeckSelectionChangedMessage>(DeckSelectionChanged);
                    _deckRenameToken = _deckRenameToken ?? _messenger.SubscribeOnMainThread<DeckRenameMessage>(OnDeckRenameMessageReceived);
                    _playerMinimizeToken = _playerMinimizeToken ?? _messenger.SubscribeOnMainThread<PlayerMinimizeMessage>(OnMinimizePlayer);
                    _deckDeletedToken = _deckDeletedToken ?? _messenger.SubscribeOnMainThread<DeckDeletedMessage>(DeckDeleted);
                }
                else
                {
                    // Leaving the screen ends any multi-selection, so the next appear does not
                    // start in selection mode. The cancel override adds the tile back only if a
                    // start had taken it off.
                    OnCancelSnapshotMultiSelection();

                    _deckSelectionChangedToken?.Dispose();
                    _deckSelectionChangedToken = null;

                    _playerMinimizeToken?.Dispose();
                    _playerMinimizeToken = null;

                    _deckDeletedToken?.Dispose();
                    _deckDeletedToken = null;

                }
            }
            finally
            {
                // Example: on appear with deck D, SelectDeck(D) later sets loading off; on appear
                // with no deck, ReloadDataAsync does nothing, so it is switched off here.
                if (!didAppear || SelectedDeck == null)
                    SetLoading(false);
            }
        }

        /// <summary>
        /// This reloads the current deck through SelectDeck, so an appear rebuilds the pages and
        /// the placeholder from the repository. With no deck selected it changes nothing.
        /// </summary>
        public override async Task ReloadDataAsync()
        {
            if (SelectedDeck != null)
            {
                await SelectDeck(SelectedDeck);
            }
        }

        /// <summary>
        /// No state of this object changes here; the loading flag and the background choice are
        /// only published, for whichever screen shows the spinner.
        /// </summary>
        public override void SetLoading(bool loading, bool showBackground = false)
        {
            _messenger.Publish(new DeckShowLoadingMessage(this, loading, showBackground));
        }

        public override void OnStartSnapshotMultiSelection()
        {
            // The base call runs first, then the placeholder comes off so it cannot be selected
            // along with the pages.
            base.OnStartSnapshotMultiSelection();

            RemoveNewSnapshotOptions();
        }

        public override void OnCancelSnapshotMultiSelection()
        {
            // The tile comes back only if a start removed it; a reload has already added it.
            var wasSelecting = IsInSnapshotMultiSelectionMode;
            base.OnCancelSnapshotMultiSelection();

            if (wasSelecting)
                InsertNewSnapshotOptions();
        }
        #endregion Override

        #region Private Methods

        /// <summary>
        /// Each page's new Index is its position in the list passed in, placeholder included.
        /// Example: on Mac the order [tile, A, B] gives A index 1 and B index 2; on a phone [A, B,
        /// tile] gives 0 and 1. The placeholder itself is skipped and never stored.
        /// </summary>
        void OnSaveSnapshots(ObservableCollection<Snapshot> updatedSnapshots)
        {
            //Change Position
            foreach (var snapshot in updatedSnapshots)
            {
                if (snapshot is NewSnapshot)
                    continue;

                snapshot.Index = updatedSnapshots.IndexOf(snapshot);
                // The writes are not awaited, so the DeckUpdatedMessage below goes out before the
                // store has finished them.
                _snapshotRepository.UpdateAsync(snapshot).Forget();
            }

            _messenger.Publish(new DeckUpdatedMessage(this, SelectedDeck));
        }

        async void OnAddBlankSnapshot()
        {
            // The number of pages, without the placeholder, becomes the new page's index.
            var snapshot = await _snapshotHelperService.AddBlankSnapshot(SelectedDeck.Id, Snapshots.Count(x => !(x is NewSnapshot)));
            // On a phone or Android device the tile is last, so inserting at Count - 1 keeps it
            // last. Example: [A, B, C, tile] with count 4 inserts at 3. Mac has the tile first and
            // Windows has none, so the page is appended there.
            if (!Device.IsMac && !Device.IsWindows)
            {
                Snapshots.Insert(Snapshots.Count - 1, snapshot);
            }
            else
            {
                Snapshots.Insert(Snapshots.Count, snapshot);
            }
            // Insert already notifies the collection's own watchers. These calls refresh bindings
            // to the property and to IsEmpty, which Insert does not raise.
            RaisePropertyChanged(() => Snapshots);
            RaisePropertyChanged(() => IsEmpty);

            ScrollToBottom?.Execute(null);

            // The message is published after the page is in the list, so listeners see the new
            // count.
            _messenger.Publish(new DeckUpdatedMessage(this, SelectedDeck));
        }

        async void OnEditSnapshot(Snapshot selectedSnapshot)
        {
            ButtonClick("EditSnapshot");
            // Only the page's id goes to the edit screen, which loads the rest itself.
            var parameter = new EditSnapshotViewModelParameter()
            {
                SnapshotId = selectedSnapshot.Id
            };

            await Navigation.Navigate<EditSnapshotViewModel, EditSnapshotViewModelParameter>(parameter);
        }

        /// <summary>
        /// SubscribeOnMainThread delivers this on the main thread, so SelectDeck updates the bound
        /// collection there.
        /// </summary>
        async void DeckSelectionChanged(DeckSelectionChangedMessage msg)
        {
            await SelectDeck(msg.DeckToSelect);
        }

        /// <summary>
        /// This loads a deck into the screen. It sets the shared selection, leaves multi-selection,
        /// reads the pages, and adds the platform's placeholder. Null clears the screen to an empty
        /// list. Loading is switched on first, and off again in the finally whatever happens.
        /// </summary>
        async Task SelectDeck(Deck selectedDeck)
        {
            try
            {
                SetLoading(true);
                SelectedDeck = selectedDeck;
                RaisePropertyChanged(() => DeckName);
                // Multi-selection is reset before the new collection is built, so the tile added
                // below is not later removed again by a selection started on the old list.
                IsInSnapshotMultiSelectionMode = false;
                RaisePropertyChanged(() => DisableButtons);

                ObservableCollection<Snapshot> snapshots;
                if (selectedDeck != null)
                {
                    // The bound list gets the plain pages first. A second collection made from the
                    // same result then gets the tile and replaces it, so bindings see two
                    // assignments.
                    var allSnapshotsByDeck = await _snapshotRepository.GetByDeckIdAsync(selectedDeck.Id);
                    Snapshots = new ObservableCollection<Snapshot>(allSnapshotsByDeck);
                    snapshots = new ObservableCollection<Snapshot>(allSnapshotsByDeck);
                }
                else
                {
                    Snapshots = new ObservableCollection<Snapshot>();
                    snapshots = new ObservableCollection<Snapshot>();
                }

                //Mac: insert at start, Windows: none, others: insert at end.
                if (Device.IsMac)
                {
                    // The tile's two actions run the same add paths as the commands. A null config
                    // makes the picture path build its own defaults.
                    snapshots.Insert(0, new NewSnapshot(
                                         TxtAddBlancoPage,
                                         TxtAddFiles,
                                         () => OnAddBlankSnapshot(),
                                         () => OnChoosePictureFromLibrary(null)
                                        ));
                }
                else if (!Device.IsWindows)
                {
                    snapshots.Add(new NewSnapshot(
                                         TxtAddBlancoPage,
                                         TxtAddFiles,
                                         () => OnAddBlankSnapshot(),
                                         () => OnChoosePictureFromLibrary(null)
                                       ));
                }

                Snapshots = snapshots;
            }
            catch (Exception ex)
            {
                // On a failure the error is tracked. The finally still refreshes IsEmpty,
                // publishes the deck and switches loading off, so the spinner never stays on.
                TrackException(ex);
            }
            finally
            {
                RaisePropertyChanged(() => IsEmpty);
                _messenger.Publish(new DeckUpdatedMessage(this, SelectedDeck));

                SetLoading(false);
            }
        }

        /// <summary>
        /// Only a delete of the deck currently shown clears the screen. Clearing SelectedDeck also
        /// clears GlobalState's selection for other screens. Deletes of other decks, or any delete
        /// while nothing is selected, change nothing here.
        /// </summary>
        void DeckDeleted(DeckDeletedMessage msg)
        {
            if (SelectedDeck == null)
                return;

            if (SelectedDeck.Equals(msg.DeckToDelete))
            {
                SelectedDeck = null;
                Snapshots = new ObservableCollection<Snapshot>();
            }
        }

        /// <summary>
        /// Messages with StartRename set are ignored, and only a finished rename of the deck with
        /// the same Id updates the shown name. OnChangeDeckName's own message also arrives here and
        /// sets the name that is already set.
        /// </summary>
        void OnDeckRenameMessageReceived(DeckRenameMessage msg)
        {
            if (!msg.StartRename)
            {
                if (SelectedDeck != null && SelectedDeck.Id == msg.Deck.Id)
                {
                    SelectedDeck.Name = msg.Deck.Name;
                    RaisePropertyChanged(() => DeckName);
                }
            }
        }

        /// <summary>
        /// Any config passed in keeps only its other settings: size, quality and background are
        /// always overwritten. The longest side becomes 1080 pixels (2000 on Windows), quality 70,
        /// and the background white.
        /// </summary>
        async void OnChoosePictureFromLibrary(PictureChooserConfig config)
        {
            if (config == null)
            {
                config = new PictureChooserConfig();
            }
            config.MaxPixelDimension = 1080;
            if(Device.IsWindows){
                config.MaxPixelDimension = 2000;
            }
            config.PercentQuality = 70;
            config.BackgroundColor = CBColors.White;
            try
            {
                // The deck's folder is made or found before the picker opens, so it exists even if
                // the user cancels.
                var folder = await _fileService.GetOrCreateFolder(GlobalState.Instance.SelectedDeck.Id);

                // The number of pages, without the placeholder, becomes the new page's index.
                var count = Snapshots.Count(x => !(x is NewSnapshot));
                // The page object is built here but stored only after a successful pick, so a
                // cancelled pick leaves no page in the repository.
                Snapshot snapshot = _snapshotHelperService.CreateSnapshot(GlobalState.Instance.SelectedDeck.Id,count);

                // The image file is named after the page's Id, which ties the file to the stored
                // page.
                var desiredPath = System.IO.Path.Combine(folder.Path, snapshot.Id + "-Image.jpg");
                // The picture chooser is resolved from the IoC container on each call, not held in
                // a field.
                var response = await Mvx.IoCProvider.Resolve<IPictureChooserTask>().ChooseAndSavePictureFromLibrary(config, desiredPath);

                // A null response and a failed response are both treated as a cancel: nothing is
                // inserted.
                if (response?.Success ?? false)
                {
                    snapshot.Width = response.ImageWidth;
                    snapshot.Height = response.ImageHeight;
                    // The size and thumbnail are set before the insert, so the stored page already
                    // carries them.
                    await _snapshotHelperService.CreateThumbnail(snapshot, folder, desiredPath);

                    await _snapshotRepository.InsertAsync(snapshot);

                    // The position rule matches OnAddBlankSnapshot: on phones and Android the page
                    // goes before the trailing tile, and elsewhere it is appended.
                    if (!Device.IsMac && !Device.IsWindows)
                    {
                        Snapshots.Insert(Snapshots.Count - 1, snapshot);
                    }
                    else
                    {
                        Snapshots.Insert(Snapshots.Count, snapshot);
                    }
                    RaisePropertyChanged(() => Snapshots);
                    RaisePropertyChanged(() => IsEmpty);

                    ScrollToBottom?.Execute(null);
                }
            }
            catch (Exception e)
            {
                TrackException(e);
            }
            finally
            {
                // The message goes out even after a cancel or an error.
                _messenger.Publish(new DeckUpdatedMessage(this, SelectedDeck));
            }
        }

        /// <summary>
        /// When the player is minimized, the deck in GlobalState is reloaded in full, along with
        /// its placeholder.
        /// </summary>
        async void OnMinimizePlayer(PlayerMinimizeMessage message)
        {
            await SelectDeck(GlobalState.Instance.SelectedDeck);
        }

        /// <summary>
        /// The prompt opens with the current name filled in. The player is hidden before the prompt
        /// and shown again in the callback, whatever the answer.
        /// </summary>
        void OnRenameFolder()
        {
            if (SelectedDeck == null)
                return;

            ButtonClick("RenameFolder");

            var config = new PromptConfig
            {
                IsCancellable = true,
                CancelText = I18n.Translate("Cancel"),
                Title = TxtRenameFolder,
                Text = DeckName,
                Placeholder = TxtRenameFolderPlaceholder,
                Message = TxtRenameFolderPlaceholder
            };

            config.OnAction += (result) =>
            {
                ShowPlayerOnTouchPhone();

                if (result.Ok)
                {
                    // An empty answer shows an alert and leaves the deck unchanged. A name of only
                    // spaces is not empty here, so it is saved.
                    if (string.IsNullOrEmpty(result.Text))
                    {
                        ShowEmptyNameFolderInfo();
                        return;
                    }

                    // The name is changed on the shared deck object first; the store write follows
                    // in OnChangeDeckName.
                    SelectedDeck.Name = result.Text;
                    OnChangeDeckName(SelectedDeck);
                }
            };

            HidePlayerOnTouchPhone();

            UserDialogs.Instance.Prompt(config);
        }

        private async void ShowEmptyNameFolderInfo()
        {
            await UserDialogs.Instance.AlertAsync(I18n.Translate("DeckInfo-EmptyDeckName-Alert"), I18n.Translate("Error"), I18n.Translate("Ok"));
        }

        /// <summary>
        /// The write is awaited before the message, so a screen that reacts to the rename reads the
        /// stored name.
        /// </summary>
        private async void OnChangeDeckName(Deck deck)
        {
            await _deckRepository.UpdateAsync(deck);
            _messenger.Publish(new DeckRenameMessage(this, false, deck));
        }

        /// <summary>
        /// This mirrors RemoveNewSnapshotOptions. Each call adds one placeholder, so it runs
        /// only on a cancel that follows a start.
        /// </summary>
        void InsertNewSnapshotOptions()
        {
            if (!Device.IsWindows && !Device.IsMac)
            {
                if (Snapshots != null)
                {
                    Snapshots.Add(new NewSnapshot(
                                      TxtAddBlancoPage,
                                      TxtAddFiles,
                                      () => OnAddBlankSnapshot(),
                                      () => OnChoosePictureFromLibrary(null)
                                       ));
                }
            }
        }

        /// <summary>
        /// This takes off the last item, which on these platforms is the tile that SelectDeck
        /// added. Mac and Windows are left alone.
        /// </summary>
        void RemoveNewSnapshotOptions()
        {
            if (!Device.IsWindows && !Device.IsMac)
            {
                if (Snapshots != null)
                {
                    Snapshots.RemoveAt(Snapshots.Count() - 1);
                }
            }
        }

        /// <summary>
        /// Only the deck's Id goes to the info screen, which is shown as a form sheet.
        /// </summary>
        async void OnShowDeckInfo(Deck deck)
        {
            var parameter = new DeckInfoViewModelParameter()
            {
                DeckId = deck.Id
            };

            await Navigation.Navigate<DeckInfoViewModel, DeckInfoViewModelParameter>(parameter, PresentationHints.BundlePresentedFormSheet(true));
        }

        /// <summary>
        /// The player is shown again first. Only phones and Android devices go on to the tag
        /// editor; on other devices the command does nothing more.
        /// </summary>
        async void OnEditPresenter()
        {
            ShowPlayerOnTouchPhone();
            if (Device.IsPhone || Device.IsDroid)
            {
                var parameter = new EditDeckInfoViewModelParameter()
                {
                    Title = TxtEditPresenterTitle,
                    AddItemText = TxtEditPresenterAddText,
                    AddItemTitle = TxtEditPresenterPopupTitle,
                    AddItemPlaceholder = TxtEditPresenterPopupMessage,
                    AddItemEmptyAlertMessage = TxtEditPresenterEmptyAlertMessage,
                    DeckId = SelectedDeck.Id,
                    Type = TagType.Presenter
                };

                // The editor gets the presenter texts and TagType.Presenter, and it loads the deck
                // by Id.
                await Navigation.Navigate<EditDeckInfoViewModel, EditDeckInfoViewModelParameter>(parameter);
            }
        }

        /// <summary>
        /// This mirrors OnEditPresenter but sends the location texts and TagType.Location.
        /// </summary>
        async void OnEditLocation()
        {
            ShowPlayerOnTouchPhone();
            if (Device.IsPhone || Device.IsDroid)
            {
                var parameter = new EditDeckInfoViewModelParameter()
                {
                    Title = TxtEditLocationTitle,
                    AddItemText = TxtEditLocationAddText,
                    AddItemTitle = TxtEditLocationPopupTitle,
                    AddItemPlaceholder = TxtEditLocationPopupMessage,
                    AddItemEmptyAlertMessage = TxtEditLocationEmptyAlertMessage,
                    DeckId = SelectedDeck.Id,
                    Type = TagType.Location
                };
                await Navigation.Navigate<EditDeckInfoViewModel, EditDeckInfoViewModelParameter>(parameter);
            }
        }

        async void OnDeleteFolder()
        {
            try
            {
                // Deleting is refused while the user has one deck or none. Example: a single deck
                // gives a count of 1, so the alert shows and the method returns. A null result
                // skips the check.
                var decks = await _deckRepository.GetByUserIdAsync(_settings.UserId);
                if (decks != null && decks.ToList().Count <= 1)
                {
                    HidePlayerOnTouchPhone();
                    await UserDialogs.Instance.AlertAsync(TxtCantDeleteSelectedDeckMessage, TxtError, TxtOk);
                    ShowPlayerOnTouchPhone();
                    return;
                }

                ButtonClick("DeleteDeck");
                HidePlayerOnTouchPhone();
                // The deck's name is put into the translated confirm message.
                var message = string.Format(I18n.Translate("Decks-Delete-Message"), SelectedDeck.Name);

                var result = await UserDialogs.Instance.ConfirmAsync(message, TxtDeleteDeckTitle, TxtDelete, TxtCancel);
                ShowPlayerOnTouchPhone();

                if (result)
                {
                    // The delete is stored first, then other screens are told, a default deck is
                    // selected in place of the one DeckDeleted here clears, and this screen closes.
                    await _deckRepository.DeleteByIdAsync(SelectedDeck.Id);
                    _messenger.Publish(new DeckDeletedMessage(this, SelectedDeck));
                    await _deckRepository.SelectDefaultDeck();
                    await Navigation.Close(this);
                }
            }
            catch (Exception ex)
            {
                TrackException(ex);

            }
            finally
            {
                // Loading is switched off here even though this method never switches it on.
                SetLoading(false);
            }
        }

        #endregion Private Methods
    }

}
