/*
 * Drives a live video stream screen and the snapshots taken from it for the currently selected
 * deck. A platform video view is handed to the gstreamer service and played. The player moves
 * between minimized and maximized states, each with or without a button overlay. Captured frames
 * are written as JPEG files into a per-deck folder with a thumbnail, stored in the snapshot
 * repository and put at the front of the list; blank pages, editing and gallery viewing go through
 * navigation. Messenger subscriptions made in DidLoad(true) let other screens trigger reloads and
 * size changes, and the service reports stream changes back through OnStatusChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Fentenex.Quavodor.Core.Messages;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.Services.Interfaces;
using Fentenex.Quavodor.Core.Utils;
using Fentenex.Quavodor.Core.Utils.Extensions;
using Fentenex.Quavodor.Core.ViewModels.Base;
using Fentenex.Quavodor.Core.ViewPresentation;
using PCLStorage;
using Xamarin.Essentials;

namespace Fentenex.Quavodor.Core.ViewModels
{
    public class MainViewModelParameter
    {
        public string Tab { get; set; }
    }

    /// <summary>
    /// The constructor registers the instance as the gstreamer service's delegate; OnStatusChanged
    /// and ShowConnectingMessage near the end are the public entry points that report stream state
    /// back into the bound properties.
    /// </summary>
    public class LiveStreamViewModel : BaseViewModel, IGstreamerDelegate
    {
        /// <summary>
        /// Every label calls I18n.Translate on each read, so a binding gets the text for whatever
        /// language is active when it reads the value.
        /// </summary>
        public string TxtNoSnapshotsTaken => I18n.Translate("LiveStream-NoSnapshots");
        public string TxtChooseOrCreateDeck => I18n.Translate("Connect-ChooseOrCreateDeck");
        public string TxtChangeDeck => I18n.Translate("Change-Deck");
        public object TxtOpenDeck => I18n.Translate("Open-Deck");
        public string TxtMinimise => I18n.Translate("LiveStream-Portrait-Minimise");
        public string TxtTakeSnapshot => I18n.Translate("LiveStream-Portrait-TakeSnapshot");
        public string TxtAddNotes => I18n.Translate("LiveStream-Portrait-AddNotes");
        public string TxtViewSnapshots => I18n.Translate("LiveStream-Portrait-ViewFolder");
        public string TxtRotate => I18n.Translate("LiveStream-Portrait-Rotate");
        public string TxtConnectionError => I18n.Translate("LiveStream-Connection-Error");
        public string TxtLoadingLiveStream => I18n.Translate("LiveStream-Loading");

        private Deck _selectedDeck;
        public Deck SelectedDeck
        {
            get => _selectedDeck;
            // No change notification is raised when Equals finds the same deck, so reassigning the
            // current deck on every refresh stays quiet.
            set
            {
                if (Equals(_selectedDeck, value)) return;
                _selectedDeck = value;
                RaisePropertyChanged(() => SelectedDeck);
            }
        }

        private LiveStreamScreenStateEnum _liveStreamScreenState;
        public LiveStreamScreenStateEnum LiveStreamScreenState
        {
            get => _liveStreamScreenState;
            // The setter always raises its notifications, even when the value does not change. It
            // also re-raises IsPlayerMinimized and CanShowLoading, which are derived from this
            // state, and the overlay command so bound views query it again.
            private set
            {
                // Only a direct jump from Minimized to Maximized starts a reload here, and that
                // reload is not awaited. Coming from MinimizedWithButtons starts none. The old
                // value must be read before the assignment below, or this test can never match.
                if (_liveStreamScreenState == LiveStreamScreenStateEnum.Minimized && value == LiveStreamScreenStateEnum.Maximized)
                {
                    RefreshSnapshots().Forget();
                }
                _liveStreamScreenState = value;
                RaisePropertyChanged(() => IsPlayerMinimized);
                RaisePropertyChanged(() => CanShowLoading);
                RaisePropertyChanged(() => ShowOrHideButtonOverlayCommand);
                RaisePropertyChanged(() => LiveStreamScreenState);
            }
        }

        private ObservableCollection<Snapshot> _snapshots;
        public ObservableCollection<Snapshot> SnapShots
        {
            get => _snapshots;
            set
            {
                // Compares through the getter, which returns the same field, so assigning the
                // current collection instance raises nothing.
                if (Equals(SnapShots, value)) return;
                _snapshots = value;
                RaisePropertyChanged(() => SnapShots);
            }
        }

        private Snapshot _lastTakenSnapshot;
        public Snapshot LastTakenSnapshot
        {
            get => _lastTakenSnapshot;
            set
            {
                if (Equals(_lastTakenSnapshot, value)) return;
                _lastTakenSnapshot = value;
                RaisePropertyChanged(() => LastTakenSnapshot);
            }
        }

        private bool _isTakingSnapshot;
        public bool IsTakingSnapshot
        {
            get => _isTakingSnapshot;
            set
            {
                if (_isTakingSnapshot == value) return;
                _isTakingSnapshot = value;
                RaisePropertyChanged(() => IsTakingSnapshot);
            }
        }

        /// <summary>
        /// Both minimized variants count as minimized; Maximized and MaximizedWithButtons do not.
        /// </summary>
        public bool IsPlayerMinimized => LiveStreamScreenState == LiveStreamScreenStateEnum.Minimized || LiveStreamScreenState == LiveStreamScreenStateEnum.MinimizedWithButtons;

        private bool _isShowingSnapshotPreview;
        public bool IsShowingSnapshotPreview
        {
            get => _isShowingSnapshotPreview;
            set
            {
                if (_isShowingSnapshotPreview == value) return;
                _isShowingSnapshotPreview = value;
                RaisePropertyChanged(() => IsShowingSnapshotPreview);
            }
        }
        
        private bool _isSnapshotCollectionViewVisible;
        public bool IsSnapshotCollectionViewVisible
        {
            get => _isSnapshotCollectionViewVisible;
            set
            {
                if (_isSnapshotCollectionViewVisible == value) return;
                _isSnapshotCollectionViewVisible = value;
                // The tab-bar command is re-raised along with the flag so views bound to the
                // command refresh when visibility flips.
                RaisePropertyChanged(() => ShowOrHideSnapshotTabbarCommand);
                RaisePropertyChanged(() => IsSnapshotCollectionViewVisible);
            }
        }
        
        /// <summary>
        /// Read live from the service on every get; bindings only see a new value when
        /// OnStatusChanged raises the notification.
        /// </summary>
        public bool CanTakeSnapshot => _gstreamerService.CanTakeSnapshots;
        /// <summary>
        /// Example: maximized while the service cannot take snapshots gives true and shows the
        /// loader; once the player is minimized the result is false whatever the service reports.
        /// </summary>
        public bool CanShowLoading => !CanTakeSnapshot && !IsPlayerMinimized;

        private bool _showConnectionWarning;
        public bool ShowConnectionWarning
        {
            get => _showConnectionWarning;
            set
            {
                if (_showConnectionWarning == value) return;
                _showConnectionWarning = value;
                RaisePropertyChanged(() => ShowConnectionWarning);
            }
        }

        private bool _shouldHideConnectingMessage;
        public bool ShouldHideConnectingMessage
        {
            get => _shouldHideConnectingMessage;
            set
            {
                if (_shouldHideConnectingMessage == value) return;
                _shouldHideConnectingMessage = value;
                RaisePropertyChanged(() => ShouldHideConnectingMessage);
            }
        }
        
        /// <summary>
        /// Read from global state on each get, with no change notification of its own.
        /// </summary>
        public bool IsStreamonly => GlobalState.Instance.Streamonly;

        #region Commands
        private MvxCommand _minimizeCommand;
        /// <summary>
        /// Each command is created on first read and cached in its field, so later reads return the
        /// same instance.
        /// </summary>
        public ICommand MinimizeCommand => _minimizeCommand ?? (_minimizeCommand = new MvxCommand(() =>
        {
            ButtonClick("LiveStreamHome");
            MinimizePlayer();
        }));

        private MvxCommand _navigateToMyDecksPageCommand;
        public ICommand NavigateToMyDecksPageCommand => _navigateToMyDecksPageCommand ?? (_navigateToMyDecksPageCommand = new MvxCommand(OnNavigateToMyDecksPage));

        private MvxCommand _changeDeckCommand;
        public ICommand ChangeDeckCommand => _changeDeckCommand ?? (_changeDeckCommand = new MvxCommand(OnChangeDeck));

        private MvxCommand _refreshSnapshotsCommand;
        /// <summary>
        /// Goes through RefreshSnapshots, which catches and tracks its own failures.
        /// </summary>
        public ICommand RefreshSnapshotsCommand => _refreshSnapshotsCommand ?? (_refreshSnapshotsCommand = new MvxCommand(async () => await RefreshSnapshots()));

        private MvxCommand<Snapshot> _showGalleryCommand;
        public ICommand ShowGalleryCommand => _showGalleryCommand ?? (_showGalleryCommand = new MvxCommand<Snapshot>(OnShowGallery));

        private MvxCommand _fullScreenCommand;
        public ICommand FullScreenCommand => _fullScreenCommand ?? (_fullScreenCommand = new MvxCommand(OnFullScreenClicked));

        private MvxCommand _showOrHideButtonOverlayCommand;
        public ICommand ShowOrHideButtonOverlayCommand => _showOrHideButtonOverlayCommand ?? (_showOrHideButtonOverlayCommand = new MvxCommand(ShowOrHideButtonOverlay));

        private MvxCommand _hideSnapshotOverlayCommand;
        public ICommand HideSnapshotOverlayCommand => _hideSnapshotOverlayCommand ?? (_hideSnapshotOverlayCommand = new MvxCommand(() =>
        {
            // Cancelling the pending auto-hide here means the timer will not later clear
            // LastTakenSnapshot, so that snapshot stays set after a manual dismiss.
            _snapshotTimer?.Cancel(false);
            IsShowingSnapshotPreview = false;
        }));

        private MvxCommand _showSnapshotTabbarCommand;
        public ICommand ShowOrHideSnapshotTabbarCommand => _showSnapshotTabbarCommand ?? (_showSnapshotTabbarCommand = new MvxCommand(() =>
        {
            ButtonClick("LiveStreamShowOrHideSnapshotTabbar");
            // Flips the flag; its setter re-raises this command and the visibility property.
            IsSnapshotCollectionViewVisible = !IsSnapshotCollectionViewVisible;
        }));

        private MvxCommand _takeSnapshotCommand;
        public ICommand TakeSnapshotCommand => _takeSnapshotCommand ?? (_takeSnapshotCommand = new MvxCommand(OnTakeSnapshot));

        private MvxCommand<Snapshot> _editSnapshotCommand;
        public ICommand EditSnapshotCommand => _editSnapshotCommand ?? (_editSnapshotCommand = new MvxCommand<Snapshot>(OnEditSnapshot));

        private MvxCommand _takeAndEditSnapshotCommand;
        public ICommand TakeAndEditSnapshotCommand => _takeAndEditSnapshotCommand ?? (_takeAndEditSnapshotCommand = new MvxCommand(OnTakeAndEditSnapshot));

        private MvxCommand _addBlankSnapshotCommand;
        public ICommand AddBlankSnapshotCommand => _addBlankSnapshotCommand ?? (_addBlankSnapshotCommand = new MvxCommand(OnAddBlankSnapshot));

        private MvxCommand _showInfoCommand;
        /// <summary>
        /// The navigation task is discarded rather than awaited.
        /// </summary>
        public ICommand ShowInfoCommand => _showInfoCommand ?? (_showInfoCommand = new MvxCommand(() => { _ = Navigation.Navigate<LiveStreamOverlayViewModel>(PresentationHints.BundlePresentAsChildVC); }));

        private MvxCommand _showSnapshots;
        public ICommand ShowSnapshots => _showSnapshots ?? (_showSnapshots = new MvxCommand(OnShowSnapshots));
        #endregion

        private readonly IMvxMessenger _messenger;
        private readonly IGstreamerService _gstreamerService;
        private readonly IFileService _fileService;
        private readonly IImageCacheService _imageCacheService;
        private readonly ISnapshotRepository _snapshotRepository;
        private readonly ISnapshotHelperService _snapshotHelperService;
        private readonly ISettingsService _settingsService;
        private readonly INetworkService _networkService;
        /// <summary>
        /// Holds the pending auto-hide for the snapshot preview; ShowPreview replaces it each time
        /// and HideSnapshotOverlayCommand cancels it.
        /// </summary>
        private CoreTimer _snapshotTimer;
        /// <summary>
        /// Cleared while a popup is reported as shown, which makes full-screen clicks do nothing;
        /// starts true.
        /// </summary>
        private bool _canMaximizeStream = true;

        /// <summary>
        /// A null token means no subscription is held; DidLoad relies on this to subscribe at most
        /// once per token.
        /// </summary>
        private MvxSubscriptionToken _deckSelectionChangedToken;
        private MvxSubscriptionToken _deckDeletedToken;
        private MvxSubscriptionToken _playerMaximizeToken;
        private MvxSubscriptionToken _playerMinimizeToken;
        private MvxSubscriptionToken _snapshotSavedToken;
        private MvxSubscriptionToken _popupShownToken;

        public LiveStreamViewModel(IMvxMessenger messenger, IGstreamerService gstreamerService, IFileService fileService, ISnapshotRepository snapshotRepository, ISnapshotHelperService snapshotHelperService, IImageCacheService imageCacheService, ISettingsService settingsService, INetworkService networkService)
        {
            _messenger = messenger;
            _gstreamerService = gstreamerService;
            // From here on the service reports back to this instance through the delegate
            // callbacks.
            _gstreamerService.Delegate = this;
            _fileService = fileService;
            _snapshotRepository = snapshotRepository;
            _snapshotHelperService = snapshotHelperService;
            _imageCacheService = imageCacheService;
            // Sets the field directly, bypassing the setter, so construction neither starts a
            // snapshot reload nor raises notifications.
            _liveStreamScreenState = LiveStreamScreenStateEnum.Minimized;
            _settingsService = settingsService;
            _networkService = networkService;
        }

        /// <summary>
        /// Async void, so callers cannot await the first snapshot load. On true it subscribes,
        /// checks the connection and reloads. On false it removes and disposes the subscriptions
        /// and nulls their tokens so the next load subscribes again. The deck-deleted subscription
        /// is not removed in this branch, and on Mac neither is deck selection.
        /// </summary>
        public override async void DidLoad(bool didLoad)
        {
            base.DidLoad(didLoad);

            if (didLoad)
            {
                // The ?? keeps an existing token, so a repeated DidLoad(true) without a
                // DidLoad(false) between them does not subscribe twice.
                _deckSelectionChangedToken = _deckSelectionChangedToken ?? _messenger.SubscribeOnMainThread<DeckSelectionChangedMessage>(DeckSelectionChanged);
                _deckDeletedToken = _deckDeletedToken ?? _messenger.SubscribeOnMainThread<DeckDeletedMessage>(OnDeckDeleted);
                _playerMaximizeToken = _playerMaximizeToken ?? _messenger.SubscribeOnMainThread<PlayerMaximizeMessage>(OnMaximize);
                _playerMinimizeToken = _playerMinimizeToken ?? _messenger.SubscribeOnMainThread<PlayerMinimizeMessage>(OnMinimize);
                _snapshotSavedToken = _snapshotSavedToken ?? _messenger.SubscribeOnMainThread<SnapshotUpdatedMessage>(OnSnapshotSaved);
                _popupShownToken = _popupShownToken ?? _messenger.SubscribeOnMainThread<PopupShownMessage>(OnPopupShown);
                UpdateConnectionWarning();
                await RefreshSnapshots();
            }
            else
            {
                // On Mac the deck-selection subscription outlives the unload, so the list keeps
                // following deck changes while the screen is not loaded.
                if (!Utils.Device.IsMac)
                {
                    _messenger.RemoveMessage<DeckSelectionChangedMessage>(_deckSelectionChangedToken);
                    _deckSelectionChangedToken?.Dispose();
                    _deckSelectionChangedToken = null;
                }
                // Each token is removed from the messenger, then disposed, then set to null; the
                // null is what lets the next DidLoad(true) subscribe again.
                _messenger.RemoveMessage<PlayerMaximizeMessage>(_playerMaximizeToken);
                _messenger.RemoveMessage<PlayerMinimizeMessage>(_playerMinimizeToken);
                _messenger.RemoveMessage<SnapshotUpdatedMessage>(_snapshotSavedToken);
                _messenger.RemoveMessage<PopupShownMessage>(_popupShownToken);

                _playerMaximizeToken?.Dispose();
                _playerMinimizeToken?.Dispose();
                _snapshotSavedToken?.Dispose();
                _popupShownToken?.Dispose();
                _playerMaximizeToken = null;
                _playerMinimizeToken = null;
                _snapshotSavedToken = null;
                _popupShownToken = null;
            }
        }

        /// <summary>
        /// When no deck is selected, nothing loads and the current snapshot list stays as it is.
        /// </summary>
        public async Task RefreshSnapshots()
        {
            // Copies the global deck first, even when it is null, so SelectedDeck is cleared while
            // the list stays as it was.
            SelectedDeck = GlobalState.Instance.SelectedDeck;
            if (SelectedDeck != null)
            {
                SetLoading(true);
                try
                {
                    var snapshots = await _snapshotRepository.GetSmallSnapshotsAsync(SelectedDeck.Id);
                    // A new collection replaces the old one rather than being edited in place, so
                    // bindings receive a fresh instance through the SnapShots notification.
                    SnapShots = new ObservableCollection<Snapshot>(snapshots);

                    if (SnapShots != null)
                    {
                        foreach (var snapshot in SnapShots)
                        {
                            // Each item gets the view model's commands so item views can bind edit
                            // and gallery actions straight to the snapshot.
                            snapshot.EditSnapshotCommand = EditSnapshotCommand;
                            snapshot.ShowGalleryCommand = ShowGalleryCommand;
                        }
                    }

                    // The message is published only after a successful load and carries the global
                    // deck.
                    _messenger.Publish(new DeckUpdatedMessage(this, GlobalState.Instance.SelectedDeck));
                }
                catch (Exception e)
                {
                    // Failures are tracked and not rethrown, so callers that await this method
                    // never see an exception from the load.
                    TrackException(e);
                }
                finally
                {
                    // Loading is cleared whether the load succeeded or failed, so the indicator
                    // cannot stay on after an error.
                    SetLoading(false);
                }
            }
        }

        public void SetVideoViewAndPlay(object videoView)
        {
            // The view is set before the pipeline is loaded, so playback has a surface to render
            // to.
            _gstreamerService.SetVideoView(videoView);
            _gstreamerService.LoadPipeline();
        }

        public void UpdateViewPort(bool shouldUpdateViewPort, bool updateNow)
        {
            _gstreamerService?.UpdateViewPort(shouldUpdateViewPort, updateNow);
        }
        
        private void ShowPreview()
        {
            IsShowingSnapshotPreview = true;
            // Replacing the timer restarts the countdown: two snapshots taken close together keep
            // the preview open for the full delay after the second one, not the first.
            _snapshotTimer?.Cancel(false);
            // When the timer fires, it hides the preview and clears LastTakenSnapshot, which is
            // the fallback OnEditSnapshot uses.
            _snapshotTimer = new CoreTimer(delegate
            {
                IsShowingSnapshotPreview = false;
                LastTakenSnapshot = null;
            }, null, 3000);
        }
        
        /// <summary>
        /// With no deck selected, reading SelectedDeck.Id throws and the error ends in
        /// TrackException, so nothing is added. The new page is put at the front of the list while
        /// its index is the highest.
        /// </summary>
        private async void OnAddBlankSnapshot()
        {
            try
            {
                // The new page goes after the others: with 4 snapshots its index is 4.
                var snapshot = await _snapshotHelperService.AddBlankSnapshot(SelectedDeck.Id, SnapShots.Count);
                LastTakenSnapshot = snapshot;
                snapshot.EditSnapshotCommand = EditSnapshotCommand;
                snapshot.ShowGalleryCommand = ShowGalleryCommand;

                SnapShots.Insert(0, snapshot);
                
                // Mac also reloads the whole list from the repository after the local insert.
                if (Utils.Device.IsMac)
                {
                    RefreshSnapshots().Forget();
                }
                
                ShowPreview();
            }
            catch (Exception e)
            {
                TrackException(e);
            }
        }
        
        private async Task<Snapshot> TakeSnapshot()
        {
            // Only Mac refuses a second capture while one is running and returns null; other
            // platforms have no such guard.
            if (Utils.Device.IsMac && IsTakingSnapshot)
            {
                return null;
            }

            IsTakingSnapshot = true;

            try
            {
                var folder = await _fileService.GetOrCreateFolder(GlobalState.Instance.SelectedDeck.Id);
                // Uses the deck from global state rather than SelectedDeck; the two match after
                // RefreshSnapshots. The next index is the current count, as for blank pages.
                var snapshot = _snapshotHelperService.CreateSnapshot(GlobalState.Instance.SelectedDeck.Id, SnapShots.Count);
                // The image is written into the deck's folder as "<snapshot id>-Image.jpg".
                var desiredPath = Path.Combine(folder.Path, $"{snapshot.Id}-Image.jpg");

                var response = await _gstreamerService.TakeScreenShot(desiredPath);

                // A failed capture returns null, and the snapshot object created above is dropped
                // without being stored or listed.
                if (response.Success)
                {
                    snapshot.Width = response.ImageWidth;
                    snapshot.Height = response.ImageHeight;
                    
                    // The thumbnail is made before the repository insert, so if it throws, the
                    // snapshot is neither stored nor shown and the exception reaches the caller.
                    await _snapshotHelperService.CreateThumbnail(snapshot, folder, desiredPath);
                    await _snapshotRepository.InsertAsync(snapshot);
                    snapshot.EditSnapshotCommand = EditSnapshotCommand;
                    snapshot.ShowGalleryCommand = ShowGalleryCommand;

                    SnapShots.Insert(0, snapshot);
                    return snapshot;
                }

                return null;
            }
            finally
            {
                // The flag is reset on success, failure and exception alike, so a thrown capture
                // does not leave Mac blocked.
                IsTakingSnapshot = false;
            }
        }

        private async void OnTakeSnapshot()
        {
            try
            {
                // A null result, from a busy Mac capture or a failed screenshot, skips the preview
                // and the click tracking and clears LastTakenSnapshot.
                LastTakenSnapshot = await TakeSnapshot();
                if (LastTakenSnapshot != null)
                {
                    if (Utils.Device.IsMac)
                    {
                        RefreshSnapshots().Forget();
                    }
                    ShowPreview();
                    ButtonClick("LiveStreamTakeSnapshot");
                }
            }
            catch (Exception e)
            {
                TrackException(e);
            }
        }

        private async void OnTakeAndEditSnapshot()
        {
            ButtonClick("LiveStreamTakeSnapshotAndEdit");
            try
            {
                var snapshot = await TakeSnapshot();
                // Clearing LastTakenSnapshot before editing stops OnEditSnapshot from falling back
                // to an older snapshot. If the capture returned null, no editor opens.
                LastTakenSnapshot = null;
                OnEditSnapshot(snapshot);
            }
            catch (Exception e)
            {
                TrackException(e);
            }
        }

        /// <summary>
        /// A null argument falls back to the snapshot shown in the preview; if there is none, only
        /// the click is tracked. The preview is hidden in every case, but its timer is not
        /// cancelled.
        /// </summary>
        private async void OnEditSnapshot(Snapshot selectedSnapshot)
        {
            IsShowingSnapshotPreview = false;

            if (selectedSnapshot == null)
            { 
                ButtonClick("LiveStreamEditSnapshot");
                if(LastTakenSnapshot != null)
                    selectedSnapshot = LastTakenSnapshot;
            }

            if (selectedSnapshot != null)
            {
                // Android minimizes the player before opening the editor.
                if (Utils.Device.IsDroid)
                {
                    MinimizePlayer();
                }
                var param = new EditSnapshotViewModelParameter { SnapshotId = selectedSnapshot.Id };
                await Navigation.Navigate<EditSnapshotViewModel, EditSnapshotViewModelParameter>(param);
            }
        }
        
        /// <summary>
        /// The tab switch is requested without awaiting it, then the player is minimized.
        /// </summary>
        private void OnNavigateToMyDecksPage()
        {
            ButtonClick("LiveStreamHome");
            _ = Navigation.ChangePresentation(new SwitchToTabPresentationHint(TabPageEnum.MyDecks));
            MinimizePlayer();
        }

        private async void OnChangeDeck()
        {
            ButtonClick("LiveStreamChangeDeck");
            // Tablets and Windows show deck selection as a form sheet; other devices navigate with
            // the back stack cleared.
            if (Utils.Device.IsTablet || Utils.Device.IsWindows)
            {
                await Navigation.Navigate<CreateSearchDeckViewModel>(PresentationHints.BundlePresentedFormSheetCustomized);
            }
            else
            {
                await Navigation.Navigate<CreateSearchDeckViewModel>(PresentationHints.BundleBackstackClear);
            }
        }

        private async void OnShowSnapshots()
        {
            await Navigation.Navigate<LiveStreamGalleryViewModel>(PresentationHints.BundlePresentedModally);
        }

        /// <summary>
        /// A null snapshot still tracks the click but opens nothing. With no deck selected, reading
        /// SelectedDeck.Id throws inside this async void method.
        /// </summary>
        private async void OnShowGallery(Snapshot snapshot)
        {
            ButtonClick("LiveStreamShowGallery");
            if (snapshot != null)
            {
                // Touch tablets also broadcast which snapshot is shown before navigating.
                if(Utils.Device.IsTouch && Utils.Device.IsTablet)
                {
                    _messenger.Publish(new ShowSnapshotMessage(this, SelectedDeck.Id, snapshot.Id));
                }

                var param = new SnapshotViewModelParameter
                {
                    DeckId = SelectedDeck.Id,
                    SnapshotId = snapshot.Id
                };

                // Minimize if iPhone or Android
                if (Utils.Device.IsPhone)
                {
                    // The minimize hint is awaited, so phones shrink the player before the modal
                    // snapshot view opens.
                    await Navigation.ChangePresentation(new MinimizePlayerPresentationHint());
                }

                await Navigation.Navigate<SnapshotViewModel, SnapshotViewModelParameter>(param, PresentationHints.BundlePresentedModally);
            }
        }

        /// <summary>
        /// While a popup is shown, the click is tracked but the player stays as it is. Coming from
        /// Minimized, the state setter starts one reload and Mac starts another here.
        /// </summary>
        private void OnFullScreenClicked()
        {
            ButtonClick("LiveStreamMaximizePlayer");
            if (_canMaximizeStream)
            {
                MaximizePlayer();
                LiveStreamScreenState = LiveStreamScreenStateEnum.Maximized;
                _gstreamerService.EnableZoom(true, true);
                
                if(Utils.Device.IsMac)
                {
                    RefreshSnapshots().Forget();     
                }
            }
        }

        /// <summary>
        /// A tap toggles the overlay within the current size group: minimized states toggle among
        /// themselves, maximized states among themselves.
        /// </summary>
        private void ShowOrHideButtonOverlay()
        {
            if (IsPlayerMinimized)
            {
                OnShowMiniPlayerButtonOverlay();
                return;
            }

            OnShowLiveStreamButtonOverlay();
        }

        private void OnShowLiveStreamButtonOverlay()
        {
            // Only the two maximized states toggle; any other state is left as it is, though zoom
            // is still applied below.
            if (LiveStreamScreenState == LiveStreamScreenStateEnum.Maximized)
            {
                LiveStreamScreenState = LiveStreamScreenStateEnum.MaximizedWithButtons;
            }
            else if (LiveStreamScreenState == LiveStreamScreenStateEnum.MaximizedWithButtons)
            {
                LiveStreamScreenState = LiveStreamScreenStateEnum.Maximized;
            }
            
            _gstreamerService.EnableZoom(true, true);
        }

        private void OnShowMiniPlayerButtonOverlay()
        {
            // Only the two minimized states toggle; zoom is set the same way in either case.
            if (LiveStreamScreenState == LiveStreamScreenStateEnum.Minimized)
            {
                LiveStreamScreenState = LiveStreamScreenStateEnum.MinimizedWithButtons;
            }
            else if (LiveStreamScreenState == LiveStreamScreenStateEnum.MinimizedWithButtons)
            {
                LiveStreamScreenState = LiveStreamScreenStateEnum.Minimized;
            }
            
            _gstreamerService.EnableZoom(false, false);
        }

        private void OnSnapshotSaved(SnapshotUpdatedMessage message)
        {
            // The snapshot is removed from the image cache before the list reloads, so the reload
            // does not reuse the cached entry.
            _imageCacheService.RemoveSnapshot(message.Snapshot);
            RefreshSnapshots().Forget();
        }

        private void OnPopupShown(PopupShownMessage message)
        {
            // Full-screen clicks stay blocked until a message reports the popup as no longer
            // shown. The maximize message does not check this flag.
            _canMaximizeStream = !message.PopupShown;
        }

        private async void OnMaximize(PlayerMaximizeMessage message)
        {
            try
            {
                // Coming from Minimized, this assignment starts a reload through the setter, and
                // the awaited reload below is a second one.
                LiveStreamScreenState = LiveStreamScreenStateEnum.Maximized;
                _gstreamerService.EnableZoom(true, true);
                
                // The overlay is shown at most once while the global flag stays set. The flag is
                // set only after navigation returns, so a navigation failure leaves it unset for
                // the next maximize.
                if (_settingsService.ShouldShowLiveStreamOverlay && !GlobalState.Instance.HasSeenOverLayAfterDisconnecting)
                {
                    await Navigation.Navigate<LiveStreamOverlayViewModel>(PresentationHints.BundlePresentAsChildVC);
                    GlobalState.Instance.HasSeenOverLayAfterDisconnecting = true;
                }
                
                await RefreshSnapshots();
            }
            catch (Exception e)
            {
                TrackException(e);
            }
        }

        private void OnMinimize(PlayerMinimizeMessage message)
        {
            IsSnapshotCollectionViewVisible = false;
            // The player goes to MinimizedWithButtons rather than Minimized, so a later maximize
            // does not trigger the setter's reload; OnMaximize reloads on its own.
            LiveStreamScreenState = LiveStreamScreenStateEnum.MinimizedWithButtons;
            _gstreamerService.EnableZoom(false, false);
        }
        
        /// <summary>
        /// Both message handlers only reload the list for whatever deck global state holds now.
        /// </summary>
        private async void DeckSelectionChanged(DeckSelectionChangedMessage msg)
        {
            try
            {
                await RefreshSnapshots();
            }
            catch (Exception e)
            {
                TrackException(e);
            }
        }

        private async void OnDeckDeleted(DeckDeletedMessage message)
        {
            try
            {
                await RefreshSnapshots();
            }
            catch (Exception e)
            {
                TrackException(e);
            }
        }

        /// <summary>
        /// The status argument is not inspected; CanTakeSnapshot reads the service directly, so
        /// re-raising is enough for bindings to pick up the change.
        /// </summary>
        public void OnStatusChanged(GStreamerStatus status)
        {
            RaisePropertyChanged(() => CanTakeSnapshot);
            RaisePropertyChanged(() => CanShowLoading);
            
            UpdateConnectionWarning();
        }

        /// <summary>
        /// Async void and not awaited by its callers. The status is read after the network check
        /// completes. Example: on that network with the stream not Playing the warning shows; off
        /// that network it is hidden whatever the stream status.
        /// </summary>
        private async void UpdateConnectionWarning()
        {
            var isConnected = await _networkService.IsConnectedToCBNetwork();
            ShowConnectionWarning = _gstreamerService.Status != GStreamerStatus.Playing && isConnected;
        }

        /// <summary>
        /// The flag is inverted: show true sets ShouldHideConnectingMessage to false.
        /// </summary>
        public void ShowConnectingMessage(bool show)
        {
            ShouldHideConnectingMessage = !show;
        }
    }
}
