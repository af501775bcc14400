/*
 * A base for MvvmCross dialog fragments that inflates and binds the layout a subclass names, and
 * reports the fragment's lifecycle to its view model. The view model gets DidLoad(true) once on
 * create, then DidAppear(true) on each resume and DidAppear(false) on each pause.
 */
using Android.OS;
using Android.Widget;
using Android.Views;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Fentenex.Quavodor.Core.ViewModels.Base;

namespace Fentenex.Quavodor.Droid
{
    public abstract class BaseFragmentPopUpView<TViewModel> : MvxDialogFragment<TViewModel> where TViewModel : BaseViewModel
    {
        protected TViewModel CurrentViewModel => ViewModel;
        protected abstract int LayoutId { get; }

        public override void OnCreate( Bundle savedInstanceState )
        {
            base.OnCreate( savedInstanceState );

            ViewModel?.DidLoad(true);
        }

        public override View OnCreateView( LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState )
        {
            // The base view is discarded. The bound layout inflated from LayoutId is what gets
            // shown.
            base.OnCreateView( inflater, container, savedInstanceState );

            // A null parent inflates the layout without attaching it to the container, because the
            // fragment framework attaches the returned view itself.
            return this.BindingInflate( LayoutId, null );
        }

        public override void OnResume()
        {
            base.OnResume();

            ViewModel?.DidAppear(true);
        }

        public override void OnPause()
        {
            base.OnPause();

            ViewModel?.DidAppear(false);
        }
    }
}
