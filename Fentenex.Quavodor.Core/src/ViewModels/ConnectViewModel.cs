/*
 * Runs the connect screen on top of SearchViewModel's deck search and selection. It exposes
 * translated labels and a screen state that Prepare sets to deck selection; that state decides
 * whether network info is hidden. Its commands switch to deck selection or create a deck.
 * Selecting or creating a deck opens LiveStreamViewModel. On Windows and Android the deck list is
 * reloaded whenever the view appears.
 */
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Fentenex.Quavodor.Core.Messages;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.ViewPresentation;

namespace Fentenex.Quavodor.Core.ViewModels
{
    public class ConnectViewModel : SearchViewModel
    {
        private ScreenStateEnum _screenState;
        private MvxCommand _changeScreenStateToDeckSelectionCommand;
        private MvxCommand _createDeckCommand;

        public ConnectViewModel(IMvxMessenger messenger, ISnapshotRepository snapshotRepository, IDeckRepository deckRepository, ISettingsService settings) : base(messenger, snapshotRepository, deckRepository, settings)
        {
        }

        public string TxtTitle => I18n.Translate("Connect-Title");
        public string TxtChooseOrCreateDeck => I18n.Translate("Connect-ChooseOrCreateDeck");
        public string TxtChooseDeck => I18n.Translate("Connect-ChooseDeck");
        public string TxtCreateDeckToStart => I18n.Translate("Connect-ChooseDeckToStart");
        public string TxtDeckTitle => I18n.Translate("Connect-Deck-Title");
        public string TxtNoDecksCreated => I18n.Translate("Connect-NoDecksCreated");
        public string TxtNoSearchResults => I18n.Translate("Search-Empty");
        public string TxtNetworkInfo => I18n.Translate("Connect-NetworkInfo");
        public string TxtNetworkInfoWin => I18n.Translate("Connect-NetworkInfoWin");
        public string TxtCreateDeckInfo => I18n.Translate("Connect-TopDeckInfo");
        public string TxtLiveStreamInfoDroid => I18n.Translate("TxtLiveStreamInfoDroid");
        public string TxtLiveStreamInfoWin => I18n.Translate("TxtLiveStreamInfoWindows");
        public string TxtSettings => I18n.Translate("Connect-Settings");
        public string TxtWifi => I18n.Translate("Connect-Wifi");
        public string TxtNoWifiFound => I18n.Translate("Connect-TxtNoWifiFound");
        public string LookingCbDevices => I18n.Translate("Connect-TxtLookingCbDevices");
        public string TxtWifiSettings => I18n.Translate("TxtLiveStreamInfoDroidTitle");
        public string ConnectWiFiDroid => I18n.Translate("Connect-WiFi");
        /// <summary>
        /// Line breaks in the translated text become spaces for single-line display; for example
        /// "a\nb" becomes "a b".
        /// </summary>
        public string ConnectWiFiDroidNoNewline => ConnectWiFiDroid.Replace("\n", " ");
        /// <summary>
        /// The device name passed into the translation depends on whether the device reports itself
        /// as a tablet.
        /// </summary>
        public string TxtIosHintTxt1 => I18n.Translate("Connect-IosTxtHint1", Device.IsTablet ? "iPad" : "iPhone");
        public string TxtIosHintTxt2 => I18n.Translate("Connect-IosTxtHint2");
        public string TxtIosBtnOpenSettings => I18n.Translate("Connect-IosTxtOpenSettings");
        public string MacConnectHintTxt1 => I18n.Translate("Connect-MacTxTHint1");
        public string MacConnectHintTxt2 => I18n.Translate("Connect-MacTxTHint2");
        public string MacConnectHintTxt2Bold => I18n.Translate("Connect-MacTxTHint2Emphazised");
        public string TxtWindowsNoWifi => I18n.Translate("Windows-Wifi-Connect-NothingFound");
        public string TxtWindowsAutoFixAdmin => I18n.Translate("Windows-Wifi-Connect-AutoFix-Admin");
        public string TxtWindowsAutoFix => I18n.Translate("Windows-Wifi-Connect-AutoFix");

        public ScreenStateEnum ScreenState
        {
            get => _screenState;
            set
            {
                if (_screenState == value)
                    return;

                _screenState = value;
                // HideNetworkInfo is derived from ScreenState, so its change is raised with every
                // state change.
                RaisePropertyChanged(() => HideNetworkInfo);
                RaisePropertyChanged(() => ScreenState);
            }
        }

        /// <summary>
        /// True only in the deck selection state; any other state shows the network info.
        /// </summary>
        public bool HideNetworkInfo => ScreenState == ScreenStateEnum.DeckSelection;

        public ICommand ChangeScreenStateToDeckSelectionCommand
        {
            get
            {
                // The command is built once and cached, so bindings always receive the same
                // instance.
                _changeScreenStateToDeckSelectionCommand = _changeScreenStateToDeckSelectionCommand ?? new MvxCommand(() =>
                {
                    ScreenState = ScreenStateEnum.DeckSelection;
                });
                return _changeScreenStateToDeckSelectionCommand;
            }
        }

        public ICommand CreateDeckCommand
        {
            get
            {
                _createDeckCommand = _createDeckCommand ?? new MvxCommand(OnCreateDeck);
                return _createDeckCommand;
            }
        }

        public override void Prepare()
        {
            base.Prepare();
            // Each Prepare call resets the screen to deck selection after the base setup has run.
            ScreenState = ScreenStateEnum.DeckSelection;
        }

        /// <summary>
        /// Async void to fit the override; Windows and Android reload decks each time the view
        /// appears.
        /// </summary>
        public override async void DidAppear(bool didAppear)
        {
            base.DidAppear(didAppear);
            if (didAppear && (Device.IsWindows || Device.IsDroid))
                await GetOrReloadDecks();
        }

        /// <summary>
        /// Declared async void to match the base override. The base selection runs first, then the
        /// live stream view opens, and on every platform except Windows the tab is switched to
        /// MyDecks afterwards.
        /// </summary>
        protected override async void OnSelectDeck(Deck deckToSelect)
        {
            base.OnSelectDeck(deckToSelect);
            await Navigation.Navigate<LiveStreamViewModel>();
            if (!Device.IsWindows)
                await Navigation.ChangePresentation(new SwitchToTabPresentationHint(TabPageEnum.MyDecks));
        }

        protected void OnCreateDeck()
        {
            // Hands true and a callback to the base creation flow; the callback opens the live
            // stream view without awaiting the navigation.
            OnCreateDeck(true, () =>
            {
                Navigation.Navigate<LiveStreamViewModel>();
            });
        }
    }
}
