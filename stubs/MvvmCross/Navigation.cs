// Stand-in for MvvmCross 6 (not served here): the navigation service, the view dispatcher, the
// view lookup and the platform-neutral presenter bases that a platform presenter derives from.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Navigation
{
    /// <summary>
    /// This stub's interface raises no navigation events, unlike the MvvmCross 6
    /// IMvxNavigationService, which also offers WillNavigate, DidNavigate, WillClose and DidClose
    /// for code that reacts to navigation.
    /// </summary>
    public interface IMvxNavigationService
    {
        Task Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel;

        Task Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>;

        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default);

        Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Constructs the view model (constructor injection), runs Init(bundle), Start, Prepare,
    /// Prepare(parameter) and starts Initialize; hands the request, with the view model in it, to
    /// the view dispatcher (which calls the presenter on the main thread), then waits for Initialize.
    /// Close and ChangePresentation go to the presenter as hints.
    /// </summary>
    public class MvxNavigationService : IMvxNavigationService
    {
        protected virtual IMvxViewDispatcher ViewDispatcher => Mvx.IoCProvider.Resolve<IMvxViewDispatcher>();

        public virtual Task Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel
        {
            var request = new MvxViewModelInstanceRequest(typeof(TViewModel)) { PresentationValues = presentationBundle?.Data };
            var viewModel = LoadViewModel(request);
            return Show(request, viewModel.Initialize);
        }

        public virtual Task Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>
        {
            var request = new MvxViewModelInstanceRequest(typeof(TViewModel)) { PresentationValues = presentationBundle?.Data };
            var viewModel = (IMvxViewModel<TParameter>)LoadViewModel(request);
            viewModel.Prepare(param);
            return Show(request, viewModel.Initialize);
        }

        public virtual Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default)
            => ViewDispatcher.ChangePresentation(new MvxClosePresentationHint(viewModel));

        public virtual Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default)
            => ViewDispatcher.ChangePresentation(hint);

        protected virtual IMvxViewModel LoadViewModel(MvxViewModelInstanceRequest request)
        {
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(request.ViewModelType);
            request.ViewModelInstance = viewModel;
            viewModel.CallBundleMethods("Init", new MvxBundle(request.ParameterValues));
            viewModel.Start();
            viewModel.Prepare();
            return viewModel;
        }

        private async Task Show(MvxViewModelRequest request, Func<Task> initialize)
        {
            // Like MvvmCross's MvxNotifyTask: Initialize starts before the view is shown, and its
            // failure is logged, not thrown to the navigating caller.
            var initializeTask = Observe(initialize);
            await ViewDispatcher.ShowViewModel(request);
            await initializeTask;
        }

        private static async Task Observe(Func<Task> action)
        {
            try
            {
                await action();
            }
            catch (Exception e)
            {
                MvxLog.Instance.Error(e, "View model Initialize failed");
            }
        }
    }
}

namespace MvvmCross.Views
{
    public interface IMvxView
    {
        IMvxViewModel ViewModel { get; set; }
    }

    public interface IMvxViewDispatcher : IMvxMainThreadDispatcher, IMvxMainThreadAsyncDispatcher
    {
        Task<bool> ShowViewModel(MvxViewModelRequest request);
        Task<bool> ChangePresentation(MvxPresentationHint hint);
    }

    /// <summary>Calls the presenter on the main thread.</summary>
    public class MvxViewDispatcher : MvxMainThreadAsyncDispatcher, IMvxViewDispatcher
    {
        public MvxViewDispatcher(IMvxViewPresenter presenter, SynchronizationContext mainThreadContext = null) : base(mainThreadContext)
        {
            Presenter = presenter;
        }

        public IMvxViewPresenter Presenter { get; }

        public async Task<bool> ShowViewModel(MvxViewModelRequest request)
        {
            var result = false;
            await ExecuteOnMainThreadAsync(async () => result = await Presenter.Show(request), false);
            return result;
        }

