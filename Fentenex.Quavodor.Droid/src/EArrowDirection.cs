/*
 * The side of a BubbleLayout its arrow sits on; the default is Left.
 */
namespace Fentenex.Quavodor.Droid
{
    public enum EArrowDirection
    {
        Top,
        Bottom,
        Left,
        Right
    }
}
