/*
 * Lists decks with a search field and drives the view model from the view's events. Typing updates
 * the search string, selecting a deck runs the select command, and the keyboard's search action
 * hides the keyboard. All event handlers are attached on resume and detached on pause, so each
 * resume cycle holds exactly one subscription. On tablets each resume switches the list to a
 * two-column grid. The column spacing decoration is created on the first span-count change after a
 * resume and removed on pause.
 */
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using GestureViews.Binding;
using MvvmCross.Commands;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Fentenex.Quavodor.Core.ViewModels;

namespace Fentenex.Quavodor.Droid
{
    [MvxFragmentPresentation(typeof( DroidMainViewModel ), Resource.Id.content_frame, true)]
    [Register( "fentenex.quavodor.droid.DecksListView" )]
    public class DecksListView : BaseFragmentView<DecksListViewModel>
    {
        private EditText _txtSearchView;
        private RecyclerViewAutoFit _snapshotsList;
        private SnapshotItemDecorationColumns _snapshotItemDecorationColumns;

        protected override int LayoutId => Resource.Layout.fragment_deckslist_view;

        public override View OnCreateView( LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState )
        {
            View view = base.OnCreateView( inflater, container, savedInstanceState );

            _txtSearchView = view.FindViewById<EditText>( Resource.Id.fragment_deckslist_search_field );
            _snapshotsList = view.FindViewById<RecyclerViewAutoFit>( Resource.Id.fragment_deckslist_list );

            var spacing = (int)Resources.GetDimension( Resource.Dimension.snapshoteListView_margin );

            // Item clicks go through an MvvmCross command typed on the deck, so the clicked item
            // reaches OnSelectDeck directly.
            _snapshotsList.ItemClick = new MvxCommand<Core.Model.Deck>( OnSelectDeck );

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Subscribing here and unsubscribing in OnPause keeps a second resume from adding
            // duplicate handlers.
            _txtSearchView.TextChanged += OnTxtSearchViewTextChanged;
            _txtSearchView.EditorAction += OnTxtSearchEditorAction;

            _snapshotsList.SpanCountChange += OnSnapshotsListSpanCountChange;

            if (DroidConstants.IsTablet)
            {
                SetupGridLinearLayout();
            }
        }

        public override void OnPause()
        {
            base.OnPause();

            // Removed and cleared so the next span-count change after resuming builds a fresh
            // decoration in its place.
            _snapshotsList.RemoveItemDecoration( _snapshotItemDecorationColumns );
            // Clearing the field is what lets OnSnapshotsListSpanCountChange pass its null check
            // again.
            _snapshotItemDecorationColumns = null; 

            _txtSearchView.TextChanged -= OnTxtSearchViewTextChanged;
            _txtSearchView.EditorAction -= OnTxtSearchEditorAction;

            _snapshotsList.SpanCountChange -= OnSnapshotsListSpanCountChange;
        }

        protected void OnTxtSearchViewTextChanged( object sender, Android.Text.TextChangedEventArgs e )
        {
            // The string is set first and the change hook is called after, so the view model reads
            // the new text.
            CurrentViewModel.DeckSearchString = e.Text.ToString();
            CurrentViewModel.OnDeckSearchStringChanged();
        }

        private void OnSelectDeck( Core.Model.Deck deck )
        {
            DroidUtils.HideKeyboard( Activity );

            CurrentViewModel.DeckSelectCommand.Execute( deck );
        }

        private void OnTxtSearchEditorAction( object sender, TextView.EditorActionEventArgs e )
        {
            // Only the keyboard's search action hides the keyboard. Other editor actions pass
            // through unchanged.
            if (e.ActionId == Android.Views.InputMethods.ImeAction.Search)
            {
                DroidUtils.HideKeyboard( Activity );
            }
        }

        private void SetupGridLinearLayout()
        {
            // Two columns are fixed here whatever span count the auto-fit list reports later.
            var layoutManager = new Android.Support.V7.Widget.GridLayoutManager( Context, 2 );
            _snapshotsList.SetLayoutManager( layoutManager );
            // HasFixedSize tells the RecyclerView that item changes do not alter its own size, so
            // it can skip relayout of itself.
            _snapshotsList.HasFixedSize = true;
        }

        /// <summary>
        /// Only the first change after a resume builds the decoration. For example, after resume a
        /// change to 3 creates a three-column decoration, and a later change to 2 is ignored until
        /// the next pause clears the field.
        /// </summary>
        private void OnSnapshotsListSpanCountChange(int spanCount)
        {
            if (_snapshotItemDecorationColumns == null)
            {
                int spacing = (int)Resources.GetDimension( Resource.Dimension.snapshoteListView_margin );
                _snapshotItemDecorationColumns = new SnapshotItemDecorationColumns( spacing, spanCount, false );
                // The remove runs on the brand-new instance; an earlier decoration was removed on
                // pause.
                _snapshotsList.RemoveItemDecoration( _snapshotItemDecorationColumns );

                _snapshotsList.AddItemDecoration(_snapshotItemDecorationColumns);
            }
        }
    }
}
