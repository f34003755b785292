/*
 * Calls StorageService directly, without any network. xUnit creates a new class instance for each
 * test, so every test works under its own GUID-named root folder and deletes it at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.Services;
using Xunit;

public class StorageServiceTests {
    private readonly StorageService storage = new StorageService();
    private readonly string root = "st-" + Guid.NewGuid().ToString("N");

    [Fact]
    public void WritesPagesAndReadsThemBack() {
        string file = Path.Combine(root, "notes.txt");
        storage.WriteFilePage(0, file, Encoding.ASCII.GetBytes("abcd"), PathCollisionOption.FailIfExists);
        Assert.Throws<IOException>(() => storage.WriteFilePage(0, file, new byte[1], PathCollisionOption.FailIfExists));
        // OpenIfExists appends, so the file becomes "abcdefg" with 7 bytes. FailIfExists above
        // created the file first and then threw IOException on the second write.
        storage.WriteFilePage(0, file, Encoding.ASCII.GetBytes("efg"), PathCollisionOption.OpenIfExists);

        // Reads page index 1 with a page size of 3, which covers bytes 3 to 5 and gives "def".
        // Page 5 would start at byte 15, past the end, so it comes back empty.
        var page = storage.ReadFilePage(0, file, 1, 3);
        Assert.Equal("def", Encoding.ASCII.GetString(page.Data));
        Assert.Equal(7, page.TotalFileSize);
        Assert.Empty(storage.ReadFilePage(0, file, 5, 3).Data);
        Assert.Equal("text/plain", storage.GetFolderOrFile(0, file).ContentType);
        Assert.Throws<FileNotFoundException>(() => storage.GetFolderOrFile(0, Path.Combine(root, "none")));
        // The site store is refused with ArgumentException, while the same path is readable in
        // store 0.
        Assert.Throws<ArgumentException>(() => storage.GetFolderOrFile(StorageService.SiteStore, file));
        storage.DeleteFoldersAndFiles(0, new[] { root });
    }

    [Fact]
    public void BrowsesSearchesRenamesAndDeletes() {
        storage.CreateFolder(0, Path.Combine(root, "sub"), PathCollisionOption.FailIfExists);
        storage.WriteFilePage(0, Path.Combine(root, "sub", "deep.xml"), new byte[] { 0, 1 }, PathCollisionOption.ReplaceExisting);
        storage.WriteFilePage(0, Path.Combine(root, "top.txt"), new byte[] { 65 }, PathCollisionOption.ReplaceExisting);

        var listing = storage.GetFoldersAndFiles(0, root);
        // The listing holds only the immediate children, folder "sub" before file "top.txt". The
        // recursive listing adds deep.xml inside it.
        Assert.Equal(new[] { false, true }, listing.Select(e => e.IsFile));
        Assert.Equal(new[] { false, true, true }, storage.GetAllFoldersAndFiles(0, root).Select(e => e.IsFile));
        // The search covers the whole store, so results are filtered to this test's root. The .xml
        // extension gives the content type text/xml.
        Assert.Equal("text/xml", storage.Search(0, new SearchQuery { SearchTerm = "deep", MaxResults = 10 }).Single(e => e.Path.StartsWith(root)).ContentType);
        Assert.Single(storage.GetStorageFileSystems());

        // A new name containing a separator is refused; a plain name renames within the same
        // folder.
        Assert.Throws<ArgumentException>(() => storage.RenameFolderOrFile(0, Path.Combine(root, "top.txt"), "a/b", PathCollisionOption.FailIfExists));
        var renamed = storage.RenameFolderOrFile(0, Path.Combine(root, "top.txt"), "moved.txt", PathCollisionOption.FailIfExists);
        Assert.Equal(Path.Combine(root, "moved.txt"), renamed.Path);

        // Listing the same root twice is accepted, and afterwards the root is gone.
        storage.DeleteFoldersAndFiles(0, new[] { root, root });
        Assert.Throws<FileNotFoundException>(() => storage.GetFolderOrFile(0, root));
    }
}
