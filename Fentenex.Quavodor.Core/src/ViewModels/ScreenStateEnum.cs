/*
 * Two screen states, Network at 0 and DeckSelection at 1.
 */
namespace Fentenex.Quavodor.Core.ViewModels
{
	public enum ScreenStateEnum
    {
        Network = 0,

		DeckSelection = 1
	}
}
