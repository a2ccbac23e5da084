/*
 * Decompresses a gzip-wrapped tar archive held in a MemoryStream, writes each regular file entry
 * under an output directory, and returns those entries keyed by their archive name. ExtractFiles
 * inflates the whole gzip payload into a second MemoryStream, rewinds it, and passes it to
 * ExtractTar, which walks 512-byte tar headers until one has a blank name. Each file's bytes go
 * both to disk and into the shared dictionary field, which keeps its entries across calls on the
 * same instance.
 */
using System.IO.Compression;
using Galvinia.Util.Interfaces;

namespace Galvinia.Util.TraceNetSyncConfig;

public class TraceNetSyncConfigFileExtractorService : ITraceNetSyncConfigFileExtractorService
{
    private Dictionary<string, MemoryStream> _fileDictionary;

    public TraceNetSyncConfigFileExtractorService()
    {
        _fileDictionary = new Dictionary<string, MemoryStream>();
    }

    public Dictionary<string, MemoryStream> ExtractFiles(MemoryStream stream, string outputDirectory)
    {

        using (var gzip = new GZipStream(stream, CompressionMode.Decompress))
        {
            using (MemoryStream extractStream = new MemoryStream())
            {
                int count;
                var buffer = new byte[4096];
                do
                {
                    count = gzip.Read(buffer, 0, 4096);
                    extractStream.Write(buffer, 0, count);
                }
                while (count > 0);

                // Writing left the position at the end; without rewinding, the first header read
                // would return no bytes, the name would be blank and nothing would be extracted.
                extractStream.Seek(0, SeekOrigin.Begin);
                ExtractTar(extractStream, outputDirectory);
            }
        }

        return _fileDictionary;
    }

    private void ExtractTar(MemoryStream stream, string outputDir)
    {
        Byte[] fileNameBuffer = new byte[100];

        while (true)
        {
            stream.Read(fileNameBuffer, 0, 100);
            var fileName = System.Text.Encoding.ASCII.GetString(fileNameBuffer).Trim('\0');

            if (string.IsNullOrWhiteSpace(fileName))
                break;

            // Skips the three 8-byte fields after the 100-byte name, landing on the 12-byte size
            // field at header offset 124.
            stream.Seek(24, SeekOrigin.Current);
            stream.Read(fileNameBuffer, 0, 12);
            // The size is octal text, so "00000001750" parses to 1000 bytes.
            var size = Convert.ToInt64(System.Text.Encoding.UTF8.GetString(fileNameBuffer, 0, 12).Trim('\0').Trim(), 8);

            // 124 + 12 + 376 = 512, so this moves to the start of the entry's data.
            stream.Seek(376L, SeekOrigin.Current);

            string filePath = Path.Combine(outputDir, fileName);
            filePath = FixPath(filePath);

            string relativePath = Path.GetRelativePath(Path.GetFullPath(outputDir), Path.GetFullPath(filePath));
            // Rejects entries that resolve outside the output directory, such as "../x".
            if (relativePath == ".." || relativePath.StartsWith(".." + Path.DirectorySeparatorChar, StringComparison.Ordinal) || Path.IsPathRooted(relativePath))
            {
                throw new InvalidDataException("Archive entry is outside the output directory: " + fileName);
            }

            if (!Directory.Exists(Path.GetDirectoryName(filePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            }

            //this is so the root directory is not written to anywhere
            if (fileName.Equals("./", StringComparison.InvariantCulture) == false)
            {
                //if the path is not the directory
                if (fileName[fileName.Length - 1].ToString().Equals("/") == false)
                {
                    using (FileStream output = File.Open(filePath, FileMode.Create, FileAccess.Write))
                    {
                        Byte[] dataBuffer = new byte[size];

                        stream.Read(dataBuffer, 0, dataBuffer.Length);
                        output.Write(dataBuffer, 0, dataBuffer.Length);
                        // Adding a name already present from this or an earlier call throws.
                        _fileDictionary.Add(fileName, new MemoryStream(dataBuffer));
                    }
                }
            }

            long pos = stream.Position;

            // Pads to the next 512-byte boundary: 1000 data bytes after a header at 512 leave the
            // position at 1512, so offset is 24 and the next header is at 1536.
            long offset = 512 - (pos % 512);
            // An already aligned position, as after a zero-size directory entry, would otherwise
            // skip a whole header.
            if (offset == 512)
            {
                offset = 0;
            }
            stream.Seek(offset, SeekOrigin.Current);
        }
    }

    private String FixPath(String filePath)
    {
        var last = 0;
        int length = filePath.Length;

        // Both branches give the same result, replacing '/' with the platform separator; a path
        // without '/' comes back unchanged.
        if (filePath[length - 1].ToString().Equals("/"))
        {
            return filePath.Replace('/', Path.DirectorySeparatorChar);
        }
        if (filePath.IndexOf("/") != -1)
        {
            last = filePath.LastIndexOf("/");
            return filePath.Replace('/', Path.DirectorySeparatorChar);
        }

        return filePath;
    }
}
