/*
 * Annotation storage on top of IBaseRepository. It adds lookup and delete by snapshot id, a query
 * that takes a list of snapshot ids, an update-or-insert, and a query for unchecked annotations
 * that have a due date.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Fentenex.Quavodor.Core.Model;

namespace Fentenex.Quavodor.Core.Repositories.Interface
{
	public interface IAnnotationRepository : IBaseRepository<Annotation>
	{
		Task<IEnumerable<string>> GetDistinctSnapshotIdsAsync(IEnumerable<string> snapshotIds);
        Task<IEnumerable<Annotation>> GetBySnapshotIdAsync(string snapshotId);
		Task DeleteBySnapshotIdAsync(string snapshotId);
		Task UpdateOrInsertAsync(Annotation annotation);
		Task<IEnumerable<Annotation>> GetAllUncheckedAnnotationWithADueDate();
	}
}
