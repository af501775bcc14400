/*
 * Error alerts in synchronous and asynchronous forms, either for an unhandled error or for a given
 * title and message; ok defaults to null.
 */
using System.Threading.Tasks;

namespace Fentenex.Quavodor.Core.Services.Interfaces
{
	public interface IExceptionService
	{
		void ShowUnhandledExceptionAlert();
		
		Task ShowUnhandledExceptionAlertAsync();

		void ShowExceptionAlert(string title, string message, string ok = null);

		Task ShowExceptionAlertAsync(string title, string message, string ok = null);


	}
}
