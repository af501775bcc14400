// Stand-in for MvvmCross 6 data binding (not served here), its platform-neutral part: target
// bindings and their factory registry, source-to-target bindings with modes, the binding context
// and fluent binding sets.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.Logging;

namespace MvvmCross.Binding
{
    public enum MvxBindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneTime,
        OneWayToSource
    }

    public class MvxTargetChangedEventArgs : EventArgs
    {
        public MvxTargetChangedEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    internal static class MvxBindingServices
    {
        public static IMvxTargetBindingFactoryRegistry TargetFactories
            => Mvx.IoCProvider.TryResolve(out IMvxTargetBindingFactoryRegistry registry) ? registry : new MvxTargetBindingFactoryRegistry();

        /// <summary>The public instance property of this name declared nearest to the type.</summary>
        public static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property;
                }
            }
            return null;
        }

        /// <summary>An (object, EventArgs) handler for an event of any EventHandler-like type.</summary>
        public static Delegate CreateHandler(EventInfo eventInfo, object target, string methodName)
        {
            var parameters = eventInfo.EventHandlerType.GetMethod("Invoke").GetParameters();
            if (parameters.Length != 2 || !typeof(EventArgs).IsAssignableFrom(parameters[1].ParameterType))
            {
                return null;
            }
            var method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic);
            return Delegate.CreateDelegate(eventInfo.EventHandlerType, target, method);
        }
    }
}

namespace MvvmCross.Binding.Bindings
{
    public interface IMvxBinding : IDisposable
    {
    }

    public abstract class MvxBinding : IMvxBinding
    {
        ~MvxBinding()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
        }
    }

    public interface IMvxUpdateableBinding : IMvxBinding
    {
        object DataContext { set; }
    }

    /// <summary>
    /// One "Target Source" binding as a fluent set describes it. An empty or "."
    /// source path means the data context itself.
    /// </summary>
    public class MvxBindingDescription
    {
        /// <summary>
        /// No converter, converter parameter or fallback value is held, so MvxFullBinding passes
        /// source values on through MakeSafeValue alone; MvvmCross's binding description also
        /// carries a converter, its parameter and a fallback value.
        /// </summary>
        public string TargetName { get; set; }
        public string SourcePath { get; set; }
        public MvxBindingMode Mode { get; set; }
    }

    /// <summary>
    /// Keeps a target binding in step with a source path on the data context: follows
    /// INotifyPropertyChanged along the path, converts, and (TwoWay, OneWayToSource) writes target
    /// changes back to the last property of the path.
    /// </summary>
    public class MvxFullBinding : MvxBinding, IMvxUpdateableBinding
    {
        private readonly IMvxTargetBinding _target;
        private readonly MvxBindingDescription _description;
        private readonly string[] _path;
        private readonly MvxBindingMode _mode;
        private readonly List<Action> _unsubscribers = new List<Action>();
        private object _dataContext;

        public MvxFullBinding(IMvxTargetBinding target, MvxBindingDescription description)
        {
            _target = target;
            _description = description;
            var path = description.SourcePath ?? string.Empty;
            // Splitting on dots alone keeps an indexed step such as Items[0] as one name that
            // FindProperty cannot find, so ReadSource yields null and the target receives null;
            // MvvmCross's source path parser also reads indexer steps.
            _path = path == "." ? new string[0] : path.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            _mode = description.Mode != MvxBindingMode.Default ? description.Mode
                : target.DefaultMode != MvxBindingMode.Default ? target.DefaultMode : MvxBindingMode.OneWay;
            if (_mode == MvxBindingMode.TwoWay || _mode == MvxBindingMode.OneWayToSource)
            {
                _target.ValueChanged += OnTargetValueChanged;
                _target.SubscribeToEvents();
            }
        }

        public object DataContext
        {
            set
            {
                _dataContext = value;
                SubscribeToSource();
                UpdateTarget();
            }
        }

        private void SubscribeToSource()
        {
            Unsubscribe();
            if (_mode == MvxBindingMode.OneTime || _mode == MvxBindingMode.OneWayToSource)
            {
                return;
            }
            var current = _dataContext;
            foreach (var name in _path)
            {
                if (current == null)
                {
                    return;
                }
                if (current is INotifyPropertyChanged notifier)
                {
                    PropertyChangedEventHandler handler = (sender, args) =>
                    {
                        if (string.IsNullOrEmpty(args.PropertyName) || args.PropertyName == name)
                        {
                            SubscribeToSource();
                            UpdateTarget();
                        }
                    };
                    // The source holds this handler strongly, so it keeps this binding and its
                    // target binding reachable until the next resubscription or Dispose; MvvmCross
                    // subscribes to a source's PropertyChanged through weak subscriptions.
                    notifier.PropertyChanged += handler;
                    _unsubscribers.Add(() => notifier.PropertyChanged -= handler);
                }
                current = MvxBindingServices.FindProperty(current.GetType(), name)?.GetValue(current);
            }
        }

        private void UpdateTarget()
        {
            if (_mode == MvxBindingMode.OneWayToSource)
            {
                return;
            }
            try
            {
                var value = ReadSource();
                _target.SetValue(value == MvxBindingConstant.UnsetValue ? null : value);
            }
            catch (Exception e)
            {
                MvxLog.Instance.Error(e, $"Binding: failed to update {_description.TargetName} from {_description.SourcePath}");
            }
        }

        private object ReadSource()
        {
            var current = _dataContext;
            foreach (var name in _path)
            {
                current = current == null ? null : MvxBindingServices.FindProperty(current.GetType(), name)?.GetValue(current);
            }
            return current;
        }

        private void OnTargetValueChanged(object sender, MvxTargetChangedEventArgs args)
        {
            if (_path.Length == 0)
            {
                return;
            }
            var owner = _dataContext;
            foreach (var name in _path.Take(_path.Length - 1))
            {
                owner = owner == null ? null : MvxBindingServices.FindProperty(owner.GetType(), name)?.GetValue(owner);
            }
            var property = owner == null ? null : MvxBindingServices.FindProperty(owner.GetType(), _path[_path.Length - 1]);
            if (property == null || !property.CanWrite)
            {
                return;
            }
            var value = args.Value;
            if (value != MvxBindingConstant.UnsetValue)
            {
                property.SetValue(owner, property.PropertyType.MakeSafeValue(value));
            }
        }

        private void Unsubscribe()
        {
            foreach (var unsubscribe in _unsubscribers)
            {
                unsubscribe();
            }
            _unsubscribers.Clear();
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                Unsubscribe();
                _target.ValueChanged -= OnTargetValueChanged;
                _target.Dispose();
            }
            base.Dispose(isDisposing);
        }
    }
}

