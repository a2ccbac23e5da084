/*
 * Deserializes the sync config JSON into a ConfigDto from either a file path or raw UTF-8 bytes.
 * Missing mandatory properties throw a JsonSerializationException, and JSON text of null yields
 * null.
 */
using Newtonsoft.Json;
using Galvinia.Util.Interfaces;
using Galvinia.Util.TraceNetSyncConfig.DTO;

namespace Galvinia.Util.TraceNetSyncConfig;

public class TraceNetSyncConfigParserService : ITraceNetSyncConfigParserService
{
    public ConfigDto ParseConfigFile(string filePath)
    {
        using (StreamReader reader = new StreamReader(filePath))
        {
            return JsonConvert.DeserializeObject<ConfigDto>(reader.ReadToEnd());
        }
    }

    public ConfigDto ParseConfigFile(byte[] configJson)
    {
        return JsonConvert.DeserializeObject<ConfigDto>(System.Text.Encoding.UTF8.GetString(configJson));
    }
}
