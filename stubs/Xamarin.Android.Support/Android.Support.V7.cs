// Stand-in for Xamarin.Android.Support.v7.AppCompat and .RecyclerView (not served here). A
// RecyclerView lays out when its children are first asked for after a change (adapter, layout
// manager or data): with both an adapter and a layout manager, every item gets a view holder (one
// of the same view type is reused, else the adapter creates one), is bound at its position and
// becomes a child; the decorations are asked for its offsets, and draw with the view. Nothing
// scrolls or animates; an ItemTouchHelper only keeps its callback.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.App
{
	public class AppCompatActivity : FragmentActivity { }
}

namespace Android.Support.V7.Widget
{
	// Nothing uses it; it exists beside Android.Widget.PopupMenu, so a file importing both names
	// one of them.
	public class PopupMenu : Java.Lang.Object
	{
		public PopupMenu (Context context, View anchor) { }
	}

	public class RecyclerView : ViewGroup
	{
		public const int NoPosition = -1;

		Adapter adapter;
		LayoutManager layout;
		bool stale = true;
		readonly List<ItemDecoration> decorations = new List<ItemDecoration> ();
		readonly List<ViewHolder> holders = new List<ViewHolder> ();

		public RecyclerView (Context context) : base (context) { }
		public RecyclerView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public RecyclerView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) { }
		protected RecyclerView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public bool HasFixedSize { get; set; }

		public virtual Adapter GetAdapter () => adapter;

		public virtual void SetAdapter (Adapter adapter)
		{
			if (this.adapter != null)
				lock (this.adapter.Views)
					this.adapter.Views.Remove (this);
			this.adapter = adapter;
			if (adapter != null)
				lock (adapter.Views)
					adapter.Views.Add (this);
			stale = true;
		}

		public virtual LayoutManager GetLayoutManager () => layout;

		public virtual void SetLayoutManager (LayoutManager layout)
		{
			this.layout = layout;
			stale = true;
		}

		public void AddItemDecoration (ItemDecoration decor)
		{
			decorations.Add (decor);
			stale = true;
		}

		public void RemoveItemDecoration (ItemDecoration decor)
		{
			decorations.Remove (decor);
			stale = true;
		}

		public void InvalidateItemDecorations () => stale = true;

		public int ItemDecorationCount => decorations.Count;

		public override int ChildCount {
			get {
				LayOut ();
				return base.ChildCount;
			}
		}

		public override View GetChildAt (int index)
		{
			LayOut ();
			return base.GetChildAt (index);
		}

		public int GetChildAdapterPosition (View child) => holders.FirstOrDefault (h => h.ItemView == child)?.AdapterPosition ?? NoPosition;


		internal void MarkStale () => stale = true;

		protected override void OnDraw (Canvas canvas)
		{
			base.OnDraw (canvas);
			var state = new State (adapter?.ItemCount ?? 0);
			foreach (var decoration in decorations.ToList ())
				decoration.OnDraw (canvas, this, state);
		}

		void LayOut ()
		{
			if (!stale)
				return;
			stale = false;
			var pool = holders.ToList ();
			holders.Clear ();
			RemoveAllViews ();
			if (adapter != null && layout != null) {
				var state = new State (adapter.ItemCount);
				// Every item is bound and added as a child, however many there are. The support
				// RecyclerView binds only the items its layout manager places in view.
				for (int i = 0; i < state.ItemCount; i++) {
					int type = adapter.GetItemViewType (i);
					var holder = pool.FirstOrDefault (h => h.ItemViewType == type);
					if (holder != null) {
						pool.Remove (holder);
					} else {
						holder = adapter.OnCreateViewHolder (this, type);
						holder.ItemViewType = type;
					}
					holder.AdapterPosition = i;
					adapter.OnBindViewHolder (holder, i);
					if (!(holder.ItemView.LayoutParameters is LayoutParams))
						holder.ItemView.LayoutParameters = new LayoutParams (holder.ItemView.LayoutParameters);
					holders.Add (holder);
					AddView (holder.ItemView);
					// The offsets written into each new Rect are dropped, so decorations never
					// inset items here, unlike the support RecyclerView, which applies them when
					// laying children out.
					foreach (var decoration in decorations.ToList ())
						decoration.GetItemOffsets (new Rect (), holder.ItemView, this, state);
				}
			}
			foreach (var unused in pool) {
				unused.AdapterPosition = NoPosition;
				adapter?.OnViewRecycled (unused);
			}
		}

