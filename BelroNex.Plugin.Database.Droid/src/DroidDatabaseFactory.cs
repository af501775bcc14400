/*
 * Makes databases from a path through DroidDatabase.FromPath, which registers the SQLite provider
 * first.
 */
namespace BelroNex.Plugin.Database.Droid
{
	public class DroidDatabaseFactory : DatabaseFactory
	{
		protected override IDatabase CreateDatabaseFromPath(string dbPath)
		{
			return DroidDatabase.FromPath(dbPath);
		}
	}
}
