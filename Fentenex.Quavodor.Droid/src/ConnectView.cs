using Android.Runtime;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Fentenex.Quavodor.Core.ViewModels;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// The Connect tab (MainView's first page): choose or create the deck to stream into.
    /// </summary>
    [MvxFragmentPresentation(typeof(DroidMainViewModel), Resource.Id.content_frame, true)]
    [Register("fentenex.quavodor.droid.ConnectView")]
    public class ConnectView : BaseFragmentView<ConnectViewModel>
    {
        protected override int LayoutId => Resource.Layout.fragment_connect_view;
    }
}
