/*
 * Shows one deck's snapshots as a two-column grid fragment inside the main view model's content
 * frame, and routes list gestures and popup menu choices to view-model commands. OnCreateView
 * builds the SnapshotAdapter, binds it to the view model's Snapshots and attaches the touch
 * helper. It also creates both popups and gives the view model a callback for redrawing one
 * changed snapshot. OnStart subscribes every handler and sets up the grid; OnStop dismisses the
 * popups and removes exactly the same handlers, so a stop/start cycle never subscribes twice.
 * Adapter callbacks turn positions into snapshots through the adapter's SnapshotsTemp list before
 * executing commands.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.ViewModels;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Android.App;
using Square.Picasso;
using MvvmCross.Binding.BindingContext;
using PopupMenu = Android.Widget.PopupMenu;

namespace Fentenex.Quavodor.Droid
{
    [MvxFragmentPresentation(
    typeof(DroidMainViewModel),
    Resource.Id.content_frame,
    true)]
    [Register("fentenex.quavodor.droid.DecksDetailsView")]
    public class DecksDetailsView : BaseFragmentView<DecksDetailsViewModel>
    {
        ImageButton backBtn;
        ImageButton optionsDeckBtn;
        ImageButton btnShareSnapshots;

        SnapshotAdapter snapshotAdapter;

        PopupMenu deckOptionsPopup;
        PopupMenu sharePopup;

        protected override int LayoutId => Resource.Layout.fragment_decks_details;

        MvxRecyclerView snapshotsList;
        RecyclerView.ItemDecoration gridDividerDecoration;

        ItemTouchHelper itemTouchHelper;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            backBtn = view.FindViewById<ImageButton>(Resource.Id.btn_back);
            optionsDeckBtn = view.FindViewById<ImageButton>(Resource.Id.btn_options);
            btnShareSnapshots = view.FindViewById<ImageButton>(Resource.Id.btn_share);

            // The adapter receives four methods of this view: a selection recount, a click by
            // position, a rename by position and an order save. Each resolves positions against
            // SnapshotsTemp.
            snapshotAdapter = new SnapshotAdapter((IMvxAndroidBindingContext)BindingContext, UpdateSelectionCount, ItemClickAction, ItemRenameAction, ItemOrderAction);
            snapshotsList = view.FindViewById<MvxRecyclerView>(Resource.Id.rv_snapshots);
            snapshotsList.Adapter = snapshotAdapter;

            // Touch gestures on the list go through SnapshotItemTouchHelper, which holds the same
            // adapter instance so it can act on its items.
            SnapshotItemTouchHelper snapshotItemTouchHelper = new SnapshotItemTouchHelper(snapshotAdapter);
            itemTouchHelper = new ItemTouchHelper(snapshotItemTouchHelper);
            itemTouchHelper.AttachToRecyclerView(snapshotsList);

            snapshotsList.HasFixedSize = true;

            var set = this.CreateBindingSet<DecksDetailsView, DecksDetailsViewModel>();
            // ItemsSource follows the view model's Snapshots through MvvmCross binding; nothing
            // reaches the adapter until the set is applied.
            set.Bind(snapshotAdapter).For(x => x.ItemsSource).To(vm => vm.Snapshots);
            set.Apply();

            // The decoration is only created here; it is added to the list in
            // SetupGridLinearLayout, which runs on each start.
            gridDividerDecoration = new GridDividerDecoration(this.Context);

            // The PropertyChanged handler is hooked only in OnStart, so the adapter's IsEditMode
            // is not updated by this reset; the view model's selection state is cleared before the
            // view is shown.
            CurrentViewModel.CancelSnapshotMultiSelectionCommand.Execute();

            deckOptionsPopup = new DeckOptionsPopupMenu(Activity, optionsDeckBtn, true, true);
            sharePopup = new SharePopupMenu(Activity, btnShareSnapshots, true, true);

            // The view model calls this back with a changed snapshot so that only that one cell is
            // redrawn instead of the whole list.
            CurrentViewModel.UpdateSnapshot = OnUpdateSnapshot;

            return view;
        }

        /// <summary>
        /// When loads callbacks
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();

            // Each subscription here has a matching removal in OnStop; keep the two lists in step
            // or handlers will fire twice after a restart.
            backBtn.Click += OnBackBtnClick;
            optionsDeckBtn.Click += OnOptionsDeckBtnClick;
            CurrentViewModel.PropertyChanged += OnDecksDetailsViewModelPropertyChanged;
            deckOptionsPopup.MenuItemClick += MenuItemClick;
            btnShareSnapshots.Click += OnBtnShareSnapshotsClick;
            sharePopup.MenuItemClick += ShareMenuItemClick;

            // A new GridLayoutManager is created on every start, replacing the previous one.
            SetupGridLinearLayout();
        }

        /// <summary>
        /// When listening callbacks stop
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();

            // Dismissing before unsubscribing keeps a popup from staying open after the fragment
            // stops with no handler attached.
            sharePopup.Dismiss();
            deckOptionsPopup.Dismiss();

            backBtn.Click -= OnBackBtnClick;
            optionsDeckBtn.Click -= OnOptionsDeckBtnClick;
            CurrentViewModel.PropertyChanged -= OnDecksDetailsViewModelPropertyChanged;
            deckOptionsPopup.MenuItemClick -= MenuItemClick;
            btnShareSnapshots.Click -= OnBtnShareSnapshotsClick;
            sharePopup.MenuItemClick -= ShareMenuItemClick;
        }


        void OnBackBtnClick(object sender, EventArgs e)
        {
            Activity.OnBackPressed();
        }

        /// <summary>
        /// The position is found by matching Id in a copy of Snapshots, then that slot is replaced
        /// and redrawn. For example, with snapshot Ids [7, 9, 12] and an update for Id 9, the index
        /// is 1, Snapshots[1] is replaced and only item 1 is notified. It expects a snapshot with
        /// that Id to be present.
        /// </summary>
        private void OnUpdateSnapshot(Snapshot snapshot)
        {
            var index = CurrentViewModel.Snapshots.ToList().FindIndex(x => x.Id == snapshot.Id);
            CurrentViewModel.Snapshots[index] = snapshot;
            snapshotAdapter.NotifyItemChanged(index);
        }

        /// <summary>
        /// Called by the adapter when a checkbox selection changes, so the view model can recount
        /// the selected snapshots.
        /// </summary>
        private void UpdateSelectionCount()
        {
            CurrentViewModel.UpdateSnapshotMultiSelectionCountCommand.Execute();
        }

        private void ItemClickAction(int index)
        {
            // The position is looked up in SnapshotsTemp, the adapter's current order, not in the
            // bound Snapshots collection.
            CurrentViewModel.SelectSnapshotCommand.Execute(snapshotAdapter.SnapshotsTemp[index]);
        }

        private void ItemOrderAction()
        {
            // The whole SnapshotsTemp list is passed, so the view model receives the complete
            // order after a drag, not just the moved item.
            CurrentViewModel.SaveSnapshotOrderCommand.Execute(snapshotAdapter.SnapshotsTemp);
        }

        private void ItemRenameAction(int index)
        {
            // Like a click, rename uses the adapter's SnapshotsTemp, so the index matches the
            // order the user sees after dragging.
            CurrentViewModel.StartChangeSnapshotNameCommand.Execute(snapshotAdapter.SnapshotsTemp[index]);
        }

        private void OnOptionsDeckBtnClick(object sender, EventArgs e)
        {
            deckOptionsPopup.Show();
        }

        private void OnDecksDetailsViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the multi-selection flag matters here. The adapter's edit flag mirrors it, and
            // the whole list is redrawn because every visible cell changes how it reacts to taps.
            if(e.PropertyName.Equals(nameof(CurrentViewModel.IsInSnapshotMultiSelectionMode)))
            {
                if(CurrentViewModel.IsInSnapshotMultiSelectionMode)
                {
                    snapshotAdapter.IsEditMode = true;
                }
                else
                {
                    snapshotAdapter.IsEditMode = false;
                }
                snapshotAdapter.NotifyDataSetChanged();
            }
        }

        private void SetupGridLinearLayout()
        {

            // Two columns per row.
            var layoutManager = new GridLayoutManager(this.Context, 2);
            snapshotsList.SetLayoutManager(layoutManager);
            snapshotsList.HasFixedSize = true;

            // Removing first keeps at most one copy of this decoration, since this method runs on
            // each OnStart.
            snapshotsList.RemoveItemDecoration(gridDividerDecoration);
            snapshotsList.AddItemDecoration(gridDividerDecoration);
            this.snapshotAdapter.LayoutManagerType = ELayoutManager.Grid;

            snapshotAdapter.NotifyDataSetChanged();
        }

        private void MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            // Menu item ids are cast straight to EDeckOptions, so they must equal the enum values;
            // an id with no case does nothing.
            switch ((EDeckOptions)e.Item.ItemId)
            {

                case EDeckOptions.RenameFolder:
                    // Only the folder rename is wrapped in GetStoragePermissionAsync; the other
                    // options execute directly.
                    this.GetStoragePermissionAsync(() => CurrentViewModel.RenameFolderCommand.Execute());
                    break;
                case EDeckOptions.EditPresentor:
                    CurrentViewModel.EditPresenterCommand.Execute();
                    break;
                case EDeckOptions.EditLocation:
                    CurrentViewModel.EditLocationCommand.Execute();
                    break;
                case EDeckOptions.Select:
                    CurrentViewModel.StartSnapshotsMultiSelectionCommand.Execute();
                    break;
                case EDeckOptions.DeleteFolder:
                    CurrentViewModel.DeleteFolderCommand.Execute();
                    break;
            }
        }

        private void ShareMenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            // Item ids are cast to EShareType. Both gallery saves go through
            // GetStoragePermissionAsync, while the PDF shares execute directly.
            switch ((EShareType)e.Item.ItemId)
            {
                case EShareType.SaveToGalleryWithRemarks:
                    this.GetStoragePermissionAsync(() => CurrentViewModel.ShareSnapshotMultiSelectionWithRemarksAsImageCommand.Execute());
                    break;
                case EShareType.SaveToGalleryWithoutRemarks:
                    this.GetStoragePermissionAsync(() => CurrentViewModel.ShareSnapshotMultiSelectionWithoutRemarksAsImageCommand.Execute());
                    break;
                case EShareType.SharePdfWithRemarks:
                    CurrentViewModel.ShareSnapshotMultiSelectionWithRemarksAsPdfCommand.Execute();
                    break;
                case EShareType.SharePdfWithoutRemarks:
                    CurrentViewModel.ShareSnapshotMultiSelectionWithoutRemarksAsPdfCommand.Execute();
                    break;
            }
        }

        void OnBtnShareSnapshotsClick(object sender, EventArgs e)
        {
            sharePopup.Show();
        }
    }
}
