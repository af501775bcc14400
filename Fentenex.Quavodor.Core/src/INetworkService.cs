/*
 * Asynchronous check of one named network connection, returning true or false.
 */
using System.Threading.Tasks;
using MvvmCross;

namespace Fentenex.Quavodor.Core
{
	public interface INetworkService
	{
        Task<bool> IsConnectedToCBNetwork();
	}
}
