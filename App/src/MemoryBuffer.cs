/*
 * Implements an in-memory byte stream over one array, exposed as plain methods. Position, length
 * and capacity are absolute indices into the array, and the public length, offset and capacity
 * getters report them relative to origin. A buffer built from a capacity grows by reallocating.
 * One that wraps a caller's array shares that array and never grows. Reads and writes move a
 * single cursor, and closing only flips flags, so GetBuffer still returns the array afterwards.
 */
using FirstFloor.XamlSpy.IO;
using System;
using System.IO;
using System.Runtime.InteropServices;

internal sealed class MemoryBuffer : IDisposable
{
    /// <summary>
    /// Expandable buffers replace this array when they grow, so an array obtained earlier from
    /// GetBuffer no longer reflects later writes.
    /// </summary>
    private byte[] buffer;

    /// <summary>
    /// Absolute index of the first visible byte. It is nonzero only for slice buffers, which are
    /// never expandable, so growth can always copy from index 0.
    /// </summary>
    private int origin;

    /// <summary>
    /// Absolute cursor. SetPosition or Seek can leave it past length; reads then return nothing and
    /// writes zero-fill the gap.
    /// </summary>
    private int position;

    /// <summary>
    /// Absolute index one past the last valid byte, not a count; GetLength subtracts origin from
    /// it.
    /// </summary>
    private int length;

    private int capacity;

    /// <summary>
    /// Only buffers created from a capacity can grow; for any other buffer, growing fails inside
    /// SetCapacity.
    /// </summary>
    private bool expandable;

    private bool writable;

    private bool isOpen;

    private bool disposed;

    public MemoryBuffer() : this(0)
    {
    }

    /// <summary>
    /// Starts empty with length 0. A capacity of zero is allowed, and the first write then
    /// allocates 256 bytes.
    /// </summary>
    public MemoryBuffer(int capacity)
    {
        if (capacity < 0)
        {
            throw new ArgumentOutOfRangeException();
        }

        this.buffer = new byte[capacity];
        this.capacity = capacity;
        this.expandable = true;
        this.writable = true;
        this.origin = 0;
        this.isOpen = true;
    }

    public MemoryBuffer(byte[] buffer) : this(buffer, true)
    {
    }

