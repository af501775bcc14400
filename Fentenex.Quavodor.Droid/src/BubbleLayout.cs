using Android.Content;
using Android.Util;
using Android.Widget;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// The frame of a speech-bubble popover (popup_annotation's root): which side its arrow is on
    /// and where along that side it points.
    /// </summary>
    public class BubbleLayout : FrameLayout
    {
        public BubbleLayout(Context context) : base(context)
        {
        }

        public BubbleLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public EArrowDirection ArrowDirection { get; private set; } = EArrowDirection.Left;

        public float ArrowPosition { get; private set; }

        public BubbleLayout SetArrowDirection(EArrowDirection arrowDirection)
        {
            ArrowDirection = arrowDirection;
            Invalidate();
            return this;
        }

        public BubbleLayout SetArrowPosition(float arrowPosition)
        {
            ArrowPosition = arrowPosition;
            Invalidate();
            return this;
        }
    }
}
