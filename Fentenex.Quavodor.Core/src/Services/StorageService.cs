/*
 * Opens the app's local database file in the root folder, registers the model types, then brings
 * data forward from older database files according to a stored schema version. InitLocalStoreAsync
 * runs CreateDatabase and then MigrateDb. That order is required because the migration copies rows
 * into the database that CreateDatabase keeps in _database. MigrateDb reads the version from the
 * settings service and runs only the steps an older version needs. It then records version 6 so
 * later starts return at once. Errors inside the migration steps are traced to the MvvmCross log
 * rather than passed up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BelroNex.Plugin.Database;
using BelroNex.Plugin.Device;
using MvvmCross;
using MvvmCross.Logging;
using PCLStorage;
using Fentenex.Quavodor.Core.Factories.Database;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Relations.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.Services.Interfaces;
using Fentenex.Quavodor.Core.Utils;

namespace Fentenex.Quavodor.Core.Services
{
    public class StorageService : IStorageService, IDisposable
    {
        private readonly ISnapshotRepository _snapshotRepository;
        private readonly IAnnotationRepository _annotationRepository;
        private readonly IDevice _device;
        private readonly ISettingsService _settingsService;
        private readonly IDatabaseFactory _dbFactory;
        private readonly IFileService _fileService;
        /// <summary>
        /// Set by CreateDatabase and the target of every AddAll in MigrateOldDb; it is null until
        /// CreateDatabase has run.
        /// </summary>
        private IDatabase _database;
        private bool _disposed;

        public StorageService(
            ISnapshotRepository snapshotRepository,
            IAnnotationRepository annotationRepository,
            IDevice device,
            ISettingsService settingsService,
            IDatabaseFactory dbFactory,
            IFileService fileService
        )
        {
            _snapshotRepository = snapshotRepository;
            _annotationRepository = annotationRepository;
            _device = device;
            _settingsService = settingsService;
            _dbFactory = dbFactory;
            _fileService = fileService;
        }

        /// <summary>
        /// Set true only after creation and migration both finish without an exception escaping; a
        /// failed InitLocalStoreAsync leaves it unchanged.
        /// </summary>
        public bool IsInitialized { get; set; }

        public async Task<bool> InitLocalStoreAsync()
        {
            try
            {
                await CreateDatabase();
                await MigrateDb();
                IsInitialized = true;
                return true;
            }
            catch (Exception)
            {
                // Any exception escaping either step becomes false, and IsInitialized is not set.
                return false;
            }
        }

        private async Task CreateDatabase()
        {
             try
             {
                 var rootFolder = await _fileService.GetRootFolder();
                 var dbFilePath = Path.Combine(rootFolder.Path, "QuavoDorDB.db3");
                 // Each type registered below is one whose rows MigrateOldDb later copies into
                 // this database.
                 _database = _dbFactory.GetFromPath(dbFilePath);
                 await _database.RegisterType<Snapshot>();
                 await _database.RegisterType<Deck>();
                 await _database.RegisterType<Annotation>();
                 await _database.RegisterType<Tag>();
                 await _database.RegisterType<TagRelation>();
             }
            catch (Exception e)
            {
                Mvx.IoCProvider.Resolve<IMvxLog>().Trace(e.Message);
                // Without a database nothing is migrated or marked as done.
                throw;
            }
        }

        private async Task MigrateDb()
        {
            // Version 6 is the value written at the end of this method, so an install that has
            // already been migrated skips every step.
            if (_settingsService.DbVersion == 6)
            {
                return;
            }
            if (_settingsService.DbVersion < 2)
            {
                try
                {
                    // This step runs before the version-3 step below, so the HasTodos flags are
                    // already in the old file when its snapshots are copied into the new database.
                    var oldDatabase = _dbFactory.GetFromPath(Constants.OldDatabaseFilePath);
                    var todos = await oldDatabase.Query<Annotation>(@"SELECT * 
                          FROM Annotation 
                          WHERE DueDateDouble IS NOT NULL
                          AND Checked = 0");
                    try
                    {
                        // If the column already exists, the statement throws; the empty catch lets
                        // the flag update go on.
                        await oldDatabase.Query<bool>("ALTER TABLE Snapshot ADD COLUMN HasTodos Boolean;");
                    }
                    catch (Exception)
                    {
                    }

                    var snapShotIdList = todos.Select(x => x.SnapshotId).Distinct().ToList();
                    foreach (var id in snapShotIdList)
                    {
                        await oldDatabase.Query<Snapshot>(@"UPDATE Snapshot
                                                          Set HasTodos = 1
                                                          WHERE Id = ?", id);
                    }
                }
                catch (Exception e)
                {
                    Mvx.IoCProvider.Resolve<IMvxLog>().Trace(e.Message);
                }
            }
            // Mac installs skip copying from the old fixed path.
            if (_settingsService.DbVersion < 3 && !_device.IsMac)
            {
                await MigrateOldDb(Constants.OldDatabaseFilePath);
            }
            // Backups are searched two levels under the parent of the root folder. For a root
            // folder at C:\A\App, a file at C:\A\X\B\QuavoDor.db3 matches. Names must match
            // exactly, including case.
            if (_device.IsWindows)
            {
                try
                {
                    var rootFolder = await _fileService.GetRootFolder();
                    // For C:\A\App this finds the last separator and yields C:\A. A path with no
                    // separator makes Substring throw, which the catch below traces.
                    var separatorIndex = rootFolder.Path.LastIndexOf(PortablePath.DirectorySeparatorChar);
                    var deviceRootFolderPath = rootFolder.Path.Substring(0, separatorIndex);
                    var deviceRootFolder = await FileSystem.Current.GetFolderFromPathAsync(deviceRootFolderPath);
                    var folderList = await deviceRootFolder.GetFoldersAsync();
                    var dbFiles = new List<string>();
                    foreach (var folder in folderList)
                    {
                        var backups = await folder.GetFoldersAsync();
                        foreach (var backup in backups)
                        {
                            var files = await backup.GetFilesAsync();
                            foreach (var file in files)
                            {
                                if (string.Equals(file.Name, "QuavoDorDB.db3", StringComparison.Ordinal) || string.Equals(file.Name, "QuavoDor.db3", StringComparison.Ordinal))
                                {
                                    dbFiles.Add(file.Path);
                                }
                            }
                        }
                    }

                    foreach (var dbFile in dbFiles)
                    {
                        // A root folder is passed here, so each backup is copied together with its
                        // deck folders.
                        await MigrateOldDb(dbFile, rootFolder);
                    }
                }
                catch (Exception exception)
                {
                    Mvx.IoCProvider.Resolve<IMvxLog>().Trace(exception.Message);
                }
            }

            // Reached whether or not the steps above succeeded, because each catches its own
            // errors, so a failed step is not retried on the next start.
            _settingsService.DbVersion = 6;
        }

        private async Task MigrateOldDb(string path, IFolder rootFolder = null)
        {
            try
            {
                // Rows are copied table by table into _database. If any query or insert throws,
                // the rest is skipped, rows already added stay, and the old file is not destroyed.
                var oldDatabase = _dbFactory.GetFromPath(path);

                var annotations = await oldDatabase.Query<Annotation>("SELECT * FROM Annotation");
                await _database.AddAll(annotations);

                var decks = await oldDatabase.Query<Deck>("SELECT * FROM Deck");
                await _database.AddAll(decks);

                // Deck files are moved only for backups, where rootFolder is given. A deck with Id
                // d1 beside C:\A\X\B\QuavoDor.db3 has its files moved from C:\A\X\B\d1 into d1
                // under the root folder, replacing files of the same name.
                if (rootFolder != null && decks != null)
                {
                    foreach (var deck in decks)
                    {
                        var folderPath = Path.Combine(Path.GetDirectoryName(path), deck.Id);
                        var folder = await FileSystem.Current.GetFolderFromPathAsync(folderPath);
                        if (folder != null)
                        {
                            var files = await folder.GetFilesAsync();
                            // OpenIfExists lets several backups holding the same deck merge into
                            // one folder.
                            var newDeckFolder = await rootFolder.CreateFolderAsync(deck.Id, CreationCollisionOption.OpenIfExists);
                            foreach (var file in files)
                            {
                                await file.MoveAsync(Path.Combine(newDeckFolder.Path, file.Name), NameCollisionOption.ReplaceExisting);
                            }
                        }
                    }
                }

                var snapshots = await oldDatabase.Query<Snapshot>("SELECT * FROM Snapshot");
                await _database.AddAll(snapshots);

                var tags = await oldDatabase.Query<Tag>("SELECT * FROM Tag");
                await _database.AddAll(tags);

                var tagRelations = await oldDatabase.Query<TagRelation>("SELECT * FROM TagRelation");
                await _database.AddAll(tagRelations);

                // Reached only when every copy above succeeded.
                oldDatabase.Destroy();
            }
            catch (Exception e)
            {
                Mvx.IoCProvider.Resolve<IMvxLog>().Trace(e.Message);
            }  
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
            }
            _disposed = true;
        }

        /// <summary>
        /// Calls Dispose(true), which here only marks the instance as disposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
