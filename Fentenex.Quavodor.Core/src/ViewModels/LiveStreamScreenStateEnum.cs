/*
 * Live stream layouts, maximized or minimized with or without buttons; MaximizedWithButtons is 3,
 * after MinimizedWithButtons.
 */
namespace Fentenex.Quavodor.Core.ViewModels
{
	public enum LiveStreamScreenStateEnum
	{
		Maximized = 0,

		Minimized = 1,

		MinimizedWithButtons = 2,

		MaximizedWithButtons = 3
	}
}
