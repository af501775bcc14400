/*
 * Backs one bindable text field, which can be tied to a Tag whose Content follows every later
 * change of Value. The remove and edit-value commands pass this item back to callbacks supplied by
 * the owner, so one owner can serve a whole list of items with the same handlers. IsNewItem marks
 * an entry that was just added and is cleared once an edit is committed with non-empty text.
 * MaxLength can only be set at construction and defaults to int.MaxValue.
 */
using System;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Fentenex.Quavodor.Core.Model;

namespace Fentenex.Quavodor.Core.InfoItems
{
    public class TextInputInfoItem : MvxNotifyPropertyChanged
    {
        private Action<TextInputInfoItem> _removeAction;
        private Action<TextInputInfoItem> _editValueAction;
        private string _value;
        private Tag _tag;
        private int _maxLength;
        private string _placeholder;
        private bool _isNewItem;
        private MvxCommand _commandRemove;
        private MvxCommand _commandEditValue;

        public string Value
        {
            get => _value;
            set
            {
                // Ordinal comparison means setting the same text again, including null over null,
                // raises no notifications and does not touch the tag.
                if (string.Equals(_value, value, StringComparison.Ordinal))
                    return;

                _value = value;
                // Bindings that read CommandEditValue are told to refresh whenever the text
                // changes.
                RaisePropertyChanged(() => CommandEditValue);
                RaisePropertyChanged(() => Value);

                // During construction Tag is still null when Value is first set, so the initial
                // tag.Content is not written back to the tag; only later edits reach it.
                if (Tag != null)
                {
                    Tag.Content = value;
                }
            }
        }

        public Tag Tag
        {
            get => _tag;
            private set
            {
                if (_tag == value)
                    return;

                _tag = value;
                RaisePropertyChanged(() => Tag);
            }
        }

        public int MaxLength
        {
            get => _maxLength;
            private set
            {
                if (_maxLength == value) return;
                _maxLength = value;
                RaisePropertyChanged(() => MaxLength);
            }
        }

        public string Placeholder
        {
            get => _placeholder;
            set
            {
                if (string.Equals(_placeholder, value, StringComparison.Ordinal))
                    return;

                _placeholder = value;
                RaisePropertyChanged(() => Placeholder);
            }
        }

        public bool IsNewItem
        {
            get => _isNewItem;
            set
            {
                if (_isNewItem == value) return;
                _isNewItem = value;
                RaisePropertyChanged(() => IsNewItem);
            }
        }

        public MvxCommand CommandRemove
        {
            get
            {
                _commandRemove = _commandRemove ?? new MvxCommand(OnRemove);
                return _commandRemove;
            }
        }

        public MvxCommand CommandEditValue
        {
            get
            {
                _commandEditValue = _commandEditValue ?? new MvxCommand(OnEditValue);
                return _commandEditValue;
            }
        }

        public TextInputInfoItem(string value, Action<TextInputInfoItem> removeAction,
            Action<TextInputInfoItem> editValueAction, bool isNewItem = false, int maxLength = int.MaxValue)
        {
            Value = value;
            _removeAction = removeAction;
            _editValueAction = editValueAction;
            IsNewItem = isNewItem;
            MaxLength = maxLength;
        }

        /// <summary>
        /// Creates an empty field with no tag and no callbacks; its commands can still run but do
        /// nothing.
        /// </summary>
        public TextInputInfoItem(int maxLength = int.MaxValue) : this(string.Empty, null, null, false, maxLength)
        {
        }

        /// <summary>
        /// A null tag throws here, because tag.Content is read before the constructor body runs.
        /// </summary>
        public TextInputInfoItem(Tag tag, Action<TextInputInfoItem> removeAction,
            Action<TextInputInfoItem> editValueAction, bool isNewItem = false, int maxLength = int.MaxValue) : this(
            tag.Content,
            removeAction, editValueAction, isNewItem, maxLength)
        {
            // Tag is assigned after the chained constructor, so Value already equals tag.Content
            // when the link is made.
            Tag = tag;
        }

        public TextInputInfoItem(Tag tag, int maxLength = int.MaxValue) : this(tag, null, null, false, maxLength)
        {
        }

        private void OnRemove()
        {
            _removeAction?.Invoke(this);
        }

        private void OnEditValue()
        {
            // Example: committing "abc" on a new item sets IsNewItem to false before the callback
            // runs, while committing an empty or null value leaves it marked new.
            if (!string.IsNullOrEmpty(Value))
                IsNewItem = false;

            _editValueAction?.Invoke(this);
        }
    }
}
