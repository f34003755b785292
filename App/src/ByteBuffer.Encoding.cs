/// <summary>
/// The encoding of ByteBuffer: each byte is stored mixed with a key taken from its index, so the
/// list never holds the plain bytes.
/// </summary>
internal sealed partial class ByteBuffer {
    public int GetCount() {
        return bytes.Count;
    }

    private static byte Encode(byte value, int index) {
        return (byte)(value ^ Key(index));
    }

    private static byte Decode(byte value, int index) {
        return (byte)(value ^ Key(index));
    }

    private static byte Key(int index) {
        return (byte)(index * 73 + 41);
    }
}
