using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SQLite;

namespace BelroNex.Plugin.Database
{
	/// <summary>
	/// An SQLite file opened through sqlite-net. Platforms subclass it to choose the SQLite engine
	/// before the file is opened.
	/// </summary>
	public abstract class Database : IDatabase, IDisposable
	{
		readonly SQLiteAsyncConnection _connection;

		protected Database(string dbFullPath)
		{
			Path = dbFullPath;
			_connection = new SQLiteAsyncConnection(dbFullPath);
		}

		protected string Path { get; }

		internal bool IsDisposed { get; private set; }

		public Task RegisterType<T>() where T : new()
		{
			return _connection.CreateTableAsync<T>();
		}

		public async Task<List<T>> GetAll<T>(Expression<Func<T, bool>> predicate = null) where T : new()
		{
			if (predicate == null)
				return await _connection.Table<T>().ToListAsync();
			try
			{
				return await _connection.Table<T>().Where(predicate).ToListAsync();
			}
			catch (NotSupportedException)
			{
				// A predicate that sqlite-net cannot turn into SQL (such as a call to one of the
				// caller's own methods) is applied to every row in memory instead.
				var rows = await _connection.Table<T>().ToListAsync();
				return rows.Where(predicate.Compile()).ToList();
			}
		}

		public Task Add<T>(T entity)
		{
			return _connection.InsertAsync(entity);
		}

		public Task AddAll<T>(IEnumerable<T> items)
		{
			return _connection.InsertAllAsync(items);
		}

		public Task Update<T>(T entity)
		{
			return _connection.UpdateAsync(entity);
		}

		public Task Delete<T>(T entity)
		{
			return _connection.DeleteAsync(entity);
		}

		public Task<List<T>> Query<T>(string sql, params object[] args) where T : new()
		{
			return _connection.QueryAsync<T>(sql, args);
		}

		public virtual bool Destroy()
		{
			Dispose();
			System.IO.File.Delete(Path);
			return true;
		}

		public void Dispose()
		{
			if (IsDisposed)
				return;
			IsDisposed = true;
			_connection.CloseAsync().Wait();
		}
	}
}
