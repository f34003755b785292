/*
 * Decodes ASCII base-85 text into bytes. Every five digit characters from '!' to 'u' form one
 * 32-bit group that becomes four bytes, most significant first. A final partial group is padded
 * and then shortened. Decode walks the string once, adds each digit into the group sum, and passes
 * each finished group to WriteBlock, which writes it into a memory stream.
 */
using System;
using System.IO;

/// <summary>
/// Converts ASCII base-85 encoded data to an array of 8-bit unsigned integers.
/// </summary>
internal static class Ascii85Decoder
{
    /// <summary>
    /// Place values of a group's five digits, from 85 to the fourth power down to 1.
    /// </summary>
    private static readonly uint[] Powers = new uint[] { 52200625, 614125, 7225, 85, 1 };

    /// <summary>
    /// Converts an ASCII base-85 encoded string to a sequence of bytes.
    /// </summary>
    /// <param name="s">Base-85 encoded string.</param>
    /// <returns>Bytes.</returns>
    public static byte[] Decode(string s)
    {
        if (s == null)
        {
            throw new Exception();
        }

        var result = new MemoryStream(s.Length*4/5);

        try
        {
            int i = 0;
            uint sum = 0;

            foreach (char c in s)
            {
                // 'z' stands for four zero bytes and is accepted only between groups; sum is 0
                // here because it is reset after each group.
                if (c == 'z' && i == 0)
                {
                    WriteBlock(result, sum, 0);
                }
                else if (c >= '!' && c <= 'u')
                {
                    // checked makes a group whose value exceeds the uint range throw
                    // OverflowException.
                    sum = checked(sum + (uint)(Powers[i]*(c - '!')));
                    i++;

                    if (i == 5)
                    {
                        WriteBlock(result, sum, 0);
                        i = 0;
                        sum = 0;
                    }
                }
                else
                    throw new Exception();
            }

            // A single leftover digit can't encode even one byte.
            if (i == 1)
                throw new Exception();

            if (i > 1)
            {
                // Missing digits are filled with the top digit 84, and WriteBlock then drops as
                // many low bytes as digits were added. For example, three leftover digits (i = 3)
                // get two digits added and write 2 bytes.
                for (var j = i; j < 5; j++)
                {
                    sum = checked(sum + 84*Powers[j]);
                }

                WriteBlock(result, sum, 5 - i);
            }

            return result.ToArray();
        }
        finally
        {
            result.Dispose();
        }
    }

    private static void WriteBlock(Stream stream, uint sum, int pad)
    {
        // pad is the number of bytes dropped from the end of the group.
        stream.WriteByte((byte) (sum >> 24));

        if (pad == 3)
            return;

        stream.WriteByte((byte) ((sum >> 16) & 0xFF));

        if (pad == 2)
            return;

        stream.WriteByte((byte) ((sum >> 8) & 0xFF));

        if (pad == 1)
            return;

        stream.WriteByte((byte) (sum & 0xFF));
    }
}
