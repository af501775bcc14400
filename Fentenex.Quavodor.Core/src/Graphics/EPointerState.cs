/*
 * Internal two-state enum for a pointer being down or up; Down is 0, so it is the default.
 */
namespace Fentenex.Quavodor.Core.Graphics
{
    internal enum EPointerState
    {
        Down = 0,

        Up = 1
    }
}
