/*
 * Deck screen modes, normal or renaming; Normal is 0 and the default.
 */
namespace Fentenex.Quavodor.Core.ViewModels
{
	public enum DecksScreenStateEnum
	{
		Normal = 0,
		Rename = 1
	}
}
