/*
 * Grows a list of bytes that are stored in transformed form: each byte passes through Encode on
 * write and Decode on read, both given the byte's position. Writing past the end pads the gap with
 * encoded zeros. Dispose clears the list and drops it.
 */
using System.Collections.Generic;
using System;

internal sealed partial class ByteBuffer : System.IDisposable, IByteBuffer {
    List<byte> bytes = new List<byte>();

    public ByteBuffer() {
    }

    public int Length => bytes.Count;

    public void Clear() {
        bytes.Clear();
    }

    public IByteBuffer Create() {
        return new ByteBuffer();
    }

    public void Dispose() {
        Clear();
        bytes = null;
    }

    public void GetByte(int index, out byte value) {
        value = Decode(bytes[index], index);
    }

    /// <summary>
    /// Three cases: overwrite inside the list, append at the end, or pad. For example, with 2
    /// stored bytes and index 4, encoded zeros go to positions 2 and 3, then the value goes to 4.
    /// </summary>
    public void SetByte(int index, ref byte value) {
        int count = bytes.Count;
        while (true) {
            if (count > index) {
                bytes[index] = Encode(value, index);
                return;
            } else if (count == index) {
                bytes.Add(Encode(value, count));
                return;
            } else {
                bytes.Add(Encode(0, count));
                count++;
            }
        }
    }
}
