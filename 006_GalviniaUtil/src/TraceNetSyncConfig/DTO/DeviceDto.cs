/*
 * JSON entry for one device; its integer ID and its type string must both be present and non-null.
 */
using Newtonsoft.Json;

namespace Galvinia.Util.TraceNetSyncConfig.DTO
{
    public class DeviceDto
    {
        [JsonProperty("ID", Required = Required.Always)]
        public int ID { get; set; }

        [JsonProperty("type", Required = Required.Always)]
        public string Type { get; set; }
    }
}
