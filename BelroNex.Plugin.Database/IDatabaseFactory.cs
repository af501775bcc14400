/*
 * Gives the IDatabase for the database file at a path.
 */
namespace BelroNex.Plugin.Database
{
	public interface IDatabaseFactory
	{
		IDatabase GetFromPath(string path);
	}
}
