using System;
using System.IO;

namespace FirstFloor.XamlSpy.IO
{
    public static class IOUtility
    {
        /// <summary>
        /// The tools' folder in the user's application data, or a folder inside it; created when
        /// missing.
        /// </summary>
        public static string GetAppDataFolder(string subFolder)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FirstFloor", "XamlSpy");
            if (!string.IsNullOrEmpty(subFolder)) {
                folder = Path.Combine(folder, subFolder);
            }
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
