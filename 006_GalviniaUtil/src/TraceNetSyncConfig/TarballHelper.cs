/*
 * Unpacks tar and gzip-compressed tar archives entirely into memory and maps each entry's name to
 * a MemoryStream of its bytes. The gzip path inflates the whole archive into one MemoryStream,
 * rewinds it and hands it to the tar reader. The tar reader then loops: TarballHeader parses a
 * 512-byte ustar-style header, the entry's data is read, and the position skips to the next
 * 512-byte boundary. The loop stops when the remaining bytes cannot hold a header or a header has
 * an empty name.
 */
using System.IO.Compression;

namespace Galvinia.Util.TraceNetSyncConfig;

public class TarballHelper
{
    public static Dictionary<string, MemoryStream> ExtractTarGz(string filename)
    {
        using (var fs = File.OpenRead(filename))
        {
            return ExtractTarGz(fs);
        }
    }

    public static Dictionary<string, MemoryStream> ExtractTarGz(Stream stream)
    {
        // Disposing the GZipStream also disposes the stream passed in, so the caller's stream is
        // closed afterwards.
        using (var gzip = new GZipStream(stream, CompressionMode.Decompress))
        {
            using (MemoryStream extractStream = new MemoryStream())
            {
                int count;
                var buffer = new byte[4096];
                do
                {
                    // A zero count marks the end of the decompressed data; the zero-byte write on
                    // that last pass does nothing.
                    count = gzip.Read(buffer, 0, 4096);
                    extractStream.Write(buffer, 0, count);
                } while (count > 0);

                // Rewinding is required because the tar reader measures remaining bytes and block
                // alignment from Position.
                extractStream.Seek(0, SeekOrigin.Begin);
                return ExtractTar(extractStream);
            }
        }
    }

    public static Dictionary<string, MemoryStream> ExtractTar(string filename)
    {
        using (var fs = File.OpenRead(filename))
        {
            return ExtractTar(fs);
        }
    }


    /// <summary>
    /// Needs a seekable stream that exposes Length and Position, with the archive starting at a
    /// 512-byte-aligned position, because padding is computed from the absolute position. An entry
    /// whose name repeats makes Dictionary.Add throw.
    /// </summary>
    public static Dictionary<string, MemoryStream> ExtractTar(Stream stream)
    {
        var dictionary = new Dictionary<string, MemoryStream>();
        while (true)
        {
            var header = new TarballHeader();

            if (!header.TryLoadHeader(stream) || string.IsNullOrEmpty(header.FileName))
            {
                return dictionary;
            }

            var fileName = header.FileName;
            // Directory entries have size 0 and yield an empty MemoryStream under their name.
            var buffer = new byte[header.FileSize];
            stream.Read(buffer, 0, buffer.Length);

            //write into memory
            dictionary.Add(fileName, new MemoryStream(buffer));
            //seek my favorite position

            var pos = stream.Position;
            // Data is padded to 512-byte blocks. A 700-byte entry after a header at 0 ends at
            // 1212; 1212 % 512 = 188, so the skip is 324 and the next header starts at 1536.
            var offset = 512 - pos % 512;
            // When the data already ends on a boundary, the formula gives 512, which would skip a
            // whole block, so the offset is set to 0.
            if (offset == 512)
            {
                offset = 0;
            }

            stream.Seek(offset, SeekOrigin.Current);
        }
    }
}

/// <summary>
/// Fixed byte layout of a tar header block, giving a name, offset and length for each field. Each
/// field is copied out of the 512-byte block into its own buffer.
/// </summary>
public class TarballHeader
{
    private readonly Dictionary<string, TarballHeaderEntry> _headers;

    public TarballHeader()
    {
        _headers = new Dictionary<string, TarballHeaderEntry>
        {
            { "Name", new TarballHeaderEntry("Name", 0, 100) },
            { "Mode", new TarballHeaderEntry("Mode", 100, 8) },
            { "UId", new TarballHeaderEntry("UId", 108, 8) },
            { "GId", new TarballHeaderEntry("GId", 116, 8) },
            { "Size", new TarballHeaderEntry("Size", 124, 12) },
            { "MTime", new TarballHeaderEntry("MTime", 136, 12) },
            { "Checksum", new TarballHeaderEntry("Checksum", 148, 8) },
            { "TypeFlag", new TarballHeaderEntry("TypeFlag", 156, 1) },
            { "LinkName", new TarballHeaderEntry("LinkName", 157, 100) },
            { "Magic", new TarballHeaderEntry("Magic", 257, 6) },
            { "Version", new TarballHeaderEntry("Version", 263, 2) },
            { "UName", new TarballHeaderEntry("UName", 265, 32) },
            { "GName", new TarballHeaderEntry("GName", 297, 32) },
            { "DevMajor", new TarballHeaderEntry("DevMajor", 329, 8) },
            { "DevMinor", new TarballHeaderEntry("DevMinor", 337, 8) },
            { "Prefix", new TarballHeaderEntry("Prefix", 345, 155) }
        };
    }

    /// <summary>
    /// Trailing NUL padding is stripped. An all-zero block gives an empty name, which both
    /// TryLoadHeader and ExtractTar treat as the end of the archive.
    /// </summary>
    public string FileName => System.Text.Encoding.ASCII.GetString(_headers["Name"].Data).Trim('\0');

    /// <summary>
    /// The size field is octal ASCII: "00000001274" with its NUL padding trimmed parses in base 8
    /// to 700.
    /// </summary>
    public long FileSize => Convert.ToInt64(System.Text.Encoding.UTF8.GetString(_headers["Size"].Data, 0, 12).Trim('\0').Trim(), 8);

    /// <summary>
    /// Returns false without reading when fewer than 512 bytes remain. Otherwise it consumes the
    /// whole block (or only peeks at it when resetPosition is true) and fills every field buffer.
    /// </summary>
    public bool TryLoadHeader(Stream stream, bool resetPosition = false)
    {
        if ((stream.Length - stream.Position) < 512)
        {
            return false;
        }

        var pos = stream.Position;
        var buffer = new byte[512];
        stream.Read(buffer, 0, 512);

        if (resetPosition)
        {
            stream.Position = pos;
        }

        foreach (var header in _headers.Values)
        {
            Array.Copy(buffer, header.HeaderOffset, header.Data, 0, header.Data.Length);
        }

        return !string.IsNullOrEmpty(FileName);
    }


    /// <summary>
    /// Holds one field's offset within the block and a zeroed buffer sized to the field's length,
    /// which TryLoadHeader overwrites on each load.
    /// </summary>
    internal class TarballHeaderEntry
    {
        internal readonly byte[] Data;

        internal TarballHeaderEntry(string entryName, int headerOffset, int length)
        {
            EntryName = entryName;
            HeaderOffset = headerOffset;
            Data = new byte[length];
            Array.Fill(Data, (byte)0);
        }

        internal string EntryName { get; }
        internal int HeaderOffset { get; }
    }
}
