/*
 * Tag editor screen. Each text change sends the typed text to the view model as a filter. The
 * create button adds the typed text as a tag and clears the field. Tapping an item in the selected
 * list removes that tag. Handlers are attached on resume and detached on pause, so the view model
 * gets typing and clicks only while the fragment is resumed.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Commands;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.ViewModels;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// Adds existing or new tags to a snapshot or deck and removes chosen ones. The typed text
    /// filters the tags; tapping a chosen tag removes it.
    /// </summary>
    [MvxFragmentPresentation(typeof(DroidMainViewModel), Resource.Id.content_frame, true)]
    [Register("fentenex.quavodor.droid.AddTagView")]
    public class AddTagView : BaseFragmentView<AddTagViewModel>
    {
        protected override int LayoutId => Resource.Layout.fragment_addtag_view;

        private EditText _txtTag;
        private View _btnCreate;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            _txtTag = view.FindViewById<EditText>(Resource.Id.txtTag);
            _btnCreate = view.FindViewById<View>(Resource.Id.btnCreateTag);
            // Removal is keyed by the tag's Content string, not by the Tag object.
            view.FindViewById<MvxRecyclerView>(Resource.Id.selectedTagsList).ItemClick =
                new MvxCommand<Tag>(tag => CurrentViewModel.TagRemovedCommand.Execute(tag.Content));

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Paired with the unsubscribe in OnPause, so each event keeps a single handler across
            // pause and resume cycles.
            _txtTag.TextChanged += OnTxtTagTextChanged;
            _btnCreate.Click += OnBtnCreateClick;
        }

        public override void OnPause()
        {
            base.OnPause();
            _txtTag.TextChanged -= OnTxtTagTextChanged;
            _btnCreate.Click -= OnBtnCreateClick;
        }

        private void OnTxtTagTextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // The interpolation turns the char sequence into a string, and gives an empty string
            // rather than null when Text is null.
            CurrentViewModel.TagTextChangedCommand.Execute($"{e.Text}");
        }

        private void OnBtnCreateClick(object sender, EventArgs e)
        {
            CurrentViewModel.AddTagCommand.Execute(_txtTag.Text);
            // Clearing the field raises TextChanged with empty text, so the filter resets after
            // every add.
            _txtTag.Text = string.Empty;
        }
    }
}
