using PCLStorage;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fentenex.Quavodor.Core.Repositories
{
	public class AnnotationRepository : BaseRepository<Annotation>, IAnnotationRepository
	{
		public AnnotationRepository() : base()
		{
		}

		public async Task<IEnumerable<string>> GetDistinctSnapshotIdsAsync(IEnumerable<string> snapshotIds)
		{
			// Queries Annotation rows; Snapshot only fills the type argument of the unused orderBy.
			// Distinct removes repeated ids.
			return (await GetAsync<Snapshot>(x => snapshotIds.Contains(x.SnapshotId))).Select(x => x.SnapshotId).Distinct();
		}

		public async Task<IEnumerable<Annotation>> GetBySnapshotIdAsync(string snapshotId)
		{
			// The null select and orderBy only fix the generic argument; results come unordered.
			return await GetAsync<Annotation>(x => x.SnapshotId == snapshotId, null, null);
		}

		public async Task DeleteBySnapshotIdAsync(string snapshotId)
		{
			// Deletes one row at a time; a failed delete is logged and the loop carries on.
			var annotations = await GetAsync<Annotation>(x => x.SnapshotId == snapshotId);
			foreach (var annotation in annotations)
			{
				await DeleteAsync(annotation);
			}
		}

		/// <summary>
		/// Looks for an existing and, if not found, adds a new one
		/// </summary>
		/// <param name="annotation"></param>
		/// <returns></returns>
		public async Task UpdateOrInsertAsync(Annotation annotation)
		{
			// A lookup failure also yields null, so it leads to an insert rather than an update.
			var result = await GetByIdAsync(annotation.Id);
			if (result == null)
				await InsertAsync(annotation);
			else
				await UpdateAsync(annotation);
		}

		public async Task<IEnumerable<Annotation>> GetAllUncheckedAnnotationWithADueDate()
		{
			// Matches only rows whose due date is set and that are not yet checked.
			return  await GetAsync<Annotation>(x => x.DueDateDouble != null && x.Checked == false);
		}
	}
}
