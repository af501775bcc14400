/*
 * Selection states; Selected is 0, so a default-initialized value reads as Selected.
 */
namespace Fentenex.Quavodor.Core.Graphics
{
    public enum ESelectionState
    {
        Selected = 0,

        Deselected = 1
    }
}
