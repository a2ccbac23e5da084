/*
 * Checks that the sync-config extractor handles a gzipped tar archive that begins with directory
 * entries. It writes the file to disk under the output directory and also returns the file's bytes
 * keyed by the entry name.
 */
using System.Formats.Tar;
using System.IO.Compression;
using Galvinia.Util.TraceNetSyncConfig;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.Util;

public class TraceNetSyncConfigFileExtractorServiceTests
{
    [Fact]
    public void An_archive_with_directory_entries_extracts_its_files_into_the_output_directory()
    {
        var tar = new MemoryStream();
        using (var writer = new TarWriter(tar, TarEntryFormat.Ustar, leaveOpen: true))
        {
            // Directory entries for "./" and "./sub/" come before the file, which is the layout
            // under test.
            writer.WriteEntry(new UstarTarEntry(TarEntryType.Directory, "./"));
            writer.WriteEntry(new UstarTarEntry(TarEntryType.Directory, "./sub/"));
            writer.WriteEntry(new UstarTarEntry(TarEntryType.RegularFile, "./sub/a.txt") { DataStream = new MemoryStream("abc"u8.ToArray()) });
        }
        var archive = new MemoryStream();
        // The whole tar is compressed in one write. The position is then reset so that extraction
        // reads from the start.
        using (var gzip = new GZipStream(archive, CompressionMode.Compress, leaveOpen: true)) gzip.Write(tar.ToArray());
        archive.Position = 0;
        var outputDirectory = Directory.CreateTempSubdirectory().FullName;

        var files = new TraceNetSyncConfigFileExtractorService().ExtractFiles(archive, outputDirectory);

        Assert.Equal("abc", File.ReadAllText(Path.Combine(outputDirectory, "sub", "a.txt")));
        // The returned map uses the entry name exactly as written, including its "./" prefix.
        Assert.Equal("abc"u8.ToArray(), files["./sub/a.txt"].ToArray());
    }
}
