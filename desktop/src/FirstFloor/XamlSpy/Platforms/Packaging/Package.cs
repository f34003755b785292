/*
 * An application package (.xap) on disk: a zip archive whose entries are read on demand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace FirstFloor.XamlSpy.Platforms.Packaging
{
    public class Package
    {
        private readonly string path;

        private Package(string path)
        {
            this.path = path;
        }

        internal string FullPath => path;

        // Opens the archive once, so a missing file or one that is not a zip throws here.
        public static Package Create(string path)
        {
            using (ZipFile.OpenRead(path)) {
                return new Package(Path.GetFullPath(path));
            }
        }

        // True for an existing file that opens as a zip archive; false for null, a missing file or other data.
        public static bool IsZipFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) {
                return false;
            }
            try {
                using (ZipFile.OpenRead(path)) {
                    return true;
                }
            }
            catch (InvalidDataException) {
                return false;
            }
        }

        // Every file entry with its bytes, in archive order.
        internal IEnumerable<KeyValuePair<string, byte[]>> ReadEntries()
        {
            using (var archive = ZipFile.OpenRead(path)) {
                foreach (var entry in archive.Entries.Where(e => !e.FullName.EndsWith("/", StringComparison.Ordinal)).ToList()) {
                    using (var stream = entry.Open())
                    using (var memory = new MemoryStream()) {
                        stream.CopyTo(memory);
                        yield return new KeyValuePair<string, byte[]>(entry.FullName, memory.ToArray());
                    }
                }
            }
        }

        // Entry names are matched case-insensitively, with '\' read as '/'; null when absent.
        internal byte[] ReadEntry(string entryPath)
        {
            var name = entryPath.Replace('\\', '/').TrimStart('/');
            using (var archive = ZipFile.OpenRead(path)) {
                var entry = archive.Entries.FirstOrDefault(e => string.Equals(e.FullName, name, StringComparison.OrdinalIgnoreCase));
                if (entry == null) {
                    return null;
                }
                using (var stream = entry.Open())
                using (var memory = new MemoryStream()) {
                    stream.CopyTo(memory);
                    return memory.ToArray();
                }
            }
        }

        // Writes the entry to a new file in the temp folder, keeping its extension, and returns its path.
        public string ExtractEntryToTempStorage(string entryPath)
        {
            var bytes = ReadEntry(entryPath) ?? throw new FileNotFoundException("The package has no entry " + entryPath + ".", entryPath);
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + Path.GetExtension(entryPath));
            File.WriteAllBytes(file, bytes);
            return file;
        }
    }
}
