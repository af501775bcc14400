/*
 * Two-valued enum marking a drawing action as a create or a delete.
 */
namespace Fentenex.Quavodor.Core.Graphics
{
    public enum DrawActionEnum
    {
        Create = 0,

        Delete = 1
    }
}
