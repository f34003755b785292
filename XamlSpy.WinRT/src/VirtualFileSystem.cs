/// <summary>
/// The app's local store, which the storage service browses (the phone client opens its isolated
/// store at the same place of the start).
/// </summary>
internal sealed class VirtualFileSystem
{
	/// <summary>
	/// Called before the registration; an app's local folder needs no preparing.
	/// </summary>
	public void InitializeVirtualFileSystem()
	{
	}
}
