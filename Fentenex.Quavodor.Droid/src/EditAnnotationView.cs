using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Fentenex.Quavodor.Core.ViewModels;
using Fentenex.Quavodor.Core.ViewModels.EditSnapshot;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// Edits a note's text and due date; CustomPresenter shows it as a dialog. The due date is set
    /// with the time wheels, on the note's date or today.
    /// </summary>
    [MvxFragmentPresentation(typeof(DroidMainViewModel), Resource.Id.content_frame, true)]
    [Register("fentenex.quavodor.droid.EditAnnotationView")]
    public class EditAnnotationView : BaseFragmentPopUpView<EditAnnotationViewModel>
    {
        protected override int LayoutId => Resource.Layout.fragment_editannotation_view;

        private TextView _dueDate;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _dueDate = view.FindViewById<TextView>(Resource.Id.txtDueDate);
        }

        public override void OnResume()
        {
            base.OnResume();
            _dueDate.Click += OnDueDateClick;
        }

        public override void OnPause()
        {
            base.OnPause();
            _dueDate.Click -= OnDueDateClick;
        }

        // Back or a tap outside the dialog does what the form's Cancel does.
        public override void OnCancel(IDialogInterface dialog)
        {
            base.OnCancel(dialog);
            ViewModel.CancelCommand.Execute(null);
        }

        private void OnDueDateClick(object sender, EventArgs e)
        {
            var tint = new Color(ContextCompat.GetColor(Context, Resource.Color.darkBlue));
            TimeDialog.NewInstance(ViewModel.TxtAddDueDateTitle, ViewModel.TxtSave, ViewModel, ViewModel.SelectedDueDate ?? DateTime.Today,
                    date => ViewModel.SaveDueDateCommand.Execute(date), Color.Black, tint)
                .Show(ChildFragmentManager, nameof(TimeDialog));
        }
    }
}
