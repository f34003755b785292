/*
 * Text helpers for file browsing and search: search patterns from search terms, paths relative to
 * a root, and content types from file names or content.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal static class SearchTextHelper {
    private static readonly Dictionary<string, string> mimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
        { ".txt", "text/plain" }, { ".xml", "text/xml" }, { ".xaml", "application/xaml+xml" }, { ".htm", "text/html" },
        { ".html", "text/html" }, { ".css", "text/css" }, { ".js", "application/javascript" }, { ".json", "application/json" },
        { ".png", "image/png" }, { ".jpg", "image/jpeg" }, { ".jpeg", "image/jpeg" }, { ".gif", "image/gif" },
        { ".bmp", "image/bmp" }, { ".ico", "image/x-icon" }, { ".wav", "audio/wav" }, { ".mp3", "audio/mpeg" },
        { ".mp4", "video/mp4" }, { ".wmv", "video/x-ms-wmv" }, { ".dll", "application/x-msdownload" }, { ".xap", "application/x-silverlight-app" },
    };

    /// <summary>
    /// The storage search pattern for a term: a term with wildcards is used as it is, any other
    /// matches names that contain it; an empty term matches everything.
    /// </summary>
    public static string GetWildcardPattern(string term) {
        if (string.IsNullOrWhiteSpace(term)) {
            return "*";
        }
        term = term.Trim();
        return term.IndexOfAny(new[] { '*', '?' }) >= 0 ? term : "*" + term + "*";
    }

    /// <summary>
    /// The term for a package search, whose leading and trailing asterisks choose the match.
    /// </summary>
    public static string GetStorageSearchTerm(string term) {
        return term == null ? string.Empty : term.Trim();
    }

    /// <summary>
    /// fullPath relative to rootPath, without a leading separator; a path outside the root is
    /// returned as it is.
    /// </summary>
    public static string GetRelativePath(string rootPath, string fullPath) {
        if (fullPath.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase)) {
            return fullPath.Substring(rootPath.Length).TrimStart('\\', '/');
        }
        return fullPath;
    }

    /// <summary>
    /// The content type by the file's extension; for an unknown extension the content decides
    /// between plain text and binary data (a zero byte in its first 512 bytes).
    /// </summary>
    public static string GetMimeType(string path, Func<Stream> openStream) {
        string type;
        if (mimeTypes.TryGetValue(Path.GetExtension(path) ?? string.Empty, out type)) {
            return type;
        }
        Stream stream = openStream();
        var head = new byte[512];
        int read = stream.Read(head, 0, head.Length);
        return Array.IndexOf(head, (byte)0, 0, read) >= 0 ? "application/octet-stream" : "text/plain";
    }
}
