using System.Threading.Tasks;
using Acr.UserDialogs;
using Fentenex.Quavodor.Core.Services.Interfaces;

namespace Fentenex.Quavodor.Core.Services
{
	/// <summary>
	/// Shows error alerts. Title, message and button arrive as translation keys and are shown
	/// translated; a null ok shows the "Ok" text.
	/// </summary>
	public class ExceptionService : IExceptionService
	{
		readonly II18nService _i18n;

		public ExceptionService(II18nService i18n)
		{
			_i18n = i18n;
		}

		public void ShowUnhandledExceptionAlert()
		{
			ShowExceptionAlert("Error", "Exception-Unhandled-Message");
		}

		public Task ShowUnhandledExceptionAlertAsync()
		{
			return ShowExceptionAlertAsync("Error", "Exception-Unhandled-Message");
		}

		public void ShowExceptionAlert(string title, string message, string ok = null)
		{
			ShowExceptionAlertAsync(title, message, ok).Forget();
		}

		public Task ShowExceptionAlertAsync(string title, string message, string ok = null)
		{
			return UserDialogs.Instance.AlertAsync(_i18n.Translate(message), _i18n.Translate(title), _i18n.Translate(ok ?? "Ok"));
		}
	}
}
