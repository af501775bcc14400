/*
 * Shows the snapshots of the deck held in GlobalState during a live stream and routes taps on them
 * to viewer, editor or deck-list navigation. Each time the view appears, RefreshSnapshots loads
 * the deck's small snapshots and attaches the shared edit and gallery commands to every item. Item
 * views can therefore bind to commands owned by this view model. Commands are created lazily once
 * and then reused. FolderName and the refresh both read GlobalState.Instance.SelectedDeck, so a
 * deck must be selected before the view is shown.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using Fentenex.Quavodor.Core.Messages;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.Utils.Extensions;
using Fentenex.Quavodor.Core.ViewModels;
using Fentenex.Quavodor.Core.ViewModels.Base;
using Fentenex.Quavodor.Core.ViewPresentation;

namespace Fentenex.Quavodor.Core
{
    public class LiveStreamGalleryViewModel : BaseViewModel
    {
        private readonly ISnapshotRepository _snapshotRepository;

        private MvxCommand<Snapshot> _showSnapshotGalleryCommand;
        private MvxCommand<Snapshot> _editSnapshotCommand;
        private MvxCommand _closeCommand;
        private MvxCommand _navigateToMyDecksPageCommand;
        private ObservableCollection<Snapshot> _snapShots;
        public ObservableCollection<Snapshot> SnapShots
        {
            get => _snapShots;
            set
            {
                if (Equals(SnapShots, value))
                {
                    return;
                }

                _snapShots = value;
                RaisePropertyChanged(() => SnapShots);
            }
        }

        public string TxtClose => I18n.Translate("Close");
        public string TxtChangeFolder => I18n.Translate("Change-Folder");
        public string TxtOpenFolder => I18n.Translate("Open-Folder");

        /// <summary>
        /// Read from GlobalState on each access; no change is raised for it when the selected deck
        /// changes.
        /// </summary>
        public string FolderName => GlobalState.Instance.SelectedDeck.Name;

        public ICommand ShowSnapshotGalleryCommand
        {
            get
            {
                this._showSnapshotGalleryCommand =
                    this._showSnapshotGalleryCommand ?? new MvxCommand<Snapshot>(this.OnShowSnapshotGallery);
                return this._showSnapshotGalleryCommand;
            }
        }

        public ICommand EditSnapshotCommand
        {
            get
            {
                this._editSnapshotCommand =
                    this._editSnapshotCommand ?? new MvxCommand<Snapshot>(this.OnEditSnapshot);
                return this._editSnapshotCommand;
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                this._closeCommand =
                    this._closeCommand ?? new MvxCommand(this.OnClose);
                return this._closeCommand;
            }
        }

        public ICommand NavigateToMyDecksPageCommand
        {
            get
            {
                this._navigateToMyDecksPageCommand =
                    this._navigateToMyDecksPageCommand ?? new MvxCommand(this.OnNavigateToMyDecksPage);
                return this._navigateToMyDecksPageCommand;
            }
        }

        public LiveStreamGalleryViewModel(ISnapshotRepository snapshotRepository)
        {
            _snapshotRepository = snapshotRepository;
        }

        /// <summary>
        /// The refresh runs only when the view appears, not when it disappears.
        /// </summary>
        public override async void DidAppear(bool didAppear)
        {
            base.DidAppear(didAppear);
            if (didAppear)
            {
                await this.RefreshSnapshots();
            }
        }

        /// <summary>
        /// The refresh snapshots displayed
        /// </summary>
        public async Task RefreshSnapshots()
        {
            // Loading is set before the try, so finally always pairs it with a reset, even when
            // the repository call throws.
            this.SetLoading(true);
            try
            {
                var snapshots = await this._snapshotRepository.GetSmallSnapshotsAsync(GlobalState.Instance.SelectedDeck.Id);
                // Replacing the collection always raises a SnapShots change, because a new
                // instance never equals the old one.
                this.SnapShots = new ObservableCollection<Snapshot>(snapshots);
                if (this.SnapShots != null)
                {
                    // Each snapshot carries this view model's command instances, so item views can
                    // bind to them.
                    foreach (var snapshot in this.SnapShots)
                    {
                        snapshot.EditSnapshotCommand = this.EditSnapshotCommand;
                        snapshot.ShowGalleryCommand = this.ShowSnapshotGalleryCommand;
                    }
                }
            }
            finally
            {
                this.SetLoading(false);
            }
        }

        /// <summary>
        /// Shows the snapshot gallery.
        /// </summary>
        private async void OnShowSnapshotGallery(Snapshot snapshot)
        {
            // The click is recorded before the null check, so taps with no snapshot are still
            // logged.
            ButtonClick("LiveStreamShowGallery");
            if (snapshot != null)
            {
                // The viewer gets the current deck id along with the snapshot id.
                var parameter = new SnapshotViewModelParameter
                {
                    DeckId = GlobalState.Instance.SelectedDeck.Id,
                    SnapshotId = snapshot.Id
                };
                await this.Navigation.Navigate<SnapshotViewModel, SnapshotViewModelParameter>(parameter);
            }
        }

        private async void OnEditSnapshot(Snapshot selectedSnapshot)
        {
            ButtonClick("LiveStreamEditSnapshot");
            if (selectedSnapshot == null)
            {
                return;
            }

            // Only the snapshot id is passed to the editor, unlike the viewer, which also gets the
            // deck.
            await Navigation.Navigate<EditSnapshotViewModel, EditSnapshotViewModelParameter>(
                new EditSnapshotViewModelParameter
                {
                    SnapshotId = selectedSnapshot.Id
                });
        }

        private void OnClose()
        {
            Navigation.Close(this);
        }

        private void OnNavigateToMyDecksPage()
        {
            ButtonClick("LiveStreamHome");
            // On phones the gallery closes first; then, on every device, the player is minimized
            // and the MyDecks tab is selected, in that order.
            if (Device.IsPhone)
            {
                Navigation.Close(this);
            }
            Navigation.ChangePresentation(new MinimizePlayerPresentationHint());
            Navigation.ChangePresentation(new SwitchToTabPresentationHint(TabPageEnum.MyDecks));
        }
    }
}
