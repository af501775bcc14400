/*
 * Android fragment for the general search screen. A text field drives the view model's search, a
 * category grid sets the selected category, and a RecyclerView shows matching snapshots through a
 * SearchAdapter bound to the view model's Snapshots. OnCreateView finds the widgets and builds the
 * adapter, decorations and share popup. OnResume subscribes the handlers and applies the list or
 * grid layout, and OnPause removes the same handlers, so the two must be kept in step. Tablets
 * switch layout with a radio group and phones with a checkbox; either toggle swaps layout manager
 * and decoration, then reloads data.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.RecyclerView;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Core.ViewModels;
using Fentenex.Quavodor.Droid.Fragments.Popups;
using PopupMenu = Android.Widget.PopupMenu;

namespace Fentenex.Quavodor.Droid
{
    [MvxFragmentPresentation(typeof(DroidMainViewModel), Resource.Id.content_frame, true)]
    [Register("fentenex.quavodor.droid.GeneralSearchView")]
    public class GeneralSearchView : BaseFragmentView<GeneralSearchViewModel>, AdapterView.IOnItemClickListener
    {
        EditText _txtSearchView;
        SearchAdapter _snapshotAdapter;
        ImageButton _shareDeckBtn;
        PopupMenu _sharePopup;
        RadioGroup _grpSnapshotsViewChange;
        CheckBox _chBxSnapshotsViewChange;

        MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView _snapshotsList;
        MvvmCross.Platforms.Android.Binding.Views.MvxGridView _searchTagGrid;

        /// <summary>
        /// Created once and reused, so RemoveItemDecoration can find the same instance that
        /// AddItemDecoration attached.
        /// </summary>
        GridDividerDecoration _gridDividerDecoration;
        DividerItemDecoration _lineDividerDecoration;

        protected override int LayoutId => Resource.Layout.view_search;

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            _txtSearchView = view.FindViewById<EditText>(Resource.Id.txtSearchView);

            _shareDeckBtn = view.FindViewById<ImageButton>(Resource.Id.ShareSnapshotBtn);

            _searchTagGrid = view.FindViewById<MvvmCross.Platforms.Android.Binding.Views.MvxGridView>(Resource.Id.SearchCategoriesGrid);

           
           
            // Only one of the two toggles is looked up, depending on IsTablet, and the other field
            // stays null. Every later use checks IsTablet again before touching either toggle.
            if (DroidConstants.IsTablet)
            {
                _grpSnapshotsViewChange = view.FindViewById<RadioGroup>(Resource.Id.grpSnapshotsView);
                // Starting with the list button checked makes the first OnResume apply the list
                // layout.
                _grpSnapshotsViewChange.Check(Resource.Id.rbtnSnapShotViewList);
            }
            else
            {
                _chBxSnapshotsViewChange = view.FindViewById<CheckBox>(Resource.Id.chBxSnapshotsView);
            }

            // The adapter passes UpdateSelectionCount and ItemClickAction on to each view holder
            // it creates, so checkbox changes and snapshot taps reach this fragment.
            _snapshotAdapter = new SearchAdapter((MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext)BindingContext, UpdateSelectionCount, ItemClickAction); 
            _snapshotsList = view.FindViewById<MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView>(Resource.Id.snapshotLeftList);
            _snapshotsList.Adapter = _snapshotAdapter; 
            // Binds the adapter's ItemsSource to the view model's Snapshots, so each search result
            // the view model publishes refills the list.
            var set = this.CreateBindingSet<GeneralSearchView, GeneralSearchViewModel>();
            set.Bind(_snapshotAdapter).For(x => x.ItemsSource).To(vm => vm.Snapshots);
            set.Apply();

            var totalMargins = Resources.GetDimension(Resource.Dimension.leftmargintoolbarFragments);
            _gridDividerDecoration = new GridDividerDecoration(Context);
            _lineDividerDecoration = new DividerItemDecoration(Context, Resource.Drawable.line_divider);

            // The popup is anchored to the share button. Its item ids are read back as EShareType
            // values in MenuItemClick.
            _sharePopup = new SharePopupMenu(Activity, _shareDeckBtn, true);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Handlers are attached here rather than in OnCreateView, so they are only active
            // while the fragment is resumed.
            _txtSearchView.TextChanged += OnTxtSearchViewTextChanged;
            _txtSearchView.EditorAction += OnTxtSearchEditorAction;
            _shareDeckBtn.Click += OnshareDeckBtnClick;
            _sharePopup.MenuItemClick += MenuItemClick;

            // Restores the grid's checked cell from the view model's SelectedCategoryIndex each
            // time the screen resumes.
            _searchTagGrid.OnItemClickListener = this;
            _searchTagGrid.SetItemChecked(CurrentViewModel.SelectedCategoryIndex, true);
            CurrentViewModel.PropertyChanged += OnGeneralSearchViewModelPropertyChanged;

            // The layout is reapplied from the toggle's current state on every resume, so a grid
            // or list choice survives pause and resume.
            if (DroidConstants.IsTablet)
            {
                _grpSnapshotsViewChange.CheckedChange += OnGrpSnapshotsViewChangeCheckedChange;

                if (_grpSnapshotsViewChange.CheckedRadioButtonId == Resource.Id.rbtnSnapShotViewGrid)
                {
                    SetupGridLinearLayout();
                }
                else
                {
                    SetupListLinearLayout();
                }
            }
            else
            {
                _chBxSnapshotsViewChange.CheckedChange += OnchBxSnapshotsViewChangeCheckedChange;

                if (_chBxSnapshotsViewChange.Checked)
                {
                    SetupGridLinearLayout();
                }
                else
                {
                    SetupListLinearLayout();
                }
            }
        }

        /// <summary>
        /// Detaches every handler added in OnResume. Without this, each pause and resume cycle
        /// would add another copy, and one event would run its handler several times.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            _txtSearchView.TextChanged -= OnTxtSearchViewTextChanged;
            _txtSearchView.EditorAction -= OnTxtSearchEditorAction;
            _shareDeckBtn.Click -= OnshareDeckBtnClick;
            _sharePopup.MenuItemClick -= MenuItemClick;

            CurrentViewModel.PropertyChanged -= OnGeneralSearchViewModelPropertyChanged;

            _searchTagGrid.OnItemClickListener = null;

            if (DroidConstants.IsTablet)
            {
                _grpSnapshotsViewChange.CheckedChange -= OnGrpSnapshotsViewChangeCheckedChange;
            }
            else
            {
                _chBxSnapshotsViewChange.CheckedChange -= OnchBxSnapshotsViewChangeCheckedChange;
            }
        }

        /// <summary>
        /// The tapped grid position becomes the selected category index in the view model.
        /// </summary>
        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            CurrentViewModel.SelectedCategoryIndex = position;
        }

        /// <summary>
        /// Only hides the keyboard when the IME search action is pressed; the search itself already
        /// runs on each text change.
        /// </summary>
        void OnTxtSearchEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == Android.Views.InputMethods.ImeAction.Search)
            {
                DroidUtils.HideKeyboard(Activity);
            }
        }

        void OnshareDeckBtnClick(object sender, EventArgs e) 
            => _sharePopup.Show();

        /// <summary>
        /// Gallery saves run their command only inside the storage permission callback, while PDF
        /// shares run their command directly.
        /// </summary>
        void MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            switch (((EShareType)e.Item.ItemId))
            {
                case EShareType.SaveToGalleryWithRemarks:
                    GetStoragePermissionAsync(() =>
                    {
                        CurrentViewModel.ShareSnapshotMultiSelectionWithRemarksAsImageCommand.Execute();
                    });
                    break;
                case EShareType.SaveToGalleryWithoutRemarks:
                    GetStoragePermissionAsync(() =>
                    {
                        CurrentViewModel.ShareSnapshotMultiSelectionWithoutRemarksAsImageCommand.Execute();
                    });
                    break;
                case EShareType.SharePdfWithRemarks:
                    CurrentViewModel.ShareSnapshotMultiSelectionWithRemarksAsPdfCommand.Execute();
                    break;
                case EShareType.SharePdfWithoutRemarks:
                    CurrentViewModel.ShareSnapshotMultiSelectionWithoutRemarksAsPdfCommand.Execute();
                    break;
                default:
                    break;
            }

            // Runs once the switch finishes, for every item id including unknown ones, so
            // multi-selection is always cancelled after a share choice.
            CurrentViewModel.CancelSnapshotMultiSelectionCommand.Execute();
        }

        /// <summary>
        /// Copies IsInSnapshotMultiSelectionMode into the adapter's IsEditMode.
        /// NotifyDataSetChanged then rebinds the visible rows so OnBindViewHolder reapplies
        /// edit-mode visibility and clickability. Other property names are ignored.
        /// </summary>
        void OnGeneralSearchViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(CurrentViewModel.IsInSnapshotMultiSelectionMode)))
            {
                if (CurrentViewModel.IsInSnapshotMultiSelectionMode)
                {
                    _snapshotAdapter.IsEditMode = true;
                }
                else
                {
                    _snapshotAdapter.IsEditMode = false;
                }
                _snapshotAdapter.NotifyDataSetChanged();
            }           
        }
        /// <summary>
        /// Tablet toggle. The layout is switched before ReloadDataAsync is awaited, so the data
        /// reloads into the new layout.
        /// </summary>
        async void OnGrpSnapshotsViewChangeCheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            if (e.CheckedId == Resource.Id.rbtnSnapShotViewGrid)
            {
                SetupGridLinearLayout();
            }
            else
            {
                SetupListLinearLayout();
            }

            await CurrentViewModel.ReloadDataAsync();
        }

        /// <summary>
        /// Runs the search command on each edit with the text formatted as a string, so results
        /// follow the field as the user types.
        /// </summary>
        void OnTxtSearchViewTextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            this.CurrentViewModel.SearchCommand.Execute($"{e.Text}");
        }      

        /// <summary>
        /// Phone toggle, mirroring the tablet handler: checked means grid, unchecked means list,
        /// and both then reload data.
        /// </summary>
        async void OnchBxSnapshotsViewChangeCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                SetupGridLinearLayout();
            }
            else
            {
                SetupListLinearLayout();
            }

            await CurrentViewModel.ReloadDataAsync();
        }

        /// <summary>
        /// Called from a view holder when its snapshot content is tapped, after hiding the
        /// keyboard.
        /// </summary>
        void ItemClickAction(int index)
        {
            DroidUtils.HideKeyboard(Activity);

            // Index is the holder's adapter position, looked up in the adapter's current items.
            CurrentViewModel.SelectSnapshotCommand.Execute(_snapshotAdapter.SnapshotsTemp[index]);
        }

        /// <summary>
        /// Called by a view holder on each selection checkbox change, so the view model can recount
        /// the selected snapshots.
        /// </summary>
        void UpdateSelectionCount()
        {
            CurrentViewModel.UpdateSnapshotMultiSelectionCountCommand.Execute();
        }

        /// <summary>
        /// Two-column grid. The adapter's LayoutManagerType is switched as well, so rows are
        /// inflated from the grid item layout.
        /// </summary>
        void SetupGridLinearLayout()
        {
            GridLayoutManager layoutManager = new GridLayoutManager(Context, 2);
            _snapshotsList.SetLayoutManager(layoutManager);
            _snapshotsList.HasFixedSize = true;
            // Removed before it is added, so a repeated call (each resume) does not add it twice.
            _snapshotsList.RemoveItemDecoration(_gridDividerDecoration);
            _snapshotsList.AddItemDecoration(_gridDividerDecoration);
            // Removes the list divider, so only the grid decoration remains.
            _snapshotsList.RemoveItemDecoration(_lineDividerDecoration);

            // GetItemViewType and OnCreateViewHolder both read this value. NotifyDataSetChanged
            // makes the rows report the new view type, so they are rebuilt with grid layouts
            // instead of reusing list holders.
            _snapshotAdapter.LayoutManagerType = ELayoutManager.Grid;
            _snapshotAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Vertical list. Both decorations are removed before the line divider is added, so
        /// repeated calls leave exactly one divider instance attached.
        /// </summary>
        void SetupListLinearLayout()
        {
            LinearLayoutManager layoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false);
            _snapshotsList.SetLayoutManager(layoutManager);
            _snapshotsList.RemoveItemDecoration(_gridDividerDecoration);
            _snapshotsList.RemoveItemDecoration(_lineDividerDecoration);
            _snapshotsList.AddItemDecoration(_lineDividerDecoration);

            _snapshotAdapter.LayoutManagerType = ELayoutManager.Linear;
            _snapshotAdapter.NotifyDataSetChanged();
        }


    }

}
