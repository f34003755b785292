using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.IO.IsolatedStorage;
using System.IO;
using XamlSpyNS = FirstFloor.XamlSpy;
using System.Globalization;

using Accelerometer = Microsoft.Devices.Sensors.Accelerometer;
using Compass = Microsoft.Devices.Sensors.Compass;
using Gyroscope = Microsoft.Devices.Sensors.Gyroscope;
using Microsoft.Devices.Sensors;

namespace FirstFloor.XamlSpy.Services {
    /// <summary>
    /// Remote Procedure Call (RPC) service provider that supports Sensor detection and querying.
    /// </summary>
    public class SensorService : RpcService {

        private Accelerometer accelerometer;
        private Compass compass;
        private Gyroscope gyroscope;

        /// <summary>
        /// Client ids that receive SensorReadingUpdated events. Guarded by locker.
        /// </summary>
        private List<Guid> listeners = new List<Guid>();
        /// <summary>
        /// The last reading sent per reading type, used to suppress duplicate and too-frequent
        /// notifications.
        /// </summary>
        private Dictionary<Type, SensorReadingInfo> previousReadings = new Dictionary<Type, SensorReadingInfo>();
        private object locker = new object();

        /// <summary>
        /// Creates an instance of <see cref="SensorService"/>.
        /// </summary>
        public SensorService()
            : base("SensorService") {
            // attempt to open access to accelerometer sensor
            try {
                if (Accelerometer.IsSupported) {
                    // Updates arrive every 250 ms, but OnSensorValueChanged forwards at most one
                    // per second per sensor.
                    this.accelerometer = new Accelerometer { TimeBetweenUpdates = TimeSpan.FromMilliseconds(250) };                    
                    this.accelerometer.CurrentValueChanged += this.OnSensorValueChanged;
                }
            }
            catch (Exception) {   // kill any errors reading sensor on emulator
            }

            // attempt to open access to compass sensor
            try {
                if (Compass.IsSupported) {
                    this.compass = new Compass { TimeBetweenUpdates = TimeSpan.FromMilliseconds(250) };
                    this.compass.CurrentValueChanged += this.OnSensorValueChanged;
                }
            }
            catch (Exception) {   // kill any errors reading sensor on emulator
            }

            // attempt to open access to gyroscope sensor
            try {
                if (Gyroscope.IsSupported) {
                    this.gyroscope = new Gyroscope { TimeBetweenUpdates = TimeSpan.FromMilliseconds(250) };
                    this.gyroscope.CurrentValueChanged += this.OnSensorValueChanged;
                }
            }
            catch (Exception) {   // kill any errors reading sensor on emulator
            }
        }

        /// <summary>
        /// One overload per sensor reading type is needed to match each sensor's
        /// CurrentValueChanged event signature. All of them funnel into the shared handler below.
        /// </summary>
        private void OnSensorValueChanged(object sender, SensorReadingEventArgs<AccelerometerReading> e) {
            this.OnSensorValueChanged((SensorReadingInfo)SensorReadingConverter.ToReadingInfo(e.SensorReading));
        }

        private void OnSensorValueChanged(object sender, SensorReadingEventArgs<CompassReading> e) {
            this.OnSensorValueChanged((SensorReadingInfo)SensorReadingConverter.ToReadingInfo(e.SensorReading));
        }

        private void OnSensorValueChanged(object sender, SensorReadingEventArgs<GyroscopeReading> e) {
            this.OnSensorValueChanged((SensorReadingInfo)SensorReadingConverter.ToReadingInfo(e.SensorReading));
        }

