/*
 * Registers the app's services and repositories in the MvvmCross container, starts storage setup
 * and hands startup to CustomStart. Initialize stores the running setup task in DatabaseSetupTask
 * before registering the custom start, so CustomStart can wait on it. SetupDB opens local storage,
 * then creates the default folder on first start or selects the default deck otherwise.
 */
namespace Fentenex.Quavodor.Core
{
  using System.Threading.Tasks;
  using BelroNex.Plugin.Device;
  using MvvmCross;
  using MvvmCross.ViewModels;
  using Repositories;
  using Repositories.Interface;
  using Fentenex.Quavodor.Core.Services;
  using Fentenex.Quavodor.Core.Services.Interfaces;
  using ViewModels;

  public class App : MvxApplication
  {
    public Task DatabaseSetupTask { get; private set; }

    /// <summary>
    /// Initialize MvvmCross application.
    /// </summary>
    public override void Initialize()
    {
      Mvx.IoCProvider.RegisterType<ISettingsService, SettingsService>();
      Mvx.IoCProvider.ConstructAndRegisterSingleton<II18nService, I18nService>();
      Mvx.IoCProvider.RegisterType<IExceptionService, ExceptionService>();
      // A file service registered before this runs is kept; this one is added only when none can
      // be resolved.
      if (!Mvx.IoCProvider.CanResolve<IFileService>())
      {
        Mvx.IoCProvider.ConstructAndRegisterSingleton<IFileService, FileService>();
      }

      Mvx.IoCProvider.RegisterType<IPdfService, PdfService>();
      Mvx.IoCProvider.RegisterType<ISnapshotHelperService, SnapshotHelperService>();
      Mvx.IoCProvider.RegisterType<IImageGalleryService, ImageGalleryService>();
      Mvx.IoCProvider.RegisterType<IAnnotationRepository, AnnotationRepository>();
      Mvx.IoCProvider.RegisterType<ITagRelationRepository, TagRelationRepository>();
      Mvx.IoCProvider.RegisterType<ITagRepository, TagRepository>();
      Mvx.IoCProvider.RegisterType<ISnapshotRepository, SnapshotRepository>();
      Mvx.IoCProvider.RegisterType<IDeckRepository, DeckRepository>();
      Mvx.IoCProvider.ConstructAndRegisterSingleton<IStorageService, StorageService>();
      var settings = Mvx.IoCProvider.Resolve<ISettingsService>();
      settings.UserId = "WithoutAccount";

      // Started but not awaited, so Initialize returns while setup continues.
      this.DatabaseSetupTask = this.SetupDB();

      this.RegisterCustomAppStart<CustomStart>();
    }

    private async Task SetupDB()
    {
      var settings = Mvx.IoCProvider.Resolve<ISettingsService>();
      var deckRepo = Mvx.IoCProvider.Resolve<IDeckRepository>();
      await Mvx.IoCProvider.Resolve<IStorageService>().InitLocalStoreAsync();
      if (settings.IsFirstStartup)
      {
        await deckRepo.CreateDefaultFolder();
        // If creating the default folder throws, this line is skipped and the flag stays set.
        settings.IsFirstStartup = false;
      }
      else
      {
        await deckRepo.SelectDefaultDeck();
      }

      // Reached only when setup ends without an exception. If every awaited call finishes
      // synchronously, this runs before Initialize assigns the returned task, so the property then
      // holds a completed task rather than null.
      this.DatabaseSetupTask = null;
    }
  }
}
