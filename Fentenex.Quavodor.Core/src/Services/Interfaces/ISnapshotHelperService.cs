/*
 * Snapshot helpers that build a snapshot for a deck position synchronously, create its thumbnail
 * in a folder, or add a blank one asynchronously.
 */
using System.Threading.Tasks;
using PCLStorage;
using Fentenex.Quavodor.Core.Model;

namespace Fentenex.Quavodor.Core.Services.Interfaces
{
    public interface ISnapshotHelperService
    {
        Snapshot CreateSnapshot(string deckId, int index);

        Task CreateThumbnail(Snapshot snapshot, IFolder folder, string fileName);

        Task<Snapshot> AddBlankSnapshot(string deckId, int index);
    }
}
