/*
 * Receives a zoom scale, pan offsets, and fling offsets with a duration.
 */
namespace Fentenex.Quavodor.Core.Services.Interfaces
{
	public interface IZoomListener
	{
		void Zoom(float scale);
		void Pan(float dx, float dy);
		void Fling(float dx, float dy, double duration);
	}
}
