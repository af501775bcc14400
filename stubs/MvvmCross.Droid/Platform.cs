// Stand-in for MvvmCross 6's Android platform (not served here): MvxAndroidSetup, the top-activity
// tracker, the main-thread dispatcher over Mono.Android's main loop, and the activity bases
// (MvxActivity, MvxSplashScreenActivity). An MvvmCross activity takes its view model from the
// request it was started for (see MvxAndroidViewPresenter), else makes one of the type of its
// ViewModel property; the view model hears of the activity's lifecycle (ViewCreated in OnCreate,
// ViewAppearing in OnStart, ViewAppeared in OnResume, and back). The splash screen creates the
// setup with the application context; once it is up, the setup runs and the app starts, both on
// the main loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android
{
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    /// <summary>The activity last created, started or resumed is on top, until it is destroyed.</summary>
    public class MvxApplicationCallbacksCurrentTopActivity : Java.Lang.Object, Application.IActivityLifecycleCallbacks, IMvxAndroidCurrentTopActivity
    {
        public Activity Activity { get; internal set; }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState) => Activity = activity;
        public void OnActivityStarted(Activity activity) => Activity = activity;
        public void OnActivityResumed(Activity activity) => Activity = activity;
        public void OnActivityPaused(Activity activity) { }
        public void OnActivityStopped(Activity activity) { }
        public void OnActivitySaveInstanceState(Activity activity, Bundle outState) { }

        public void OnActivityDestroyed(Activity activity)
        {
            if (Activity == activity)
            {
                Activity = null;
            }
        }
    }
}

namespace MvvmCross.Platforms.Android.Core
{
    public abstract class MvxAndroidSetup : MvxSetup
    {
        protected MvxAndroidSetup()
        {
            ApplicationContext = Application.Context;
        }

        protected Context ApplicationContext { get; private set; }

        public virtual void PlatformInitialize(Context applicationContext) => ApplicationContext = applicationContext;

        protected virtual IDictionary<string, string> ViewNamespaceAbbreviations
            => new Dictionary<string, string> { { "Mvx", "mvvmcross.platforms.android.binding.views" } };

        protected virtual IEnumerable<Assembly> AndroidViewAssemblies
            => new[] { typeof(View).Assembly, typeof(MvxAndroidSetup).Assembly, GetType().Assembly };

        protected virtual IMvxAndroidViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter(AndroidViewAssemblies);

        protected override void InitializePlatformServices()
        {
            var topActivity = new MvxApplicationCallbacksCurrentTopActivity();
            ((Application)ApplicationContext.ApplicationContext).RegisterActivityLifecycleCallbacks(topActivity);
            Mvx.IoCProvider.RegisterSingleton<IMvxAndroidCurrentTopActivity>(topActivity);
        }

        protected override IMvxViewDispatcher CreateViewDispatcher()
        {
            var presenter = CreateViewPresenter();
            Mvx.IoCProvider.RegisterSingleton<IMvxViewPresenter>(presenter);
            Mvx.IoCProvider.RegisterSingleton(presenter);
            return new MvxAndroidViewDispatcher(presenter, MainThreadContext);
        }
    }

    public class MvxAndroidSetup<TApplication> : MvxAndroidSetup where TApplication : class, IMvxApplication, new()
    {
        protected override IMvxApplication CreateApp() => Mvx.IoCProvider.IoCConstruct<TApplication>();
    }
}

namespace MvvmCross.Platforms.Android.Views
{
    /// <summary>The main thread is the thread that pumps Mono.Android's main loop; work from others is posted to it.</summary>
    public class MvxAndroidViewDispatcher : MvxViewDispatcher
    {
        public MvxAndroidViewDispatcher(IMvxViewPresenter presenter, SynchronizationContext mainThreadContext = null)
            : base(presenter, mainThreadContext)
        {
        }

        public override bool IsOnMainThread => Looper.MainLooper.IsCurrentThread;

