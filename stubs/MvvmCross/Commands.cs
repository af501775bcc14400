// Stand-in for MvvmCross 6 (not served here): MvxCommand and MvxCommand<T> with CanExecute.
using System;
using System.Windows.Input;
using MvvmCross.Base;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        void RaiseCanExecuteChanged();
        void Execute();
        bool CanExecute();
    }

    public interface IMvxCommand<T> : IMvxCommand
    {
        void Execute(T parameter);
        bool CanExecute(T parameter);
    }

    public abstract class MvxCommandBase : MvxMainThreadDispatchingObject
    {
        /// <summary>
        /// This stub keeps CanExecuteChanged handlers in a plain event, so they are held by strong
        /// reference. MvvmCross by default passes them through a command helper that holds them
        /// weakly, so a view that subscribed can still be collected.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged() => InvokeOnMainThread(() => CanExecuteChanged?.Invoke(this, EventArgs.Empty));
    }

    public class MvxCommand : MvxCommandBase, IMvxCommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute();

        public bool CanExecute() => CanExecute(null);

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                _execute();
            }
        }

        public void Execute() => Execute(null);
    }

    /// <summary>The object parameter is converted to T (null gives default(T)).</summary>
    public class MvxCommand<T> : MvxCommandBase, IMvxCommand<T>
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => CanExecute((T)typeof(T).MakeSafeValue(parameter));

        public bool CanExecute(T parameter) => _canExecute == null || _canExecute(parameter);

        public bool CanExecute() => CanExecute(null);

        public void Execute(object parameter) => Execute((T)typeof(T).MakeSafeValue(parameter));

        public void Execute(T parameter)
        {
            if (CanExecute(parameter))
            {
                _execute(parameter);
            }
        }

        public void Execute() => Execute(null);
    }
}
