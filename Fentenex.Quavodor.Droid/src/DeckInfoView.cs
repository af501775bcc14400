/*
 * Shows a deck's sections as a dialog-style fragment placed in the main content frame. The
 * fragment inflates its layout through the base class and sets an adapter on the recycler view. It
 * then binds the adapter's ItemsSource to the view model's Items, and each add request from a row
 * becomes AddCommand with that row's position.
 */
using Android.Runtime;
using Android.Widget;
using Android.Views;
using Android.OS;
using Android.Views.InputMethods;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Fentenex.Quavodor.Core.ViewModels;
using Fentenex.Quavodor.Droid;

namespace Fentenex.Quavodor.Droid
{
    [MvxFragmentPresentation(typeof( DroidMainViewModel ), Resource.Id.content_frame, true)]
    [Register( "fentenex.quavodor.droid.DeckInfoView" )]
    public class DeckInfoView : BaseFragmentPopUpView<DeckInfoViewModel>
    {
        protected override int LayoutId => Resource.Layout.fragment_deckinfo_view;

        SectionInfoAdapter infoAdapter;

        public override View OnCreateView( LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState )
        {
            View view = base.OnCreateView( inflater, container, savedInstanceState );

            // The adapter shares the fragment's binding context, so its rows bind against the same
            // data context. AddElement is the callback rows use to request an addition.
            infoAdapter = new SectionInfoAdapter( (MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext)BindingContext, AddElement );

            var list = view.FindViewById<MvxRecyclerView>( Resource.Id.fragment_deckinfo_list );
            list.Adapter = infoAdapter;

            var set = this.CreateBindingSet<DeckInfoView, DeckInfoViewModel>();
            set.Bind( infoAdapter ).For( x => x.ItemsSource ).To( vm => vm.Items );
            // The adapter is assigned to the list before the binding is applied, so items arriving
            // from Items always land in a visible list.
            set.Apply();

            return view;
        }

        public override void OnPause()
        {
            base.OnPause();

            // The keyboard is hidden when the fragment leaves the foreground, so it does not stay
            // up over the next screen.
            DroidUtils.HideKeyboard( Activity );
        }

        private void AddElement( int position )
        {
            CurrentViewModel.AddCommand.Execute( position );
        }
    }
}
