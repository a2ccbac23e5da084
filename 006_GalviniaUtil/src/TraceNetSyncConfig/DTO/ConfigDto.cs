/*
 * Root object of the sync config JSON. It holds controller identity and network addressing, timing
 * and threshold settings, and nested device, sensor and circuit lists with their address mappings.
 * Name, IPAddress and gatewayIP are mandatory, and deserialization throws when any is absent or
 * null. Every other member may be missing.
 */
using Newtonsoft.Json;

namespace Galvinia.Util.TraceNetSyncConfig.DTO
{
    public class ConfigDto
    {
        /// <summary>
        /// JsonRequired acts like Required.Always. With no JsonProperty name, the JSON key is
        /// matched against Name, case-insensitively when there is no exact match.
        /// </summary>
        [JsonRequired]
        public string? Name { get; set; }

        [JsonProperty("IPAddress", Required = Required.Always)]
        public string IPAddress { get; set; }

        [JsonProperty("DH3IPAddress1", Required = Required.Default)]
        public string? DH3IPAddress1 { get; set; }

        [JsonProperty("DH3IPAddress2", Required = Required.Default)]
        public string? DH3IPAddress2 { get; set; }

        [JsonProperty("subnetMask", Required = Required.Default)]
        public string? SubnetMask { get; set; }

        [JsonProperty("gatewayIP", Required = Required.Always)]
        public string GatewayIP { get; set; }

        /// <summary>
        /// Optional value-type settings fall back to 0 when their key is missing, which cannot be
        /// told apart from an explicit 0.
        /// </summary>
        [JsonProperty("selfTestIntervalInHours", Required = Required.Default)]
        public int SelfTestIntervalInHours { get; set; }

        [JsonProperty("maxCurrentWithHeaterOff", Required = Required.Default)]
        public decimal MaxCurrentWithHeaterOff { get; set; }

        [JsonProperty("groundFaultSamplesBeforeTrip", Required = Required.Default)]
        public int GroundFaultSamplesBeforeTrip { get; set; }

        [JsonProperty("startUpDelayInMinutes", Required = Required.Default)]
        public int StartUpDelayInMinutes { get; set; }

        [JsonProperty("highCurrentAlarmDelayInMinutes", Required = Required.Default)]
        public int HighCurrentAlarmDelayInMinutes { get; set; }

        [JsonProperty("temperatureAlarmDelayInMinutes", Required = Required.Default)]
        public int TemperatureAlarmDelayInMinutes { get; set; }

        [JsonProperty("displayTemperatureUnits", Required = Required.Default)]
        public string? DisplayTemperatureUnits { get; set; }

        [JsonProperty("wirelessRTDFaultTimeout", Required = Required.Default)]
        public int WirelessRTDFaultTimeout { get; set; }

        /// <summary>
        /// These arrays stay null, not empty, when their key is absent, so consumers must check
        /// before iterating.
        /// </summary>
        [JsonProperty("devices", Required = Required.Default)]
        public DeviceDto[]? Devices { get; set; }

        [JsonProperty("sensors", Required = Required.Default)]
        public SensorDto[]? Sensors { get; set; }

        [JsonProperty("circuits", Required = Required.Default)]
        public CircuitDto[]? Circuits { get; set; }

        /// <summary>
        /// If mappings is present, all four of its members become mandatory.
        /// </summary>
        [JsonProperty("mappings", Required = Required.Default)]
        public MappingsDto? Mappings { get; set; }
    }
}
