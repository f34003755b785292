/*
 * Exports an IFileService that opens no files.
 */
using System;
using System.ComponentModel.Composition;
using FirstFloor.XamlSpy.ApplicationServices;

[Export(typeof(IFileService))]
public sealed partial class FileService : IFileService
{
	/// <summary>
	/// MEF creates the exported part through this parameterless constructor, which sets no state.
	/// </summary>
	public FileService()
	{
	}

	/// <summary>
	/// Throws NotSupportedException for every path and openWith value.
	/// </summary>
	public void OpenFile(string localPath, bool openWith) => throw new NotSupportedException();

	/// <summary>
	/// The method is not async, so the exception is thrown at the call itself rather than returned
	/// as a faulted task.
	/// </summary>
	public System.Threading.Tasks.Task OpenFileAsync(FirstFloor.XamlSpy.IO.IVirtualFileSystem fs, FirstFloor.XamlSpy.FileSystemEntry entry, bool openWith) => throw new NotSupportedException();
}
