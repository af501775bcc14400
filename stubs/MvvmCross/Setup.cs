// Stand-in for MvvmCross 6 (not served here): the platform-neutral setup and its run order.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Core
{
    /// <summary>
    /// Run order. InitializePrimary (on the main thread): IoC, logging, InitializeFirstChance,
    /// InitializePlatformServices. InitializeSecondary: plugins (messenger), the application
    /// (CreateApp, registered as IMvxApplication), the navigation service, App.Initialize, the
    /// views container, the view dispatcher (CreateViewDispatcher, also registered as the main
    /// thread dispatchers), the view lookup, the binding registry
    /// (FillTargetFactories), InitializeLastChance. Then StartApp resolves IMvxAppStart and starts
    /// it. Every step is virtual; a platform setup overrides what it needs.
    /// </summary>
    public abstract class MvxSetup
    {
        private int _initialized;

        /// <summary>The SynchronizationContext of the thread that ran InitializePrimary.</summary>
        protected SynchronizationContext MainThreadContext { get; private set; }

        /// <summary>Runs both halves, once per setup object.</summary>
        public virtual void EnsureInitialized()
        {
            if (Interlocked.Exchange(ref _initialized, 1) == 1)
            {
                return;
            }
            InitializePrimary();
            InitializeSecondary();
        }

        public virtual Task StartApp(object hint = null) => Mvx.IoCProvider.Resolve<IMvxAppStart>().StartAsync(hint);

        public virtual void InitializePrimary()
        {
            MainThreadContext = SynchronizationContext.Current;
            MvxIoCProvider.Initialize();
            InitializeLoggingServices();
            InitializeFirstChance();
            InitializePlatformServices();
        }

        public virtual void InitializeSecondary()
        {
            LoadPlugins();
            var app = CreateApp();
            Mvx.IoCProvider.RegisterSingleton(app);
            InitializeNavigationService();
            app.Initialize();
            var viewsContainer = new MvxViewsContainer();
            Mvx.IoCProvider.RegisterSingleton<IMvxViewsContainer>(viewsContainer);
            InitializeViewDispatcher();
            InitializeViewLookup(viewsContainer);
            InitializeBindingBuilder();
            InitializeLastChance();
        }

        protected virtual void InitializeLoggingServices() => Mvx.IoCProvider.RegisterSingleton(MvxLog.Instance);

        protected virtual void InitializeFirstChance()
        {
        }

        protected virtual void InitializePlatformServices()
        {
        }

        protected virtual void LoadPlugins() => new Plugin.Messenger.Plugin().Load();

        protected abstract IMvxApplication CreateApp();

        protected virtual void InitializeNavigationService()
            => Mvx.IoCProvider.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService());

        /// <summary>The platform's dispatcher, usually a MvxViewDispatcher over its presenter.</summary>
        protected abstract IMvxViewDispatcher CreateViewDispatcher();

        protected virtual void InitializeViewDispatcher()
        {
            var dispatcher = CreateViewDispatcher();
            Mvx.IoCProvider.RegisterSingleton(dispatcher);
            Mvx.IoCProvider.RegisterSingleton<IMvxMainThreadDispatcher>(dispatcher);
            Mvx.IoCProvider.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(dispatcher);
        }

        protected virtual IEnumerable<Assembly> GetViewAssemblies() => new[] { GetType().Assembly };

        protected virtual IEnumerable<Assembly> GetViewModelAssemblies()
            => new[] { Mvx.IoCProvider.Resolve<IMvxApplication>().GetType().Assembly };

        protected virtual void InitializeViewLookup(MvxViewsContainer container)
            => container.AddAll(GetViewAssemblies().Distinct(), GetViewModelAssemblies().Distinct());

        protected virtual void InitializeBindingBuilder()
        {
            var targetFactories = new MvxTargetBindingFactoryRegistry();
            FillTargetFactories(targetFactories);
            Mvx.IoCProvider.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(targetFactories);
        }

        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
        }

        protected virtual void InitializeLastChance()
        {
        }
    }
}
