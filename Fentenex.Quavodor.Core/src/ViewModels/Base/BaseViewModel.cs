/*
 * Base class for the app's view models. It resolves the translation, device and navigation
 * services from the MvvmCross IoC container on first use and keeps them. A counter of pending
 * loading actions drives IsLoading and the bound ShowOrHideLoading command. Player presentation
 * changes are sent through the navigation service as presentation hints, and DidAppear records
 * visibility in IsActive. The generic subclass keeps the parameter given to Prepare and saves it
 * to the state bundle as JSON, then reads it back.
 */
using BelroNex.Plugin.Device;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using PCLStorage;
using Fentenex.Quavodor.Core.Services.Interfaces;
using Fentenex.Quavodor.Core.ViewModels.Interfaces;
using Fentenex.Quavodor.Core.ViewPresentation;
using System;
using System.Windows.Input;

namespace Fentenex.Quavodor.Core.ViewModels.Base
{
    public abstract class BaseViewModel : MvxViewModel, IDisposable, IAppearance
    {
        /// <summary>
        /// Number of SetLoading(true) calls not yet matched by SetLoading(false). It never drops
        /// below zero because SetLoading only decrements while it is positive.
        /// </summary>
        private int _loadingActionsCount;
        protected string screenName;

        #region Properties

        private II18nService _i18n;
        private IDevice _device;
        private IMvxNavigationService _navigation;

        public string TxtSaveToGalleryWithRemarks => I18n.Translate("Decks-Options-SaveToGalleryWithRemarks");
        public string TxtSaveToGalleryWithoutRemarks => I18n.Translate("Decks-Options-SaveToGalleryWithoutRemarks");

        public string TxtSharePdfWithRemarks => I18n.Translate("Decks-Options-ShareWithRemarks");
        public string TxtSharePdfWithoutRemarks => I18n.Translate("Decks-Options-ShareWithoutRemarks");

        public string TxtSaveWithRemarks => I18n.Translate("Decks-Options-SaveToDiskWithRemarks");
        public string TxtSaveWithoutRemarks => I18n.Translate("Decks-Options-SaveToDiskWithoutRemarks");

        public string TxtLoading => I18n.Translate("Loading");

        public string TxtCancel => I18n.Translate("Cancel");

        public II18nService I18n
        {
            // The first read resolves the service from the MvvmCross IoC container and caches it
            // in the field; later reads return the cached instance. Device and Navigation below
            // work the same way.
            get => _i18n ?? (_i18n = MvvmCross.Mvx.IoCProvider.Resolve<II18nService>());
        }

        public BelroNex.Plugin.Device.IDevice Device
        {
            get => _device ?? (_device = MvvmCross.Mvx.IoCProvider.Resolve<BelroNex.Plugin.Device.IDevice>());
        }

