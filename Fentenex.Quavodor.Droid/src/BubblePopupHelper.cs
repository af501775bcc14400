using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace Fentenex.Quavodor.Droid
{
    public static class BubblePopupHelper
    {
        /// <summary>
        /// A popup window that shows the bubble at its own size on a transparent background and
        /// closes on a touch outside it.
        /// </summary>
        public static PopupWindow Create(Context context, BubbleLayout bubbleLayout)
        {
            var popupWindow = new PopupWindow(context);
            popupWindow.ContentView = bubbleLayout;
            popupWindow.Width = ViewGroup.LayoutParams.WrapContent;
            popupWindow.Height = ViewGroup.LayoutParams.WrapContent;
            popupWindow.OutsideTouchable = true;
            popupWindow.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            return popupWindow;
        }
    }
}
