/*
 * Tab pages with fixed values 0 to 4, from Connect to Search.
 */
namespace Fentenex.Quavodor.Core.Model
{
    public enum TabPageEnum
    {
        Connect = 0,

        MyDecks = 1,

        Todo = 2,

        Settings = 3,

        Search = 4
    }
}
