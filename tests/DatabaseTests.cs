/*
 * Exercises the database plugin end to end on a temporary file. One factory hands back the same
 * database for a path; rows of a small keyed type are added, updated, deleted and queried;
 * destroying the database removes the file, and the next request for that path gets a new
 * database.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BelroNex.Plugin.Database.Droid;
using SQLite;
using Xunit;

namespace Quavodor.Tests
{
	public class DatabaseTests
	{
		public class Row
		{
			[PrimaryKey]
			public string Id { get; set; }
			public string Name { get; set; }
		}

		[Fact]
		public async Task RowsGoThroughTheFileAndTheFileIsDestroyed()
		{
			var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3");
			var factory = new DroidDatabaseFactory();
			var database = factory.GetFromPath(path);
			Assert.Same(database, factory.GetFromPath(path));

			await database.RegisterType<Row>();
			await database.Add(new Row { Id = "1", Name = "one" });
			await database.AddAll(new[] { new Row { Id = "2", Name = "two" }, new Row { Id = "3", Name = "three" } });
			await database.Update(new Row { Id = "2", Name = "deux" });
			// Only the key is needed to delete. After these steps rows 1 "one" and 2 "deux"
			// remain, so the Query finds only 2, and the filter on names containing "n" matches
			// only "one", because "deux" has no n.
			await database.Delete(new Row { Id = "3" });

			var rows = await database.Query<Row>("SELECT * FROM Row WHERE Name = ?", "deux");
			Assert.Equal("2", Assert.Single(rows).Id);
			Assert.Equal(new[] { "1", "2" }, (await database.GetAll<Row>()).Select(x => x.Id).OrderBy(x => x));
			Assert.Equal("one", Assert.Single(await database.GetAll<Row>(x => x.Name.Contains("n"))).Name);

			Assert.True(database.Destroy());
			Assert.False(File.Exists(path));
			Assert.NotSame(database, factory.GetFromPath(path));
		}
	}
}
