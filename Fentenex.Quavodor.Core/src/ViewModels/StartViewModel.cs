/*
 * Backs the start screen with translated labels and three commands, each created on first access.
 * Every command records its button press through ButtonClick. Only starting without an account
 * also stores a fixed user id in settings and then opens the main screen with a hint to clear the
 * backstack.
 */
using System.Windows.Input;
using MvvmCross.Commands;
using Fentenex.Quavodor.Core.ViewPresentation;
using Fentenex.Quavodor.Core.ViewModels.Base;

namespace Fentenex.Quavodor.Core.ViewModels
{
    public class StartViewModel : BaseViewModel
    {
        private readonly ISettingsService _settings;
        private MvxCommand _startWithoutAccountCommand;
        private MvxCommand _loginCommand;
        private MvxCommand _registerCommand;
        public string TxtStartWithoutAccount => I18n.Translate("StartWithoutAccount");
        public string TxtLogin => I18n.Translate("Login");
        public string TxtRegister => I18n.Translate("Register");
        public string TxtWalkthrough => I18n.Translate("Walkthrough");
        public string TxtSubtitle => I18n.Translate("Start-Subtitle");

        public StartViewModel(ISettingsService settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// The first read creates the command and later reads return the same instance, so every
        /// binding shares one command.
        /// </summary>
        public ICommand StartWithoutAccountCommand => _startWithoutAccountCommand = _startWithoutAccountCommand ?? new MvxCommand(OnStartWithoutAccount);
        public ICommand LoginCommand => _loginCommand = _loginCommand ?? new MvxCommand(OnLogin);
        public ICommand RegisterCommand => _registerCommand = _registerCommand ?? new MvxCommand(OnRegister);

        private async void OnStartWithoutAccount()
        {
            ButtonClick("StartWithoutAccount");

            // The id is written before navigation, so it is already in settings when the main
            // screen opens.
            _settings.UserId = "WithoutAccount";

            await Navigation.Navigate<MainViewModel>(PresentationHints.BundleBackstackClear);
        }

        private void OnLogin()
        {
            ButtonClick("Login");
        }

        private void OnRegister()
        {
            ButtonClick("Register");
        }
    }
}
