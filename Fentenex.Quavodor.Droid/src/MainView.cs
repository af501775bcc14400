/*
 * Builds the main tabbed screen: a ViewPager holding four child fragments (connect, deck list,
 * to-do and search) linked to a TabLayout whose tabs get custom views with translated titles and
 * tinted icons. Selecting or reselecting the Connect tab reopens the video player when a deck is
 * selected and the player is showing. While started, the fragment listens for
 * PlayerMinimizeMessage; if the Connect tab is current and the network check reports a connection,
 * it moves to the MyDecks tab. FragmentInfo carries each page's title key, icon and label.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.Graphics.Drawable;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Plugin.Messenger;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.ViewModels;
using Android.Support.V4.Widget;
using MvvmCross;
using Fentenex.Quavodor.Core.ViewModels.Base;
using MvvmCross.ViewModels;
using TabLayout = Android.Support.Design.Widget.TabLayout;

namespace Fentenex.Quavodor.Droid {
	[MvxFragmentPresentation (
		typeof (DroidMainViewModel),
		Resource.Id.mainContent,
		AddToBackStack = true)]
	[Register ("fentenex.quavodor.droid.MainView")]
    public class MainView
        : BaseFragmentView <MainViewModel>, TabLayout.IOnTabSelectedListener
    {
        protected override int LayoutId => Resource.Layout.fragment_main;

        IMvxMessenger _messenger;
        INetworkService _networkService;		// Checking if we are connected to the network

		// Utill
		MvxSubscriptionToken _playerMinimizeToken;

		// Tabs
		TabLayout _tabLayout;
		ViewPager _viewPager;

		/// <summary>
		/// Page definitions in tab order; PopulateTabLayout uses the same index for each tab and
		/// its entry here.
		/// </summary>
		List <MvxViewPagerFragmentInfo> _fragmentInfo;

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
			var view = base.OnCreateView (inflater, container, savedInstanceState);

			_viewPager = view.FindViewById <ViewPager> (Resource.Id.view_pager);
			// Each FragmentInfo gets its view's type name as tag and a translation key as title;
			// IconDrawable names the icon resource.
			_fragmentInfo = new List <MvxViewPagerFragmentInfo>
			{
				new FragmentInfo (
					nameof (ConnectView),
					typeof (ConnectView),
					new MvxViewModelRequest <ConnectViewModel> (),
					"ConnectTitle")
				{ IconDrawable = Resource.Drawable.ic_person_white_24dp },
				new FragmentInfo (
					nameof (DecksListView),
					typeof (DecksListView),
					new MvxViewModelRequest <DecksListViewModel> (),
					"MyDecksTitle")
				{ IconDrawable = Resource.Drawable.ic_playlist_play_white_24dp },
				new FragmentInfo (
					nameof (TodoView),
					typeof (TodoView),
					new MvxViewModelRequest <TodoViewModel> (),
					"TodoTitle")
				{ IconDrawable = Resource.Drawable.ic_checkmark_white_24dp },
				new FragmentInfo (
					nameof (GeneralSearchView),
					typeof (GeneralSearchView),
					new MvxViewModelRequest <GeneralSearchViewModel> (),
					"Decks-SearchDeck")
				{ IconDrawable = Resource.Drawable.ic_search_white_24dp }
			};

			// The caching adapter creates the pages through ChildFragmentManager, so they belong
			// to this fragment.
			_viewPager.Adapter = new MvxCachingFragmentStatePagerAdapter (Activity, ChildFragmentManager, _fragmentInfo);
			// The offscreen limit equals the page count (4), so every page stays alive once
			// created instead of being rebuilt when swiped away.
			_viewPager.OffscreenPageLimit = _fragmentInfo.Count;
	
			_tabLayout = view.FindViewById <TabLayout> (Resource.Id.mainTab);
			// SetupWithViewPager creates the tabs from the adapter, so PopulateTabLayout has to
			// run after it to find them.
			_tabLayout.SetupWithViewPager (_viewPager);
			_tabLayout.SetSelectedTabIndicatorColor (ContextCompat.GetColor (Activity, Resource.Color.darkBlue));
			PopulateTabLayout ();
			_tabLayout.AddOnTabSelectedListener (this);

			// Both services are resolved here; OnStart relies on _messenger being set, which holds
			// because OnCreateView runs before OnStart.
			_messenger = Mvx.IoCProvider.Resolve <IMvxMessenger> ();
			_networkService = Mvx.IoCProvider.Resolve <INetworkService> ();

			return view;
		}
		
		public override void OnStart () {
			base.OnStart ();
			// The ?? avoids a second subscription while a token is still held; OnStop disposes and
			// clears it.
			_playerMinimizeToken = _playerMinimizeToken ?? _messenger.SubscribeOnMainThread <PlayerMinimizeMessage> (OnMinimizePlayer);
		}

		public override void OnStop () {
			base.OnStop ();
			_playerMinimizeToken.Dispose ();
			_playerMinimizeToken = null;
		}

		public void SwitchToTab (TabPageEnum tab) {
			// The enum's integer value is used as the page index, so TabPageEnum has to follow the
			// order of _fragmentInfo.
			_viewPager.CurrentItem = (int) tab;
		}

        #region TabLayout.IOnTabSelectedListener

        public void OnTabReselected (TabLayout.Tab tab) {
            // Reselecting runs the same check, so tapping Connect again can bring the player back.
            OnTabSelected (tab);
        }

        public void OnTabSelected (TabLayout.Tab tab) {
            if (tab.Position == (int)TabPageEnum.Connect && GlobalState.Instance.SelectedDeck != null
                && GlobalState.Instance.PlayerVisibility == PlayerVisibilityState.Showing)
            {
                ViewModel.ShowVideoPlayerCommand.Execute ();
            }
        }

        public void OnTabUnselected (TabLayout.Tab tab) {}

        #endregion TabLayout.IOnTabSelectedListener

        void PopulateTabLayout () {
			// The first matching state set wins: selected tabs use darkBlue, and the empty set
			// matches every other state, giving lightGray. The empty entry must therefore stay
			// last.
			var states = new int [][] {
				new [] { Android.Resource.Attribute.StateSelected, },
				new int [] { }
			};
			var colors = new [] {
				ContextCompat.GetColor (Activity, Resource.Color.darkBlue),
				ContextCompat.GetColor (Activity, Resource.Color.lightGray)
			};
			var colorStateList = new ColorStateList (states, colors);

			// The tabs were created in the same order as _fragmentInfo, so index i addresses both;
			// every entry is a FragmentInfo, so the casts hold.
			for (var i = 0; i < _tabLayout.TabCount; i++) {
				var tab = _tabLayout.GetTabAt (i);
				var customView = Activity.LayoutInflater.Inflate (Resource.Layout.maintabitem, null);

				// Title
				var title = customView.FindViewById <TextView> (Resource.Id.lblTab);
				// The title text is the translation of TitleKey, e.g. "MyDecksTitle" for the
				// second tab; the label is kept on the FragmentInfo as LblTab.
				title.Text = ViewModel.I18n.Translate (((FragmentInfo) _fragmentInfo [i]).TitleKey);
				title.SetTextColor (colorStateList);
				((FragmentInfo) _fragmentInfo [i]).LblTab = title;

				// Icon
				if (((FragmentInfo) _fragmentInfo [i]).IconDrawable != 0) {
					var icon = customView.FindViewById <ImageView> (Resource.Id.imgTab);
					var drawable = DrawableCompat.Wrap (ContextCompat.GetDrawable (Activity, ((FragmentInfo) _fragmentInfo [i]).IconDrawable));
					DrawableCompat.SetTintList (drawable, colorStateList);
					icon.SetImageDrawable (drawable);
				}
				tab.SetCustomView (customView);
				customView.Selected = i == (int)TabPageEnum.Connect;			// First tab is always selected
			}
		}

		// Switch to the decks view when minimizing while connected.
		async void OnMinimizePlayer (PlayerMinimizeMessage message) {
			// Only the tab current when the message arrives is checked; the switch happens after
			// the awaited network check.
			if (_viewPager.CurrentItem == (int) TabPageEnum.Connect) {
				var connected = await _networkService.IsConnectedToCBNetwork ();
				if (connected) {
					SwitchToTab (TabPageEnum.MyDecks);
				}
			}
		}
	}

  

    /// <summary>
    /// Page description for the caching pager adapter, adding a translation key, an icon resource
    /// id and the tab's title label.
    /// </summary>
    public class FragmentInfo : MvxViewPagerFragmentInfo {
		public string TitleKey { get; set; }
		public int IconDrawable { get; set; }
		public TextView LblTab { get; set; }

		public FragmentInfo (string title, string tag, Type fragmentType, MvxViewModelRequest viewModelType) : base (title, tag, fragmentType, viewModelType) { }

		/// <summary>
		/// Passes titleKey to the base as the title and also stores it in TitleKey, so the base
		/// title receives the untranslated key while the tab view shows the translation.
		/// </summary>
		public FragmentInfo (string tag, Type fragmentType, MvxViewModelRequest viewModelType, string titleKey) : this (titleKey, tag, fragmentType, viewModelType) {
			TitleKey = titleKey;
		}
	}
}
