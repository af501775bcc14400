/*
 * Decides when the first screen appears. It looks up the running App's storage setup task. On
 * Windows and Android it waits for that task before navigating to MainViewModel. On other
 * platforms it lets setup run on and navigates at once.
 */
namespace Fentenex.Quavodor.Core
{
  using System.Threading.Tasks;
  using BelroNex.Plugin.Device;
  using MvvmCross;
  using MvvmCross.Navigation;
  using MvvmCross.ViewModels;
  using ViewModels;

  public class CustomStart : MvxAppStart
  {
    private readonly IDevice _device;
    public CustomStart(
      IMvxApplication application,
      IMvxNavigationService navigationService,
      IDevice device) : base(
        application,
        navigationService)
    {
      this._device = device;
    }

    protected override async Task NavigateToFirstViewModel(object hint = null)
    {
      var currentApp = Mvx.IoCProvider.GetSingleton<IMvxApplication>() as App;
      // Null when the application is not an App or setup has already finished; navigation then
      // proceeds straight away.
      if (currentApp?.DatabaseSetupTask != null)
      {
        if (this._device.IsWindows || this._device.IsDroid)
        {
          // On Windows and Android the first view model is shown only after storage and the
          // default deck are ready.
          await currentApp.DatabaseSetupTask;
        }
        else
        {
          currentApp.DatabaseSetupTask.Forget();
        }
      }

      await this.NavigationService.Navigate<MainViewModel>();
    }
  }
}
