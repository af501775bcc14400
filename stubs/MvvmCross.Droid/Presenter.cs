// Stand-in for MvvmCross 6's Android presenter (not served here), showing views the way Android
// does, with Support fragments. The view for a request's view model comes from the views
// container, and its presentation attribute picks the way:
// - an activity is started by an Intent through Mono.Android; the request is kept under a key the
//   intent carries, and the activity takes its view model from it when created;
// - a fragment needs its host activity (ActivityHostViewModelType): if the top activity is not it,
//   the host is shown first and the request waits until the host is resumed. The fragment is
//   created (CreateFragment), given its view model, and put by a replace transaction into
//   FragmentContentId of the host's SupportFragmentManager (on the back stack if AddToBackStack),
//   which runs its lifecycle;
// - a dialog fragment likewise, added without a container, so it shows in its Dialog.
// Closing finishes the activity, pops or removes the fragment, dismisses the dialog. What is shown
// can be read from the top activity (IMvxAndroidCurrentTopActivity): its SupportFragmentManager's
// Fragments / FindFragmentById(container id), their ChildFragmentManager, each view's ViewModel.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Fragment = Android.Support.V4.App.Fragment;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Presenters
{
    public interface IMvxAndroidViewPresenter : IMvxViewPresenter
    {
    }

    public class MvxAndroidViewPresenter : MvxAttributeViewPresenter, IMvxAndroidViewPresenter
    {
        private const string LaunchKey = "MvxLaunchData";
        private static readonly Dictionary<int, MvxViewModelRequest> Launches = new Dictionary<int, MvxViewModelRequest>();
        private static int _lastLaunch;
        private (MvxViewModelRequest Request, Type Host) _pending;

        public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
        {
            AndroidViewAssemblies = androidViewAssemblies;
            ((Application)Application.Context).RegisterActivityLifecycleCallbacks(new HostWatcher(this));
        }

        protected IEnumerable<Assembly> AndroidViewAssemblies { get; }

        protected virtual Activity CurrentActivity => Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

        protected virtual FragmentManager CurrentFragmentManager => (CurrentActivity as FragmentActivity)?.SupportFragmentManager;

        public override void RegisterAttributeTypes()
        {
            AttributeTypesToActionsDictionary.Register<MvxActivityPresentationAttribute>(ShowActivity, CloseActivity);
            AttributeTypesToActionsDictionary.Register<MvxFragmentPresentationAttribute>(ShowFragment, CloseFragment);
            AttributeTypesToActionsDictionary.Register<MvxDialogFragmentPresentationAttribute>(ShowDialogFragment, CloseFragmentDialog);
        }

        public override MvxBasePresentationAttribute CreatePresentationAttribute(Type viewModelType, Type viewType)
        {
            if (typeof(Activity).IsAssignableFrom(viewType))
            {
                return new MvxActivityPresentationAttribute { ViewModelType = viewModelType, ViewType = viewType };
            }
            var host = (CurrentActivity as IMvxView)?.ViewModel?.GetType();
            return typeof(DialogFragment).IsAssignableFrom(viewType)
                ? new MvxDialogFragmentPresentationAttribute { ViewModelType = viewModelType, ViewType = viewType, ActivityHostViewModelType = host }
                : new MvxFragmentPresentationAttribute { ViewModelType = viewModelType, ViewType = viewType, ActivityHostViewModelType = host };
        }

        protected virtual Task<bool> ShowActivity(Type view, MvxActivityPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var activity = CurrentActivity;
            var context = activity ?? Application.Context;
            var intent = new Intent(context, view);
            lock (Launches)
            {
                Launches[++_lastLaunch] = request;
                intent.PutExtra(LaunchKey, _lastLaunch);
            }
            if (activity == null)
            {
                intent.AddFlags(ActivityFlags.NewTask);
            }
            context.StartActivity(intent);
            return Task.FromResult(true);
        }

        protected virtual Task<bool> CloseActivity(IMvxViewModel viewModel, MvxActivityPresentationAttribute attribute)
        {
            var activity = CurrentActivity;
            if ((activity as IMvxView)?.ViewModel != viewModel)
            {
                MvxLog.Instance.Warn($"Close: the top activity does not show {viewModel.GetType().Name}");
                return Task.FromResult(false);
            }
            activity.Finish();
            return Task.FromResult(true);
        }

        protected virtual Task<bool> ShowFragment(Type view, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            if (!HostIsCurrent(attribute, request))
            {
                return Task.FromResult(true);
            }
            var fragmentName = FragmentJavaName(attribute.ViewType);
            var fragment = CreateFragment(attribute, fragmentName);
            fragment.ViewModel = LoadViewModel(request);
            var tag = attribute.Tag ?? fragmentName;
            // FragmentHostViewType and the animation and transition values are ignored in this
            // stub, which always replaces into FragmentContentId of the top activity's manager.
            // MvvmCross instead nests the fragment in the host fragment's child manager when
            // FragmentHostViewType is set, and applies any animation value not left at
            // int.MinValue.
            var transaction = CurrentFragmentManager.BeginTransaction().Replace(attribute.FragmentContentId, (Fragment)fragment, tag);
            if (attribute.AddToBackStack)
            {
                transaction.AddToBackStack(tag);
            }
            transaction.Commit();
            return Task.FromResult(true);
        }

        protected virtual Task<bool> CloseFragment(IMvxViewModel viewModel, MvxFragmentPresentationAttribute attribute)
        {
            var manager = CurrentFragmentManager;
            var fragment = manager?.Fragments.FirstOrDefault(f => (f as IMvxView)?.ViewModel == viewModel);
            if (fragment == null)
            {
                return Task.FromResult(false);
            }
            // This stub always pops inclusively by the fragment's own tag and ignores
            // PopBackStackImmediateName and PopBackStackImmediateFlag, unlike MvvmCross, which
            // pops the back stack with those two attribute values.
            if (!manager.PopBackStackImmediate(fragment.Tag, FragmentManager.PopBackStackInclusive))
            {
                manager.BeginTransaction().Remove(fragment).Commit();
            }
            return Task.FromResult(true);
        }

        protected virtual Task<bool> ShowDialogFragment(Type view, MvxDialogFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            if (!HostIsCurrent(attribute, request))
            {
                return Task.FromResult(true);
            }
            var fragmentName = FragmentJavaName(attribute.ViewType);
            var fragment = CreateFragment(attribute, fragmentName);
            fragment.ViewModel = LoadViewModel(request);
            var dialog = (DialogFragment)fragment;
            dialog.Cancelable = attribute.Cancelable;
            var tag = attribute.Tag ?? fragmentName;
            var transaction = CurrentFragmentManager.BeginTransaction().Add(dialog, tag);
            if (attribute.AddToBackStack)
            {
                transaction.AddToBackStack(tag);
            }
            transaction.Commit();
            return Task.FromResult(true);
        }

        protected virtual Task<bool> CloseFragmentDialog(IMvxViewModel viewModel, MvxDialogFragmentPresentationAttribute attribute)
        {
            var dialog = CurrentFragmentManager?.Fragments.OfType<DialogFragment>().FirstOrDefault(f => (f as IMvxView)?.ViewModel == viewModel);
            dialog?.Dismiss();
            return Task.FromResult(dialog != null);
        }

        protected virtual IMvxFragmentView CreateFragment(MvxBasePresentationAttribute attribute, string fragmentName)
            => (IMvxFragmentView)Activator.CreateInstance(attribute.ViewType);

        protected virtual string FragmentJavaName(Type fragmentType) => fragmentType.FullName;

        /// <summary>
        /// The view model a request names: the one navigation made, or a new one run through its
        /// lifecycle (Init, Start, Prepare, then Initialize without waiting), as MvvmCross's loader does.
        /// </summary>
        public static IMvxViewModel LoadViewModel(MvxViewModelRequest request)
        {
            if (request is MvxViewModelInstanceRequest instance && instance.ViewModelInstance != null)
            {
                return instance.ViewModelInstance;
            }
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(request.ViewModelType);
            viewModel.CallBundleMethods("Init", new MvxBundle(request.ParameterValues));
            viewModel.Start();
            viewModel.Prepare();
            Observe(viewModel.Initialize(), "View model Initialize failed");
            return viewModel;
        }

        /// <summary>The view model for a new activity: from the request it was started for, else one of its own type.</summary>
        internal static IMvxViewModel ViewModelFor(Activity activity)
        {
            MvxViewModelRequest request = null;
            var key = activity.Intent?.GetIntExtra(LaunchKey, 0) ?? 0;
            lock (Launches)
            {
                if (Launches.TryGetValue(key, out request))
                {
                    Launches.Remove(key);
                }
            }
            if (request == null)
            {
                var viewModelType = MvxAndroidViewExtensions.AssociatedViewModelType(activity.GetType());
                if (viewModelType == null)
                {
                    return null;
                }
                request = new MvxViewModelRequest(viewModelType);
            }
            return LoadViewModel(request);
        }

        private bool HostIsCurrent(MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var host = attribute.ActivityHostViewModelType;
            if (host == null || (CurrentActivity as IMvxView)?.ViewModel?.GetType() == host)
            {
                return true;
            }
            _pending = (request, host);
            Observe(Show(new MvxViewModelRequest(host)), "Showing the host activity failed");
            return false;
        }

        private void OnActivityResumed(Activity activity)
        {
            var (request, host) = _pending;
            if (request == null || (activity as IMvxView)?.ViewModel?.GetType() != host)
            {
                return;
            }
            _pending = default;
            Observe(Show(request), "Showing the waiting fragment failed");
        }

        private static async void Observe(Task task, string failure)
        {
            try
            {
                await task;
            }
            catch (Exception e)
            {
                MvxLog.Instance.Error(e, failure);
            }
        }

        private sealed class HostWatcher : Java.Lang.Object, Application.IActivityLifecycleCallbacks
        {
            private readonly MvxAndroidViewPresenter _presenter;

            public HostWatcher(MvxAndroidViewPresenter presenter)
            {
                _presenter = presenter;
            }

            public void OnActivityResumed(Activity activity) => _presenter.OnActivityResumed(activity);
            public void OnActivityCreated(Activity activity, Bundle savedInstanceState) { }
            public void OnActivityStarted(Activity activity) { }
            public void OnActivityPaused(Activity activity) { }
            public void OnActivityStopped(Activity activity) { }
            public void OnActivitySaveInstanceState(Activity activity, Bundle outState) { }
            public void OnActivityDestroyed(Activity activity) { }
        }
    }
}

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    public class MvxActivityPresentationAttribute : MvxBasePresentationAttribute
    {
    }

    public class MvxFragmentPresentationAttribute : MvxBasePresentationAttribute
    {
        public MvxFragmentPresentationAttribute(Type activityHostViewModelType = null, int fragmentContentId = global::Android.Resource.Id.Content, bool addToBackStack = false)
        {
            ActivityHostViewModelType = activityHostViewModelType;
            FragmentContentId = fragmentContentId;
            AddToBackStack = addToBackStack;
        }

        public Type ActivityHostViewModelType { get; set; }
        public Type FragmentHostViewType { get; set; }
        public int FragmentContentId { get; set; }
        public bool AddToBackStack { get; set; }
        public bool IsCacheableFragment { get; set; }
        public string Tag { get; set; }
        public int EnterAnimation { get; set; } = int.MinValue;
        public int ExitAnimation { get; set; } = int.MinValue;
        public int PopEnterAnimation { get; set; } = int.MinValue;
        public int PopExitAnimation { get; set; } = int.MinValue;
        public int TransitionStyle { get; set; } = int.MinValue;
        public PopBackStackFlags PopBackStackImmediateFlag { get; set; } = PopBackStackFlags.Inclusive;
        public string PopBackStackImmediateName { get; set; }
    }

    public class MvxDialogFragmentPresentationAttribute : MvxFragmentPresentationAttribute
    {
        public bool Cancelable { get; set; } = true;
    }
}
