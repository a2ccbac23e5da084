/*
 * JSON shape of one CAN address. CANAddress must be present and non-null, while a missing
 * CANSubAddress deserializes as 0.
 */
using Newtonsoft.Json;

namespace Galvinia.Util.TraceNetSyncConfig.DTO
{
    public class CanAddressDto
    {
            [JsonProperty("CANAddress", Required = Required.Always)]
        public int CANAddress { get; set; }

            [JsonProperty("CANSubAddress", Required = Required.Default)]
        public int CANSubAddress { get; set; }
    }
}