        private void OnSensorValueChanged(SensorReadingInfo reading) {
            Guid[] ids;
            SensorReadingInfo previous;

            // The runtime type of the converted reading is the key that keeps each sensor's
            // history separate.
            var readingType = reading.GetType();

            lock (this.locker) {
                // Listeners and the previous reading are copied under the lock so that the remote
                // RaiseEvent call below runs without holding it.
                ids = this.listeners.ToArray();

                if (!this.previousReadings.TryGetValue(readingType, out previous))
                    previous = null;
            }

            // With no listeners, nothing is sent and the previous reading is left as it was.
            if (ids.Length == 0) {
                return;
            }

            // unnecessary notification?
            if (previous != null) {
                // Readings whose values match the last sent reading are dropped whatever their
                // age.
                if (reading.HasEqualValue(previous))
                    return;

                // Throttles each sensor type to at most one notification per second. For example,
                // a previous reading at 10.0 s suppresses a new one at 10.6 s but lets one at 11.2
                // s through.
                if ((reading.Timestamp - previous.Timestamp).TotalSeconds < 1)
                    return;
            }            

            var settings = RegistrationService.GetInstance().GetRegistrar();
            var signalled = settings.InvokeOnClients(ids, "SensorService", "SensorReadingUpdated", new object[] { settings.GetClientId(), reading });

            lock (this.locker) {
                // Listeners that InvokeOnClients could not signal (no longer connected) stop getting
                // sensor updates; those registered meanwhile stay.
                this.listeners.RemoveAll(id => ids.Contains(id) && !signalled.Contains(id));
                // The stored reading is updated only after a send, so the one-second gap and the
                // equality check are measured against the last reading actually sent for this
                // sensor type.
                this.previousReadings[readingType] = reading;
            }
        }

        /// <summary>
        /// Registrers the current client for getting notifications on SensorService events.
        /// </summary>
        public void RegisterListener(Guid clientId) {
            var activated = false;

            lock (this.locker) {
                // Registering the same client twice adds it only once.
                if (!this.listeners.Contains(clientId))
                    this.listeners.Add(clientId);

                activated = this.listeners.Any();
            }

            // Starting the sensors happens outside the lock. Sensors that failed to open or are
            // unsupported stay null and are skipped.
            if (activated) {
                if (this.accelerometer != null)
                    this.accelerometer.Start();

                if (this.compass != null)
                    this.compass.Start();

                if (this.gyroscope != null)
                    this.gyroscope.Start();
            }
        }

        /// <summary>
        /// Unregisters the current client from getting notifications on SensorService events.
        /// </summary>
        public void UnregisterListener(Guid clientId) {
            var deactivated = false;

            lock (this.locker) {
                this.listeners.Remove(clientId);

                deactivated = !this.listeners.Any();
            }

            // Sensors stop only once the last listener has unregistered.
            if (deactivated) {
                if (this.accelerometer != null)
                    this.accelerometer.Stop();

                if (this.compass != null)
                    this.compass.Stop();

                if (this.gyroscope != null)
                    this.gyroscope.Stop();
            }
        }

        /// <summary>
        /// Gets the current sensor readings of the available sensors.
        /// Throws <see cref="InvalidOperationException"/> if not running on a device.
        /// </summary>
        public SensorReadingInfo[] GetCurrentReadings() {

            // Reading current values is refused unless running on a device.
            if (!XamlSpyNS::DeviceConfiguration.IsDevice) {
                throw new InvalidOperationException("Current sensor readings are not supported on emulator.");
            }

            var readings = new List<SensorReadingInfo>();            

            // return current values of active sensors
            if (this.accelerometer != null)
                readings.Add((SensorReadingInfo)SensorReadingConverter.ToReadingInfo(this.accelerometer.CurrentValue));

            // Compass and gyroscope values are included only when the sensor reports valid data.
            if (this.compass != null && this.compass.IsDataValid)
                readings.Add((SensorReadingInfo)SensorReadingConverter.ToReadingInfo(this.compass.CurrentValue));

            if (this.gyroscope != null && this.gyroscope.IsDataValid)
                readings.Add((SensorReadingInfo)SensorReadingConverter.ToReadingInfo(this.gyroscope.CurrentValue));

            // The converter's result may be null, and null entries are filtered out here.
            return readings.Where(s => s != null).ToArray();
        }

    }

    /// <summary>
    /// Remote Procedure Call (RPC) service provider that supports advanced file IO operations.
    /// </summary>
    public partial class StorageService : RpcService {

        #region Fields & Constructors

        /// <summary>
        /// Identifier for Phone application user store.
        /// </summary>
        public const int ApplicationStore = 0;
        /// <summary>
        /// Identifier for Phone site user store.
        /// </summary>
        public const int SiteStore = 1;

        /// <summary>
        /// Occurs when file storage contents change.
        /// </summary>
        private event EventHandler<IdentifiedEventArgs> StorageChanged;
        /// <summary>
        /// Occurs when file storage contents were created.
        /// </summary>
        private event EventHandler<IdentifiedEventArgs> StorageCreated;
        /// <summary>
        /// Occurs when file storage contents were deleted.
        /// </summary>
        private event EventHandler<IdentifiedEventArgs> StorageDeleted;

