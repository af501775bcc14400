using BelroNex.Plugin.Database;
using MvvmCross.Logging;
using PCLStorage;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Fentenex.Quavodor.Core.Repositories
{
	/// <summary>
	/// Every failure is logged and swallowed: reads return empty, 0 or null, writes return without
	/// effect.
	/// </summary>
	public class BaseRepository<T> : IBaseRepository<T> where T : BaseModel, new()
	{
		IDatabase _database;
		IMvxLog _log;
		readonly Task _init;

		public BaseRepository()
		{
			// Every call awaits _init first, so none reaches the database before Init has set it.
			_init = Init(); //Can't wait for async inits inside constructors, so call it without awaiting it
		}

		async Task Init()
		{
			_log = MvvmCross.Mvx.IoCProvider.Resolve<IMvxLog>();

			IFolder folder = null; //get the folder
			var fileService = MvvmCross.Mvx.IoCProvider.Resolve<IFileService>();
			folder = await fileService.GetRootFolder();
			// Every repository opens the same database file in the root folder.
			var path = System.IO.Path.Combine(folder.Path, "QuavoDorDB.db3");

			var databaseFactory = MvvmCross.Mvx.IoCProvider.Resolve<IDatabaseFactory>();
			_database = databaseFactory.GetFromPath(path);
		}

		public async Task<IEnumerable<T>> GetAllAsync()
		{
			try
			{
				await _init;
				return await _database.GetAll<T>();
			}
			catch (Exception e)
			{
				_log.Trace(e.Message);
				return new List<T>();
			}
		}

		/// <summary>
		/// Gets item by id
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public async Task<T> GetByIdAsync(string id)
		{
			return await GetAsync(x => x.Id == id);
		}

		/// <summary>
		/// GetAsync is configurable through LINQ expressions
		/// </summary>
		/// <param name="predicate">Func so you can use LINQ to filter result. You may also use for linking objects, but that is a slower way of working</param>
		/// <param name="select">This way you can create a new object, and select it in the returned enumerable</param>
		/// <param name="orderBy">Key to order the result by</param>
		/// <typeparam name="TValue"></typeparam>
		/// <returns></returns>
		public async Task<IEnumerable<T>> GetAsync<TValue>(Expression<Func<T, bool>> predicate = null, Expression<Func<T, T>> select = null, Expression<Func<T, TValue>> orderBy = null)
		{
			try
			{
				await _init;
				// The predicate goes to the database; select and orderBy then run in memory on the
				// materialized list.
				IEnumerable<T> retval = (await _database.GetAll(predicate)).ToList();

				//Apply the select (like a .Include in entityframework: to select an object hierarchy):
				if (select != null)
				{
					Func<T, T> selector = select.Compile();
					retval = retval.Select<T, T>(selector);
				}

				//Now order the result:
				if (orderBy != null)
				{
					Func<T, TValue> keySelector = orderBy.Compile();
					// Applied after select, so the key is read from the projected objects.
					retval = retval.OrderBy(keySelector);
				}

				// Select and OrderBy are deferred, so the selector runs again each time the result
				// is enumerated.
				return retval;
			}
			catch (Exception e)
			{
				_log.Trace(e.Message);
				return new List<T>();
			}
		}

		public async Task<long> GetCountAsync(Expression<Func<T, bool>> predicate)
		{
			try
			{
				await _init;
				return (await _database.GetAll(predicate)).Count;
			}
			catch (Exception e)
			{
				_log.Trace(e.Message);
				return 0;
			}
		}

		public async Task<T> GetAsync(Expression<Func<T, bool>> predicate, Expression<Func<T, T>> select = null)
		{
			var result = await GetAsync<T>(predicate, select, null);
			// Without ordering, which match comes first depends on the database.
			return result.FirstOrDefault();
		}

		public async Task InsertAsync(T entity)
		{
			try
			{
				await _init;
				//HACK for baseModel entities that don't have an ID value automatically generated automatically generate new ID
				if (String.IsNullOrEmpty(entity.Id))
					entity.Id = Guid.NewGuid().ToString();
				await _database.Add(entity);
			}
			catch (Exception e)
			{
				_log.Trace(e.Message);
			}
		}

		public async Task UpdateAsync(T entity)
		{
			try
			{
				await _init;
				await _database.Update(entity);
			}
			catch (Exception e)
			{
				_log.Trace(e.Message);
			}
		}

		public async Task DeleteAsync(T entity)
		{
			try
			{
				await _init;
				await _database.Delete(entity);
			}
			catch (Exception e)
			{
				_log.Trace(e.Message);
			}
		}

		public async Task DeleteByIdAsync(string id)
		{
			T entity = await GetByIdAsync(id);
			if (entity != null)
			{
				try
				{
					await _database.Delete(entity);
				}
				catch (Exception e)
				{
					_log.Trace(e.Message);
				}
			}
		}
	}
}