        public async Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            var result = false;
            await ExecuteOnMainThreadAsync(async () => result = await Presenter.ChangePresentation(hint), false);
            return result;
        }
    }

    public interface IMvxViewsContainer
    {
        void Add(Type viewModelType, Type viewType);
        Type GetViewType(Type viewModelType);
    }

    /// <summary>
    /// View model type to view type. Setup fills it from the view assemblies: a view (IMvxView)
    /// belongs to the concrete view model type of its ViewModel property, or else to the view
    /// model named like it plus "Model" (MainView -> MainViewModel).
    /// </summary>
    public class MvxViewsContainer : IMvxViewsContainer
    {
        private readonly Dictionary<Type, Type> _views = new Dictionary<Type, Type>();

        public void Add(Type viewModelType, Type viewType) => _views[viewModelType] = viewType;

        public Type GetViewType(Type viewModelType)
        {
            if (_views.TryGetValue(viewModelType, out var viewType))
            {
                return viewType;
            }
            throw new KeyNotFoundException($"No view is known for {viewModelType.FullName}");
        }

        public void AddAll(IEnumerable<Assembly> viewAssemblies, IEnumerable<Assembly> viewModelAssemblies)
        {
            var viewModelsByName = viewModelAssemblies.SelectMany(a => a.GetTypes())
                .Where(t => !t.IsAbstract && typeof(IMvxViewModel).IsAssignableFrom(t))
                .GroupBy(t => t.Name)
                .ToDictionary(g => g.Key, g => g.First());
            var views = viewAssemblies.SelectMany(a => a.GetTypes())
                .Where(t => !t.IsAbstract && !t.IsInterface && typeof(IMvxView).IsAssignableFrom(t));
            foreach (var view in views)
            {
                var viewModelType = view.GetProperties()
                    .Where(p => p.Name == "ViewModel" && !p.PropertyType.IsAbstract && !p.PropertyType.IsInterface
                                && typeof(IMvxViewModel).IsAssignableFrom(p.PropertyType))
                    .Select(p => p.PropertyType)
                    .FirstOrDefault();
                if (viewModelType == null)
                {
                    viewModelsByName.TryGetValue(view.Name + "Model", out viewModelType);
                }
                if (viewModelType != null && !_views.ContainsKey(viewModelType))
                {
                    _views[viewModelType] = view;
                }
            }
        }
    }
}