namespace MvvmCross.Binding.Bindings.Target
{
    public interface IMvxTargetBinding : IMvxBinding
    {
        Type TargetType { get; }
        void SetValue(object value);
        void SubscribeToEvents();
        event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
        MvxBindingMode DefaultMode { get; }
    }

    public abstract class MvxTargetBinding : MvxBinding, IMvxTargetBinding
    {
        private readonly WeakReference _target;

        protected MvxTargetBinding(object target)
        {
            _target = new WeakReference(target);
        }

        protected object Target => _target.Target;

        public abstract Type TargetType { get; }

        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;

        public virtual void SubscribeToEvents()
        {
        }

        public abstract void SetValue(object value);

        protected virtual void FireValueChanged(object newValue) => ValueChanged?.Invoke(this, new MvxTargetChangedEventArgs(newValue));
    }

    /// <summary>Converts the value to TargetType, then SetValueImpl; changes it causes are not echoed back.</summary>
    public abstract class MvxConvertingTargetBinding : MvxTargetBinding
    {
        private bool _isUpdatingTarget;

        protected MvxConvertingTargetBinding(object target) : base(target)
        {
        }

        public override void SetValue(object value)
        {
            var target = Target;
            if (target == null)
            {
                return;
            }
            _isUpdatingTarget = true;
            try
            {
                SetValueImpl(target, MakeSafeValue(value));
            }
            finally
            {
                _isUpdatingTarget = false;
            }
        }

        protected virtual object MakeSafeValue(object value) => TargetType.MakeSafeValue(value);

        protected abstract void SetValueImpl(object target, object value);

        protected override void FireValueChanged(object newValue)
        {
            if (!_isUpdatingTarget)
            {
                base.FireValueChanged(newValue);
            }
        }
    }

    /// <summary>A target property; TwoWay by default when the target has a "(Name)Changed" event.</summary>
    public class MvxPropertyInfoTargetBinding : MvxConvertingTargetBinding
    {
        private readonly PropertyInfo _property;
        private readonly EventInfo _changedEvent;
        private Delegate _handler;

        public MvxPropertyInfoTargetBinding(object target, PropertyInfo property) : base(target)
        {
            _property = property;
            _changedEvent = target.GetType().GetEvent(property.Name + "Changed");
        }

