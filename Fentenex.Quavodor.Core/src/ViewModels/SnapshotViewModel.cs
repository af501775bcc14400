/*
 * Shows one deck's snapshots as pages, or a single snapshot when no deck id is set, and tracks
 * which page is visible. The ids come from Prepare, from Init, or from a ShowSnapshotMessage
 * received while the view is loaded. DidAppearAsync turns them into Snapshots, SelectedSnapshot
 * and VisibleSnapshotIndex. Page changes from the view move the index and the selection through
 * OnPageChanged, and sharing exports the snapshot at that index as a PDF or to the image gallery.
 * Other commands toggle annotation display, open the editor and close the screen.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using PCLStorage;
using Fentenex.Quavodor.Core.Messages;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.Services.Interfaces;
using Fentenex.Quavodor.Core.Utils.Extensions;
using Fentenex.Quavodor.Core.ViewModels.Base;
using IO = System.IO;

namespace Fentenex.Quavodor.Core.ViewModels
{
    public class SnapshotViewModelParameter
    {
        public string DeckId { get; set; }
        public string SnapshotId { get; set; }
    }

    public class SnapshotViewModel : BaseViewModel<SnapshotViewModelParameter>
    {
        #region Properties
        public string TxtBack => I18n.Translate("Back");

        public string TxtClose => I18n.Translate("Close");

        public string TxtEdit => I18n.Translate("Edit");

        /// <summary>
        /// Compared by Equals, which for a List means the same instance, so each reload raises
        /// notifications. PageChangedCommand is raised before Snapshots.
        /// </summary>
        public List<Snapshot> Snapshots
        {
            get => snapshots;
            set
            {
                if (object.Equals(Snapshots, value)) return;
                snapshots = value;
                RaisePropertyChanged(() => PageChangedCommand);
                RaisePropertyChanged(() => Snapshots);
            }
        }

        public Snapshot SelectedSnapshot
        {
            get => selectedSnapshot;
            set
            {
                if (System.Object.Equals(selectedSnapshot, value)) return;
                selectedSnapshot = value;
                RaisePropertyChanged(() => SelectedSnapshot);
            }
        }

        private string _deckId;
        public string DeckId
        {
            get => _deckId;
            set
            {
                if (string.Equals(_deckId, value, System.StringComparison.Ordinal)) return;
                _deckId = value;
                RaisePropertyChanged(() => DeckId);
            }
        }

        private string _snapshotId;
        public string SnapshotId
        {
            get => _snapshotId;
            set
            {
                if (string.Equals(_snapshotId, value, System.StringComparison.Ordinal)) return;
                _snapshotId = value;
                RaisePropertyChanged(() => SnapshotId);
            }
        }

        /// <summary>
        /// Position of the shown page in Snapshots, read by sharing. It becomes -1 when the
        /// requested snapshot is not in the loaded list.
        /// </summary>
        private int visibleSnapshotIndex;
        public int VisibleSnapshotIndex
        {
            get => visibleSnapshotIndex;
            set
            {
                if (visibleSnapshotIndex == value) return;
                visibleSnapshotIndex = value;
                RaisePropertyChanged(() => VisibleSnapshotIndex);
            }
        }

        /// <summary>
        /// Annotations start visible. ShowHideCommand flips this flag and is notified along with
        /// it.
        /// </summary>
        private bool showAllAnnotations = true;
        public bool ShowAllAnnotations
        {
            get => showAllAnnotations;
            set
            {
                if (showAllAnnotations == value) return;
                showAllAnnotations = value;
                RaisePropertyChanged(() => ShowHideCommand);
                RaisePropertyChanged(() => ShowAllAnnotations);
            }
        }

        #endregion

        #region Commands

        public ICommand EditSnapshotCommand => _editSnapshotCommand = _editSnapshotCommand ?? new MvxCommand<Snapshot>(OnEditSnapshot);

        public ICommand CloseCommand => _closeCommand = _closeCommand ?? new MvxCommand(OnClose);

        public ICommand ShowHideCommand => _showHideCommand = _showHideCommand ?? new MvxCommand(() =>
        {
            ShowAllAnnotations = !ShowAllAnnotations;
        });

        private MvxCommand<int> _pageChangedCommand;
        public MvxCommand<int> PageChangedCommand =>
            _pageChangedCommand = _pageChangedCommand ?? new MvxCommand<int>(OnPageChanged);

        #endregion

        #region Fields
        /// <summary>
        /// Holds the ShowSnapshotMessage subscription between load and unload.
        /// </summary>
        private MvxSubscriptionToken _showSnapshotToken;
        private readonly ISnapshotRepository _snapshotRepository;
        private readonly IPdfService _pdfService;
        private readonly IExceptionService _exceptionService;
        private readonly IShareService _shareService;
        private readonly MvvmCross.Plugin.Messenger.IMvxMessenger _messenger;
        private readonly IFileService _fileService;
        private List<Snapshot> snapshots = new List<Snapshot>();
        private Snapshot selectedSnapshot;
        private MvxCommand<Snapshot> _editSnapshotCommand;
        private MvxCommand _closeCommand;
        private MvxCommand _showHideCommand;
        #endregion

        #region Constructors
        public SnapshotViewModel(ISnapshotRepository snapshotRepository,
                                 IPdfService pdfService,
                                 IExceptionService exceptionService,
                                 IShareService shareService,
                                 MvvmCross.Plugin.Messenger.IMvxMessenger messenger,
                                 IFileService fileService)
        {
            _snapshotRepository = snapshotRepository;
            _pdfService = pdfService;
            _exceptionService = exceptionService;
            _shareService = shareService;
            _messenger = messenger;
            _fileService = fileService;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Takes both ids from navigation. An empty DeckId makes DidAppearAsync load only the one
        /// snapshot.
        /// </summary>
        public override void Prepare(SnapshotViewModelParameter parameter)
        {
            base.Prepare(parameter);
            DeckId = parameter.DeckId;
            SnapshotId = parameter.SnapshotId;
        }

        /// <summary>
        /// Sets only SnapshotId and leaves DeckId as it is.
        /// </summary>
        public void Init(string snapshotId)
        {
            SnapshotId = snapshotId;
        }

        /// <summary>
        /// The subscription is made when the view loads and removed when it unloads. The null
        /// check stops repeated loads from subscribing twice.
        /// </summary>
        public override void DidLoad(bool didLoad)
        {
            base.DidLoad(didLoad);

            if (didLoad)
            {
                if (_showSnapshotToken == null)
                {
                    _showSnapshotToken = _messenger.SubscribeOnThreadPoolThread<ShowSnapshotMessage>(OnShowSnapshot);
                }
            }
            else
            {
                _messenger.RemoveMessage<ShowSnapshotMessage>(_showSnapshotToken);
                _showSnapshotToken = null;
            }
        }

        /// <summary>
        /// Branches on DeckId. With a deck id it loads all of the deck's snapshots and selects the
        /// one matching SnapshotId; without one it loads only SnapshotId and makes it the sole
        /// page.
        /// </summary>
        public async Task DidAppearAsync(bool didAppear)
        {
            if (didAppear)
            {
                if (!string.IsNullOrEmpty(DeckId))
                {
                    // everytime we show this page we need to reload the snapshots
                    // because the user coudl have deleted one of the other via deck overview
                    try
                    {
                        SetLoading(true); // there is no event after creating a new deck
                        Snapshots = (await _snapshotRepository.GetByDeckIdAsync(DeckId)).ToList();
                        // If no snapshot has that id, SelectedSnapshot is null and IndexOf gives
                        // -1; for example, a snapshot deleted elsewhere leaves no page selected.
                        SelectedSnapshot = Snapshots.FirstOrDefault(x => x.Id == SnapshotId);
                        VisibleSnapshotIndex = Snapshots.IndexOf(SelectedSnapshot);
                        // The setter skips equal values, so SelectedSnapshot is raised again after
                        // Snapshots and the index have changed.
                        RaisePropertyChanged(() => SelectedSnapshot);
                    }
                    catch (System.Exception ex)
                    {
                        TrackException(ex);
                    }
                    finally
                    {
                        SetLoading();
                    }
                }
                else
                {
                    // This branch sets no loading state and has no catch; its exceptions reach the
                    // caller, and OnShowSnapshot catches and tracks them.
                    SelectedSnapshot = await _snapshotRepository.GetByIdAsync(SnapshotId);
                    Snapshots = new List<Snapshot> { SelectedSnapshot };
                }
            }
        }

        /// <summary>
        /// The base override is synchronous, so the load is started and not awaited.
        /// </summary>
        public override void DidAppear(bool didAppear)
        {
            base.DidAppear(didAppear);
            DidAppearAsync(didAppear).Forget();
        }
        #endregion

        #region Command methods
        /// <summary>
        /// Stores the index even when it is out of range, but the selection follows only a valid
        /// index. With 3 snapshots, index 2 selects the last one and index 3 clears the selection.
        /// </summary>
        private void OnPageChanged(int index)
        {
            VisibleSnapshotIndex = index;

            if (Snapshots != null && index >= 0 && index < Snapshots.Count)
            {
                SelectedSnapshot = Snapshots[index];
            }
            else
            {
                SelectedSnapshot = null;
            }
        }

        /// <summary>
        /// Remembering the id lets the reload on the next appearance select the same snapshot
        /// again.
        /// </summary>
        private async void OnEditSnapshot(Snapshot snapshot)
        {
            SnapshotId = snapshot.Id;
            var parameter = new EditSnapshotViewModelParameter
            {
                SnapshotId = snapshot.Id
            };
            await Navigation.Navigate<EditSnapshotViewModel, EditSnapshotViewModelParameter>(parameter);
        }

        /// <summary>
        /// Shares only the snapshot at VisibleSnapshotIndex, wrapped in a one-element list for the
        /// services. An index of -1 or beyond the list throws here, and the outer catch tracks the
        /// exception.
        /// </summary>
        protected override async void OnShareSnapshotMultiSelection(bool withRemarks, bool asPdf)
        {
            try
            {
                SetLoading(true);
                var snapshot = Snapshots[VisibleSnapshotIndex];
                var selectedSnapshots = new List<Snapshot> { snapshot };
                if (asPdf)
                {
                    ButtonClick("ShareSnapshotAsPdf");
                    try
                    {
                        // The export always uses the same file name and replaces any earlier
                        // export before the PDF service writes into the open stream.
                        IFile pdf = await _fileService.CreateFileAsync("export.pdf", CreationCollisionOption.ReplaceExisting);
                        using (var pdfStream = await pdf.OpenAsync(FileAccess.ReadAndWrite))
                        {
                            await _pdfService.CreateSnapshotSelectionExportPdf(pdfStream, selectedSnapshots, withRemarks);

                            // The written file is looked up again by name in the root folder and
                            // kept in PDFExport.
                            PDFExport = await _fileService.RootFolder.GetFileAsync("export.pdf");
                        }

                        // Android and Mac save the PDF through the share service; on other
                        // platforms this method does nothing more with it.
                        if (Device.IsDroid || Device.IsMac)
                        {
                            await _shareService.SavePdf(PDFExport);
                        }
                    }
                    catch (System.Exception)
                    {
                        // PDF failures are shown to the user as an alert rather than tracked, and
                        // loading ends before the alert appears.
                        SetLoading();
                        await _exceptionService.ShowExceptionAlertAsync("Error", "Decks-Share-ErrorMessage", "Ok");
                    }
                    finally
                    {
                        SetLoading();
                    }
                }
                else
                {
                    ButtonClick("ShareSnapshotToGallery");
                    // The player is shown again before the gallery save.
                    ShowPlayerOnTouchPhone();
                    await _shareService.SaveSnapshotsToImageGallery(selectedSnapshots, withRemarks);
                }
            }
            catch (System.Exception ex)
            {
                TrackException(ex);
            }
            finally
            {
                SetLoading();
            }
        }

        private void OnClose()
        {
            Navigation.Close(this);
        }
        #endregion

        #region Try to avoid issues with ios user interactions
        /// <summary>
        /// Runs on a thread-pool thread, as subscribed in DidLoad. It swaps in the ids from the
        /// message and reloads as if the page had appeared. Being async void, it catches and tracks
        /// its own exceptions.
        /// </summary>
        private async void OnShowSnapshot(ShowSnapshotMessage msg)
        {
            try
            {
                DeckId = msg.SelectedDeckId;
                SnapshotId = msg.SelectedSnapshotId;
                await DidAppearAsync(true);
            }
            catch (System.Exception ex)
            {
                TrackException(ex);
            }
        }
        #endregion
    }
}
