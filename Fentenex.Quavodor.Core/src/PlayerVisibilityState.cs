/*
 * Player visibility; the first three members take 0 to 2 implicitly, and TemporarilyClosedOnPhone
 * is set to 3 explicitly.
 */
namespace Fentenex.Quavodor.Core
{
    public enum PlayerVisibilityState
    {
        Showing,

        Hidden,

        Closed,
        
        TemporarilyClosedOnPhone = 3
    }


}
