/*
 * Parses a configuration into a ConfigDto, either from a file path or from raw JSON bytes.
 */
using Galvinia.Util.TraceNetSyncConfig.DTO;

namespace Galvinia.Util.Interfaces;


public interface ITraceNetSyncConfigParserService
{
    ConfigDto ParseConfigFile(string filePath);
    ConfigDto ParseConfigFile(byte[] configJson);
}
