/*
 * Runs a host program as a separate dotnet process on a fresh temp data folder, once or twice, and
 * then checks both its standard output and the SQLite database it leaves under the folder's files
 * subfolder. Start launches Host.dll from the test's base directory with the folder as its
 * argument. A nonzero exit code fails the test, with both output streams as the message. One test
 * checks that both starts show the main activity and its four tabs, that the database holds
 * exactly five tables and one deck, and that the second start reports that deck as selected. The
 * other test blocks the database path with a folder and checks that a later start selects a deck
 * stored in an older database file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BelroNex.Plugin.Database.Droid;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Relations.Model;
using Xunit;

namespace Quavodor.Tests
{
	public class StartTests
	{
		public class TableName
		{
			/// <summary>
			/// Receives the name column of the sqlite_master query.
			/// </summary>
			public string name { get; set; }
		}

		// Each start is a new process, as on Android.
		static string Start(string dataFolder)
		{
			var host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
			var start = new ProcessStartInfo("dotnet", $"\"{host}\" \"{dataFolder}\"") { RedirectStandardOutput = true, RedirectStandardError = true };
			using (var process = Process.Start(start))
			{
				// Standard output is read to its end before WaitForExit, so a full output pipe
				// cannot stall the child process.
				var output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				Assert.True(process.ExitCode == 0, output + process.StandardError.ReadToEnd());
				return output;
			}
		}

		[Fact]
		public async Task FirstStartCreatesTheDefaultDeckAndTheNextSelectsIt()
		{
			var dataFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			var first = Start(dataFolder);
			var second = Start(dataFolder);

			foreach (var output in new[] { first, second })
			{
				Assert.Contains("Activity DroidMainView (DroidMainViewModel)", output);
				Assert.Contains("Fragment MainView (MainViewModel) in mainContent", output);
				foreach (var tab in new[] { "ConnectView (ConnectViewModel)", "DecksListView (DecksListViewModel)", "TodoView (TodoViewModel)", "GeneralSearchView (GeneralSearchViewModel)" })
					Assert.Contains("Fragment " + tab, output);
			}

			var database = new DroidDatabaseFactory().GetFromPath(Path.Combine(dataFolder, "files", "QuavoDorDB.db3"));
			var tables = (await database.Query<TableName>("SELECT name FROM sqlite_master WHERE type = ?", "table")).Select(x => x.name);
			Assert.Equal(new[] { "Annotation", "Deck", "Snapshot", "Tag", "TagRelation" }, tables.OrderBy(x => x));
			var deck = Assert.Single(await database.GetAll<Deck>());
			Assert.Contains($"Selected deck: {deck.Name}", second);
		}

		[Fact]
		public async Task AStartWhoseDatabaseCannotBeOpenedLeavesTheOldDatabaseForTheNext()
		{
			var dataFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			var database = Path.Combine(dataFolder, "files", "QuavoDorDB.db3");
			// A folder in the database file's place: the first start cannot open it.
			Directory.CreateDirectory(database);
			var old = new DroidDatabaseFactory().GetFromPath(Path.Combine(dataFolder, "files", "QuavoDor.db3"));
			await old.RegisterType<Annotation>();
			await old.RegisterType<Deck>();
			await old.RegisterType<Snapshot>();
			await old.RegisterType<Tag>();
			await old.RegisterType<TagRelation>();
			await old.Add(new Deck { Id = Guid.NewGuid().ToString(), Name = "Lecture" });
			((IDisposable)old).Dispose();

			Start(dataFolder);
			// With the folder gone, the second start can create its database at that path.
			Directory.Delete(database);
			Assert.Contains("Selected deck: Lecture", Start(dataFolder));
		}
	}
}
