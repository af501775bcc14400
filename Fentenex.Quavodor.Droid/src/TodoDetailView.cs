/*
 * Fragment for one to-do's detail, shown in the view_pager of DroidMainViewModel. It looks up the
 * back button and the done checkbox once the view is created. It attaches their handlers in
 * OnStart and removes them in OnStop, so the handlers run only while the fragment is started and
 * do not pile up across restarts.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Core.ViewModels;

namespace Fentenex.Quavodor.Droid
{
    [MvxFragmentPresentation(typeof(DroidMainViewModel), Resource.Id.view_pager, true)]
    [Register("fentenex.quavodor.droid.TodoDetailView")]
    public class TodoDetailView : BaseFragmentView<TodoDetailViewModel>
    {
        protected override int LayoutId => Resource.Layout.todo_detail_view;

        private ImageButton _backButton;
        private CheckBox _chkTodoDone;

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            // OnStart depends on these lookups, because it subscribes to both views.
            _backButton = view.FindViewById<ImageButton>(Resource.Id.back_button);
            _chkTodoDone = view.FindViewById<CheckBox>(Resource.Id.chkTodoDone);

            return view;
        }

        public override void OnStart()
        {
            base.OnStart();

            // Each += here is matched by a -= in OnStop, so each view keeps exactly one handler.
            _backButton.Click += OnBackButtonClick;
            _chkTodoDone.CheckedChange += ChkTodoDone_CheckedChange;
        }

        public override void OnStop()
        {
            base.OnStop();

            _backButton.Click -= OnBackButtonClick;
            _chkTodoDone.CheckedChange -= ChkTodoDone_CheckedChange;
        }

        private void OnBackButtonClick(object sender, System.EventArgs e)
        {
            // The back button acts like the device Back key.
            this.Activity.OnBackPressed();
        }

        private void ChkTodoDone_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // The command runs on every change, whether the box is checked or unchecked, and is
            // not given the new state.
            this.ViewModel.TodoDoneCommand.Execute(null);
        }
    }
}