        /// <summary>
        /// Creates an instance of <see cref="StorageService"/>.
        /// </summary>
        public StorageService() : base("StorageService") { }

        /// <summary>
        /// Characters rejected in a new name given to RenameFolderOrFile, including both path
        /// separators, so a rename cannot leave the source's parent directory.
        /// </summary>
        static char[] forbidden = new[] { '"', '<', '>', '|', ':', '*', '?', '\\', '/' };

        #endregion

        #region - Notifications -

        internal void AddCreatedHandler(EventHandler<IdentifiedEventArgs> handler) {
            this.StorageCreated += handler;
        }

        internal void RemoveCreatedHandler(EventHandler<IdentifiedEventArgs> handler) {
            this.StorageCreated -= handler;
        }

        internal void AddChangedHandler(EventHandler<IdentifiedEventArgs> handler) {
            this.StorageChanged += handler;
        }

        internal void RemoveChangedHandler(EventHandler<IdentifiedEventArgs> handler) {
            this.StorageChanged -= handler;
        }

        internal void AddDeletedHandler(EventHandler<IdentifiedEventArgs> handler) {
            this.StorageDeleted += handler;
        }

        internal void RemoveDeletedHandler(EventHandler<IdentifiedEventArgs> handler) {
            this.StorageDeleted -= handler;
        }

        #endregion

        #region - Interface -

        /// <summary>
        /// Gets all available file systems.
        /// </summary>
        public VirtualFileSystemInfo[] GetStorageFileSystems() {
            return this.GetAvailableStorages().ToArray();
        }

        /// <summary>
        /// Gets information on a single directory or file.
        /// </summary>
        public FileSystemEntry GetFolderOrFile(int storeType, string path) {
            using (var store = this.OpenStore(storeType)) {
                if (store.DirectoryExists(path))
                    return this.GetFolderEntry(store, path);

                if (store.FileExists(path))
                    return this.GetFileEntry(store, path);

                throw new FileNotFoundException(path);
            }
        }

        /// <summary>
        /// Gets a list of folders and files in a given directory. No recursive exploration.
        /// </summary>
        public FileSystemEntry[] GetFoldersAndFiles(int storeType, string path) {
            using (var store = this.OpenStore(storeType)) {
                var items = new List<FileSystemEntry>();

                foreach (var folder in this.GetDirectoryPaths(store, path, "*"))
                    items.Add(this.GetFolderEntry(store, folder));

                foreach (var file in this.GetFilePaths(store, path, "*"))
                    items.Add(this.GetFileEntry(store, file));

                return items.ToArray();
            }
        }

        /// <summary>
        /// Gets a list of folders and files in a given directory. Includes all nested folders and files.
        /// </summary>
        public FileSystemEntryInfo[] GetAllFoldersAndFiles(int storeType, string path) {
            using (var store = this.OpenStore(storeType)) {
                return this.GetEntries(store, path, "*", (p, isFile) => new FileSystemEntryInfo(p, isFile)).ToArray();
            }
        }

        /// <summary>
        /// Enumerates files and folders, using wildcards, which are contained within a specified starting directory and which are located in one of the children directories of a starting directory or one of its children directories. Provides paging through file results.
        /// </summary>
        /// <param name="query">Contains search string and starting directory.</param>
        /// <returns>Enumeration of files and folders that match the specified search terms.</returns>
        public FileSystemEntry[] Search(int storeType, SearchQuery query) {
            using (var store = this.OpenStore(storeType)) {
                // The pattern built from the search term is applied to folder and file names.
                // Directories are always descended with "*".
                var searchFor = SearchTextHelper.GetWildcardPattern(query.SearchTerm);
                Func<string, bool, FileSystemEntry> factory = (p, isFile) => (isFile ? this.GetFileEntry(store, p) : this.GetFolderEntry(store, p));
                // Take stops the lazy recursive walk once MaxResults entries have been produced.
                return this.GetEntries(store, string.Empty, searchFor, factory).Take(query.MaxResults).ToArray();
            }
        }

        /// <summary>
        /// Reads a specific page from a file in current file system.
        /// </summary>
        /// <param name="path">File relative path.</param>
        /// <param name="pageIndex">File page index.</param>
        /// <param name="pageSize">File page size.</param>
        /// <exception cref="System.ArgumentException">Given path has been not found.</exception>
        public FilePage ReadFilePage(int storeType, string path, int pageIndex, int pageSize) {
            if (pageIndex < 0)
                throw new ArgumentOutOfRangeException("pageIndex");
            if (pageSize <= 0)
                throw new ArgumentOutOfRangeException("pageSize");

            using (var store = this.OpenStore(storeType)) {
                if (!store.FileExists(path))
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "File '{0}' doesn't exist.", path));

