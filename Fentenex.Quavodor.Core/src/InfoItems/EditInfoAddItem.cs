/*
 * Lets a view bind an add button that has a title: CommandAdd creates one MvxCommand on first
 * access and reuses it, and the command runs the stored callback, or does nothing when no callback
 * was given.
 */
using System;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Fentenex.Quavodor.Core.InfoItems
{
    public class EditInfoAddItem
    {
        private Action _addAction;
        private string _title;
        private MvxCommand _commandAdd;

        public string Title
        {
            get => _title;
            set => _title = value;
        }

        public MvxCommand CommandAdd
        {
            get
            {
                _commandAdd = _commandAdd ?? new MvxCommand(OnAdd);
                return _commandAdd;
            }
        }

        public EditInfoAddItem(string title, Action addAction)
        {
            Title = title;
            _addAction = addAction;
        }

        public EditInfoAddItem(string title) : this(title, null)
        {
        }

        /// <summary>
        /// The parameterless form leaves Title as an empty string, not null, and has no callback.
        /// </summary>
        public EditInfoAddItem() : this(string.Empty)
        {
        }

        private void OnAdd()
        {
            _addAction?.Invoke();
        }
    }
}
