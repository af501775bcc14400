/*
 * Names a list layout, either linear rows or a grid.
 */
namespace Fentenex.Quavodor.Droid
{
    public enum ELayoutManager
    {
        Linear,
        Grid
    }
}
