// Stand-in for MvvmCross 6's Android Support packages (not served here): MvvmCross.Droid.Support.V4
// (MvxFragment, MvxDialogFragment, the caching fragment pager adapter), .V7.AppCompat
// (MvxAppCompatActivity, the presenter, the setup helper) and .V7.RecyclerView (MvxRecyclerView,
// its adapter and view holder). A fragment's view model hears of its lifecycle (ViewCreated in
// OnCreate, ViewAppearing in OnStart, ViewAppeared in OnResume, and back to ViewDestroy). The pager
// adapter makes each page's fragment with the view model its request names. The recycler adapter
// shows ItemsSource (following its collection changes); each holder's DataContext is its item, and
// a click on its view runs ItemClick with the item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

namespace MvvmCross.Droid.Support.V4
{
    public class MvxFragment : Fragment, IMvxFragmentView, IMvxLayoutInflaterHolder
    {
        public MvxFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext { get => BindingContext.DataContext; set => BindingContext.DataContext = value; }

        public virtual IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        public virtual void OnViewModelSet() { }

        public string UniqueImmutableCacheTag => Tag;

        public override void OnCreate(Bundle savedInstanceState) { base.OnCreate(savedInstanceState); ViewModel?.ViewCreated(); }
        public override void OnStart() { base.OnStart(); ViewModel?.ViewAppearing(); }
        public override void OnResume() { base.OnResume(); ViewModel?.ViewAppeared(); }
        public override void OnPause() { ViewModel?.ViewDisappearing(); base.OnPause(); }
        public override void OnStop() { ViewModel?.ViewDisappeared(); base.OnStop(); }
        public override void OnDestroy() { ViewModel?.ViewDestroy(); base.OnDestroy(); }
    }

