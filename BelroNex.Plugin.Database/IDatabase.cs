using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace BelroNex.Plugin.Database
{
	/// <summary>
	/// One SQLite file. Tables are created from the model classes, rows are read with LINQ
	/// predicates or raw SQL.
	/// </summary>
	public interface IDatabase
	{
		Task RegisterType<T>() where T : new();

		/// <summary>
		/// A null predicate returns every row.
		/// </summary>
		Task<List<T>> GetAll<T>(Expression<Func<T, bool>> predicate = null) where T : new();

		Task Add<T>(T entity);

		Task AddAll<T>(IEnumerable<T> items);

		Task Update<T>(T entity);

		Task Delete<T>(T entity);

		/// <summary>
		/// Runs any statement; rows of a SELECT are mapped to T.
		/// </summary>
		Task<List<T>> Query<T>(string sql, params object[] args) where T : new();

		/// <summary>
		/// Closes the connection and deletes the file.
		/// </summary>
		bool Destroy();
	}
}
