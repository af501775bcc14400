/*
 * Holds a titled list of arbitrary objects plus an add-button flag. It forwards every change of
 * its inner ObservableCollection through its own CollectionChanged event, with itself as sender,
 * so listeners bind to the section rather than to the collection. Constructors fill the list at
 * creation, and ClearAndAdd and Add change it afterwards. Dispose detaches the forwarding handler
 * and drops the list, so it must be the last call.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Fentenex.Quavodor.Core.InfoItems
{
    public class SectionInfoItem : INotifyCollectionChanged, System.IDisposable
    {
        private bool disposedValue;
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public string Title { get; private set; }
        public bool ShowAddButton { get; private set; }
        public ObservableCollection<object> Items { get; private set; }

        public SectionInfoItem(string title, bool showAddButton = true)
        {
            Title = title;
            Items = new ObservableCollection<object>();
            // Every other constructor chains to this one, so each instance subscribes exactly
            // once.
            Items.CollectionChanged += OnCollectionChanged;
            ShowAddButton = showAddButton;
        }

        public SectionInfoItem() : this(null)
        {
        }

        public SectionInfoItem(string title, object item, bool showAddButton = true) :
               this(title, showAddButton)
        {
            // A null item leaves the section empty instead of adding a null entry.
            if (item == null) return;
            Items.Add(item);
        }

        public SectionInfoItem(string title, List<object> items, bool showAddButton = true) :
               this(title, showAddButton)
        {
            if (items == null) return;
            foreach (var item in items)
            {
                Items.Add(item);
            }
        }

        public void ClearAndAdd(List<object> items)
        {
            // Clear raises one Reset notification, then each Add raises its own, so listeners see
            // 1 + items.Count events; a null list throws only after the clear.
            Items.Clear();
            foreach (var item in items)
            {
                Items.Add(item);
            }
        }

        public void Add(object item)
        {
            Items.Add(item);
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the sender is replaced; the event args pass through unchanged.
            CollectionChanged?.Invoke(this, e);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Title = null;
                }

                // This runs on both the Dispose and finalizer paths, so afterwards Items is null
                // and Add or ClearAndAdd would dereference it.
                Items.CollectionChanged -= OnCollectionChanged;
                Items = null;

                disposedValue = true;
            }
        }

        ~SectionInfoItem() {
            // Do not change this code.
            // Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: false);
        }

        public void Dispose()
        {
            // Do not change this code.
            // Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            System.GC.SuppressFinalize(this);
        }
    }
}
