using Android.Runtime;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Fentenex.Quavodor.Core.ViewModels;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// Edits a deck's presenters or locations; CustomPresenter shows it as a dialog.
    /// </summary>
    [MvxFragmentPresentation(typeof(DroidMainViewModel), Resource.Id.content_frame, true)]
    [Register("fentenex.quavodor.droid.EditDeckInfoView")]
    public class EditDeckInfoView : BaseFragmentPopUpView<EditDeckInfoViewModel>
    {
        protected override int LayoutId => Resource.Layout.fragment_editdeckinfo_view;
    }
}