                // ReadWrite sharing lets the file be read while the app itself holds it open.
                using (var stream = store.OpenFile(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                    // Byte offset of the page. For example, pageIndex 2 with pageSize 100 starts
                    // at byte 200, and for a 250-byte file the page holds the remaining 50 bytes.
                    int index = pageIndex * pageSize;
                    var data = new byte[0];

                    // A page starting at or past the end of the file returns empty data, but
                    // TotalFileSize is still reported.
                    if (index < stream.Length) {
                        data = new byte[Math.Min(pageSize, stream.Length - index)];
                        stream.Seek(index, SeekOrigin.Begin);
                        stream.ReadExactly(data, 0, data.Length);
                    }

                    return new FilePage { Data = data, TotalFileSize = stream.Length };
                }
            }
        }

        /// <summary>
        /// Writes a specific page to a file in current file system.
        /// </summary>
        /// <param name="path">A relative path to a file.</param>
        /// <param name="page">Array of bytes to write.</param>
        /// <param name="option">Option defining action to take in case of collision.</param>
        public string WriteFilePage(int storeType, string path, byte[] page, PathCollisionOption option) {
            using (var store = this.OpenStore(storeType)) {
                if (store.DirectoryExists(path))
                    throw new IOException(String.Format(CultureInfo.InvariantCulture, "Directory '{0}' already exists.", path));
                                                
                var collision = store.FileExists(path);
                if (collision) {
                    if (option == PathCollisionOption.FailIfExists)
                        throw new IOException(String.Format(CultureInfo.InvariantCulture, "File '{0}' already exists.", path));

                    if (option == PathCollisionOption.GenerateUniqueName)
                        path = this.GetUniquePath(store, path);
                }

                var dir = Path.GetDirectoryName(path);
                // Only the immediate parent is created here.
                if (!String.IsNullOrEmpty(dir) && !store.DirectoryExists(dir)) {
                    store.CreateDirectory(dir);
                }
                
                // OpenIfExists appends the page to an existing file. Every other option creates or
                // truncates the file, so a large file is built by sending its first page with a
                // truncating option and the rest with OpenIfExists.
                var mode = option == PathCollisionOption.OpenIfExists ? FileMode.Append : FileMode.Create;
                using (var dst = store.OpenFile(path, mode, FileAccess.Write, FileShare.None)) {
                    dst.Write(page, 0, page.Length);
                }

                // A Created notification is raised only when a file was created where none
                // existed. Appends, overwrites and any write that hit a collision raise Changed.
                if ((mode == FileMode.Create) && !collision)
                    this.OnStorageCreated(storeType, path);
                else
                    this.OnStorageChanged(storeType, path);

                // The returned path may differ from the requested one when GenerateUniqueName
                // picked a new name.
                return path;
            }
        }

        /// <summary>
        /// Creates a folder within path, which is relative to to current file system.
        /// </summary>
        /// <param name="path">A relative path to a folder.</param>
        /// <param name="option">Option defining action to take in case of collision.</param>
        /// <returns>Entry representing newly created folder.</returns>
        /// <exception cref="System.IO.IOException">Specified folder already exists and collision option is <see cref="PathCollisionOption.FailIfExists"/>.</exception>
        public FileSystemEntry CreateFolder(int storeType, string path, PathCollisionOption option) {
            if (path == null) throw new ArgumentNullException("path");

            using (var store = this.OpenStore(storeType)) {
                if (store.FileExists(path))
                    throw new IOException(String.Format(CultureInfo.InvariantCulture, "File '{0}' already exists.", path));

                if (store.DirectoryExists(path)) {
                    if (option == PathCollisionOption.FailIfExists)
                        throw new IOException(String.Format(CultureInfo.InvariantCulture, "Directory '{0}' already exists.", path));

                    if (option == PathCollisionOption.GenerateUniqueName)
                        path = this.GetUniquePath(store, path);
                }

                // With OpenIfExists or Overwrite on an existing directory, nothing is created and
                // the existing folder's entry is returned.
                if (!store.DirectoryExists(path)) {
                    store.CreateDirectory(path);
                }

                // Size -1 makes the entry a folder.
                return this.GetEntry(store, path, -1, null);
            }
        }