        public override bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            if (IsOnMainThread)
            {
                ExceptionMaskedAction(action, maskExceptions);
            }
            else
            {
                new Handler(Looper.MainLooper).Post(() => ExceptionMaskedAction(action, maskExceptions));
            }
            return true;
        }
    }

    public interface IMvxAndroidView : IMvxView, IMvxBindingContextOwner
    {
    }

    public interface IMvxFragmentView : IMvxBindingContextOwner, IMvxView
    {
        string UniqueImmutableCacheTag { get; }
    }

    internal static class MvxAndroidViewExtensions
    {
        public static void OnViewCreate(this IMvxAndroidView view, Activity activity)
        {
            if (view.ViewModel == null)
            {
                view.ViewModel = MvxAndroidViewPresenter.ViewModelFor(activity);
            }
            view.ViewModel?.ViewCreated();
        }

        /// <summary>The concrete view model type a view's ViewModel property names, if any.</summary>
        public static Type AssociatedViewModelType(Type viewType)
            => viewType.GetProperties()
                .Where(p => p.Name == "ViewModel" && typeof(IMvxViewModel).IsAssignableFrom(p.PropertyType)
                            && !p.PropertyType.IsInterface && !p.PropertyType.IsAbstract)
                .Select(p => p.PropertyType)
                .FirstOrDefault();
    }

    public abstract class MvxActivity : Activity, IMvxAndroidView, IMvxLayoutInflaterHolder
    {
        protected MvxActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext { get => BindingContext.DataContext; set => BindingContext.DataContext = value; }

        public IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        protected virtual void OnViewModelSet() { }

        public override void SetContentView(int layoutResID) => SetContentView(this.BindingInflate(layoutResID, null));

        protected override void OnCreate(Bundle savedInstanceState) { base.OnCreate(savedInstanceState); this.OnViewCreate(this); }
        protected override void OnStart() { base.OnStart(); ViewModel?.ViewAppearing(); }
        protected override void OnResume() { base.OnResume(); ViewModel?.ViewAppeared(); }
        protected override void OnPause() { ViewModel?.ViewDisappearing(); base.OnPause(); }
        protected override void OnStop() { ViewModel?.ViewDisappeared(); base.OnStop(); }
        protected override void OnDestroy() { ViewModel?.ViewDestroy(IsFinishing); base.OnDestroy(); }
    }

    public abstract class MvxActivity<TViewModel> : MvxActivity where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel { get => (TViewModel)base.ViewModel; set => base.ViewModel = value; }
    }

    public abstract class MvxSplashScreenActivity : MvxActivity
    {
        protected const int NoContent = 0;
        private static MvxAndroidSetup _setup;
        private readonly int _resourceId;

        protected MvxSplashScreenActivity(int resourceId = NoContent)
        {
            _resourceId = resourceId;
        }

        protected abstract MvxAndroidSetup CreateSetup();

        /// <summary>
        /// One setup per process. After this OnCreate the splash comes up; then, on the main loop,
        /// the setup runs (once) and the app start navigates to the first view model.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (_resourceId != NoContent)
            {
                SetContentView(_resourceId);
            }
            var setup = _setup ?? (_setup = CreateSetup());
            setup.PlatformInitialize(ApplicationContext);
            new Handler(Looper.MainLooper).Post(async () =>
            {
                setup.EnsureInitialized();
                // The splash came up before the setup was there to see it.
                if (Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>() is MvxApplicationCallbacksCurrentTopActivity top && top.Activity == null && !IsFinishing)
                {
                    top.Activity = this;
                }
                await setup.StartApp();
            });
        }
    }

    public abstract class MvxSplashScreenActivity<TMvxAndroidSetup, TApplication> : MvxSplashScreenActivity
        where TMvxAndroidSetup : MvxAndroidSetup<TApplication>, new()
        where TApplication : class, IMvxApplication, new()
    {
        protected MvxSplashScreenActivity(int resourceId = NoContent) : base(resourceId)
        {
        }

        protected override MvxAndroidSetup CreateSetup() => new TMvxAndroidSetup();
    }
}
