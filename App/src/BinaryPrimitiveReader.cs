/*
 * Reads little-endian primitives, decimals, length-prefixed strings and character runs from a
 * MemoryBuffer, turning bytes into characters with the chosen encoding's Decoder (UTF-8 by
 * default). Fixed-size values go through FillBuffer, which loops until the scratch buffer holds
 * exactly the requested byte count or throws at end of data. Strings and char arrays decode in
 * chunks of at most 128 bytes into buffers created on first use. When the source's runtime type is
 * exactly MemoryBuffer, ReadInt32 and ReadCharsCore read from the source directly instead of the
 * scratch buffer. After Close or Dispose the source is null, and reads then throw.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

internal sealed class BinaryPrimitiveReader : IDisposable
{
    /// <summary>
    /// Set once by the constructor and cleared on dispose. The read methods treat a null here as a
    /// closed reader.
    /// </summary>
    private MemoryBuffer source;

    /// <summary>
    /// Scratch space for fixed-size reads. It is at least 16 bytes so that ReadDecimal's 16-byte
    /// FillBuffer fits whatever the encoding.
    /// </summary>
    private byte[] buffer;

    /// <summary>
    /// Keeps state between GetChars calls, so a multi-byte character split across two 128-byte
    /// chunks is still decoded once both parts arrive.
    /// </summary>
    private Decoder decoder;

    /// <summary>
    /// 128-byte staging array shared by ReadString, ReadCharsCore and ReadOneChar, created on first
    /// use.
    /// </summary>
    private byte[] charBytes;

    /// <summary>
    /// One-slot output for ReadOneChar.
    /// </summary>
    private char[] singleChar;

    /// <summary>
    /// Decode target for ReadString. It is sized to maxCharsSize so that one 128-byte chunk always
    /// fits.
    /// </summary>
    private char[] charBuffer;

    /// <summary>
    /// Largest number of chars the encoding can produce from 128 bytes.
    /// </summary>
    private int maxCharsSize;

    /// <summary>
    /// True only for UnicodeEncoding. In that case ReadCharsCore doubles its byte request and
    /// ReadOneChar reads two bytes per attempt.
    /// </summary>
    private bool twoBytesPerChar;

    /// <summary>
    /// True only when the source's runtime type is exactly MemoryBuffer; subclasses take the
    /// generic paths.
    /// </summary>
    private bool isMemoryBuffer;
    public BinaryPrimitiveReader(MemoryBuffer input)
        : this(input, new UTF8Encoding())
    {
    }

    /// <summary>
    /// Validates the arguments, then sizes the decode buffers from what the encoding reports.
    /// </summary>
    public BinaryPrimitiveReader(MemoryBuffer input, Encoding encoding)
    {
        if (input == null)
        {
            throw new ArgumentNullException(ResourceStringReader.DecodeString(1753703744));
        }
        if (encoding == null)
        {
            throw new ArgumentNullException(ResourceStringReader.DecodeString(1753703796));
        }
        if (!input.CanRead())
        {
            throw new ArgumentException(ResourceStringReader.DecodeString(1753703803));
        }
        this.source = input;
        this.decoder = encoding.GetDecoder();
        this.maxCharsSize = encoding.GetMaxCharCount(128);
        int maxByteCount = encoding.GetMaxByteCount(1);
        // The floor of 16 makes room for ReadDecimal. For UTF-8, the maximum byte count of a
        // single char is below 16.
        if (maxByteCount < 16)
        {
            maxByteCount = 16;
        }
        this.buffer = new byte[maxByteCount];
        this.charBuffer = null;
        this.charBytes = null;
        this.twoBytesPerChar = encoding is UnicodeEncoding;
        this.isMemoryBuffer = this.source.GetType() == typeof(MemoryBuffer);
    }

    public MemoryBuffer GetSource()
    {
        return this.source;
    }

    public void Close()
    {
        this.Dispose(true);
    }

    /// <summary>
    /// Closes the source only when disposing, but clears every reference either way. Close and
    /// IDisposable.Dispose both pass true.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The field is nulled before Close is called, so the reader already counts as closed
            // even if Close throws.
            MemoryBuffer current = this.source;
            this.source = null;
            if (current != null)
            {
                current.Close();
            }
        }
        this.source = null;
        this.buffer = null;
        this.decoder = null;
        this.charBytes = null;
        this.singleChar = null;
        this.charBuffer = null;
    }

    void IDisposable.Dispose()
    {
        this.Dispose(true);
    }

    /// <summary>
    /// On a source that cannot seek, returns -1 without reading. Otherwise it decodes one char and
    /// restores the position, so -1 can also mean end of data.
    /// </summary>
    public int PeekChar()
    {
        if (this.source == null)
        {
            throw new Exception(ResourceStringReader.DecodeString(1753703684));
        }
        if (!this.source.CanSeek())
        {
            return -1;
        }
        long position = this.source.GetPosition();
        int charCode = this.ReadCharCode();
        this.source.SetPosition(position);
        return charCode;
    }

    public int ReadCharCode()
    {
        if (this.source == null)
        {
            throw new Exception(ResourceStringReader.DecodeString(1753703684));
        }
        return this.ReadOneChar();
    }

    /// <summary>
    /// Any non-zero byte reads as true.
    /// </summary>
    public bool ReadBoolean()
    {
        this.FillBuffer(1);
        return this.buffer[0] != 0;
    }

    /// <summary>
    /// Reads straight from the source rather than through the scratch buffer. End of data (-1)
    /// throws instead of returning a value.
    /// </summary>
    public byte ReadByte()
    {
        if (this.source == null)
        {
            throw new Exception(ResourceStringReader.DecodeString(1753703684));
        }
        int value = this.source.ReadByte();
        if (value == -1)
        {
            throw new Exception(ResourceStringReader.DecodeString(1753703734));
        }
        return (byte)value;
    }

    public sbyte ReadSByte()
    {
        this.FillBuffer(1);
        return (sbyte)this.buffer[0];
    }

    /// <summary>
    /// Same as ReadCharCode, except that end of data throws instead of yielding -1.
    /// </summary>
    public char ReadChar()
    {
        int value = this.ReadCharCode();
        if (value == -1)
        {
            throw new Exception(ResourceStringReader.DecodeString(1753703734));
        }
        return (char)value;
    }

    public short ReadInt16()
    {
        this.FillBuffer(2);
        // Little-endian: bytes 0x34 then 0x12 give 0x1234. The cast keeps the low 16 bits, so
        // 0xFF, 0xFF gives -1.
        return (short)(this.buffer[0] | this.buffer[1] << 8);
    }

    public ushort ReadUInt16()
    {
        this.FillBuffer(2);
        return (ushort)(this.buffer[0] | this.buffer[1] << 8);
    }

    public int ReadInt32()
    {
        if (this.isMemoryBuffer)
        {
            // Sources that are exactly MemoryBuffer read the int themselves and skip FillBuffer.
            return this.source.ReadInt32();
        }
        this.FillBuffer(4);
        // Little-endian assembly; byte 3, shifted by 24, supplies the sign bit.
        return this.buffer[0] | this.buffer[1] << 8 | this.buffer[2] << 16 | this.buffer[3] << 24;
    }

    public uint ReadUInt32()
    {
        this.FillBuffer(4);
        return (uint)(this.buffer[0] | (this.buffer[1] << 8) | (this.buffer[2] << 16) | (this.buffer[3] << 24));
    }

    public long ReadInt64()
    {
        this.FillBuffer(8);
        // Each half is cast to uint before combining. A signed int low half would sign-extend into
        // the upper 32 bits when widened.
        uint low = (uint)(this.buffer[0] | (this.buffer[1] << 8) | (this.buffer[2] << 16) | (this.buffer[3] << 24));
        uint high = (uint)(this.buffer[4] | (this.buffer[5] << 8) | (this.buffer[6] << 16) | (this.buffer[7] << 24));
        return ((long)high << 32) | low;
    }

    public ulong ReadUInt64()
    {
        this.FillBuffer(8);
        uint low = (uint)(this.buffer[0] | (this.buffer[1] << 8) | (this.buffer[2] << 16) | (this.buffer[3] << 24));
        uint high = (uint)(this.buffer[4] | (this.buffer[5] << 8) | (this.buffer[6] << 16) | (this.buffer[7] << 24));
        return ((ulong)high << 32) | low;
    }

    public float ReadSingle()
    {
        this.FillBuffer(4);
        uint value = (uint)(this.buffer[0] | (this.buffer[1] << 8) | (this.buffer[2] << 16) | (this.buffer[3] << 24));
        // FloatBits overlays the bits on a float, so the value is reinterpreted rather than
        // numerically converted.
        return new FloatBits
        {
            Bits = value
        }.Value;
    }

    public double ReadDouble()
    {
        this.FillBuffer(8);
        uint low = (uint)(this.buffer[0] | (this.buffer[1] << 8) | (this.buffer[2] << 16) | (this.buffer[3] << 24));
        uint high = (uint)(this.buffer[4] | (this.buffer[5] << 8) | (this.buffer[6] << 16) | (this.buffer[7] << 24));
        ulong value = ((ulong)high << 32) | low;
        // Reinterprets the 64 bits as an IEEE double.
        return BitConverter.Int64BitsToDouble((long)value);
    }

    /// <summary>
    /// Uses the decimal bits layout: the top bit of flags is the sign and bits 16 to 23 are the
    /// scale. Example: flags 0x80020000 with lo 12345 gives -123.45.
    /// </summary>
    private static decimal DecimalFromParts(int lo, int mid, int hi, int flags)
    {
        bool isNegative = (flags & -2147483648) != 0;
        byte scale = (byte)(flags >> 16);
        return new decimal(lo, mid, hi, isNegative, scale);
    }

    /// <summary>
    /// Reads four little-endian ints from the first 16 bytes; the array must hold at least that
    /// many.
    /// </summary>
    internal static decimal DecimalFromBytes(byte[] bytes)
    {
        int lo = bytes[0] | bytes[1] << 8 | bytes[2] << 16 | bytes[3] << 24;
        int mid = bytes[4] | bytes[5] << 8 | bytes[6] << 16 | bytes[7] << 24;
        int hi = bytes[8] | bytes[9] << 8 | bytes[10] << 16 | bytes[11] << 24;
        int flags = bytes[12] | bytes[13] << 8 | bytes[14] << 16 | bytes[15] << 24;
        return DecimalFromParts(lo, mid, hi, flags);
    }

    public decimal ReadDecimal()
    {
        this.FillBuffer(16);
        return DecimalFromBytes(this.buffer);
    }

    /// <summary>
    /// The prefix is the string's length in bytes, stored as a 7-bit encoded int, not its char
    /// count. An empty string costs a single zero byte.
    /// </summary>
    public string ReadString()
    {
        int length;
        int position = 0;
        if (this.source == null)
        {
            throw new Exception(ResourceStringReader.DecodeString(1753703684));
        }
        length = this.Read7BitEncodedInt();
        if (length < 0)
        {
            throw new IOException(string.Format(CultureInfo.CurrentCulture, ResourceStringReader.DecodeString(1753703718), new object[0]), length);
        }
        if (length == 0)
        {
            return string.Empty;
        }
        if (this.charBytes == null)
        {
            this.charBytes = new byte[128];
        }
        if (this.charBuffer == null)
        {
            this.charBuffer = new char[this.maxCharsSize];
        }
        StringBuilder builder = null;
        do
        {
            int readLength;
            int charsRead;
            // Reads chunks of at most 128 bytes. Example: a 300-byte string reads 128, then 128,
            // then 44.
            int chunkLength = length - position > 128 ? 128 : (length - position);
            readLength = this.source.ReadBytes(this.charBytes, 0, chunkLength);
            if (readLength == 0)
            {
                throw new Exception(ResourceStringReader.DecodeString(1753703734));
            }
            charsRead = this.decoder.GetChars(this.charBytes, 0, readLength, this.charBuffer, 0);
            // Fast path: when the whole string arrives in the first chunk, it is built straight
            // from charBuffer without a StringBuilder.
            if (position == 0 && readLength == length)
            {
                return new string(this.charBuffer, 0, charsRead);
            }
            if (builder == null)
            {
                // The byte length is used as capacity; it is never below the char count for UTF-8
                // or UTF-16.
                builder = new StringBuilder(length);
            }
            builder.Append(this.charBuffer, 0, charsRead);
            // Advances by bytes read rather than chars decoded, because length counts bytes.
            position += readLength;
        }
        while (position < length);
        return builder.ToString();
    }

    /// <summary>
    /// Validates the target range, then lets ReadCharsCore fill it. The result is below count when
    /// data ends early.
    /// </summary>
    public int ReadChars(char[] chars, int index, int count)
    {
        if (chars == null)
        {
            throw new ArgumentNullException(ResourceStringReader.DecodeString(1753703879), ResourceStringReader.DecodeString(1753703882));
        }
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException(ResourceStringReader.DecodeString(1753703916), ResourceStringReader.DecodeString(1753703831));
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(ResourceStringReader.DecodeString(1753703870), ResourceStringReader.DecodeString(1753703831));
        }
        if ((chars.Length - index) < count)
        {
            throw new ArgumentException(ResourceStringReader.DecodeString(1753703841));
        }
        if (this.source == null)
        {
            throw new Exception(ResourceStringReader.DecodeString(1753703684));
        }
        return this.ReadCharsCore(chars, index, count);
    }

    private int ReadCharsCore(char[] chars, int index, int count)
    {
        int charsRead = 0;
        int byteCount = 0;
        int remaining = count;
        if (this.charBytes == null)
        {
            this.charBytes = new byte[128];
        }
        while (remaining > 0)
        {
            // The count is in chars. For UTF-16, 10 chars request 20 bytes. Other encodings
            // request one byte per remaining char, and multi-byte characters simply decode to
            // fewer chars so the loop asks again. Each round is capped at 128 bytes.
            byteCount = remaining;
            if (this.twoBytesPerChar)
            {
                byteCount = byteCount << 1;
            }
            if (byteCount > 128)
            {
                byteCount = 128;
            }
            if (this.isMemoryBuffer)
            {
                MemoryBuffer memoryBuffer = this.source;
                // The decoder reads the memory buffer's own array from the old raw position.
                // AdvancePosition's result becomes the byte count, and it is zero at end of data.
                int start = memoryBuffer.GetRawPosition();
                byteCount = memoryBuffer.AdvancePosition(byteCount);
                if (byteCount == 0)
                {
                    // Returns the number of chars filled so far, for example 6 of a requested 10.
                    return (count - remaining);
                }
                charsRead = this.decoder.GetChars(memoryBuffer.GetBuffer(), start, byteCount, chars, index);
            }
            else
            {
                byteCount = this.source.ReadBytes(this.charBytes, 0, byteCount);
                if (byteCount == 0)
                {
                    return count - remaining;
                }
                charsRead = this.decoder.GetChars(this.charBytes, 0, byteCount, chars, index);
            }
            // Moves forward by decoded chars, so the next round writes after them.
            remaining -= charsRead;
            index += charsRead;
        }
        return count;
    }

    /// <summary>
    /// Feeds the decoder one byte at a time (two for UTF-16) until it emits a char. A three-byte
    /// UTF-8 character therefore takes three passes, and the first two yield zero chars.
    /// </summary>
    private int ReadOneChar()
    {
        int count = 0;
        int byteCount = 0;
        long position;
        position = position = 0L;
        if (this.source.CanSeek())
        {
            // Remembers the start position so that a decode failure can rewind the source.
            position = this.source.GetPosition();
        }
        if (this.charBytes == null)
        {
            this.charBytes = new byte[128];
        }
        if (this.singleChar == null)
        {
            this.singleChar = new char[1];
        }
        while (count == 0)
        {
            byteCount = this.twoBytesPerChar ? 2 : 1;
            int value = this.source.ReadByte();
            this.charBytes[0] = (byte)value;
            // ReadByte returns -1 at end of data. The cast above stored 0xFF, but byteCount 0
            // makes the method return -1 before that byte is used.
            if (value == -1)
            {
                byteCount = 0;
            }
            if (byteCount == 2)
            {
                value = this.source.ReadByte();
                this.charBytes[1] = (byte)value;
                if (value == -1)
                {
                    // Only the first byte of a UTF-16 pair was available; it is still passed to
                    // the decoder on its own.
                    byteCount = 1;
                }
            }
            if (byteCount == 0)
            {
                return -1;
            }
            try
            {
                count = this.decoder.GetChars(this.charBytes, 0, byteCount, this.singleChar, 0);
            }
            catch
            {
                if (this.source.CanSeek())
                {
                    // Seeks back by the bytes this call consumed before rethrowing, leaving the
                    // source where the char began.
                    this.source.Seek(position - this.source.GetPosition(), SeekOrigin.Current);
                }
                throw;
            }
        }
        if (count == 0)
        {
            return -1;
        }
        return this.singleChar[0];
    }

    /// <summary>
    /// Returns a shorter array when data ends early. BlockCopy counts bytes, so the chars read are
    /// copied as 2 * read bytes.
    /// </summary>
    public char[] ReadCharArray(int count)
    {
        if (this.source == null)
        {
            throw new Exception(ResourceStringReader.DecodeString(1753703684));
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(ResourceStringReader.DecodeString(1753703494), ResourceStringReader.DecodeString(1753703831));
        }
        char[] array = new char[count];
        int read = this.ReadCharsCore(array, 0, count);
        if (read != count)
        {
            char[] dst = new char[read];
            Buffer.BlockCopy(array, 0, dst, 0, 2 * read);
            array = dst;
        }
        return array;
    }

    /// <summary>
    /// Makes a single call to the source, so it can return fewer bytes than count.
    /// </summary>
    public int ReadBytesInto(byte[] array, int offset, int count)
    {
        if (array == null)
        {
            throw new ArgumentNullException(ResourceStringReader.DecodeString(1753703497), ResourceStringReader.DecodeString(1753703882));
        }
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException(ResourceStringReader.DecodeString(1753703548), ResourceStringReader.DecodeString(1753703831));
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(ResourceStringReader.DecodeString(1753703527), ResourceStringReader.DecodeString(1753703831));
        }
        if ((array.Length - offset) < count)
        {
            throw new ArgumentException(ResourceStringReader.DecodeString(1753703841));
        }
        if (this.source == null)
        {
            throw new Exception(ResourceStringReader.DecodeString(1753703684));
        }
        return this.source.ReadBytes(array, offset, count);
    }

    /// <summary>
    /// Loops until count bytes arrive or a read returns 0, then trims the result, so a short array
    /// signals end of data.
    /// </summary>
    public byte[] ReadBytes(int count)
    {
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(ResourceStringReader.DecodeString(1753703530), ResourceStringReader.DecodeString(1753703831));
        }
        if (this.source == null)
        {
            throw new Exception(ResourceStringReader.DecodeString(1753703684));
        }
        byte[] result = new byte[count];
        int offset = 0;
        do
        {
            // Here count holds the bytes still missing, and offset holds the bytes already in
            // place.
            int read = this.source.ReadBytes(result, offset, count);
            if (read == 0)
            {
                break;
            }
            offset += read;
            count -= read;
        }
        while (count > 0);
        if (offset != result.Length)
        {
            byte[] dst = new byte[offset];
            Buffer.BlockCopy(result, 0, dst, 0, offset);
            result = dst;
        }
        return result;
    }

    /// <summary>
    /// Unlike ReadBytes, a short read is an error here: the method loops until exactly byteCount
    /// bytes sit at the start of buffer, and throws if the source runs dry.
    /// </summary>
    private void FillBuffer(int byteCount)
    {
        int index = 0;
        int read = 0;

        if (this.source == null)
        {
            throw new Exception(ResourceStringReader.DecodeString(1753703684));
        }
        // A single byte uses ReadByte instead of the array call.
        if (byteCount == 1)
        {
            read = this.source.ReadByte();
            if (read == -1)
            {
                throw new Exception(ResourceStringReader.DecodeString(1753703734));
            }
            this.buffer[0] = (byte)read;
            return;
        }

        do
        {
            read = this.source.ReadBytes(this.buffer, index, byteCount - index);
            if (read == 0)
            {
                throw new Exception(ResourceStringReader.DecodeString(1753703734));
            }
            index += read;
        }
        while (index < byteCount);

    }

    /// <summary>
    /// The low 7 bits of each byte hold data, least significant group first, and the high bit marks
    /// continuation. Example: 0xAC 0x02 gives 0x2C + (2 &lt;&lt; 7) = 300.
    /// </summary>
    internal int Read7BitEncodedInt()
    {
        int result = 0;
        int shift = 0;
        byte b;
        do
        {
            // Five bytes carry up to 35 bits, which is enough for 32. A sixth byte, arriving with
            // shift 35, is rejected as malformed.
            if (shift == 35)
            {
                throw new FormatException(ResourceStringReader.DecodeString(1753703453));
            }
            b = this.ReadByte();
            result |= ((b & 127) << shift);
            shift += 7;
        }
        while ((b & 128) != 0);
        return result;
    }

    /// <summary>
    /// Both fields start at offset 0, so writing Bits and then reading Value reinterprets the same
    /// four bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    private struct FloatBits
    {
        [FieldOffset(0)]
        public float Value;
        [FieldOffset(0)]
        public uint Bits;
    }
}