    /// <summary>
    /// Wraps the caller's array without copying it, so writes change that array directly. Length
    /// covers the whole array, and expandable keeps its default of false, so writing past the end
    /// throws.
    /// </summary>
    public MemoryBuffer(byte[] buffer, bool writable)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException();
        }

        this.buffer = buffer;
        this.length = (this.capacity = buffer.Length);
        this.writable = writable;
        this.origin = 0;
        this.isOpen = true;
    }

    public MemoryBuffer(byte[] buffer, int index, int count) : this(buffer, index, count, true)
    {
    }

    /// <summary>
    /// Exposes buffer[index..index+count) as the visible range. For example, a 10-byte array with
    /// index 2 and count 5 gives origin 2, length 7 and capacity 7, so GetLength returns 5 and
    /// offset 0 maps to array index 2.
    /// </summary>
    public MemoryBuffer(byte[] buffer, int index, int count, bool writable)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException();
        }

        if (index < 0)
        {
            throw new ArgumentOutOfRangeException();
        }

        if (count < 0)
        {
            throw new ArgumentOutOfRangeException();
        }

        // The subtraction keeps index + count from overflowing before the comparison.
        if (buffer.Length - index < count)
        {
            throw new ArgumentException();
        }

        this.buffer = buffer;
        this.origin = (this.position = index);
        this.length = (this.capacity = index + count);
        this.writable = writable;
        this.expandable = false;
        this.isOpen = true;
    }

    public bool CanRead() => this.isOpen;

    public bool CanSeek() => this.isOpen;

    public bool CanWrite() => this.writable;

    /// <summary>
    /// Disposing only clears the open, writable and expandable flags and keeps the array; later
    /// calls to guarded members throw.
    /// </summary>
    public void Close()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    public void Dispose()
    {
        this.Close();
    }

    private void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                this.isOpen = false;
                this.writable = false;
                this.expandable = false;
            }
            this.disposed = true;
        }
    }

    /// <summary>
    /// Grows the array when value exceeds capacity and reports whether it reallocated. Callers rely
    /// on true meaning the bytes past the old length are already zero. The new size is the largest
    /// of value, 256 and twice the old capacity: capacity 300 needing 301 becomes 600, and capacity
    /// 0 needing 10 becomes 256.
    /// </summary>
    private bool EnsureCapacity(int value)
    {
        // A negative request comes from a caller's sum that overflowed.
        if (value < 0)
        {
            throw new IOException();
        }

        if (value > this.capacity)
        {
            int newCapacity = value;
            if (newCapacity < 256)
            {
                newCapacity = 256;
            }

            // If doubling overflows to a negative number, this comparison fails and the requested
            // size is kept.
            if (newCapacity < this.capacity * 2)
            {
                newCapacity = this.capacity * 2;
            }

            this.SetCapacity(newCapacity);
            return true;
        }
        return false;
    }

    public void Flush()
    {
    }

    internal byte[] GetBuffer()
    {
        return this.buffer;
    }

    /// <summary>
    /// Returns absolute array indices, so end is an exclusive index, not a count.
    /// </summary>
    internal void GetExtent(out int start, out int end)
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        start = this.origin;
        end = this.length;
    }

    internal int GetRawPosition()
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        return this.position;
    }

    /// <summary>
    /// Reads a little-endian 32-bit integer: bytes 01 02 00 00 give 513. The cursor advances before
    /// the bounds check, and on overrun it is left at length and the call throws.
    /// </summary>
    internal int ReadInt32()
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        byte[] data = this.buffer;
        int newPosition = this.position + 4;
        this.position = newPosition;
        int end = newPosition;
        if (end > this.length)
        {
            this.position = this.length;
            throw new Exception();
        }
        return (int)data[end - 4] | (int)data[end - 3] << 8 | (int)data[end - 2] << 16 | (int)data[end - 1] << 24;
    }

    /// <summary>
    /// Advances by count, clamped to the bytes remaining, and returns the distance moved. A
    /// negative count, or a cursor already past length, moves nothing and returns 0.
    /// </summary>
    internal int AdvancePosition(int count)
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        int skipped = this.length - this.position;
        if (skipped > count)
        {
            skipped = count;
        }
        if (skipped < 0)
        {
            skipped = 0;
        }
        this.position += skipped;
        return skipped;
    }

    public int GetCapacity()
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        // This value is relative to origin, while SetCapacity takes an absolute value. They agree
        // because only expandable buffers change capacity, and those always have origin 0.
        return this.capacity - this.origin;
    }

    public void SetCapacity(int value)
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        // Setting the current capacity does nothing, even on a fixed buffer; any other value on a
        // fixed buffer throws.
        if (value != this.capacity)
        {
            if (!this.expandable)
            {
                throw new Exception();
            }
            if (value < this.length)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (value > 0)
            {
                byte[] newBuffer = new byte[value];
                if (this.length > 0)
                {
                    // Copies from index 0 through length, which keeps all data because origin is 0
                    // here; the rest of the new array starts zeroed.
                    Buffer.BlockCopy(this.buffer, 0, newBuffer, 0, this.length);
                }
                this.buffer = newBuffer;
            }
            else
            {
                // A zero capacity drops the array; the next growth allocates a new one.
                this.buffer = null;
            }
            this.capacity = value;
        }
    }

    public long GetLength()
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        return this.length - this.origin;
    }

    public long GetPosition()
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        return this.position - this.origin;
    }

    /// <summary>
    /// Value is relative to origin and may exceed length. It is range-checked as a long before the
    /// narrowing cast.
    /// </summary>
    public void SetPosition(long value)
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        if (value < 0L)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (value > 2147483647L)
        {
            throw new ArgumentOutOfRangeException();
        }
        this.position = this.origin + (int)value;
    }

    /// <summary>
    /// Copies min(count, bytes remaining) into destination and advances the cursor by that amount.
    /// At or past the end it returns 0 rather than throwing.
    /// </summary>
    public int ReadBytes([In, Out] byte[] destination, int offset, int count)
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        if (destination == null)
        {
            throw new ArgumentNullException();
        }
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (destination.Length - offset < count)
        {
            throw new ArgumentException();
        }
        int available = this.length - this.position;
        if (available > count)
        {
            available = count;
        }
        if (available <= 0)
        {
            return 0;
        }
        // Copies of up to 8 bytes use a backward byte loop and longer ones use Buffer.BlockCopy;
        // both give the same result.
        if (available <= 8)
        {
            int index = available;
            while (--index >= 0)
            {
                destination[offset + index] = this.buffer[this.position + index];
            }
        }
        else
        {
            Buffer.BlockCopy(this.buffer, this.position, destination, offset, available);
        }
        this.position += available;
        return available;
    }

    public int ReadByte()
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        if (this.position >= this.length)
        {
            return -1;
        }
        return (int)this.buffer[this.position++];
    }

    /// <summary>
    /// Returns the new absolute array index, unlike GetPosition, which is relative to origin: on a
    /// slice with origin 2, Seek(3, Begin) sets and returns 5. Only moves before origin are
    /// rejected; moves past length are allowed.
    /// </summary>
    public long Seek(long offset, SeekOrigin seekOrigin)
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        if (offset > 2147483647L)
        {
            throw new ArgumentOutOfRangeException();
        }
        switch (seekOrigin)
        {
            case SeekOrigin.Begin:
                if (offset < 0L)
                {
                    throw new IOException();
                }
                this.position = this.origin + (int)offset;
                break;
            case SeekOrigin.Current:
                if (offset + (long)this.position < (long)this.origin)
                {
                    throw new IOException();
                }
                this.position += (int)offset;
                break;
            case SeekOrigin.End:
                if ((long)this.length + offset < (long)this.origin)
                {
                    throw new IOException();
                }
                this.position = this.length + (int)offset;
                break;
            default:
                throw new ArgumentException();
        }
        return (long)this.position;
    }

    /// <summary>
    /// Value is relative to origin. Growing without a reallocation clears the bytes between the old
    /// and new length, because an earlier, longer length or a wrapped array may have left data
    /// there; a reallocated array is already zero. The cursor is pulled back if it would fall past
    /// the new end.
    /// </summary>
    public void SetLength(long value)
    {
        if (!this.writable)
        {
            throw new Exception();
        }
        if (value > 2147483647L)
        {
            throw new ArgumentOutOfRangeException();
        }
        // The second bound keeps origin + value within int range.
        if (value < 0L || value > 2147483647 - (long)this.origin)
        {
            throw new ArgumentOutOfRangeException();
        }
        int newLength = this.origin + (int)value;
        if (!this.EnsureCapacity(newLength) && newLength > this.length)
        {
            Array.Clear(this.buffer, this.length, newLength - this.length);
        }
        this.length = newLength;
        if (this.position > newLength)
        {
            this.position = newLength;
        }
    }

    /// <summary>
    /// Returns a new copy of origin..length, so later writes to the buffer do not change it.
    /// </summary>
    public byte[] ToArray()
    {
        byte[] result = new byte[this.length - this.origin];
        Buffer.BlockCopy(this.buffer, this.origin, result, 0, this.length - this.origin);
        return result;
    }

    public void Write(byte[] source, int offset, int count)
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        if (!this.writable)
        {
            throw new Exception();
        }
        if (source == null)
        {
            throw new ArgumentNullException();
        }
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (source.Length - offset < count)
        {
            throw new ArgumentException();
        }
        // A negative sum means position + count overflowed int.
        int newPosition = this.position + count;
        if (newPosition < 0)
        {
            throw new IOException();
        }
        if (newPosition > this.length)
        {
            // When the cursor is past length, the bytes between the old length and the cursor
            // would keep stale contents. Clearing from the old length to newPosition covers that
            // gap, and the part after the cursor is overwritten next.
            bool clearGap = this.position > this.length;
            // Growth is tried only beyond capacity. On a fixed buffer it throws inside
            // SetCapacity, and after a reallocation the new array is already zero, so no clearing
            // is needed.
            if (newPosition > this.capacity && this.EnsureCapacity(newPosition))
            {
                clearGap = false;
            }
            if (clearGap)
            {
                Array.Clear(this.buffer, this.length, newPosition - this.length);
            }
            // Example: with the cursor at 10 and length 4, writing 3 bytes clears indices 4 to 12
            // and sets length to 13 before the copy.
            this.length = newPosition;
        }
        if (count <= 8)
        {
            int index = count;
            while (--index >= 0)
            {
                this.buffer[this.position + index] = source[offset + index];
            }
        }
        else
        {
            Buffer.BlockCopy(source, offset, this.buffer, this.position, count);
        }
        this.position = newPosition;
    }

    /// <summary>
    /// Stores one byte at the cursor. When the cursor is at or past length, length becomes cursor +
    /// 1, and only the gap from the old length up to the cursor is cleared.
    /// </summary>
    public void WriteByte(byte value)
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        if (!this.writable)
        {
            throw new Exception();
        }
        if (this.position >= this.length)
        {
            int newLength = this.position + 1;
            bool clearGap = this.position > this.length;
            // A newLength equal to capacity still fits; EnsureCapacity then returns false without
            // growing.
            if (newLength >= this.capacity && this.EnsureCapacity(newLength))
            {
                clearGap = false;
            }
            if (clearGap)
            {
                Array.Clear(this.buffer, this.length, this.position - this.length);
            }
            this.length = newLength;
        }
        this.buffer[this.position++] = value;
    }

    /// <summary>
    /// Writes origin..length to stream in one call and leaves the cursor where it is.
    /// </summary>
    public void WriteTo(Stream stream)
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        if (stream == null)
        {
            throw new ArgumentNullException();
        }
        stream.Write(this.buffer, this.origin, this.length - this.origin);
    }
}
