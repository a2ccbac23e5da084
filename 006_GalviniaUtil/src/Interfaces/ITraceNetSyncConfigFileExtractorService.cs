/*
 * Extracts files from a memory stream given an output directory, and returns in-memory contents
 * keyed by string.
 */
using System.Collections.Generic;
using System.IO;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces;

public interface ITraceNetSyncConfigFileExtractorService
{
    Dictionary<string, MemoryStream> ExtractFiles(MemoryStream stream, string outputDirectory);
}