        /// <summary>
        /// Renames file or directory. Source and destination paths must have the same parent path.
        /// </summary>
        public FileSystemEntry RenameFolderOrFile(int storeType, string path, string newFileName, PathCollisionOption option) {
            using (var store = this.OpenStore(storeType)) {                
                if (newFileName == null)
                    throw new ArgumentNullException("newFileName");
                if (newFileName.IndexOfAny(forbidden) != -1)
                    throw new ArgumentException("File name contains forbidden characters");

                // The destination always stays in the source's parent directory, and newFileName
                // is checked against forbidden so it cannot add path segments.
                var dest = Path.Combine(Path.GetDirectoryName(path), newFileName);

                if (store.DirectoryExists(path)) {
                    if (store.FileExists(dest))
                        throw new IOException(String.Format(CultureInfo.InvariantCulture, "File '{0}' already exists.", dest));

                    if (store.DirectoryExists(dest)) {
                        if (option == PathCollisionOption.FailIfExists)
                            throw new IOException(String.Format(CultureInfo.InvariantCulture, "Directory '{0}' already exists.", dest));

                        if (option == PathCollisionOption.GenerateUniqueName)
                            dest = this.GetUniquePath(store, dest);
                    }
                    
                    // Directory renames raise no storage notifications.
                    store.MoveDirectory(path, dest);
                    return this.GetFolderEntry(store, dest);
                }

                if (store.FileExists(path)) {
                    if (store.DirectoryExists(dest))
                        throw new IOException(String.Format(CultureInfo.InvariantCulture, "Directory '{0}' already exists.", dest));

                    if (store.FileExists(dest)) {
                        if (option == PathCollisionOption.FailIfExists)
                            throw new IOException(String.Format(CultureInfo.InvariantCulture, "File '{0}' already exists.", dest));

                        if (option == PathCollisionOption.GenerateUniqueName)
                            dest = this.GetUniquePath(store, dest);
                    }

                    store.MoveFile(path, dest);

                    // A file rename is reported as a deletion of the old path followed by creation
                    // of the new one.
                    this.OnStorageDeleted(storeType, path);
                    this.OnStorageCreated(storeType, dest);
                    
                    return this.GetFileEntry(store, dest);
                }

                // Reached only when the path is neither a directory nor a file.
                throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Path '{0}' doesn't exist.", path));
            }            
        }

