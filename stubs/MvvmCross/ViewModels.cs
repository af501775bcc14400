// Stand-in for MvvmCross 6 (not served here): view models and their lifecycle, property change
// notification, bundles, view model requests, presentation hints, the application and its start.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// Raises PropertyChanged on the main thread. PropertyChanged.Fody weaves its setter calls to
    /// RaisePropertyChanged(PropertyChangedEventArgs) (or the string overload).
    /// </summary>
    public abstract class MvxNotifyPropertyChanged : MvxMainThreadDispatchingObject, INotifyPropertyChanged
    {
        /// <summary>
        /// This stub has no SetProperty helper and no ShouldAlwaysRaiseInpcOnUserInterfaceThread
        /// switch, both of which MvvmCross's MvxNotifyPropertyChanged has, so a change is raised
        /// only by calling RaisePropertyChanged, and always through the main thread dispatcher.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public Task RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return RaisePropertyChanged(((MemberExpression)body).Member.Name);
        }

        public virtual Task RaisePropertyChanged([CallerMemberName] string whichProperty = "")
            => RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));

        public virtual Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
            => InvokeOnMainThreadAsync(() => PropertyChanged?.Invoke(this, changedArgs));
    }

    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }

    public class MvxBundle : IMvxBundle
    {
        public MvxBundle(IDictionary<string, string> data = null)
        {
            Data = data ?? new Dictionary<string, string>();
        }

        public IDictionary<string, string> Data { get; private set; }
    }

    public interface IMvxViewModel
    {
        void ViewCreated();
        void ViewAppearing();
        void ViewAppeared();
        void ViewDisappearing();
        void ViewDisappeared();
        void ViewDestroy(bool viewFinishing = true);
        void Init(IMvxBundle parameters);
        void ReloadState(IMvxBundle state);
        void Start();
        void SaveState(IMvxBundle state);
        void Prepare();
        Task Initialize();
    }

    public interface IMvxViewModel<in TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        public virtual void ViewCreated() { }
        public virtual void ViewAppearing() { }
        public virtual void ViewAppeared() { }
        public virtual void ViewDisappearing() { }
        public virtual void ViewDisappeared() { }
        public virtual void ViewDestroy(bool viewFinishing = true) { }

        public void Init(IMvxBundle parameters) => InitFromBundle(parameters);
        public void ReloadState(IMvxBundle state) => ReloadFromBundle(state);
        public void SaveState(IMvxBundle state) => SaveStateToBundle(state);

        public virtual void Start() { }
        public virtual void Prepare() { }
        public virtual Task Initialize() => Task.CompletedTask;

        protected virtual void InitFromBundle(IMvxBundle parameters) { }
        protected virtual void ReloadFromBundle(IMvxBundle state) { }
        protected virtual void SaveStateToBundle(IMvxBundle bundle) { }
    }

    public abstract class MvxViewModel<TParameter> : MvxViewModel, IMvxViewModel<TParameter>
    {
        public abstract void Prepare(TParameter parameter);
    }

    public static class MvxViewModelExtensions
    {
        /// <summary>
        /// Calls every public method named <paramref name="methodName"/>: an IMvxBundle parameter
        /// gets the bundle, other parameters get the bundle value of the same name (or a default).
        /// </summary>
        public static void CallBundleMethods(this IMvxViewModel viewModel, string methodName, IMvxBundle bundle)
        {
            var methods = viewModel.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(m => m.Name == methodName && !m.IsAbstract);
            foreach (var method in methods)
            {
                var arguments = method.GetParameters().Select(p =>
                {
                    if (p.ParameterType == typeof(IMvxBundle))
                    {
                        return bundle;
                    }
                    if (bundle?.Data != null && bundle.Data.TryGetValue(p.Name, out var text))
                    {
                        return p.ParameterType.MakeSafeValue(text);
                    }
                    return p.IsOptional ? p.DefaultValue : p.ParameterType.MakeSafeValue(null);
                }).ToArray();
                method.Invoke(viewModel, arguments);
            }
        }
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest()
        {
        }

        public MvxViewModelRequest(Type viewModelType, IMvxBundle parameterBundle = null, IMvxBundle presentationBundle = null)
        {
            ViewModelType = viewModelType;
            ParameterValues = parameterBundle?.Data;
            PresentationValues = presentationBundle?.Data;
        }

        public Type ViewModelType { get; set; }

        public IDictionary<string, string> ParameterValues { get; set; }

        public IDictionary<string, string> PresentationValues { get; set; }
    }

    public class MvxViewModelRequest<TViewModel> : MvxViewModelRequest where TViewModel : IMvxViewModel
    {
        public MvxViewModelRequest(IMvxBundle parameterBundle = null, IMvxBundle presentationBundle = null)
            : base(typeof(TViewModel), parameterBundle, presentationBundle)
        {
        }
    }

    /// <summary>A request that carries the view model already made by navigation.</summary>
    public class MvxViewModelInstanceRequest : MvxViewModelRequest
    {
        public MvxViewModelInstanceRequest(Type viewModelType) : base(viewModelType)
        {
        }

        public MvxViewModelInstanceRequest(IMvxViewModel viewModelInstance) : base(viewModelInstance.GetType())
        {
            ViewModelInstance = viewModelInstance;
        }

        public IMvxViewModel ViewModelInstance { get; set; }
    }

    public abstract class MvxPresentationHint
    {
    }

    public interface IMvxApplication
    {
        void Initialize();
        Task Startup();
    }

    public class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        public virtual Task Startup() => Task.CompletedTask;

        protected void RegisterCustomAppStart<TMvxAppStart>() where TMvxAppStart : class, IMvxAppStart
            => Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxAppStart, TMvxAppStart>();
    }

    public interface IMvxAppStart
    {
        void Start(object hint = null);
        Task StartAsync(object hint = null);
        bool IsStarted { get; }
    }

    /// <summary>Runs the application's Startup, then navigates to the first view model, once.</summary>
    public abstract class MvxAppStart : IMvxAppStart
    {
        protected readonly IMvxNavigationService NavigationService;
        protected readonly IMvxApplication Application;
        private int _startHasCommenced;

        protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            Application = application;
            NavigationService = navigationService;
        }

        public bool IsStarted => _startHasCommenced != 0;

        public void Start(object hint = null)
            => StartAsync(hint).ContinueWith(t => MvxLog.Instance.Error(t.Exception, "App start failed"), TaskContinuationOptions.OnlyOnFaulted);

        public async Task StartAsync(object hint = null)
        {
            if (Interlocked.CompareExchange(ref _startHasCommenced, 1, 0) == 1)
            {
                return;
            }
            if (Application != null)
            {
                await Application.Startup();
            }
            await NavigateToFirstViewModel(hint);
        }

        protected abstract Task NavigateToFirstViewModel(object hint = null);
    }
}