    public class MvxFragment<TViewModel> : MvxFragment where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel { get => (TViewModel)base.ViewModel; set => base.ViewModel = value; }
    }

    public class MvxDialogFragment : DialogFragment, IMvxFragmentView, IMvxLayoutInflaterHolder
    {
        public MvxDialogFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext { get => BindingContext.DataContext; set => BindingContext.DataContext = value; }

        public virtual IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        public virtual void OnViewModelSet() { }

        public string UniqueImmutableCacheTag => Tag;

        public override void OnCreate(Bundle savedInstanceState) { base.OnCreate(savedInstanceState); ViewModel?.ViewCreated(); }
        public override void OnStart() { base.OnStart(); ViewModel?.ViewAppearing(); }
        public override void OnResume() { base.OnResume(); ViewModel?.ViewAppeared(); }
        public override void OnPause() { ViewModel?.ViewDisappearing(); base.OnPause(); }
        public override void OnStop() { ViewModel?.ViewDisappeared(); base.OnStop(); }
        public override void OnDestroy() { ViewModel?.ViewDestroy(); base.OnDestroy(); }
    }

    public class MvxDialogFragment<TViewModel> : MvxDialogFragment where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel { get => (TViewModel)base.ViewModel; set => base.ViewModel = value; }
    }

    public class MvxViewPagerFragmentInfo
    {
        public MvxViewPagerFragmentInfo(string title, Type fragmentType, MvxViewModelRequest request)
            : this(title, null, fragmentType, request)
        {
        }

        public MvxViewPagerFragmentInfo(string title, string tag, Type fragmentType, MvxViewModelRequest request)
        {
            Title = title;
            Tag = tag ?? fragmentType.FullName;
            FragmentType = fragmentType;
            Request = request;
        }

        public string Title { get; }
        public string Tag { get; }
        public Type FragmentType { get; }
        public MvxViewModelRequest Request { get; }
    }

    /// <summary>Each page is a fragment, added to the fragment manager under the page's tag into the pager.</summary>
    public class MvxCachingFragmentStatePagerAdapter : PagerAdapter
    {
        private readonly Context _context;
        private readonly FragmentManager _fragmentManager;

        public MvxCachingFragmentStatePagerAdapter(Context context, FragmentManager fragmentManager, List<MvxViewPagerFragmentInfo> fragmentsInfo)
        {
            _context = context;
            _fragmentManager = fragmentManager;
            FragmentsInfo = fragmentsInfo;
        }

        public List<MvxViewPagerFragmentInfo> FragmentsInfo { get; }

        public override int Count => FragmentsInfo.Count;

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position) => new Java.Lang.String(FragmentsInfo[position].Title);

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var tag = FragmentsInfo[position].Tag;
            var fragment = _fragmentManager.FindFragmentByTag(tag);
            if (fragment == null)
            {
                fragment = GetItem(position);
                _fragmentManager.BeginTransaction().Add(container.Id, fragment, tag).CommitNowAllowingStateLoss();
            }
            return fragment;
        }

        /// <summary>
        /// Removes the page's fragment at once and keeps nothing of its state, since this stub
        /// overrides neither SaveState nor RestoreState, so a page that comes back gets a fresh
        /// fragment; the MvvmCross caching state adapter, like Android's FragmentStatePagerAdapter,
        /// saves a removed fragment's state and restores it when the page returns.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
            => _fragmentManager.BeginTransaction().Remove((Fragment)@object).CommitNowAllowingStateLoss();

        public virtual Fragment GetItem(int position)
        {
            var info = FragmentsInfo[position];
            var fragment = (Fragment)Activator.CreateInstance(info.FragmentType);
            if (fragment is IMvxFragmentView view)
            {
                view.ViewModel = MvxAndroidViewPresenter.LoadViewModel(info.Request);
            }
            return fragment;
        }
    }
}

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    public abstract class MvxAppCompatActivity : AppCompatActivity, IMvxAndroidView, IMvxLayoutInflaterHolder
    {
        protected MvxAppCompatActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext { get => BindingContext.DataContext; set => BindingContext.DataContext = value; }

        public IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        protected virtual void OnViewModelSet() { }

        public override void SetContentView(int layoutResID) => SetContentView(this.BindingInflate(layoutResID, null));

        protected override void OnCreate(Bundle savedInstanceState) { base.OnCreate(savedInstanceState); this.OnViewCreate(this); }
        protected override void OnStart() { base.OnStart(); ViewModel?.ViewAppearing(); }
        protected override void OnResume() { base.OnResume(); ViewModel?.ViewAppeared(); }
        protected override void OnPause() { ViewModel?.ViewDisappearing(); base.OnPause(); }
        protected override void OnStop() { ViewModel?.ViewDisappeared(); base.OnStop(); }
        protected override void OnDestroy() { ViewModel?.ViewDestroy(IsFinishing); base.OnDestroy(); }
    }

    public abstract class MvxAppCompatActivity<TViewModel> : MvxAppCompatActivity where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel { get => (TViewModel)base.ViewModel; set => base.ViewModel = value; }
    }

    /// <summary>The Android presenter, which already shows Support fragments.</summary>
    public class MvxAppCompatViewPresenter : MvxAndroidViewPresenter
    {
        /// <summary>
        /// Adds nothing to the Android presenter here; the AppCompat presenter in MvvmCross
        /// overrides how fragments and dialogs are shown so that they go through the support
        /// fragment manager.
        /// </summary>
        public MvxAppCompatViewPresenter(IEnumerable<Assembly> androidViewAssemblies) : base(androidViewAssemblies)
        {
        }
    }

    public static class MvxAppCompatSetupHelper
    {
        /// <summary>
        /// The AppCompat widgets' own bindings (Toolbar, SearchView, ...) are not bound by the app;
        /// other targets bind by property or event name.
        /// </summary>
        public static void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
        }
    }
}

namespace MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates
{
    public interface IMvxTemplateSelector
    {
        int ItemTemplateId { get; set; }
        int GetItemViewType(object forItemObject);
        int GetItemLayoutId(int fromViewType);
    }
}

namespace MvvmCross.Droid.Support.V7.RecyclerView
{
    using RecyclerView = global::Android.Support.V7.Widget.RecyclerView;

    public class MvxRecyclerView : RecyclerView
    {
        public MvxRecyclerView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public MvxRecyclerView(Context context, IAttributeSet attrs, int defStyle)
            : this(context, attrs, defStyle, new MvxRecyclerAdapter(new MvxAndroidBindingContext(context, null)))
        {
        }

