/*
 * Drives the help overlay shown over the live stream: translated hint texts, the selected folder
 * name, a do-not-show-again toggle and closing. It stays open only while the player is full size.
 * On appear it subscribes to PlayerMinimizeMessage and closes itself when one arrives; on
 * disappear it drops that subscription. The toggle writes straight to the
 * ShouldShowLiveStreamOverlay setting, which the constructor also clears on Windows and Mac.
 */
using System;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json.Linq;
using Fentenex.Quavodor.Core.Utils.Extensions;
using Fentenex.Quavodor.Core.ViewModels.Base;

namespace Fentenex.Quavodor.Core
{
    public class LiveStreamOverlayViewModel : BaseViewModel
    {
        private readonly ISettingsService _settings;
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Non-null only between appear and disappear, which guards against subscribing twice.
        /// </summary>
        private MvxSubscriptionToken _playerMinimizeToken;
        private MvxCommand<bool> _showAgainCommand;
        private MvxCommand _closeCommand;
        private string _selectedFolderName;

        public string TxtDontShowAgain => I18n.Translate("LiveStream-Overlay-DontShowAgain");
        public string TxtCloseInfo => I18n.Translate("LiveStream-Overlay-CloseInfo");
        public string TxtCameraInfo => I18n.Translate("LiveStream-Overlay-CameraInfo");
        public string TxtNotesInfo => I18n.Translate("LiveStream-Overlay-NotesInfo");

        public string TxtTakeSnapshot => I18n.Translate("LiveStream-Portrait-TakeSnapshot");
        public string TxtAddNotes => I18n.Translate("LiveStream-Portrait-AddNotes");

        public string TxtMinimise => I18n.Translate("LiveStream-Overlay-Minimise");
        public string TxtMinimiseInfo => I18n.Translate("LiveStream-Overlay-Minimise-Info");

        public string TxtTakeScreenshot => I18n.Translate("LiveStream-Overlay-TakeScreenshot");
        public string TxtTakeScreenshotInfo => I18n.Translate("LiveStream-Overlay-TakeScreenshot-Info");

        public string TxtViewFolder => I18n.Translate("LiveStream-Overlay-ViewFolder");
        public string TxtViewFolderInfo => I18n.Translate("LiveStream-Overlay-ViewFolder-Info");

        public string TxtViewInfo => I18n.Translate("LiveStream-Overlay-Info");
        public string TxtViewInfoWin => I18n.Translate("LiveStream-Overlay-Info-Win");

        /// <summary>
        /// Filled from GlobalState on appear; the ordinal comparison skips change notifications for
        /// identical names.
        /// </summary>
        public string TxtSelectedFolderName
        {
            get => _selectedFolderName;
            set
            {
                if (string.Equals(_selectedFolderName, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _selectedFolderName = value;
                RaisePropertyChanged(() => TxtSelectedFolderName);
            }
        }

        public LiveStreamOverlayViewModel(ISettingsService settings, IMvxMessenger messenger)
        {
            _settings = settings;
            _messenger = messenger;
            // On desktop the setting is cleared as soon as the overlay is constructed, as if the
            // user had opted out.
            if (Device.IsWindows || Device.IsMac)
            {
                OnShowAgain(false);
            }
        }

        public override void DidAppear(bool didAppear)
        {
            base.DidAppear(didAppear);

            if (didAppear)
            {
                if (_playerMinimizeToken == null)
                {
                    _playerMinimizeToken = _messenger.SubscribeOnMainThread<PlayerMinimizeMessage>(OnMinimizePlayer);
                }

                // Without a selected deck, the previous name is kept.
                if (GlobalState.Instance.SelectedDeck != null)
                {
                    TxtSelectedFolderName = GlobalState.Instance.SelectedDeck.Name;
                }
            }
            else
            {
                _messenger.RemoveMessage<PlayerMinimizeMessage>(_playerMinimizeToken);
                // Nulling the token lets the next appear subscribe again.
                _playerMinimizeToken = null;
            }
        }

        public ICommand ShowAgainCommand
        {
            get
            {
                this._showAgainCommand =
                    this._showAgainCommand ?? new MvxCommand<bool>(this.OnShowAgain);
                return this._showAgainCommand;
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                this._closeCommand =
                    this._closeCommand ?? new MvxCommand(this.OnClose);
                return this._closeCommand;
            }
        }

        private void OnMinimizePlayer(PlayerMinimizeMessage message)
        {
            Navigation.Close(this);
        }

        /// <summary>
        /// The command argument is stored as is; false means the overlay should not be shown again.
        /// </summary>
        private void OnShowAgain(bool showAgain)
        {
            _settings.ShouldShowLiveStreamOverlay = showAgain;
        }
        
        private void OnClose()
        {
            Navigation.Close(this);
        }
    }
}
