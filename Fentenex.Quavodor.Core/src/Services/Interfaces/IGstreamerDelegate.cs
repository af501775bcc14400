/*
 * Callbacks that report status changes and show or hide a connecting message.
 */
namespace Fentenex.Quavodor.Core.Services.Interfaces
{
	public interface IGstreamerDelegate
	{
		void OnStatusChanged(GStreamerStatus status);
		void ShowConnectingMessage(bool show);
	}
}
