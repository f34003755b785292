using System;
using System.Threading;

/// <summary>
/// Creates the byte buffer used by the program.
/// </summary>
internal static class Probe
{
    /// <summary>
    /// Creates a buffer, falling back to a plain <see cref="ByteBuffer" /> when the secure one fails its self test.
    /// </summary>
    /// <returns>The buffer.</returns>
    public static IByteBuffer Create()
    {
        return TryCreate() ?? new ByteBuffer();
    }

    /// <summary>
    /// Tries to create and test a <see cref="SecureCharBuffer" />.
    /// </summary>
    /// <returns>The buffer, or <see langword="null" />.</returns>
    /// <exception cref="ThreadAbortException">Rethrown if the buffer throws it.</exception>
    /// <exception cref="ThreadInterruptedException">Rethrown if the buffer throws it.</exception>
    private static IByteBuffer TryCreate()
    {
        try
        {
            var buffer = new SecureCharBuffer();
            if (!TestBuffer(buffer))
            {
                buffer.Dispose();
                return null;
            }
            return buffer;
        }
        catch (Exception e) when (!IsThreadAbort(e))
        {
            return null;
        }
    }

    /// <summary>
    /// Checks if the exception aborts or interrupts the thread.
    /// </summary>
    /// <param name="e">The exception, not <see langword="null" />.</param>
    /// <returns><see langword="true" /> for a thread abort or interrupt, <see langword="false" /> otherwise.</returns>
    private static bool IsThreadAbort(Exception e)
    {
        return e is ThreadAbortException || e is ThreadInterruptedException;
    }

    /// <summary>
    /// Tests that a buffer stores, returns and clears bytes.
    /// </summary>
    /// <param name="subject">The buffer, not <see langword="null" />.</param>
    /// <returns><see langword="true" /> if the test passed, <see langword="false" /> otherwise.</returns>
    private static bool TestBuffer(IByteBuffer subject)
    {
        var expecters = new byte[] {0, 130, 255};

        // Write the bytes
        for (int i = 0; i < expecters.Length; i++)
        {
            byte b = expecters[i];
            subject.SetByte(i, ref b);
        }

        // Read them back
        var count = subject.GetCount();

        if (count != expecters.Length)
            return false;

        for (int i = 0; i < count; i++)
        {
            byte b;
            subject.GetByte(i, out b);

            if (b != expecters[i])
                return false;
        }

        // Clear them
        subject.Clear();
        var remaining = subject.GetCount();

        if (remaining != 0)
            return false;

        // All tests passed.
        return true;
    }
}
