using System.Collections.Generic;

namespace BelroNex.Plugin.Database
{
	/// <summary>
	/// Keeps one database per path, so every caller of the same file shares one connection.
	/// </summary>
	public abstract class DatabaseFactory : IDatabaseFactory
	{
		readonly Dictionary<string, IDatabase> _databases = new Dictionary<string, IDatabase>();

		public IDatabase GetFromPath(string path)
		{
			lock (_databases)
			{
				if (!_databases.TryGetValue(path, out var database) || (database as Database)?.IsDisposed == true)
				{
					database = CreateDatabaseFromPath(path);
					_databases[path] = database;
				}
				return database;
			}
		}

		protected abstract IDatabase CreateDatabaseFromPath(string dbPath);
	}
}
