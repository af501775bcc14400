using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.ViewModels;

namespace Fentenex.Quavodor.Droid
{
    [MvxFragmentPresentation(typeof(DroidMainViewModel), Resource.Id.view_pager, true)]
    [Register("fentenex.quavodor.droid.TodoView")]
    public class TodoView : BaseFragmentView<TodoViewModel>
    {
        protected override int LayoutId => Resource.Layout.todo_view;

        private TodoAdapter _todoAdapter;

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            var recyclerView = view.FindViewById<MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView>(Resource.Id.recyclerView);
            // Dividers between rows use the recyclerview_divider drawable.
            recyclerView.AddItemDecoration(new DividerItemDecoration(this.Context, Resource.Drawable.recyclerview_divider));

            // On tablets no click action is passed, and the holders never wire a next button.
            if (DroidConstants.IsTablet)
            {
                _todoAdapter = new TodoAdapter((MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext)BindingContext, null, ItemCheckAction);
            }
            else
            {
                _todoAdapter = new TodoAdapter((MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext)BindingContext, ItemClickAction, ItemCheckAction);
            }

            recyclerView.Adapter = _todoAdapter;

            var set = this.CreateBindingSet<TodoView, TodoViewModel>();
            // Binding ItemsSource here is what fills AnnotationTemp and ItemCount.
            set.Bind(_todoAdapter).For(x => x.ItemsSource).To(vm => vm.Items);
            set.Apply();

            return view;
        }

        private void ItemClickAction(int index)
        {
            // The index comes from the row's adapter position. It lines up with AnnotationTemp
            // while the copy matches ItemsSource.
            this.CurrentViewModel.ShowTodoDetailCommand.Execute(_todoAdapter.AnnotationTemp[index]);
        }

        private void ItemCheckAction(int index)
        {
            // The command receives the row index, so it is executed before the row leaves the
            // bound source; reversing the order would shift indices.
            var annotation = _todoAdapter.AnnotationTemp[index];
            this.CurrentViewModel.CheckboxCheckedCommand.Execute(index);
            // The to-do leaves the copy and the bound source by element, so the binding notifies
            // the list once without waiting for the save, and the command's own removal finds
            // nothing left.
            _todoAdapter.AnnotationTemp.Remove(annotation);
            ((System.Collections.IList)_todoAdapter.ItemsSource).Remove(annotation);
        }
    }

    /// <summary>
    /// Adapter for to-do rows. It keeps AnnotationTemp, a copy of ItemsSource that the fragment and
    /// the swipe handler index by position.
    /// </summary>
    public class TodoAdapter : MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerAdapter, XamarinItemTouchHelper.IItemTouchHelperAdapter
    {
        private Action<int> itemClickAction;
        private Action<int> checkClickAction;

        /// <summary>
        /// Backing copy for AnnotationTemp. It is replaced whenever its count differs from
        /// ItemCount.
        /// </summary>
        private ObservableCollection<Annotation> annotationList;

        public bool IsEditMode { get; set; }

        public ObservableCollection<Annotation> AnnotationTemp
        {
            get
            {
                // Only the count is compared. For example, a copy of 5 against a source of 4 is
                // rebuilt, but a source that changes items while keeping the count leaves the copy
                // as it was.
                if (annotationList == null || annotationList.Count() != ItemCount)
                {
                    annotationList = new ObservableCollection<Annotation>(ItemsSource.Cast<Annotation>());
                }
                return annotationList;
            }
        }

        public TodoAdapter(MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext bindingContext, Action<int> itemClickAction, Action<int> checkClickAction) : base(bindingContext)
        {
            this.itemClickAction = itemClickAction;
            this.checkClickAction = checkClickAction;
        }

        public override void OnBindViewHolder(Android.Support.V7.Widget.RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);
        }

        public override Android.Support.V7.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Setup
            var bindingContext = new MvvmCross.Platforms.Android.Binding.BindingContext.MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            Android.Views.View itemView = bindingContext.BindingInflate(Resource.Layout.todo_list_item, parent, false);
            return new TodoListViewHolder(itemView, bindingContext, itemClickAction, checkClickAction);
        }

        public override int GetItemViewType(int position)
        {
            // Every row reports the same type, so all rows share one holder kind.
            return Resource.Layout.todo_list_item;
        }


        public bool OnItemMove(int fromPosition, int toPosition)
        {
            // Reports the move as handled while leaving both the copy and the bound source in
            // their order.
            return true;
        }

        public void OnItemDismiss(int position)
        {
            // The bound source loses the to-do too, so ItemCount follows the copy and the binding
            // notifies the list.
            var annotation = AnnotationTemp.ElementAt(position);
            AnnotationTemp.Remove(annotation);
            ((System.Collections.IList)ItemsSource).Remove(annotation);
        }
    }

    /// <summary>
    /// Row holder that forwards taps on the next and check buttons to the callbacks it is given,
    /// passing the row's current adapter position.
    /// </summary>
    public class TodoListViewHolder : MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerViewHolder
    {
        private Action<int> ItemClickAction { get; set; }
        private Action<int> CheckClickAction { get; set; }

        public ImageButton CheckButton { get; set; }
        public RelativeLayout NextButton { get; set; }

        public TodoListViewHolder(Android.Views.View itemView, MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext context, Action<int> itemClickAction, Action<int> checkClickAction) : base(itemView, context)
        {
            this.ItemClickAction = itemClickAction;
            this.CheckClickAction = checkClickAction;

            // check_button is looked up on every device, so the layout must contain it.
            CheckButton = itemView.FindViewById<ImageButton>(Resource.Id.check_button);


            // On tablets, NextButton stays null and tapping a row opens nothing.
            if (!DroidConstants.IsTablet)
            {
                NextButton = itemView.FindViewById<RelativeLayout>(Resource.Id.next_button);

                NextButton.Click += (sender, args) =>
                {
                    // A row that is leaving the list has no position any more.
                    if (ItemClickAction != null && AdapterPosition != RecyclerView.NoPosition)
                    {
                        ItemClickAction(AdapterPosition);
                    }
                };
            }
            CheckButton.Click += (sender, args) =>
            {
                // The same guard as for the next button keeps a row that is being removed from
                // reporting a stale position.
                if (CheckClickAction != null && AdapterPosition != RecyclerView.NoPosition)
                {
                    CheckClickAction(AdapterPosition);
                }
            };

        }
    }
}