namespace MvvmCross.Presenters
{
    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);
        Task<bool> ChangePresentation(MvxPresentationHint hint);
        Task<bool> Close(IMvxViewModel viewModel);
        void AddPresentationHintHandler<THint>(Func<THint, Task<bool>> action) where THint : MvxPresentationHint;
    }

    public abstract class MvxViewPresenter : IMvxViewPresenter
    {
        private readonly Dictionary<Type, Func<MvxPresentationHint, Task<bool>>> _hintHandlers =
            new Dictionary<Type, Func<MvxPresentationHint, Task<bool>>>();

        public void AddPresentationHintHandler<THint>(Func<THint, Task<bool>> action) where THint : MvxPresentationHint
            => _hintHandlers[typeof(THint)] = hint => action((THint)hint);

        protected Task<bool> HandlePresentationChange(MvxPresentationHint hint)
            => _hintHandlers.TryGetValue(hint.GetType(), out var handler) ? handler(hint) : Task.FromResult(false);

        public abstract Task<bool> Show(MvxViewModelRequest request);

        public abstract Task<bool> Close(IMvxViewModel viewModel);

        /// <summary>Registered hint handlers first; a close hint closes its view model.</summary>
        public virtual async Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            if (await HandlePresentationChange(hint))
            {
                return true;
            }
            if (hint is MvxClosePresentationHint closeHint)
            {
                return await Close(closeHint.ViewModelToClose);
            }
            return false;
        }
    }

    public class MvxPresentationAttributeAction
    {
        public Func<Type, MvxBasePresentationAttribute, MvxViewModelRequest, Task<bool>> ShowAction { get; set; }
        public Func<IMvxViewModel, MvxBasePresentationAttribute, Task<bool>> CloseAction { get; set; }
    }

    public static class MvxPresentationAttributeDictionaryExtensions
    {
        public static void Register<TAttribute>(this IDictionary<Type, MvxPresentationAttributeAction> dictionary,
            Func<Type, TAttribute, MvxViewModelRequest, Task<bool>> showAction,
            Func<IMvxViewModel, TAttribute, Task<bool>> closeAction) where TAttribute : MvxBasePresentationAttribute
        {
            dictionary[typeof(TAttribute)] = new MvxPresentationAttributeAction
            {
                ShowAction = (view, attribute, request) => showAction(view, (TAttribute)attribute, request),
                CloseAction = (viewModel, attribute) => closeAction(viewModel, (TAttribute)attribute)
            };
        }
    }

    /// <summary>
    /// Finds the view for a request's view model (IMvxViewsContainer), takes the presentation
    /// attribute on that view (or CreatePresentationAttribute's), and runs the show or close action
    /// that RegisterAttributeTypes registered for the attribute's type.
    /// </summary>
    public abstract class MvxAttributeViewPresenter : MvxViewPresenter
    {
        private IDictionary<Type, MvxPresentationAttributeAction> _attributeTypesToActions;

        public virtual IMvxViewsContainer ViewsContainer => Mvx.IoCProvider.Resolve<IMvxViewsContainer>();

        public IDictionary<Type, MvxPresentationAttributeAction> AttributeTypesToActionsDictionary
        {
            get
            {
                if (_attributeTypesToActions == null)
                {
                    _attributeTypesToActions = new Dictionary<Type, MvxPresentationAttributeAction>();
                    RegisterAttributeTypes();
                }
                return _attributeTypesToActions;
            }
        }

        public abstract void RegisterAttributeTypes();

        public abstract MvxBasePresentationAttribute CreatePresentationAttribute(Type viewModelType, Type viewType);

        public virtual MvxBasePresentationAttribute GetPresentationAttribute(MvxViewModelRequest request)
        {
            var viewType = ViewsContainer.GetViewType(request.ViewModelType);
            var attribute = viewType.GetCustomAttributes(typeof(MvxBasePresentationAttribute), true)
                .OfType<MvxBasePresentationAttribute>().FirstOrDefault();
            if (attribute == null)
            {
                return CreatePresentationAttribute(request.ViewModelType, viewType);
            }
            attribute.ViewType = attribute.ViewType ?? viewType;
            attribute.ViewModelType = attribute.ViewModelType ?? request.ViewModelType;
            return attribute;
        }

        public override Task<bool> Show(MvxViewModelRequest request)
        {
            var attribute = GetPresentationAttribute(request);
            return GetAction(attribute).ShowAction(attribute.ViewType, attribute, request);
        }

        public override Task<bool> Close(IMvxViewModel viewModel)
        {
            var attribute = GetPresentationAttribute(new MvxViewModelInstanceRequest(viewModel));
            return GetAction(attribute).CloseAction(viewModel, attribute);
        }

        protected MvxPresentationAttributeAction GetAction(MvxBasePresentationAttribute attribute)
        {
            for (var type = attribute.GetType(); type != null; type = type.BaseType)
            {
                if (AttributeTypesToActionsDictionary.TryGetValue(type, out var action))
                {
                    return action;
                }
            }
            throw new KeyNotFoundException($"No presentation action registered for {attribute.GetType().Name}");
        }
    }
}

namespace MvvmCross.Presenters.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public abstract class MvxBasePresentationAttribute : Attribute
    {
        public Type ViewType { get; set; }
        public Type ViewModelType { get; set; }
    }
}

namespace MvvmCross.Presenters.Hints
{
    public class MvxClosePresentationHint : MvxPresentationHint
    {
        public MvxClosePresentationHint(IMvxViewModel viewModelToClose)
        {
            ViewModelToClose = viewModelToClose;
        }

        public IMvxViewModel ViewModelToClose { get; }
    }
}