        /// <summary>
        /// Deletes files and directories from current file system.
        /// </summary>
        public void DeleteFoldersAndFiles(int storeType, string[] paths) {
            using (var store = this.OpenStore(storeType)) {                
                foreach (var p in paths) {
                    // Directories are removed recursively without storage notifications. Only
                    // directly deleted files raise Deleted.
                    if (store.DirectoryExists(p)) {
                        this.DeleteFolder(store, p);
                        continue;
                    }

                    // Paths that no longer exist are skipped silently, so duplicates in the array
                    // are harmless.
                    if (store.FileExists(p)) {
                        store.DeleteFile(p);
                        this.OnStorageDeleted(storeType, p);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Only the application store can be opened. Every other id, SiteStore included, throws.
        /// </summary>
        internal IsolatedStorageFile OpenStore(int storeType) {
            if (storeType == StorageService.ApplicationStore)
                return IsolatedStorageFile.GetUserStoreForApplication();

            throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Unknown store type '{0}'.", storeType));
        }

        private VirtualFileSystemInfo GetStorageInfo(int storeType) {
            using (var store = this.OpenStore(storeType)) {
                var name = "Isolated storage";
                // The SiteStore branch is never reached, because OpenStore above throws for any id
                // but ApplicationStore.
                if (storeType == StorageService.ApplicationStore) {
                    name = "Application store";
                }
                else if (storeType == StorageService.SiteStore) {
                    name = "Domain store";
                }

                return new VirtualFileSystemInfo {
                    Identifier = storeType,
                    Name = name,
                    Type = VirtualFileSystemType.Unknown,
                    LogicalType = LogicalFileSystemType.IsolatedStorageFile,
                    IsCompressed = false,
                    IsReadOnly = false,
                    Size = store.Quota,
                    FreeSpace = store.AvailableFreeSpace
                };
            }
        }

        /// <summary>
        /// Only the application store is listed, matching what OpenStore accepts.
        /// </summary>
        private IEnumerable<VirtualFileSystemInfo> GetAvailableStorages() {
            yield return this.GetStorageInfo(StorageService.ApplicationStore);
        }

        private string GetUniquePath(IsolatedStorageFile store, string path) {
            var id = 2;
            var result = path;

            // Suffixes start at 2 and count up until a free name is found, failing once 1000 is
            // passed. For example, "docs\a.txt" becomes "docs\a 2.txt", then "docs\a 3.txt".
            while (store.DirectoryExists(result) || store.FileExists(result)) {
                if (id > 1000)
                    throw new ArgumentException("Unable to generate unique path after 1000 tries.");

                result = String.Format(CultureInfo.InvariantCulture, "{0}\\{1} {2}{3}", Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path), id++, Path.GetExtension(path));
            }

            return result;
        }

        private IEnumerable<string> GetDirectoryPaths(IsolatedStorageFile store, string path, string searchPattern) {
            foreach (var d in store.GetDirectoryNames(Path.Combine(path, searchPattern))) {
                yield return Path.Combine(path, d);
            }
        }

        private IEnumerable<string> GetFilePaths(IsolatedStorageFile store, string path, string searchPattern) {
            foreach (var f in store.GetFileNames(Path.Combine(path, searchPattern))) {
                yield return Path.Combine(path, f);
            }
        }

        /// <summary>
        /// Walks subdirectories depth first, yielding the matching folders of the current directory,
        /// then the entries of each subdirectory, then the matching files of the current directory.
        /// Every subdirectory is entered regardless of searchPattern.
        /// </summary>
        private IEnumerable<T> GetEntries<T>(IsolatedStorageFile store, string path, string searchPattern, Func<string, bool, T> factory) where T : FileSystemEntryInfo {
            foreach (var folder in this.GetDirectoryPaths(store, path, searchPattern)) {
                yield return factory(folder, false);
            }

            foreach (var folder in this.GetDirectoryPaths(store, path, "*")) {
                var sub = this.GetEntries(store, folder, searchPattern, factory);
                foreach (var f in sub) {
                    yield return f;
                }
            }

            foreach (var file in this.GetFilePaths(store, path, searchPattern)) {
                yield return factory(file, true);
            }
        }

        private FileSystemEntry GetFolderEntry(IsolatedStorageFile store, string path) {
            return this.GetEntry(store, path, -1, null);
        }

        private FileSystemEntry GetFileEntry(IsolatedStorageFile store, string path) {
            long size = 0;
            string contentType;

            // The file is opened just to read its length and content type. ReadWrite sharing
            // avoids failing on files the app has open.
            using (var src = store.OpenFile(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                size = src.Length;
                // The stream is handed over lazily and is valid only inside this using block.
                contentType = SearchTextHelper.GetMimeType(path, () => src);
            }

            return this.GetEntry(store, path, size, contentType);
        }

        private FileSystemEntry GetEntry(IsolatedStorageFile store, string path, long size, string contentType) {
            return new FileSystemEntry {
                Path = path,
                IsFile = !(size == -1),
                Size = size,
                ContentType = contentType,
                CreationTime = store.GetCreationTime(path).DateTime,
                LastAccessTime = store.GetLastAccessTime(path).DateTime,
                LastWriteTime = store.GetLastWriteTime(path).DateTime
            };
        }

        private void DeleteFolder(IsolatedStorageFile store, string path) {
            // Contents are removed depth first, because IsolatedStorageFile.DeleteDirectory only
            // deletes empty directories.
            foreach (var d in this.GetDirectoryPaths(store, path, "*")) {
                this.DeleteFolder(store, d);
            }

            foreach (var f in this.GetFilePaths(store, path, "*")) {
                store.DeleteFile(f);
            }

            store.DeleteDirectory(path);
        }
        
        private void OnStorageChanged(int storeType, string path) {
            // Each event is checked for subscribers before raising it. The events are private and
            // are reached only through the Add and Remove methods above.
            if (this.StorageChanged != null)
                this.StorageChanged(this, new IdentifiedEventArgs(storeType, path));
        }

        private void OnStorageCreated(int storeType, string path) {
            if (this.StorageCreated != null)
                this.StorageCreated(this, new IdentifiedEventArgs(storeType, path));
        }

        private void OnStorageDeleted(int storeType, string path) {
            if (this.StorageDeleted != null)
                this.StorageDeleted(this, new IdentifiedEventArgs(storeType, path));
        }
    }

}
