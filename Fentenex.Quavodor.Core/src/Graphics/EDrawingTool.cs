/*
 * Drawing tool choices; NoToolSelected is 0, so it is the default of an unassigned field.
 */
namespace Fentenex.Quavodor.Core.Graphics
{
    public enum EDrawingTool
    {
        NoToolSelected = 0,

        Pen = 1,

        Marker = 2,

        Rectangle = 3,

        Circle = 4,

        Star = 5,

        Heart = 6,

        Annotation = 7
    }
}