		public abstract class Adapter : Java.Lang.Object
		{
			internal readonly List<RecyclerView> Views = new List<RecyclerView> ();

			public abstract int ItemCount { get; }
			public abstract ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType);
			public abstract void OnBindViewHolder (ViewHolder holder, int position);
			public virtual int GetItemViewType (int position) => 0;
			public virtual long GetItemId (int position) => -1;
			public virtual void OnViewRecycled (Java.Lang.Object holder) { }

			// Each change has the views lay out again when next asked.
			public void NotifyDataSetChanged () => Changed ();
			public void NotifyItemChanged (int position) => Changed ();
			public void NotifyItemRemoved (int position) => Changed ();
			public void NotifyItemMoved (int fromPosition, int toPosition) => Changed ();

			void Changed ()
			{
				lock (Views)
					foreach (var view in Views)
						view.MarkStale ();
			}
		}

		public abstract class ViewHolder : Java.Lang.Object
		{
			protected ViewHolder (View itemView) { ItemView = itemView; }

			public View ItemView { get; }
			public int AdapterPosition { get; internal set; } = NoPosition;
			public int ItemViewType { get; internal set; }
		}

		public abstract class LayoutManager : Java.Lang.Object { }

		public abstract class ItemDecoration : Java.Lang.Object
		{
			public virtual void OnDraw (Canvas c, RecyclerView parent, State state) { }
			public virtual void GetItemOffsets (Rect outRect, View view, RecyclerView parent, State state) => outRect.Set (0, 0, 0, 0);
		}

		public class State : Java.Lang.Object
		{
			internal State (int itemCount) { ItemCount = itemCount; }
			public int ItemCount { get; }
		}

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
			public LayoutParams (ViewGroup.LayoutParams source) : base (source) { }
		}
	}

	public class LinearLayoutManager : RecyclerView.LayoutManager
	{
		public const int Horizontal = 0;
		public const int Vertical = 1;

		public LinearLayoutManager (Context context) : this (context, Vertical, false) { }

		public LinearLayoutManager (Context context, int orientation, bool reverseLayout)
		{
			Orientation = orientation;
			ReverseLayout = reverseLayout;
		}

		public int Orientation { get; set; }
		public bool ReverseLayout { get; set; }
		public bool StackFromEnd { get; set; }
	}

	public class GridLayoutManager : LinearLayoutManager
	{
		public GridLayoutManager (Context context, int spanCount) : base (context) { SpanCount = spanCount; }

		public int SpanCount { get; set; }
	}
}

namespace Android.Support.V7.Widget.Helper
{
	public class ItemTouchHelper : Java.Lang.Object
	{
		public const int Up = 1;
		public const int Down = 2;
		public const int Left = 4;
		public const int Right = 8;
		public const int Start = 16;
		public const int End = 32;

		public ItemTouchHelper (Callback callback) { ItemTouchCallback = callback; }

		public Callback ItemTouchCallback { get; }
		public RecyclerView RecyclerView { get; private set; }

		/// <summary>
		/// This only stores the view. The support ItemTouchHelper also adds its item decoration and
		/// touch listeners here, so no drag or swipe ever reaches the callback in this stub.
		/// </summary>
		public void AttachToRecyclerView (RecyclerView recyclerView) => RecyclerView = recyclerView;

		public abstract class Callback : Java.Lang.Object
		{
			const int ActionStateSwipe = 1, ActionStateDrag = 2;

			public abstract int GetMovementFlags (RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);
			public abstract bool OnMove (RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);
			public abstract void OnSwiped (RecyclerView.ViewHolder viewHolder, int direction);
			public virtual bool IsLongPressDragEnabled => true;
			public virtual bool IsItemViewSwipeEnabled => true;

			// Android's packing: idle directions in the low byte, swipe in the next, drag above.
			public static int MakeMovementFlags (int dragFlags, int swipeFlags)
				=> (swipeFlags | dragFlags) | swipeFlags << (ActionStateSwipe * 8) | dragFlags << (ActionStateDrag * 8);
		}
	}
}

namespace Android.Support.V7.RecyclerView.Extensions
{
	// Imported by the app (GeneralSearchView, TextWithCursorBinding) though nothing of it is used;
	// the namespace has to exist.
	public abstract class ListAdapter : Android.Support.V7.Widget.RecyclerView.Adapter { }
}
