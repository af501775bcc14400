/*
 * A settings screen view model that adds no state or behaviour beyond BaseViewModel.
 */
using BelroNex.Plugin.Device;
using Fentenex.Quavodor.Core.ViewModels.Base;

namespace Fentenex.Quavodor.Core.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
#region Constructors
        public SettingsViewModel()
        {
        }
        #endregion
    }
}
