using Android.Runtime;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Fentenex.Quavodor.Core.ViewModels;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// The tags of one snapshot, with the way to add more.
    /// </summary>
    [MvxFragmentPresentation(typeof(DroidMainViewModel), Resource.Id.content_frame, true)]
    [Register("fentenex.quavodor.droid.SnapshotTagsDetailView")]
    public class SnapshotTagsDetailView : BaseFragmentView<SnapshotTagsDetailViewModel>
    {
        protected override int LayoutId => Resource.Layout.fragment_snapshottagsdetail_view;
    }
}
