// Stand-in for MvvmCross 6 (not served here): the main-thread dispatcher and logging.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Logging;

namespace MvvmCross.Base
{
    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action, bool maskExceptions = true);
        bool IsOnMainThread { get; }
    }

    public interface IMvxMainThreadAsyncDispatcher
    {
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);
        Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true);
    }

    /// <summary>
    /// Runs work on the main thread, i.e. the thread owning <see cref="Context"/>: inline when
    /// already there (or when there is no context), otherwise posted to the context. A platform
    /// with its own loop either installs a SynchronizationContext on its main thread before setup
    /// or overrides IsOnMainThread and RequestMainThreadAction.
    /// </summary>
    public class MvxMainThreadAsyncDispatcher : IMvxMainThreadDispatcher, IMvxMainThreadAsyncDispatcher
    {
        public MvxMainThreadAsyncDispatcher(SynchronizationContext context = null)
        {
            Context = context ?? SynchronizationContext.Current;
        }

        public SynchronizationContext Context { get; }

        /// <summary>
        /// In MvvmCross this dispatcher is abstract and each platform implements IsOnMainThread and
        /// RequestMainThreadAction itself, on Android by posting to the main looper; here that
        /// choice rests only on the captured SynchronizationContext.
        /// </summary>
        public virtual bool IsOnMainThread => Context == null || SynchronizationContext.Current == Context;

        public virtual bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            if (IsOnMainThread)
            {
                ExceptionMaskedAction(action, maskExceptions);
            }
            else
            {
                Context.Post(_ => ExceptionMaskedAction(action, maskExceptions), null);
            }
            return true;
        }

        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
            => ExecuteOnMainThreadAsync(() => { action(); return Task.CompletedTask; }, maskExceptions);

        public async Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true)
        {
            var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            RequestMainThreadAction(async () =>
            {
                try
                {
                    await action();
                    completion.SetResult(true);
                }
                catch (Exception e) when (maskExceptions)
                {
                    MvxLog.Instance.Error(e, "Exception masked on the main thread");
                    completion.SetResult(false);
                }
                catch (Exception e)
                {
                    completion.SetException(e);
                }
            }, false);
            await completion.Task;
        }

        public static void ExceptionMaskedAction(Action action, bool maskExceptions)
        {
            try
            {
                action();
            }
            catch (Exception e) when (maskExceptions)
            {
                MvxLog.Instance.Error(e, "Exception masked on the main thread");
            }
        }
    }

    /// <summary>Base of objects that raise things on the main thread (view models, commands).</summary>
    public abstract class MvxMainThreadDispatchingObject
    {
        protected IMvxMainThreadAsyncDispatcher AsyncDispatcher
            => Mvx.IoCProvider.TryResolve(out IMvxMainThreadAsyncDispatcher dispatcher) ? dispatcher : null;

        protected void InvokeOnMainThread(Action action, bool maskExceptions = true)
        {
            if (Mvx.IoCProvider.TryResolve(out IMvxMainThreadDispatcher dispatcher))
            {
                dispatcher.RequestMainThreadAction(action, maskExceptions);
            }
            else
            {
                MvxMainThreadAsyncDispatcher.ExceptionMaskedAction(action, maskExceptions);
            }
        }

        protected Task InvokeOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            var dispatcher = AsyncDispatcher;
            if (dispatcher != null)
            {
                return dispatcher.ExecuteOnMainThreadAsync(action, maskExceptions);
            }
            MvxMainThreadAsyncDispatcher.ExceptionMaskedAction(action, maskExceptions);
            return Task.CompletedTask;
        }
    }

    /// <summary>Converts a value to a type the way bindings and commands need it.</summary>
    public static class MvxSafeValue
    {
        public static object MakeSafeValue(this Type type, object value)
        {
            if (value == null)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(string))
            {
                return value.ToString();
            }
            if (target.IsEnum)
            {
                return value is string text ? Enum.Parse(target, text, true) : Enum.ToObject(target, value);
            }
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}

namespace MvvmCross.Logging
{
    public enum MvxLogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }

    public interface IMvxLog
    {
        bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);
        bool IsLogLevelEnabled(MvxLogLevel logLevel);
    }

    /// <summary>Writes log lines to standard error. Setup registers it as the global IMvxLog.</summary>
    public class MvxLog : IMvxLog
    {
        private static IMvxLog _instance;

        public static IMvxLog Instance
        {
            get => _instance ?? (_instance = new MvxLog());
            set => _instance = value;
        }

        public bool IsLogLevelEnabled(MvxLogLevel logLevel) => true;

        public bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters)
        {
            if (messageFunc == null)
            {
                return true;
            }
            var message = messageFunc();
            if (formatParameters != null && formatParameters.Length > 0)
            {
                message = string.Format(CultureInfo.InvariantCulture, message, formatParameters);
            }
            Console.Error.WriteLine($"mvx {logLevel}: {message}{(exception == null ? string.Empty : " " + exception)}");
            return true;
        }
    }

    public static class MvxLogExtensions
    {
        public static void Trace(this IMvxLog log, string message) => log.Log(MvxLogLevel.Trace, () => message);

        public static void Warn(this IMvxLog log, string message) => log.Log(MvxLogLevel.Warn, () => message);

        public static void Error(this IMvxLog log, Exception exception, string message) => log.Log(MvxLogLevel.Error, () => message, exception);
    }
}