        /// <summary>
        /// The attributes go only to the base view: no item template or template selector attribute
        /// is read, so ItemTemplateSelector stays null, GetItemViewType gives 0 and that 0 is used
        /// as the layout id when holders are inflated; MvvmCross's recycler view builds the
        /// template selector from those attributes.
        /// </summary>
        public MvxRecyclerView(Context context, IAttributeSet attrs, int defStyle, MvxRecyclerAdapter adapter)
            : base(context, attrs, defStyle)
        {
            if (adapter == null)
            {
                return;
            }
            SetLayoutManager(new LinearLayoutManager(context));
            Adapter = adapter;
        }

        protected MvxRecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>A new adapter takes over the click commands and template selector the old one had.</summary>
        public new MvxRecyclerAdapter Adapter
        {
            get => GetAdapter() as MvxRecyclerAdapter;
            // Only ItemClick and the template selector move to the new adapter, so the new one
            // shows its own ItemsSource, which is empty unless set; MvvmCross's recycler view also
            // hands over the old adapter's ItemsSource.
            set
            {
                var existing = Adapter;
                if (value != null && existing != null && value != existing)
                {
                    value.ItemClick = value.ItemClick ?? existing.ItemClick;
                    value.ItemTemplateSelector = value.ItemTemplateSelector ?? existing.ItemTemplateSelector;
                }
                SetAdapter(value);
            }
        }

        public IEnumerable ItemsSource
        {
            get => Adapter?.ItemsSource;
            set => Adapter.ItemsSource = value;
        }

        public ICommand ItemClick
        {
            get => Adapter?.ItemClick;
            set => Adapter.ItemClick = value;
        }
    }

    public class MvxRecyclerAdapter : RecyclerView.Adapter
    {
        private IEnumerable _itemsSource;

        public MvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
        {
            BindingContext = bindingContext;
        }

        protected IMvxAndroidBindingContext BindingContext { get; }

        public ICommand ItemClick { get; set; }

        public virtual IMvxTemplateSelector ItemTemplateSelector { get; set; }

        public virtual IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (_itemsSource is INotifyCollectionChanged oldItems)
                {
                    oldItems.CollectionChanged -= OnItemsSourceCollectionChanged;
                }
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged newItems)
                {
                    newItems.CollectionChanged += OnItemsSourceCollectionChanged;
                }
                NotifyDataSetChanged();
            }
        }

        public override int ItemCount => _itemsSource is ICollection collection ? collection.Count : _itemsSource?.Cast<object>().Count() ?? 0;

        public virtual object GetItem(int viewPosition)
            => _itemsSource is IList list ? list[viewPosition] : _itemsSource.Cast<object>().ElementAt(viewPosition);

        public override int GetItemViewType(int position) => ItemTemplateSelector?.GetItemViewType(GetItem(position)) ?? 0;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            return new MvxRecyclerViewHolder(InflateViewForHolder(parent, viewType, itemBindingContext), itemBindingContext) { Click = ItemClick };
        }

        protected virtual View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
            => bindingContext.BindingInflate(ItemTemplateSelector?.GetItemLayoutId(viewType) ?? viewType, parent, false);

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is MvxRecyclerViewHolder viewHolder)
            {
                viewHolder.DataContext = GetItem(position);
            }
        }

        public override void OnViewRecycled(Java.Lang.Object holder) => (holder as MvxRecyclerViewHolder)?.OnViewRecycled();

        /// <summary>
        /// Every change, even one added item, redraws the whole list through NotifyDataSetChanged
        /// on the thread that raised the event; MvvmCross's adapter turns Add, Remove, Move and
        /// Replace into ranged item notifications and raises them on the main looper.
        /// </summary>
        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => NotifyDataSetChanged();
    }

    public class MvxRecyclerViewHolder : RecyclerView.ViewHolder, IMvxBindingContextOwner
    {
        public MvxRecyclerViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView)
        {
            BindingContext = context;
            itemView.Click += (sender, args) =>
            {
                if (Click != null && Click.CanExecute(DataContext))
                {
                    Click.Execute(DataContext);
                }
            };
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext { get => BindingContext.DataContext; set => BindingContext.DataContext = value; }

        public ICommand Click { get; set; }

        public virtual void OnViewRecycled() => DataContext = null;
    }
}
