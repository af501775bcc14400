/*
 * Pipeline status values; Pending is 0, and Null is a named state, not a null reference.
 */
namespace Fentenex.Quavodor.Core.Services.Interfaces
{
	public enum GStreamerStatus
	{
		Pending = 0,
		Null = 1,
		Ready = 2,
		Paused = 3,
		Playing = 4
	}
}
