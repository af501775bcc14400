/*
 * Base view model for screens that list snapshots, with a multi-selection mode and commands to
 * rename, open, tag, share and delete snapshots. Selection is kept on each Snapshot's IsSelected
 * flag. SnapshotMultiSelectionCount is recomputed from those flags and drives the button state and
 * title. Derived classes fill Snapshots and override ReloadDataAsync, which deletion calls to
 * refresh the list. Renames are saved through the repository and reported through the
 * UpdateSnapshot callback. Deletion ends by publishing a DeckUpdatedMessage for the globally
 * selected deck.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using PCLStorage;
using PDFjet.NET;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.Services.Interfaces;
using Fentenex.Quavodor.Core.ViewPresentation;
using FileAccess = PCLStorage.FileAccess;

namespace Fentenex.Quavodor.Core.ViewModels.Base
{
    public class BaseSnapshotListViewModel : BaseViewModel
    {
        protected readonly ISnapshotRepository _snapshotRepository;
        protected readonly IFileService _fileService;
        private readonly IExceptionService _exceptionService;
        private readonly IShareService _shareService;
        private readonly IPdfService _pdfService;
        private readonly IMvxMessenger _messenger;
        private ObservableCollection<Snapshot> _snapshots;
        private int _snapshotMultiSelectionCount;
        private bool _isInSnapshotMultiSelectionMode;
        private bool _useSelectedDeck;
        private Action<Snapshot> _updateSnapshot;

        public ObservableCollection<Snapshot> Snapshots
        {
            get => _snapshots;
            set
            {
                // For a collection, Equals compares references. Assigning the same instance raises
                // nothing, while a new instance holding the same items still notifies.
                if (Equals(Snapshots, value))
                {
                    return;
                }

                _snapshots = value;
                // IsEmpty and the two commands are announced when the collection is replaced. They
                // are not re-announced when items are added to or removed from the current
                // collection.
                RaisePropertyChanged(() => IsEmpty);
                RaisePropertyChanged(() => UpdateSnapshotMultiSelectionCountCommand);
                RaisePropertyChanged(() => SelectAllSnapshotCommand);
                RaisePropertyChanged(() => Snapshots);
            }
        }

        /// <summary>
        /// True both for a null collection and for one with zero items.
        /// </summary>
        public bool IsEmpty => Snapshots == null || Snapshots.Count == 0;

        public int SnapshotMultiSelectionCount
        {
            get => _snapshotMultiSelectionCount;
            set
            {
                if (_snapshotMultiSelectionCount == value)
                {
                    return;
                }

                // The count feeds the button state and the title, so both are re-announced. For
                // example, going from 0 to 2 enables the button and switches the title to the
                // count text.
                _snapshotMultiSelectionCount = value;
                RaisePropertyChanged(() => SnapshotMultiSelectionButtonIsEnabled);
                RaisePropertyChanged(() => MultiSelectionCountTitle);
                RaisePropertyChanged(() => SnapshotMultiSelectionCount);
            }
        }

        public bool IsInSnapshotMultiSelectionMode
        {
            get => _isInSnapshotMultiSelectionMode;
            set
            {
                if (_isInSnapshotMultiSelectionMode == value)
                {
                    return;
                }

                _isInSnapshotMultiSelectionMode = value;
                RaisePropertyChanged(() => IsInSnapshotMultiSelectionMode);
            }
        }

        public string TxtSelect => I18n.Translate("Select");

        /// <summary>
        /// When true, opening a snapshot also passes the id of the globally selected deck.
        /// </summary>
        public bool UseSelectedDeck
        {
            get => _useSelectedDeck;
            set
            {
                if (_useSelectedDeck == value)
                {
                    return;
                }

                _useSelectedDeck = value;
                RaisePropertyChanged(() => UseSelectedDeck);
            }
        }

        public bool SnapshotMultiSelectionButtonIsEnabled => SnapshotMultiSelectionCount > 0;

        /// <summary>
        /// Callback set by the owner to learn of a renamed snapshot. It is invoked after the
        /// repository update, and a null value skips the call.
        /// </summary>
        public Action<Snapshot> UpdateSnapshot
        {
            get => _updateSnapshot;
            set
            {
                if (Equals(UpdateSnapshot, value))
                {
                    return;
                }

                _updateSnapshot = value;
                RaisePropertyChanged(() => UpdateSnapshot);
            }
        }

        public string MultiSelectionCountTitle => GetCountTitle();

        #region Commands

        /// <summary>
        /// Each command is created on first access and cached in its field, so every later read
        /// returns the same instance.
        /// </summary>
        MvxCommand<Snapshot> _addTagsCommand;
        public System.Windows.Input.ICommand AddTagsCommand
        {
            get
            {
                _addTagsCommand = _addTagsCommand ?? new MvxCommand<Snapshot>(OnAddTags);
                return _addTagsCommand;
            }
        }

        MvxCommand<Snapshot> _startChangeSnapshotNameCommand;
        public System.Windows.Input.ICommand StartChangeSnapshotNameCommand
        {
            get
            {
                _startChangeSnapshotNameCommand = _startChangeSnapshotNameCommand ?? new MvxCommand<Snapshot>(OnStartChangeSnapshotName);
                return _startChangeSnapshotNameCommand;
            }
        }

        MvxCommand<Snapshot> _selectSnapshotCommand;
        public System.Windows.Input.ICommand SelectSnapshotCommand
        {
            get
            {
                _selectSnapshotCommand = _selectSnapshotCommand ?? new MvxCommand<Snapshot>(OnSelectSnapshot);
                return _selectSnapshotCommand;
            }
        }

        MvxCommand _updateSnapshotMultiSelectionCountCommand;
        public System.Windows.Input.ICommand UpdateSnapshotMultiSelectionCountCommand
        {
            get
            {
                _updateSnapshotMultiSelectionCountCommand = _updateSnapshotMultiSelectionCountCommand ?? new MvxCommand(OnUpdateSnapshotMultiSelectionCount);
                return _updateSnapshotMultiSelectionCountCommand;
            }
        }

        MvxCommand _startSnapshotMultiSelectionCommand;
        public System.Windows.Input.ICommand StartSnapshotMultiSelectionCommand
        {
            get
            {
                _startSnapshotMultiSelectionCommand = _startSnapshotMultiSelectionCommand ?? new MvxCommand(OnStartSnapshotMultiSelection);
                return _startSnapshotMultiSelectionCommand;
            }
        }

        MvxCommand _cancelSnapshotMultiSelectionCommand;
        public System.Windows.Input.ICommand CancelSnapshotMultiSelectionCommand
        {
            get
            {
                _cancelSnapshotMultiSelectionCommand = _cancelSnapshotMultiSelectionCommand ?? new MvxCommand(OnCancelSnapshotMultiSelection);
                return _cancelSnapshotMultiSelectionCommand;
            }
        }

        MvxCommand _deleteSnapshotMultiSelectionCommand;
        public System.Windows.Input.ICommand DeleteSnapshotMultiSelectionCommand
        {
            get
            {
                _deleteSnapshotMultiSelectionCommand = _deleteSnapshotMultiSelectionCommand ?? new MvxCommand(OnDeleteSnapshotMultiSelection);
                return _deleteSnapshotMultiSelectionCommand;
            }
        }

        MvxCommand _selectAllSnapshotCommand;
        public System.Windows.Input.ICommand SelectAllSnapshotCommand
        {
            get
            {
                _selectAllSnapshotCommand = _selectAllSnapshotCommand ?? new MvxCommand(OnSelectAllSnapshotCommand);
                return _selectAllSnapshotCommand;
            }
        }

        MvxCommand _moveToSnapshotCommand;
        public System.Windows.Input.ICommand MoveToSnapshotCommand
        {
            get
            {
                _moveToSnapshotCommand = _moveToSnapshotCommand ?? new MvxCommand(OnMoveToSnapshotCommand);
                return _moveToSnapshotCommand;
            }
        }

        #endregion

        /// <summary>
        /// Leaves the share, PDF, file, exception and messenger services unset. Members that need
        /// them, such as sharing and multi-delete, require the other constructor.
        /// </summary>
        public BaseSnapshotListViewModel(ISnapshotRepository snapshotRepository)
        {
            _snapshotRepository = snapshotRepository;
        }

 
        public BaseSnapshotListViewModel(ISnapshotRepository snapshotRepository,
                                         IShareService shareService,
                                         IPdfService pdfService,
                                         IFileService fileService,
                                         IExceptionService exceptionService,
                                         IMvxMessenger messenger)
        {
            _snapshotRepository = snapshotRepository;
            _shareService = shareService;
            _pdfService = pdfService;
            _fileService = fileService;
            _exceptionService = exceptionService;
            _messenger = messenger;
        }

        /// <summary>
        /// The default completes at once without doing anything. Derived lists override it so that
        /// a delete can refresh Snapshots.
        /// </summary>
        public virtual Task ReloadDataAsync() => Task.FromResult(0);

        public virtual void OnStartSnapshotMultiSelection()
        {
            HidePlayerOnTouchPhone();
            IsInSnapshotMultiSelectionMode = true;
        }

        /// <summary>
        /// Leaves selection mode, clears every IsSelected flag, resets the count to 0 and shows the
        /// player again. A confirmed delete ends with the same reset. A null Snapshots only skips
        /// the flag loop.
        /// </summary>
        public virtual void OnCancelSnapshotMultiSelection()
        {
            IsInSnapshotMultiSelectionMode = false;

            if (Snapshots != null)
            {
                foreach (var snapshot in Snapshots)
                {
                    snapshot.IsSelected = false;
                }
            }

            SnapshotMultiSelectionCount = 0;
            ShowPlayerOnTouchPhone();
        }

        /// <summary>
        /// Shares the selected snapshots either as one PDF or into the image gallery. Any
        /// exception, including one from a null Snapshots, is caught by the outer handler and
        /// tracked, and loading is turned off in every path.
        /// </summary>
        protected override async void OnShareSnapshotMultiSelection(bool withRemarks, bool asPdf)
        {
            try
            {
                SetLoading(true);
                var selectedSnapshots = Snapshots.Where(x => x.IsSelected).ToList();

                // The PDF path writes export.pdf, replacing an earlier export, reads it back from
                // RootFolder into PDFExport, and passes it to SavePdf only when Device.IsWindows,
                // IsDroid or IsMac is true. Errors here show an alert instead of being tracked.
                // The early return keeps this path out of the gallery code.
                if (asPdf)
                {
                    ButtonClick("ShareSnapshotAsPdf");

                    try
                    {
                        IFile file = await _fileService.CreateFileAsync("export.pdf", CreationCollisionOption.ReplaceExisting);
                        using(Stream pdfStream = await file.OpenAsync(FileAccess.ReadAndWrite))
                        {
                            await _pdfService.CreateSnapshotSelectionExportPdf(pdfStream, selectedSnapshots, withRemarks);
                            PDFExport = await _fileService.RootFolder.GetFileAsync("export.pdf");
                        }
                    
                        if (Device.IsWindows || Device.IsDroid || Device.IsMac)
                        {
                            await _shareService.SavePdf(PDFExport);
                        }
                    }
                    catch (Exception)
                    {
                        SetLoading(false);
                        await _exceptionService.ShowExceptionAlertAsync("Error", "Decks-Share-ErrorMessage", "Ok");
                    }
                    finally
                    {
                        SetLoading(false);
                    }

                    return;
                }

                ButtonClick("ShareSnapshotToGallery");
                // The player is shown again only when selection mode is not active.
                if(!IsInSnapshotMultiSelectionMode) ShowPlayerOnTouchPhone();
                await _shareService.SaveSnapshotsToImageGallery(selectedSnapshots, withRemarks);
            }
            catch(Exception e)
            {
                TrackException(e);
            }
            finally
            {
                SetLoading(false);
            }
        }

        async void OnAddTags(Snapshot snapshot)
        {
            // Opens the tag editor as a form sheet, passing the snapshot Id as RelationId.
            await Navigation.Navigate<SnapshotTagsDetailViewModel, SnapshotTagsDetailViewModelParameter>(new SnapshotTagsDetailViewModelParameter { RelationId = snapshot.Id },
                                                                                                         PresentationHints.BundlePresentedFormSheet(true));
        }

        /// <summary>
        /// Starts a rename by seeding NewName with the current Name and showing a cancellable
        /// prompt with that text. A null snapshot is ignored.
        /// </summary>
        void OnStartChangeSnapshotName(Snapshot snapshot)
        {
            if (snapshot == null)
            {
                return;
            }

            ButtonClick("ChangeSnapshotName");

            snapshot.NewName = snapshot.Name;

            var config = new PromptConfig
            {
                IsCancellable = true,
                CancelText = I18n.Translate("Cancel"),
                Title = I18n.Translate("Decks-Rename-Snapshot-Title"),
                Text = snapshot.NewName,
                Placeholder = I18n.Translate("Decks-Rename-Snapshot-Placeholder"),
                Message = I18n.Translate("Decks-Rename-Snapshot-Placeholder")
            };

            // Runs on both OK and cancel, so the player hidden before the prompt is shown again
            // either way. On cancel, NewName keeps the old name and nothing is saved.
            config.OnAction += (result) =>
            {
                ShowPlayerOnTouchPhone();

                if (result.Ok)
                {
                    snapshot.NewName = result.Text;

                    OnChangeSnapshotName(snapshot);
                }
            };

            HidePlayerOnTouchPhone();
            UserDialogs.Instance.Prompt(config);
        }

        /// <summary>
        /// Commits a rename. NewName is copied into Name and cleared before the update, so the
        /// repository stores the new name with no pending edit. The text is stored as given, even
        /// when empty.
        /// </summary>
        async void OnChangeSnapshotName(Snapshot snapshot)
        {
            if (snapshot == null)
            {
                return;
            }

            snapshot.Name = snapshot.NewName;
            snapshot.NewName = null;

            await _snapshotRepository.UpdateAsync(snapshot);

            UpdateSnapshot?.Invoke(snapshot);
        }

        /// <summary>
        /// With a count of 3 this returns 3 followed by the translated selected text. With 0 it
        /// returns the translated prompt to select screenshots.
        /// </summary>
        string GetCountTitle()
        {
            if (SnapshotMultiSelectionCount > 0)
            {
                return $"{SnapshotMultiSelectionCount} {I18n.Translate("Decks-ScreenshotSelected")}";
            }

            return I18n.Translate("Decks-Select-SelectScreenshot");
        }

        /// <summary>
        /// Opens the snapshot modally. The deck id is added only when UseSelectedDeck is set, and
        /// it is read from the global state at that moment.
        /// </summary>
        async void OnSelectSnapshot(Snapshot snapshot)
        {
            SnapshotViewModelParameter param;

            if (UseSelectedDeck)
            {
                param = new SnapshotViewModelParameter { DeckId = GlobalState.Instance.SelectedDeck.Id, SnapshotId = snapshot.Id };
            }
            else
            {
                param = new SnapshotViewModelParameter { SnapshotId = snapshot.Id };
            }
            
            await Navigation.Navigate<SnapshotViewModel, SnapshotViewModelParameter>(param, PresentationHints.BundlePresentedModally);
        }

        void OnUpdateSnapshotMultiSelectionCount()
        {
            // Counts the IsSelected flags across the whole collection. Setting the property then
            // updates the button and the title.
            SnapshotMultiSelectionCount = Snapshots.Count(x => x.IsSelected);
        }

        void OnMoveToSnapshotCommand()
        {
        }

        /// <summary>
        /// Marks every snapshot selected and re-announces Snapshots so bound items see the changed
        /// flags. The count is then recomputed, so 5 items give a count of 5.
        /// </summary>
        void OnSelectAllSnapshotCommand()
        {
            if (Snapshots != null)
            {
                foreach (var snapshot in Snapshots)
                {
                    snapshot.IsSelected = true;
                }
            }

            RaisePropertyChanged("Snapshots");

            OnUpdateSnapshotMultiSelectionCount();
        }

        /// <summary>
        /// Deletes the selected snapshots after a confirmation whose text is singular or plural by
        /// count. It then reloads the list and leaves selection mode.
        /// </summary>
        async void OnDeleteSnapshotMultiSelection()
        {
            try
            {
                var selectedSnapshots = Snapshots.Where(x => x.IsSelected).ToList();

                // An empty selection returns at once, but the finally block still turns loading
                // off and publishes the deck message.
                if (selectedSnapshots.Count == 0)
                {
                    return;
                }

                ButtonClick("DeleteSnapshots");
                // With 1 selected snapshot the singular message and title are used. With 2 or
                // more, the plural ones are used.
                var message = selectedSnapshots.Count() > 1
                              ? I18n.Translate("Decks-Delete-Snapshots-Message")
                              : I18n.Translate("Decks-Delete-Snapshot-Message");
                var title = selectedSnapshots.Count() > 1
                            ? I18n.Translate("Decks-Delete-Snapshots-Title")
                            : I18n.Translate("Decks-Delete-Snapshot-Title");

                HidePlayerOnTouchPhone();
                if (await UserDialogs.Instance.ConfirmAsync(message, title, I18n.Translate("Yes"), I18n.Translate("No")))
                {
                    SetLoading(true);

                    // Each snapshot is deleted on its own, and a failure is tracked without
                    // stopping the rest. A partial delete still reloads the list and leaves
                    // selection mode.
                    foreach (var snapshot in selectedSnapshots)
                    {
                        try
                        {
                            await _snapshotRepository.DeleteBySnapshotAsync(snapshot);
                        }
                        catch (Exception e)
                        {
                            TrackException(e);
                        }
                    }

                    await ReloadDataAsync();

                    OnCancelSnapshotMultiSelection();
                }
            }
            catch (Exception e)
            {
                TrackException(e);
            }
            finally
            {
                SetLoading(false);

                // Published in every outcome, including a declined confirmation, using the deck
                // currently selected in the global state.
                _messenger.Publish(new DeckUpdatedMessage(this, GlobalState.Instance.SelectedDeck));
            }
        }
    }
}
