/*
 * Configures MvvmCross for the Android app. Platform services are registered in the IoC container
 * during first-chance initialisation, and analytics and crash reporting start during last-chance
 * initialisation. The setup also registers the custom binding targets used by layouts, the `fp`
 * view namespace abbreviation and the RecyclerView assembly for view lookup. It builds the
 * `CustomPresenter` and registers that same instance so it can be resolved elsewhere.
 */
using System.Collections.Generic;
using System.Reflection;
using Acr.UserDialogs;
using Android.Widget;
using BelroNex.Plugin.Database;
using BelroNex.Plugin.Database.Droid;
using BelroNex.Plugin.Device;
using BelroNex.Plugin.Device.Droid;
using Microsoft.AppCenter;
using MvvmCross;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Core.Services.Interfaces;
using Fentenex.Quavodor.Droid.Services;

namespace Fentenex.Quavodor.Droid
{
    public class Setup : MvxAndroidSetup<App>
    {
        protected override void InitializeFirstChance()
        {
            base.InitializeFirstChance();

            // Singletons are built once here with the application context, and every resolve
            // returns that same instance.
            Mvx.IoCProvider.RegisterSingleton<IDevice>(new DroidDevice(ApplicationContext));
            Mvx.IoCProvider.RegisterSingleton<IImageResizer>(new ImageResizer());
            Mvx.IoCProvider.RegisterSingleton<IGstreamerService>(new DroidGstreamerService(ApplicationContext));
            Mvx.IoCProvider.RegisterSingleton<INetworkService>(new DroidNetworkService(ApplicationContext));
            Mvx.IoCProvider.RegisterSingleton<IPictureChooserTask>(new PictureChooserTask());
            // Registered by type rather than instance, so the container constructs these services
            // when they are resolved and injects their constructor dependencies.
            Mvx.IoCProvider.RegisterType<IShareService, ShareService>();
            Mvx.IoCProvider.RegisterType<IImageCacheService, ImageCacheService>();

            var databaseFactory = new DroidDatabaseFactory();
            // The database factory is registered as one shared instance.
            Mvx.IoCProvider.RegisterSingleton<IDatabaseFactory>(databaseFactory);

            // The lambda resolves the top activity each time a dialog is shown, so dialogs attach
            // to whichever activity is currently in front.
            UserDialogs.Instance = new AndroidUserDialogs(() => Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
        }

        protected override void InitializeLastChance()
        {
            base.InitializeLastChance();
            // App Center analytics and crash reporting start only after the base last-chance
            // initialisation has finished.
            AppCenter.Start("YOUR_APPCENTER_SECRET",typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Microsoft.AppCenter.Crashes.Crashes));
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // AppCompat target factories are registered before the app's own bindings.
            MvxAppCompatSetupHelper.FillTargetFactories(registry);

            // Register bindings
            registry.RegisterCustomBindingFactory<TextView>("HtmlText", textView => new HtmlTextBinding(textView));
            // Each name, such as `Url` or `HtmlTagText`, is the binding target property that
            // layouts use on that view type.
            registry.RegisterCustomBindingFactory<TextView>("HtmlTagText", textView => new HtmlTagTextBinding(textView));
            registry.RegisterCustomBindingFactory<ImageView>("Url", imageView => new ImageUrlBinding(imageView));

            registry.RegisterCustomBindingFactory<ListView>("ItemCheckedIndex",
                listView => new ListItemCheckedBinding(listView));
            registry.RegisterCustomBindingFactory<CheckBox>("CheckedChanged",
                checkBox => new CheckBoxChangedBinding(checkBox));

            // Registered on the base `View` type, so `EnabledAlpha` and `Enabled` can be bound on
            // any view.
            registry.RegisterCustomBindingFactory<Android.Views.View>("EnabledAlpha",
                view => new ViewAlphaEnabledBinding(view));

            registry.RegisterCustomBindingFactory<EditText>("Hint", editText => new HintEditTextBinding(editText));

            registry.RegisterCustomBindingFactory<EditText>("TextWithCursor",
                editText => new TextWithCursorBinding(editText));

            registry.RegisterCustomBindingFactory<Android.Views.View>("Enabled",
                 view => new ViewEnabledBinding(view));

            // The base factories are added after the custom ones.
            base.FillTargetFactories(registry);
        }

        protected override IDictionary<string, string> ViewNamespaceAbbreviations
        {
            get
            {
                var abbreviations = base.ViewNamespaceAbbreviations;
                // Lets layout XML refer to views in the app's own namespace through the short `fp`
                // prefix.
                abbreviations["fp"] = "fentenex.quavodor.droid";
                return abbreviations;
            }
        }

        protected override IEnumerable<Assembly> AndroidViewAssemblies
        {
            get
            {
                // Adds the RecyclerView assembly to the base list, so its view types can be found
                // when layouts are inflated.
                return new List<Assembly>(base.AndroidViewAssemblies) {typeof(MvxRecyclerView).Assembly};
            }
        }

        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            var presenter = new CustomPresenter(AndroidViewAssemblies);
            // The same presenter instance that Setup returns is registered as a singleton, so
            // resolving the presenter interface gives back this object.
            Mvx.IoCProvider.RegisterSingleton<IMvxAndroidViewPresenter>(presenter);
            return presenter;
        }
    }
}
