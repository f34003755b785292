/*
 * What ObjectSerializer.ReadChunks has read of the message in progress: the bytes of its 4-byte
 * length, then the length, then the body read so far.
 */
using System.Collections.Generic;
using System.IO;

internal sealed class ChunkState
{
    public readonly List<byte> ReceivedPackageLengthInfo = new List<byte>(4);

    public uint? BytesReceiver;

    public MemoryStream ReceivedPackageStream = new MemoryStream();

    public void Reset()
    {
        BytesReceiver = null;
        ReceivedPackageLengthInfo.Clear();
        ReceivedPackageStream = new MemoryStream();
    }
}
