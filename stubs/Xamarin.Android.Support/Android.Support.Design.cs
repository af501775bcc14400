// Stand-in for Xamarin.Android.Support.Design (not served here): TabLayout. Set up with a
// ViewPager, it has one tab per page (titled by the adapter) and keeps the selected tab and the
// current page in step; selecting a tab (Tab.Select, as a tap does) tells the listeners.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.Design.Widget
{
	public class TabLayout : FrameLayout
	{
		readonly List<Tab> tabs = new List<Tab> ();
		readonly List<IOnTabSelectedListener> listeners = new List<IOnTabSelectedListener> ();
		ViewPager pager;
		Tab selected;
		int indicatorColor;

		public TabLayout (Context context) : base (context) { }
		public TabLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public int TabCount => tabs.Count;
		public int SelectedTabPosition => selected?.Position ?? -1;

		public Tab GetTabAt (int index) => index >= 0 && index < tabs.Count ? tabs [index] : null;
		/// <summary>
		/// The color is only stored here and nothing is drawn, whereas Android's TabLayout paints
		/// the selected tab's indicator in it.
		/// </summary>
		public void SetSelectedTabIndicatorColor (int color) => indicatorColor = color;
		public void AddOnTabSelectedListener (IOnTabSelectedListener listener) => listeners.Add (listener);


		public void RemoveAllTabs ()
		{
			tabs.Clear ();
			selected = null;
		}

		public void SetupWithViewPager (ViewPager viewPager)
		{
			if (pager != null)
				pager.PageSelected -= OnPageSelected;
			pager = viewPager;
			RemoveAllTabs ();
			if (pager?.Adapter == null)
				return;
			// The tabs are built once here, whereas Android's TabLayout also rebuilds them when
			// the adapter's data changes.
			for (int i = 0; i < pager.Adapter.Count; i++)
				tabs.Add (new Tab (this) { Position = i, TextFormatted = pager.Adapter.GetPageTitleFormatted (i) });
			pager.PageSelected += OnPageSelected;
			SelectTab (GetTabAt (pager.CurrentItem));
		}

		void OnPageSelected (object sender, ViewPager.PageSelectedEventArgs e)
		{
			if (SelectedTabPosition != e.Position)
				SelectTab (GetTabAt (e.Position));
		}

		internal void SelectTab (Tab tab)
		{
			if (tab == null)
				return;
			if (tab == selected) {
				foreach (var listener in listeners.ToList ())
					listener.OnTabReselected (tab);
				return;
			}
			var old = selected;
			selected = tab;
			if (old != null)
				foreach (var listener in listeners.ToList ())
					listener.OnTabUnselected (old);
			foreach (var listener in listeners.ToList ())
				listener.OnTabSelected (tab);
			if (pager != null && pager.CurrentItem != tab.Position)
				pager.CurrentItem = tab.Position;
		}

		public sealed class Tab : Java.Lang.Object
		{
			readonly TabLayout parent;

			internal Tab (TabLayout parent) { this.parent = parent; }

			public int Position { get; internal set; }
			public Java.Lang.ICharSequence TextFormatted { get; internal set; }
			public string Text => TextFormatted?.ToString ();
			public View CustomView { get; private set; }
			public bool IsSelected => parent.selected == this;

			/// <summary>
			/// The view is only kept here and not shown in the tab as Android shows it.
			/// </summary>
			public Tab SetCustomView (View view)
			{
				CustomView = view;
				return this;
			}

			public void Select () => parent.SelectTab (this);
		}

		public interface IOnTabSelectedListener : IJavaObject
		{
			void OnTabSelected (Tab tab);
			void OnTabUnselected (Tab tab);
			void OnTabReselected (Tab tab);
		}
	}
}
