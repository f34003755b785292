/*
 * Reads the runtime header version and flags of a PE image from a stream. Read follows the DOS
 * header to the PE header, finds the runtime header's data directory entry, maps its RVA to a file
 * offset through the section table with GetOffset, and reads the header there; failed checks
 * return null.
 */
using System;
using System.IO;

internal sealed class PeHeader
{
    private readonly ushort major;
    private readonly ushort minor;
    private readonly RuntimeFlags flags;
    private readonly ImageMagic magic;

    private PeHeader(ushort major, ushort minor, RuntimeFlags flags, ImageMagic magic)
    {
        this.major = major;
        this.minor = minor;
        this.flags = flags;
        this.magic = magic;
    }

    public int GetMajorVersion()
    {
        return this.major;
    }

    public int GetMinorVersion()
    {
        return this.minor;
    }

    public bool HasRelocationsStripped()
    {
        return (this.flags & RuntimeFlags.RelocationsStripped) == RuntimeFlags.RelocationsStripped;
    }

    public bool HasLocalSymbolsStripped()
    {
        return (this.flags & RuntimeFlags.LocalSymbolsStripped) == RuntimeFlags.LocalSymbolsStripped;
    }

    public static PeHeader Read(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(-1650828568));
        }

        long length = stream.Length;

        // Fewer than 64 bytes cannot hold the DOS header field read at offset 60.
        if (length < 64)
        {
            return null;
        }

        BinaryReader reader = new BinaryReader(stream);

        // e_lfanew at 60H is absolute offset of pe header
        stream.Position = 60;

        uint peOffset = reader.ReadUInt32();

        // if the offset is zero, assume 128
        if (peOffset == 0)
        {
            peOffset = 0x80;
        }

        // The PE header must start at least 256 bytes before the end; for a 1000-byte file the
        // largest accepted offset is 744.
        if (peOffset > (length - 256))
        {
            return null;
        }

        stream.Position = peOffset;

        if (reader.ReadUInt32() != 0x00004550)
        {
            return null;
        }

        // Machine field; the three words skipped after the section count are the timestamp and
        // symbol fields.
        reader.ReadUInt16();

        ushort sections = reader.ReadUInt16();

        reader.ReadUInt32();

        reader.ReadUInt32();

        reader.ReadUInt32();

        ushort fileHeaderSize = reader.ReadUInt16();

        reader.ReadUInt16();

        // optional header

        ImageMagic imageMagicNumber = (ImageMagic)reader.ReadUInt16();

        switch (imageMagicNumber)
        {
            // 32-bit
            case ImageMagic.Pe32:
            // 64-bit
            case ImageMagic.Pe32Plus:
                {
                    // Lands on the runtime header's data directory entry: 24 bytes of signature
                    // and file header, then 96 (PE32) or 112 (PE32+) bytes of optional header
                    // fields, then fourteen 8-byte entries, giving 232 or 248 bytes past the PE
                    // offset.
                    stream.Position = peOffset + (imageMagicNumber == ImageMagic.Pe32 ? 224u + 8 : 224u + 16 + 8);

                    uint rva = reader.ReadUInt32();

                    // A zero RVA means the image has no runtime header, reported as version 0.0
                    // with no flags.
                    if (rva == 0)
                    {
                        return new PeHeader(0, 0, RuntimeFlags.None, imageMagicNumber);
                    }

                    uint sectionTable = peOffset + 24 + fileHeaderSize;

                    // create section headers
                    SectionHeader[] sectionHeaders = new SectionHeader[sections];
                    for (int n = 0; n < sections; n++)
                    {
                        // Each section header is 40 bytes; the +8 skips its name, and the raw-data
                        // size between address and pointer is discarded.
                        stream.Position = sectionTable + n * 40 + 8;
                        SectionHeader header = new SectionHeader();
                        header.VirtualSize = reader.ReadUInt32();
                        header.VirtualAddress = reader.ReadUInt32();
                        reader.ReadUInt32();
                        header.PointerToRawData = reader.ReadUInt32();
                        sectionHeaders[n] = header;
                    }

                    uint pointer = GetOffset(sectionHeaders, rva);

                    if (pointer == 0)
                    {
                        return null;
                    }

                    // The +4 skips the header's size field; after the two version words, the
                    // metadata RVA and size are skipped to reach the flags.
                    stream.Position = pointer + 4;
                    ushort major = reader.ReadUInt16();
                    ushort minor = reader.ReadUInt16();
                    reader.ReadUInt32();
                    reader.ReadUInt32();
                    RuntimeFlags flags = (RuntimeFlags)reader.ReadUInt32();

                    return new PeHeader(major, minor, flags, imageMagicNumber);
                }
        }

        return null;
    }

    // rva -> file offset
    private static uint GetOffset(SectionHeader[] sections, uint virtualAddress)
    {
        // First match wins; for an RVA of 0x2010 in a section at 0x2000 of size 0x400 with raw
        // data at 0x600, the offset is 0x610. A result of 0 also signals no match.
        foreach (SectionHeader h in sections)
        {
            // we are only interested in the sections that contain the rva given
            if ((virtualAddress >= h.VirtualAddress) && (virtualAddress < (h.VirtualAddress + h.VirtualSize)))
            {
                return virtualAddress - h.VirtualAddress + h.PointerToRawData;
            }
        }

        return 0;
    }

    private sealed class SectionHeader
    {
        public uint VirtualAddress;

        public uint VirtualSize;

        public uint PointerToRawData;
    }

    [Flags]
    private enum RuntimeFlags : uint
    {
        None = 0,
        RelocationsStripped = 1,
        LocalSymbolsStripped = 8
    }

    private enum ImageMagic : ushort
    {
        Pe32 = 267,
        Pe32Plus = 523
    }
}
