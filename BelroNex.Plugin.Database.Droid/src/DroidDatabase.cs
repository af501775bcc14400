/*
 * Builds Android SQLite databases only through FromPath. Destroy disposes the database, then
 * deletes its file, and returns false if either step throws.
 */
using System;
using System.IO;

namespace BelroNex.Plugin.Database.Droid
{
	public class DroidDatabase : Database
	{
		
		public static DroidDatabase FromPath(string dbPath)
        {
			// The provider is registered on every call, before the base constructor runs.
			SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());

			return new DroidDatabase(dbPath);
		}
		
		
		private DroidDatabase(string dbFullPath) : base(dbFullPath)
		{ }

		public override bool Destroy()
		{
			try {
		        Dispose();
				File.Delete(Path);
			} catch (Exception) {
                System.Diagnostics.Debug.WriteLine("Falha ao destruir banco sqlite");
				return false;
			}

			return true;
		}
	}
}