        public override Type TargetType => _property.PropertyType;

        public override MvxBindingMode DefaultMode => _changedEvent != null ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay;

        protected override void SetValueImpl(object target, object value) => _property.SetValue(target, value);

        public override void SubscribeToEvents()
        {
            var target = Target;
            if (_changedEvent != null && target != null && _handler == null)
            {
                _handler = MvxBindingServices.CreateHandler(_changedEvent, this, nameof(OnTargetChanged));
                if (_handler != null)
                {
                    _changedEvent.AddEventHandler(target, _handler);
                }
            }
        }

        private void OnTargetChanged(object sender, EventArgs args) => FireValueChanged(_property.GetValue(Target));

        protected override void Dispose(bool isDisposing)
        {
            var target = Target;
            if (isDisposing && _handler != null && target != null)
            {
                _changedEvent.RemoveEventHandler(target, _handler);
            }
            base.Dispose(isDisposing);
        }
    }

    /// <summary>A target event that executes the bound ICommand when it fires and it can execute.</summary>
    public class MvxEventNameTargetBinding : MvxTargetBinding
    {
        private readonly EventInfo _event;
        private readonly Delegate _handler;
        private ICommand _command;

        public MvxEventNameTargetBinding(object target, string targetEventName) : base(target)
        {
            _event = target.GetType().GetEvent(targetEventName);
            _handler = MvxBindingServices.CreateHandler(_event, this, nameof(OnEvent));
            if (_handler != null)
            {
                _event.AddEventHandler(target, _handler);
            }
        }

        public override Type TargetType => typeof(ICommand);

        public override void SetValue(object value) => _command = value as ICommand;

        private void OnEvent(object sender, EventArgs args)
        {
            if (_command != null && _command.CanExecute(null))
            {
                _command.Execute(null);
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            var target = Target;
            if (isDisposing && _handler != null && target != null)
            {
                _event.RemoveEventHandler(target, _handler);
            }
            base.Dispose(isDisposing);
        }
    }
}

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public class MvxTypeAndNamePair
    {
        public MvxTypeAndNamePair(Type type, string name)
        {
            Type = type;
            Name = name;
        }

        public Type Type { get; }
        public string Name { get; }
    }

    public interface IMvxPluginTargetBindingFactory
    {
        IEnumerable<MvxTypeAndNamePair> SupportedTypes { get; }
        IMvxTargetBinding CreateBinding(object source, string customName);
    }

    public interface IMvxTargetBindingFactory
    {
        IMvxTargetBinding CreateBinding(object target, string targetName);
    }

    public interface IMvxTargetBindingFactoryRegistry : IMvxTargetBindingFactory
    {
        void RegisterFactory(IMvxPluginTargetBindingFactory factory);
    }

    public class MvxCustomBindingFactory<TTarget> : IMvxPluginTargetBindingFactory where TTarget : class
    {
        private readonly string _targetName;
        private readonly Func<TTarget, IMvxTargetBinding> _creator;

        public MvxCustomBindingFactory(string targetName, Func<TTarget, IMvxTargetBinding> creator)
        {
            _targetName = targetName;
            _creator = creator;
        }

        public IEnumerable<MvxTypeAndNamePair> SupportedTypes => new[] { new MvxTypeAndNamePair(typeof(TTarget), _targetName) };

        public IMvxTargetBinding CreateBinding(object source, string customName) => _creator((TTarget)source);
    }

    /// <summary>
    /// A factory registered for the target's type (or a base type or interface) and name wins
    /// (a later registration replaces an earlier one); otherwise a public property of that name,
    /// otherwise an event of that name (bound to a command).
    /// </summary>
    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly Dictionary<(Type, string), IMvxPluginTargetBindingFactory> _factories =
            new Dictionary<(Type, string), IMvxPluginTargetBindingFactory>();

        public void RegisterFactory(IMvxPluginTargetBindingFactory factory)
        {
            foreach (var supported in factory.SupportedTypes)
            {
                _factories[(supported.Type, supported.Name)] = factory;
            }
        }

