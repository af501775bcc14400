/*
 * Holds a wheel's current item index and the listeners told of each change; NumericWheelAdapter
 * supplies the item count and text, so SetViewAdapter must run before SetCurrentItem, which clamps
 * against that count.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Fentenex.Quavodor.Droid
{
    public interface IOnWheelChangedListener
    {
        void OnChanged(WheelView wheel, int oldValue, int newValue);
    }

    /// <summary>
    /// A picker wheel over the items of its adapter; the changing listeners hear of each change of
    /// the current item.
    /// </summary>
    public class WheelView : View
    {
        private readonly List<IOnWheelChangedListener> _changingListeners = new List<IOnWheelChangedListener>();
        private NumericWheelAdapter _viewAdapter;
        /// <summary>
        /// Index into the adapter's items, starting at 0; it changes only through SetCurrentItem.
        /// </summary>
        private int _currentItem;

        public WheelView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int VisibleItems { get; set; } = 5;

        public Drawable CenterDrawable { get; set; }

        public void AddChangingListener(IOnWheelChangedListener listener)
        {
            _changingListeners.Add(listener);
        }

        public void SetViewAdapter(NumericWheelAdapter viewAdapter)
        {
            _viewAdapter = viewAdapter;
            Invalidate();
        }

        public int GetCurrentItem()
        {
            return _currentItem;
        }

        public void SetCurrentItem(int index)
        {
            // With 6 items, 9 becomes 5 and -2 becomes 0; an empty adapter gives 0.
            index = Math.Max(0, Math.Min(index, _viewAdapter.ItemsCount - 1));
            // Setting the same index again notifies no listener and does not redraw.
            if (index == _currentItem)
            {
                return;
            }
            var old = _currentItem;
            _currentItem = index;
            // Listeners run in the order they were added, after the new value is stored, so
            // GetCurrentItem already returns it inside OnChanged.
            foreach (var listener in _changingListeners)
            {
                listener.OnChanged(this, old, _currentItem);
            }
            Invalidate();
        }
    }

    /// <summary>
    /// The numbers min to max as the wheel's items, written with the given format.
    /// </summary>
    public class NumericWheelAdapter
    {
        private readonly int _minValue;
        private readonly int _maxValue;
        private readonly Java.Text.NumberFormat _format;

        public NumericWheelAdapter(Context context, int minValue, int maxValue, Java.Text.NumberFormat format, WheelView wheel)
        {
            _minValue = minValue;
            _maxValue = maxValue;
            _format = format;
        }

        public Color TextColor { get; set; }

        public int TextSize { get; set; }

        public int TextHeight { get; set; }

        /// <summary>
        /// The range is inclusive: min 5 and max 10 give 6 items.
        /// </summary>
        public int ItemsCount => _maxValue - _minValue + 1;

        /// <summary>
        /// Index 0 is min, so index 2 with min 5 formats 7.
        /// </summary>
        public string GetItemText(int index)
        {
            return _format.Format(_minValue + index);
        }
    }
}
