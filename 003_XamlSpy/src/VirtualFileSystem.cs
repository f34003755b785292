using Windows.Storage;

/// <summary>
/// The app's local store, which the storage service browses (the phone client opens its isolated
/// store at the same place of the start).
/// </summary>
internal sealed class VirtualFileSystem
{
	/// <summary>
	/// Opens the app's data and its local folder once, before the registration.
	/// </summary>
	public void InitializeVirtualFileSystem()
	{
		var root = ApplicationData.Current.LocalFolder;
	}
}
