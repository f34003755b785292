/*
 * A change in one of the app's stores: the store number and the path that changed.
 */
using System;

internal sealed class StorageEventArgs : EventArgs
{
    public StorageEventArgs(int storeType, string path)
    {
        StoreType = storeType;
        Path = path;
    }

    public int StoreType { get; private set; }

    public string Path { get; private set; }
}
