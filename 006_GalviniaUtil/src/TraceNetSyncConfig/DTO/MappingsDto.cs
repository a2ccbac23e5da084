/*
 * Associates integer keys with CAN addresses for devices, circuits and sensors; all four members
 * are mandatory.
 */
using Newtonsoft.Json;

namespace Galvinia.Util.TraceNetSyncConfig.DTO;

public class MappingsDto
{
    [JsonProperty("type", Required = Required.Always)]
    public string Type { get; set; }

    /// <summary>
    /// JSON object keys must parse as integers, so "3": {"CANAddress": 12} gives key 3.
    /// </summary>
    [JsonProperty("devices", Required = Required.Always)]
    public Dictionary<int, CanAddressDto> Devices { get; set; }

    [JsonProperty("circuits", Required = Required.Always)]
    public Dictionary<int, CanAddressDto> Circuits { get; set; }

    [JsonProperty("sensors", Required = Required.Always)]
    public Dictionary<int, CanAddressDto> Sensors { get; set; }
}
