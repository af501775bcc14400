/*
 * Initializes the local store asynchronously and returns a bool result.
 */
using System.Threading.Tasks;

namespace Fentenex.Quavodor.Core.Services.Interfaces
{
	public interface IStorageService
	{
		Task<bool> InitLocalStoreAsync();
	}
}
