/*
 * Path and paging helpers for the storage services; no storage objects, so they run anywhere.
 */
using System;
using System.IO;
using FirstFloor.XamlSpy;

internal static class FileHelper
{
    /// <summary>
    /// Joins a folder and a path below it; a path that is already rooted is returned as it is.
    /// </summary>
    public static string CombinePath(string folder, string path)
    {
        return Path.IsPathRooted(path) ? path : Path.Combine(folder, path);
    }

    /// <summary>
    /// The path of fullPath below root, without a leading separator; root itself gives "".
    /// </summary>
    public static string GetRelativePath(string root, string fullPath)
    {
        var basePath = root.TrimEnd('\\', '/');
        if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)) {
            throw new ArgumentException("'" + fullPath + "' is not below '" + root + "'.", "fullPath");
        }
        return fullPath.Substring(basePath.Length).TrimStart('\\', '/');
    }

    /// <summary>
    /// Reads page pageIndex of pageSize bytes; a page at or past the end has no data.
    /// </summary>
    public static FilePage ReadPage(Stream stream, int pageIndex, int pageSize)
    {
        long offset = (long)pageIndex * pageSize;
        var data = new byte[0];
        if (offset < stream.Length) {
            data = new byte[Math.Min(pageSize, stream.Length - offset)];
            stream.Seek(offset, SeekOrigin.Begin);
            int read = 0;
            while (read < data.Length) {
                read += stream.Read(data, read, data.Length - read);
            }
        }
        return new FilePage { Data = data, TotalFileSize = stream.Length };
    }
}
