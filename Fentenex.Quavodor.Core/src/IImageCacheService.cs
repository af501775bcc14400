/*
 * Image cache contract with a full clear and removal for one snapshot.
 */
using Fentenex.Quavodor.Core.Model;

namespace Fentenex.Quavodor.Core
{
	public interface IImageCacheService
	{
		void ClearCaches();
		void RemoveSnapshot(Snapshot snapshot);
	}
}
