/*
 * Runs the main tab bar and a repeating network check that drives the live-stream player. The
 * constructor builds each tab's view model through the IoC container, except on Android, where no
 * tabs are built. Prepare can preselect a tab by enum name, and ChangeTabCommand activates a tab.
 * When the view appears, a CoreTimer with a 5000 ms interval invokes CheckCBNetworkConnection. The
 * check compares the network service's answer with the flag in GlobalState.Instance: it reopens
 * the player when the connection returns, and hides the player and offers the Connect tab when it
 * drops. Each check then re-arms the timer unless it was cancelled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Services.Interfaces;
using Fentenex.Quavodor.Core.Utils;
using Fentenex.Quavodor.Core.ViewModels.Base;
using Fentenex.Quavodor.Core.ViewModels.Decks;
using Fentenex.Quavodor.Core.ViewPresentation;

namespace Fentenex.Quavodor.Core.ViewModels
{
    public class MainViewModel : BaseViewModel<MainViewModelParameter>
    {
        private readonly INetworkService _networkService;
        private readonly IGstreamerService _gstreamerService;

        // Interval between every network check in ms
        private const int _networkCheckIntervalInMs = 5000;

        /// <summary>
        /// Replaced on every StartNetworkMonitor call. The check reads IsCancellationRequested on
        /// it to decide whether to re-arm.
        /// </summary>
        private CoreTimer _networkMonitorTimer;

        /// <summary>
        /// Non-null while the lost-connection dialog is open. A check that sees the connection
        /// return cancels it, so the dialog closes before the player reopens.
        /// </summary>
        private CancellationTokenSource _reconnectDialogCancellation;

        private ReadOnlyCollection<Tab> _tabItems;

        public string StartWithoutAccount => I18n.Translate("StartWithoutAccount");

        /// <summary>
        /// Stays null on Android, because CreateTabItems returns early there.
        /// </summary>
        public ReadOnlyCollection<Tab> TabItems
        {
            get => _tabItems;
            private set
            {
                if (Equals(TabItems, value))
                {
                    return;
                }

                _tabItems = value;
                RaisePropertyChanged(() => TabItems);
            }
        }

        Tab _connectTab;

        /// <summary>
        /// Each tab property skips an equal value and otherwise notifies. The ids 0 to 4 set in
        /// CreateTabItems become SelectedTabIndex when that tab is chosen.
        /// </summary>
        public Tab ConnectTab
        {
            get => _connectTab;
            private set
            {
                if (Equals(_connectTab, value))
                {
                    return;
                }

                _connectTab = value;
                RaisePropertyChanged(() => ConnectTab);
            }
        }

        Tab _decksTab;

        public Tab DecksTab
        {
            get => _decksTab;
            private set
            {
                if (Equals(_decksTab, value))
                {
                    return;
                }

                _decksTab = value;
                RaisePropertyChanged(() => DecksTab);
            }
        }

        Tab _todoTab;

        public Tab TodoTab
        {
            get => _todoTab;
            private set
            {
                if (Equals(_todoTab, value))
                {
                    return;
                }

                _todoTab = value;
                RaisePropertyChanged(() => TodoTab);
            }
        }

        Tab _settingsTab;

        public Tab SettingsTab
        {
            get => _settingsTab;
            private set
            {
                if (Equals(_settingsTab, value))
                {
                    return;
                }

                _settingsTab = value;
                RaisePropertyChanged(() => SettingsTab);
            }
        }

        Tab _searchTab;

        public Tab SearchTab
        {
            get => _searchTab;
            private set
            {
                if (Equals(_searchTab, value))
                {
                    return;
                }

                _searchTab = value;
                RaisePropertyChanged(() => SearchTab);
            }
        }

        int _selectedTabIndex;

        /// <summary>
        /// Mirrors the Id of the last tab passed to OnChangeTab. Setting it directly doesn't change
        /// which tab is Active.
        /// </summary>
        public int SelectedTabIndex
        {
            get => _selectedTabIndex;
            set
            {
                if (_selectedTabIndex == value)
                {
                    return;
                }
                _selectedTabIndex = value;
                RaisePropertyChanged(() => SelectedTabIndex);
            }
        }

        /// <summary>
        /// Read from GlobalState on every access; nothing here raises a change when that flag
        /// changes.
        /// </summary>
        public bool IsStreamonly => GlobalState.Instance.Streamonly;

        public MainViewModel(INetworkService networkService, IGstreamerService gstreamerService)
        {
            CreateTabItems();
            _networkService = networkService;
            _gstreamerService = gstreamerService;

            // The flag is reset so the first poll that finds the network counts as a reconnection
            // and can open the player.
            GlobalState.Instance.IsConnectedToCBNetwork = false;
        }

        public override void Prepare(MainViewModelParameter parameter)
        {
            base.Prepare(parameter);
            //Select default TAB
            if (TabItems != null && !string.IsNullOrEmpty(parameter.Tab))
            {
                if (Enum.TryParse(parameter.Tab, out TabPageEnum tabToLoad))
                {
                    var tab = TabItems.FirstOrDefault(x => x.PageType.Equals(tabToLoad));
                    if (tab != null)
                    {
                        ChangeTabCommand.Execute(tab);
                    }
                }
            }
        }

        /// <summary>
        /// Runs each tab view model's Init bundle methods with a new empty bundle. Values in
        /// parameters are not passed on to the tabs.
        /// </summary>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            base.InitFromBundle(parameters);

            if (TabItems == null)
            {
                return;
            }

            foreach (var tab in TabItems)
            {
                tab.ViewModel.CallBundleMethods("Init", new MvxBundle());
            }
        }

        /// <summary>
        /// StartNetworkMonitor cancels any earlier timer first, so appearing again doesn't stack
        /// timers.
        /// </summary>
        public override void DidAppear(bool didAppear)
        {
            base.DidAppear(didAppear);
            StartNetworkMonitor();
        }

        public override void Dispose()
        {
            base.Dispose();
            StopNetworkMonitor();
        }

        #region Commands

        MvxCommand<Tab> _changeTabCommand;

        public ICommand ChangeTabCommand => _changeTabCommand = _changeTabCommand ?? new MvxCommand<Tab>(OnChangeTab);

        /// <summary>
        /// When selectedTab is in TabItems, exactly that one ends up Active. Choosing Connect while
        /// a deck is selected and the player is Hidden opens the live stream instead of starting
        /// the tab. Every other choice calls Start on the tab's view model, each time the tab is
        /// selected.
        /// </summary>
        private async void OnChangeTab(Tab selectedTab)
        {
            foreach (var tab in TabItems)
            {
                tab.Active = tab == selectedTab;
            }

            SelectedTabIndex = selectedTab.Id;

            if (selectedTab == ConnectTab && GlobalState.Instance.SelectedDeck != null
                                          && GlobalState.Instance.PlayerVisibility == PlayerVisibilityState.Hidden)
            {
                await Navigation.Navigate<LiveStreamViewModel>();
            }
            else
            {
                selectedTab.ViewModel.Start();
            }
        }

        MvxCommand _showVideoPlayerCommand;

        /// <summary>
        /// Built on first use; it only sends a maximize hint to the presenter.
        /// </summary>
        public ICommand ShowVideoPlayerCommand => _showVideoPlayerCommand ?? (_showVideoPlayerCommand = new MvxCommand(() =>
            Navigation.ChangePresentation(new MaximizePlayerPresentationHint())
        ));

        #endregion

        #region Navigation and Hub Action

        /// <summary>
        /// On Android every tab property and TabItems stay null. SettingsTab is created and exposed
        /// as a property but left out of TabItems, which holds four tabs.
        /// </summary>
        public void CreateTabItems()
        {
            if(Device.IsDroid)
            {
                return;
            }

            ConnectTab = new Tab(id: 0, tabPageEnum: TabPageEnum.Connect, viewModel: Mvx.IoCProvider.IoCConstruct<ConnectViewModel>(), title: I18n.Translate("ConnectTitle"), iconName: "ic_tabbar_live", active: true);

            // Windows uses DecksViewModel for MyDecks; every other platform that gets here uses
            // DecksListViewModel.
            if (Device.IsWindows)
            {
                DecksTab = new Tab(id: 1, tabPageEnum: TabPageEnum.MyDecks, viewModel: Mvx.IoCProvider.IoCConstruct<DecksViewModel>(), title: I18n.Translate("MyDecksTitle"), iconName: "ic_tabbar_folders");
            }
            else
            {
                DecksTab = new Tab(id: 1, tabPageEnum: TabPageEnum.MyDecks, viewModel: Mvx.IoCProvider.IoCConstruct<DecksListViewModel>(), title: I18n.Translate("MyDecksTitle"), iconName: "ic_tabbar_folders");
            }

            TodoTab = new Tab(id: 2, tabPageEnum: TabPageEnum.Todo, viewModel: Mvx.IoCProvider.IoCConstruct<TodoViewModel>(), title: I18n.Translate("ToDo-ToDo"), iconName: "ic_tabbar_to_do");
            SettingsTab = new Tab(id: 3, tabPageEnum: TabPageEnum.Settings, viewModel: Mvx.IoCProvider.IoCConstruct<SettingsViewModel>(), title: I18n.Translate("SettingsTitle"), iconName: "tab_saved");
            SearchTab = new Tab(id: 4, tabPageEnum: TabPageEnum.Search, viewModel: Mvx.IoCProvider.IoCConstruct<GeneralSearchViewModel>(), title: I18n.Translate("Search-Title"), iconName: "ic_tabbar_search");
            var tabs = new List<Tab> { ConnectTab, DecksTab, TodoTab, SearchTab};

            TabItems = new ReadOnlyCollection<Tab>(tabs);
        }

        /// <summary>
        /// Mark the device network as disconnected, unload the streaming pipeline and hide the player
        /// </summary>
        public void CloseConnection()
        {
            // Unlike HandleLostConnection, this unloads the pipeline on every platform and doesn't
            // await the presentation hints.
            GlobalState.Instance.IsConnectedToCBNetwork = false;
            _gstreamerService.UnloadPipeline();
            Navigation.ChangePresentation(new MinimizePlayerPresentationHint());
            Navigation.ChangePresentation(new HidePlayerPresentationHint(lostNetwork: true));
        }

        /// <summary>
        /// The timer callback ignores its state argument. The check re-arms the monitor by calling
        /// this method again.
        /// </summary>
        private void StartNetworkMonitor()
        {
            StopNetworkMonitor();
            _networkMonitorTimer = new CoreTimer(state => CheckCBNetworkConnection(), null, _networkCheckIntervalInMs);
        }

        private void StopNetworkMonitor()
        {
            _networkMonitorTimer?.Cancel();
        }

        /// <summary>
        /// This async void method runs from the timer callback. The stored flag holds the previous
        /// poll's result, so the branches act on transitions. Off to on reopens the player. On to
        /// off runs HandleLostConnection on the main thread. Off to off sends a hide hint with
        /// lostNetwork false on every poll. On to on does nothing.
        /// </summary>
        private async void CheckCBNetworkConnection()
        {

            //If the app is not active, don't try to start the live-stream
            if (Device.IsDroid && IsActive == false)
            {
                // This return also skips the re-arm at the end, so on Android polling stops here
                // until DidAppear starts the monitor again.
                return;
            }

            var isConnected = await _networkService.IsConnectedToCBNetwork();
            if (isConnected)
            {
                // The player is reopened only when the network comes back, and only if it was
                // visible before; a user-hidden or phone-closed player stays closed.
                if (!GlobalState.Instance.IsConnectedToCBNetwork &&
                    GlobalState.Instance.PlayerVisibility != PlayerVisibilityState.Hidden &&
                    GlobalState.Instance.PlayerVisibility != PlayerVisibilityState.TemporarilyClosedOnPhone)
                {
                    if (_reconnectDialogCancellation != null)
                    {
                        _reconnectDialogCancellation.Cancel();
                        _reconnectDialogCancellation = null;
                    }

                    await Navigation.Navigate<LiveStreamViewModel>();

                    MaximizePlayer();
                }
            }
            else
            {
                if (GlobalState.Instance.IsConnectedToCBNetwork)
                {
                    // Reset on every on-to-off transition, before the lost-connection handling is
                    // queued.
                    GlobalState.Instance.HasSeenOverLayAfterDisconnecting = false;
                    InvokeOnMainThread(HandleLostConnection);
                }
                else
                {
                    await Navigation.ChangePresentation(new HidePlayerPresentationHint(lostNetwork: false));
                }
            }

            // Stored after handling so the next poll can detect the transition. A monitor stopped
            // meanwhile, when the view model was disposed, stays stopped.
            GlobalState.Instance.IsConnectedToCBNetwork = isConnected;
            if (!_networkMonitorTimer.IsCancellationRequested)
            {
                StartNetworkMonitor();
            }
        }

        /// <summary>
        /// This async void method is posted to the main thread. Windows also unloads the streaming
        /// pipeline. Every platform then minimizes and hides the player before asking, with
        /// translated Yes/No buttons, whether to switch to the Connect tab.
        /// </summary>
        private async void HandleLostConnection()
        {
            if (Device.IsWindows)
            {
                _gstreamerService.UnloadPipeline();
            }
            await Navigation.ChangePresentation(new MinimizePlayerPresentationHint());
            await Navigation.ChangePresentation(new HidePlayerPresentationHint(lostNetwork: true));

            var config = new ConfirmConfig();
            config.UseYesNo();
            config.Message = I18n.Translate("Connect-Lost-Connection");
            config.OkText = I18n.Translate("Yes");
            config.CancelText = I18n.Translate("No");

            try
            {
                // Stored before the dialog opens, so a later check that finds the network back can
                // cancel it.
                _reconnectDialogCancellation = new CancellationTokenSource();
                var result = await UserDialogs.Instance.ConfirmAsync(config, _reconnectDialogCancellation.Token);

                // Only Yes switches tabs; No leaves the current tab as it is.
                if (result)
                {
                    await Navigation.ChangePresentation(new SwitchToTabPresentationHint(TabPageEnum.Connect));
                }
            }
            catch (TaskCanceledException)
            {
                //CheckCBNetworkConnection cancels the current dialog
            }
        }

        #endregion
    }
}
