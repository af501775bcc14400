/*
 * Generic asynchronous CRUD contract for models that derive from BaseModel, have a parameterless
 * constructor and are identified by string ids. Queries take LINQ expression trees for filtering,
 * projection and ordering.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Fentenex.Quavodor.Core.Model;

namespace Fentenex.Quavodor.Core.Repositories.Interface
{
	public interface IBaseRepository<T> where T : BaseModel, new()
	{
		Task<T> GetByIdAsync(string id);
		Task<IEnumerable<T>> GetAllAsync();
        /// <summary>
        /// All three expressions default to null, and TValue is the type of the ordering key.
        /// </summary>
        Task<IEnumerable<T>> GetAsync<TValue>(Expression<Func<T, bool>> predicate = null, Expression<Func<T, T>> select = null, Expression<Func<T, TValue>> orderBy = null);
        Task<T> GetAsync(Expression<Func<T, bool>> predicate, Expression<Func<T, T>> select = null);
		Task<long> GetCountAsync(Expression<Func<T, bool>> predicate);

		Task InsertAsync(T entity);
		Task UpdateAsync(T entity);
		Task DeleteAsync(T entity);
		Task DeleteByIdAsync(string id);
	}
}
