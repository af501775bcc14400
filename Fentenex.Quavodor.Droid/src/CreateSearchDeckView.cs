using Android.Runtime;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Fentenex.Quavodor.Core.ViewModels;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// Picks or creates the deck to stream into; CustomPresenter shows it as a dialog on tablets.
    /// </summary>
    [MvxFragmentPresentation(typeof(DroidMainViewModel), Resource.Id.content_frame, true)]
    [Register("fentenex.quavodor.droid.CreateSearchDeckView")]
    public class CreateSearchDeckView : BaseFragmentPopUpView<CreateSearchDeckViewModel>
    {
        protected override int LayoutId => Resource.Layout.fragment_createsearchdeck_view;
    }
}
