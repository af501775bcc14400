// Stand-in for Xamarin.Android.Support.v4 (not served here): Android.Support.V4.Content,
// .Graphics.Drawable, .View and .Widget. ViewPager keeps the pages within OffscreenPageLimit of the
// current one instantiated by its adapter (a fragment adapter adds each page's fragment to its
// fragment manager, so the pages run their lifecycle). FileProvider's content Uri names the file's
// full path after a root segment, which Mono.Android's ContentResolver opens.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.Content
{
	public static class ContextCompat
	{
		public static int GetColor (Context context, int id) => context.GetColor (id);
		public static Drawable GetDrawable (Context context, int id) => context.GetDrawable (id);
	}

	public class FileProvider : Java.Lang.Object
	{
		/// <summary>
		/// The Uri always puts the file's absolute path after a root segment, with no configured
		/// paths and no check. The support FileProvider maps the file through the paths declared in
		/// its provider metadata and throws IllegalArgumentException for a file under none of them.
		/// </summary>
		public static Android.Net.Uri GetUriForFile (Context context, string authority, Java.IO.File file)
			=> Android.Net.Uri.Parse ("content://" + authority + "/root" + file.AbsolutePath);
	}
}

namespace Android.Support.V4.Graphics.Drawable
{
	public static class DrawableCompat
	{
		public static Android.Graphics.Drawables.Drawable Wrap (Android.Graphics.Drawables.Drawable drawable) => drawable;

		public static void SetTintList (Android.Graphics.Drawables.Drawable drawable, ColorStateList tint) => drawable.SetTintList (tint);
	}
}

namespace Android.Support.V4.View
{
	public abstract class PagerAdapter : Java.Lang.Object
	{
		public const int PositionUnchanged = -1;
		public const int PositionNone = -2;

		internal readonly List<ViewPager> Pagers = new List<ViewPager> ();

		public abstract int Count { get; }
		public abstract bool IsViewFromObject (Android.Views.View view, Java.Lang.Object @object);

		public virtual Java.Lang.Object InstantiateItem (ViewGroup container, int position) => throw new NotSupportedException ("InstantiateItem must be overridden");
		public virtual void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object) { }
		public virtual void StartUpdate (ViewGroup container) { }
		public virtual void FinishUpdate (ViewGroup container) { }
		public virtual int GetItemPosition (Java.Lang.Object @object) => PositionUnchanged;
		public virtual Java.Lang.ICharSequence GetPageTitleFormatted (int position) => null;

		public virtual void NotifyDataSetChanged ()
		{
			foreach (var pager in Pagers.ToList ())
				pager.DataSetChanged ();
		}
	}

	public class ViewPager : ViewGroup
	{
		PagerAdapter adapter;
		int current, offscreenPageLimit = 1;
		readonly Dictionary<int, Java.Lang.Object> pages = new Dictionary<int, Java.Lang.Object> ();

		public ViewPager (Context context) : base (context) { }
		public ViewPager (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected ViewPager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public event EventHandler<PageSelectedEventArgs> PageSelected;

		public PagerAdapter Adapter {
			get => adapter;
			set {
				if (adapter != null) {
					Update (() => {
						foreach (var page in pages)
							adapter.DestroyItem (this, page.Key, page.Value);
					});
					pages.Clear ();
					adapter.Pagers.Remove (this);
				}
				adapter = value;
				current = 0;
				adapter?.Pagers.Add (this);
				Populate ();
			}
		}

		public int OffscreenPageLimit {
			get => offscreenPageLimit;
			set {
				offscreenPageLimit = Math.Max (1, value);
				Populate ();
			}
		}

		public int CurrentItem {
			get => current;
			set => SetCurrentItem (value, true);
		}

		/// <summary>
		/// smoothScroll is ignored and the page changes at once, where the support ViewPager
		/// animates the scroll.
		/// </summary>
		public virtual void SetCurrentItem (int item, bool smoothScroll)
		{
			if (adapter == null || adapter.Count == 0)
				return;
			item = Math.Max (0, Math.Min (item, adapter.Count - 1));
			bool changed = item != current;
			current = item;
			Populate ();
			if (changed)
				PageSelected?.Invoke (this, new PageSelectedEventArgs (item));
		}

		// Whether a child can scroll by dx at (x, y); a true answer leaves the drag to the child.
		protected virtual bool CanScroll (Android.Views.View v, bool checkV, int dx, int x, int y) => false;

		internal void DataSetChanged ()
		{
			Update (() => {
				foreach (var page in pages.ToList ()) {
					// A page whose GetItemPosition gives a new index keeps its old key here,
					// unlike the support ViewPager, which moves it to that index.
					if (page.Key >= adapter.Count || adapter.GetItemPosition (page.Value) == PagerAdapter.PositionNone) {
						adapter.DestroyItem (this, page.Key, page.Value);
						pages.Remove (page.Key);
					}
				}
			});
			current = Math.Max (0, Math.Min (current, adapter.Count - 1));
			Populate ();
		}

		void Populate ()
		{
			if (adapter == null)
				return;
			int first = Math.Max (0, current - offscreenPageLimit), last = Math.Min (adapter.Count - 1, current + offscreenPageLimit);
			Update (() => {
				foreach (var page in pages.Where (p => p.Key < first || p.Key > last).ToList ()) {
					adapter.DestroyItem (this, page.Key, page.Value);
					pages.Remove (page.Key);
				}
				for (int i = first; i <= last; i++)
					if (!pages.ContainsKey (i))
						pages [i] = adapter.InstantiateItem (this, i);
			});
		}

		void Update (Action change)
		{
			adapter.StartUpdate (this);
			change ();
			adapter.FinishUpdate (this);
		}

		public class PageSelectedEventArgs : EventArgs
		{
			public PageSelectedEventArgs (int position) { Position = position; }
			public int Position { get; }
		}
	}
}

namespace Android.Support.V4.Widget
{
	// Imported by the app (MainView, SnapshotListViewHolder) though nothing of it is used; the
	// namespace has to exist.
	public static class TextViewCompat { }
}
