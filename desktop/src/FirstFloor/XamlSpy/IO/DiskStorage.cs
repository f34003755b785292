using System;
using System.IO;

namespace FirstFloor.XamlSpy.IO
{
    /// <summary>A folder for files the tools make, such as rebuilt packages; created on first write.</summary>
    public sealed class DiskStorage
    {
        private static DiskStorage root;
        private readonly string folder;

        private DiskStorage(string folder)
        {
            this.folder = folder;
        }

        /// <summary>The tools' folder under the temp folder.</summary>
        public static DiskStorage RootStorage
        {
            get { return root ?? (root = new DiskStorage(Path.Combine(Path.GetTempPath(), "FirstFloor.XamlSpy"))); }
        }

        /// <summary>A new storage in a folder of its own inside this one.</summary>
        public DiskStorage CreateSubStorage()
        {
            return new DiskStorage(Path.Combine(folder, Guid.NewGuid().ToString("N")));
        }

        /// <summary>A file name not used before, with the extension given (".package") or none.</summary>
        public string GetNewName(string extension = null)
        {
            return Guid.NewGuid().ToString("N") + extension;
        }

        public string GetFullPath(string name)
        {
            return Path.Combine(folder, name);
        }

        public void WriteAllBytes(string name, byte[] data)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(GetFullPath(name), data);
        }
    }
}
