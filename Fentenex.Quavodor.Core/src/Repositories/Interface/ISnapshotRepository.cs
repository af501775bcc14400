/*
 * Snapshot storage on IBaseRepository, mostly scoped by deck id: fetch, count, delete and
 * first-in-deck lookups. It also fetches across several decks and searches by SearchCategory, and
 * a separate pair of methods returns small snapshots.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Fentenex.Quavodor.Core.Model;
using SkiaSharp;

namespace Fentenex.Quavodor.Core.Repositories.Interface
{
    public interface ISnapshotRepository : IBaseRepository<Snapshot>
    {
        Task<IEnumerable<Snapshot>> GetByDeckIdAsync(string deckId);
        Task DeleteBySnapshotAsync(Snapshot snapshot);
        Task DeleteByDeckAsync(string deckId);
        Task<Snapshot> GetFirstInDeckAsync(string deckId);
        Task<IEnumerable<Snapshot>> GetSmallSnapshotsAsync(string deckId, int? count = null);
        Task<Snapshot> GetSmallSnapshotAsync(string snapshotId);
        Task<long> GetCountInDeckAsync(string deckId);
        Task<IEnumerable<Snapshot>> GetSnapshotsByDeckIdsAsync(List<string> deckIds);
        /// <summary>
        /// Overloads the base UpdateAsync with an extra isUpdated flag, so the argument count
        /// decides which one a call binds to.
        /// </summary>
        Task UpdateAsync(Snapshot snapshot, bool isUpdated);
        Task<IEnumerable<Snapshot>> SearchSnapshots(SearchCategory searchCategory, string searchString);
    }
}
