using System.Threading;
using System.Threading.Tasks;

namespace Fentenex.Quavodor.Core.Utils
{
	/// <summary>
	/// Calls the callback on a pool thread every dueTime milliseconds, the first time after
	/// dueTime, until Cancel is called.
	/// </summary>
	internal class CoreTimer : CancellationTokenSource
	{
		internal CoreTimer(TimerCallback callback, object state, int dueTime)
		{
			var token = Token;
			Task.Run(async () =>
			{
				while (true)
				{
					await Task.Delay(dueTime, token);
					callback(state);
				}
			}, token);
		}
	}
}
