/*
 * A ViewPager whose pages come from a bindable list of items. MvxViewPager passes ItemsSource and
 * ItemTemplateId on to its MvxBindablePagerAdapter, which inflates one bound view per page. The
 * adapter listens for collection changes and reports a data change when the items, the source or
 * the template change. Since GetItemPosition returns PositionNone, the pager then destroys and
 * recreates every page it holds. Each page is inflated from whatever template id is set when that
 * page is made.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Android.Content;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// A ViewPager with one page per item of ItemsSource, each made from ItemTemplateId and bound
    /// to its item.
    /// </summary>
    public class MvxViewPager : ViewPager
    {
        /// <summary>
        /// The constructor used for XML inflation creates its own adapter, so a pager built from a
        /// layout starts with a bindable one.
        /// </summary>
        public MvxViewPager(Context context, IAttributeSet attrs) : this(context, attrs, new MvxBindablePagerAdapter(context))
        {
        }

        public MvxViewPager(Context context, IAttributeSet attrs, MvxBindablePagerAdapter adapter) : base(context, attrs)
        {
            Adapter = adapter;
        }

        /// <summary>
        /// The cast runs on every access, and ItemsSource and ItemTemplateId depend on Adapter
        /// still being this type.
        /// </summary>
        public MvxBindablePagerAdapter BindablePagerAdapter => (MvxBindablePagerAdapter)Adapter;

        public IEnumerable ItemsSource
        {
            get => BindablePagerAdapter.ItemsSource;
            set => BindablePagerAdapter.ItemsSource = value;
        }

        public int ItemTemplateId
        {
            get => BindablePagerAdapter.ItemTemplateId;
            set => BindablePagerAdapter.ItemTemplateId = value;
        }
    }

    /// <summary>
    /// Makes the pages of an MvxViewPager. Each page is tagged with its position, and all pages are
    /// made again when the items or the template change.
    /// </summary>
    public class MvxBindablePagerAdapter : PagerAdapter
    {
        private readonly Context _context;
        private IEnumerable _itemsSource;
        private int _itemTemplateId;

        public MvxBindablePagerAdapter(Context context)
        {
            _context = context;
        }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                // Unhooks the old collection first, so its later changes stop refreshing this
                // adapter.
                if (_itemsSource is INotifyCollectionChanged oldItems)
                {
                    oldItems.CollectionChanged -= OnItemsSourceCollectionChanged;
                }
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged newItems)
                {
                    newItems.CollectionChanged += OnItemsSourceCollectionChanged;
                }
                // Setting the same collection again unsubscribes and then subscribes, which leaves
                // one handler, and it still rebuilds the pages.
                NotifyDataSetChanged();
            }
        }

        public int ItemTemplateId
        {
            get => _itemTemplateId;
            set
            {
                // Skipping an unchanged id avoids rebuilding every page for nothing.
                if (_itemTemplateId == value)
                {
                    return;
                }
                _itemTemplateId = value;
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Enumerates the whole source each time the pager asks; a null source gives zero pages.
        /// </summary>
        public override int Count => _itemsSource?.Cast<object>().Count() ?? 0;

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            // Each page binds to the item at its position, found by walking the sequence; page 3,
            // for example, steps past items 0 to 2.
            var bindingContext = new MvxAndroidBindingContext(_context, new MvxSimpleLayoutInflaterHolder(LayoutInflater.From(_context)), _itemsSource.Cast<object>().ElementAt(position));
            // Inflated without being attached so it can be tagged first, then added to the
            // container by hand; the view itself is the object the pager keys pages by.
            var view = bindingContext.BindingInflate(ItemTemplateId, container, false);
            view.Tag = position;
            container.AddView(view);
            return view;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            container.RemoveView((View)@object);
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            return view == @object;
        }

        public override int GetItemPosition(Java.Lang.Object @object)
        {
            // Marks every page as gone, so NotifyDataSetChanged rebuilds all pages and none keeps
            // a binding to an old item.
            return PositionNone;
        }

        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyDataSetChanged();
        }
    }
}
