using System;
using System.Security;

/// <summary>
/// A byte buffer kept in a SecureString, one byte a character, so its content is encrypted in
/// memory. Probe tests it before use and falls back to ByteBuffer when it fails.
/// </summary>
internal sealed class SecureCharBuffer : IByteBuffer {
    private SecureString text = new SecureString();
    private int count;

    public void SetByte(int index, ref byte value) {
        while (count < index) {
            text.AppendChar('\0');
            count++;
        }
        if (index < count) {
            text.SetAt(index, (char)value);
        } else {
            text.AppendChar((char)value);
            count++;
        }
    }

    public void GetByte(int index, out byte value) {
        if (index < 0 || index >= count) {
            throw new ArgumentOutOfRangeException("index");
        }
        var pointer = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(text);
        try {
            value = (byte)System.Runtime.InteropServices.Marshal.ReadInt16(pointer, index * 2);
        }
        finally {
            System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(pointer);
        }
    }

    public int GetCount() {
        return count;
    }

    public void Clear() {
        text.Clear();
        count = 0;
    }

    public void Dispose() {
        text.Dispose();
    }
}