        public virtual IMvxTargetBinding CreateBinding(object target, string targetName)
        {
            var type = target.GetType();
            for (var t = type; t != null; t = t.BaseType)
            {
                if (_factories.TryGetValue((t, targetName), out var factory))
                {
                    return factory.CreateBinding(target, targetName);
                }
            }
            foreach (var face in type.GetInterfaces())
            {
                if (_factories.TryGetValue((face, targetName), out var factory))
                {
                    return factory.CreateBinding(target, targetName);
                }
            }
            var property = MvxBindingServices.FindProperty(type, targetName);
            if (property != null && property.CanWrite)
            {
                return new MvxPropertyInfoTargetBinding(target, property);
            }
            return type.GetEvent(targetName) != null ? new MvxEventNameTargetBinding(target, targetName) : null;
        }
    }

    public static class MvxTargetBindingFactoryRegistryExtensions
    {
        public static void RegisterCustomBindingFactory<TTarget>(this IMvxTargetBindingFactoryRegistry registry,
            string customName, Func<TTarget, IMvxTargetBinding> creator) where TTarget : class
            => registry.RegisterFactory(new MvxCustomBindingFactory<TTarget>(customName, creator));
    }
}

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext : IDisposable
    {
        object DataContext { get; set; }
        event EventHandler DataContextChanged;
        void RegisterBinding(object target, IMvxUpdateableBinding binding);
        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    /// <summary>Holds bindings; setting DataContext hands the new source to each of them.</summary>
    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<IMvxUpdateableBinding> _bindings = new List<IMvxUpdateableBinding>();
        private object _dataContext;

        public MvxBindingContext(object dataContext = null)
        {
            _dataContext = dataContext;
        }

        public event EventHandler DataContextChanged;

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                foreach (var binding in _bindings.ToArray())
                {
                    binding.DataContext = value;
                }
                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The target argument is not kept, so bindings can only be cleared all together through
        /// ClearAllBindings; MvvmCross's binding context stores each binding with its target and
        /// can clear the bindings of one target.
        /// </summary>
        public virtual void RegisterBinding(object target, IMvxUpdateableBinding binding)
        {
            _bindings.Add(binding);
            binding.DataContext = _dataContext;
        }

        public virtual void ClearAllBindings()
        {
            foreach (var binding in _bindings)
            {
                binding.Dispose();
            }
            _bindings.Clear();
        }

        public void Dispose() => ClearAllBindings();
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TOwner, TSource> CreateBindingSet<TOwner, TSource>(this TOwner owner)
            where TOwner : class, IMvxBindingContextOwner
            => new MvxFluentBindingDescriptionSet<TOwner, TSource>(owner);
    }

    public class MvxFluentBindingDescriptionSet<TOwner, TSource> where TOwner : class, IMvxBindingContextOwner
    {
        private readonly TOwner _owner;
        private readonly List<Action> _pending = new List<Action>();

        public MvxFluentBindingDescriptionSet(TOwner owner)
        {
            _owner = owner;
        }

        public MvxFluentBindingDescription<TTarget, TSource> Bind<TTarget>(TTarget target) where TTarget : class
        {
            var description = new MvxFluentBindingDescription<TTarget, TSource>(target);
            _pending.Add(() => description.Apply(_owner.BindingContext));
            return description;
        }

        public void Apply()
        {
            foreach (var apply in _pending)
            {
                apply();
            }
            _pending.Clear();
        }
    }

    /// <summary>
    /// Only For and To are offered, so Mode stays Default and MvxFullBinding takes the target
    /// binding's default mode, else OneWay; MvvmCross's fluent description also has mode calls such
    /// as TwoWay and OneTime, and WithConversion for converters.
    /// </summary>
    public class MvxFluentBindingDescription<TTarget, TSource> where TTarget : class
    {
        private readonly TTarget _target;
        private readonly MvxBindingDescription _description = new MvxBindingDescription();

        public MvxFluentBindingDescription(TTarget target)
        {
            _target = target;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetName)
        {
            _description.TargetName = targetName;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetProperty)
            => For(PathOf(targetProperty.Body));

        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePath)
        {
            _description.SourcePath = sourcePath;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
            => To(PathOf(sourceProperty.Body));

        internal void Apply(IMvxBindingContext context)
        {
            var targetBinding = MvxBindingServices.TargetFactories.CreateBinding(_target, _description.TargetName);
            if (targetBinding == null)
            {
                MvxLog.Instance.Warn($"Binding: {typeof(TTarget).Name} has no target {_description.TargetName}");
                return;
            }
            context.RegisterBinding(_target, new MvxFullBinding(targetBinding, _description));
        }

        private static string PathOf(Expression body)
        {
            var names = new List<string>();
            for (var e = body is UnaryExpression unary ? unary.Operand : body; e is MemberExpression member; e = member.Expression)
            {
                names.Insert(0, member.Member.Name);
            }
            return string.Join(".", names);
        }
    }
}
