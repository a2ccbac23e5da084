/*
 * File storage contract: upload a named stream and get a string back, download into memory,
 * delete, list firmware files, and write JSON stats to a path.
 */
using System.Collections.Generic;
using System.IO;

namespace Galvinia.TraceNetCloud.Core.Interface
{
    public interface IFileRepository
    {
        void SetIsoFilePath();
        string Upload(string filename, Stream dataStream);
        MemoryStream Download(string filename);
        void Delete(string filename);

        List<FileInfo> GetFirmwareFiles();

        void WriteWindowsServicesStatsToFile(string json, string path);
    }
}
