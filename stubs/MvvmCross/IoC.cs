// Stand-in for MvvmCross 6 (not served here): Mvx.IoCProvider, the IoC container with constructor
// injection, singletons and lazy singletons.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        /// <summary>
        /// Here the first read creates the shared container. In MvvmCross this property returns the
        /// instance made by setup, and it is null until setup runs.
        /// </summary>
        public static IMvxIoCProvider IoCProvider => MvxIoCProvider.Initialize();
    }
}

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        bool CanResolve<T>() where T : class;
        bool CanResolve(Type type);
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        bool TryResolve<T>(out T resolved) where T : class;
        bool TryResolve(Type type, out object resolved);
        T GetSingleton<T>() where T : class;
        T IoCConstruct<T>() where T : class;
        object IoCConstruct(Type type);
        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;
        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;
        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class;
        TInterface ConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
    }

    public class MvxIoCResolveException : Exception
    {
        public MvxIoCResolveException(string message) : base(message) { }
    }

    /// <summary>
    /// One container per process, made on first use (MvxSetup uses the same one).
    /// RegisterType constructs on every resolve; singletons are made once, lazily if registered by
    /// a constructor function. Constructors are chosen by most parameters, each resolved from the
    /// container (or its default value when optional).
    /// </summary>
    public class MvxIoCProvider : IMvxIoCProvider
    {
        private static MvxIoCProvider _instance;

        private sealed class Registration
        {
            public Func<object> Create;
            public bool IsSingleton;
            public bool Made;
            public object Instance;
        }

        private readonly Dictionary<Type, Registration> _registrations = new Dictionary<Type, Registration>();
        private readonly object _lock = new object();

        public static MvxIoCProvider Instance => _instance;

        public static MvxIoCProvider Initialize()
        {
            if (_instance == null)
            {
                System.Threading.Interlocked.CompareExchange(ref _instance, new MvxIoCProvider(), null);
            }
            return _instance;
        }

        public bool CanResolve<T>() where T : class => CanResolve(typeof(T));

        public bool CanResolve(Type type)
        {
            lock (_lock)
            {
                return _registrations.ContainsKey(type);
            }
        }

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            if (!TryResolve(type, out var resolved))
            {
                throw new MvxIoCResolveException($"Failed to resolve type {type.FullName}");
            }
            return resolved;
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            var found = TryResolve(typeof(T), out var value);
            resolved = (T)value;
            return found;
        }

        public bool TryResolve(Type type, out object resolved)
        {
            Registration registration;
            lock (_lock)
            {
                if (!_registrations.TryGetValue(type, out registration))
                {
                    resolved = null;
                    return false;
                }
                if (registration.IsSingleton)
                {
                    // Lock is re-entrant: a lazy singleton's constructor may resolve its own
                    // dependencies.
                    if (!registration.Made)
                    {
                        // This stub makes no check for circular references, so a lazy singleton
                        // whose construction resolves itself keeps recursing. MvvmCross by default
                        // detects such a cycle in singleton construction and throws a resolve
                        // exception.
                        registration.Instance = registration.Create();
                        registration.Made = true;
                    }
                    resolved = registration.Instance;
                    return true;
                }
            }
            resolved = registration.Create();
            return true;
        }

        public T GetSingleton<T>() where T : class
        {
            lock (_lock)
            {
                if (!_registrations.TryGetValue(typeof(T), out var registration) || !registration.IsSingleton)
                {
                    throw new MvxIoCResolveException($"No singleton registered for {typeof(T).FullName}");
                }
            }
            return Resolve<T>();
        }

        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        public object IoCConstruct(Type type)
        {
            var constructor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public)
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
            {
                throw new MvxIoCResolveException($"No public constructor on {type.FullName}");
            }

            var arguments = constructor.GetParameters().Select(parameter =>
            {
                if (TryResolve(parameter.ParameterType, out var value))
                {
                    return value;
                }
                if (parameter.IsOptional)
                {
                    return parameter.DefaultValue;
                }
                throw new MvxIoCResolveException(
                    $"Failed to resolve parameter {parameter.Name} of type {parameter.ParameterType.Name} when creating {type.FullName}");
            }).ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
            => Register(typeof(TFrom), new Registration { Create = () => IoCConstruct(typeof(TTo)) });

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
            => Register(typeof(TInterface), new Registration { IsSingleton = true, Made = true, Instance = theObject });

        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class
            => Register(typeof(TInterface), new Registration { IsSingleton = true, Create = theConstructor });

        public TInterface ConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
        {
            var instance = (TInterface)IoCConstruct(typeof(TType));
            RegisterSingleton(instance);
            return instance;
        }

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => RegisterSingleton<TInterface>(() => (TInterface)IoCConstruct(typeof(TType)));

        private void Register(Type type, Registration registration)
        {
            lock (_lock)
            {
                _registrations[type] = registration;
            }
        }
    }
}