        public IMvxNavigationService Navigation
        {
            get => _navigation ?? (_navigation = MvvmCross.Mvx.IoCProvider.Resolve<IMvxNavigationService>());
        }

        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            private set
            {
                if (_isLoading == value) { return; }
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        /// <summary>
        /// The setter is public so another object can supply the command. SetLoading executes it,
        /// if it is set, with a Tuple&lt;bool, bool&gt; of whether loading is pending and the
        /// showBackground flag.
        /// </summary>
        private ICommand _showOrHideLoading;
        public ICommand ShowOrHideLoading
        {
            get => _showOrHideLoading;
            set
            {
                if (Equals(_showOrHideLoading, value)) { return; }
                _showOrHideLoading = value;
                RaisePropertyChanged(() => ShowOrHideLoading);
            }
        }

        private IFile _pdfExport;
        public virtual IFile PDFExport
        {
            get => _pdfExport;
            set
            {
                if (Equals(_pdfExport, value)) { return; }
                _pdfExport = value;
                RaisePropertyChanged(() => PDFExport);
            }
        }

        private bool _isActive;
        /// <summary>
        /// Holds the last value passed to DidAppear. The private setter means only DidAppear, or an
        /// override that calls it, changes it.
        /// </summary>
        public bool IsActive
        {
            get => _isActive;
            private set
            {
                if (_isActive == value) { return; }
                _isActive = value;
                RaisePropertyChanged(() => IsActive);
            }
        }

        #endregion

        #region Commands

        private MvxCommand _shareSnapshotMultiSelectionWithRemarksAsImageCommand;
        private MvxCommand _shareSnapshotMultiSelectionWithoutRemarksAsImageCommand;
        private MvxCommand _shareSnapshotMultiSelectionWithRemarksAsPdfCommand;
        private MvxCommand _shareSnapshotMultiSelectionWithoutRemarksAsPdfCommand;

        /// <summary>
        /// Each share command is created on first read and reused afterwards. The two flags passed
        /// are (withRemarks, asPdf). The base OnShareSnapshotMultiSelection does nothing, so a
        /// subclass has to override it for these commands to have an effect.
        /// </summary>
        public ICommand ShareSnapshotMultiSelectionWithRemarksAsImageCommand =>
            _shareSnapshotMultiSelectionWithRemarksAsImageCommand = _shareSnapshotMultiSelectionWithRemarksAsImageCommand ?? new MvxCommand(() => OnShareSnapshotMultiSelection(true, false));

        public ICommand ShareSnapshotMultiSelectionWithoutRemarksAsImageCommand =>
            _shareSnapshotMultiSelectionWithoutRemarksAsImageCommand = _shareSnapshotMultiSelectionWithoutRemarksAsImageCommand ?? new MvxCommand(() => OnShareSnapshotMultiSelection(false, false));

        public ICommand ShareSnapshotMultiSelectionWithRemarksAsPdfCommand =>
            _shareSnapshotMultiSelectionWithRemarksAsPdfCommand = _shareSnapshotMultiSelectionWithRemarksAsPdfCommand ?? new MvxCommand(() => OnShareSnapshotMultiSelection(true, true));

        public ICommand ShareSnapshotMultiSelectionWithoutRemarksAsPdfCommand =>
            _shareSnapshotMultiSelectionWithoutRemarksAsPdfCommand = _shareSnapshotMultiSelectionWithoutRemarksAsPdfCommand ?? new MvxCommand(() => OnShareSnapshotMultiSelection(false, true));

        #endregion

        protected BaseViewModel()
        {
        }

        /// <summary>
        /// Calling SetLoading() with no arguments counts as a release, because loading defaults to
        /// false. Trace: true, true, false leaves the count at 1 and IsLoading true; one more false
        /// brings it to 0 and IsLoading false; a further false keeps it at 0.
        /// </summary>
        public virtual void SetLoading(bool loading = false, bool showBackground = false)
        {
            if (loading)
            {
                _loadingActionsCount++;
            }
            else if (_loadingActionsCount > 0)
            {
                _loadingActionsCount--;
            }

            IsLoading = _loadingActionsCount > 0;

            // The command runs on every call, even when the loading state did not change, so the
            // view gets the latest showBackground value each time.
            ShowOrHideLoading?.Execute(new Tuple<bool, bool>(_loadingActionsCount > 0, showBackground));
        }

        public void MinimizePlayer()
        {
            Navigation.ChangePresentation(new MinimizePlayerPresentationHint());
        }

        public void MaximizePlayer()
        {
            Navigation.ChangePresentation(new MaximizePlayerPresentationHint());
        }

        /// <summary>
        /// Does nothing unless GlobalState reports IsConnectedToCBNetwork and the device is a phone
        /// that is touch or droid. PlayerVisibility is set before the hint is sent.
        /// </summary>
        public void HidePlayerOnTouchPhone()
        {
            if (!GlobalState.Instance.IsConnectedToCBNetwork) { return; }
            if (Device.IsTouch || Device.IsDroid)
            {
                if (Device.IsPhone)
                {
                    GlobalState.Instance.PlayerVisibility = PlayerVisibilityState.TemporarilyClosedOnPhone;
                    Navigation.ChangePresentation(new HidePlayerPresentationHint(false));
                }
            }
        }

        /// <summary>
        /// Counterpart of HidePlayerOnTouchPhone, with the same connection and device checks. It
        /// sets PlayerVisibility to Showing before sending the show hint.
        /// </summary>
        public void ShowPlayerOnTouchPhone()
        {
            if (!GlobalState.Instance.IsConnectedToCBNetwork) { return; }
            if (Device.IsTouch || Device.IsDroid)
            {
                if (Device.IsPhone)
                {
                    GlobalState.Instance.PlayerVisibility = PlayerVisibilityState.Showing;
                    Navigation.ChangePresentation(new ShowPlayerPresentationHint());
                }
            }
        }

        /// <summary>
        /// Overrides should call base so that IsActive stays in step with the view.
        /// </summary>
        public virtual void DidAppear(bool didAppear)
        {
            IsActive = didAppear;
        }

        public virtual void DidLoad(bool didLoad)
        {
        }

        public virtual void Dispose()
        {
        }

        protected virtual void OnShareSnapshotMultiSelection(bool withRemarks, bool asPdf)
        {
        }

        protected void TrackException(Exception e)
        {
        }

        protected void ButtonClick(string button)
        {
        }
    }

    /// <summary>
    /// Adds a typed navigation parameter to BaseViewModel and keeps it across saving and restoring
    /// state.
    /// </summary>
    public abstract class BaseViewModel<T> : BaseViewModel, IMvxViewModel<T>
    {
        /// <summary>
        /// Key under which InfoParameter is stored in the bundle's Data.
        /// </summary>
        private const string INFO_BUNDLE_KEY = "InfoParameter";

        private T _infoParameter;

        protected T InfoParameter
        {
            get => _infoParameter;
            set
            {
                if (Equals(_infoParameter, value)) { return; }
                _infoParameter = value;
                RaisePropertyChanged(() => InfoParameter);
            }
        }

        protected BaseViewModel()
        {
        }

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so overrides that call base have
        /// InfoParameter set by the time Initialize runs.
        /// </summary>
        public virtual void Prepare(T parameter)
        {
            InfoParameter = parameter;
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            // Bundle Data holds strings, so the parameter is stored as a JSON text.
            bundle.Data[INFO_BUNDLE_KEY] = Newtonsoft.Json.JsonConvert.SerializeObject(InfoParameter);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            // Reads the same key that SaveStateToBundle wrote.
            var json = state.Data[INFO_BUNDLE_KEY];

            // Assigns through the setter, so listeners get a change notification if the restored
            // value differs.
            InfoParameter = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
        }
    }
}
